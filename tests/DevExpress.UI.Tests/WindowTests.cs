/*
 * Tests windows that size or show themselves: alert forms that grow with their text, splash
 * screens shown and closed through SplashScreenManager, and a progress panel's preferred height. A
 * splash subclass stores each new instance in a static field, so the tests can inspect the form
 * the manager created.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraWaitForm;
using Xunit;

namespace DevExpress.UI.Tests {
	public class WindowTests {
		/// <summary>
		/// Builds an alert 200 by 50 with auto height, runs the view info calculation and returns
		/// the resulting height.
		/// </summary>
		static int AlertHeight(string text, bool locked) {
			using(AlertFormCore alert = new AlertFormCore(new AlertInfo("Caption", text)) { AutoHeight = true, Size = new Size(200, 50), LockLocationUpdate = locked }) {
				alert.ViewInfo.Calculate();
				return alert.Height;
			}
		}
		[Fact]
		public void AlertWindowGrowsWithItsText() {
			int shortText = AlertHeight("Short", false);
			int longText = AlertHeight("A much longer message that has to wrap over several lines in a narrow alert window", false);
			Assert.True(longText > shortText);
			// With location updates locked, the height stays at the 50 it was given, even for text
			// that wraps.
			Assert.Equal(50, AlertHeight("A much longer message that has to wrap over several lines", true));
		}
		class ProbeSplash : SplashScreen {
			/// <summary>
			/// Each construction overwrites this static field, so it always refers to the latest
			/// splash created in any test.
			/// </summary>
			public static ProbeSplash Last;
			public ProbeSplash() { Last = this; }
		}
		[Fact]
		public void SplashScreenWithAnImageShowsInImageModeUntilClosed() {
			SplashScreenManager manager = new SplashScreenManager(null, typeof(ProbeSplash));
			// Giving the manager an image makes the splash show in image mode.
			manager.Properties.Image = new Bitmap(40, 30);
			manager.ShowForm();
			Assert.True(manager.IsSplashFormVisible);
			Assert.Equal(ShowMode.Image, ProbeSplash.Last.ShowMode);
			// Closing disposes the splash form and clears the visible flag.
			manager.CloseForm();
			Assert.True(ProbeSplash.Last.IsDisposed);
			Assert.False(manager.IsSplashFormVisible);
		}
		[Fact]
		public void SplashScreenClosedOnItsParentsThreadIsClosedAtOnce() {
			using(Form parent = new Form()) {
				parent.Show();
				SplashScreenManager manager = new SplashScreenManager(parent, typeof(ProbeSplash));
				manager.ShowForm();
				// With a shown parent form on the test thread, CloseForm must return in under two
				// seconds and still dispose the splash.
				Stopwatch watch = Stopwatch.StartNew();
				manager.CloseForm();
				Assert.True(watch.ElapsedMilliseconds < 2000);
				Assert.True(ProbeSplash.Last.IsDisposed);
			}
		}
		[Fact]
		public void ProgressPanelIsAsTallAsItsImageOrText() {
			using(ProgressPanel panel = new ProgressPanel() { Size = new Size(250, 10) }) {
				// With both fonts at 5 points, the loading image sets the height, so the preferred
				// size is the given width by the image height. A 40 point caption makes the text
				// taller than the image.
				panel.AppearanceCaption.Font = panel.AppearanceDescription.Font = new Font(FontFamily.GenericSansSerif, 5f);
				int image = LoadingImageHeight();
				Assert.Equal(new Size(250, image), panel.GetPreferredSize(Size.Empty));
				panel.AppearanceCaption.Font = new Font(FontFamily.GenericSansSerif, 40f);
				Assert.True(panel.GetPreferredSize(Size.Empty).Height > image);
			}
		}
		static int LoadingImageHeight() { return DevExpress.XtraEditors.Drawing.LoadingAnimator.LoadingImageBig.Height; }
	}
}
