/*
 * Shows a suite-wide version of the information window: a product list in a group box for
 * non-trial users, an edition badge chosen from the licensed suite kind, and a trial badge. Show
 * must run CalcVersion first, because the static badge name it sets is read lazily during
 * painting. The base constructor calls the virtual CalcBounds and Serial, so these overrides shape
 * the layout and label before this constructor's body runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.Internal;

namespace DevExpress.Utils.About {
	public class AboutProducts : AboutForm {
		public static void ShowStatic() {
			if(!AllowStaticAbout) return;
			Show();
		}
		public static void Show() {
			CalcVersion();
			Show(CreateProductInfo());
		}
		protected static bool AllowStaticAbout {
			get { 
			if(Utility.GetAllowStaticAbout()) return true;
			return false;
			}
		}
		protected static ProductInfo CreateProductInfo() {
			// The assembly of ImageCollection supplies the version text, and the DXperienceEnt
			// kind selects the logo image.
			return new ProductInfo("", typeof(DevExpress.Utils.ImageCollection), ProductKind.DXperienceEnt, ProductInfoStage.Registered);
		}
		protected override void CalcBounds() {
			// The label moves down to y 340, below the product group, which spans y 80 to 315.
			CalcBounds(new Rectangle(160, 36, 200, 20), new Rectangle(HorzTextIndent, 340, 0, 80));
		}

		/// <summary>
		/// Within this class, this hides the base class's static version appearance. It holds the
		/// edition badge file name, which stays empty unless the suite kind is professional or
		/// enterprise.
		/// </summary>
		static string version =  string.Empty;
		protected static void CalcVersion() {
			version = string.Empty;
			switch(GetVersion()) {
				case ProductKind.DXperiencePro: {
						version = "professional.png";
						break;
					}
				case ProductKind.DXperienceEnt: {
						version = "enterprise.png";
						break;
					}
			}
		}
		Image logoEx;
		protected override Image LogoEx {
			get { 
				if(logoEx == null && version != string.Empty) {
					logoEx = ResourceImageHelper.CreateImageFromResources(
						"DevExpress.Utils.Images." + version,
						typeof(AboutForm).Assembly
					);
				}
				return logoEx; 
			}
		}

		Image logoEx2;
		protected override Image LogoEx2 {
			get {
				if(logoEx2 == null && IsTrial) {
					logoEx2 = ResourceImageHelper.CreateImageFromResources(
						"DevExpress.Utils.Images.trial.png",
						typeof(AboutForm).Assembly
					);
				}
				return logoEx2;
			}
		}

		public AboutProducts(ProductInfo info) : base(info) {
			CreateDescription();
			this.KeyPreview = true;
		}

		protected virtual void CreateDescription() {
			if(!IsTrial) CreateGroup();
		}
		protected override string Serial {
			get {
				// When user data exists, the serial is looked up for the Default kind at this
				// form's stage instead of going through GetSerial.
				UserData info = Utility.GetInfo();
				if(info != null) {
					return Utility.GetSerial(ProductKind.Default, Info.Stage);
				}
				return base.Serial;
			}
		}
		static ProductKind GetVersion() {
			ProductKind ret = ProductKind.Default;
			ret = Utility.GetDXperienceKind();
			return ret;
		}

		protected string GetTrialText() {
			string ret = string.Empty;
			ret = Utility.GetTrialText();
			return ret;
		}
		protected string GetRegisteredText() {
			string ret = string.Empty;
			ret = Utility.GetRegisteredText();
			return ret;
		}
		/// <summary>
		/// Joins the registered and evaluation sections, each under a header line, with a line
		/// break between them when both exist.
		/// </summary>
		void CreateGroup() {
			GroupControl group = new GroupControl();
			group.Location = new Point(HorzTextIndent, 80);
			group.Size = new Size(ClientRectangle.Width - 2 * HorzTextIndent, 235);
			group.LookAndFeel.UseDefaultLookAndFeel = false;
			group.LookAndFeel.SetSkinStyle("VS2010");
			group.Text = "Products:";
			group.DockPadding.All = 0;

			string text = string.Empty;
			string registered = GetRegisteredText();
			if(registered != string.Empty) {
				text += " --- REGISTERED: ---\r\n" + registered;
			}
			string trial = GetTrialText();
			if(trial != string.Empty) {
				if(text != string.Empty) {
					text += "\r\n";
				}
				text += " --- EVALUATION: ---\r\n" + trial;
			}
			CreateProductList(text, group);
			group.Parent = this;
		}
		protected void CreateProductList(string text, Control parent) {
			if(text == string.Empty) return;
			ListBox lb = new ListBox();
			// Strips \n and splits on \r, so "A\r\nB" gives the items A and B. Empty pieces are
			// skipped, and empty text adds no list at all.
			text = text.Replace("\n", "");
			string[] arr = text.Split(new char[] {'\r'});
			foreach(string s in arr) {
				if(s == string.Empty) continue;
				lb.Items.Add(s);
			}
			lb.IntegralHeight = false;
			lb.BorderStyle = System.Windows.Forms.BorderStyle.None;
			lb.Dock = DockStyle.Fill;
			lb.SelectionMode = SelectionMode.None;
			lb.Parent = parent;
		}
	}
}
