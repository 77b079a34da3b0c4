/*
 * Enumerates bricks across all pages of a document: the base walks doc.Pages and, for the current
 * Page, uses the enumerator from GetPageElementsEnumerator. IEnumerable.GetEnumerator returns this
 * same instance, so a foreach shares its position instead of starting fresh.
 */
using System.Collections.Generic;
using System.Collections;

namespace DevExpress.XtraPrinting.Native {
	public class DocumentBrickEnumerator : PageElementsEnumerator, IEnumerable {
		public Brick Brick { get { return (Brick)Current; } }
		public DocumentBrickEnumerator(Document doc)
			: base(doc.Pages) {
		}
		protected override IEnumerator GetPageElementsEnumerator() {
			return Page.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return this;
		}
	}
}
