/*
 * Draws a white box crossed in red as a warning placeholder, and renders one brick through its
 * exporter into a pixel-sized metafile image.
 */
namespace DevExpress.XtraPrinting.Native {
	using System.Drawing;
	using DevExpress.XtraPrinting;
	using DevExpress.Printing.Native;
	using System.Drawing.Imaging;
	using DevExpress.XtraPrinting.BrickExporters;

	public class PSBrickPaint {
		public static void DrawWarningRect(IGraphics gr, RectangleF r) {
			gr.FillRectangle(Brushes.White, r);
			// Pen widths are one and two pixels converted to document units.
			Pen pen = new Pen(Brushes.Black, GraphicsUnitConverter.PixelToDoc(1));
			gr.DrawRectangle(pen, r);
			pen.Dispose();
			pen = new Pen(Brushes.Red, 2 * GraphicsUnitConverter.PixelToDoc(1));
			gr.DrawLine(pen, r.Location, new PointF(r.Right, r.Bottom));
			gr.DrawLine(pen, new PointF(r.Left, r.Bottom), new PointF(r.Right, r.Top));
			pen.Dispose();
		}
		public static Image GetBrickImage(IBrick brick, RectangleF rect, Color backColor, PrintingSystemBase ps) { 
			// Moved to the origin so the brick draws at the image's top-left; the metafile is
			// sized from the pixel conversion of this rect.
			rect.Location = PointF.Empty;
			 Image elem = MetafileCreator.CreateInstance(GraphicsUnitConverter.DocToPixel(rect), MetafileFrameUnit.Pixel); 
			using (Graphics g = Graphics.FromImage(elem)) { 
			 g.PageUnit = GraphicsUnit.Document; 
			 using (Brush brush = new SolidBrush(backColor)) { 
			 g.FillRectangle(brush, rect); 
			 } 
			 BrickExporter exporter = ps.ExportersFactory.GetExporter(brick) as BrickExporter; 
			 exporter.Draw(g, rect);
			}
			return elem; 
			} 
	}
}
