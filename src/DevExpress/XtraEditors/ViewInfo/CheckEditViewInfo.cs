/*
 * Computes state, layout and appearance for a check editor and keeps them in a CheckObjectInfoArgs
 * used by the painter. The check painter is chosen from the look and feel, and the flat style is
 * used when printing. Edit value changes are mapped by the repository item to a CheckState and a
 * display text. CalcContentRect copies the item settings into the check arguments through
 * UpdateCheckProperties, lets the painter compute glyph and caption bounds, and then narrows the
 * focus rectangle. Object state changes flow through UpdateObjectState into UpdateCheckState,
 * which can start a bitmap animation. The checkInfo field is created in Reset, and members that
 * dereference CheckInfo rely on Reset having run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Text;
using DevExpress.Utils.DrawingHelpers;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.ViewInfo {
	public class CheckEditViewInfo: BaseEditViewInfo {
		/// <summary>
		/// Shared with CheckEditPainter. Its Cache is set only while bounds are calculated or
		/// painted, and is cleared afterwards.
		/// </summary>
		DevExpress.Utils.Drawing.CheckObjectInfoArgs checkInfo;
		DevExpress.Utils.Drawing.CheckObjectPainter checkPainter;
		CheckState checkState = CheckState.Unchecked;
		/// <summary>
		/// Set from outside through CheckPressed; while enabled, CalcObjectState adds Hot and
		/// Pressed.
		/// </summary>
		bool checkPressed = false;
		public CheckEditViewInfo(DevExpress.XtraEditors.Repository.RepositoryItem item) : base(item) {}
		/// <summary>
		/// Takes over the painter reference and flags, and fills this instance's own checkInfo
		/// through Assign rather than taking the other object's reference. It stops after the base
		/// copy when the source is not a CheckEditViewInfo.
		/// </summary>
		protected override void Assign(XtraEditors.ViewInfo.BaseControlViewInfo info)
		{
			base.Assign(info);
			CheckEditViewInfo chkViewInfo = info as CheckEditViewInfo;
			if(chkViewInfo == null) return;
			this.checkPainter = chkViewInfo.checkPainter;
			this.checkState = chkViewInfo.checkState;
			this.checkPressed = chkViewInfo.checkPressed;
			this.checkInfo.Assign(chkViewInfo.CheckInfo);
		}
		protected internal override bool AllowDrawParentBackground {
			get { return true; }
		}
		/// <summary>
		/// Default border style maps to NoBorder, so a check editor gets a frame only when a style
		/// is set explicitly.
		/// </summary>
		protected override DevExpress.Utils.Drawing.BorderPainter GetBorderPainterCore() {
			BorderStyles res = this.BorderStyle;
			if(BorderStyle == BorderStyles.Default) res = BorderStyles.NoBorder;
			return DevExpress.Utils.Drawing.BorderHelper.GetPainter(res, this.LookAndFeel, this.IsPrinting);
		}
		protected override int MaxTextWidth {
			get {
				// Returns 0 when auto width is on or word wrap is not Wrap; otherwise the text
				// width is bounded by the laid-out caption width.
				if(Item.AutoWidth || PaintAppearance.TextOptions.WordWrap != DevExpress.Utils.WordWrap.Wrap) return 0;
				return CheckInfo.CaptionRect.Width;
			}
		}
		/// <summary>
		/// Lays content out in a probe rectangle of the given width and 1000 pixels high, then
		/// takes the base minimum height. IsReady is cleared because this layout used probe bounds,
		/// and the graphics are released in the finally block.
		/// </summary>
		protected internal virtual int CalcCheckAutoHeight(int width) {
			GInfo.AddGraphics(null);
			try {
				CalcContentRect(new Rectangle(0, 0, width, 1000));
				IsReady = false;
				return base.CalcMinHeightCore(this.GInfo.Graphics);
			} finally {
				GInfo.ReleaseGraphics();
			}
		}
		public override void UpdatePaintAppearance() {
			base.UpdatePaintAppearance();
			if(this.AllowHtmlString && CheckInfo.StringInfo != null) {
				CheckInfo.StringInfo.UpdateAppearanceColors(PaintAppearance);
			}
		}
		public override bool AllowHtmlString {
			get {
				return Item.GetAllowHtmlDraw();
			}
		}
		/// <summary>
		/// HTML text is not measured here; the content size comes from CalcContentSize through the
		/// check painter.
		/// </summary>
		protected override Size CalcHtmlTextSize(DevExpress.Utils.Drawing.GraphicsCache cache, string text, int maxWidth) {
			return Size.Empty;
		}
		/// <summary>
		/// Measures the item caption, or an empty string when the glyph is centered so that only
		/// the glyph counts. The previous display text is restored even if measuring throws.
		/// </summary>
		protected override void CalcBestFitTextSize(Graphics g) {
			string oldText = DisplayText;
			this.SetDisplayText(Item.GlyphAlignment == Utils.HorzAlignment.Center ? "" : Item.Caption, EditValue);
			try {
				base.CalcBestFitTextSize(g);
			} finally {
				this.SetDisplayText(oldText, EditValue);
			}
		}
		public override bool IsRequiredUpdateOnMouseMove {
			get { return true; }
		}
		public override Rectangle GetTextBounds() {
			return CheckInfo.CaptionRect;
		}
		public DevExpress.Utils.Drawing.CheckObjectInfoArgs CheckInfo { get { return checkInfo; } }
		public DevExpress.Utils.Drawing.CheckObjectPainter CheckPainter { get { return checkPainter; } }
		public CheckState CheckState { get { return checkState; } }
		public virtual bool CheckPressed {
			get { return checkPressed; }
			set { checkPressed = value; }
		}
		public override void Offset(int x, int y) {
			base.Offset(x, y);
			CheckInfo.OffsetContent(x, y);
		}
		protected override void UpdatePainters() {
			this.checkPainter = CreateCheckPainter();
			base.UpdatePainters();
		}
		protected virtual DevExpress.Utils.Drawing.CheckObjectPainter CreateCheckPainter() {
			if(IsPrinting) return DevExpress.Utils.Drawing.CheckPainterHelper.GetPainter(ActiveLookAndFeelStyle.Flat);
			return DevExpress.Utils.Drawing.CheckPainterHelper.GetPainter(this.LookAndFeel);
		}
		protected virtual DevExpress.Utils.Drawing.CheckObjectInfoArgs CreateCheckArgs() {
			return new DevExpress.Utils.Drawing.CheckObjectInfoArgs(PaintAppearance);
		}
		public new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit Item {
			get { return base.Item as DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit; }
		}
		public override bool DefaultAllowDrawFocusRect { get { return true; } }
		/// <summary>
		/// Requires an owner editor, a focusable item and focus inside the editor. An empty caption
		/// suppresses the rectangle unless FullFocusRect is set.
		/// </summary>
		public override bool DrawFocusRect {
			get {
				if(OwnerEdit != null) {
					bool res = Item.AllowFocused && OwnerEdit.EditorContainsFocus;
					if(Item.Caption == string.Empty && !Item.FullFocusRect) res = false;
					return res;
				}
				return false;
			}
		}
		public override DevExpress.Utils.AppearanceDefault DefaultAppearance { 
			get {
				// A standalone editor with a parent gets a cloned default with a transparent back
				// color, so the shared default is not changed.
				if(OwnerEdit != null && OwnerEdit.InplaceType == DevExpress.XtraEditors.Controls.InplaceType.Standalone && OwnerEdit.Parent != null) {
					DevExpress.Utils.AppearanceDefault res = base.DefaultAppearance.Clone() as DevExpress.Utils.AppearanceDefault;
					res.BackColor = Color.Transparent;
					return res;
				}
				return base.DefaultAppearance;
			}
		}
		protected virtual Color GetForeColor() {
			// Uses the skin's label foreground color, and falls back to SystemColors.WindowText
			// when the skin has no label element.
			SkinElement skin = CommonSkins.GetSkin(Item.LookAndFeel)[CommonSkins.SkinLabel];
			if(skin == null) return SystemColors.WindowText;
			return LookAndFeelHelper.CheckTransparentForeColor(Item.LookAndFeel, skin.GetAppearanceDefault().ForeColor, Item.OwnerEdit, Enabled);
		}
		protected override DevExpress.Utils.AppearanceDefault CreateDefaultAppearance() {
			DevExpress.Utils.AppearanceDefault res = base.CreateDefaultAppearance();
			if(Item.LookAndFeel != null && Item.LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin) {
				res.ForeColor = GetForeColor();
			}
			return res;
		}
		/// <summary>
		/// Pressing adds Pressed only while the editor is enabled; CheckPressed adds both Hot and
		/// Pressed.
		/// </summary>
		protected override DevExpress.Utils.Drawing.ObjectState CalcObjectState() {
			DevExpress.Utils.Drawing.ObjectState state = base.CalcObjectState();
			if(Enabled) {
				if(PressedInfo.IsInEdit) state |= DevExpress.Utils.Drawing.ObjectState.Pressed;
				if(CheckPressed)
					state |= DevExpress.Utils.Drawing.ObjectState.Hot | DevExpress.Utils.Drawing.ObjectState.Pressed;
			}
			return state;
		}
		/// <summary>
		/// The base update runs first because UpdateCheckState reads the new State. A change is
		/// reported if the base reported one, the check arguments changed, or State differs from
		/// its old value.
		/// </summary>
		protected override bool UpdateObjectState() {
			DevExpress.Utils.Drawing.ObjectState oldState = State;
			bool res = base.UpdateObjectState();
			res |= UpdateCheckState(CheckInfo);
			return res || oldState != State;
		}
		/// <summary>
		/// Recreates the check arguments from the current PaintAppearance, with this instance as
		/// the HTML context, before the base reset.
		/// </summary>
		public override void Reset() {
			this.checkPressed = false;
			this.checkInfo = CreateCheckArgs();
			this.checkInfo.HtmlContext = this;
			this.checkState = CheckState.Unchecked;
			base.Reset();
		}
		/// <summary>
		/// The state comes from the item's value mapping. For example, Checked with an empty
		/// DisplayValueChecked uses the localized CheckChecked string. Any state other than Checked
		/// or Unchecked uses the grayed text. CheckInfo is tested for null because it exists only
		/// after Reset.
		/// </summary>
		protected override void OnEditValueChanged() {
			checkState = Item.GetStateByValue(this.EditValue, true);
			switch (CheckState) {
				case CheckState.Checked:
					this.fDisplayText = string.IsNullOrEmpty(this.Item.DisplayValueChecked) ? Controls.Localizer.Active.GetLocalizedString(Controls.StringId.CheckChecked) : this.Item.DisplayValueChecked;
					break;
				case CheckState.Unchecked:
					this.fDisplayText = string.IsNullOrEmpty(this.Item.DisplayValueUnchecked) ? Controls.Localizer.Active.GetLocalizedString(Controls.StringId.CheckUnchecked) : this.Item.DisplayValueUnchecked;
					break;
				default:
					this.fDisplayText = string.IsNullOrEmpty(this.Item.DisplayValueGrayed) ? Controls.Localizer.Active.GetLocalizedString(Controls.StringId.CheckIndeterminate) : this.Item.DisplayValueGrayed;
					break;
			}
			if(CheckInfo != null) CheckInfo.CheckState = CheckState;
		}
		public Utils.HorzAlignment GlyphAlignment { get { 
			DevExpress.Utils.HorzAlignment align = Item.GlyphAlignment;
			// Default alignment is reported as Near.
			if(align == DevExpress.Utils.HorzAlignment.Default) align = DevExpress.Utils.HorzAlignment.Near;
			return align;
		} }
		/// <summary>
		/// Measures with fresh arguments so the live CheckInfo layout is not disturbed. The result
		/// is at least 5 by 10; for example, a painter size of 3 by 8 becomes 5 by 10.
		/// </summary>
		protected override Size CalcContentSize(Graphics g) {
			DevExpress.Utils.Drawing.CheckObjectInfoArgs cargs = this.CreateCheckArgs();
			UpdateCheckProperties(cargs);
			GInfo.AddGraphics(g);
			Size res = Size.Empty;
			try {
				cargs.Cache = this.GInfo.Cache;
				res = CheckPainter.CalcObjectMinBounds(cargs).Size;
				res.Height = Math.Max(res.Height, 10);
				res.Width = Math.Max(res.Width, 5);
				return res;
			}
			finally {
				GInfo.ReleaseGraphics();
			}
		}
		/// <summary>
		/// Maps the view state into the check arguments without the Selected flag: exactly Selected
		/// becomes Normal, and Hot|Selected becomes Hot. The animation hook runs before e.State is
		/// overwritten, so it sees both the old and new state. Returns whether e.State changed.
		/// </summary>
		protected virtual bool UpdateCheckState(DevExpress.Utils.Drawing.CheckObjectInfoArgs e) {
			DevExpress.Utils.Drawing.ObjectState oldState = State;
			DevExpress.Utils.Drawing.ObjectState oldState2 = e.State;
			if(oldState == DevExpress.Utils.Drawing.ObjectState.Selected) oldState = DevExpress.Utils.Drawing.ObjectState.Normal;
			oldState &= ~(DevExpress.Utils.Drawing.ObjectState.Selected);
			if(e.State != oldState) OnBeforeCheckStateChanged(e, oldState);
			e.State = oldState;
			return (oldState2 != e.State);
		}
		/// <summary>
		/// Skips animation when the editor or check bounds are empty or animation is disallowed.
		/// The length depends on the old and new state, and frames come from OnRequestCheckImage.
		/// </summary>
		protected virtual void OnBeforeCheckStateChanged(DevExpress.Utils.Drawing.CheckObjectInfoArgs e, DevExpress.Utils.Drawing.ObjectState newState) {
			Rectangle bounds = this.Bounds;
			if(bounds.IsEmpty || CheckInfo.Bounds.IsEmpty) return;
			if(!AllowAnimation) return;
			DevExpress.Utils.Drawing.Animation.XtraAnimator.Current.AddBitmapAnimation(
				OwnerEdit,
				0,
				DevExpress.Utils.Drawing.Animation.XtraAnimator.Current.CalcAnimationLength(e.State, newState),
				null,
				new DevExpress.Utils.Drawing.Animation.ObjectPaintInfo(CheckPainter, e), new DevExpress.Utils.Drawing.Animation.BitmapAnimationImageCallback(OnRequestCheckImage));
		}
		Bitmap OnRequestCheckImage(DevExpress.Utils.Drawing.Animation.BaseAnimationInfo info) {
			Rectangle bounds = this.Bounds;
			// Returns a 1 by 1 bitmap when there is nothing to render, so the callback always
			// yields a bitmap.
			if(bounds.IsEmpty || CheckInfo.Bounds.IsEmpty) return new Bitmap(1,1);
			return DevExpress.Utils.Drawing.Animation.XtraAnimator.Current.CreateBitmap(CheckPainter, CheckInfo);
		}
		/// <summary>
		/// Copies item settings into the given arguments; CalcContentSize passes fresh arguments
		/// and CalcContentRect passes CheckInfo.
		/// </summary>
		protected virtual void UpdateCheckProperties(DevExpress.Utils.Drawing.CheckObjectInfoArgs e) {
			UpdateCheckState(e);
			Rectangle oldBounds = CheckInfo.Bounds;
			e.ShowHotKeyPrefix = OwnerControl != null ? OwnerControl.ShowKeyboardCuesCore : true;
			CheckInfo.Bounds = oldBounds;
			e.Caption = Item.Caption;
			e.SetAppearance(PaintAppearance);
			e.CheckStyle = Item.CheckStyle;
			e.GlyphAlignment = Item.GlyphAlignment;
			e.LookAndFeel = this.LookAndFeel;
			e.CheckState = CheckState;
			e.PictureChecked = Item.PictureChecked;
			e.PictureGrayed = Item.PictureGrayed;
			e.PictureUnchecked = Item.PictureUnchecked;
			e.NullStyle = Item.NullStyle;
			// Default images are cleared each time and set again only when the painter requires
			// them, so a stale set is not kept.
			e.DefaultImages = null;
			e.StringInfo = this.CheckInfo.StringInfo;
			e.AllowHtmlString = Item.GetAllowHtmlDraw();
			// The current caption rectangle is carried over only for fixed width with auto height.
			if(!Item.AutoWidth && Item.AutoHeight)
				e.CaptionRect = this.CheckInfo.CaptionRect;
			e.AutoHeight = Item.AutoHeight;
			if(DevExpress.Utils.Drawing.CheckObjectPainter.RequireDefaultImages(e))
				e.DefaultImages = Item.CheckImages;
			e.Images = Item.Images;
			e.ImageIndexChecked = Item.ImageIndexChecked;
			e.ImageIndexUnchecked = Item.ImageIndexUnchecked;
			e.ImageIndexGrayed = Item.ImageIndexGrayed;
		}
		protected override void OnPaintAppearanceChanged() {
			base.OnPaintAppearanceChanged();
			CheckInfo.SetAppearance(PaintAppearance);
		}
		/// <summary>
		/// The check bounds start as the content rectangle, properties are applied, and the painter
		/// computes the glyph and caption layout with the cache attached only for that call.
		/// </summary>
		protected override void CalcContentRect(Rectangle bounds) {
			base.CalcContentRect(bounds);
			CheckInfo.Bounds = ContentRect;
			UpdateCheckProperties(CheckInfo);
			CheckInfo.AllowHtmlString = AllowHtmlString;
			CheckInfo.Cache = GInfo.Cache;
			CheckPainter.CalcObjectBounds(CheckInfo);
			CheckInfo.Cache = null;
			if(DrawFocusRect && !Item.FullFocusRect &&
				CheckInfo.GlyphDrawMode != DevExpress.Utils.Drawing.TextGlyphDrawModeEnum.Glyph) {
				// Unless the mode is glyph-only, the focus rectangle spans the caption widened by
				// 2 pixels on each side: caption X 20 and width 50 give X 18 and width 54.
				this.fFocusRect.X = CheckInfo.CaptionRect.X;
				this.fFocusRect.Width = CheckInfo.CaptionRect.Width;
				this.fFocusRect.Inflate(2, 0);
			}
		}
	}
}
