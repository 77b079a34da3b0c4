/*
 * Computes where a color editor draws its color swatch and its text, and which color and text it
 * shows. CalcContentRect lets the base class lay out the text area, then carves a swatch box out
 * of it according to ColorAlignment and narrows the mask box to the remaining text area.
 * OnEditValueChanged turns the edit value into a Color and its display string. Assign, Clear,
 * Offset and Reset keep the extra rectangles and color in step with the base state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class ColorEditViewInfo : PopupBaseEditViewInfo
    {
        /// <summary>
        /// Padding between swatch, border and text, and the fixed swatch width, in pixels.
        /// </summary>
        protected const int ColorIndent = 2;
        protected const int ColorBoxWidth = 22;

        protected Color fColor;
        protected Rectangle fColorBoxRect, fColorTextRect;

        public ColorEditViewInfo(RepositoryItem item) : base(item) { }

        protected override void Assign(BaseControlViewInfo info)
        {
            base.Assign(info);
            ColorEditViewInfo t = info as ColorEditViewInfo;
            if(t == null) return;
            fColor = t.fColor;
            fColorBoxRect = t.fColorBoxRect;
            fColorTextRect = t.fColorTextRect;
        }
        public virtual Color Color { get { return fColor; } }
        public override void Reset()
        {
            fColor = Color.Empty;
            base.Reset();
        }
        protected override void CalcContentRect(System.Drawing.Rectangle bounds)
        {
            base.CalcContentRect(bounds);
            CalcColorBoxRect();
            CalcColorTextRect();
            // Swatch and text rects are computed from the base mask box first, then the mask box
            // is narrowed to the text area, so the order of these three steps matters.
            fMaskBoxRect = ColorTextRect;
        }
        protected override bool IsTextToolTipPoint(Point point)
        {
            if(ContentRect.Contains(point))
                return !MaskBoxRect.IsEmpty;
            return false;
        }
        protected virtual void CalcColorBoxRect()
        {
            if(Item.ColorAlignment == HorzAlignment.Default) return;
            // Example with MaskBoxRect X=10, W=100: inflating by -2 gives X=12, W=96, then width
            // 22; Near keeps X=12, Far gives 110-2-22=86, Center gives 10+(100-22)/2=49.
            fColorBoxRect = Rectangle.Inflate(MaskBoxRect, -ColorIndent, -ColorIndent);
            fColorBoxRect.Width = ColorBoxWidth;
            if(Item.ColorAlignment == HorzAlignment.Far)
                fColorBoxRect.X = MaskBoxRect.Right - ColorIndent - fColorBoxRect.Width;
            if(Item.ColorAlignment == HorzAlignment.Center)
                fColorBoxRect.X = MaskBoxRect.Left + (MaskBoxRect.Width - fColorBoxRect.Width) / 2;
        }
        protected virtual void CalcColorTextRect()
        {
            if(Item.ColorAlignment == HorzAlignment.Default) fColorTextRect = MaskBoxRect;
            // With the Near example above, text starts at 34+4=38 and is 100-22-6=72 wide.
            if(Item.ColorAlignment == HorzAlignment.Near) fColorTextRect = new Rectangle(ColorBoxRect.Right + 2 * ColorIndent, MaskBoxRect.Top, MaskBoxRect.Width - ColorBoxRect.Width - 3 * ColorIndent, MaskBoxRect.Height);
            if(Item.ColorAlignment == HorzAlignment.Far) fColorTextRect = new Rectangle(MaskBoxRect.Left, MaskBoxRect.Top, MaskBoxRect.Width - ColorBoxRect.Width - 3 * ColorIndent, MaskBoxRect.Height);
            // When the swatch leaves no room, for example a 20-pixel mask box giving 20-22-6=-8,
            // the text rect becomes empty, and IsTextToolTipPoint then returns false.
            if(ColorTextRect.Width <= 0)
                fColorTextRect = Rectangle.Empty;
        }
        public override void Clear()
        {
            fColorBoxRect = fColorTextRect = Rectangle.Empty;
            base.Clear();
        }
        public override void Offset(int x, int y)
        {
            base.Offset(x, y);
            // Empty rects are not shifted, so they keep Rectangle.Empty; offsetting one would give
            // a nonzero X, and IsEmpty would then be false.
            if(!ColorBoxRect.IsEmpty)
                fColorBoxRect.Offset(x, y);
            if(!ColorTextRect.IsEmpty)
                fColorTextRect.Offset(x, y);
        }

        public Rectangle ColorBoxRect { get { return fColorBoxRect; } }

        public Rectangle ColorTextRect { get { return fColorTextRect; } }

        public RepositoryItemColorEdit Item { get { return base.Item as RepositoryItemColorEdit; } }

        protected override void OnEditValueChanged()
        {
            RefreshDisplayText = false;
            // The color is stored first because GetDisplayText below receives it through the Color
            // property.
            fColor = Item.ConvertToColor(EditValue);
            fDisplayText = Item.GetDisplayText(Format, Color);
        }
        internal bool IsCenterColorAlignment { get { return Item.ColorAlignment == HorzAlignment.Center; } }
    }
}
