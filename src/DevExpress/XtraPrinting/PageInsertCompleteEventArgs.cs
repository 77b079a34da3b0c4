/*
 * Event data that reports, read-only, the page index passed to its constructor.
 */
using System;

namespace DevExpress.XtraPrinting {
	public class PageInsertCompleteEventArgs : EventArgs {
		int pageIndex;
		public int PageIndex {
			get {
				return pageIndex;
			}
		}
		public PageInsertCompleteEventArgs(int pageIndex) {
			this.pageIndex = pageIndex;
		}
	}
}
