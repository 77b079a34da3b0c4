/*
 * Visits bricks from last to first: the index starts at Count and MoveNext decrements before
 * testing. A list of 3 therefore yields indexes 2, 1 and 0, then false.
 */
namespace DevExpress.XtraPrinting.Native {
	using System.Drawing;
	using System.Collections;
	   
	public class ReversedBrickIterator : BrickIterator {
		public ReversedBrickIterator(IList bricks, PointF offset, RectangleF clipRect) : 
			base(bricks, offset, clipRect) {
			fIndex = bricks.Count;
		}
		public override bool MoveNext() {
			fIndex--;
			return fIndex >= 0;
		}
		public override void Reset() {
			fIndex = bricks.Count;
		}
	}
}
