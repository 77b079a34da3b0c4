/*
 * Event data for brick processing: an empty base type with two variants. One carries the PSPage
 * being processed. The other carries a map from each brick to a RectangleDF, plus a useful page
 * rectangle, for continuous export.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraPrinting.Native;
namespace DevExpress.XtraPrinting {
	public class ProcessBricksEventArgs : EventArgs {
	}
	
	public class ProcessPageBricksEventArgs : ProcessBricksEventArgs {
		public PSPage Page { get; private set; }
		public ProcessPageBricksEventArgs(PSPage page) {
			this.Page = page;
		}
	}
	public class ProcessContinuousExportBricksEventArgs : ProcessBricksEventArgs {
		public Dictionary<Brick, RectangleDF> ExportBricks { get; private set; }
		public RectangleDF UsefulPageRect { get; private set; }
		public ProcessContinuousExportBricksEventArgs(Dictionary<Brick, RectangleDF> exportBricks, RectangleDF usefulPageRect) {
			// The dictionary is stored by reference, so a handler that edits ExportBricks edits
			// the caller's map.
			ExportBricks = exportBricks;
			UsefulPageRect = usefulPageRect;
		}
	}
}
