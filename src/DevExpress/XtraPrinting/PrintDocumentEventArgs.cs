/*
 * Event data exposing the PrintDocument passed to its internal constructor, so only library code
 * can create these arguments.
 */
using System;
using System.Drawing.Printing;

namespace DevExpress.XtraPrinting {
	public class PrintDocumentEventArgs : EventArgs {
		PrintDocument printDocument;
		public PrintDocument PrintDocument { get { return printDocument; } }
		internal PrintDocumentEventArgs(PrintDocument printDocument) {
			this.printDocument = printDocument;
		}
	}
}
