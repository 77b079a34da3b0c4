// Stand-in for the UI library's calendar parts (DevExpress.XtraEditors.Calendar, the date editor's settings
// and DevExpress.Data.Mask's calendar format helper): month grids with their day cells, hit testing, the
// mouse states the calendar switches between, and a plain painter. Day cells, layout sizes, hit tests and
// selection states do the real work. Written from the calendar fragments' calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Calendar {
	/// <summary>
	/// Imitates the date editor's calendar. A month grid rebuilds 42 day cells starting from the
	/// week start, and the painter places those cells in seven columns and draws them. Mouse states
	/// hit-test the cells to move the hot date and pass left presses on active days to selection.
	/// Cell states are recomputed from the calendar's selection and hot date after each rebuild.
	/// </summary>
	public enum CalendarHitInfoType { Unknown = 0, Number, DecMonth, IncMonth, DecYear, IncYear, Caption }
	public enum DateEditCalendarViewType { MonthInfo, YearInfo, YearsInfo, YearsGroupInfo }
	public enum DateEditCalendarStateType { Normal, Selection, WeekSelection, Scroll }

	public class CalendarHitInfo {
		public CalendarHitInfo(Point point) { Point = point; }
		public Point Point { get; private set; }
		public CalendarHitInfoType InfoType { get; set; }
		public DateTime HitDate { get; set; }
		public void Clear() { InfoType = CalendarHitInfoType.Unknown; HitDate = DateTime.MinValue; }
	}
	public class DayNumberCellInfo {
		public DayNumberCellInfo(DateTime date, bool isActive) { Date = date; IsActive = isActive; }
		public DateTime Date { get; private set; }
		public bool IsActive { get; private set; }
		public Rectangle Bounds { get; set; }
		public ObjectState State { get; set; }
	}
	public class DatesCollection : List<DateTime> { }
	public class CalendarCollection : List<DateEditInfoArgs> { }

	/// <summary>One month grid: six weeks of day cells from the week start before the month's first day.</summary>
	public class CalendarObjectInfoArgs : ObjectInfoArgs {
		public static Font WeekNumberFont { get { return new Font(AppearanceObject.DefaultFont.FontFamily, AppearanceObject.DefaultFont.Size * 0.8f); } }
		public static DateTime GetFirstMonthDate(DateTime date) { return new DateTime(date.Year, date.Month, 1); }
		readonly List<DayNumberCellInfo> dayCells = new List<DayNumberCellInfo>();
		public List<DayNumberCellInfo> DayCells { get { return dayCells; } }
		public DateTime CurrentMonth { get; set; }
		public bool AddInactiveDates { get; set; }
		public bool ShowDecMonth { get; set; }
		public bool ShowIncMonth { get; set; }
		public bool ShowDecYear { get; set; }
		public bool ShowIncYear { get; set; }
		public Size MinClientSize { get; set; }
		public Rectangle Month { get; set; }
		public Rectangle Header { get; set; }
		public Rectangle DecMonthBounds { get; set; }
		public Rectangle IncMonthBounds { get; set; }
		public AppearanceObject CalendarAppearance { get; private set; } = new AppearanceObject();
		public AppearanceObject HeaderAppearance { get; private set; } = new AppearanceObject();
		public AppearanceObject WeekNumberAppearance { get; private set; } = new AppearanceObject();
		protected virtual DayOfWeek FirstDayOfWeek { get { return CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek; } }
		static AppearanceObject Combine(AppearanceObject app, AppearanceDefault def) {
			AppearanceObject res = new AppearanceObject(def);
			if(app == null) return res;
			if(app.Options.UseForeColor) res.ForeColor = app.ForeColor;
			if(app.Options.UseBackColor) res.BackColor = app.BackColor;
			if(app.Options.UseFont) res.Font = app.Font;
			if(app.Options.UseTextOptions) res.TextOptions.Assign(app.TextOptions);
			return res;
		}
		public void CombineCalendarAppearance(AppearanceObject app, AppearanceDefault def) { CalendarAppearance = Combine(app, def); }
		public void CombineHeaderAppearance(AppearanceObject app, AppearanceDefault def) { HeaderAppearance = Combine(app, def); }
		public void CombineWeekNumberappearance(AppearanceObject app, AppearanceDefault def) { WeekNumberAppearance = Combine(app, def); }
		/// <summary>Rebuilds the 42 day cells of CurrentMonth; days of other months are inactive.</summary>
		public virtual void Reset() {
			dayCells.Clear();
			DateTime first = GetFirstMonthDate(CurrentMonth);
			DateTime start = DevExpress.XtraEditors.Controls.DateEditCalendarBase.GetStartOfWeekCore(first, FirstDayOfWeek);
			if(start > first) start = first;
			DateTime d = start;
			for(int i = 0; i < 42; i++) {
				dayCells.Add(new DayNumberCellInfo(d, d.Month == first.Month && d.Year == first.Year));
				if(d.Date == DateTime.MaxValue.Date) break;
				d = d.AddDays(1);
			}
		}
		/// <summary>The arrow or active day cell under the mouse.</summary>
		public CalendarHitInfo GetHitInfo(MouseEventArgs e) {
			CalendarHitInfo hi = new CalendarHitInfo(e.Location);
			// Only the month arrows and the caption are hit-tested here, so DecYear and IncYear
			// are never returned even when ShowDecYear or ShowIncYear is set, unlike the library's
			// calendar, which reports presses on its year arrows.
			if(ShowDecMonth && DecMonthBounds.Contains(e.Location)) { hi.InfoType = CalendarHitInfoType.DecMonth; return hi; }
			if(ShowIncMonth && IncMonthBounds.Contains(e.Location)) { hi.InfoType = CalendarHitInfoType.IncMonth; return hi; }
			if(Header.Contains(e.Location)) { hi.InfoType = CalendarHitInfoType.Caption; hi.HitDate = CurrentMonth; return hi; }
			foreach(DayNumberCellInfo cell in dayCells) {
				if(!cell.Bounds.Contains(e.Location) || (!cell.IsActive && !AddInactiveDates)) continue;
				hi.InfoType = CalendarHitInfoType.Number;
				hi.HitDate = cell.Date;
				break;
			}
			return hi;
		}
	}
	/// <summary>A month grid of a date edit calendar; cell states follow its selection and hot date.</summary>
	public class DateEditInfoArgs : CalendarObjectInfoArgs {
		readonly DateEditCalendarBase calendar;
		public DateEditInfoArgs(DateEditCalendarBase calendar) { this.calendar = calendar; }
		public DateEditCalendarBase Calendar { get { return calendar; } }
		protected override DayOfWeek FirstDayOfWeek { get { return calendar.FirstDayOfWeek; } }
		public void UpdateExistingCellsState() {
			foreach(DayNumberCellInfo cell in DayCells) {
				ObjectState s = ObjectState.Normal;
				if(calendar.Selection.Contains(cell.Date)) s |= ObjectState.Selected;
				if(calendar.HotDate.HasValue && calendar.HotDate.Value.Date == cell.Date) s |= ObjectState.Hot;
				cell.State = s;
			}
		}
		public override void Reset() {
			base.Reset();
			UpdateExistingCellsState();
		}
	}
	public class CustomDrawDayNumberCellEventArgs : EventArgs {
		public CustomDrawDayNumberCellEventArgs(GraphicsCache cache, DayNumberCellInfo cell) { Cache = cache; Cell = cell; }
		public GraphicsCache Cache { get; private set; }
		public DayNumberCellInfo Cell { get; private set; }
		public bool Handled { get; set; }
	}
	public delegate void CustomDrawDayNumberCellEventHandler(object sender, CustomDrawDayNumberCellEventArgs e);

	/// <summary>Lays out a month grid (header, then six rows of seven cells) and draws it plainly.</summary>
	public class DateEditPainter {
		readonly DateEditCalendarBase calendar;
		public DateEditPainter(DateEditCalendarBase calendar) { this.calendar = calendar; }
		public event CustomDrawDayNumberCellEventHandler CustomDrawDayNumberCell;
		Size CellSize(DateEditInfoArgs e) {
			Font f = e.CalendarAppearance.Font;
			Size s = e.Graphics == null ? new Size(f.Height * 2, f.Height) : DevExpress.Utils.Text.TextUtils.GetStringSize(e.Graphics, "00", f, StringFormat.GenericDefault, 0);
			return new Size(s.Width + 8, s.Height + 4);
		}
		int HeaderHeight(DateEditInfoArgs e) { return e.HeaderAppearance.Font.Height + 8; }
		public Rectangle CalcObjectMinBounds(DateEditInfoArgs e) {
			Size cell = CellSize(e);
			return new Rectangle(0, 0, cell.Width * 7 + 8, HeaderHeight(e) + cell.Height * 7 + 4);
		}
		public void CalcObjectBounds(DateEditInfoArgs e) {
			Rectangle min = CalcObjectMinBounds(e);
			e.MinClientSize = min.Size;
			Rectangle b = e.Bounds;
			int header = HeaderHeight(e);
			e.Header = new Rectangle(b.X, b.Y, b.Width, header);
			e.DecMonthBounds = new Rectangle(b.X, b.Y, header, header);
			e.IncMonthBounds = new Rectangle(b.Right - header, b.Y, header, header);
			e.Month = new Rectangle(b.X, b.Y + header, b.Width, b.Height - header);
			Size cell = CellSize(e);
			int x0 = b.X + (b.Width - cell.Width * 7) / 2, y0 = e.Month.Y + cell.Height;
			for(int i = 0; i < e.DayCells.Count; i++)
				e.DayCells[i].Bounds = new Rectangle(x0 + (i % 7) * cell.Width, y0 + (i / 7) * cell.Height, cell.Width, cell.Height);
		}
		public virtual void DrawObject(DateEditInfoArgs e) {
			GraphicsCache cache = e.Cache;
			e.CalendarAppearance.FillRectangle(cache, e.Bounds);
			e.HeaderAppearance.FillRectangle(cache, e.Header);
			e.HeaderAppearance.DrawString(cache, e.CurrentMonth.ToString("Y", calendar.DateFormat), e.Header);
			foreach(DayNumberCellInfo cell in e.DayCells) {
				if(!cell.IsActive && !e.AddInactiveDates) continue;
				CustomDrawDayNumberCellEventArgs ce = new CustomDrawDayNumberCellEventArgs(cache, cell);
				if(CustomDrawDayNumberCell != null) CustomDrawDayNumberCell(calendar, ce);
				if(ce.Handled) continue;
				if((cell.State & ObjectState.Selected) != 0) cache.Graphics.FillRectangle(SystemBrushes.Highlight, cell.Bounds);
				Brush b = !cell.IsActive ? SystemBrushes.GrayText : (cell.State & ObjectState.Selected) != 0 ? SystemBrushes.HighlightText : e.CalendarAppearance.GetForeBrush(cache);
				e.CalendarAppearance.DrawString(cache, cell.Date.Day.ToString(), cell.Bounds, b);
			}
		}
	}
	/// <summary>
	/// Adds nothing here, so it lays out and draws exactly as DateEditPainter does, unlike the
	/// library's Vista painter, which draws its own calendar style.
	/// </summary>
	public class VistaDateEditPainter : DateEditPainter {
		public VistaDateEditPainter(DateEditCalendarBase calendar) : base(calendar) { }
	}

	/// <summary>A mouse mode of the calendar; Normal hands a press on a day to a selection state.</summary>
	public abstract class DateEditCalendarStateBase {
		readonly DateEditCalendarBase calendar;
		protected DateEditCalendarStateBase(DateEditCalendarBase calendar) { this.calendar = calendar; }
		public DateEditCalendarBase Calendar { get { return calendar; } }
		public virtual void Init() { }
		public virtual void Finish() { }
		public virtual void OnMouseDown(MouseEventArgs e) { }
		public virtual void OnMouseUp(MouseEventArgs e) { }
		public virtual void OnMouseMove(MouseEventArgs e) {
			CalendarHitInfo hi = Calendar.GetHitInfo(e);
			DateTime? hot = hi.InfoType == CalendarHitInfoType.Number ? (DateTime?)hi.HitDate : null;
			if(Calendar.HotDate == hot) return;
			Calendar.HotDate = hot;
			Calendar.UpdateExistingCellsState();
			Calendar.Invalidate();
		}
		public virtual void OnMouseLeave(EventArgs e) { Calendar.HotDate = null; Calendar.UpdateExistingCellsState(); Calendar.Invalidate(); }
		public virtual void OnDoubleClick() { }
	}
	public class DateEditCalendarNormalState : DateEditCalendarStateBase {
		public DateEditCalendarNormalState(DateEditCalendarBase calendar) : base(calendar) { }
		public override void OnMouseDown(MouseEventArgs e) {
			if(e.Button != MouseButtons.Left) return;
			CalendarHitInfo hi = Calendar.GetHitInfo(e);
			Calendar.StartHitInfo = hi;
			if(Calendar.IsScrollingHitInfoType(hi.InfoType)) {
				Calendar.ChangeEditDate(hi.InfoType);
				return;
			}
			if(hi.InfoType != CalendarHitInfoType.Number || Calendar.ReadOnly) return;
			Calendar.ChangeState(DateEditCalendarStateType.Selection);
			Calendar.UpdateSelectionStart(hi.HitDate);
		}
	}
	public class DateEditCalendarSingleSelectState : DateEditCalendarStateBase {
		public DateEditCalendarSingleSelectState(DateEditCalendarBase calendar) : base(calendar) { }
		public override void OnMouseUp(MouseEventArgs e) {
			CalendarHitInfo hi = Calendar.GetHitInfo(e);
			Calendar.ChangeState(DateEditCalendarStateType.Normal);
			if(hi.InfoType == CalendarHitInfoType.Number) Calendar.OnDateTimeCommit(hi.HitDate, false);
		}
	}
	public class DateEditCalendarMultiSelectState : DateEditCalendarStateBase {
		public DateEditCalendarMultiSelectState(DateEditCalendarBase calendar) : base(calendar) { }
		public override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			CalendarHitInfo hi = Calendar.GetHitInfo(e);
			if(hi.InfoType == CalendarHitInfoType.Number) Calendar.UpdateSelectionEnd(hi.HitDate);
		}
		public override void OnMouseUp(MouseEventArgs e) {
			Calendar.ChangeState(DateEditCalendarStateType.Normal);
			Calendar.OnDateTimeCommit(Calendar.SelectionStart, false);
		}
	}
	public class DateEditCalendarWeekSelectState : DateEditCalendarMultiSelectState {
		public DateEditCalendarWeekSelectState(DateEditCalendarBase calendar) : base(calendar) { }
	}
	public class DateEditCalendarScrollState : DateEditCalendarStateBase {
		public DateEditCalendarScrollState(DateEditCalendarBase calendar) : base(calendar) { }
		public override void OnMouseUp(MouseEventArgs e) { Calendar.ChangeState(DateEditCalendarStateType.Normal); }
	}
}

namespace DevExpress.XtraEditors.Repository {
	/// <summary>Date editor settings: range, buttons and the drop-down calendar's appearances.</summary>
	public class RepositoryItemDateEdit : RepositoryItemPopupBase {
		bool highlightHolidays = true, showClear = true, showToday = true, showWeekNumbers;
		WeekNumberRule weekNumberRule;
		object nullDate;
		DateTime minValue = DateTime.MinValue, maxValue = DateTime.MinValue;
		readonly AppearanceObject appearanceDropDown = new AppearanceObject(), appearanceDropDownHeader = new AppearanceObject(), appearanceWeekNumber = new AppearanceObject();
		public override string EditorTypeName { get { return "DateEdit"; } }
		public virtual bool HighlightHolidays { get { return highlightHolidays; } set { Set(ref highlightHolidays, value); } }
		public virtual bool ShowClear { get { return showClear; } set { Set(ref showClear, value); } }
		public virtual bool ShowToday { get { return showToday; } set { Set(ref showToday, value); } }
		public bool ShowWeekNumbers { get { return showWeekNumbers; } set { Set(ref showWeekNumbers, value); } }
		public virtual WeekNumberRule WeekNumberRule { get { return weekNumberRule; } set { Set(ref weekNumberRule, value); } }
		public virtual object NullDate { get { return nullDate; } set { Set(ref nullDate, value); } }
		public DateTime MinValue { get { return minValue; } set { Set(ref minValue, value); } }
		/// <summary>DateTime.MinValue means no upper limit.</summary>
		public DateTime MaxValue { get { return maxValue; } set { Set(ref maxValue, value); } }
		public AppearanceObject AppearanceDropDown { get { return appearanceDropDown; } }
		public AppearanceObject AppearanceDropDownHeader { get { return appearanceDropDownHeader; } }
		public AppearanceObject AppearanceWeekNumber { get { return appearanceWeekNumber; } }
		/// <summary>
		/// Always false in this stub, whatever the item is set to, while in the library this
		/// depends on the item's Vista display mode setting.
		/// </summary>
		protected internal virtual bool IsVistaDisplayMode() { return false; }
		protected virtual void OnVistaEditTimeChanged() { OnPropertiesChanged(); }
	}
}

namespace DevExpress.Data.Mask {
	public static class DateTimeMaskManager {
		/// <summary>The culture's date format with a Gregorian calendar, which the calendar control can show.</summary>
		public static DateTimeFormatInfo GetGoodCalendarDateTimeFormatInfo(CultureInfo culture) {
			DateTimeFormatInfo info = (DateTimeFormatInfo)culture.DateTimeFormat.Clone();
			if(!(info.Calendar is GregorianCalendar)) info.Calendar = new GregorianCalendar();
			return info;
		}
	}
}
