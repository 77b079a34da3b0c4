/*
 * Reports an internal error to the log and, once per run, to the user. ShowInternalErrorDialog
 * traces the short message and logs each line of the long message at error level. If
 * PatchInstaller.MainResultErrorReported is still false, it shows a modal dialog with both
 * messages and the log file path, then sets the flag. When the background window's handle exists,
 * the dialog is created through Invoke on that form's thread and owned by it. InitializeComponent
 * builds the header, message and button panels, with layout and texts taken from the form's
 * resources.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.PatchInstaller.UserInterface.Forms.Properties;

namespace torneTec.SetupGen.PatchInstaller.UserInterface.Forms
{
   public class InternalErrorDialog : Form
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components;

      private Panel pnlTopPanel;
      private Panel pnlMiddlePanel;
      private Panel pnlBottomPanel;
      private Label lblHeaderTitle;
      private Label lblHeaderText;
      private Button btnOk;
      private GroupBox gbxDividerMiddleBottomPanel;
      private GroupBox gbxDividerTopMiddlePanel;
      private PictureBox picTornetecLogo;
      public Label lblLongError;
      private Label lblLogfileLocationHeader;
      public Label lblLogfileLocation;
      public Label lblShortError;

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Uses no control box, and btnOk is both the OK result and the CancelButton, so pressing
      /// Escape also closes the dialog with OK.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InternalErrorDialog));
         this.pnlTopPanel = new System.Windows.Forms.Panel();
         this.lblHeaderText = new System.Windows.Forms.Label();
         this.lblHeaderTitle = new System.Windows.Forms.Label();
         this.picTornetecLogo = new System.Windows.Forms.PictureBox();
         this.pnlMiddlePanel = new System.Windows.Forms.Panel();
         this.lblShortError = new System.Windows.Forms.Label();
         this.lblLogfileLocationHeader = new System.Windows.Forms.Label();
         this.lblLogfileLocation = new System.Windows.Forms.Label();
         this.lblLongError = new System.Windows.Forms.Label();
         this.gbxDividerTopMiddlePanel = new System.Windows.Forms.GroupBox();
         this.pnlBottomPanel = new System.Windows.Forms.Panel();
         this.gbxDividerMiddleBottomPanel = new System.Windows.Forms.GroupBox();
         this.btnOk = new System.Windows.Forms.Button();
         this.pnlTopPanel.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.picTornetecLogo)).BeginInit();
         this.pnlMiddlePanel.SuspendLayout();
         this.pnlBottomPanel.SuspendLayout();
         this.SuspendLayout();
         // 
         // pnlTopPanel
         // 
         resources.ApplyResources(this.pnlTopPanel, "pnlTopPanel");
         this.pnlTopPanel.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
         this.pnlTopPanel.BackColor = System.Drawing.Color.White;
         this.pnlTopPanel.Controls.Add(this.lblHeaderText);
         this.pnlTopPanel.Controls.Add(this.lblHeaderTitle);
         this.pnlTopPanel.Controls.Add(this.picTornetecLogo);
         this.pnlTopPanel.Name = "pnlTopPanel";
         // 
         // lblHeaderText
         // 
         resources.ApplyResources(this.lblHeaderText, "lblHeaderText");
         this.lblHeaderText.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
         this.lblHeaderText.AutoEllipsis = true;
         this.lblHeaderText.Name = "lblHeaderText";
         // 
         // lblHeaderTitle
         // 
         resources.ApplyResources(this.lblHeaderTitle, "lblHeaderTitle");
         this.lblHeaderTitle.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
         this.lblHeaderTitle.Name = "lblHeaderTitle";
         // 
         // picTornetecLogo
         // 
         resources.ApplyResources(this.picTornetecLogo, "picTornetecLogo");
         this.picTornetecLogo.AccessibleRole = System.Windows.Forms.AccessibleRole.Graphic;
         this.picTornetecLogo.Image = global::torneTec.SetupGen.PatchInstaller.UserInterface.Forms.Properties.Resources.imgdSPACELogo;
         this.picTornetecLogo.Name = "picTornetecLogo";
         this.picTornetecLogo.TabStop = false;
         // 
         // pnlMiddlePanel
         // 
         resources.ApplyResources(this.pnlMiddlePanel, "pnlMiddlePanel");
         this.pnlMiddlePanel.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
         this.pnlMiddlePanel.BackColor = System.Drawing.Color.Transparent;
         this.pnlMiddlePanel.Controls.Add(this.lblShortError);
         this.pnlMiddlePanel.Controls.Add(this.lblLogfileLocationHeader);
         this.pnlMiddlePanel.Controls.Add(this.lblLogfileLocation);
         this.pnlMiddlePanel.Controls.Add(this.lblLongError);
         this.pnlMiddlePanel.Controls.Add(this.gbxDividerTopMiddlePanel);
         this.pnlMiddlePanel.Name = "pnlMiddlePanel";
         // 
         // lblShortError
         // 
         resources.ApplyResources(this.lblShortError, "lblShortError");
         this.lblShortError.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
         this.lblShortError.Name = "lblShortError";
         // 
         // lblLogfileLocationHeader
         // 
         resources.ApplyResources(this.lblLogfileLocationHeader, "lblLogfileLocationHeader");
         this.lblLogfileLocationHeader.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
         this.lblLogfileLocationHeader.Name = "lblLogfileLocationHeader";
         // 
         // lblLogfileLocation
         // 
         resources.ApplyResources(this.lblLogfileLocation, "lblLogfileLocation");
         this.lblLogfileLocation.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
         this.lblLogfileLocation.Name = "lblLogfileLocation";
         // 
         // lblLongError
         // 
         resources.ApplyResources(this.lblLongError, "lblLongError");
         this.lblLongError.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
         this.lblLongError.Name = "lblLongError";
         // 
         // gbxDividerTopMiddlePanel
         // 
         resources.ApplyResources(this.gbxDividerTopMiddlePanel, "gbxDividerTopMiddlePanel");
         this.gbxDividerTopMiddlePanel.AccessibleRole = System.Windows.Forms.AccessibleRole.Separator;
         this.gbxDividerTopMiddlePanel.BackColor = System.Drawing.Color.Transparent;
         this.gbxDividerTopMiddlePanel.Name = "gbxDividerTopMiddlePanel";
         this.gbxDividerTopMiddlePanel.TabStop = false;
         // 
         // pnlBottomPanel
         // 
         resources.ApplyResources(this.pnlBottomPanel, "pnlBottomPanel");
         this.pnlBottomPanel.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
         this.pnlBottomPanel.BackColor = System.Drawing.Color.Transparent;
         this.pnlBottomPanel.Controls.Add(this.gbxDividerMiddleBottomPanel);
         this.pnlBottomPanel.Controls.Add(this.btnOk);
         this.pnlBottomPanel.Name = "pnlBottomPanel";
         // 
         // gbxDividerMiddleBottomPanel
         // 
         resources.ApplyResources(this.gbxDividerMiddleBottomPanel, "gbxDividerMiddleBottomPanel");
         this.gbxDividerMiddleBottomPanel.AccessibleRole = System.Windows.Forms.AccessibleRole.Separator;
         this.gbxDividerMiddleBottomPanel.Name = "gbxDividerMiddleBottomPanel";
         this.gbxDividerMiddleBottomPanel.TabStop = false;
         // 
         // btnOk
         // 
         resources.ApplyResources(this.btnOk, "btnOk");
         this.btnOk.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
         this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.btnOk.Name = "btnOk";
         this.btnOk.UseVisualStyleBackColor = true;
         // 
         // InternalErrorDialog
         // 
         resources.ApplyResources(this, "$this");
         this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.btnOk;
         this.ControlBox = false;
         this.Controls.Add(this.pnlBottomPanel);
         this.Controls.Add(this.pnlMiddlePanel);
         this.Controls.Add(this.pnlTopPanel);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "InternalErrorDialog";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
         this.pnlTopPanel.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.picTornetecLogo)).EndInit();
         this.pnlMiddlePanel.ResumeLayout(false);
         this.pnlBottomPanel.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      /// <summary>
      /// Matches the signature of AsyncShowInternalErrorDialog so that method can be passed to
      /// Control.Invoke.
      /// </summary>
      private delegate DialogResult AsyncShowInternalErrorDialogDelegate(String shortErrorMsg, String longErrorMsg);

      public InternalErrorDialog()
      {
         //
         // Required for Windows Form Designer support
         //
         InitializeComponent();
      }

      public static void ShowInternalErrorDialog(String shortErrorMsg, String longErrorMsg)
      {
         Log.Logger.Trace("Show internal error message dialog:");
         Log.Logger.Trace("Short error message: \"{0}\".", shortErrorMsg);
         Log.Logger.Trace("Long error message start  ---------------------------------------");

         // StringReader throws ArgumentNullException for a null long message. Otherwise each line
         // is logged on its own.
         using (TextReader reader = new StringReader(longErrorMsg))
         {
            string line = reader.ReadLine();
            while (line != null)
            {
               Log.Logger.Error("{0}", line);
               line = reader.ReadLine();
            }
         }
         Log.Logger.Error("End of long error message ---------------------------------------.");

         // Later calls still log their messages but show no dialog. The flag is set only after the
         // dialog is closed, so if showing it throws, the flag stays false.
         if (PatchInstaller.MainResultErrorReported == false)
         {
            // Invoke needs the window handle; without it, the dialog is shown on the calling
            // thread.
            if ((BackgroundWindow.backgroundForm != null) && (BackgroundWindow.backgroundForm.IsHandleCreated))
            {
               // When the background form's window exists, the dialog is created through Invoke on
               // that form's thread. Invoke blocks until the dialog is closed.
               BackgroundWindow.backgroundForm.Invoke(new AsyncShowInternalErrorDialogDelegate(AsyncShowInternalErrorDialog), new object[] { shortErrorMsg, longErrorMsg });
            }
            else
            {
               AsyncShowInternalErrorDialog(shortErrorMsg, longErrorMsg);
            }
            PatchInstaller.MainResultErrorReported = true;
         }
      }

      private static DialogResult AsyncShowInternalErrorDialog(String shortErrorMsg, String longErrorMsg)
      {
         DialogResult dlgResult = DialogResult.None;

         using (InternalErrorDialog dlgErrorMessage = new InternalErrorDialog())
         {
            dlgErrorMessage.lblShortError.Text = shortErrorMsg;
            dlgErrorMessage.lblLongError.Text = longErrorMsg;
            // When no log file name is known, both log file rows are hidden instead of showing an
            // empty path.
            if ((Log.LogFileName != null) && (Log.LogFileName.Length != 0))
               dlgErrorMessage.lblLogfileLocation.Text = Log.LogFileName;
            else
            {
               dlgErrorMessage.lblLogfileLocationHeader.Visible = false;
               dlgErrorMessage.lblLogfileLocation.Visible = false;
            }

            if ((BackgroundWindow.backgroundForm != null) && (BackgroundWindow.backgroundForm.Created))
               dlgErrorMessage.Owner = BackgroundWindow.backgroundForm;

            dlgResult = dlgErrorMessage.ShowDialog(dlgErrorMessage.Owner);
         }

         return dlgResult;
      }
   }
}
