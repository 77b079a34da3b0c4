/*
 * Lays out an alert form whose height follows its content instead of a fixed size. Calculate runs
 * the layout steps in order and then writes RealFormHeight back to the owning form. Text is
 * measured at the caption's width and placed under the caption. Buttons go under the lower of the
 * image and the text, so each step reads rectangles set by the steps before it.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Text;

namespace DevExpress.XtraBars.Alerter
{
    public class AlertAutoHeightViewInfo : AlertViewInfo
    {
        public AlertAutoHeightViewInfo(AlertFormCore form) : base(form)
        {
        }

        /// <summary>
        /// Order matters: text placement reads CaptionRectangle, buttons read ImageRectangle and
        /// TextRectangle, and the height patch needs all of them.
        /// </summary>
        public override void Calculate()
        {
            CalculateSkinElementsInfo();
            CalculateTopElementRectangle();
            CalculateImageRectangle();
            CalculateCaptionRectangle();
            CalculateTextRectangle();
            CalculateButtons();
            PatchFormHeight();
        }

        public override int RealFormHeight
        {
            get
            {
                Rectangle caption = CaptionRectangle;
                // Example: caption 20 plus text 40 gives 60 against an image of 48, so 60 is kept;
                // adding a top position of 10, a 24-high button bar and 2 × offset 5 gives 104.
                return Math.Max(caption.Height + TextRectangle.Height, ImageRectangle.Height)
                    + GetTopTextPosition() + GetButtonsBarHeight() + 2 * buttonsOffset.Y;
            }
        }

        protected virtual void PatchFormHeight()
        {
            // While the owner locks location updates, the height is left unchanged.
            if (!Owner.LockLocationUpdate)
            {
                Owner.Height = RealFormHeight;
            }
        }

        private int GetButtonsBarHeight()
        {
            // Only the first custom button's height counts; with no such button the bar adds 0.
            AlertButton button = Owner.Buttons.GetFirstCustomButton(0);
            if (button != null)
            {
                return button.Bounds.Height;
            }
            return 0;
        }

        protected override Rectangle CalcTextRectangle(int x, int y, int width, int height)
        {
            // While linking, a non-zero measured height keeps the existing TextRectangle instead
            // of the new position.
            if (Owner.Linking && height != 0)
            {
                return TextRectangle;
            }
            return new Rectangle(x, y, width, height);
        }

        protected override Rectangle CalcHtmlTextSize(Graphics g)
        {
            if (Info.Text.Trim() != string.Empty)
            {
                Rectangle caption = CaptionRectangle;
                StringCalculateArgs args = new StringCalculateArgs(g, appearanceText, Text,
                    new Rectangle(0, 0, caption.Width, 0), (XPaint)null);
                args.AllowBaselineAlignment = false;
                TextInfo = StringPainter.Default.Calculate(args);

                Rectangle textBounds = TextInfo.Bounds;
                Rectangle textRect = CalcTextRectangle(CaptionRectangle.Left, CaptionRectangle.Bottom,
                    CaptionRectangle.Width, textBounds.Height);
                TextInfo.SetLocation(textRect.X, textRect.Y);
                return textRect;
            }
            return Rectangle.Empty;
        }

        protected override Rectangle GetButtonElementRectangle(Size size, int indent)
        {
            if (size == Size.Empty)
            {
                return Rectangle.Empty;
            }
            // Buttons start below whichever of the image and the text reaches lower.
            int top = Math.Max(ImageRectangle.Bottom, TextRectangle.Bottom);
            return new Rectangle(Owner.ClientRectangle.X + buttonsOffset.X + indent,
                top + buttonsOffset.Y, size.Width, size.Height);
        }
    }
}
