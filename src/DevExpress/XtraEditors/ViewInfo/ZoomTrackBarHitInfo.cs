/*
 * Holds a zoom track bar hit-test area on top of the base edit hit info; Assign copies that area
 * only from another zoom hit info.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
namespace DevExpress.XtraEditors.ViewInfo {
	public class ZoomTrackBarHitInfo : EditHitInfo {
		ZoomTrackBarHitTest zoomHitTest;
		public ZoomTrackBarHitInfo() {
			zoomHitTest = ZoomTrackBarHitTest.None;
		}
		/// <summary>
		/// Does not set zoomHitTest itself, so the field keeps its default value.
		/// </summary>
		public ZoomTrackBarHitInfo(Point pt) : base(pt) {
		}
		public ZoomTrackBarHitTest ZoomHitTest {
			get { return zoomHitTest; }
			set { zoomHitTest = value; }
		}
		public override void Assign(EditHitInfo hitInfo) {
			base.Assign(hitInfo);
			ZoomTrackBarHitInfo info = hitInfo as ZoomTrackBarHitInfo;
			if(info == null) return;
			ZoomHitTest = info.ZoomHitTest;
		}
	}
}
