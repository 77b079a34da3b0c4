/*
 * Event data carrying a page, a list of document bands, or both. The internal constructors let
 * library code raise it with only one part, leaving the other null, so handlers must expect either
 * Page or DocumentBands to be null.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraPrinting.Native;
namespace DevExpress.XtraPrinting {
	public class PageEventArgs : EventArgs {
		Page page;
		List<DocumentBand> documentBands;
		public Page Page { get { return page; } }
		public List<DocumentBand> DocumentBands { get { return documentBands; } }
		internal PageEventArgs(Page page, List<DocumentBand> documentBands) {
			this.page = page;
			this.documentBands = documentBands;
		}
		internal PageEventArgs(List<DocumentBand> documentBands) : this(null, documentBands) { }
		internal PageEventArgs(Page page) : this(page, null) { }
	}
}
