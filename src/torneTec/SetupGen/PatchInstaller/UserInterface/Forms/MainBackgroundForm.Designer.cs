// ==========================================================================
// <summary>
//   Main User Interface Background Window
// </summary>
// ==========================================================================

namespace torneTec.SetupGen.PatchInstaller.UserInterface.Forms
{
  #region Namespaces

  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Drawing;

  #endregion

  /// <summary>
  /// Main User Interface window
  /// </summary>
  public class MainBackgroundForm: Form
  {
    #region Designer Code

    #region FORM GENERATOR Methods

    /// <summary>
    /// Designer code adds new fields here.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Designer code adds new fields here.
    /// </summary>
    private Label lblProgressText;
    private System.Windows.Forms.Label lblProgressOf;
    private System.Windows.Forms.Panel pnlActivity;
    private System.Windows.Forms.Label lblActivityText;
    public System.Windows.Forms.ProgressBar pbarProgress;
    public System.Windows.Forms.Label lblProgressCount;
    public System.Windows.Forms.Label lblProgressTotal;
    public System.Windows.Forms.Label lblActivity;
    public System.Windows.Forms.Panel pnlProgress;
    public System.Windows.Forms.Label lblDisplaynameSetupInfo;

    /// <summary>
    /// Creates the form and its components
    /// </summary>
    public MainBackgroundForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Release all resources which are occupied by the form
    /// </summary>
    /// <param name="disposing">Release occupied resources ?</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion // FORM GENERATOR Methods

    #region Windows Form Designer generated code

    /// <summary>
    /// Adjust form components
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainBackgroundForm));
      this.pbarProgress = new System.Windows.Forms.ProgressBar();
      this.lblProgressText = new System.Windows.Forms.Label();
      this.lblProgressCount = new System.Windows.Forms.Label();
      this.lblProgressOf = new System.Windows.Forms.Label();
      this.lblProgressTotal = new System.Windows.Forms.Label();
      this.pnlActivity = new System.Windows.Forms.Panel();
      this.lblActivity = new System.Windows.Forms.Label();
      this.lblActivityText = new System.Windows.Forms.Label();
      this.pnlProgress = new System.Windows.Forms.Panel();
      this.lblDisplaynameSetupInfo = new System.Windows.Forms.Label();
      this.pnlActivity.SuspendLayout();
      this.pnlProgress.SuspendLayout();
      this.SuspendLayout();
      // 
      // pbarProgress
      // 
      this.pbarProgress.AccessibleRole = System.Windows.Forms.AccessibleRole.ProgressBar;
      resources.ApplyResources(this.pbarProgress, "pbarProgress");
      this.pbarProgress.Name = "pbarProgress";
      this.pbarProgress.Step = 1;
      this.pbarProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
      // 
      // lblProgressText
      // 
      resources.ApplyResources(this.lblProgressText, "lblProgressText");
      this.lblProgressText.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
      this.lblProgressText.Name = "lblProgressText";
      // 
      // lblProgressCount
      // 
      resources.ApplyResources(this.lblProgressCount, "lblProgressCount");
      this.lblProgressCount.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
      this.lblProgressCount.Name = "lblProgressCount";
      // 
      // lblProgressOf
      // 
      resources.ApplyResources(this.lblProgressOf, "lblProgressOf");
      this.lblProgressOf.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
      this.lblProgressOf.Name = "lblProgressOf";
      // 
      // lblProgressTotal
      // 
      resources.ApplyResources(this.lblProgressTotal, "lblProgressTotal");
      this.lblProgressTotal.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
      this.lblProgressTotal.Name = "lblProgressTotal";
      // 
      // pnlActivity
      // 
      resources.ApplyResources(this.pnlActivity, "pnlActivity");
      this.pnlActivity.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this.pnlActivity.Controls.Add(this.lblActivity);
      this.pnlActivity.Controls.Add(this.lblActivityText);
      this.pnlActivity.Controls.Add(this.pnlProgress);
      this.pnlActivity.Name = "pnlActivity";
      // 
      // lblActivity
      // 
      resources.ApplyResources(this.lblActivity, "lblActivity");
      this.lblActivity.MaximumSize = new System.Drawing.Size(562, 0);
      this.lblActivity.MinimumSize = new System.Drawing.Size(100, 0);
      this.lblActivity.Name = "lblActivity";
      // 
      // lblActivityText
      // 
      resources.ApplyResources(this.lblActivityText, "lblActivityText");
      this.lblActivityText.Name = "lblActivityText";
      // 
      // pnlProgress
      // 
      resources.ApplyResources(this.pnlProgress, "pnlProgress");
      this.pnlProgress.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this.pnlProgress.Controls.Add(this.pbarProgress);
      this.pnlProgress.Controls.Add(this.lblProgressText);
      this.pnlProgress.Controls.Add(this.lblProgressTotal);
      this.pnlProgress.Controls.Add(this.lblProgressOf);
      this.pnlProgress.Controls.Add(this.lblProgressCount);
      this.pnlProgress.Name = "pnlProgress";
      // 
      // lblDisplaynameSetupInfo
      // 
      this.lblDisplaynameSetupInfo.AccessibleRole = System.Windows.Forms.AccessibleRole.StaticText;
      this.lblDisplaynameSetupInfo.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.lblDisplaynameSetupInfo, "lblDisplaynameSetupInfo");
      this.lblDisplaynameSetupInfo.ForeColor = System.Drawing.Color.White;
      this.lblDisplaynameSetupInfo.Name = "lblDisplaynameSetupInfo";
      this.lblDisplaynameSetupInfo.UseMnemonic = false;
      // 
      // MainBackgroundForm
      // 
      resources.ApplyResources(this, "$this");
      this.AccessibleRole = System.Windows.Forms.AccessibleRole.Application;
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackgroundImage = global::torneTec.SetupGen.PatchInstaller.UserInterface.Forms.Properties.Resources.imgMainWindowBackground;
      this.ControlBox = false;
      this.Controls.Add(this.lblDisplaynameSetupInfo);
      this.Controls.Add(this.pnlActivity);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "MainBackgroundForm";
      this.ShowIcon = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.pnlActivity.ResumeLayout(false);
      this.pnlActivity.PerformLayout();
      this.pnlProgress.ResumeLayout(false);
      this.pnlProgress.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion // Windows Form Designer generated code

    #endregion // Designer Code
  }
}
