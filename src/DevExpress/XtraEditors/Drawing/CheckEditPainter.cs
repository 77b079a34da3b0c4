/*
 * Paints a check editor: the base painter draws the standard content, and then DrawCheck draws the
 * glyph and caption through the view info's check painter. For one paint call it lends the
 * graphics cache to the check arguments and may blank the caption, and it restores both
 * afterwards.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
namespace DevExpress.XtraEditors.Drawing {
	public class CheckEditPainter : BaseEditPainter {
		protected override void DrawContent(ControlGraphicsInfoArgs info) {
			base.DrawContent(info);
			DrawCheck(info);
		}
		public override void Draw(ControlGraphicsInfoArgs info) {
			base.Draw(info);
		}
		/// <summary>
		/// The view info must be a CheckEditViewInfo, because the cast result is used without a
		/// null check.
		/// </summary>
		protected virtual void DrawCheck(ControlGraphicsInfoArgs info) {
			CheckEditViewInfo viewInfo = info.ViewInfo as CheckEditViewInfo;
			viewInfo.CheckInfo.Cache = info.Cache;
			viewInfo.CheckInfo.IsDrawOnGlass = info.IsDrawOnGlass;
			Rectangle r = viewInfo.CheckInfo.CaptionRect;
			try {
				// When field bindings are shown, the caption rectangle is emptied for this paint
				// only.
				if(BaseEditViewInfo.ShowFieldBindings && viewInfo.GetDataBindingText() != "") {
					viewInfo.CheckInfo.CaptionRect = Rectangle.Empty;
				}
				// When the animator draws a frame for this editor, only the caption is painted;
				// otherwise the whole check object is painted.
				if(XtraAnimator.Current.DrawFrame(info.Cache, viewInfo.OwnerEdit, 0)) viewInfo.CheckPainter.DrawCaption(viewInfo.CheckInfo);
				else viewInfo.CheckPainter.DrawObject(viewInfo.CheckInfo);
			}
			finally {
				// The finally block restores the caption rectangle and detaches the cache even if
				// painting throws.
				viewInfo.CheckInfo.Cache = null;
				viewInfo.CheckInfo.CaptionRect = r;
			}
		}
	}
}
