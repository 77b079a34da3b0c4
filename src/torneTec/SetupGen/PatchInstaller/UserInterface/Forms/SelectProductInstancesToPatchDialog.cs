/*
 * Lists every entry of TargetInstallationsSets.InstSetsList as a checkable item labelled with its
 * install location, pre-checked from that entry's SelectedToUpdate flag. When Next is pressed, the
 * user's choice is written back to those same flags. Load fills the list, ItemCheck re-evaluates
 * whether Next is enabled, and the three buttons close the dialog with OK, Retry or Cancel. List
 * positions must match InstSetsList positions, because Next maps checked indices straight back to
 * list entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using torneTec.SetupGen.PatchInstaller.torneTecPatch;

namespace torneTec.SetupGen.PatchInstaller.UserInterface.Forms
{
    public class SelectProductInstancesToPatchDialog : Form
    {
        #region Variablen

        private PatchDescription patchDescription;

        #endregion

        #region Methoden

        /// <param name="patchDescription">PatchDescription Instanz</param>
        public SelectProductInstancesToPatchDialog(PatchDescription patchDescription)
        {
            this.patchDescription = patchDescription;
            InitializeComponent();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Every flag is reset first so that entries the user unchecked lose a previous true
            // value; afterwards only the checked positions are set again.
            foreach (TargetInstallation tInst in TargetInstallationsSets.InstSetsList)
            {
                tInst.SelectedToUpdate = false;
            }
            foreach (Int32 index in this.dxtclbInstanceList.CheckedIndices)
            {
                // The checked index is used directly as an InstSetsList index. This relies on Load
                // having added exactly one item per entry, in list order, after clearing the
                // designer items.
                TargetInstallationsSets.InstSetsList[index].SelectedToUpdate = true;
            }

            // Setting DialogResult on a modally shown form closes it and hands OK back to the
            // ShowDialog caller.
            this.DialogResult = DialogResult.OK;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Retry serves as the "go back" result, so the caller can tell it apart from OK and
            // Cancel.
            this.DialogResult = DialogResult.Retry;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void SelectProductInstancesToPatchDialog_Load(object sender, EventArgs e)
        {
            this.dxtclbInstanceList.BeginUpdate();
            // Removes the placeholder items the designer loads from resources, so item positions
            // start at zero and line up with InstSetsList.
            this.dxtclbInstanceList.Items.Clear();
            this.btnBack.Visible = true;
            this.btnBack.Enabled = true;
            if (this.dxtclbInstanceList.CheckedIndices.Count > 0)
            {
                this.btnNext.Enabled = true;
            }
            else
            {
                this.btnNext.Enabled = false;
            }
            // For example, flags true, false, true give items 0 and 2 checked and item 1
            // unchecked, so Next ends up enabled.
            foreach (TargetInstallation targetInstallation in TargetInstallationsSets.InstSetsList)
            {
                if (targetInstallation.SelectedToUpdate)
                {
                    this.dxtclbInstanceList.Items.Add(new DevExpress.XtraEditors.Controls.CheckedListBoxItem(targetInstallation.TargetArpEntry, targetInstallation.TargetArpEntry.InstallLocation, CheckState.Checked));
                }
                else
                {
                    this.dxtclbInstanceList.Items.Add(new DevExpress.XtraEditors.Controls.CheckedListBoxItem(targetInstallation.TargetArpEntry, targetInstallation.TargetArpEntry.InstallLocation, CheckState.Unchecked));
                }
            }

            // Evaluated after filling the list, so Next reflects the preselected entries; with no
            // entry flagged, Next starts disabled.
            if (this.dxtclbInstanceList.CheckedIndices.Count > 0)
            {
                this.btnNext.Enabled = true;
            }
            else
            {
                this.btnNext.Enabled = false;
            }

            // Pairs with BeginUpdate above so the control redraws once after all items are added.
            this.dxtclbInstanceList.EndUpdate();
        }

        private void dxtclbInstanceList_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            // Next is enabled or disabled purely from how many items the control reports as
            // checked when this event is handled.
            if (this.dxtclbInstanceList.CheckedIndices.Count > 0)
            {
                this.btnNext.Enabled = true;
            }
            else
            {
                this.btnNext.Enabled = false;
            }
        }
        #endregion

        #region Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container holds the designer-created binding sources, so disposing it releases
            // them together with the form.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProductInstancesToPatchDialog));
            this.pnlTopPanel = new System.Windows.Forms.Panel();
            this.lblHeaderText = new System.Windows.Forms.Label();
            this.lblHeaderTitle = new System.Windows.Forms.Label();
            this.picTornetecLogo = new System.Windows.Forms.PictureBox();
            this.pnlMiddlePanel = new System.Windows.Forms.Panel();
            this.dxtclbInstanceList = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.gbxDividerTopMiddlePanel = new System.Windows.Forms.GroupBox();
            this.pnlBottomPanel = new System.Windows.Forms.Panel();
            this.gbxDividerMiddleBottomPanel = new System.Windows.Forms.GroupBox();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.targetInstallationsSetsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.targetInstallationsSetsBindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.pnlTopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTornetecLogo)).BeginInit();
            this.pnlMiddlePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxtclbInstanceList)).BeginInit();
            this.pnlBottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.targetInstallationsSetsBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.targetInstallationsSetsBindingSource1)).BeginInit();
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
            this.pnlMiddlePanel.Controls.Add(this.dxtclbInstanceList);
            this.pnlMiddlePanel.Controls.Add(this.gbxDividerTopMiddlePanel);
            this.pnlMiddlePanel.Name = "pnlMiddlePanel";
            // 
            // dxtclbInstanceList
            // 
            resources.ApplyResources(this.dxtclbInstanceList, "dxtclbInstanceList");
            this.dxtclbInstanceList.AccessibleRole = System.Windows.Forms.AccessibleRole.List;
            this.dxtclbInstanceList.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.False;
            this.dxtclbInstanceList.CheckOnClick = true;
            this.dxtclbInstanceList.HorizontalScrollbar = true;
            this.dxtclbInstanceList.HorzScrollStep = 16;
            this.dxtclbInstanceList.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items"))), resources.GetString("dxtclbInstanceList.Items1")),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items2"))), resources.GetString("dxtclbInstanceList.Items3")),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items4")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items5")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items6")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items7")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items8")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items9")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items10")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items11")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items12")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items13")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items14")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items15")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items16")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items17")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items18")))),
                new DevExpress.XtraEditors.Controls.CheckedListBoxItem(((object)(resources.GetObject("dxtclbInstanceList.Items19"))), resources.GetString("dxtclbInstanceList.Items20"))});
            this.dxtclbInstanceList.Name = "dxtclbInstanceList";
            this.dxtclbInstanceList.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.dxtclbInstanceList.Tag = "";
            this.dxtclbInstanceList.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.dxtclbInstanceList_ItemCheck);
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
            this.pnlBottomPanel.Controls.Add(this.btnBack);
            this.pnlBottomPanel.Controls.Add(this.btnNext);
            this.pnlBottomPanel.Controls.Add(this.btnCancel);
            this.pnlBottomPanel.Name = "pnlBottomPanel";
            // 
            // gbxDividerMiddleBottomPanel
            // 
            resources.ApplyResources(this.gbxDividerMiddleBottomPanel, "gbxDividerMiddleBottomPanel");
            this.gbxDividerMiddleBottomPanel.AccessibleRole = System.Windows.Forms.AccessibleRole.Separator;
            this.gbxDividerMiddleBottomPanel.Name = "gbxDividerMiddleBottomPanel";
            this.gbxDividerMiddleBottomPanel.TabStop = false;
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // targetInstallationsSetsBindingSource
            // 
            this.targetInstallationsSetsBindingSource.DataSource = typeof(torneTec.SetupGen.PatchInstaller.torneTecPatch.TargetInstallationsSets);
            // 
            // targetInstallationsSetsBindingSource1
            //
            this.targetInstallationsSetsBindingSource1.DataSource = typeof(torneTec.SetupGen.PatchInstaller.torneTecPatch.TargetInstallationsSets);
            // 
            // SelectProductInstancesToPatchDialog
            // 
            this.AcceptButton = this.btnNext;
            resources.ApplyResources(this, "$this");
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.pnlBottomPanel);
            this.Controls.Add(this.pnlMiddlePanel);
            this.Controls.Add(this.pnlTopPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectProductInstancesToPatchDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.SelectProductInstancesToPatchDialog_Load);
            this.pnlTopPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picTornetecLogo)).EndInit();
            this.pnlMiddlePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxtclbInstanceList)).EndInit();
            this.pnlBottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.targetInstallationsSetsBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.targetInstallationsSetsBindingSource1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Designer generated variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlTopPanel;
        private System.Windows.Forms.PictureBox picTornetecLogo;
        private System.Windows.Forms.Panel pnlMiddlePanel;
        private System.Windows.Forms.Panel pnlBottomPanel;
        private System.Windows.Forms.Label lblHeaderTitle;
        private System.Windows.Forms.Label lblHeaderText;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.GroupBox gbxDividerMiddleBottomPanel;
        private System.Windows.Forms.GroupBox gbxDividerTopMiddlePanel;
        /// <summary>
        /// Public, unlike the other controls, so code outside the form can reach the instance list
        /// directly.
        /// </summary>
        public DevExpress.XtraEditors.CheckedListBoxControl dxtclbInstanceList;
        private System.Windows.Forms.BindingSource targetInstallationsSetsBindingSource;
        private System.Windows.Forms.BindingSource targetInstallationsSetsBindingSource1;

        #endregion
    }
}
