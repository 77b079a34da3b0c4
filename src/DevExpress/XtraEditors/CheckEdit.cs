/*
 * A check box editor whose state is derived from its edit value. CheckState and Checked read
 * through Properties.GetStateByValue and write through Properties.GetValueByState, so every change
 * passes through the EditValue setter. That setter compares the state before and after and raises
 * the change events through the Properties item. Space-key, mouse, mnemonic and (for radio-style
 * editors) keyboard focus input all end in Toggle. Sizing overrides take width or height from the
 * view info's measurements whenever AutoWidth or AutoHeight is set.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.DragDrop;
using DevExpress.Utils.Text;
using DevExpress.Utils.About;
using DevExpress.Accessibility;
using DevExpress.Utils.Design;
namespace DevExpress.XtraEditors {
	/// <summary>
	/// Represents a check box and allows an associated option to be checked (selected) and unchecked.
	/// </summary>
	[
	ToolboxItem(true), ToolboxTabName("DX.12.1: Common Controls"),
	DefaultEvent("CheckedChanged"),
	DefaultProperty("Checked"), Designer("DevExpress.XtraEditors.Design.CheckEditDesigner, DevExpress.XtraEditors.v12.1.Design"),
	Description("Allows an associated option to be checked and unchecked."),
	LicenseProvider(typeof(DXEditorLicenseProvider)),
	DefaultBindingPropertyEx("CheckState")
	]
	public class CheckEdit : BaseEdit {
		/// <summary>
		/// A transparent BackColor always asks for background painting, whatever the base decides;
		/// this works together with the transparent back color style enabled in the constructor.
		/// </summary>
		protected override bool AllowPaintBackground { 
			get { 
				if(BackColor == Color.Transparent) return true;
				return base.AllowPaintBackground; 
			} 
		}
		[DefaultValue(false), DXCategory("Properties")]
		[RefreshProperties(RefreshProperties.All), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true)]
		public override bool AutoSizeInLayoutControl {
			get {
				return base.AutoSizeInLayoutControl;
			}
			set {
				base.AutoSizeInLayoutControl = value;
				// Passing true makes the layout recalculate, so the new auto-size mode takes
				// effect at once.
				OnPropertiesChanged(true);
			}
		}
		public CheckEdit() {
			// Windows Forms throws when BackColor is set to Transparent unless this style is
			// enabled.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}
		protected override void InitializeDefault() {
			base.InitializeDefault();
			// The old and current values are seeded together, so they agree before any edit.
			fOldEditValue = fEditValue = false;
		}
		protected override bool CanAnimateCore {
			get {
				// Animation is allowed only under the skin style, and only if the base also allows
				// it; a null LookAndFeel disables it.
				return this.LookAndFeel != null && this.LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin && base.CanAnimateCore;
			}
		}
		protected internal override void OnAutoHeightChanged() {
			base.OnAutoHeightChanged();
			// Only height is automatic here, so it is recomputed from the current width.
			if(Properties.AutoHeight && !Properties.AutoWidth)
				Height = ViewInfo.CalcCheckAutoHeight(Width);
		}
		protected internal override void OnAppearancePaintChanged() {
			base.OnAppearancePaintChanged();
			// Without a window handle there is nothing to lay out yet.
			if(!IsHandleCreated) return;
			LayoutChanged();
		}
		protected override void OnParentChanged(System.EventArgs e) {
			base.OnParentChanged(e);
			LayoutChanged();
		}
		protected internal override void OnPropertiesChanged() {
			base.OnPropertiesChanged();
			// AutoWidth is mirrored onto the Windows Forms AutoSize property, so the two stay in
			// step after every properties change.
			AutoSize = Properties.AutoWidth;
		}
		protected override void OnTextChanged(System.EventArgs e) {
			// The layout transaction is opened only when AutoSize is on, because only then can a
			// text change resize the control.
			using(LayoutTransactionHelper.CreateLayoutTransactionIf(this, AutoSize, "Text")) {
				base.OnTextChanged(e);
				Invalidate();
			}
		}
		protected override bool IsInputChar(char ch) {
			// An editor hosted in place treats every character as input; a standalone one uses the
			// normal rules.
			if(InplaceType != DevExpress.XtraEditors.Controls.InplaceType.Standalone) return true;
			return base.IsInputChar(ch);
		}
		public override Size CalcBestSize() {
			// If no Graphics is attached, a temporary one is added, and the finally block releases
			// it only in that case, so a caller's Graphics is left in place.
			bool isGraphicsCreated = false;
			if(ViewInfo.GInfo.Graphics == null) {
				ViewInfo.GInfo.AddGraphics(null);
				isGraphicsCreated = true;
			}
			try {
				ViewInfo.UpdatePaintAppearance();
				Size sz = ViewInfo.CalcBestFit(ViewInfo.GInfo.Graphics);
				if(Properties.AutoWidth) {
					// With AutoWidth, the error icon's width is added so the icon does not overlap
					// the caption.
					sz.Width = sz.Width + ViewInfo.ErrorIconBounds.Width;
				}
				return sz;
			} finally {
				if(isGraphicsCreated) ViewInfo.GInfo.ReleaseGraphics();
			}
		}
		protected override Size CalcSizeableMaxSize() {
			// In auto-size mode the maximum equals the best size, which is also the minimum, so
			// the layout item cannot stretch.
			if(!AutoSizeInLayoutControl)
				return base.CalcSizeableMaxSize();
			return CalcBestSize();
		}
		protected override Size CalcSizeableMinSize() {
			return CalcBestSize();
		}
		public override Size GetPreferredSize(Size proposedSize) {
			// Width is replaced first, and the auto height is then computed from that new width.
			// For example, with both flags on, the height comes from the best-fit width rather
			// than the proposed one.
			Size size = base.GetPreferredSize(proposedSize);
			if (Properties.AutoWidth) 
				size.Width = CalcBestSize().Width;
			if (Properties.AutoHeight)
				size.Height = ViewInfo.CalcCheckAutoHeight(size.Width);
			return size;
		}
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			// AutoWidth overrides any requested width, and the height is passed through unchanged.
			if(Properties.AutoWidth) {
				width = CalcBestSize().Width;
				base.SetBoundsCore(x, y, width, height, specified);
				return;
			}
			// The auto-height branch runs only when PreferredHeight is not -1. It sets the size
			// through DoBaseSetBoundsCore instead of base.SetBoundsCore.
			if(Properties.AutoHeight && PreferredHeight != -1) {
				height = ViewInfo.CalcCheckAutoHeight(width);
				DoBaseSetBoundsCore(x, y, width, height, specified);
				return;
			}
			base.SetBoundsCore(x, y, width, height, specified);
		}
		protected override void InitializeDefaultProperties() {
			base.InitializeDefaultProperties();
			Properties.GlyphAlignment = DefaultGlyphAlignment;
		}
		protected internal HorzAlignment DefaultGlyphAlignment { get { return HorzAlignment.Near; } }
		[
		Browsable(false)
		]
		public override string EditorTypeName { get { return "CheckEdit"; } }
		[
		DXCategory("Properties"),
		DevExpressXtraEditorsLocalizedDescription("CheckEditProperties"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		new public RepositoryItemCheckEdit Properties { get { return base.Properties as RepositoryItemCheckEdit; } }
		new protected internal CheckEditViewInfo ViewInfo { get { return base.ViewInfo as CheckEditViewInfo; } }
		[
		Bindable(false), 
		Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DXCategory("Appearance"), DevExpressXtraEditorsLocalizedDescription("CheckEditText")]
		public override string Text {
			// The text is kept as Properties.Caption, not in the control's own text storage.
			get { return Properties.Caption; }
			set {
				Properties.Caption = value;
				LayoutChanged();
				// The cached preferred size is dropped so the next read measures again.
				// TextChanged is raised by hand because the base text never changes.
				preferredSize = Size.Empty;
				OnTextChanged( EventArgs.Empty );
			}
		}
		/// <summary>
		/// Size.Empty means not yet measured; in this class only the Text setter resets it.
		/// </summary>
		Size preferredSize = Size.Empty;
		[Browsable(false)]
		public Size PreferredSize {
			get {
				if(preferredSize == Size.Empty) preferredSize = CalcBestSize();
				return preferredSize;
			}
		}
		protected internal override void LayoutChanged() {
			// Layout requests that arrive while the control is being disposed are ignored.
			if(IsDisposing) return;
			base.LayoutChanged();
		}
		[
		RefreshProperties(RefreshProperties.All),
		DevExpressXtraEditorsLocalizedDescription("CheckEditBorderStyle"),
		DefaultValue(BorderStyles.NoBorder), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DXCategory("Appearance")
		]
		public override BorderStyles BorderStyle {
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}
		[Browsable(false), DefaultValue(false), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)
		]
		public override object EditValue {
			get { return base.EditValue; }
			set {
				// The state is captured before the assignment so it can be compared afterwards.
				// Unchecked to Indeterminate flips Checked and raises both events; Checked to
				// Indeterminate keeps Checked true and raises only CheckStateChanged.
				bool isChecked = Checked;
				CheckState state = CheckState;
				base.EditValue = value;
				// While loading, the value is stored but no events fire and no radio siblings are
				// cleared.
				if(IsLoading) return;
				if(isChecked != Checked) {
					// A radio editor that has just become checked clears its group before
					// CheckedChanged is raised.
					if(Checked && Properties.IsRadioButton)	ClearRadioCheck();
					Properties.RaiseCheckedChanged(EventArgs.Empty);
				}
				if(state != CheckState) {
					Properties.RaiseCheckStateChanged(EventArgs.Empty);
					if(IsHandleCreated) AccessibilityNotifyClients(AccessibleEvents.StateChange, -1);
				}
			}
		}
		[
		RefreshProperties(RefreshProperties.All), DefaultValue(CheckState.Unchecked),
		DevExpressXtraEditorsLocalizedDescription("CheckEditCheckState"), 
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DXCategory("Appearance")]
		public virtual CheckState CheckState {
			get { return Properties.GetStateByValue(EditValue); }
			set { EditValue = Properties.GetValueByState(value); }
		}
		[
		RefreshProperties(RefreshProperties.All), DefaultValue(false), 
		DevExpressXtraEditorsLocalizedDescription("CheckEditChecked"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DXCategory("Appearance")
		]
		public virtual bool Checked {
			// Indeterminate counts as checked.
			get { return CheckState != CheckState.Unchecked; }
			set { CheckState = value == false ? CheckState.Unchecked : CheckState.Checked; }
		}
		protected override void OnCreateControl() {
			base.OnCreateControl();
			// In radio mode only the checked editor can be reached with Tab.
			if(Properties.IsRadioButton) TabStop = Checked;
		}
		protected virtual void ClearRadioCheck() {
			if(this.Parent == null) return;
			if(!Properties.IsRadioButton) return;
			// Only siblings under the same parent with the same RadioGroupIndex are affected. Each
			// sibling is unchecked through its own setter, so its events fire. Unchecking never
			// checks anything, so the calls do not recurse.
			foreach(Control ctrl in Parent.Controls) {
				CheckEdit edit = ctrl as CheckEdit;
				if(edit == null || edit.Properties.RadioGroupIndex != Properties.RadioGroupIndex) continue;
				edit.TabStop = (edit == this);
				if(edit != this) edit.Checked = false;
			}
		}		
		protected override void OnEnter(EventArgs e) {
			// Keyboard focus with no mouse button held selects a radio editor. A mouse click is
			// handled by the mouse-up path instead.
			if(Control.MouseButtons == MouseButtons.None && Properties.IsRadioButton) {
				Toggle();
			}
			base.OnEnter(e);
		}
		protected override void OnChangeUICues(UICuesEventArgs e) {
			LayoutChanged();
			base.OnChangeUICues(e);
		}
		/// <summary>
		/// Non-zero means this editor saw the key-down. A key-up whose key-down went elsewhere is
		/// ignored.
		/// </summary>
		int _keyDownCounter = 0;
		protected override void OnEditorKeyDown(KeyEventArgs e) {
			if(_keyDownCounter == 0) _keyDownCounter = 1;
			base.OnEditorKeyDown(e);
			if(e.Handled || Properties.ReadOnly) return;
			if(e.KeyData == Keys.Space) {
				// Space only shows the pressed look; the toggle happens on key-up.
				ViewInfo.CheckPressed = true;
				UpdateViewInfoState();
			}
			if(e.KeyData == Keys.Enter) {
				// With EnterMoveNextControl set, Enter behaves like Tab and is marked handled.
				if(EnterMoveNextControl) {
					ProcessDialogKey(Keys.Tab);
					e.Handled = true;
				}
			}
		}
		protected override void OnEditorKeyUp(KeyEventArgs e) {
			base.OnEditorKeyUp(e);
			if(_keyDownCounter == 0) return;
			// The counter is reset before the ReadOnly check, so it is cleared in every case.
			_keyDownCounter = 0;
			if(Properties.ReadOnly) return;
			ViewInfo.CheckPressed = false;
			UpdateViewInfoState();
			if(e.Handled) return;
			if(e.KeyData == Keys.Space) Toggle();
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			DXMouseEventArgs ee = DXMouseEventArgs.GetMouseArgs(e);
			base.OnMouseDown(ee);
			if(ee.Handled) return;
			if(ee.Button == MouseButtons.Left && !Properties.ReadOnly) {
				// A press is recorded only for an editable editor, with the left button, inside
				// the edit area.
				EditHitInfo hitInfo = ViewInfo.CalcHitInfo(new Point(e.X, e.Y));
				if(hitInfo.IsInEdit) ViewInfo.PressedInfo = hitInfo;
			}
			UpdateViewInfoState();
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			DXMouseEventArgs ee = DXMouseEventArgs.GetMouseArgs(e);
			if (ee.Handled) {
				base.OnMouseUp(ee);
				return;
			}
			if(ee.Button == MouseButtons.Left) {
				EditHitInfo hitInfo = ViewInfo.CalcHitInfo(new Point(e.X, e.Y));
				// PressedInfo is cleared either way. A toggle needs both the press and the release
				// inside the edit area, so dragging out before release cancels it.
				bool isPrevInEdit = ViewInfo.PressedInfo.IsInEdit;
				ViewInfo.PressedInfo = EditHitInfo.Empty;
				if(isPrevInEdit && hitInfo.IsInEdit && !Properties.ReadOnly) {
					Toggle();
				}
			}
			UpdateViewInfoState();
			base.OnMouseUp(ee);
		}
		protected override void ClearHotPressed() {
			// The keyboard pressed look is cleared along with the hot and pressed mouse state.
			ViewInfo.CheckPressed = false;
			base.ClearHotPressed();
		}
		public virtual void Toggle() {
			// Nothing happens when ReadOnly is set or validation was cancelled.
			if (Properties.ReadOnly) return;
			if (GetValidationCanceled()) return;
			// A radio editor can only check itself; it is unchecked by a sibling's
			// ClearRadioCheck.
			if(Properties.IsRadioButton) {
				Checked = true;
				return;
			}
			// The cycle is Unchecked, Checked, then Indeterminate (only if AllowGrayed), then
			// Unchecked. Indeterminate always goes to Unchecked.
			if(CheckState == CheckState.Unchecked)
				CheckState = CheckState.Checked;
			else if(CheckState == CheckState.Checked && Properties.AllowGrayed)
				CheckState = CheckState.Indeterminate;
			else
				CheckState = CheckState.Unchecked;
		}
		protected override void OnParentForeColorChanged(EventArgs e) {
			base.OnParentForeColorChanged(e);
			if(InplaceType == DevExpress.XtraEditors.Controls.InplaceType.Standalone) LayoutChanged();
		}
		protected override void OnParentBackColorChanged(EventArgs e) {
			// The base handler is not called here, and in-place editors ignore parent back color
			// changes.
			if(InplaceType != DevExpress.XtraEditors.Controls.InplaceType.Standalone) return;
			LayoutChanged();
		}
		protected override bool ProcessMnemonic(char charCode) {
			// The editor takes focus only if its form is the active form or the active MDI child.
			// It toggles only if focus actually arrived. Any matching mnemonic on a selectable
			// editor returns true, even when nothing toggled.
			if(IsMnemonic(charCode, Text) && CanSelect) {
				if(Form.ActiveForm == FindForm() ||
					(Form.ActiveForm != null && Form.ActiveForm.ActiveMdiChild == FindForm()))
					Select();
				if(Focused) Toggle();
				return true;
			}
			return false;
		}
		[DXCategory("Events"), DevExpressXtraEditorsLocalizedDescription("CheckEditQueryCheckStateByValue")]
		public event QueryCheckStateByValueEventHandler QueryCheckStateByValue {
			// The handlers are stored on the Properties item, not on the control.
			add { Properties.QueryCheckStateByValue += value; }
			remove { Properties.QueryCheckStateByValue -= value; }
		}
		[DXCategory("Events"), DevExpressXtraEditorsLocalizedDescription("CheckEditQueryValueByCheckState")]
		public event QueryValueByCheckStateEventHandler QueryValueByCheckState {
			add { Properties.QueryValueByCheckState += value; }
			remove { Properties.QueryValueByCheckState -= value; }
		}
		[DXCategory("Events"), DevExpressXtraEditorsLocalizedDescription("CheckEditCheckedChanged")]
		public event EventHandler CheckedChanged {
			add { Properties.CheckedChanged += value; }
			remove { Properties.CheckedChanged -= value; }
		}
		[DXCategory("Events"), DevExpressXtraEditorsLocalizedDescription("CheckEditCheckStateChanged")]
		public event EventHandler CheckStateChanged {
			add { Properties.CheckStateChanged += value; }
			remove { Properties.CheckStateChanged -= value; }
		}
		protected override bool SizeableIsCaptionVisible { get { return false; }  }
		[
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)
		]
		new public event ConvertEditValueEventHandler FormatEditValue {
			// These are hidden from the designer and code completion but still forward to the base
			// events.
			add { base.FormatEditValue += value; }
			remove {base.FormatEditValue  -=value; }
		}
		[
		Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)
		]
		new public event ConvertEditValueEventHandler ParseEditValue {
			add { base.ParseEditValue += value; }
			remove {base.ParseEditValue  -=value; }
		}
	}
}
