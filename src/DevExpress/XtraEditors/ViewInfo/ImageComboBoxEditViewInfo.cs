/*
 * Keeps the display state of an image combo box editor. When the edit value changes, it finds the
 * matching item and takes its image index and description, or falls back to the null prompt or the
 * null text. The stored image index and the image list, which prefers small images, feed the glyph
 * draw mode and alignment. While the popup is open, the edit value follows the popup's result
 * item.
 */
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
namespace DevExpress.XtraEditors.ViewInfo
{
    public class ImageComboBoxEditViewInfo : ComboBoxViewInfo
    {
        public ImageComboBoxEditViewInfo(RepositoryItem item) : base(item)
        {
        }

        /// <summary>
        /// Copies the cached image index as well, so a copied view info shows the same glyph
        /// without looking the item up again.
        /// </summary>
        protected override void Assign(BaseControlViewInfo info)
        {
            base.Assign(info);
            var e = info as ImageComboBoxEditViewInfo;
            if(e == null)
                return;
            this.imageIndex = e.imageIndex;
        }

        public override void Reset()
        {
            // Clears the image index before the base reset runs.
            this.imageIndex = -1;
            base.Reset();
        }
        int imageIndex;
        public override int ImageIndex
        {
            get { return imageIndex; }
        }
        public override object Images
        {
            get
            {
                if(Item.SmallImages != null) return Item.SmallImages;
                return Item.LargeImages;
            }
        }
        public RepositoryItemImageComboBox Item
        {
            get { return base.Item as RepositoryItemImageComboBox; }
        }
        /// <summary>
        /// Draws text alone when there are no images, the glyph alone when it is centred, and text
        /// with the glyph otherwise.
        /// </summary>
        public override DevExpress.Utils.Drawing.TextGlyphDrawModeEnum GlyphDrawMode
        {
            get
            {
                if(Images == null) return TextGlyphDrawModeEnum.Text;
                if(GlyphAlignment == DevExpress.Utils.HorzAlignment.Center)
                    return TextGlyphDrawModeEnum.Glyph;
                return TextGlyphDrawModeEnum.TextGlyph;
            }
        }
        public override void UpdateEditValue()
        {
            // While the popup is open, the value comes from the popup's selected item, or from the
            // editor's own value if the selection is not an image combo item.
            if(OwnerEdit != null && OwnerEdit.IsPopupOpen)
            {
                DevExpress.XtraEditors.Controls.ImageComboBoxItem item =
                    OwnerEdit.PopupForm.ResultValue as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
                if(item != null)
                {
                    EditValue = item.Value;
                }
                else
                    EditValue = OwnerEdit.EditValue;
                return;
            }
            base.UpdateEditValue();
        }
        protected internal override bool IsShowNullValuePrompt()
        {
            if(!base.IsShowNullValuePrompt()) return false;
            // The null prompt is shown only when the value matches no item, even if the base rules
            // would allow it.
            return Item.Items.GetItem(EditValue) == null;
        }
        protected override void OnEditValueChanged()
        {
            // A matching item sets both the glyph index and the text to its description; otherwise
            // the index becomes -1 and the text becomes the null prompt or the null text.
            DevExpress.XtraEditors.Controls.ImageComboBoxItem item = Item.Items.GetItem(EditValue);
            if(item != null)
            {
                imageIndex = item.ImageIndex;
                this.fDisplayText = item.Description;
                return;
            }
            this.imageIndex = -1;
            if(IsShowNullValuePrompt())
            {
                this.fDisplayText = Item.NullValuePrompt;
                return;
            }
            this.fDisplayText = Item.NullText;
        }
        public override DevExpress.Utils.HorzAlignment GlyphAlignment
        {
            get
            {
                DevExpress.Utils.HorzAlignment result = Item.GlyphAlignment;
                // Default is treated as Near.
                if(result == DevExpress.Utils.HorzAlignment.Default)
                    result = DevExpress.Utils.HorzAlignment.Near;
                return result;
            }
        }
    }
}
