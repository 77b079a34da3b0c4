/*
 * Indexed enumerator that runs backward over an IList; RealIndex exposes the position within the
 * original list.
 */
namespace DevExpress.XtraPrinting.Native {
	using System.Collections;
	public class ReversedEnumerator : IIndexedEnumerator, IEnumerator {
		protected IList items;
		protected int index;
		public object Current {
			get {
				return items[index];
			}
		}
		public int RealIndex {
			get {
				return index;
			}
		}
		public ReversedEnumerator(IList items) {
			this.items = items;
			((IEnumerator)this).Reset();
		}
		/// <summary>
		/// The index starts at Count, so the first call lands on the last item; on an empty list it
		/// goes to -1 and returns false. Reading Current before a true MoveNext indexes
		/// items[Count].
		/// </summary>
		public virtual bool MoveNext() {
			index--;
			return index >= 0;
		}
		void IEnumerator.Reset() {
			index = items.Count;
		}
	}
}
