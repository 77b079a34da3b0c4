/*
 * Computes the layout of a progress panel for its painter. The animation image sits at a
 * horizontal offset and is centered vertically, and the caption and description are stacked to its
 * right as one block centered in the control's height. Text sizes are measured again on each
 * access with a temporary graphics; the description clip is measured against the width left after
 * the text offset. Drawing bounds are clipped to the client rectangle. The preferred size keeps
 * the control's width and takes the taller of the image and the text block.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.LookAndFeel;
namespace DevExpress.XtraWaitForm {
    internal class ProgressPanelViewInfoBase : BaseStyleControlViewInfo {
        public ProgressPanelViewInfoBase(DevExpress.XtraEditors.BaseStyleControl control)
            : base(control) {
        }
        /// <summary>
        /// Caption and description sizes use this overload, which passes
        /// StringFormat.GenericDefault and a maxWidth of 0.
        /// </summary>
        protected Size CalcStringSizeCore(string value, Font font) {
            return CalcStringSizeCore(value, font, StringFormat.GenericDefault, 0);
        }
        protected Size CalcStringSizeCore(string value, Font font, StringFormat format, int maxWidth) {
            GraphicsInfo info = new GraphicsInfo();
            info.AddGraphics(null);
            // The finally block releases the graphics added above even when measuring throws.
            try {
                return TextUtils.GetStringSize(info.Graphics, value, font, format, maxWidth);
            }
            finally {
                info.ReleaseGraphics();
            }
        }
        public new ProgressPanel OwnerControl { get { return base.OwnerControl as ProgressPanel; } }
    }
    internal class ProgressPanelViewInfo : ProgressPanelViewInfoBase {
        public ProgressPanelViewInfo(DevExpress.XtraEditors.BaseStyleControl control)
            : base(control) {
        }
        protected override Utils.Drawing.BorderPainter GetBorderPainterCore() {
            // A missing owner or the Default border style yields no border at all.
            if (OwnerControl == null || OwnerControl.BorderStyle == BorderStyles.Default)
                return new Utils.Drawing.EmptyBorderPainter();
            return base.GetBorderPainterCore();
        }
        public Point GetCaptionCorner(Graphics g) {
            // A caption on its own is centered: a height of 40 and a caption height of 16 give y =
            // 20 - 8 = 12.
            if(!ShouldDrawDescription)
                return new Point(TextOffsetX, ControlHeight / 2 - SizeCaption.Height / 2);
            int textHeight = SizeCaption.Height + SizeDescription.Height + OwnerControl.CaptionToDescriptionDistance;
            // Centers caption, gap and description as one block, nudged up by one pixel and never
            // placed above 0. For example, a height of 40 with heights 16 and 14 and a gap of 2
            // gives (40 - 32) / 2 - 1 = 3.
            return new Point(TextOffsetX, Math.Max((ControlHeight - textHeight) / 2 - 1, 0));
        }
        public Point GetDescriptionCorner(Graphics g) {
            if(!ShouldDrawCaption)
                return new Point(TextOffsetX, ControlHeight / 2 - SizeDescription.Height / 2);
            Point captionPt = GetCaptionCorner(g);
            // Places the description below the caption plus the gap; continuing the example, 3 +
            // 16 + 2 = 21.
            return new Point(TextOffsetX, captionPt.Y + SizeCaption.Height + OwnerControl.CaptionToDescriptionDistance);
        }
        public Rectangle GetCaptionBounds(ControlGraphicsInfoArgs info) {
            Rectangle res = new Rectangle(GetCaptionCorner(info.Graphics), SizeCaption);
            return Rectangle.Intersect(ClientRect, res);
        }
        public Rectangle GetDescriptionBounds(ControlGraphicsInfoArgs info) {
            // Unlike the caption, the description rectangle is measured with the appearance's own
            // format against the remaining width.
            return Rectangle.Intersect(ClientRect, CalcDescriptionClipRectangle(info));
        }
        public string Caption { get { return OwnerControl.Caption; } }
        public string Description { get { return OwnerControl.Description; } }
        public bool ShouldDrawCaption { get { return OwnerControl.ShowCaption && OwnerControl.Caption.Length > 0; } }
        public bool ShouldDrawDescription { get { return OwnerControl.ShowDescription && OwnerControl.Description.Length > 0; } }
        public Font CaptionFont { get { return OwnerControl.AppearanceCaption.Font; } }
        public Font DescriptionFont { get { return OwnerControl.AppearanceDescription.Font; } }
        public Brush GetLabelForeBrush(AppearanceObject appearance) {
            // An unset ForeColor falls back to the transparent-background manager's color. Both
            // paths return a new brush that the caller must dispose.
            if(appearance.ForeColor.IsEmpty)
                return TextForeground;
            return new SolidBrush(appearance.ForeColor);
        }
        protected Rectangle CalcDescriptionClipRectangle(ControlGraphicsInfoArgs info) {
            Point location = GetDescriptionCorner(info.Graphics);
            return new Rectangle(location, CalcDescriptionClipRectSize(location));
        }
        protected Size CalcDescriptionClipRectSize(Point topLeftPt) {
            Size res = Size.Empty;
            AppearanceObject appearance = OwnerControl.AppearanceDescription;
            using(StringFormat format = (appearance.GetStringFormat().Clone() as StringFormat)) {
                // This is the width left to the right of the text start, clamped to 0 when the
                // text offset exceeds the control width.
                res = CalcStringSizeCore(Description, this.DescriptionFont, format, Math.Max(OwnerControl.Width - topLeftPt.X, 0));
            }
            return res;
        }
        /// <summary>
        /// These sizes are not cached, so every read measures the text again.
        /// </summary>
        Size SizeCaption { get { return CalcStringSizeCore(Caption, this.CaptionFont); } }
        Size SizeDescription { get { return CalcStringSizeCore(Description, this.DescriptionFont); } }
        public Size PrefferedSize {
            get {
                return new Size(
                    OwnerControl.Width,
                    PrefferedHeight);
            }
        }
        int PrefferedHeight {
            get {
                int captionHeight = SizeCaption.Height + SizeDescription.Height + OwnerControl.CaptionToDescriptionDistance;
                // An image 32 high and a text block 32 high give 32.
                return Math.Max(ImageHeight, captionHeight);
            }
        }
        Brush TextForeground {
            get {
                ITransparentBackgroundManager im = ITransparentBackgroundManagerImplementer;
                return new SolidBrush(im.GetForeColor(OwnerControl));
            }
        }
        ITransparentBackgroundManager ITransparentBackgroundManagerImplementer {
            get {
                // The hosting form takes precedence over the control itself.
                return (OwnerControl.FindForm() as ITransparentBackgroundManager) ?? (OwnerControl as ITransparentBackgroundManager);
            }
        }
        int TextOffsetX {
            // An image width of 32 with offsets of 10 and 8 puts the text at x = 50.
            get { return ImageWidth + OwnerControl.ImageHorzOffset + OwnerControl.TextHorzOffset; }
        }
        public Rectangle ImageBounds {
            get {
                // A height of 40 and an image height of 32 give y = 20 - 16 = 4.
                return new Rectangle(OwnerControl.ImageHorzOffset, ControlHeight / 2 - ImageHeight / 2, ImageWidth, ImageHeight);
            }
        }
        int ImageWidth {
            // On first use, reading the image through the animation helper resolves it from the
            // skin or the default.
            get { return OwnerControl.AnimationHelper.Image.Size.Width; }
        }
        int ImageHeight {
            get { return OwnerControl.AnimationHelper.Image.Size.Height; }
        }
        int ControlHeight {
            get { return OwnerControl.Height; }
        }
    }
}
