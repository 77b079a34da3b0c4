/*
 * Nested brick iteration with each list walked back to front. This override of the base's iterator
 * factory returns a ReversedBrickIterator with the same offset and clip rectangle.
 */
namespace DevExpress.XtraPrinting.Native {
	using System.Drawing;
	using System.Collections;
	   
	public class ReversedNestedBrickIterator : NestedBrickIterator {
		public ReversedNestedBrickIterator(IList bricks) : base(bricks) {
		}
		protected override BrickIterator CreateBrickIterator(IList bricks, PointF offset, RectangleF clipRect) {
			return new ReversedBrickIterator(bricks, offset, clipRect);
		}
	}
}
