using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.Utils.Frames;
using DevExpress.Utils.Drawing;
using DevExpress.Accessibility;

namespace DevExpress.Utils.About {
	public class AboutForm : DevExpress.XtraEditors.XtraForm {
		protected const int HorzTextIndent = 12;
		private const bool forceExit = true;
		/// <summary>
		/// This array runs parallel to ImageNames: a kind's index here selects its resource name
		/// there, and an empty name means that kind has no image.
		/// </summary>
		static ProductKind[] Products = new ProductKind[] { ProductKind.Default, ProductKind.XtraGrid, ProductKind.XtraEditors,
			ProductKind.XtraBars, ProductKind.XtraPrintingSystem, ProductKind.XtraReports, ProductKind.LightSwitchReports, ProductKind.XtraTreeList,
			ProductKind.XtraVGrid, ProductKind.XtraNavBar, ProductKind.XtraPivotGrid, ProductKind.XtraScheduler, ProductKind.XtraRichEdit, ProductKind.XtraCharts,
			ProductKind.XtraLayout, ProductKind.XtraSpellChecker, ProductKind.XPO, ProductKind.ASPxGrid, ProductKind.ASPxNavSuite, ProductKind.DXperienceEnt,
			ProductKind.XtraWizard, ProductKind.XtraGauges };
		static string[] ImageNames = new string[] { "", "DevExpress.XtraGrid.Images.about", "DevExpress.XtraEditors.Images.abouteditors",
			"DevExpress.XtraBars.Images.aboutbars", "DevExpress.XtraPrinting.Images.aboutprinting", "DevExpress.XtraReports.Images.aboutreports", 
			"DevExpress.XtraReports.Images.aboutlsreports", "DevExpress.XtraTreeList.Images.abouttreeList", "DevExpress.XtraVerticalGrid.aboutvertgrid",
			"DevExpress.XtraNavBar.aboutnavbar", "DevExpress.XtraPivotGrid.Images.pivotgridabout", "DevExpress.XtraScheduler.Images.aboutscheduler", 
			"DevExpress.XtraRichEdit.Images.aboutxtrarichtextedit", "DevExpress.XtraCharts.Design.Images.aboutchart", "DevExpress.XtraLayout.Images.about", 
			"DevExpress.XtraSpellChecker.Images.about", "DevExpress.Xpo.about", "", "", "DevExpress.Utils.Images.DXPerience", "DevExpress.XtraWizard.Images.about",
			"DevExpress.XtraGauges.Win.about" };
		static Color linkColor = Color.FromArgb(27, 101, 250);
		/// <summary>
		/// These are shared static appearances. CheckDPI replaces their fonts a single time, when
		/// the first label is created.
		/// </summary>
		static AppearanceDefault copyRight = new AppearanceDefault(Color.FromArgb(7, 99, 202), Color.Empty, new Font(AppearanceObject.DefaultFont.FontFamily, 7)); 
		static AppearanceDefault version = new AppearanceDefault(Color.White, Color.Empty, HorzAlignment.Far, VertAlignment.Default, new Font(AppearanceObject.DefaultFont.FontFamily, 8.5f)); 
		static AppearanceDefault labelAppearance = new AppearanceDefault(Color.Empty, Color.Empty, new Font(AppearanceObject.DefaultFont.FontFamily, 8));
		private Type controlType;

		private DevExpress.Utils.Frames.LabelInfo label = new DevExpress.Utils.Frames.LabelInfo();
		private ProductInfo info = new ProductInfo("", typeof(AboutForm), ProductKind.Default);
		private Rectangle versionBounds = Rectangle.Empty, labelInfoBounds = Rectangle.Empty;

		/// <summary>
		/// A null info keeps the default ProductInfo, whose kind is Default. Only this constructor
		/// sets the skin, the bounds, the size and the label.
		/// </summary>
		public AboutForm(ProductInfo info) : base() {
			if(info != null) this.info = info;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			InitializeComponent();
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.SetSkinStyle("VS2010");
			CalcBounds();
			// This must come before CreateLabel, which derives the label width from ClientSize.
			ClientSize = Logo.Size;
			CreateLabel();
		}
		protected override bool GetAllowSkin() {
			return true;
		}
		
		/// <summary>
		/// Sets only the window styles and basic form properties; there is no size, bounds or
		/// label.
		/// </summary>
		public AboutForm() {
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			InitializeComponent();
		}

		private static bool checkDpi = false;

		/// <summary>
		/// Runs once, guarded by the static flag. Fonts are scaled by 96/DpiX: at 120 DPI the
		/// factor is 0.8, so the 8-point label font becomes 6.4 points.
		/// </summary>
		static void CheckDPI(Graphics g) {
			if(checkDpi) return;
			checkDpi = true;
			GraphicsInfo gi = new GraphicsInfo();
			try {
				g = gi.AddGraphics(g);
				float scale = 96f / g.DpiX;
				copyRight.Font = CheckFontDpi(copyRight, scale);
				version.Font = CheckFontDpi(version, scale);
				labelAppearance.Font = CheckFontDpi(labelAppearance, scale);
			}
			finally {
				gi.ReleaseGraphics();
			}
		}
		static Font CheckFontDpi(AppearanceDefault appearance, float sc) { return new Font(appearance.Font.FontFamily, appearance.Font.Size * sc); }

		public Type ControlType { 
			get { return controlType; }
			set { controlType = value; }
		}

		/// <summary>
		/// Outside design mode, asks the application to exit immediately. A timer then repeats the
		/// request every second.
		/// </summary>
		public static void DoExit() {
			if(!Utility.IsDesignMode) {
			Application.Exit();
			Timer timer = new Timer();
			timer.Tick += new EventHandler(timer_Tick);
			timer.Interval = 1000;
			timer.Start();
			}
		}
		static void timer_Tick(object sender, EventArgs e) {
			Application.Exit();
		}
		public static void Show(Type type, ProductKind kind) {
			Show(new ProductInfo(kind.ToString(), type, kind));
		}
		public static void Show(Type type, ProductKind kind, ProductInfoStage stage) {
			Show(new ProductInfo(kind.ToString(), type, kind, stage));
		}
		/// <summary>
		/// The dialog is modal, so the expiry check runs only after it closes, and the form is
		/// disposed last.
		/// </summary>
		public static void Show(ProductInfo info) {
			AboutForm12 form = new AboutForm12(info);
			form.ShowDialog();
			if(form.IsExpired) DoExit();
			form.Dispose();
		}
		static bool UpdateInfo(ProductInfo info) {
			if(info.Kind == ProductKind.Default) return false;
			if(GetImage(info) == "") return false;
			return true;
		}
		/// <summary>
		/// A kind missing from Products gives index -1 and an empty name, as do Default, ASPxGrid
		/// and ASPxNavSuite.
		/// </summary>
		static string GetImage(ProductInfo info) {
			int index = Array.IndexOf<ProductKind>(Products, info.Kind);
			string name = ((index >= 0 && index < ImageNames.Length) ? ImageNames[index] : "");
			return name;
		}
		protected virtual void CalcBounds() {
			// The version box sits at (200,170) and measures 171x20. The label sits at x 12, y 229
			// with height 80; its width is 0 until CreateLabel fills it in. The base constructor
			// calls this virtual method, so a subclass's rectangles apply before the label exists.
			CalcBounds(new Rectangle(200, 170, 171, 20), new Rectangle(HorzTextIndent, 229, 0, 80));
		}
		protected void CalcBounds(Rectangle verBounds, Rectangle lbBounds) {
			versionBounds = verBounds;
			labelInfoBounds = lbBounds;
		}

		protected void CreateLabel() { 
			CheckDPI(null);
			Rectangle r = labelInfoBounds;
			// The width is the client width minus the label's x and a 12-pixel right indent. For
			// example, a 400-pixel logo gives 400 - 12 - 12 = 376.
			r.Width = ClientSize.Width - r.X - HorzTextIndent;
			label.Font = labelAppearance.Font;
			label.BackColor = Color.Transparent;
			label.Bounds = r;
			label.Parent = this;
			// Every clicked text item comes here; text without a known target opens the serial
			// menu.
			label.ItemClick += new LabelInfoItemClickEvent(OnLabelClick);
			UpdateLabelText();
		}
		const string Info1 = "Serial number: ";
		const string Info2 = "Visit us online at: ";
		const string Http = "www.devexpress.com";

		const string Info2_1 = "Knowledge base: ";
		const string HttpKb = "www.devexpress.com/kb"; 

		const string HttpPurchase = "Purchase Your Copy from DevExpress.com";
		const string Info4 = "\r\nIf you have any questions regarding this product use, please feel free to visit our support center at: ";
		const string HttpSC = "www.devexpress.com/sc";
		const string Email = "support@devexpress.com";

		const string PurchaseInfo = "You have installed DevExpress Products in Evaluation Mode – To purchase a license, please visit us online at: ";
		const string PurchaseInfoExp = "Your evaluation version EXPIRED – To purchase a license, please visit us online at: ";
		const string PurchaseLink = "www.devexpress.com/purchase";

		const string RegisterInfo = "\r\nIf you’ve purchased DevExpress Products and need to register your license, please review: ";
		const string RegisterLink = "How to Convert a Trial and Register Your Product";

		/// <summary>
		/// Maps a clicked caption to its target by exact text match. Any other text, such as the
		/// serial, returns null.
		/// </summary>
		private string GetProcessName(LabelInfoItemClickEventArgs e) {
			if(e.InfoText.Text == Http) return "http://www.devexpress.com/go/DevExpressAbout_Online.aspx";
			if(e.InfoText.Text == HttpKb) return "http://www.devexpress.com/go/DevExpressAbout_KB.aspx";
			if(e.InfoText.Text == Email) return "mailto:support@devexpress.com";
			if(e.InfoText.Text == HttpSC) return "http://www.devexpress.com/go/DevExpressAbout_SC.aspx";
			if(e.InfoText.Text == HttpPurchase) return "http://www.devexpress.com/go/DevExpressAbout_Purchase.aspx";
			if(e.InfoText.Text == PurchaseLink) return "http://www.devexpress.com/purchase";
			if(e.InfoText.Text == RegisterLink) return "http://devexpress.com/Support/Center/KB/p/K18106.aspx";
			return null;
		}
		ContextMenu serialMenu;
		protected ContextMenu SerialMenu { 
			get { 
				// Created lazily, with a single item that copies the serial.
				if(serialMenu == null) serialMenu = new ContextMenu(new MenuItem[]{new MenuItem("Copy to clipboard", OnMenuClick)});
				return serialMenu;
			}
			// The assigned value is ignored. Setting disposes the menu, so the next get builds a
			// new one.
			set {
				if(serialMenu != null) serialMenu.Dispose();
				serialMenu = null;
			}
		}
		private void OnMenuClick(object sender, EventArgs e) {
			// The trial placeholder text is never copied, but the free-version text is.
			if(Serial != TrialVersion) Clipboard.SetDataObject(Serial);
		}

		private void OnLabelClick(object sender, LabelInfoItemClickEventArgs e) {
			string reference = GetProcessName(e);
			if(reference == null) {
				SerialMenu.Show(this, PointToClient(Control.MousePosition));
				return;
			}
			// Opens the link or mail target with the shell's default handler.
			new Process() {StartInfo = {FileName = reference, Verb = "Open", WindowStyle = ProcessWindowStyle.Normal}}.Start();
		}


		/// <summary>
		/// The body is empty, so scaling through ScaleCore leaves the size and location unchanged
		/// and the fixed pixel rectangles stay aligned with the logo.
		/// </summary>
		protected override void ScaleCore(float x, float y) {
		}
		protected ProductInfo Info { get { return info; } }
		
		Image logo, logoEx;
		Image Logo {
			get {
				if(logo == null) {
					// Loaded once from the resources of VersionType's assembly, so VersionType
					// must be non-null here.
					logo = ResourceImageHelper.CreateImageFromResources(GetImageName(), Info.VersionType.Assembly);
				}
				return logo;
			}
		}
		protected virtual Image LogoEx {
			get {
				// Only beta products get this overlay; otherwise the property returns null and
				// nothing is drawn.
				if(Info != null && Info.IsBetaVersion && logoEx == null) {
					logoEx = ResourceImageHelper.CreateImageFromResources("DevExpress.Utils.rc.png", typeof(AboutForm).Assembly);
				}
				return logoEx;
			}
		}
		protected virtual Image LogoEx2 { get { return null; } }
		protected string GetImageName() {
			// For example, a kind with an empty image name yields just ".png".
			return string.Format("{0}.png", GetImage(Info));
		}

		/// <summary>
		/// Appends the serial line first. A trial then gets purchase and registration links, with a
		/// separate purchase text once expired; anything else gets website and support links. A
		/// trial serial is plain text; otherwise it is added with a flag that is true except at the
		/// Free stage.
		/// </summary>
		protected void UpdateLabelText() {
			label.Texts.Add(Info1);
			if (IsTrial) label.Texts.Add(Serial);
			else label.Texts.Add(Serial, Info.Stage != ProductInfoStage.Free);
			label.Texts.Add("\r\n");
			if(IsTrial) {
				label.Texts.Add("<BREAK>");
				label.Texts.Add(IsExpired ? PurchaseInfoExp : PurchaseInfo);
				label.Texts.Add(PurchaseLink, linkColor, true);
				label.Texts.Add("<BREAK>");
				label.Texts.Add(RegisterInfo);
				label.Texts.Add(RegisterLink, linkColor, true);
			}
			else {
				label.Texts.Add("<BREAK>");
				label.Texts.Add(Info2);
				label.Texts.Add(Http, linkColor, true);
				label.Texts.Add("<BREAK>");
				label.Texts.Add(Info4);
				label.Texts.Add(HttpSC, linkColor, true);
			}
		}
		protected override void OnPaint(PaintEventArgs e) {
			GraphicsCache cache = new GraphicsCache(e);
			e.Graphics.DrawImage(Logo, ClientRectangle);
			// y marks the bottom edge for the watermark: the logo height, or the beta overlay's
			// height when that overlay is present.
			int y = Logo.Height;
			if(LogoEx != null) {
				e.Graphics.DrawImage(LogoEx, new Rectangle(Point.Empty, LogoEx.Size));
				y = LogoEx.Height;
			}
			if(LogoEx2 != null) {
				e.Graphics.DrawImage(LogoEx2, new Rectangle(Point.Empty, LogoEx2.Size));
			}
			if(IsExpired) {
				using(Font font = new Font(this.Font.FontFamily, 30f)) {
					using(Brush b = new SolidBrush(Color.FromArgb(130, Color.Red))) {
						string s = "Expired";
						SizeF stringSize = e.Graphics.MeasureString(s, font);
						Size size = stringSize.ToSize();
						// Moves the origin so the text box ends at the right edge and at y, then
						// rotates 45 degrees counter-clockwise. For example, client width 400,
						// text 150x46 and y 300 give an origin of (250, 254). ResetTransform keeps
						// later drawing unrotated.
						e.Graphics.TranslateTransform(ClientSize.Width - size.Width, y - size.Height);
						e.Graphics.RotateTransform(-45f);
						e.Graphics.DrawString(s, font, b, 0, 0, StringFormat.GenericTypographic);
						e.Graphics.ResetTransform();
					}
				}
			}
			DrawVersion(cache);
			DrawCopyRight(cache);
			cache.Dispose();
		}
		protected void DrawCopyRight(GraphicsCache cache) {
			AppearanceObject ap = new AppearanceObject(copyRight);
			ap.TextOptions.Assign(TextOptions.DefaultOptionsMultiLine);
			// The text is measured with no width limit and then padded by one pixel in each
			// direction. Its bottom sits 10 pixels above the client bottom: client height 400 and
			// padded height 25 give y = 365.
			SizeF size = ap.CalcTextSize(cache, CopyRight, 0);
			Size sz = size.ToSize();
			++sz.Width; ++sz.Height;;
			Rectangle r = new Rectangle(HorzTextIndent, ClientSize.Height - (sz.Height + 10), sz.Width, sz.Height);
			ap.DrawString(cache, CopyRight, r);
		}
		protected void DrawVersion(GraphicsCache cache) { 
			AppearanceObject ap = new AppearanceObject(version);
			Rectangle r = versionBounds;
			ap.DrawString(cache, Version, r);
		}
		
		protected string Version { get {
										 // Empty when VersionType is null; otherwise built from
										 // the version of its assembly.
										 return (Info.VersionType != null ? string.Format("version {0}", Info.VersionType.Assembly.GetName().Version.ToString()) : "");
									 } 
		}
		/// <summary>
		/// Free and registered serials both count as non-trial.
		/// </summary>
		protected bool IsTrial { get { return Serial == TrialVersion; } }
		protected bool IsExpired {
			get {
				bool ret = false;
				ret = Utility.IsExpired();				
				return ret;
			}
		}
		public const string FreeVersion = "-- FREE VERSION --";
		public const string TrialVersion = "-- TRIAL VERSION --";
		protected virtual string Serial { get { return GetSerial(Info); } }
		/// <summary>
		/// The Free stage returns the free text at once. The Default kind or any stage other than
		/// Registered skips the lookup, and an empty result from either path falls back to the
		/// trial text.
		/// </summary>
		public static string GetSerial(ProductInfo pInfo) {
			if(pInfo.Stage == ProductInfoStage.Free) return FreeVersion;
			string text = pInfo.Kind == ProductKind.Default || pInfo.Stage != ProductInfoStage.Registered ? "" : Utility.GetSerial(pInfo.Kind, pInfo.Stage);
			if(text != "") return text;
			return TrialVersion;
		}

		const string CopyRightTemplate = "Copyright © 2000-{0} Developer Express Inc.\r\nALL  RIGHTS  RESERVED.";
		/// <summary>
		/// The placeholder is filled with the current year on every read.
		/// </summary>
		public static string CopyRight { get {
											   return string.Format(CopyRightTemplate, DateTime.Now.Year.ToString());
										   }
		}

		protected override void Dispose( bool disposing ) {
			if(disposing) 
				if(components != null) {
					components.Dispose();
				}
			base.Dispose(disposing);
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			// Escape closes the form, and the base handler still runs afterwards.
			if(e.KeyData == Keys.Escape) {
				e.Handled = true;
				Close();
			}
			base.OnKeyDown(e);
		}

		private void InitializeComponent() {
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.Name = "Form1";
			this.Text = "Information";
			this.ShowInTaskbar = true;
		}
		private System.ComponentModel.Container components = null;
	}
}
