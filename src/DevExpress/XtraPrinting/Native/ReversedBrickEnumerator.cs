/*
 * Filters children the same way as PageBrickEnumerator, but the base is handed a
 * ReversedEnumerator over the brick list, so children are visited from last to first.
 */
namespace DevExpress.XtraPrinting.Native {
	using System.Collections;
	using System.Collections.Generic;
	   
	public class ReversedBrickEnumerator : PageBrickEnumerator {
		public ReversedBrickEnumerator(CompositeBrick brick) : base(brick) {
		}
		protected override IEnumerator GetEnumerator(List<BrickBase> bricks) {
			return new ReversedEnumerator(bricks);
		}
	}
}
