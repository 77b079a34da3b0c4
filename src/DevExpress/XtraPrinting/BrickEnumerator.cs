/*
 * PageBrickEnumerator walks a composite brick's children through the base enumerator but stops
 * only on items that are Brick instances. BrickEnumerator goes one step further and returns each
 * one's GetRealBrick() result as Current.
 */
namespace DevExpress.XtraPrinting {
	using DevExpress.XtraPrinting.Native;
	   
	public class PageBrickEnumerator : BrickBaseEnumerator {
		public PageBrickEnumerator(CompositeBrick brick) : base(brick) { }
		public Brick CurrentBrick { 
			get {
				return (Brick)Current;
			}
		}
		public override bool MoveNext() {
			// Children that are not Brick are skipped, so the cast in CurrentBrick holds. Returns
			// false once the base enumerator runs out.
			while(base.MoveNext()) {
				if(base.CurrentBrick is Brick) 
					return true;
			}
			return false;
		}
	}

	public class BrickEnumerator : PageBrickEnumerator {
		public BrickEnumerator(CompositeBrick brick) : base(brick) { }
		public override object Current { 
			get {
				return (((Brick)base.Current)).GetRealBrick();
			}
		}
	}
}
