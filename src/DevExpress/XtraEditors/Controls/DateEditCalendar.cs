/*
 * A date editor's drop-down calendar that takes its display and behavior settings from a
 * RepositoryItemDateEdit and adds a Clear button next to the Today button. Picking a date or
 * pressing Clear goes through OnDateTimeCommit. It stores the result in editDate, which is null
 * when cleared, records the cleared flag, and then raises Commit. ResetState reuses the same
 * instance for a new edit value: it fits the date into the item's range and resets the cleared
 * flag. UpdateButtons places the buttons using the sizes that CalcButtonSize stores, and
 * ClearButtonSize stays empty until CalcButtonSize has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Calendar;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Helpers;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraEditors.Controls {
    public class DateEditCalendar : DateEditCalendarBase {
		RepositoryItemDateEdit item;
		object editDate;
		bool isDateCleared;
		BaseButton clearButton;
		Size clearButtonSize;
		/// <summary>
		/// item must not be null, because its LookAndFeel is read here and most properties below
		/// forward to it.
		/// </summary>
		public DateEditCalendar(RepositoryItemDateEdit item, object editDate) {
			this.item = item;
			this.editDate = editDate;
			isDateCleared = false;
			LookAndFeel.ParentLookAndFeel = item.LookAndFeel;
			clearButtonSize = Size.Empty;
			Init();
		}
		protected override void InitButtons() {
			base.InitButtons();
			ClearButton.LookAndFeel.ParentLookAndFeel = LookAndFeel;
			ClearButton.Click += OnClearButtonClick;
		}
		protected override void Dispose(bool disposing) {
			// ClearButton is null if CreateButtons never ran, so the check guards Dispose on a
			// partly built control.
			if(disposing && ClearButton != null) 
				ClearButton.Dispose();
			base.Dispose(disposing);
		}
		protected override void OnDateTimeChanged(DateTime value) {
			base.OnDateTimeChanged(value);
			DateEdit edit = Properties.OwnerEdit as DateEdit;
			// Accessibility clients are notified only when the owner is a DateEdit; any other
			// owner gets nothing.
			if(edit == null) return;
			edit.AccessibleNotifyClients(AccessibleEvents.Selection, 0);
			edit.AccessibleNotifyClients(AccessibleEvents.Focus, 0);
			edit.AccessibleNotifyClients(AccessibleEvents.ValueChange, 0);
		}
		protected override void CreateButtons() {
			base.CreateButtons();
			clearButton = CreateButton(StringId.DateEditClear);
			this.Controls.Add(ClearButton);
		}
		protected internal override bool AreButtonsVisible {
			// The button panel is shown when the base class wants it or when Clear is enabled,
			// even if Today is hidden.
			get { return base.AreButtonsVisible || ShowClearButton; }
		}
		protected internal override int ButtonsHeight {
			// The panel must fit the taller of the base buttons and Clear.
			get { return Math.Max(base.ButtonsHeight, ClearButtonSize.Height); } 
		}
		protected Size ClearButtonSize { 
			get { return clearButtonSize; }
			set { clearButtonSize = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DXCategory("Properties")]
		public RepositoryItemDateEdit Properties { get { return item; } }
		[DXCategory("Behavior")]
		public override bool ShowTodayButton { get { return Properties.ShowToday; } }
		[DXCategory("Behavior")]
		public virtual bool ShowClearButton { get { return Properties.ShowClear; } }
		[DXCategory("Appearance")]
		public override BorderStyles ButtonsStyle { get { return Properties.ButtonsStyle; } }
		[DXCategory("Behavior")]
		public override bool ShowWeekNumbers { get { return Properties.ShowWeekNumbers; } }
		[DXCategory("Behavior")]
		public override bool HighlightHolidays { get { return Properties.HighlightHolidays; } }
		[DXCategory("Behavior")]
		public override WeekNumberRule WeekNumberRule { 
			get { return Properties.WeekNumberRule; }
			// The setter does nothing, so the rule always comes from Properties.
			set {}
		}
		protected internal override DateTime MinValue { get { return Properties.MinValue; } }
		protected internal override DateTime MaxValue {
			get { 
				DateTime ret = Properties.MaxValue;
				// A MaxValue equal to DateTime.MinValue is read as no upper limit; without this,
				// every date would be clamped to DateTime.MinValue.
				if(ret == DateTime.MinValue) ret = DateTime.MaxValue;
				return ret;
			}
		}
		internal protected virtual void ProcessTabPopupKey() {
			OnDateTimeCommit(DateTime, false);
		}
		protected internal override AppearanceObject HeaderAppearanceCore {
			get { return Properties.AppearanceDropDownHeader; }
		}
		protected internal override AppearanceObject CalendarAppearanceCore {
			get { return Properties.AppearanceDropDown; }
		}
		[Browsable(false)]
		public virtual bool IsDateCleared { get { return isDateCleared; } }
		[Browsable(false)]
		public BaseButton ClearButton { get { return clearButton; } }
		public override bool ReadOnly {
			get { return Properties.ReadOnly; } 
			set { }
		}
		protected internal object EditDate { get { return editDate; } }
		public virtual void ResetState(object editDate, DateTime dt) {
			this.editDate = editDate;
			// The stored date is clamped into [MinValue, MaxValue], and the first shown month is
			// derived from that clamped value.
			this.fDateTime = DateTimeHelper.FitDateTime(dt, MinValue, MaxValue);
			SetSelection(dt);
			this.fStartDate = CalendarObjectInfoArgs.GetFirstMonthDate(fDateTime);
			this.isDateCleared = false;
			ClearHotState();
			LayoutChanged();
		}
		protected internal override AppearanceObject WeekNumberAppearanceCore {
			get { return Properties.AppearanceWeekNumber; }
		}
		protected override DateEditPainter CreatePainter() {
			if(Properties.IsVistaDisplayMode())
				return new VistaDateEditPainter(this);
			return base.CreatePainter();
		}
		protected internal override void CalcButtonSize(Graphics gr) {
			base.CalcButtonSize(gr);
			ClearButtonSize = ClearButton.CalcBestFit(gr);
			// Both buttons get one common size. Example: Clear best fit 50x23 and Today 60x20 give
			// 60x23, the width is raised to the minimum of 70, and a 130-wide control then caps it
			// at (130-4)/2 = 63, so the result is 63x23.
			Size size = new Size(Math.Max(ClearButtonSize.Width, TodayButtonSize.Width), Math.Max(ClearButtonSize.Height, TodayButtonSize.Height));
			size.Width = Math.Max(size.Width, 70);
			size.Width = Math.Min(size.Width, (this.Size.Width - 4) / 2);
			TodayButtonSize = ClearButtonSize = size;
		}
		protected override void UpdateButtons() {
			ClearButton.LookAndFeel.ParentLookAndFeel = TodayButton.LookAndFeel.ParentLookAndFeel = Properties.LookAndFeel;
			ClearButton.Enabled = !ReadOnly;
			// Without Clear, the base layout places Today alone and Clear is only hidden.
			if(!ShowClearButton) {
				base.UpdateButtons();
				ClearButton.Visible = ShowClearButton;
				return;
			}
			TodayButton.Size = TodayButtonSize;
			ClearButton.Size = ClearButtonSize;
			if(ShowTodayButton) {
				// The leftover width is split into three equal gaps (left, middle, right).
				// Example: a width of 200 with two 70-wide buttons gives 60/3 = 20.
				int interval = (CalendarsRect.Width - (ClearButtonSize.Width + TodayButtonSize.Width)) / 3;
				TodayButton.Location = new Point(CalendarsRect.Left + interval, ButtonPanelTop);
				ClearButton.Location = new Point(TodayButton.Right + interval, TodayButton.Location.Y);
			}
			else {
				// With Today hidden, Clear is centred under the calendars.
				ClearButton.Location = new Point(CalendarsRect.Left + (CalendarsRect.Width - ClearButtonSize.Width) / 2, ButtonPanelTop);
			}
			ClearButton.ButtonStyle = TodayButton.ButtonStyle = ButtonsStyle;
			TodayButton.Visible = ShowTodayButton;
			ClearButton.Visible = ShowClearButton;
		}
		protected virtual void OnClearButtonClick(object sender, EventArgs e) {
			// Clearing commits null with cleared set, so editDate becomes null.
			OnDateTimeCommit(null, true);
		}
		event EventHandler commit;
		protected internal event EventHandler Commit {
			// Subscription changes are serialized on this instance.
			add { lock(this) commit += value; }
			remove { lock(this) commit -= value; }
		}
		protected internal override void OnDateTimeCommit(object value, bool cleared) {
			this.isDateCleared = cleared;
			// Any non-null value that is not cleared must be a DateTime, or the cast throws.
			if(IsDateCleared || value == null) 
				editDate = null;
			else
				editDate = FilterDate((DateTime)value);
			// editDate and the cleared flag are updated before the base commit and before Commit,
			// so handlers read the new EditDate and IsDateCleared.
			base.OnDateTimeCommit(value, cleared);
			RaiseCommit();
		}
		protected virtual void RaiseCommit() {
			if(commit != null)
				commit(this, EventArgs.Empty);
		}
		protected internal override Rectangle GetMonthFillRectangle(DateEditInfoArgs args) {
			Rectangle rect = base.GetMonthFillRectangle(args);
			// The month fill is extended downward by the button panel height so the background
			// also covers the buttons.
			rect.Height += this.FullButtonsHeight;
			return rect;
		}
		protected override Color GetBackColorCore() { return Color.Empty; }
    }
}
