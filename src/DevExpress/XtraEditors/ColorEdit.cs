using DevExpress.Accessibility;
using System.Windows.Forms;

using System;
using System.ComponentModel;
using System.Drawing;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Controls;
using DevExpress.Utils.KeyboardHandler;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Popup;
using DevExpress.Data;

namespace DevExpress.XtraEditors
{
    // <summary>
    // Represents a string editor with the drop-down window used to choose colors.
    // </summary>

    [
    ToolboxTabName("DX.12.1: Common Controls"),
    Description("Displays colors in the drop-down window."),
    DefaultProperty("Color"), DevExpress.Utils.Design.DefaultBindingPropertyEx("Color")
    ]
    public class ColorEdit : PopupBaseEdit
    {
        public ColorEdit()
        {
            // Both current and old values start as Color.Empty rather than null, so an untouched
            // editor holds a Color.
            this.fEditValue = this.fOldEditValue = Color.Empty;
        }

        // <summary>
        // When overridden in a descendant class, returns the editor's unique name.
        // Use this name to register the editor within the code.
        // </summary>

        [Browsable(false)]
        public override string EditorTypeName { get { return "ColorEdit"; } }

        [
        DXCategory(CategoryName.Properties),
        DevExpressXtraEditorsLocalizedDescription("ColorEditProperties"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public DevExpress.XtraEditors.Repository.RepositoryItemColorEdit Properties
        {
            get { return base.Properties as DevExpress.XtraEditors.Repository.RepositoryItemColorEdit; }
        }

        [
        Bindable(false), Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        private bool ShouldSerializeEditValue()
        {
            // Serialized whenever the value is not a Color at all, or is a Color other than Empty;
            // only an Empty Color is treated as the default.
            return !(EditValue is Color) || Color != Color.Empty;
        }

        [Browsable(false)]
        public override object EditValue
        {
            get { return base.EditValue; }
            // Every assignment is normalized through the repository item before reaching the base,
            // so EditValue holds the converted form.
            set { base.EditValue = Properties.ConvertToEditValue(value); }
        }

        [
        DXCategory(CategoryName.Appearance),
        DevExpressXtraEditorsLocalizedDescription("ColorEditColor"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Bindable(false)
        ]
        public Color Color
        {
            get { return Properties.ConvertToColor(EditValue); }
            set { EditValue = value; }
        }

        protected override DevExpress.XtraEditors.Popup.PopupBaseForm CreatePopupForm()
        {
            return new DevExpress.XtraEditors.Popup.PopupColorEditForm(this);
        }
        protected override object ExtractParsedValue(ConvertEditValueEventArgs e)
        {
            return Properties.ConvertToColor(e.Value);
        }

        /// <summary>
        /// Tab navigation out of the open color popup is disabled for this editor.
        /// </summary>
        protected internal override bool AllowPopupTabOut { get { return false; } }

        protected override bool CanShowPopup
        {
            get
            {
                // With custom, web and system tabs all hidden the popup would have no content, so
                // it is never opened.
                if (IsAllTabsHidden) return false;
                return base.CanShowPopup;
            }
        }
        protected virtual bool IsAllTabsHidden
        {
            get { return !Properties.ShowCustomColors && !Properties.ShowWebColors && !Properties.ShowSystemColors; }
        }

        // <summary>
        // Occurs when the color is changed.
        // </summary>
        [DXCategory(CategoryName.Events), DevExpressXtraEditorsLocalizedDescription("ColorEditColorChanged")]
        public event EventHandler ColorChanged
        {
            add { Properties.ColorChanged += value; }
            remove { Properties.ColorChanged -= value; }
        }
        protected override void OnMouseWheel(MouseEventArgs e)  
        {
            // The wrapper carries a Handled flag; Sync in the finally block copies its state back
            // to e even if an exception occurs.
            DXMouseEventArgs ee = DXMouseEventArgs.GetMouseArgs(e);
            try {
                base.OnMouseWheel(ee);
                // A handler or the base class that marks the event handled stops further scrolling
                // here.
                if(ee.Handled || Properties.ReadOnly || !Properties.AllowMouseWheel) return;
                // The system scroll-lines setting applies only while the popup is open; otherwise
                // or when it is zero or negative, one step is used. Example: setting 3, wheel up
                // (Delta 120) scrolls the list by -3.
                int lines = SystemInformation.MouseWheelScrollLines > 0 && IsPopupOpen ? SystemInformation.MouseWheelScrollLines : 1;
                // A positive delta means the wheel rolled away from the user, which moves toward
                // lower indices.
                if(e.Delta > 0) lines *= -1;
                var popup = PopupForm as PopupColorEditForm;
                if(IsPopupOpen && popup != null && popup.SelectedPageControl != null) {
                    ee.Handled = true;
                    var list = popup.SelectedPageControl as ColorListBox;
                    if(list != null) list.TopIndex = list.TopIndex + lines;
                    else {
                        var cells = popup.SelectedPageControl as ColorCellsControl;
                        // Cells move by one cell per notch regardless of the scroll-lines setting,
                        // since only the sign of lines is used.
                        if(cells != null) cells.SelectedCellIndex = cells.SelectedCellIndex + Math.Sign(lines);
                    }
                }
            } finally {
                ee.Sync();
            }
        }
    }

    // <summary>
    // Represents a base class for editors destined to edit colors with predefined palettes.
    // </summary>
    [ToolboxItem(false)]
    public class ColorPickEditBase : ColorEdit
    {
        public ColorPickEditBase()
            : base()
        {
        }

        // <summary>
        // Returns the unique editor name.
        // </summary>
        [Browsable(false)]
        public override string EditorTypeName { get { return "ColorPickEdit"; } }

        [
        DXCategory(CategoryName.Events)
        ]
        public event EventHandler<ColorPickEditTooltipShowingEventArgs> TooltipShowing
        {
            add { Properties.TooltipShowing += value; }
            remove { Properties.TooltipShowing -= value; }
        }

        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DXCategory(CategoryName.Properties)
        ]
        public new DevExpress.XtraEditors.Repository.RepositoryItemColorPickEdit Properties
        {
            get { return base.Properties as DevExpress.XtraEditors.Repository.RepositoryItemColorPickEdit; }
        }
    }

    // <summary>
    // Represents color menu custom draw event arguments.
    // </summary>
    public class ColorPickEditTooltipShowingEventArgs : EventArgs
    {
        public ColorPickEditTooltipShowingEventArgs(Color color, string titleText, string contentText, ColorTooltipFormat format)
        {
            Color = color;
            TitleText = titleText;
            ContentText = contentText;
            Format = format;
        }
        /// <summary>
        /// Title and content are settable so TooltipShowing handlers can replace the text; color
        /// and format are read-only.
        /// </summary>
        public string TitleText { get; set; }
        public string ContentText { get; set; }
        public Color Color { get; private set; }
        public ColorTooltipFormat Format { get; private set; }
    }

    // <summary>
    // An expandable class that allows you to save or restore the parameters of the ColorDialog component used in the Color Picker popup.
    // </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColorDialogOptions
    {
        public ColorDialogOptions()
        {
            ShowTabs = ShowTabs.All;
            ShowArrows = ShowArrows.Default;
            // These three defaults must match their DefaultValue(true) attributes; ShouldSerialize
            // returning true means they are written out anyway.
            ShowMakeWebSafeButton = ShowPreview = AllowTransparency = true;
        }

        // <summary>
        // Gets or sets the set of tabs displayed on the editor's popup window.
        // </summary>
        // <value>The set of tabs displayed on the editor's popup window.</value>
        [DefaultValue(DevExpress.XtraEditors.ShowTabs.All)]
        [DXCategory(CategoryName.Appearance)]
        [DevExpressXtraEditorsLocalizedDescription("ColorDialogOptionsShowTabs")]
        public virtual ShowTabs ShowTabs { get; set; }
        protected virtual bool ShouldSerializeShowTabs() { return true; }
        protected virtual void ResetShowTabs() { ShowTabs = ShowTabs.All; }

        // <summary>
        // Gets or sets whether the editor's color selection dialog contains the Convert to Web-safe Color button.
        // </summary>
        // <value>true, if the editor's color color selection window contains the Convert to Web-safe Color button; false if the button is not displayed.</value>
        [DXCategory(CategoryName.Appearance)]
        [DevExpressXtraEditorsLocalizedDescription("ColorDialogOptionsShowMakeWebSafeButton")]
        [DefaultValue(true)]
        public virtual bool ShowMakeWebSafeButton { get; set; }
        protected virtual bool ShouldSerializeShowMakeWebSafeButton() { return true; }
        protected virtual void ResetShowMakeWebSafeButton() { ShowMakeWebSafeButton = true; }

        // <summary>
        // Gets or sets whether the editor's popup color dialog contains panels in which old and chosen colors are displayed for comparison.
        // </summary>
        // <value>true, to display panels in which old and chosen colors are displayed for comparison; otherwise, false.</value>
        [DefaultValue(true)]
        [DevExpressXtraEditorsLocalizedDescription("ColorDialogOptionsShowPreview")]
        [DXCategory(CategoryName.Appearance)]
        public virtual bool ShowPreview { get; set; }
        protected virtual bool ShouldSerializeShowPreview() { return true; }
        protected virtual void ResetShowPreview() { ShowPreview = true; }

        // <summary>
        // Gets or sets if the user is allowed to select a transparent color.
        // </summary>
        // <value>true, if the user is allowed to select a transparent color; otherwise, false.</value>
        [DefaultValue(true)]
        [DevExpressXtraEditorsLocalizedDescription("ColorDialogOptionsAllowTransparency")]
        [DXCategory(CategoryName.Appearance)]
        public virtual bool AllowTransparency { get; set; }
        protected virtual bool ShouldSerializeAllowTransparency() { return true; }
        protected virtual void ResetAllowTransparency() { AllowTransparency = true; }

        // <summary>
        // Gets or sets a value indicating whether the popup color dialog displays arrows that scroll additional color tabs into view.
        // </summary>
        // <value>One of the ShowArrows enumerator values.</value>
        [DXCategory(CategoryName.Appearance)]
        [DefaultValue(DevExpress.XtraEditors.ShowArrows.Default)]
        [DevExpressXtraEditorsLocalizedDescription("ColorDialogOptionsShowArrows")]
        public virtual ShowArrows ShowArrows { get; set; }
        protected virtual bool ShouldSerializeShowArrows() { return true; }
        protected virtual void ResetShowArrows() { ShowArrows = ShowArrows.Default; }

        // <summary>
        // Gets or sets the form's icon.
        // </summary>
        [DXCategory(CategoryName.Appearance)]
        [DefaultValue(null)]
        [DevExpressXtraEditorsLocalizedDescription("ColorDialogOptionsFormIcon")]
        public virtual Icon FormIcon { get; set; }

        // <summary>
        // Assigns the properties of another object to this instance
        // </summary>
        // <param name="options">An object containing properties to be copied</param>
        public virtual void Assign(ColorDialogOptions options)
        {
            ShowTabs = options.ShowTabs;
            ShowMakeWebSafeButton = options.ShowMakeWebSafeButton;
            ShowPreview = options.ShowPreview;
            AllowTransparency = options.AllowTransparency;
            ShowArrows = options.ShowArrows;
            // The icon is cloned so each options instance owns its own Icon; a null source icon
            // clears this one.
            FormIcon = options.FormIcon != null ? options.FormIcon.Clone() as Icon : null;
        }
    }
}
