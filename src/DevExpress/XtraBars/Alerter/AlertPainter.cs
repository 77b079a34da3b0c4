/*
 * Paints an alert form from its view info and shapes the window outline. Draw layers the skin's
 * window background over the client area, then the caption-top element, the image, and finally the
 * caption and text. Text goes through the HTML string painter when the owner allows HTML, and
 * through appearance objects otherwise. UpdateRegion clips the form to rounded corners taken from
 * the skin's corner-radius property.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;

namespace DevExpress.XtraBars.Alerter
{
    public class AlertPainter
    {
        /// <summary>
        /// Form being painted; all info, view info and region changes go through it.
        /// </summary>
        private AlertFormCore owner;

        public AlertPainter(AlertFormCore form)
        {
            owner = form;
        }

        private AlertInfo Info
        {
            get { return owner.Info; }
        }

        private AlertViewInfo ViewInfo
        {
            get { return owner.ViewInfo; }
        }

        private Image Image
        {
            get { return owner.Info.Image; }
        }

        public void Draw(PaintEventArgs e)
        {
            // Layers are painted back to front, so the background must come first or it would
            // cover the caption, image and text.
            Skin skin = BarSkins.GetSkin(ViewInfo.CurrentSkinProvider);
            GraphicsCache graphicsCache = new GraphicsCache(e);
            DrawContent(graphicsCache, skin);
            DrawTopElement(graphicsCache, skin);
            // An empty ImageRectangle means no image was laid out, so the image draw is skipped.
            if (ViewInfo.ImageRectangle != Rectangle.Empty)
            {
                e.Graphics.DrawImage(Image, ViewInfo.ImageRectangle);
            }
            DrawText(graphicsCache);
        }

        private void DrawContent(GraphicsCache graphicsCache, Skin skin)
        {
            SkinElement element = skin[BarSkins.SkinAlertWindow];
            SkinElementInfo info = new SkinElementInfo(element, owner.ClientRectangle);
            ObjectPainter.DrawObject(graphicsCache, SkinElementPainter.Default, info);
        }

        private void DrawTopElement(GraphicsCache graphicsCache, Skin skin)
        {
            SkinElement element = skin[BarSkins.SkinAlertCaptionTop];
            SkinElementInfo info = new SkinElementInfo(element, ViewInfo.TopElementRectangle);
            ObjectPainter.DrawObject(graphicsCache, SkinElementPainter.Default, info);
        }

        private void DrawText(GraphicsCache graphicsCache)
        {
            if (owner.AllowHtmlText)
            {
                DrawHtmlText(graphicsCache);
                return;
            }
            DrawAppearanceText(graphicsCache);
        }

        private void DrawHtmlText(GraphicsCache graphicsCache)
        {
            // Text layout is recalculated before every paint, even when Info is null and nothing
            // is drawn.
            ViewInfo.CalculateTextRectangle();
            if (Info == null)
            {
                return;
            }
            // Caption and text are drawn only when non-blank after trimming; HTML drawing uses the
            // prepared CaptionInfo and TextInfo rather than the rectangles.
            if (Info.GetCaption().Trim() != string.Empty)
            {
                StringPainter.Default.DrawString(graphicsCache, ViewInfo.CaptionInfo);
            }
            if (ViewInfo.Text.Trim() != string.Empty)
            {
                StringPainter.Default.DrawString(graphicsCache, ViewInfo.TextInfo);
            }
        }

        private void DrawAppearanceText(GraphicsCache graphicsCache)
        {
            ViewInfo.CalculateTextRectangle();
            if (Info == null)
            {
                return;
            }
            if (Info.GetCaption().Trim() != string.Empty)
            {
                // The plain path draws the raw Caption and Text into the rectangles computed by
                // the view info.
                ViewInfo.appearanceCaption.DrawString(graphicsCache, Info.Caption, ViewInfo.CaptionRectangle);
            }
            if (ViewInfo.Text.Trim() != string.Empty)
            {
                ViewInfo.TextAppearance.DrawString(graphicsCache, ViewInfo.Text, ViewInfo.TextRectangle);
            }
        }

        internal void UpdateRegion()
        {
            SkinElement element = BarSkins.GetSkin(ViewInfo.CurrentSkinProvider)[BarSkins.SkinAlertWindow];
            // A missing window element or a radius of 0 resets the region to null, which leaves
            // the form rectangular.
            if (element == null)
            {
                owner.Region = null;
                return;
            }
            int cornerRadius = element.Properties.GetInteger(BarSkins.SkinAlertWindowCornerRadius);
            if (cornerRadius == 0)
            {
                owner.Region = null;
                return;
            }
            // The region spans the form's current Size from the origin, so it matches only the
            // size at the time of the call.
            owner.Region = DevExpress.Utils.Drawing.Helpers.NativeMethods.CreateRoundRegion(
                new Rectangle(Point.Empty, owner.Size), cornerRadius);
        }
    }
}
