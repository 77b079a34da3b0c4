/*
 * Event data that pairs a wrapped QueryPageSettingsEventArgs with a page index, passing its
 * PageSettings and PrintAction through.
 */
using System;
using System.Drawing.Printing;

namespace DevExpress.XtraPrinting {
	public class PrintProgressEventArgs : EventArgs {
		QueryPageSettingsEventArgs source;
		int pageIndex;
		public int PageIndex { get { return pageIndex; } }
		/// <summary>
		/// The setter writes straight to the wrapped QueryPageSettingsEventArgs, so a handler that
		/// replaces PageSettings changes the settings of the underlying page-settings query.
		/// </summary>
		public PageSettings PageSettings { get { return source.PageSettings; } set { source.PageSettings = value; } }
		public PrintAction PrintAction { get { return source.PrintAction; } }
		internal PrintProgressEventArgs(QueryPageSettingsEventArgs source, int pageIndex) {
			this.source = source;
			this.pageIndex = pageIndex;
		}
	}
}
