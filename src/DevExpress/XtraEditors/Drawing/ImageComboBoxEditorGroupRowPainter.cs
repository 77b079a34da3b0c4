/*
 * Paints a group row for an image combo box editor by splitting the row text around the ImageText
 * marker and drawing the matching item's image in its place. ParseText decides whether there is an
 * image slot. CalcObjectMinBounds then grows the row to fit the image list, and DrawObject lays
 * out the start text, the image and the end text from left to right. GetItem and GetImages find
 * the item by edit value and choose the image list, preferring small images over large ones.
 */
using DevExpress.XtraEditors.Repository;
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
namespace DevExpress.XtraEditors.Drawing {
    public class ImageComboBoxEditorGroupRowPainter : BaseEditorGroupRowPainter {
        /// <summary>
        /// Looks up the item whose Value matches the row's edit value; the result can be null when
        /// no item matches.
        /// </summary>
        protected virtual DevExpress.XtraEditors.Controls.ImageComboBoxItem GetItem(EditorGroupRowArgs e) {
            RepositoryItemImageComboBox repositoryItemImageComboBox = e.Properties as RepositoryItemImageComboBox;
            return repositoryItemImageComboBox.Items.GetItem(e.EditValue);
        }
        /// <summary>
        /// Returns null when the properties are not an image combo box. Otherwise small images win,
        /// and large images are only the fallback.
        /// </summary>
        public virtual object GetImages(ObjectInfoArgs e) {
            RepositoryItemImageComboBox repositoryItemImageComboBox = ((EditorGroupRowArgs)e).Properties as RepositoryItemImageComboBox;
            if (repositoryItemImageComboBox == null) return null;
            if (repositoryItemImageComboBox.SmallImages == null) return repositoryItemImageComboBox.LargeImages;
            return repositoryItemImageComboBox.SmallImages;
        }
        /// <summary>
        /// Gives the size of the whole image list rather than of the one image, and an empty size
        /// when there is no item or its index is not in the list.
        /// </summary>
        protected Size GetImageSize(EditorGroupRowArgs e, DevExpress.XtraEditors.Controls.ImageComboBoxItem item) {
            if(item == null) {
                return Size.Empty;
            }
            if(!ImageCollection.IsImageListImageExists(GetImages(e), item.ImageIndex)) {
                return Size.Empty;
            }
            return ImageCollection.GetImageListSize(GetImages(e));
        }
        public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
            Rectangle r = base.CalcObjectMinBounds(e);
            string start, end;
            ParseText((EditorGroupRowArgs)e, out start, out end);
            // Height only grows when the text contains the marker. For example, a 16-pixel list
            // gives 18, and the extra 2 pixels are added only for a non-zero height.
            if(end.Length == 0) return r;
            Size imgSize = ImageCollection.GetImageListSize(GetImages(e));
            int imgHeight = imgSize.Height;
            if(imgHeight != 0) imgHeight += 2;
            r.Height = Math.Max(r.Height, imgHeight);
            return r;
        }
        private const int ImageIndent = 4;
        /// <summary>
        /// For example, with bounds at X=0, start text 50 wide and a 16x16 image, the image goes at
        /// X=54 and the end text starts at X=74 and runs to the right edge.
        /// </summary>
        public override void DrawObject(ObjectInfoArgs e) {
            EditorGroupRowArgs ee = (EditorGroupRowArgs)e;
            DevExpress.XtraEditors.Controls.ImageComboBoxItem item = GetItem(ee);
            Size imgSize = GetImageSize(ee, item);
            string start, end;
            ParseText(ee, out start, out end);
            // With no marker, or no image to show, the whole text is drawn plainly by the base
            // painter.
            if(end.Length == 0 || imgSize.IsEmpty) {
                base.DrawObject(e); return;
            }
            Size textSize = CalcTextSize(e, start, 0);
            Rectangle rStart = e.Bounds, rImage = e.Bounds;
            rStart.Width = textSize.Width;
            ee.Appearance.DrawString(e.Cache, start, rStart, ee.Cache.GetSolidBrush(ee.ForeColor));
            rImage.Size = imgSize;
            rImage.X = rStart.Right + ImageIndent;
            rImage.Y += (e.Bounds.Height - imgSize.Height) / 2;
            rStart.X = rImage.Right + ImageIndent;
            // When the image does not fit inside the bounds it is skipped. The end text is then
            // pulled back to rImage.X minus the indent, which is rStart's original right edge, so
            // no gap is left.
            if(BaseEditPainter.CheckRectangle(ee.Bounds, rImage))
                e.Cache.Paint.DrawImage(e, GetImages(e), item.ImageIndex, rImage, true);
            else
                rStart.X = rImage.X - ImageIndent;            
            rStart.Width = ee.Bounds.Right - rStart.X;
            ee.Appearance.DrawString(e.Cache, end, rStart, ee.Cache.GetSolidBrush(ee.ForeColor));
        }
        /// <summary>
        /// Without the marker, start holds the full text and end is empty.
        /// </summary>
        protected virtual void ParseText(EditorGroupRowArgs e, out string start, out string end) {
            end = string.Empty;
            start = e.Text;
            int index = e.Text.IndexOf(ImageText);
            if(index == -1) { return; }
            start = e.Text.Substring(0, index);
            end = e.Text.Substring(index + ImageText.Length);
            // A marker at the very end would leave end empty, and callers read an empty end as "no
            // marker". A single space keeps the image slot active.
            if(end.Length == 0) end = " ";
        }
    }
}
