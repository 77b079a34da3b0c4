/*
 * Paints a progress panel by drawing the base content first, then the loading animation inside the
 * image bounds, then the caption and the description. The caption and description are each drawn
 * only when the view info says they should be shown. Layout, text and brushes all come from
 * ProgressPanelViewInfo, so the painter only decides the drawing order and disposes the drawing
 * objects it is handed.
 */
using System.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils;
namespace DevExpress.XtraWaitForm {
    internal class ProgressPanelPainterBase : BaseControlPainter {
        public ProgressPanelPainterBase() {
        }
    }
    internal class ProgressPanelPainter : ProgressPanelPainterBase {
        /// <summary>
        /// Later steps draw over earlier ones, so the text ends up on top of the animation and the
        /// background.
        /// </summary>
        protected override void DrawContent(ControlGraphicsInfoArgs info) {
            base.DrawContent(info);
            DrawAnimation(info);
            DrawCaption(info);
            DrawDescription(info);
        }
        protected virtual void DrawAnimation(ControlGraphicsInfoArgs info) {
            ProgressPanelViewInfo vi = (ProgressPanelViewInfo)info.ViewInfo;
            // On the first draw, the helper's lazy property creates the animator with the panel's
            // current image.
            vi.OwnerControl.AnimationHelper.Animator.DrawAnimatedItem(info.Cache, vi.ImageBounds);
        }
        protected virtual void DrawCaption(ControlGraphicsInfoArgs info) {
            ProgressPanelViewInfo vi = (ProgressPanelViewInfo)info.ViewInfo;
            // This is skipped when ShowCaption is off or the caption text is empty.
            if(!vi.ShouldDrawCaption) return;
            DrawStringCore(vi.OwnerControl.AppearanceCaption, info, vi.Caption, vi.GetCaptionBounds(info));
        }
        protected virtual void DrawDescription(ControlGraphicsInfoArgs info) {
            ProgressPanelViewInfo vi = (ProgressPanelViewInfo)info.ViewInfo;
            if(!vi.ShouldDrawDescription) return;
            DrawStringCore(vi.OwnerControl.AppearanceDescription, info, vi.Description, vi.GetDescriptionBounds(info));
        }
        void DrawStringCore(AppearanceObject appearance, ControlGraphicsInfoArgs info, string text, Rectangle bounds) {
            // GetLabelForeBrush returns a new brush on both of its paths, so disposing the brush
            // here leaves no shared brush affected.
            ProgressPanelViewInfo vi = (ProgressPanelViewInfo)info.ViewInfo;
            // This works on a copy of the appearance's string format and a new brush, and both are
            // disposed right after drawing.
            using(StringFormat stringFormat = (appearance.GetStringFormat().Clone() as StringFormat))
            using(Brush foreBrush = vi.GetLabelForeBrush(appearance)) {
                appearance.DrawString(info.Cache, text, bounds, foreBrush, stringFormat);
            }
        }
    }
}
