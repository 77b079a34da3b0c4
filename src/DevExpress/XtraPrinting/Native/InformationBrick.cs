/*
 * Builds a text brick that shows an informational message centered in a shared 14-point font and
 * placed at the origin.
 */
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting.BrickExporters;

namespace DevExpress.XtraPrinting.Native {
	[BrickExporter(typeof(InformationBrickExporter))]
	class InformationBrick : TextBrick
	{
		internal static Font infoFont = new Font(BrickStyle.DefaultFont.Name, 14);

		public InformationBrick(string infoString, PrintingSystemBase ps)
			: base(BorderSide.None, 1f, DXColor.White, DXColor.White, DXColor.Gray) {
			Text = infoString;
			Style.TextAlignment = TextAlignment.MiddleCenter;
			Style.Font = infoFont;
			this.PrintingSystem = ps;
			this.Location = PointF.Empty;
			// The size comes from measuring the text at the printing system's DPI with that
			// system's measurer.
			this.Size = InformationBrickExporter.GetSize(infoString, ps.Graph.Dpi, ((IPrintingSystemContext)ps).Measurer);
		}
	}
}
