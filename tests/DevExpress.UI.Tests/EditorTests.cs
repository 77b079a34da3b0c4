/*
 * Exercises the editors: the check editor's state cycle, events and read-only lock, radio
 * grouping, the check view info's layout and best fit, copying of colour-pick settings, colour
 * change events, the Coded UI identify message, picture editor scroll bars and calendar keys
 * within a date range. Several tests reach internal types and members by reflection, using full
 * type names and member names as strings. Renaming those members breaks the tests when they run,
 * not when they build.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils.CodedUISupport;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils;
using Xunit;

namespace DevExpress.UI.Tests {
	public class EditorTests {
		[Fact]
		public void CheckEditTogglesThroughItsStates() {
			using(CheckEdit edit = new CheckEdit()) {
				edit.Properties.AllowGrayed = true;
				int checkedChanged = 0, stateChanged = 0;
				edit.CheckedChanged += (s, e) => checkedChanged++;
				edit.CheckStateChanged += (s, e) => stateChanged++;
				// With AllowGrayed on, Toggle cycles from Unchecked to Checked, then to
				// Indeterminate, then back to Unchecked.
				edit.Toggle();
				Assert.Equal(CheckState.Checked, edit.CheckState);
				edit.Toggle();
				Assert.Equal(CheckState.Indeterminate, edit.CheckState);
				edit.Toggle();
				Assert.Equal(CheckState.Unchecked, edit.CheckState);
				// Of the three state changes, only two raise CheckedChanged, while
				// CheckStateChanged fires on each one.
				Assert.Equal(2, checkedChanged);
				Assert.Equal(3, stateChanged);
				// A read-only editor ignores Toggle, so the state stays Unchecked.
				edit.Properties.ReadOnly = true;
				edit.Toggle();
				Assert.Equal(CheckState.Unchecked, edit.CheckState);
			}
		}
		[Fact]
		public void CheckingARadioEditorUnchecksItsGroup() {
			using(Form form = new Form()) {
				// Editors a and b share radio group 1, and other is alone in group 2.
				CheckEdit a = Radio(form, 1), b = Radio(form, 1), other = Radio(form, 2);
				a.Checked = other.Checked = true;
				// The first Toggle checks b and unchecks a in its group. The second leaves b
				// checked, so toggling a checked radio editor does not clear it, and other in the
				// other group stays checked.
				b.Toggle();
				b.Toggle();
				Assert.True(b.Checked);
				Assert.False(a.Checked);
				Assert.True(other.Checked);
			}
		}
		[Fact]
		public void CheckViewInfoMeasuresTheCaptionButShowsTheStateText() {
			using(CheckEdit edit = new CheckEdit())
			using(Bitmap bmp = new Bitmap(1, 1))
			using(Graphics g = Graphics.FromImage(bmp)) {
				edit.Properties.Caption = "Caption";
				edit.Checked = true;
				// The view info is made from the properties and is given the edit value by hand.
				// Its display text is the state text, not the caption.
				CheckEditViewInfo info = (CheckEditViewInfo)edit.Properties.CreateViewInfo();
				info.EditValue = edit.EditValue;
				Assert.Equal("CheckChecked", info.DisplayText);
				// In a 200 by 20 box, the caption rectangle starts 16 pixels in and spans the rest
				// of the width, 200 - 16 = 184.
				info.Bounds = new Rectangle(0, 0, 200, 20);
				info.CalcViewInfo(g);
				Assert.Equal(new Rectangle(16, 0, 184, 20), info.CheckInfo.CaptionRect);
				Assert.Equal(CheckState.Checked, info.CheckInfo.CheckState);
				// Best fit with the default alignment is wider than that 16 pixel offset, so it
				// counts the caption. Measuring leaves DisplayText as the state text.
				Assert.True(info.CalcBestFit(g).Width > 16);
				Assert.Equal("CheckChecked", info.DisplayText);
				// With the glyph centred, best fit shrinks to the 13 by 13 glyph, so the caption's
				// width is not added.
				edit.Properties.GlyphAlignment = HorzAlignment.Center;
				Assert.Equal(new Size(13, 13), info.CalcBestFit(g));
			}
		}
		/// <summary>
		/// Creates a radio-style check editor in the given group and adds it to the form.
		/// </summary>
		static CheckEdit Radio(Form form, int group) {
			CheckEdit edit = new CheckEdit();
			edit.Properties.CheckStyle = CheckStyles.Radio;
			edit.Properties.RadioGroupIndex = group;
			form.Controls.Add(edit);
			return edit;
		}
		[Fact]
		public void ColorPickSettingsAreCopied() {
			RepositoryItemColorPickEdit source = new RepositoryItemColorPickEdit() { AutomaticColor = Color.Blue };
			source.ColorDialogOptions.ShowPreview = false;
			source.TooltipShowing += (s, e) => e.TitleText = "custom";
			RepositoryItemColorPickEdit target = new RepositoryItemColorPickEdit();
			// Assign copies AutomaticColor and the dialog settings into the target's own options
			// object. The custom title seen after raising TooltipShowing on the target shows that
			// the source's handler was carried over as well.
			target.Assign(source);
			Assert.Equal(Color.Blue, target.AutomaticColor);
			Assert.False(target.ColorDialogOptions.ShowPreview);
			Assert.NotSame(source.ColorDialogOptions, target.ColorDialogOptions);
			ColorPickEditTooltipShowingEventArgs args = new ColorPickEditTooltipShowingEventArgs(Color.Red, "t", "c", ColorTooltipFormat.Argb);
			target.RaiseTooltipShowing(args);
			Assert.Equal("custom", args.TitleText);
			Assert.Equal(6, target.ThemeColors.RowCount);
		}
		[Fact]
		public void ColorEditReportsEachNewColor() {
			using(ColorEdit edit = new ColorEdit()) {
				int changed = 0;
				edit.ColorChanged += (s, e) => changed++;
				// Four assignments give three ColorChanged events. Red and Blue each count. Of the
				// string and the Color value for green, only one counts as a change.
				edit.Color = Color.Red;
				edit.EditValue = Color.Blue;
				edit.EditValue = "Green";
				edit.Color = Color.Green;
				Assert.Equal(3, changed);
			}
		}
		[Fact]
		public void CodedUIIdentifiesTheCheckedListBox() {
			using(CheckedListBoxControl list = new CheckedListBoxControl()) {
				// The message and the list are passed in an argument array. After the reflected
				// static ProcessMessage call, the Message struct is read back from args[0], and
				// its Result holds the control kind.
				object[] args = { Message.Create(IntPtr.Zero, CodedUIUtils.WM_IdentifyControl, IntPtr.Zero, IntPtr.Zero), list };
				typeof(ColorEdit).Assembly.GetType("DevExpress.XtraEditors.CodedUISupport.CodedUIMessagesHandler").GetMethod("ProcessMessage").Invoke(null, args);
				Assert.Equal(DXControlsSupported.CheckedListBoxControl, (DXControlsSupported)(int)((Message)args[0]).Result);
			}
		}
		[Fact]
		public void PictureEditKeepsItsSizeSoOnlyAnOversizedImageGetsBars() {
			using(Form form = new Form())
			using(PictureEdit edit = new PictureEdit() { Size = new Size(200, 150), Parent = form }) {
				// The form is shown so the editor is laid out for real, and its size must stay 200
				// by 150.
				form.Show();
				Assert.Equal(new Size(200, 150), edit.Size);
				edit.Properties.ShowScrollBars = true;
				// The scroller type is internal and is reached by reflection. The lambda sets an
				// image, forces the bars to be worked out, and returns H or V for each bar whose
				// position is not negative, so an empty string means no bars.
				Type type = typeof(PictureEdit).Assembly.GetType("DevExpress.XtraEditors.PictureEditScrollers");
				object scrollers = Activator.CreateInstance(type, edit);
				Func<Bitmap, string> bars = image => {
					edit.Image = image;
					type.GetMethod("ForceDisplayScrollBars").Invoke(scrollers, null);
					return ((int)type.GetProperty("HScrollBarPosition").GetValue(scrollers) < 0 ? "" : "H") + ((int)type.GetProperty("VScrollBarPosition").GetValue(scrollers) < 0 ? "" : "V");
				};
				// A 100 by 80 image fits in 200 by 150 and gets no bars. A 100 by 400 image is too
				// tall and gets only the vertical bar.
				Assert.Equal("", bars(new Bitmap(100, 80)));
				Assert.Equal("V", bars(new Bitmap(100, 400)));
			}
		}
		[Fact]
		public void CalendarKeysMoveTheDateWithinTheRange() {
			RepositoryItemDateEdit item = new RepositoryItemDateEdit() { MinValue = new DateTime(2020, 1, 1), MaxValue = new DateTime(2020, 12, 31) };
			using(DateEditCalendar calendar = new DateEditCalendar(item, null)) {
				// Making Monday the first day of the week decides where Home lands.
				calendar.DateFormat = new DateTimeFormatInfo() { FirstDayOfWeek = DayOfWeek.Monday };
				// A date past MaxValue is clamped to MaxValue.
				calendar.DateTime = new DateTime(2021, 3, 1);
				Assert.Equal(new DateTime(2020, 12, 31), calendar.DateTime);
				// Left steps one day back. Home then goes back two days, to the Monday that starts
				// the week, and End brings the date back to MaxValue.
				calendar.ProcessKeyDown(new KeyEventArgs(Keys.Left));
				Assert.Equal(new DateTime(2020, 12, 30), calendar.DateTime);
				calendar.ProcessKeyDown(new KeyEventArgs(Keys.Home));
				Assert.Equal(new DateTime(2020, 12, 28), calendar.DateTime);
				calendar.ProcessKeyDown(new KeyEventArgs(Keys.End));
				Assert.Equal(new DateTime(2020, 12, 31), calendar.DateTime);
				int modified = 0;
				calendar.EditDateModified += (s, e) => modified++;
				// ResetState and Return together raise EditDateModified once, and the selection
				// then starts at the reset date, which is not marked cleared.
				calendar.ResetState(null, new DateTime(2020, 6, 15));
				calendar.ProcessKeyDown(new KeyEventArgs(Keys.Return));
				Assert.Equal(1, modified);
				Assert.Equal(new DateTime(2020, 6, 15), calendar.SelectionStart);
				Assert.False(calendar.IsDateCleared);
			}
		}
	}
}
