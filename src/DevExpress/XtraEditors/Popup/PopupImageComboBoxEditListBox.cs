/*
 * Builds the popup list of an image combo box editor, where each row shows an item's image beside
 * its text. The list box gives sizing data: the image list, which prefers large images, the item
 * width and height, and the glyph side. The view info creates the item painter, and
 * PopupImageListBoxPainter lays out the image and text rectangles for each row. The text is drawn
 * first through the item painter, and the image is drawn on top of it when the item's index exists
 * in the list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Paint;
namespace DevExpress.XtraEditors.Popup
{
    [ToolboxItem(false)]
    public class PopupImageComboBoxEditListBox : PopupListBox
    {
        public PopupImageComboBoxEditListBox(PopupListBoxForm ownerForm) : base(ownerForm)
        {
            // Makes sure rows are at least tall enough for the image list, as CalcItemMinHeight in
            // the view info works out.
            ItemHeight = Math.Max(ViewInfo.CalcItemMinHeight(), ItemHeight);
        }
        [Browsable(false)]
        public new ImageComboBoxEdit OwnerEdit { get { return base.OwnerEdit as ImageComboBoxEdit; } }
        [DXCategory(CategoryName.Properties)]
        public new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox Properties { get { return base.Properties as DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox; } }
        [DXCategory(CategoryName.Appearance)]
        public virtual object Images
        {
            get
            {
                // Large images are preferred here, the reverse of the editor's own view info,
                // which prefers small images.
                if(Properties.LargeImages != null) return Properties.LargeImages;
                return Properties.SmallImages;
            }
        }
        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            return new PopupImageComboBoxEditListBoxViewInfo(this);
        }
        /// <summary>
        /// Gap in pixels between the glyph and the text, used both when measuring width and when
        /// laying out rows.
        /// </summary>
        internal static int TextGlyphIndent = 4;
        /// <summary>
        /// Adds the image list width and the indent to the text width. For example, text 80 wide
        /// with 16-pixel images gives 80 + 16 + 4 = 100.
        /// </summary>
        public override int CalcItemWidth(GraphicsInfo gInfo, object item)
        {
            int itemWidth = base.CalcItemWidth(gInfo, item);
            itemWidth += ImageCollection.GetImageListSize(Images).Width;
            return itemWidth + TextGlyphIndent;
        }
        protected override DevExpress.XtraEditors.Drawing.BaseControlPainter CreatePainter()
        {
            return new PopupImageListBoxPainter();
        }
        [DXCategory(CategoryName.Behavior)]
        public virtual HorzAlignment GlyphAlignment
        {
            get
            {
                // Only Far is kept as is; every other setting, including Center and Default, puts
                // the glyph on the Near side.
                if(Properties.GlyphAlignment == HorzAlignment.Far)
                    return HorzAlignment.Far;
                return HorzAlignment.Near;
            }
        }
    }
    public class PopupImageListBoxItemPainter : ComboBoxItemPainter
    {
        /// <summary>
        /// Uses the text rectangle already laid out by the list painter, which has already left out
        /// the glyph area.
        /// </summary>
        protected override Rectangle CalcItemTextRectangle(ListBoxItemObjectInfoArgs e)
        {
            return e.TextRect;
        }
    }
    public class PopupImageListBoxSkinItemPainter : ComboBoxSkinItemPainter
    {
        protected override Rectangle CalcItemTextRectangle(ListBoxItemObjectInfoArgs e)
        {
            // The skinned painter takes a further 2 pixels off each side of the given text
            // rectangle.
            return Rectangle.Inflate(e.TextRect, -2, 0);
        }
    }
    public class PopupImageListBoxPainter : BaseListBoxPainter
    {
        /// <summary>
        /// Draws the text part through the view info's one shared item args object. Its Cache and
        /// PaintAppearance are cleared in finally so that the object does not keep a per-paint
        /// cache between items.
        /// </summary>
        protected void DrawItemCore(ControlGraphicsInfoArgs info, BaseListBoxViewInfo.ItemInfo itemInfo,
            ListBoxDrawItemEventArgs e, Rectangle textRect)
        {
            PopupImageComboBoxEditListBoxViewInfo viewInfo = info.ViewInfo as PopupImageComboBoxEditListBoxViewInfo;
            viewInfo.ListBoxItemInfoArgs.Cache = info.Cache;
            viewInfo.ListBoxItemInfoArgs.AssignFromItemInfo(itemInfo);
            viewInfo.ListBoxItemInfoArgs.TextRect = textRect;
            try
            {
            viewInfo.ListBoxItemPainter.DrawObject(viewInfo.ListBoxItemInfoArgs);
            }
            finally
            {
                viewInfo.ListBoxItemInfoArgs.Cache = null;
                viewInfo.ListBoxItemInfoArgs.PaintAppearance = null;
            }
        }
        /// <summary>
        /// Lays out a row. For example, bounds 0,0,200x20 inset to 2,1,196x18, and a 16x16 image
        /// gives ri.Y = 1 + (18 - 16) / 2 = 2. With Near, the image sits at X=2 and the text at
        /// X=22, 176 wide. With Far, the image sits at X=198 - 16 = 182 and the text stays at X=2,
        /// also 176 wide.
        /// </summary>
        protected override void DrawItemCore(ControlGraphicsInfoArgs info, BaseListBoxViewInfo.ItemInfo itemInfo, ListBoxDrawItemEventArgs e)
        {
            PopupImageComboBoxEditListBoxViewInfo ownerViewInfo = info.ViewInfo as PopupImageComboBoxEditListBoxViewInfo;
            DevExpress.XtraEditors.Controls.ImageComboBoxItem item = e.Item as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
            Rectangle r = Rectangle.Inflate(e.Bounds, -2, -1), ri = Rectangle.Empty;
            Size imageListSize = ImageCollection.GetImageListSize(ownerViewInfo.OwnerControl.Images);
            if(!imageListSize.IsEmpty)
            {
                ri.Size = ImageCollection.GetImageListSize(ownerViewInfo.OwnerControl.Images);
                ri.Y = r.Y + (r.Height - ri.Size.Height) / 2;
                ri.X = r.X;
                if(ownerViewInfo.OwnerControl.GlyphAlignment == HorzAlignment.Near)
                {
                    r.X += (ri.Size.Width + PopupImageComboBoxEditListBox.TextGlyphIndent);
                }
                else
                {
                    ri.X = r.Right - ri.Size.Width;
                }
                r.Width -= (ri.Size.Width + PopupImageComboBoxEditListBox.TextGlyphIndent);
            }
            DrawItemCore(info, itemInfo, e, r);
            // ri stays empty when the image list has no size, so the image is drawn only when
            // there is a slot, the item is an image combo item and its index exists in the list.
            if(item != null && !ri.IsEmpty && ImageCollection.IsImageListImageExists(ownerViewInfo.OwnerControl.Images, item.ImageIndex))
            {
                // Wraps the event's Graphics in a new cache so the image can be drawn through
                // XPaint after the text.
                GraphicsInfoArgs xInfo = new GraphicsInfoArgs(new GraphicsCache(e.Graphics), Rectangle.Empty);
                XPaint.Graphics.DrawImage(xInfo, ownerViewInfo.OwnerControl.Images, item.ImageIndex, ri, true);
            }
        }
    }
    public class PopupImageComboBoxEditListBoxViewInfo : PopupListBoxViewInfo
    {
        public PopupImageComboBoxEditListBoxViewInfo(PopupImageComboBoxEditListBox owner) : base(owner) { }
        protected internal PopupImageComboBoxEditListBox OwnerControl { get { return base.OwnerControl as PopupImageComboBoxEditListBox; } }
        /// <summary>
        /// The minimum row height is the image height plus 2, for example 18 for 16-pixel images,
        /// unless the base minimum is larger.
        /// </summary>
        protected internal override int CalcItemMinHeight()
        {
            int itemMinHeight = base.CalcItemMinHeight();
            if(OwnerControl.Images != null)
                itemMinHeight = Math.Max(ImageCollection.GetImageListSize(OwnerControl.Images).Height + 2, itemMinHeight);
            return itemMinHeight;
        }
        /// <summary>
        /// The skinned item painter is used when skinned highlighting is enabled, and the plain one
        /// otherwise.
        /// </summary>
        protected override DevExpress.XtraEditors.Drawing.BaseListBoxItemPainter CreateItemPainter()
        {
            if(IsSkinnedHighlightingEnabled)
                return new PopupImageListBoxSkinItemPainter();
            return new PopupImageListBoxItemPainter();
        }
    }
}
