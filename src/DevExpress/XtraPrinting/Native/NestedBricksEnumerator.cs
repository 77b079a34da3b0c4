/*
 * Walks a brick and the bricks nested in it, starting from a one-element array that holds the
 * given brick. Whenever the base needs children, GetNestedObjects returns the Bricks list of the
 * brick that is current at that moment.
 */
namespace DevExpress.XtraPrinting.Native {
	using System.Collections;
	   
	public class NestedBricksEnumerator : NestedObjectEnumeratorBase {
		public Brick Current { 
			get {
				return (Brick)((IEnumerator)this).Current;
			}
		}
		public NestedBricksEnumerator(Brick brick) : base(new object[] { brick }) {
		}
		protected override IList GetNestedObjects() {
			return Current.Bricks;
		}
	}
}
