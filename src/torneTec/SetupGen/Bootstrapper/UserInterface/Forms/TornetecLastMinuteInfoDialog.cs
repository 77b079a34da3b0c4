/*
 * Modal wizard page that shows read-only rich text under a header and logo, and reports the user's
 * choice through DialogResult: Next gives OK, Back gives Retry, Cancel gives Cancel. Layout and
 * captions are applied from the form's resources, and Enter and Escape map to Next and Cancel.
 */
namespace torneTec.SetupGen.Bootstrapper.UserInterface.Forms {
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    
    public class TornetecLastMinuteInfoDialog : Form {
        private IContainer components;
        private Panel pnlTopPanel;
        private Panel pnlMiddlePanel;
        internal Label lblHeaderText;
        private PictureBox picTornetecLogo;
        /// <summary>
        /// Public so the caller can fill in the text before showing the dialog; the user cannot
        /// edit it.
        /// </summary>
        public RichTextBox richTextBoxInfo;
        private GroupBox gbxDividerMiddleBottomPanel;
        private Panel pnlBottomPanel;
        internal Button btnBack;
        internal Label lblHeaderTitle;
        internal Button btnNext;
        internal Button btnCancel;
        private GroupBox gbxTop;
        
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TornetecLastMinuteInfoDialog));
            this.pnlTopPanel = new Panel();
            this.lblHeaderText = new Label();
            this.lblHeaderTitle = new Label();
            this.picTornetecLogo = new PictureBox();
            this.pnlMiddlePanel = new Panel();
            this.richTextBoxInfo = new RichTextBox();
            this.pnlBottomPanel = new Panel();
            this.gbxDividerMiddleBottomPanel = new GroupBox();
            this.btnBack = new Button();
            this.btnNext = new Button();
            this.btnCancel = new Button();
            this.gbxTop = new GroupBox();
            this.pnlTopPanel.SuspendLayout();
            ((ISupportInitialize)this.picTornetecLogo).BeginInit();
            this.pnlMiddlePanel.SuspendLayout();
            this.pnlBottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTopPanel
            // 
            resources.ApplyResources(this.pnlTopPanel, "pnlTopPanel");
            this.pnlTopPanel.AccessibleRole = AccessibleRole.Grouping;
            this.pnlTopPanel.BackColor = Color.White;
            this.pnlTopPanel.Controls.Add(this.lblHeaderText);
            this.pnlTopPanel.Controls.Add(this.lblHeaderTitle);
            this.pnlTopPanel.Controls.Add(this.picTornetecLogo);
            this.pnlTopPanel.Name = "pnlTopPanel";
            // 
            // lblHeaderText
            // 
            resources.ApplyResources(this.lblHeaderText, "lblHeaderText");
            this.lblHeaderText.AccessibleRole = AccessibleRole.StaticText;
            this.lblHeaderText.AutoEllipsis = true;
            this.lblHeaderText.Name = "lblHeaderText";
            // 
            // lblHeaderTitle
            // 
            resources.ApplyResources(this.lblHeaderTitle, "lblHeaderTitle");
            this.lblHeaderTitle.AccessibleRole = AccessibleRole.StaticText;
            this.lblHeaderTitle.Name = "lblHeaderTitle";
            // 
            // picTornetecLogo
            // 
            resources.ApplyResources(this.picTornetecLogo, "picTornetecLogo");
            this.picTornetecLogo.AccessibleRole = AccessibleRole.Graphic;
            this.picTornetecLogo.Image = torneTec.SetupGen.PatchInstaller.UserInterface.Forms.Properties.Resources.imgdSPACELogo;
            this.picTornetecLogo.Name = "picTornetecLogo";
            this.picTornetecLogo.TabStop = false;
            // 
            // pnlMiddlePanel
            // 
            resources.ApplyResources(this.pnlMiddlePanel, "pnlMiddlePanel");
            this.pnlMiddlePanel.AccessibleRole = AccessibleRole.Grouping;
            this.pnlMiddlePanel.BackColor = Color.Transparent;
            this.pnlMiddlePanel.Controls.Add(this.richTextBoxInfo);
            this.pnlMiddlePanel.Name = "pnlMiddlePanel";
            // 
            // richTextBoxInfo
            // 
            resources.ApplyResources(this.richTextBoxInfo, "richTextBoxInfo");
            this.richTextBoxInfo.BackColor = SystemColors.Window;
            this.richTextBoxInfo.Name = "richTextBoxInfo";
            this.richTextBoxInfo.ReadOnly = true;
            this.richTextBoxInfo.LinkClicked += new LinkClickedEventHandler(this.richTextBoxInfo_LinkClicked);
            this.richTextBoxInfo.TextChanged += new EventHandler(this.richTextBoxInfo_TextChanged);
            // 
            // pnlBottomPanel
            // 
            resources.ApplyResources(this.pnlBottomPanel, "pnlBottomPanel");
            this.pnlBottomPanel.AccessibleRole = AccessibleRole.Grouping;
            this.pnlBottomPanel.BackColor = Color.Transparent;
            this.pnlBottomPanel.Controls.Add(this.gbxDividerMiddleBottomPanel);
            this.pnlBottomPanel.Controls.Add(this.btnBack);
            this.pnlBottomPanel.Controls.Add(this.btnNext);
            this.pnlBottomPanel.Controls.Add(this.btnCancel);
            this.pnlBottomPanel.Name = "pnlBottomPanel";
            // 
            // gbxDividerMiddleBottomPanel
            // 
            resources.ApplyResources(this.gbxDividerMiddleBottomPanel, "gbxDividerMiddleBottomPanel");
            this.gbxDividerMiddleBottomPanel.AccessibleRole = AccessibleRole.Separator;
            this.gbxDividerMiddleBottomPanel.Name = "gbxDividerMiddleBottomPanel";
            this.gbxDividerMiddleBottomPanel.TabStop = false;
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.AccessibleRole = AccessibleRole.PushButton;
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.AccessibleRole = AccessibleRole.PushButton;
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.AccessibleRole = AccessibleRole.PushButton;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // gbxTop
            // 
            resources.ApplyResources(this.gbxTop, "gbxTop");
            this.gbxTop.AccessibleRole = AccessibleRole.Separator;
            this.gbxTop.Name = "gbxTop";
            this.gbxTop.TabStop = false;
            // 
            // TornetecLastMinuteInfoDialog
            // 
            this.AcceptButton = this.btnNext;
            resources.ApplyResources(this, "$this");
            this.AccessibleRole = AccessibleRole.Dialog;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.gbxTop);
            this.Controls.Add(this.pnlBottomPanel);
            this.Controls.Add(this.pnlMiddlePanel);
            this.Controls.Add(this.pnlTopPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TornetecLastMinuteInfoDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.pnlTopPanel.ResumeLayout(false);
            ((ISupportInitialize)this.picTornetecLogo).EndInit();
            this.pnlMiddlePanel.ResumeLayout(false);
            this.pnlBottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        public TornetecLastMinuteInfoDialog() {
            InitializeComponent();
        }
        
        private void btnNext_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
        }
        
        private void btnBack_Click(object sender, EventArgs e) {
            // Retry is the result that separates Back from Next and Cancel.
            DialogResult = DialogResult.Retry;
        }
        
        private void btnCancel_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.Cancel;
        }
        
        private void richTextBoxInfo_LinkClicked(object sender, LinkClickedEventArgs e) {
            // The clicked link text is passed unchanged to Process.Start.
            System.Diagnostics.Process.Start(e.LinkText);
        }
        
        private void richTextBoxInfo_TextChanged(object sender, EventArgs e) {}
    }
}
