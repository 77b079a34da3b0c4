/*
 * Abstract WinForms calendar control that tiles as many month grids as fit its client area, tracks
 * a current date and a list of selected days, and passes mouse input to swappable state objects.
 * Init creates the selection, painter, first calendar and Today button, then LayoutChangedCore
 * measures one month grid, works out rows and columns, rebuilds the calendar list month by month
 * from StartDate and places the button. Keyboard and arrow navigation go through ChangeEditDate,
 * which clamps with FilterDate and then moves either DateTime or, when read-only, only StartDate.
 * Date changes end in OnDateTimeChanged, which may move StartDate to keep the date visible, and
 * RaiseEditDateModified then either relays out or refreshes cell states and repaints. The
 * constructor does nothing, so Init must run before use, since most members read fields it sets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data.Filtering.Helpers;
using System.Globalization;
using System.Drawing.Design;
using System.ComponentModel;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Design;
using DevExpress.XtraEditors.Calendar;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Helpers;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Container;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Data.Mask;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraEditors.Controls {
	public abstract class DateEditCalendarBase : SimpleControl {
		#region members
		/// <summary>
		/// Current date. The DateTime setter, keyboard navigation and commits update it, and it is
		/// clamped through FilterDate.
		/// </summary>
		protected DateTime fDateTime;
		/// <summary>
		/// First day of the month shown in the first calendar. Layout advances one month per
		/// calendar from here.
		/// </summary>
		protected DateTime fStartDate;
		protected DateTime? fHotDate = null;
		/// <summary>
		/// Ordered selected days. The first item is SelectionStart and the last is SelectionEnd,
		/// and Init seeds it with the current date.
		/// </summary>
		DatesCollection selection;
		protected DateTimeFormatInfo fFormat;
		DateEditPainter painter;
		private BorderPainter borderPainter;
		/// <summary>
		/// One info object per visible month, cleared and recreated on every layout pass.
		/// </summary>
		CalendarCollection calendars;
		/// <summary>
		/// Area the calendar grid covers after centering. The Today button is centered below it.
		/// </summary>
		private Rectangle calendarsRect;
		BaseButton todayButton;
		/// <summary>
		/// Hit info shared with the state objects. ClearHotState keeps only its date.
		/// </summary>
		private CalendarHitInfo startHitInfo;
		Size todayButtonSize;

		bool multiSelect, readOnly;
		/// <summary>
		/// While nonzero, RecalcStartDate is false. LockRecalcStartDate and UnlockRecalcStartDate
		/// must be called in pairs.
		/// </summary>
		int lockStartDateCounter;
		/// <summary>
		/// Active input state. ChangeState finishes the old state before it creates and initializes
		/// the new one.
		/// </summary>
		DateEditCalendarStateBase state;

		DateEditCalendarViewType view;
		/// <summary>
		/// Cached lazily and reset at the start of every layout pass, so they pick up current
		/// look-and-feel colors.
		/// </summary>
		private AppearanceDefault calendarDefaultAppearance, headerDefaultAppearance, weekNumberDefaultAppearance;
		#endregion
		protected DateEditCalendarBase() {
		}
		protected internal abstract AppearanceObject HeaderAppearanceCore { get; }
		protected internal abstract AppearanceObject CalendarAppearanceCore { get; }
		protected internal abstract AppearanceObject WeekNumberAppearanceCore { get; }
		protected virtual CalendarCollection CreateCalendars() {
			return new CalendarCollection();
		}
		protected virtual DatesCollection CreateSelectionCollection() {
			return new DatesCollection();
		}
		/// <summary>
		/// Order matters here. fDateTime is set before Selection.Add reads it, the button is
		/// created before LayoutChangedCore measures it, and one calendar is added first because
		/// CalcCalendarsLayoutSize measures Calendars[0].
		/// </summary>
		protected virtual void Init() {
			this.borderPainter = CreateBorderPainter();
			this.fDateTime = DateTime.Today;
			this.selection = CreateSelectionCollection();
			Selection.Add(DateTime);
			this.painter = CreatePainter();
			this.calendars = CreateCalendars();
			this.fStartDate = GetFirstDayOfMonth(DateTime);
			this.fFormat = null;
			this.startHitInfo = new CalendarHitInfo(Point.Empty);
			this.todayButtonSize = Size.Empty;
			this.multiSelect = false;
			this.readOnly = false;
			this.lockStartDateCounter = 0;
			CreateButtons();
			Calendars.Add(CreateInfoArgs());
			// Called directly rather than through LayoutChanged, which does nothing until a window
			// handle exists.
			LayoutChangedCore();
			InitButtons();
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			ChangeState(DateEditCalendarStateType.Normal);
			this.view = DateEditCalendarViewType.MonthInfo;
		}
		protected virtual void InitButtons() {
			TodayButton.LookAndFeel.ParentLookAndFeel = this.LookAndFeel;
			TodayButton.Click += new EventHandler(OnTodayButtonClick);
		}
		/// <summary>
		/// The state is finished so it can end whatever it started before the control goes away.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if (this.state != null) this.state.Finish();
				this.state = null;
				if(TodayButton != null) TodayButton.Dispose();
			}
			base.Dispose(disposing);
		}
		protected internal virtual DateEditCalendarStateBase State {
			get { return state; }
			set { state = value; }
		}
		protected virtual void SetViewCore(DateEditCalendarViewType v) {
			this.view = v;
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public virtual DateEditCalendarViewType View {
			get { return view; }
			// Assigning the current view does nothing. Otherwise OnViewChanging sees the old view,
			// the value is stored, and OnViewChanged runs with both views.
			set {
				DateEditCalendarViewType prev = View;
				if(View == value)
					return;
				OnViewChanging(prev, value);
				SetViewCore(value);
				OnViewChanged(prev, View);
			}
		}
		protected virtual void OnViewChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool shouldUpdateLayout) {
		}
		protected virtual void OnViewChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView, bool shouldUpdateLayout) {
		}
		/// <summary>
		/// The two-argument hooks forward to the three-argument ones with shouldUpdateLayout set to
		/// true.
		/// </summary>
		protected virtual void OnViewChanged(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			OnViewChanged(prevView, currView, true);
		}
		protected virtual void OnViewChanging(DateEditCalendarViewType prevView, DateEditCalendarViewType currView) {
			OnViewChanging(prevView, currView, true);
		}
		#region properties
		protected override BorderStyles DefaultBorderStyle { get { return BorderStyles.NoBorder; } }
		[DXCategory(CategoryName.Behavior)]
		public virtual bool ShowTodayButton { 
			get { return true; } 
			set { }
		}
		[DXCategory(CategoryName.Behavior)]
		public virtual bool ShowWeekNumbers {
			get { return false; }
			set { }
		}
		[DXCategory(CategoryName.Behavior)]
		public virtual bool HighlightHolidays {
			get { return true; }
			set { }
		}
		[DXCategory(CategoryName.Appearance)]
		public virtual BorderStyles ButtonsStyle {
			get { return BorderStyles.Default; }
			set { }
		}
		[DXCategory(CategoryName.Behavior)]
		public virtual WeekNumberRule WeekNumberRule {
			get { return WeekNumberRule.Default; }
			set { }
		}
		/// <summary>
		/// Bounds applied by FilterDate to every date the control accepts.
		/// </summary>
		protected internal virtual DateTime MinValue { get { return DateTime.MinValue; } }
		protected internal virtual DateTime MaxValue { get { return DateTime.MaxValue; } }
		protected internal virtual DateEditPainter Painter { get { return painter; } }
		public DateTime? HotDate {
			get { return fHotDate; }
			set { fHotDate = value; }
		}
		#endregion
		protected DateTime GetFirstDayOfMonth(DateTime date) {
			return CalendarObjectInfoArgs.GetFirstMonthDate(date);
		}
		#region creation
		protected virtual DateEditPainter CreatePainter() {
			return new DateEditPainter(this);
		}
		protected virtual DateEditInfoArgs CreateInfoArgs() {
			return new DateEditInfoArgs(this);
		}
		/// <summary>
		/// The button is added as a child control but stays hidden until UpdateButtons applies
		/// ShowTodayButton.
		/// </summary>
		protected virtual void CreateButtons() {
			this.todayButton = CreateButton(StringId.DateEditToday);
			Controls.Add(TodayButton);
		}
		protected virtual SimpleButton CreateButton(StringId strId) {
			// The button never takes focus, and it starts disabled when the control is read-only.
			return new SimpleButton() { 
				TabStop = false, 
				Visible = false, 
				FocusOnMouseDown = false, 
				AllowFocus = false, 
				Text = Localizer.Active.GetLocalizedString(strId), 
				Enabled = !ReadOnly
			};
		}
		/// <summary>
		/// Adds 20 pixels of width to the best fit, so a 60-pixel text fit becomes 80.
		/// </summary>
		protected internal virtual void CalcButtonSize(Graphics gr) {
			Size bestSize = TodayButton.CalcBestFit(gr);
			bestSize.Width += 20;
			TodayButtonSize = bestSize;
		}
		protected virtual void UpdateButtons() {
			TodayButton.Size = TodayButtonSize;
			// Centered under the grid. For example, with Left 10, width 400 and a button width of
			// 80, X is 10 + 160 = 170.
			if(ShowTodayButton) TodayButton.Location = new Point(CalendarsRect.Left + (CalendarsRect.Width - TodayButtonSize.Width) / 2, ButtonPanelTop);
			TodayButton.ButtonStyle = ButtonsStyle;
			TodayButton.Visible = ShowTodayButton;
			TodayButton.Enabled = !ReadOnly;
		}
		#endregion
		#region button routines
		protected virtual int ButtonPanelIndent { get { return 8; } }
		protected virtual int ButtonPanelTop { 
			get {
				// When the buttons are hidden, the panel top is placed far off-screen.
				if(!AreButtonsVisible) return -10000;
				return CalendarsRect.Bottom + ButtonPanelIndent; 
		} }
		/// <summary>
		/// Selects today alone, then commits it, which clamps the date, may scroll the months and
		/// raises EditDateModified.
		/// </summary>
		protected virtual void OnTodayButtonClick(object sender, EventArgs e) {
			DateTime date = DateTime.Today;
			SetSelection(date);
			OnDateTimeCommit(date, false);
		}
		#endregion
		#region border
		protected virtual BorderPainter CreateBorderPainter() {
			return BorderHelper.GetPainter(BorderStyle, this.LookAndFeel);
		}
		#endregion
		#region painting
		/// <summary>
		/// Each calendar gets the paint cache only while it is drawn. The border is drawn last,
		/// over the calendars.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			GraphicsCache cache = new GraphicsCache(e);
			for(int count = Calendars.Count, n = 0; n < count; n++) {
				DateEditInfoArgs calendar = Calendars[n];
				calendar.Cache = cache;
				painter.DrawObject(calendar);
				calendar.Cache = null;
			}
			borderPainter.DrawObject(new BorderObjectInfoArgs(cache, ClientRectangle, CalendarAppearanceCore, ObjectState.Normal));
			cache.Dispose();
			cache = null;
		}
		protected virtual BorderPainter BorderPainter { get { return borderPainter; } }
		#endregion
		private void ResetDefaultAppearances() {
			this.calendarDefaultAppearance = null;
			this.headerDefaultAppearance = null;
			this.weekNumberDefaultAppearance = null;
		}
		#region calculation
		protected virtual bool ShouldCenterCalendars { get { return true; } }
		/// <summary>
		/// Lays out the first calendar in an oversized 1000×1000 box only to read its minimum size,
		/// which every calendar cell then uses.
		/// </summary>
		protected virtual Size CalcCalendarsLayoutSize(GraphicsCache cache) {
			Calendars[0].Graphics = cache.Graphics;
			Calendars[0].Cache = cache;
			CalcCalendarLayout(Calendars[0], new Rectangle(0, 0, 1000, 1000));
			return Calendars[0].MinClientSize;
		}
		/// <summary>
		/// Example: client width 450, height 400, grid 200×180 and buttons 40 give 2 columns
		/// (450/200) and 2 rows (360/180). The grid is 400 wide, shifted right by (450-400)/2 = 25.
		/// Either count is at least 1 even if the area is too small.
		/// </summary>
		protected virtual void LayoutChangedCore() {
			ResetDefaultAppearances();
			GraphicsInfo gInfo = new GraphicsInfo();
			gInfo.AddGraphics(null);
			try {
				this.borderPainter = CreateBorderPainter();
				CalcButtonSize(gInfo.Graphics);
				BorderObjectInfoArgs b = new BorderObjectInfoArgs(gInfo.Cache, ClientRectangle, CalendarAppearanceCore, ObjectState.Normal);
				Rectangle clientRect = borderPainter.GetObjectClientRectangle(b);
				Size layoutSize = CalcCalendarsLayoutSize(gInfo.Cache);
				// Each grid cell shows the month after the previous one, starting at StartDate.
				DateTime dt = StartDate;
				int buttons = FullButtonsHeight;
				int hCount = Math.Max(clientRect.Width / layoutSize.Width, 1);
				int vCount = Math.Max((clientRect.Height - buttons) / layoutSize.Height, 1);
				this.calendarsRect = clientRect;
				calendarsRect.Width = hCount * layoutSize.Width;
				calendarsRect.Height = vCount * layoutSize.Height;
				if(ShouldCenterCalendars) {
					this.calendarsRect.X += (clientRect.Width - calendarsRect.Width) / 2;
				}
				Calendars.Clear();	
				// Highest index, so the list holds hCount*vCount calendars.
				int total = hCount * vCount - 1;
				for(int i = 0; i <= total; i++) {
					Calendars.Add(CreateInfoArgs());
				}
				int index = 0;
				for(int v = 0; v < vCount; v++) {
					for(int h = 0; h < hCount; h++) {
						Rectangle r = new Rectangle(calendarsRect.X + h * layoutSize.Width, 
													calendarsRect.Y + v * layoutSize.Height,
													layoutSize.Width, 
													layoutSize.Height);
						DateEditInfoArgs cal = Calendars[index];
						cal.Cache = gInfo.Cache;
						// Only the first and last calendars get AddInactiveDates set.
						cal.AddInactiveDates = (index == 0 || index == total);
						// Backward arrows appear only on the first calendar, and forward arrows
						// only on the top-right one (row 0, last column).
						cal.ShowDecMonth = cal.ShowDecYear = (index == 0);
						cal.ShowIncMonth = cal.ShowIncYear = (v == 0 && h + 1 == hCount);
						cal.CurrentMonth = dt;
						CalcCalendarLayout(cal, r);
						cal.Cache = null;
						// Stops after December of the maximum year, because AddMonths beyond it
						// would throw. Setting v ends the outer loop too.
						if(dt.Year == DateTime.MaxValue.Year && dt.Month == DateTime.MaxValue.Month) {
							v = vCount;
							break;
						}
						dt = dt.AddMonths(1);
						index++;
					}
				}
			} finally {
				gInfo.ReleaseGraphics();
				gInfo = null;
			}
			// Runs after the grid rectangle is known, because the button position depends on it.
			UpdateButtons();
		}
		protected internal override void LayoutChanged() {
			// Skipped until a handle exists. OnHandleCreated then runs it.
			if(!IsHandleCreated) return;
			LayoutChangedCore();
			base.LayoutChanged();
		}
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			LayoutChanged();
		}
		protected virtual void CombineAppearances(DateEditInfoArgs cal) {
			cal.CombineCalendarAppearance(CalendarAppearanceCore, CalendarDefaultAppearance);
			cal.CombineHeaderAppearance(HeaderAppearanceCore, HeaderDefaultAppearance);
			cal.CombineWeekNumberappearance(WeekNumberAppearanceCore, WeekNumberDefaultAppearance);
		}
		/// <summary>
		/// Bounds and appearances are set before Reset and the painter computes the inner layout.
		/// </summary>
		protected virtual void CalcCalendarLayout(DateEditInfoArgs cal, Rectangle bounds) {
			cal.Bounds = bounds;
			CombineAppearances(cal);
			cal.Reset();
			painter.CalcObjectBounds(cal);
		}
		#endregion
		protected internal virtual Rectangle GetMonthFillRectangle(DateEditInfoArgs args) { return args.Month; }
		#region hit info
		/// <summary>
		/// The first calendar reporting a nonzero hit type wins. Otherwise the first calendar's
		/// result, a miss, is returned.
		/// </summary>
		public CalendarHitInfo GetHitInfo(MouseEventArgs e) {
			for(int count = Calendars.Count, n = 0; n < count; n++) {
				CalendarHitInfo res = Calendars[n].GetHitInfo(e);
				if((int)res.InfoType != 0) return res;
			}
			return Calendars[0].GetHitInfo(e);
		}
		#endregion
		#region state
		protected internal virtual void ChangeState(DateEditCalendarStateType stateType) {
			if(state != null) state.Finish();
			switch(stateType) {
				case DateEditCalendarStateType.WeekSelection:
					this.state = CreateWeekSelectionState();
					break;
				case DateEditCalendarStateType.Selection:
					this.state = CreateSelectionState();
					break;
				case DateEditCalendarStateType.Scroll: 
					this.state = CreateScrollState();
					break;
				// Unknown state types fall back to the normal state.
				case DateEditCalendarStateType.Normal: default:
					this.state = CreateNormalState();
					break;
			}
			if(state != null) state.Init();
		}
		/// <summary>
		/// Week selection only exists in multiselect mode. Otherwise the control stays in the
		/// normal state.
		/// </summary>
		protected virtual DateEditCalendarStateBase CreateWeekSelectionState() {
			if(Multiselect) return new DateEditCalendarWeekSelectState(this);
			return new DateEditCalendarNormalState(this);
		}
		protected virtual DateEditCalendarStateBase CreateSelectionState() {
			if(Multiselect) return new DateEditCalendarMultiSelectState(this);
			return new DateEditCalendarSingleSelectState(this);
		}
		protected virtual DateEditCalendarStateBase CreateScrollState() {
			return new DateEditCalendarScrollState(this);
		}
		protected virtual DateEditCalendarStateBase CreateNormalState() {
			return new DateEditCalendarNormalState(this);
		}
		protected override void OnDoubleClick(EventArgs e) {
			base.OnDoubleClick(e);
			state.OnDoubleClick();
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			state.OnMouseDown(e);
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);
			if(state != null) state.OnMouseUp(e);
		}
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			if(state != null) state.OnMouseMove(e);
		}
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			state.OnMouseLeave(e);
		}
		#endregion
		#region from states
		/// <summary>
		/// Collapses the selection to the anchor day without raising any event.
		/// </summary>
		protected internal virtual void UpdateSelectionStart(DateTime date) {
			SetSelection(date);
			
		}
		/// <summary>
		/// Extends the range from SelectionStart, then raises EditDateModified without relayout.
		/// </summary>
		protected internal virtual void UpdateSelectionEnd(DateTime date) {
			CreateSelection(date);
			RaiseEditDateModified(false);
		}
		protected virtual void SetSelection(DateTime date) {
			selection.Clear();
			selection.Add(date);
		}
		/// <summary>
		/// Builds an inclusive day-by-day range in drag order, so Selection[0] stays the anchor. A
		/// start on the 5th and end on the 3rd gives 5, 4, 3. The max and min checks stop AddDays
		/// from overflowing.
		/// </summary>
		protected internal void CreateSelection(DateTime selectionStart, DateTime selectionEnd) {
			DateTime date = selectionStart;
			selection.Clear();
			if(date <= selectionEnd) {
				DateTime dt = date;
				do { 
					selection.Add(dt);
					if(dt.Date == DateTime.MaxValue.Date) break;
					dt = dt.AddDays(1); 
				}
				while(dt <= selectionEnd); 
			} else {
				DateTime dt = date;
				do { 
					selection.Add(dt); 
					if(dt == DateTime.MinValue) break;
					dt = dt.AddDays(-1); 
				}
				while(dt >= selectionEnd); 
			}
		}
		protected internal void CreateSelection(DateTime selectionEnd) {
			CreateSelection(SelectionStart, selectionEnd);
		}
		#endregion
		#region keys
		/// <summary>
		/// Enter commits the current date. All other keys go through OnKeyDown.
		/// </summary>
		public virtual void ProcessKeyDown(KeyEventArgs e) {
			if(e.KeyData == Keys.Return) {
				OnDateTimeCommit(DateTime, false);
				e.Handled = true;
				return;
			}
			OnKeyDown(e);
		}
		/// <summary>
		/// Ctrl+arrow moves a month and Shift+arrow a year. Home and End go to the week's first and
		/// last day: with Monday first and a Wednesday date, the weekday number is 2, so Home moves
		/// -2 and End +4. Unlisted keys stay unhandled and cause no change.
		/// </summary>
		protected virtual void OnKeyDownCore(KeyEventArgs e) {
			e.Handled = true;
			DateTime currentDT = DateTime;
			int years = 0, months = 0, days = 0;
			switch(e.KeyCode) {
				case Keys.Left: if(e.Control) months = -1; else if(e.Shift) years = -1; else days = -1; break;
				case Keys.Right: if(e.Control) months = 1; else if(e.Shift) years = 1; else days = 1; break; 
				case Keys.Up: days = -7; break; 
				case Keys.Down: days = 7; break; 
				case Keys.Home: days = -GetWeekDayNumber(currentDT); break;
				case Keys.End: days = 6 - GetWeekDayNumber(currentDT); break;
				case Keys.Prior: months = -1; break; 
				case Keys.Next: months = 1; break; 
				default: e.Handled = false; break;
			}
			ChangeEditDate(years, months, days);
		}
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			OnKeyDownCore(e);
		}
		protected virtual void ChangeEditDateCore(int yearOffset, int monthOffset, int daysOffset) {
			// When read-only, navigation starts from StartDate and only scrolls the months.
			// Day-only moves return without effect there.
			DateTime current = ReadOnly ? StartDate : DateTime;
			current = current.AddYears(yearOffset);
			current = current.AddMonths(monthOffset);
			current = current.AddDays(daysOffset);
            current = FilterDate(current);
			if(ReadOnly) {
				if(yearOffset == 0 && monthOffset == 0) return;
				this.fStartDate = CalendarObjectInfoArgs.GetFirstMonthDate(current);
				LayoutChanged();
				return;
			}
			// Goes through the DateTime setter, so the selection collapses to the new day.
			DateTime = current;
			OnEditDateChanged();
		}
		/// <summary>
		/// Zero moves are ignored. Exceptions, such as AddYears past year 9999, are swallowed, so
		/// the date stays unchanged.
		/// </summary>
		void ChangeEditDate(int yearOffset, int monthOffset, int daysOffset) {
			if(yearOffset == 0 && monthOffset == 0 && daysOffset == 0) return;
			try {
				ChangeEditDateCore(yearOffset, monthOffset, daysOffset);
			} catch {
				return;
			}
		}
		protected virtual void OnEditDateChanged() {
		}
		/// <summary>
		/// Returns 0 to 6 days since the week start. The first branch covers dates near MinValue,
		/// where the start is found by searching forward.
		/// </summary>
		int GetWeekDayNumber(DateTime date) {
			DateTime weekStart = GetStartOfWeekCore(date, FirstDayOfWeek);
			if(weekStart > date) return 7 - (weekStart - date).Days;
			return (date  - weekStart).Days;
		}
		/// <summary>
		/// Steps back one day at a time until DayOfWeek matches. Within seven days of
		/// DateTime.MinValue it steps forward instead, which avoids underflow. At most 8 steps are
		/// taken.
		/// </summary>
		protected internal static DateTime GetStartOfWeekCore(DateTime date, DayOfWeek firstDayOfWeek) {
			DateTime dt = date;
			TimeSpan offsetDT = TimeSpan.FromDays(1);
			DateTime minDate = DateTime.MinValue + TimeSpan.FromDays(7);
			TimeSpan ts = (dt < minDate) ? offsetDT : -offsetDT;
			for(int i = 0; i <= 7; i++) {
				if(dt.DayOfWeek == firstDayOfWeek) break;
				dt += ts;
			}
			return dt;
		}
		#endregion
		#region event handlers
		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus(e);
			ClearHotState();
		}
		#endregion
		#region common
		/// <summary>
		/// Only the four arrow hit types change anything, each by one month or one year.
		/// </summary>
		protected internal virtual void ChangeEditDate(CalendarHitInfoType infoType) {
			if(!IsScrollingHitInfoType(infoType)) return;
			if(infoType == CalendarHitInfoType.DecMonth) ChangeEditDate(0, -1, 0);
			if(infoType == CalendarHitInfoType.IncMonth) ChangeEditDate(0, 1, 0);
			if(infoType == CalendarHitInfoType.DecYear) ChangeEditDate(-1, 0, 0);
			if(infoType == CalendarHitInfoType.IncYear) ChangeEditDate(1, 0, 0);
		}
		/// <summary>
		/// Clears the hot tracking but keeps the remembered hit date.
		/// </summary>
		protected internal virtual void ClearHotState() {
			DateTime date = StartHitInfo.HitDate;
			StartHitInfo.Clear();
			StartHitInfo.HitDate = date;
		}
		protected internal virtual void OnDateTimeCommit(object value, bool cleared) {
			// A cleared value becomes DateTime.MinValue, which FilterDate then raises to this
			// control's MinValue. Otherwise value must be a DateTime for the cast.
			if(cleared) value = DateTime.MinValue;
			OnDateTimeChanged((DateTime)value);
		}
		protected virtual DateTime FilterDate(DateTime dt) {
			if(dt < MinValue) return MinValue;
			if(dt > MaxValue) return MaxValue;
			return dt;
		}
		/// <summary>
		/// Does not touch the selection. A date before the first visible active day makes its month
		/// first. A date after the last one, or any change with one unlocked calendar, makes its
		/// month last: with 3 calendars and a June date, StartDate becomes April.
		/// </summary>
		protected virtual void OnDateTimeChanged(DateTime value) {
			value = FilterDate(value);
			this.fDateTime = value;
			bool recalcLayout = false;
			DateTime firstDate = GetStartDate();
			if (DateTime < firstDate) {
				this.fStartDate = CalendarObjectInfoArgs.GetFirstMonthDate(fDateTime);
				recalcLayout = true;
			}
			DateTime endDate = GetEndDate();
			if (DateTime > endDate || RecalcStartDate) {
				this.fStartDate = CalendarObjectInfoArgs.GetFirstMonthDate(fDateTime).AddMonths(1 - Calendars.Count);
				recalcLayout = true;
			}
			// Without a handle, LayoutChanged would skip, so layout runs directly to keep DayCells
			// current.
			if(!IsHandleCreated) LayoutChangedCore();
			RaiseEditDateModified(recalcLayout);
		}
		/// <summary>
		/// First active day cell of the current layout, or the first cell of the first calendar if
		/// none is active.
		/// </summary>
		protected virtual DateTime GetStartDate() {
			for(int i = 0; i < Calendars.Count; i++) {
				for(int j = 0; j < Calendars[i].DayCells.Count; j++) {
					if(!Calendars[i].DayCells[j].IsActive) continue;
					return Calendars[i].DayCells[j].Date;
				}
			}
			return Calendars[0].DayCells[0].Date;
		}
		/// <summary>
		/// Last active day cell searched backward, or the last cell of the last calendar if none is
		/// active.
		/// </summary>
		protected virtual DateTime GetEndDate() {
			int j = Calendars.Count - 1;
			for(; j >= 0; j--)
				for(int i = Calendars[j].DayCells.Count - 1; i >= 0; i--) {
					if(!Calendars[j].DayCells[i].IsActive) continue;
					return Calendars[j].DayCells[i].Date;
				}
			j = Calendars.Count - 1;
			return Calendars[j].DayCells[Calendars[j].DayCells.Count - 1].Date;
		}
		internal void LockRecalcStartDate() { lockStartDateCounter++; }
		internal void UnlockRecalcStartDate() { lockStartDateCounter--; }
		/// <summary>
		/// True only for a single calendar with no lock held, which keeps a lone calendar on the
		/// current date's month.
		/// </summary>
		protected virtual bool RecalcStartDate {
			get {
				if(lockStartDateCounter != 0) return false;
				return Calendars.Count == 1;
			}
		}
		protected internal virtual bool ShouldUpdateOnDateChange {
			get {
				return true;
			}
		}
		/// <summary>
		/// When updates are disabled, neither the event nor any repaint happens. Otherwise the
		/// event fires first, then either a full layout or a cell-state refresh with Invalidate.
		/// </summary>
		protected internal virtual void RaiseEditDateModified(bool recalcLayout) {
			if(!ShouldUpdateOnDateChange) return;
			if(EditDateModified != null)
				EditDateModified(this, EventArgs.Empty);
			if(recalcLayout) { LayoutChanged(); return; }
			UpdateExistingCellsState();
			Invalidate();
		}
		protected internal void UpdateExistingCellsState() {
			for(int i = Calendars.Count, n = 0; n < i; n++) {
				Calendars[n].UpdateExistingCellsState();
			}
		}
		protected internal bool IsScrollingHitInfoType(CalendarHitInfoType infoType) {
			return infoType == CalendarHitInfoType.DecMonth || 
				   infoType == CalendarHitInfoType.IncMonth || 
				   infoType == CalendarHitInfoType.DecYear || 
				   infoType == CalendarHitInfoType.IncYear;
		}
		/// <summary>
		/// Identity hooks that let selection states adjust the range ends.
		/// </summary>
		protected internal virtual DateTime AdjustSelectionStart(DateTime start, DateTime end) { return start; }
		protected internal virtual DateTime AdjustSelectionEnd(DateTime start, DateTime end) { return end; }
		#endregion
		#region properties
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
		public override string Text {
			get {
				return base.Text;
			}
			set {
				base.Text = value;
			}
		}
		/// <summary>
		/// The object is created once per layout pass, but ForeColor is re-read from the skin on
		/// every access.
		/// </summary>
		protected AppearanceDefault CalendarDefaultAppearance {
			get {
				if(this.calendarDefaultAppearance == null) {
					this.calendarDefaultAppearance = new AppearanceDefault(
						LookAndFeelHelper.GetSystemColor(this.LookAndFeel, SystemColors.WindowText),
						LookAndFeelHelper.GetSystemColor(this.LookAndFeel, SystemColors.Window),
						Color.Red);
					CalendarDefaultAppearance.HAlignment = HorzAlignment.Far;
				}
				calendarDefaultAppearance.ForeColor = GetCellColor(EditorsSkins.SkinCalendarNormalCellColor, LookAndFeelHelper.GetSystemColor(this.LookAndFeel, SystemColors.WindowText));
				return calendarDefaultAppearance;
			}
		}
		/// <summary>
		/// Skin colors are consulted only under the Skin style. A missing entry falls back to
		/// defaultColor.
		/// </summary>
		protected internal virtual Color GetCellColor(string name, Color defaultColor) {
			if(this.LookAndFeel.ActiveStyle != ActiveLookAndFeelStyle.Skin) return defaultColor;
			object color = EditorsSkins.GetSkin(LookAndFeel).Colors[name];
			if(color == null) return defaultColor;
			return (Color)color;
		}
		protected AppearanceDefault WeekNumberDefaultAppearance {
			get {
				if(this.weekNumberDefaultAppearance == null) {
					this.weekNumberDefaultAppearance = new AppearanceDefault(
						GetCellColor(EditorsSkins.SkinCalendarNormalCellColor, LookAndFeelHelper.GetSystemColor(this.LookAndFeel, SystemColors.WindowText)),
						Color.Empty, HorzAlignment.Far, VertAlignment.Center, CalendarObjectInfoArgs.WeekNumberFont);
				}
				return weekNumberDefaultAppearance;
			}
		}
		protected internal CalendarCollection Calendars { get { return calendars; } }
		/// <summary>
		/// Colors are computed on each call but used only when the cached object is created.
		/// </summary>
		protected virtual AppearanceDefault HeaderDefaultAppearance {
			get {
				Color fore = LookAndFeelHelper.GetSystemColor(this.LookAndFeel, SystemColors.WindowText);
				Color back = LookAndFeelHelper.GetSystemColor(this.LookAndFeel, SystemColors.ButtonFace);
				if(headerDefaultAppearance == null) {
					headerDefaultAppearance = new AppearanceDefault(fore, back, HorzAlignment.Center);
				}
				return headerDefaultAppearance;
			}
		}
		protected internal Size TodayButtonSize { get { return todayButtonSize; } set { todayButtonSize = value; } }
		protected internal virtual bool AreButtonsVisible { get { return ShowTodayButton; } }
		protected internal virtual int ButtonsHeight { get { return TodayButtonSize.Height; } }
		protected Rectangle CalendarsRect { get { return calendarsRect; } }
		protected internal CalendarHitInfo StartHitInfo { get { return startHitInfo; } set { startHitInfo = value; } }
		[Browsable(false)]
		public BaseButton TodayButton { get { return todayButton; } }
		#endregion
		#region size calculation
		/// <summary>
		/// Size of one calendar plus the button panel, grown by the border. The button size is
		/// re-measured only when buttons are visible.
		/// </summary>
		public virtual Size CalcBestSize(Graphics g) {
			GraphicsInfo gInfo = new GraphicsInfo();
			gInfo.AddGraphics(g);
			Size res = Size.Empty;
			try {
				DateEditInfoArgs e = Calendars[0];
				e.Cache = gInfo.Cache;
				e.CombineCalendarAppearance(CalendarAppearanceCore, CalendarDefaultAppearance);
				e.CombineHeaderAppearance(HeaderAppearanceCore, HeaderDefaultAppearance);
				e.CombineWeekNumberappearance(WeekNumberAppearanceCore, WeekNumberDefaultAppearance);
				if(AreButtonsVisible) CalcButtonSize(gInfo.Graphics);
				e.Cache = gInfo.Cache;
				res = painter.CalcObjectMinBounds(e).Size;
				res.Height += FullButtonsHeight;
				Rectangle r = new Rectangle(Point.Empty, res);
				r = borderPainter.CalcBoundsByClientRectangle(new BorderObjectInfoArgs(gInfo.Cache, r, e.CalendarAppearance, ObjectState.Normal));
				res = r.Size;
				e.Cache = null;
			} finally {
				gInfo.ReleaseGraphics();
			}
			return res;
		}
		[Browsable(false)]
		public virtual int FullButtonsHeight { get { 
				if(!AreButtonsVisible) return 0;
				return UnderlineHeight + ButtonsHeight + 16 * 1; } }
		protected internal int UnderlineHeight { get { return 1; } }
		protected internal virtual int TextIndent { get { return 2; } }
		#endregion
		#region properties
		[DXCategory(CategoryName.Appearance), RefreshProperties(RefreshProperties.All)]
		public DateTime DateTime {
			get { return fDateTime; }
			set {
				// Returns early only when the date already equals both ends of the selection.
				// Otherwise the selection becomes that single day and OnDateTimeChanged clamps it,
				// may scroll and raises the event.
				if(DateTime == value && SelectionStart == value && SelectionEnd == value) return;
				SetSelection(value);
				OnDateTimeChanged(value);
			}
		}
		/// <summary>
		/// Sets the field without touching the selection, layout or events.
		/// </summary>
		protected virtual void SetDateTimeCore(DateTime dt) {
			this.fDateTime = dt;
		}
		protected virtual bool ShouldSerializeDateTime() {
			return true;
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DateTime SelectionStart {
			// When the selection is empty, both ends fall back to the current date.
			get {
				if(Selection.Count > 0)
					return Selection[0];
				return DateTime;
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DateTime SelectionEnd {
			get {
				if(Selection.Count > 0)
					return Selection[Selection.Count - 1];
				return DateTime;
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DatesCollection Selection { get { return selection; } }
		[DefaultValue(false)]
		public virtual bool Multiselect {
			get { return multiSelect; }
			// Only an actual change calls OnMultiSelectChanged. State objects created after it
			// read the new value.
			set {
				if(Multiselect == value) return;
				multiSelect = value;
				OnMultiSelectChanged();
			}
		}
		protected virtual void OnMultiSelectChanged() {
		}
		[DefaultValue(false)]
		public virtual bool ReadOnly { get { return readOnly; } set { readOnly = value; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DateTimeFormatInfo DateFormat {
			// With no format assigned, one is derived from the current culture on every read.
			get {  
				if(fFormat == null)
					return DateTimeMaskManager.GetGoodCalendarDateTimeFormatInfo(CultureInfo.CurrentCulture);
				return fFormat;
			}
			set { fFormat = value;  }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DayOfWeek FirstDayOfWeek { get { return DateFormat.FirstDayOfWeek; } }
		protected internal DateTime StartDate { get { return fStartDate; } }
		/// <summary>
		/// If the date lies outside StartDate..EndDate, its month becomes the first shown.
		/// </summary>
		protected internal virtual void CheckChangeStartDate() {
			if(DateTime >= StartDate && DateTime <= EndDate) return;
			DateTime startDT = CalendarObjectInfoArgs.GetFirstMonthDate(DateTime);
			if(StartDate != startDT)
				ChangeStartDate(startDT);
		}
		protected internal void ChangeStartDate(DateTime newStartDate) {
			// Layout runs only when the start actually changes.
			if(fStartDate == newStartDate) return;
			this.fStartDate = newStartDate;
			LayoutChanged();
		}
		/// <summary>
		/// Last day of the last visible month. Starting in November with 3 calendars gives month
		/// 13, which becomes January of the next year. Twelve calendars starting in January give
		/// month 0, which becomes December of the same year. The year is capped at 9999.
		/// </summary>
		protected internal DateTime EndDate {
			get {
				int yearOffset = Calendars.Count / 12;
				int monthOffset = Calendars.Count % 12 - 1; 
				int year = StartDate.Year + yearOffset;
				int month = StartDate.Month + monthOffset;
				if(month == 0) {
					year--;
					month = 12;
				} else if(month > 12) {
					year++; 
					month = month % 12;
				}
				if(year > 9999) {
					year = 9999;
					month = 12; 
				}
				return new DateTime(year, month, DateTime.DaysInMonth(year, month));
			}
		}
		#endregion
		public event EventHandler EditDateModified;
		[DXCategory(CategoryName.Events)]
		public event CustomDrawDayNumberCellEventHandler CustomDrawDayNumberCell {
			add { painter.CustomDrawDayNumberCell += value; }
			remove { painter.CustomDrawDayNumberCell -= value; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColor { get { return GetBackColorCore(); } set { SetBackColorCore(value); } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColor { get { return GetForeColorCore(); } set { SetForeColorCore(value); } } 
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image BackgroundImage { get { return base.BackgroundImage; } set { base.BackgroundImage = value; } }
		protected virtual Color GetBackColorCore() {
			return base.BackColor;
		}
		protected virtual void SetBackColorCore(Color color) {
			base.BackColor = color;
		}
		protected virtual Color GetForeColorCore() {
			return base.ForeColor;
		}
		protected virtual void SetForeColorCore(Color color) {
			base.ForeColor = color;
		}
	}
}
