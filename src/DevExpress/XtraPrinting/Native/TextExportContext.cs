/*
 * Export context that turns bricks into text data and allows empty areas in the output.
 */
using System.Drawing;
using DevExpress.XtraPrinting.Export;
using DevExpress.XtraPrinting.BrickExporters;

namespace DevExpress.XtraPrinting.Native {
	public class TextExportContext : ExportContext {
		public override bool AllowEmptyAreas { get { return true; } }
		public TextExportContext(PrintingSystemBase ps) : base(ps) { }
		public override BrickViewData CreateBrickViewData(BrickStyle style, RectangleF bounds, ITableCell tableCell) {
			return new TextBrickViewData(style, bounds, tableCell);
		}
		public override BrickViewData[] GetData(Brick brick, RectangleF rect, RectangleF clipRect) {
			BrickExporter exporter = BrickBaseExporter.GetExporter(this, brick) as BrickExporter;
			// The brick rectangle is rounded to whole units before the brick's exporter produces
			// its text data.
			return exporter.GetTextData(this, Rectangle.Round(rect));
		}
	}
}
