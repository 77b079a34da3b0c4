/*
 * Acts as the settings object for a standalone Vista-style calendar control, reusing the date-edit
 * settings it inherits while keeping a back-reference to the control that uses it. Notifications
 * that the base raises, such as property changes and Vista edit-time changes, are forwarded to
 * that control once SetOwnerControl has stored it. Toggling ShowClear or ShowToday also asks the
 * control to recompute its best size. Many inherited text-box and popup settings stay functional
 * but are hidden from designers, the property grid and code completion.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors {
	public class RepositoryItemVistaCalendarControl : RepositoryItemDateEdit {
		/// <summary>
		/// Null until SetOwnerControl is called, and every forwarding method checks for null, so
		/// the item can change settings safely before any control is attached.
		/// </summary>
		VistaCalendarControl ownerControl;
		protected VistaCalendarControl OwnerControl { get { return ownerControl; } }
		/// <summary>
		/// Overwrites any earlier owner, and null is accepted; later notifications go only to
		/// whichever control is stored at that moment.
		/// </summary>
		protected internal void SetOwnerControl(VistaCalendarControl ownerControl) {
			this.ownerControl = ownerControl;
		}
		/// <summary>
		/// Base handling runs first, so the owner reacts after the item's own change processing has
		/// finished.
		/// </summary>
		protected override void OnPropertiesChanged() {
			base.OnPropertiesChanged();
			if(OwnerControl != null) OwnerControl.OnPropertiesChanged();
		}
		/// <summary>
		/// Returns true regardless of any setting, so every inherited check that calls this method
		/// treats this item as being in Vista display mode.
		/// </summary>
		protected internal override bool IsVistaDisplayMode() {
			return true;
		}
		/// <summary>
		/// Same ordering as OnPropertiesChanged: base first, then the owner, and nothing is
		/// forwarded while no owner is set.
		/// </summary>
		protected override void OnVistaEditTimeChanged() {
			base.OnVistaEditTimeChanged();
			if(OwnerControl != null) OwnerControl.OnVistaEditTimeChanged();
		}
		/// <summary>
		/// Together these attributes keep the property out of the property grid, out of code
		/// completion and out of designer-generated code; the accessors only delegate to base, so
		/// runtime behaviour is unchanged and code can still set it.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override int ActionButtonIndex {
			get { return base.ActionButtonIndex; }
			set { base.ActionButtonIndex = value; }
		}
		/// <summary>
		/// Only a getter is overridden here, solely so that the hiding attributes can be attached.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override EditorButtonCollection Buttons {
			get { return base.Buttons; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override BorderStyles ButtonsStyle {
			get { return base.ButtonsStyle; }
			set { base.ButtonsStyle = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override CharacterCasing CharacterCasing {
			get { return base.CharacterCasing; }
			set { base.CharacterCasing = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override KeyShortcut CloseUpKey {
			get { return base.CloseUpKey; }
			set { base.CloseUpKey = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override FormatInfo DisplayFormat {
			get { return base.DisplayFormat; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override FormatInfo EditFormat {
			get { return base.EditFormat; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override MaskProperties Mask {
			get { return base.Mask; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override bool HideSelection {
			get { return base.HideSelection; }
			set { base.HideSelection = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override bool HighlightHolidays {
			get { return base.HighlightHolidays; }
			set { base.HighlightHolidays = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override EditValueChangedFiringMode EditValueChangedFiringMode {
			get { return base.EditValueChangedFiringMode; }
			set { base.EditValueChangedFiringMode = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override DevExpress.XtraEditors.Repository.ExportMode ExportMode {
			get { return base.ExportMode; }
			set { base.ExportMode = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override char PasswordChar {
			get { return base.PasswordChar; }
			set { base.PasswordChar = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override bool UseSystemPasswordChar {
			get { return base.UseSystemPasswordChar; }
			set { base.UseSystemPasswordChar = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override PopupBorderStyles PopupBorderStyle {
			get { return base.PopupBorderStyle; }
			set { base.PopupBorderStyle = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override ResizeMode PopupResizeMode {
			get { return base.PopupResizeMode; }
			set { base.PopupResizeMode = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override Size PopupFormMinSize {
			get { return base.PopupFormMinSize; }
			set { base.PopupFormMinSize = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override Size PopupFormSize {
			get { return base.PopupFormSize; }
			set { base.PopupFormSize = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override object NullDate {
			get { return base.NullDate; }
			set { base.NullDate = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override string NullText {
			get { return base.NullText; }
			set { base.NullText = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override ShowDropDown ShowDropDown {
			get { return base.ShowDropDown; }
			set { base.ShowDropDown = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override bool ShowPopupShadow {
			get { return base.ShowPopupShadow; }
			set { base.ShowPopupShadow = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override int MaxLength {
			get { return base.MaxLength; }
			set { base.MaxLength = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override TextEditStyles TextEditStyle {
			get { return base.TextEditStyle; }
			set { base.TextEditStyle = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override bool UseParentBackground {
			get { return base.UseParentBackground; }
			set { base.UseParentBackground = value; }
		}
		[EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override WeekNumberRule WeekNumberRule {
			get { return base.WeekNumberRule; }
			set { base.WeekNumberRule = value; }
		}
		/// <summary>
		/// Stays visible, unlike the hidden overrides. Assigning the current value returns early,
		/// so repeated assignments cause no layout work; for example, setting true twice calls
		/// UpdateBestSize only once.
		/// </summary>
		public override bool ShowClear {
			get { return base.ShowClear; }
			set {
				if(ShowClear == value) return;
				// Base is updated before UpdateBestSize, so the owner's size calculation already
				// sees the new value.
				base.ShowClear = value;
				UpdateBestSize();
			}
		}
		/// <summary>
		/// Uses the same early-return pattern as ShowClear: a change from false to true stores the
		/// value and then triggers a single best-size update.
		/// </summary>
		public override bool ShowToday {
			get { return base.ShowToday; }
			set {
				if(ShowToday == value) return;
				base.ShowToday = value;
				UpdateBestSize();
			}
		}
		/// <summary>
		/// Virtual, so a subclass can change how a footer toggle affects layout; without an owner
		/// it does nothing.
		/// </summary>
		protected virtual void UpdateBestSize() {
			if(OwnerControl != null) OwnerControl.UpdateBestSize();
		}
	}
}
