// Stand-in for the UI library's splash screen and wait form runtime (DevExpress.XtraSplashScreen,
// DevExpress.XtraSplashForm, DevExpress.XtraWaitForm): the manager that shows a splash or wait form on
// its own UI thread and closes it, the form bases, and the progress panel control. Showing and closing on
// the form's thread do the real work. Written from the fragments' calls.
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraSplashForm;
using DevExpress.XtraSplashScreen.Utils;
using DevExpress.XtraWaitForm;

namespace DevExpress.XtraSplashForm {
	public class SplashFormProperties {
		public Image Image { get; set; }
	}
	/// <summary>Base of forms shown by the splash screen manager.</summary>
	public class SplashFormBase : Form {
		readonly SplashFormProperties properties = new SplashFormProperties();
		public SplashFormBase() {
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
		}
		public SplashFormBase(Image image, bool useUserLocation) : this() {
			properties.Image = image;
			if(image != null) ClientSize = image.Size;
			if(useUserLocation) StartPosition = FormStartPosition.Manual;
		}
		public SplashFormProperties Properties { get { return properties; } }
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			if(properties.Image != null) e.Graphics.DrawImage(properties.Image, ClientRectangle);
		}
	}
}

namespace DevExpress.XtraSplashScreen {
	public enum ShowMode { Form, Image }
	public delegate void ScreenAction();
	public class SplashScreen : SplashFormBase {
		public ShowMode ShowMode { get; set; }
		public Image SplashImage { get { return Properties.Image; } set { Properties.Image = value; if(value != null) ClientSize = value.Size; } }
	}
	public class WaitForm : SplashFormBase {
		readonly ProgressPanel progressPanel = new ProgressPanel() { Dock = DockStyle.Fill };
		public WaitForm() { ClientSize = new Size(246, 66); Controls.Add(progressPanel); }
		public ProgressPanel ProgressPanel { get { return progressPanel; } }
	}
	public class SplashScreenManagerProperties {
		public Form ParentForm { get; set; }
		public Image Image { get; set; }
		public bool UseUserLocation { get; set; }
	}
	/// <summary>Shows one splash or wait form at a time, each on its own UI thread.</summary>
	public class SplashScreenManager {
		static readonly UserSkinsStorage userSkinsStorage = new UserSkinsStorage();
		internal static UserSkinsStorage UserSkinsStorage { get { return userSkinsStorage; } }
		public static bool ActivateParentOnSplashFormClosing { get; set; } = true;
		readonly SplashScreenManagerProperties properties = new SplashScreenManagerProperties();
		ThreadManagerBase threadManager;
		public SplashScreenManager(Form parentForm, Type splashFormType) { properties.ParentForm = parentForm; SplashFormType = splashFormType; }
		public SplashScreenManagerProperties Properties { get { return properties; } }
		public Type SplashFormType { get; set; }
		public bool IsSplashFormVisible { get { return threadManager != null && threadManager.Form != null && !threadManager.Form.IsDisposed; } }
		/// <summary>Shows the form type: a splash screen type gets the splash manager, an image alone the layer, others the wait form manager.</summary>
		public void ShowForm() {
			if(IsSplashFormVisible) return;
			if(SplashFormType != null && SplashScreenManagerHelper.IsSplashScreen(SplashFormType)) threadManager = new SplashScreenThreadManager(this);
			else if(typeof(WaitForm).IsAssignableFrom(SplashFormType ?? typeof(object))) threadManager = new WaitFormThreadManager(this);
			else threadManager = new SplashScreenLayerThreadManager(this);
			threadManager.Start();
		}
		public void CloseForm() {
			ThreadManagerBase m = threadManager;
			threadManager = null;
			if(m != null) m.CloseForm();
		}
	}
	/// <summary>Runs the form on a thread of its own; CloseForm closes it there and waits for the thread.</summary>
	internal abstract class ThreadManagerBase : IDisposable {
		readonly SplashScreenManager manager;
		readonly ManualResetEvent formCreated = new ManualResetEvent(false);
		Thread thread;
		protected ThreadManagerBase(SplashScreenManager manager) { this.manager = manager; }
		public SplashScreenManager Manager { get { return manager; } }
		public SplashFormBase Form { get; private set; }
		public abstract string FormName { get; }
		protected bool ShouldUseUserLocationSettings { get { return manager.Properties.UseUserLocation; } }
		protected virtual SplashFormBase CreateForm() { return (SplashFormBase)Activator.CreateInstance(manager.SplashFormType); }
		protected virtual void InitForm() {
			Form.Text = FormName;
			if(Form.Properties.Image == null) Form.Properties.Image = manager.Properties.Image;
		}
		public void Start() {
			thread = new Thread(delegate () {
				try {
					Form = CreateForm();
					InitForm();
					Form.HandleCreated += delegate { formCreated.Set(); };
					Application.Run(Form);
				}
				finally { formCreated.Set(); }
			});
			thread.Name = FormName;
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			formCreated.WaitOne();
		}
		public void CloseForm() {
			SplashFormBase form = Form;
			if(form != null && form.IsHandleCreated && !form.IsDisposed)
				form.BeginInvoke(new ScreenAction(form.Close));
			if(thread == null || thread == Thread.CurrentThread) return;
			Control parent = manager.Properties.ParentForm;
			// Closing activates the parent on the parent's thread: when that is this thread, it keeps its messages going.
			if(parent != null && parent.IsHandleCreated && !parent.InvokeRequired)
				while(!thread.Join(10)) Application.DoEvents();
			else thread.Join(5000);
		}
		public void Dispose() { Dispose(true); }
		protected virtual void Dispose(bool disposing) { }
	}
}

namespace DevExpress.XtraWaitForm {
	/// <summary>Animated loading image with a caption and a description beside it.</summary>
	public class ProgressPanel : BaseStyleControl, ITransparentBackgroundManager {
		readonly AppearanceObject appearanceCaption = new AppearanceObject(), appearanceDescription = new AppearanceObject();
		string caption = "Please Wait", description = "Loading ...";
		internal readonly LoadingAnimationHelper AnimationHelper;
		public ProgressPanel() {
			AnimationHelper = new LoadingAnimationHelper(this);
			appearanceCaption.Font = new Font(AppearanceObject.DefaultFont.FontFamily, 12f);
			ImageHorzOffset = 20; TextHorzOffset = 8;
			ShowCaption = ShowDescription = true;
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
		}
		public AppearanceObject AppearanceCaption { get { return appearanceCaption; } }
		public AppearanceObject AppearanceDescription { get { return appearanceDescription; } }
		public string Caption { get { return caption; } set { caption = value ?? string.Empty; Invalidate(); } }
		public string Description { get { return description; } set { description = value ?? string.Empty; Invalidate(); } }
		public bool ShowCaption { get; set; }
		public bool ShowDescription { get; set; }
		public int CaptionToDescriptionDistance { get; set; }
		public int ImageHorzOffset { get; set; }
		public int TextHorzOffset { get; set; }
		protected override BaseStyleControlViewInfo CreateViewInfo() { return new ProgressPanelViewInfo(this); }
		protected override BaseControlPainter CreatePainter() { return new ProgressPanelPainter(); }
		public Color GetForeColor(Control control) { return ForeColor; }
		public override Size GetPreferredSize(Size proposedSize) { return ((ProgressPanelViewInfo)ViewInfoCore).PrefferedSize; }
		protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); AnimationHelper.Animator.StartAnimation(); }
		protected override void Dispose(bool disposing) {
			if(disposing) AnimationHelper.Dispose();
			base.Dispose(disposing);
		}
	}
}
