/*
 * Tests the about form and the appearance option classes. The about tests read the form's
 * protected trial and expiry flags through a subclass, check the serial text GetSerial gives for
 * registered and free products, and check that showing the products window leaves the count of
 * open forms unchanged. The appearance tests check that Assign copies flags with a single Changed
 * event, how option lookup by name treats a copied string, and that Clone keeps values and parent
 * but not the name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.About;
using DevExpress.Utils.Frames;
using Xunit;

namespace DevExpress.UI.Tests {
	public class AboutTests {
		/// <summary>
		/// Exposes the form's protected IsTrial and IsExpired to the asserts.
		/// </summary>
		class ProbeAbout : AboutForm {
			public ProbeAbout(ProductInfo info) : base(info) { }
			public bool Trial { get { return IsTrial; } }
			public bool Expired { get { return IsExpired; } }
		}
		[Fact]
		public void AboutShowsTrialAndExpiredBecauseTheLicenceIsRefused() {
			ProductInfo registered = new ProductInfo("", typeof(AboutTests), ProductKind.XtraEditors, ProductInfoStage.Registered);
			// A product built with the Registered stage still gets the trial serial text, while a
			// free one gets the free text.
			Assert.Equal(AboutForm.TrialVersion, AboutForm.GetSerial(registered));
			Assert.Equal(AboutForm.FreeVersion, AboutForm.GetSerial(new ProductInfo("", typeof(AboutTests), ProductKind.XtraEditors, ProductInfoStage.Free)));
			using(ProbeAbout form = new ProbeAbout(registered)) {
				Assert.True(form.Trial);
				Assert.True(form.Expired);
			}
			// The count of open forms after ShowStatic returns must equal the count before it.
			int open = Application.OpenForms.Count;
			AboutProducts.ShowStatic();
			Assert.Equal(open, Application.OpenForms.Count);
		}
		[Fact]
		public void AboutWithoutItsArtShowsTheTextInFull() {
			using(AboutForm form = new AboutForm(new ProductInfo("", typeof(AboutTests), ProductKind.XtraEditors)))
			using(Graphics g = form.CreateGraphics()) {
				// The first child control is taken as the label with the about texts. It must lie
				// inside the client area, and each text line, measured in the label's font, must
				// be no wider than the label.
				LabelInfo label = (LabelInfo)form.Controls[0];
				Assert.True(form.ClientRectangle.Contains(label.Bounds));
				Assert.All(label.Texts, t => Assert.True(g.MeasureString(t.Text, label.Font).Width <= label.Width));
			}
		}
	}

	public class AppearanceOptionsTests {
		/// <summary>
		/// Exposes the protected GetOptionValue so an option can be looked up by name.
		/// </summary>
		class ProbeOptions : AppearanceOptionsEx {
			public bool Get(string name) { return GetOptionValue(name); }
		}
		[Fact]
		public void AssignCopiesTheFlagsWithOneNotification() {
			AppearanceOptionsEx source = new AppearanceOptionsEx() { UseFont = true, UseBackColor = true, HighPriority = true };
			ProbeOptions target = new ProbeOptions();
			int changes = 0;
			target.Changed += (s, e) => changes++;
			// Assign copies the three flags set on the source, leaves the unset UseForeColor
			// false, and raises Changed once rather than once per flag.
			target.Assign(source);
			Assert.Equal(1, changes);
			Assert.True(target.UseFont && target.UseBackColor && target.HighPriority);
			Assert.False(target.UseForeColor);
			// Setting a flag to the value it already has raises no further Changed event.
			target.UseFont = true;
			Assert.Equal(1, changes);
			Assert.True(target.Get(AppearanceObject.optHighPriority));
			// A string equal to the option name but built as a new instance is refused with
			// ArgumentException.
			Assert.Throws<ArgumentException>(() => target.Get(new string(AppearanceObject.optUseFont.ToCharArray())));
			// Assigning from a plain AppearanceOptions clears UseFont but leaves HighPriority as
			// it was.
			target.Assign(new AppearanceOptions());
			Assert.False(target.UseFont);
			Assert.True(target.HighPriority);
		}
		[Fact]
		public void CloneKeepsValuesOptionsAndParentButNotTheName() {
			AppearanceObject parent = new AppearanceObject();
			AppearanceObjectEx appearance = new AppearanceObjectEx(null, parent, "Row");
			appearance.ForeColor = Color.Red;
			appearance.Options.HighPriority = true;
			// The clone keeps the same parent instance, the colour and the options, where
			// UseForeColor is on although only ForeColor was set. Its name comes back empty.
			AppearanceObjectEx clone = (AppearanceObjectEx)appearance.Clone();
			Assert.Same(parent, clone.ParentAppearance);
			Assert.Equal(string.Empty, clone.Name);
			Assert.Equal(Color.Red, clone.ForeColor);
			Assert.True(clone.Options.HighPriority && clone.Options.UseForeColor);
		}
	}
}
