// Stand-in for the UI library's editor controls (DevExpress.XtraEditors and its Container, Controls, Mask,
// Popup, Registrator, Helpers and ListControls namespaces): the control and editor bases the fragments
// derive from and the sibling editors they test for. Edit values, check states, colour conversion, editor
// registration and scroll values do the real work; painting is plain. Written from the fragments' calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors {
	public static class CategoryName {
		public const string Properties = "Properties", Appearance = "Appearance", Behavior = "Behavior", Events = "Events";
	}
	[AttributeUsage(AttributeTargets.All)]
	public class DXCategoryAttribute : CategoryAttribute {
		public DXCategoryAttribute(string category) : base(category) { }
	}
	[AttributeUsage(AttributeTargets.All)]
	public class DevExpressXtraEditorsLocalizedDescriptionAttribute : DescriptionAttribute {
		/// <summary>
		/// The id itself becomes the description text here. The library looks up a localized
		/// description by this id.
		/// </summary>
		public DevExpressXtraEditorsLocalizedDescriptionAttribute(string id) : base(id) { }
	}
	public enum ShowTabs { All, RGBModel, HSBModel }
	public enum ShowArrows { Default, True, False }
	public enum ColorTooltipFormat { Argb, Hex, Hsb }
	public enum PictureSizeMode { Clip, Stretch, Zoom, StretchHorizontal, StretchVertical, Squeeze }

	/// <summary>Control base with a look-and-feel.</summary>
	public class BaseControl : Control, LookAndFeel.ISupportLookAndFeel {
		readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public ToolTipController ToolTipController { get; set; }
		protected internal bool ShowKeyboardCuesCore { get { return ShowKeyboardCues; } }
		protected internal bool IsDesignMode { get { return DesignMode; } }
		public bool IsDisposing { get; private set; }
		protected override void Dispose(bool disposing) {
			IsDisposing = true;
			base.Dispose(disposing);
		}
	}
	/// <summary>Control drawn by a painter from a view info that its layout calculates.</summary>
	public class BaseStyleControl : BaseControl {
		BaseStyleControlViewInfo viewInfo;
		BaseControlPainter painter;
		BorderStyles borderStyle;
		readonly AppearanceObject appearance = new AppearanceObject();
		public BaseStyleControl() {
			borderStyle = DefaultBorderStyle;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}
		protected virtual BorderStyles DefaultBorderStyle { get { return BorderStyles.Default; } }
		public virtual BorderStyles BorderStyle {
			get { return borderStyle; }
			set { if(borderStyle == value) return; borderStyle = value; LayoutChanged(); }
		}
		public AppearanceObject Appearance { get { return appearance; } }
		/// <summary>Not named ViewInfo: derived buttons name the ViewInfo namespace by that simple name.</summary>
		protected internal BaseStyleControlViewInfo ViewInfoCore { get { if(viewInfo == null) viewInfo = CreateViewInfo(); return viewInfo; } }
		protected BaseControlPainter Painter { get { if(painter == null) painter = CreatePainter(); return painter; } }
		protected virtual BaseStyleControlViewInfo CreateViewInfo() { return new BaseStyleControlViewInfo(this); }
		protected virtual BaseControlPainter CreatePainter() { return new BaseControlPainter(); }
		protected internal virtual void LayoutChanged() {
			if(IsDisposing) return;
			ViewInfoCore.Bounds = ClientRectangle;
			ViewInfoCore.CalcViewInfo(null);
			Invalidate();
		}
		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			LayoutChanged();
		}
		protected override void OnPaint(PaintEventArgs e) {
			using(GraphicsCache cache = new GraphicsCache(e)) {
				if(!ViewInfoCore.IsReady) { ViewInfoCore.Bounds = ClientRectangle; ViewInfoCore.CalcViewInfo(e.Graphics); }
				Painter.Draw(new ControlGraphicsInfoArgs(ViewInfoCore, cache, ClientRectangle));
			}
			base.OnPaint(e);
		}
	}
	public class SimpleControl : BaseStyleControl { }
	public class LabelControl : BaseStyleControl { }
	/// <summary>A push button whose best size fits its text.</summary>
	public class BaseButton : BaseStyleControl {
		public BorderStyles ButtonStyle { get; set; }
		public virtual Size CalcBestFit(Graphics g) {
			Size text = DevExpress.Utils.Text.TextUtils.GetStringSize(g, Text ?? string.Empty, Appearance.Font, StringFormat.GenericDefault, 0);
			return new Size(text.Width + 12, text.Height + 8);
		}
		protected override void OnPaint(PaintEventArgs e) {
			// Draws a system push button, ignoring ButtonStyle, the look-and-feel and the view
			// info. The library's buttons paint through their own skinned painter.
			ButtonRenderer.DrawButton(e.Graphics, ClientRectangle, Text, Appearance.Font, false, Enabled ? System.Windows.Forms.VisualStyles.PushButtonState.Normal : System.Windows.Forms.VisualStyles.PushButtonState.Disabled);
		}
	}
	public class SimpleButton : BaseButton {
		bool allowFocus = true;
		public bool AllowFocus { get { return allowFocus; } set { allowFocus = value; SetStyle(ControlStyles.Selectable, value); } }
		public bool FocusOnMouseDown { get; set; } = true;
		protected override BaseStyleControlViewInfo CreateViewInfo() { return new BaseButtonViewInfo(this); }
	}
	public class CheckButton : SimpleButton { }
	public class DropDownButton : SimpleButton { }

	public class XtraForm : Form {
		readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		/// <summary>
		/// Always false in this stub, so the form keeps the plain system frame. The library's form
		/// allows skinning when its look-and-feel uses a skin.
		/// </summary>
		protected virtual bool GetAllowSkin() { return false; }
	}
	public class XtraMessageBoxForm : XtraForm { }
	/// <summary>A panel with a caption line.</summary>
	public class GroupControl : Panel {
		readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
		public GroupControl() { Padding = new Padding(2, 20, 2, 2); }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
			using(Brush b = new SolidBrush(ForeColor)) e.Graphics.DrawString(Text, Font, b, 4, 3);
		}
	}

	public class BaseListBoxControl : BaseStyleControl {
		readonly List<object> items = new List<object>();
		int selectedIndex = -1;
		public int ItemHeight { get; set; } = 16;
		public List<object> Items { get { return items; } }
		public int SelectedIndex {
			get { return selectedIndex; }
			set { if(value < -1 || value >= items.Count) throw new ArgumentOutOfRangeException("value"); selectedIndex = value; Invalidate(); }
		}
		public BaseListBoxViewInfo ViewInfo { get { return ViewInfoCore as BaseListBoxViewInfo; } }
		protected override BaseStyleControlViewInfo CreateViewInfo() { return new BaseListBoxViewInfo(this); }
		protected override BaseControlPainter CreatePainter() { return new BaseListBoxPainter(); }
		/// <summary>Width of an item's text.</summary>
		public virtual int CalcItemWidth(GraphicsInfo gInfo, object item) {
			return DevExpress.Utils.Text.TextUtils.GetStringSize(gInfo.Graphics, Convert.ToString(item), Appearance.Font, StringFormat.GenericDefault, 0).Width;
		}
	}
	public class ListBoxControl : BaseListBoxControl { }
	public class ListBoxDrawItemEventArgs : EventArgs {
		public ListBoxDrawItemEventArgs(Graphics g, object item, Rectangle bounds, int index) { Graphics = g; Item = item; Bounds = bounds; Index = index; }
		public Graphics Graphics { get; private set; }
		public object Item { get; private set; }
		public Rectangle Bounds { get; private set; }
		public int Index { get; private set; }
	}

	public class TrackBarControl : BaseEdit { }
	public class RangeTrackBarControl : TrackBarControl { }
	public class ZoomTrackBarControl : TrackBarControl { }
	public class ProgressBarControl : BaseEdit { }
	public class MarqueeProgressBarControl : BaseEdit { }
	public class RadioGroup : BaseEdit { }
	public class FilterControl : Control { }
	public class NavigatorBase : Control { }
	public interface INavigatableControl { }
	public class NavigatableControlHelper { }

	/// <summary>Scroll bar base: Value stays within Minimum..Maximum and a change raises ValueChanged.</summary>
	public class ScrollBarBase : Control {
		int minimum, maximum = 100, value, lockUpdate;
		public ScrollBarBase() { LookAndFeel = new UserLookAndFeel(); LargeChange = 10; SmallChange = 1; }
		public UserLookAndFeel LookAndFeel { get; private set; }
		public int Minimum { get { return minimum; } set { minimum = value; if(maximum < value) maximum = value; Value = this.value; } }
		public int Maximum { get { return maximum; } set { maximum = value; if(minimum > value) minimum = value; Value = this.value; } }
		public int LargeChange { get; set; }
		public int SmallChange { get; set; }
		public int Value {
			get { return value; }
			set {
				if(lockUpdate != 0) { this.value = value; return; }
				value = Math.Max(minimum, Math.Min(maximum, value));
				if(this.value == value) return;
				this.value = value;
				OnValueChanged(EventArgs.Empty);
			}
		}
		public event EventHandler ValueChanged;
		protected virtual void OnValueChanged(EventArgs e) { if(ValueChanged != null) ValueChanged(this, e); Invalidate(); }
		public void BeginUpdate() { lockUpdate++; }
		public void EndUpdate() { if(--lockUpdate == 0) Value = value; }
	}
	public class VScrollBar : ScrollBarBase { }
	public class HScrollBar : ScrollBarBase { }

	public class VistaCalendarControl : Control {
		protected internal virtual void OnPropertiesChanged() { Invalidate(); }
		protected internal virtual void OnVistaEditTimeChanged() { Invalidate(); }
		protected internal virtual void UpdateBestSize() { }
	}

	/// <summary>
	/// Editor base: its repository item (made from the registration of EditorTypeName) holds the settings,
	/// a view info the layout, a painter draws it. Setting EditValue keeps the old value and refreshes the view.
	/// </summary>
	public class BaseEdit : BaseControl {
		protected object fEditValue, fOldEditValue;
		RepositoryItem properties;
		BaseEditViewInfo viewInfo;
		BaseControlPainter painter;
		int lockLayout;
		public BaseEdit() {
			lockLayout++;
			properties = EditorRegistrationInfo.Default.CreateRepositoryItem(EditorTypeName);
			properties.SetOwnerEdit(this);
			properties.PropertiesChanged += delegate { OnPropertiesChanged(); };
			viewInfo = properties.CreateViewInfo();
			viewInfo.SetOwner(this);
			painter = properties.CreatePainter();
			InitializeDefault();
			InitializeDefaultProperties();
			viewInfo.EditValue = fEditValue;
			lockLayout--;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
		}
		protected virtual void InitializeDefault() { }
		protected virtual void InitializeDefaultProperties() { }
		public virtual string EditorTypeName { get { return string.Empty; } }
		public RepositoryItem Properties { get { return properties; } }
		protected internal BaseEditViewInfo ViewInfo { get { return viewInfo; } }
		protected BaseControlPainter Painter { get { return painter; } }
		public virtual DevExpress.XtraEditors.Controls.InplaceType InplaceType { get { return DevExpress.XtraEditors.Controls.InplaceType.Standalone; } }
		public bool IsLoading { get; protected set; }
		public bool EnterMoveNextControl { get; set; }
		public virtual bool AutoSizeInLayoutControl { get; set; }
		protected virtual bool AllowPaintBackground { get { return false; } }
		protected virtual bool CanAnimateCore { get { return false; } }
		protected virtual bool SizeableIsCaptionVisible { get { return true; } }
		BorderStyles borderStyle = BorderStyles.Default;
		public virtual BorderStyles BorderStyle {
			get { return borderStyle; }
			set { if(borderStyle == value) return; borderStyle = value; LayoutChanged(); }
		}
		public int PreferredHeight { get { return Properties.AutoHeight ? CalcBestSize().Height : -1; } }
		public bool EditorContainsFocus { get { return ContainsFocus; } }
		public virtual object EditValue {
			get { return fEditValue; }
			set {
				if(object.Equals(fEditValue, value)) return;
				fOldEditValue = fEditValue;
				fEditValue = value;
				ViewInfo.EditValue = value;
				if(!IsLoading) Properties.RaiseEditValueChanged(EventArgs.Empty);
				LayoutChanged();
			}
		}
		public event ConvertEditValueEventHandler FormatEditValue;
		public event ConvertEditValueEventHandler ParseEditValue;
		protected virtual object ExtractParsedValue(ConvertEditValueEventArgs e) { return e.Value; }
		protected internal virtual void OnPropertiesChanged() { OnPropertiesChanged(true); }
		protected internal virtual void OnPropertiesChanged(bool layoutChanged) {
			if(layoutChanged) LayoutChanged(); else Invalidate();
		}
		protected internal virtual void OnAutoHeightChanged() { }
		protected internal virtual void OnAppearancePaintChanged() { Invalidate(); }
		protected internal virtual void LayoutChanged() {
			if(lockLayout != 0 || IsDisposing) return;
			ViewInfo.Bounds = ClientRectangle;
			ViewInfo.CalcViewInfo(null);
			Invalidate();
		}
		protected internal void AccessibleNotifyClients(AccessibleEvents accEvent, int childID) { AccessibilityNotifyClients(accEvent, childID); }
		/// <summary>Size that fits the content at the current view settings.</summary>
		public virtual Size CalcBestSize() {
			GraphicsInfo g = ViewInfo.GInfo;
			g.AddGraphics(null);
			try { return ViewInfo.CalcBestFit(g.Graphics); }
			finally { g.ReleaseGraphics(); }
		}
		protected virtual Size CalcSizeableMaxSize() { return new Size(0, CalcBestSize().Height); }
		protected virtual Size CalcSizeableMinSize() { return CalcBestSize(); }
		protected void DoBaseSetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) { base.SetBoundsCore(x, y, width, height, specified); }
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			if(Properties.AutoHeight && lockLayout == 0) height = CalcBestSize().Height;
			base.SetBoundsCore(x, y, width, height, specified);
		}
		protected override void OnResize(EventArgs e) { base.OnResize(e); LayoutChanged(); }
		protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); OnEditorKeyDown(e); }
		protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); OnEditorKeyUp(e); }
		protected virtual void OnEditorKeyDown(KeyEventArgs e) { }
		protected virtual void OnEditorKeyUp(KeyEventArgs e) { }
		protected void UpdateViewInfoState() { if(ViewInfo.UpdateState()) Invalidate(); }
		protected virtual void ClearHotPressed() { ViewInfo.PressedInfo = EditHitInfo.Empty; UpdateViewInfoState(); }
		protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); UpdateViewInfoState(); }
		/// <summary>True when validating this editor was cancelled (the value failed validation).</summary>
		protected bool GetValidationCanceled() { return validationCanceled; }
		bool validationCanceled;
		protected override void OnValidating(CancelEventArgs e) { base.OnValidating(e); validationCanceled = e.Cancel; }
		protected override void OnPaint(PaintEventArgs e) {
			using(GraphicsCache cache = new GraphicsCache(e)) {
				if(!ViewInfo.IsReady) { ViewInfo.Bounds = ClientRectangle; ViewInfo.CalcViewInfo(e.Graphics); }
				Painter.Draw(new ControlGraphicsInfoArgs(ViewInfo, cache, ClientRectangle));
			}
			base.OnPaint(e);
		}
	}
	public class TextEdit : BaseEdit {
		public override string EditorTypeName { get { return "TextEdit"; } }
		public override string Text { get { return ViewInfo.DisplayText; } set { EditValue = value; } }
	}
	public class ButtonEdit : TextEdit { public override string EditorTypeName { get { return "ButtonEdit"; } } }
	public class TimeEdit : ButtonEdit { }
	public class SpinEdit : ButtonEdit { }
	public class HyperLinkEdit : ButtonEdit { }
	/// <summary>An editor with a drop-down window made by CreatePopupForm.</summary>
	public class PopupBaseEdit : ButtonEdit {
		PopupBaseForm popupForm;
		public override string EditorTypeName { get { return "PopupBaseEdit"; } }
		public bool IsPopupOpen { get; private set; }
		public PopupBaseForm PopupForm { get { return popupForm; } }
		protected virtual PopupBaseForm CreatePopupForm() { return new PopupBaseForm(); }
		protected virtual bool CanShowPopup { get { return !Properties.ReadOnly && Enabled; } }
		protected internal virtual bool AllowPopupTabOut { get { return true; } }
		/// <summary>
		/// Raises no popup events and applies none of the popup size, border or shadow settings
		/// when showing. The library's popup editors raise QueryPopUp before opening and Popup
		/// after, and size the form from those settings.
		/// </summary>
		public virtual void ShowPopup() {
			if(IsPopupOpen || !CanShowPopup) return;
			if(popupForm == null) popupForm = CreatePopupForm();
			popupForm.Location = PointToScreen(new Point(0, Height));
			popupForm.Show();
			IsPopupOpen = true;
		}
		/// <summary>
		/// Hides the form and takes any non-null ResultValue without raising closing events. The
		/// library raises QueryCloseUp and CloseUp first, and a handler can keep the value from
		/// being accepted.
		/// </summary>
		public virtual void ClosePopup() {
			if(!IsPopupOpen) return;
			IsPopupOpen = false;
			popupForm.Hide();
			if(popupForm.ResultValue != null) EditValue = popupForm.ResultValue;
		}
	}
	public class ComboBoxEdit : PopupBaseEdit { public override string EditorTypeName { get { return "ComboBoxEdit"; } } }
	public class ImageComboBoxEdit : ComboBoxEdit { public override string EditorTypeName { get { return "ImageComboBoxEdit"; } } }
	public class FontEdit : ComboBoxEdit { }
	public class MRUEdit : ComboBoxEdit { }
	public class CalcEdit : PopupBaseEdit { }
	public class CheckedComboBoxEdit : PopupBaseEdit { }
	public class DateEdit : PopupBaseEdit { public override string EditorTypeName { get { return "DateEdit"; } } }
	public class MemoExEdit : PopupBaseEdit { }
	public class ImageEdit : PopupBaseEdit { public override string EditorTypeName { get { return "ImageEdit"; } } }
	public class LookUpEditBase : PopupBaseEdit { }
	/// <summary>Zoom menu of a picture editor.</summary>
	public class PictureMenu {
		readonly PictureEdit owner;
		public PictureMenu(PictureEdit owner) { this.owner = owner; }
		public void FullSize() { owner.Properties.ZoomPercent = 100; }
		public void FitImage() {
			Image img = owner.Image;
			if(img == null || img.Width == 0 || img.Height == 0) return;
			owner.Properties.ZoomPercent = Math.Max(1, (int)(100.0 * Math.Min((double)owner.ClientSize.Width / img.Width, (double)owner.ClientSize.Height / img.Height)));
		}
		public void ZoomIn() { owner.Properties.ZoomPercent += Math.Max(1, owner.Properties.ZoomPercent / 10); }
		public void ZoomOut() { owner.Properties.ZoomPercent = Math.Max(1, owner.Properties.ZoomPercent - Math.Max(1, owner.Properties.ZoomPercent / 10)); }
	}
	public class PictureEdit : BaseEdit {
		PictureMenu menu;
		public override string EditorTypeName { get { return "PictureEdit"; } }
		public new RepositoryItemPictureEdit Properties { get { return base.Properties as RepositoryItemPictureEdit; } }
		protected internal new PictureEditViewInfo ViewInfo { get { return base.ViewInfo as PictureEditViewInfo; } }
		public Image Image { get { return EditValue as Image; } set { EditValue = value; } }
		public PictureMenu Menu { get { if(menu == null) menu = new PictureMenu(this); return menu; } }
		/// <summary>The in-place kind in the repository's terms.</summary>
		public new Repository.InplaceType InplaceType { get { return (Repository.InplaceType)(int)base.InplaceType; } }
	}
}

namespace DevExpress.XtraEditors.Container {
	/// <summary>A control hosting in-place editors.</summary>
	public class EditorContainer : BaseControl {
		public IDXMenuManager MenuManager { get; set; }
		public bool IsLoading { get; protected set; }
	}
	public class ComponentEditorContainer : Component {
		public bool IsLoading { get; protected set; }
		public ToolTipController ToolTipController { get; set; }
	}
	public abstract class ContainerHelper {
		readonly object owner;
		protected ContainerHelper(object owner) { this.owner = owner; }
		protected object Owner { get { return owner; } }
		protected abstract bool IsLoading { get; }
		protected virtual IDXMenuManager MenuManager { get { return null; } }
		public virtual ToolTipController RealToolTipController { get { return ToolTipController.DefaultController; } }
		public virtual DevExpress.XtraEditors.Controls.InplaceType InplaceContainerType { get { return DevExpress.XtraEditors.Controls.InplaceType.Standalone; } }
	}
}

namespace DevExpress.XtraEditors.Controls {
	public enum BorderStyles { NoBorder, Default }
	public enum InplaceType { Standalone, Grid, Bars, Layout }
	public enum CheckStyles { Standard, Radio, UserDefined, Style1, Style2, Style3 }
	public enum StyleIndeterminate { Grayed, Inactive, Unchecked }
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
	public enum PopupBorderStyles { Default, NoBorder, Simple, Flat, Style3D }
	public enum ResizeMode { Default, FrameResize, LiveResize }
	public enum ShowDropDown { SingleClick, DoubleClick, Never }
	public enum WeekNumberRule { Default, FirstDay, FirstFullWeek, FirstFourDayWeek }
	public enum EditValueChangedFiringMode { Default, Buffered }
	public enum StringId {
		DateEditToday, DateEditClear, ColorPickPopupAutomaticItemCaption, CheckChecked, CheckUnchecked, CheckIndeterminate,
		ImagePopupEmpty, ImagePopupPicture
	}
	/// <summary>Editor strings; with no translations the id's own name is the text.</summary>
	public class Localizer : DevExpress.Utils.Localization.XtraLocalizer<StringId> {
		static Localizer active = new Localizer();
		public static Localizer Active { get { return active; } set { active = value ?? new Localizer(); } }
	}
	public class ConvertEditValueEventArgs : EventArgs {
		public ConvertEditValueEventArgs(object value) { Value = value; }
		public object Value { get; set; }
		public bool Handled { get; set; }
	}
	public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);
	public class QueryCheckStateByValueEventArgs : EventArgs {
		public QueryCheckStateByValueEventArgs(object value) { Value = value; }
		public object Value { get; private set; }
		public CheckState CheckState { get; set; }
		public bool Handled { get; set; }
	}
	public delegate void QueryCheckStateByValueEventHandler(object sender, QueryCheckStateByValueEventArgs e);
	public class QueryValueByCheckStateEventArgs : EventArgs {
		public QueryValueByCheckStateEventArgs(CheckState state) { CheckState = state; }
		public CheckState CheckState { get; private set; }
		public object Value { get; set; }
		public bool Handled { get; set; }
	}
	public delegate void QueryValueByCheckStateEventHandler(object sender, QueryValueByCheckStateEventArgs e);
	public class BaseContainerValidateEditorEventArgs : EventArgs {
		public BaseContainerValidateEditorEventArgs(object value) { Value = value; Valid = true; }
		public object Value { get; set; }
		public bool Valid { get; set; }
		public string ErrorText { get; set; }
	}
	public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
	public class InvalidValueExceptionEventArgs : EventArgs {
		public InvalidValueExceptionEventArgs(Exception exception, object value) { Exception = exception; Value = value; }
		public Exception Exception { get; private set; }
		public object Value { get; private set; }
	}
	public delegate void InvalidValueExceptionEventHandler(object sender, InvalidValueExceptionEventArgs e);
	public class ImageComboBoxItem {
		public ImageComboBoxItem(string description, object value, int imageIndex) { Description = description; Value = value; ImageIndex = imageIndex; }
		public string Description { get; set; }
		public object Value { get; set; }
		public int ImageIndex { get; set; }
		public override string ToString() { return Description; }
	}
	public class ImageComboBoxItemCollection : List<ImageComboBoxItem> {
		/// <summary>The first item whose value equals the given one, or null.</summary>
		public ImageComboBoxItem GetItem(object value) {
			foreach(ImageComboBoxItem item in this)
				if(object.Equals(item.Value, value)) return item;
			return null;
		}
	}
	public class EditorButton { }
	public class EditorButtonCollection : List<EditorButton> { }
}

namespace DevExpress.XtraEditors.Repository {
	public enum InplaceType { Standalone, Grid, Bars, Layout }
	public enum ExportMode { Default, Value, DisplayText }

	/// <summary>
	/// An editor's settings. Changes call OnPropertiesChanged, which raises PropertiesChanged for the owner
	/// editor; inside BeginUpdate/EndUpdate they are held until the outermost EndUpdate.
	/// </summary>
	public class RepositoryItem : Component {
		static readonly object editValueChanged = new object();
		int lockUpdate;
		bool changedWhileLocked;
		BaseEdit ownerEdit;
		readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
		bool readOnly, autoHeight = true, allowFocused = true, allowMouseWheel = true, allowHtmlDraw, useParentBackground;
		string nullText = string.Empty, nullValuePrompt = string.Empty;
		ExportMode exportMode;
		EditValueChangedFiringMode firingMode;
		readonly AppearanceObject appearance = new AppearanceObject();
		public virtual string EditorTypeName { get { return string.Empty; } }
		public BaseEdit OwnerEdit { get { return ownerEdit; } }
		internal void SetOwnerEdit(BaseEdit edit) { ownerEdit = edit; lookAndFeel.ParentLookAndFeel = edit.LookAndFeel; }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public AppearanceObject Appearance { get { return appearance; } }
		internal event EventHandler PropertiesChanged;
		public event EventHandler EditValueChanged { add { Events.AddHandler(editValueChanged, value); } remove { Events.RemoveHandler(editValueChanged, value); } }
		protected internal virtual void RaiseEditValueChanged(EventArgs e) {
			EventHandler h = (EventHandler)Events[editValueChanged];
			if(h != null) h(GetEventSender(), e);
		}
		public virtual void BeginUpdate() { lockUpdate++; }
		public virtual void EndUpdate() {
			if(--lockUpdate != 0 || !changedWhileLocked) return;
			changedWhileLocked = false;
			OnPropertiesChanged();
		}
		protected bool IsLockUpdate { get { return lockUpdate != 0; } }
		protected virtual void OnPropertiesChanged() {
			if(lockUpdate != 0) { changedWhileLocked = true; return; }
			if(PropertiesChanged != null) PropertiesChanged(this, EventArgs.Empty);
		}
		protected object GetEventSender() { return (object)OwnerEdit ?? this; }
		/// <summary>Copies the common settings of another item.</summary>
		public virtual void Assign(RepositoryItem item) {
			BeginUpdate();
			try {
				readOnly = item.readOnly; autoHeight = item.autoHeight; allowFocused = item.allowFocused;
				allowMouseWheel = item.allowMouseWheel; allowHtmlDraw = item.allowHtmlDraw; useParentBackground = item.useParentBackground;
				nullText = item.nullText; nullValuePrompt = item.nullValuePrompt; exportMode = item.exportMode; firingMode = item.firingMode;
				appearance.Assign(item.appearance);
				Events.AddHandler(editValueChanged, item.Events[editValueChanged]);
				changedWhileLocked = true;
			}
			finally { EndUpdate(); }
		}
		protected void Set<T>(ref T field, T value) {
			if(EqualityComparer<T>.Default.Equals(field, value)) return;
			field = value;
			OnPropertiesChanged();
		}
		public bool ReadOnly { get { return readOnly; } set { Set(ref readOnly, value); } }
		public bool AutoHeight { get { return autoHeight; } set { if(autoHeight == value) return; autoHeight = value; OnPropertiesChanged(); if(OwnerEdit != null) OwnerEdit.OnAutoHeightChanged(); } }
		public bool AllowFocused { get { return allowFocused; } set { Set(ref allowFocused, value); } }
		public bool AllowMouseWheel { get { return allowMouseWheel; } set { Set(ref allowMouseWheel, value); } }
		public bool AllowHtmlDraw { get { return allowHtmlDraw; } set { Set(ref allowHtmlDraw, value); } }
		public bool GetAllowHtmlDraw() { return allowHtmlDraw; }
		public virtual bool UseParentBackground { get { return useParentBackground; } set { Set(ref useParentBackground, value); } }
		public virtual string NullText { get { return nullText; } set { Set(ref nullText, value); } }
		public virtual string NullValuePrompt { get { return nullValuePrompt; } set { Set(ref nullValuePrompt, value); } }
		public virtual ExportMode ExportMode { get { return exportMode; } set { Set(ref exportMode, value); } }
		public virtual EditValueChangedFiringMode EditValueChangedFiringMode { get { return firingMode; } set { Set(ref firingMode, value); } }
		/// <summary>Text shown for a value: the null text for null, else the value formatted.</summary>
		public virtual string GetDisplayText(FormatInfo format, object editValue) {
			if(editValue == null || editValue is DBNull) return NullText;
			return format == null ? Convert.ToString(editValue, CultureInfo.CurrentCulture) : format.GetDisplayText(editValue);
		}
		public virtual BaseEditViewInfo CreateViewInfo() { return EditorRegistrationInfo.Default.CreateViewInfo(this); }
		public virtual BaseControlPainter CreatePainter() { return EditorRegistrationInfo.Default.CreatePainter(EditorTypeName); }
	}
	public class RepositoryItemTextEdit : RepositoryItem {
		CharacterCasing characterCasing;
		bool hideSelection = true, useSystemPasswordChar;
		char passwordChar;
		int maxLength;
		readonly FormatInfo displayFormat = new FormatInfo(), editFormat = new FormatInfo();
		readonly DevExpress.XtraEditors.Mask.MaskProperties mask = new DevExpress.XtraEditors.Mask.MaskProperties();
		public override string EditorTypeName { get { return "TextEdit"; } }
		public virtual CharacterCasing CharacterCasing { get { return characterCasing; } set { Set(ref characterCasing, value); } }
		public virtual bool HideSelection { get { return hideSelection; } set { Set(ref hideSelection, value); } }
		public virtual char PasswordChar { get { return passwordChar; } set { Set(ref passwordChar, value); } }
		public virtual bool UseSystemPasswordChar { get { return useSystemPasswordChar; } set { Set(ref useSystemPasswordChar, value); } }
		public virtual int MaxLength { get { return maxLength; } set { Set(ref maxLength, value); } }
		public virtual FormatInfo DisplayFormat { get { return displayFormat; } }
		public virtual FormatInfo EditFormat { get { return editFormat; } }
		public virtual DevExpress.XtraEditors.Mask.MaskProperties Mask { get { return mask; } }
	}
	public class RepositoryItemButtonEdit : RepositoryItemTextEdit {
		int actionButtonIndex;
		BorderStyles buttonsStyle = BorderStyles.Default;
		TextEditStyles textEditStyle;
		readonly EditorButtonCollection buttons = new EditorButtonCollection();
		public override string EditorTypeName { get { return "ButtonEdit"; } }
		public virtual int ActionButtonIndex { get { return actionButtonIndex; } set { Set(ref actionButtonIndex, value); } }
		public virtual EditorButtonCollection Buttons { get { return buttons; } }
		public virtual BorderStyles ButtonsStyle { get { return buttonsStyle; } set { Set(ref buttonsStyle, value); } }
		public virtual TextEditStyles TextEditStyle { get { return textEditStyle; } set { Set(ref textEditStyle, value); } }
	}
	public class RepositoryItemPopupBase : RepositoryItemButtonEdit {
		KeyShortcut closeUpKey = KeyShortcut.Empty;
		PopupBorderStyles popupBorderStyle;
		ResizeMode popupResizeMode;
		Size popupFormMinSize, popupFormSize;
		ShowDropDown showDropDown;
		bool showPopupShadow = true;
		public override string EditorTypeName { get { return "PopupBaseEdit"; } }
		public virtual KeyShortcut CloseUpKey { get { return closeUpKey; } set { Set(ref closeUpKey, value); } }
		public virtual PopupBorderStyles PopupBorderStyle { get { return popupBorderStyle; } set { Set(ref popupBorderStyle, value); } }
		public virtual ResizeMode PopupResizeMode { get { return popupResizeMode; } set { Set(ref popupResizeMode, value); } }
		public virtual Size PopupFormMinSize { get { return popupFormMinSize; } set { Set(ref popupFormMinSize, value); } }
		public virtual Size PopupFormSize { get { return popupFormSize; } set { Set(ref popupFormSize, value); } }
		public virtual ShowDropDown ShowDropDown { get { return showDropDown; } set { Set(ref showDropDown, value); } }
		public virtual bool ShowPopupShadow { get { return showPopupShadow; } set { Set(ref showPopupShadow, value); } }
	}
	public class RepositoryItemComboBox : RepositoryItemPopupBase {
		public override string EditorTypeName { get { return "ComboBoxEdit"; } }
	}
	public class RepositoryItemImageComboBox : RepositoryItemComboBox {
		readonly ImageComboBoxItemCollection items = new ImageComboBoxItemCollection();
		object smallImages, largeImages;
		HorzAlignment glyphAlignment = HorzAlignment.Near;
		public override string EditorTypeName { get { return "ImageComboBoxEdit"; } }
		public ImageComboBoxItemCollection Items { get { return items; } }
		public object SmallImages { get { return smallImages; } set { Set(ref smallImages, value); } }
		public object LargeImages { get { return largeImages; } set { Set(ref largeImages, value); } }
		public HorzAlignment GlyphAlignment { get { return glyphAlignment; } set { Set(ref glyphAlignment, value); } }
	}
	public class RepositoryItemBlobBaseEdit : RepositoryItemPopupBase { }
	public class RepositoryItemImageEdit : RepositoryItemBlobBaseEdit {
		public override string EditorTypeName { get { return "ImageEdit"; } }
	}
	/// <summary>Colour editor settings: values convert to and from Color.</summary>
	public class RepositoryItemColorEdit : RepositoryItemPopupBase {
		static readonly object colorChanged = new object();
		bool showCustomColors = true, showWebColors = true, showSystemColors = true;
		HorzAlignment colorAlignment = HorzAlignment.Near;
		public override string EditorTypeName { get { return "ColorEdit"; } }
		public bool ShowCustomColors { get { return showCustomColors; } set { Set(ref showCustomColors, value); } }
		public bool ShowWebColors { get { return showWebColors; } set { Set(ref showWebColors, value); } }
		public bool ShowSystemColors { get { return showSystemColors; } set { Set(ref showSystemColors, value); } }
		public HorzAlignment ColorAlignment { get { return colorAlignment; } set { Set(ref colorAlignment, value); } }
		public event EventHandler ColorChanged { add { Events.AddHandler(colorChanged, value); } remove { Events.RemoveHandler(colorChanged, value); } }
		protected internal void RaiseColorChanged(EventArgs e) {
			EventHandler h = (EventHandler)Events[colorChanged];
			if(h != null) h(GetEventSender(), e);
		}
		protected internal override void RaiseEditValueChanged(EventArgs e) { base.RaiseEditValueChanged(e); RaiseColorChanged(e); }
		/// <summary>A Color as is; an ARGB integer; a name or "#RRGGBB"/"R,G,B" text; anything else Empty.</summary>
		public virtual Color ConvertToColor(object value) {
			if(value is Color) return (Color)value;
			if(value is int) return Color.FromArgb((int)value);
			string s = value as string;
			if(string.IsNullOrEmpty(s)) return Color.Empty;
			try { return (Color)new ColorConverter().ConvertFromInvariantString(s); }
			catch(Exception) { return Color.Empty; }
		}
		public virtual object ConvertToEditValue(object value) { return ConvertToColor(value); }
		public override string GetDisplayText(FormatInfo format, object editValue) {
			Color c = ConvertToColor(editValue);
			if(c.IsEmpty) return NullText;
			return c.IsNamedColor ? c.Name : string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", c.R, c.G, c.B);
		}
	}
	/// <summary>Check editor settings: maps edit values to check states and back, with the query events first.</summary>
	public class RepositoryItemCheckEdit : RepositoryItem {
		static readonly object queryCheckStateByValue = new object(), queryValueByCheckState = new object(),
			checkedChanged = new object(), checkStateChanged = new object();
		string caption = "Check";
		bool autoWidth, allowGrayed, fullFocusRect;
		int radioGroupIndex = -1, imageIndexChecked = -1, imageIndexUnchecked = -1, imageIndexGrayed = -1;
		HorzAlignment glyphAlignment = HorzAlignment.Default;
		CheckStyles checkStyle;
		StyleIndeterminate nullStyle;
		object valueChecked = true, valueUnchecked = false, valueGrayed, images, checkImages;
		Image pictureChecked, pictureUnchecked, pictureGrayed;
		string displayValueChecked, displayValueUnchecked, displayValueGrayed;
		public override string EditorTypeName { get { return "CheckEdit"; } }
		public string Caption { get { return caption; } set { Set(ref caption, value); } }
		public bool AutoWidth { get { return autoWidth; } set { Set(ref autoWidth, value); } }
		public bool AllowGrayed { get { return allowGrayed; } set { Set(ref allowGrayed, value); } }
		public bool FullFocusRect { get { return fullFocusRect; } set { Set(ref fullFocusRect, value); } }
		public int RadioGroupIndex { get { return radioGroupIndex; } set { Set(ref radioGroupIndex, value); } }
		/// <summary>A radio editor is one with the radio glyph in a group.</summary>
		public bool IsRadioButton { get { return CheckStyle == CheckStyles.Radio && RadioGroupIndex >= 0; } }
		public HorzAlignment GlyphAlignment { get { return glyphAlignment; } set { Set(ref glyphAlignment, value); } }
		public CheckStyles CheckStyle { get { return checkStyle; } set { Set(ref checkStyle, value); } }
		public StyleIndeterminate NullStyle { get { return nullStyle; } set { Set(ref nullStyle, value); } }
		public object ValueChecked { get { return valueChecked; } set { Set(ref valueChecked, value); } }
		public object ValueUnchecked { get { return valueUnchecked; } set { Set(ref valueUnchecked, value); } }
		public object ValueGrayed { get { return valueGrayed; } set { Set(ref valueGrayed, value); } }
		public Image PictureChecked { get { return pictureChecked; } set { Set(ref pictureChecked, value); } }
		public Image PictureUnchecked { get { return pictureUnchecked; } set { Set(ref pictureUnchecked, value); } }
		public Image PictureGrayed { get { return pictureGrayed; } set { Set(ref pictureGrayed, value); } }
		public object Images { get { return images; } set { Set(ref images, value); } }
		public object CheckImages { get { return checkImages; } }
		public int ImageIndexChecked { get { return imageIndexChecked; } set { Set(ref imageIndexChecked, value); } }
		public int ImageIndexUnchecked { get { return imageIndexUnchecked; } set { Set(ref imageIndexUnchecked, value); } }
		public int ImageIndexGrayed { get { return imageIndexGrayed; } set { Set(ref imageIndexGrayed, value); } }
		public string DisplayValueChecked { get { return displayValueChecked; } set { Set(ref displayValueChecked, value); } }
		public string DisplayValueUnchecked { get { return displayValueUnchecked; } set { Set(ref displayValueUnchecked, value); } }
		public string DisplayValueGrayed { get { return displayValueGrayed; } set { Set(ref displayValueGrayed, value); } }
		public event QueryCheckStateByValueEventHandler QueryCheckStateByValue { add { Events.AddHandler(queryCheckStateByValue, value); } remove { Events.RemoveHandler(queryCheckStateByValue, value); } }
		public event QueryValueByCheckStateEventHandler QueryValueByCheckState { add { Events.AddHandler(queryValueByCheckState, value); } remove { Events.RemoveHandler(queryValueByCheckState, value); } }
		public event EventHandler CheckedChanged { add { Events.AddHandler(checkedChanged, value); } remove { Events.RemoveHandler(checkedChanged, value); } }
		public event EventHandler CheckStateChanged { add { Events.AddHandler(checkStateChanged, value); } remove { Events.RemoveHandler(checkStateChanged, value); } }
		protected internal void RaiseCheckedChanged(EventArgs e) {
			EventHandler h = (EventHandler)Events[checkedChanged];
			if(h != null) h(GetEventSender(), e);
		}
		protected internal void RaiseCheckStateChanged(EventArgs e) {
			EventHandler h = (EventHandler)Events[checkStateChanged];
			if(h != null) h(GetEventSender(), e);
		}
		public CheckState GetStateByValue(object value) { return GetStateByValue(value, false); }
		/// <summary>
		/// A handler of QueryCheckStateByValue decides first; else the checked, unchecked and grayed values
		/// are matched; a null value follows NullStyle; any other value is unchecked.
		/// </summary>
		public CheckState GetStateByValue(object value, bool forDisplay) {
			QueryCheckStateByValueEventHandler h = (QueryCheckStateByValueEventHandler)Events[queryCheckStateByValue];
			if(h != null) {
				QueryCheckStateByValueEventArgs e = new QueryCheckStateByValueEventArgs(value);
				h(GetEventSender(), e);
				if(e.Handled) return e.CheckState;
			}
			if(object.Equals(value, ValueChecked)) return CheckState.Checked;
			if(object.Equals(value, ValueUnchecked)) return CheckState.Unchecked;
			if(object.Equals(value, ValueGrayed)) return CheckState.Indeterminate;
			if(value == null || value is DBNull) return NullStyle == StyleIndeterminate.Unchecked ? CheckState.Unchecked : CheckState.Indeterminate;
			return CheckState.Unchecked;
		}
		public object GetValueByState(CheckState state) {
			QueryValueByCheckStateEventHandler h = (QueryValueByCheckStateEventHandler)Events[queryValueByCheckState];
			if(h != null) {
				QueryValueByCheckStateEventArgs e = new QueryValueByCheckStateEventArgs(state);
				h(GetEventSender(), e);
				if(e.Handled) return e.Value;
			}
			if(state == CheckState.Checked) return ValueChecked;
			if(state == CheckState.Unchecked) return ValueUnchecked;
			return ValueGrayed;
		}
	}
	public class RepositoryItemPictureEdit : RepositoryItem {
		bool allowScrollViaMouseDrag = true, allowSubMenu = true, showScrollBars;
		int zoomPercent = 100;
		ContentAlignment pictureAlignment = ContentAlignment.MiddleCenter;
		Padding padding;
		PictureSizeMode sizeMode = PictureSizeMode.Clip;
		public RepositoryItemPictureEdit() { AutoHeight = false; }
		public override string EditorTypeName { get { return "PictureEdit"; } }
		public bool AllowScrollViaMouseDrag { get { return allowScrollViaMouseDrag; } set { Set(ref allowScrollViaMouseDrag, value); } }
		public bool AllowSubMenu { get { return allowSubMenu; } set { Set(ref allowSubMenu, value); } }
		public bool ShowScrollBars { get { return showScrollBars; } set { Set(ref showScrollBars, value); } }
		public int ZoomPercent { get { return zoomPercent; } set { Set(ref zoomPercent, Math.Max(1, value)); } }
		public double ZoomFactor { get { return zoomPercent / 100.0; } }
		public ContentAlignment PictureAlignment { get { return pictureAlignment; } set { Set(ref pictureAlignment, value); } }
		public Padding Padding { get { return padding; } set { Set(ref padding, value); } }
		public PictureSizeMode SizeMode { get { return sizeMode; } set { Set(ref sizeMode, value); } }
	}
}

namespace DevExpress.XtraEditors.Registrator {
	/// <summary>
	/// Editor registrations: an editor type name names its settings class, view info class and painter
	/// class. Unregistered names get the plain bases.
	/// </summary>
	public class EditorRegistrationInfo {
		static readonly EditorRegistrationInfo defaultInfo = new EditorRegistrationInfo();
		public static EditorRegistrationInfo Default { get { return defaultInfo; } }
		class Entry { public Type Item, ViewInfo, Painter; }
		readonly Dictionary<string, Entry> editors = new Dictionary<string, Entry>();
		EditorRegistrationInfo() {
			Register("TextEdit", typeof(RepositoryItemTextEdit), typeof(TextEditViewInfo), typeof(BaseEditPainter));
			Register("ButtonEdit", typeof(RepositoryItemButtonEdit), typeof(ButtonEditViewInfo), typeof(ButtonEditPainter));
			Register("PopupBaseEdit", typeof(RepositoryItemPopupBase), typeof(PopupBaseEditViewInfo), typeof(ButtonEditPainter));
			Register("ComboBoxEdit", typeof(RepositoryItemComboBox), typeof(ComboBoxViewInfo), typeof(ButtonEditPainter));
			Register("ImageComboBoxEdit", typeof(RepositoryItemImageComboBox), typeof(ImageComboBoxEditViewInfo), typeof(ImageComboBoxEditPainter));
			Register("ImageEdit", typeof(RepositoryItemImageEdit), typeof(ImageEditViewInfo), typeof(ButtonEditPainter));
			Register("DateEdit", typeof(RepositoryItemDateEdit), typeof(PopupBaseEditViewInfo), typeof(ButtonEditPainter));
			Register("ColorEdit", typeof(RepositoryItemColorEdit), typeof(ColorEditViewInfo), typeof(ButtonEditPainter));
			Register("ColorPickEdit", typeof(RepositoryItemColorPickEdit), typeof(ColorEditViewInfo), typeof(ButtonEditPainter));
			Register("CheckEdit", typeof(RepositoryItemCheckEdit), typeof(CheckEditViewInfo), typeof(CheckEditPainter));
			Register("PictureEdit", typeof(RepositoryItemPictureEdit), typeof(PictureEditViewInfo), typeof(BaseEditPainter));
		}
		public void Register(string name, Type item, Type viewInfo, Type painter) {
			editors[name] = new Entry() { Item = item, ViewInfo = viewInfo, Painter = painter };
		}
		Entry Find(string name) {
			Entry e;
			if(name != null && editors.TryGetValue(name, out e)) return e;
			return new Entry() { Item = typeof(RepositoryItem), ViewInfo = typeof(BaseEditViewInfo), Painter = typeof(BaseEditPainter) };
		}
		public RepositoryItem CreateRepositoryItem(string name) { return (RepositoryItem)Activator.CreateInstance(Find(name).Item); }
		public BaseEditViewInfo CreateViewInfo(RepositoryItem item) { return (BaseEditViewInfo)Activator.CreateInstance(Find(item.EditorTypeName).ViewInfo, item); }
		public BaseControlPainter CreatePainter(string name) { return (BaseControlPainter)Activator.CreateInstance(Find(name).Painter); }
	}
}

namespace DevExpress.XtraEditors.Helpers {
	public static class DateTimeHelper {
		/// <summary>The date held within min..max.</summary>
		public static DateTime FitDateTime(DateTime date, DateTime min, DateTime max) {
			if(date < min) return min;
			if(date > max) return max;
			return date;
		}
	}
}

namespace DevExpress.XtraEditors.Mask {
	public class MaskProperties { public string EditMask { get; set; } }
	public class TextBoxMaskBox : TextBox { }
}

namespace DevExpress.XtraEditors.ListControls {
	/// <summary>Holds the list-controls namespace the fragments import.</summary>
	public enum ListBoxItemType { Standard }
}

namespace DevExpress.XtraEditors.Popup {
	/// <summary>Drop-down window of a popup editor; ResultValue is the value picked in it.</summary>
	public class PopupBaseForm : Form {
		public PopupBaseForm() { FormBorderStyle = FormBorderStyle.None; ShowInTaskbar = false; StartPosition = FormStartPosition.Manual; }
		public object ResultValue { get; set; }
	}
	public class PopupColorEditForm : PopupBaseForm {
		public PopupColorEditForm(ColorEdit owner) { OwnerEdit = owner; }
		public ColorEdit OwnerEdit { get; private set; }
		public Control SelectedPageControl { get; set; }
	}
	public class ColorListBox : ListBox { }
	/// <summary>A grid of colour cells; the selected index stays within the cells.</summary>
	public class ColorCellsControl : Control {
		int selectedCellIndex;
		public int CellCount { get; set; } = 64;
		public int SelectedCellIndex {
			get { return selectedCellIndex; }
			set { selectedCellIndex = Math.Max(0, Math.Min(CellCount - 1, value)); Invalidate(); }
		}
	}
	public class PopupListBoxForm : PopupBaseForm {
		public PopupListBoxForm(PopupBaseEdit owner) { OwnerEdit = owner; }
		public PopupBaseEdit OwnerEdit { get; private set; }
	}
	public class PopupListBox : BaseListBoxControl {
		readonly PopupListBoxForm ownerForm;
		public PopupListBox(PopupListBoxForm ownerForm) { this.ownerForm = ownerForm; }
		public PopupListBoxForm OwnerForm { get { return ownerForm; } }
		public PopupBaseEdit OwnerEdit { get { return ownerForm == null ? null : ownerForm.OwnerEdit; } }
		public RepositoryItem Properties { get { return OwnerEdit == null ? null : OwnerEdit.Properties; } }
		protected override BaseStyleControlViewInfo CreateViewInfo() { return new PopupListBoxViewInfo(this); }
	}
}
