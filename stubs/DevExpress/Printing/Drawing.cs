// Stand-in for the drawing helpers of the third-party printing library (not served here), written from the calls in
// src/DevExpress/XtraPrinting: unit and dpi conversion, font metrics, text measuring, rectangle snapping, roman page
// numbers, image hashing, metafile creation, and the graphics abstraction (IGraphics) the brick exporters draw on
// (a plain GDI+ implementation: painting is a renderer).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace DevExpress.Utils {
	public static class FontHelper {
		/// <summary>Cell ascent in the font's own unit (font.Size is the em height).</summary>
		public static float GetCellAscent(Font font) {
			return font.Size * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
		}
		public static float GetCellDescent(Font font) {
			return font.Size * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
		}
		public static float GetLineSpacing(Font font) {
			return font.Size * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
		}
	}
}
namespace DevExpress.XtraPrinting {
	/// <summary>Dots per inch of each unit; the document unit is 1/300 inch.</summary>
	public static class GraphicsDpi {
		public const float Pixel = 96f;
		public const float Point = 72f;
		public const float Inch = 1f;
		public const float Document = 300f;
		public const float Millimeter = 25.4f;
		public static float UnitToDpi(GraphicsUnit unit) {
			switch(unit) {
				case GraphicsUnit.Point: return Point;
				case GraphicsUnit.Inch: return Inch;
				case GraphicsUnit.Document: return Document;
				case GraphicsUnit.Millimeter: return Millimeter;
				default: return Pixel;
			}
		}
	}

	public static class GraphicsUnitConverter {
		public static float Convert(float value, float fromDpi, float toDpi) {
			return value * toDpi / fromDpi;
		}
		public static float Convert(float value, GraphicsUnit fromUnit, GraphicsUnit toUnit) {
			return Convert(value, GraphicsDpi.UnitToDpi(fromUnit), GraphicsDpi.UnitToDpi(toUnit));
		}
		public static SizeF Convert(SizeF size, float fromDpi, float toDpi) {
			return new SizeF(Convert(size.Width, fromDpi, toDpi), Convert(size.Height, fromDpi, toDpi));
		}
		public static RectangleF Convert(RectangleF rect, float fromDpi, float toDpi) {
			return new RectangleF(Convert(rect.X, fromDpi, toDpi), Convert(rect.Y, fromDpi, toDpi),
				Convert(rect.Width, fromDpi, toDpi), Convert(rect.Height, fromDpi, toDpi));
		}
		public static float PixelToDoc(float value) {
			return Convert(value, GraphicsDpi.Pixel, GraphicsDpi.Document);
		}
		public static RectangleF DocToPixel(RectangleF rect) {
			return Convert(rect, GraphicsDpi.Document, GraphicsDpi.Pixel);
		}
	}

	/// <summary>Measures text with a GDI+ graphics of a 1x1 bitmap.</summary>
	public class Measurer {
		static readonly Bitmap bitmap = new Bitmap(1, 1);
		public SizeF MeasureString(string text, Font font, GraphicsUnit pageUnit) {
			lock(bitmap) {
				using(Graphics g = Graphics.FromImage(bitmap)) {
					g.PageUnit = pageUnit;
					return g.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic);
				}
			}
		}
	}

	public interface IGraphics {
		RectangleF ClipBounds { get; set; }
		float Dpi { get; }
		Measurer Measurer { get; }
		PrintingSystemBase PrintingSystem { get; }
		void FillRectangle(Brush brush, RectangleF rect);
		void DrawRectangle(Pen pen, RectangleF rect);
		void DrawLine(Pen pen, PointF pt1, PointF pt2);
		void DrawString(string s, Font font, Brush brush, RectangleF bounds, StringFormat format);
	}

	/// <summary>IGraphics over a GDI+ Graphics (dpi taken from its page unit).</summary>
	public class GdiGraphics : IGraphics {
		readonly Graphics graphics;
		readonly Measurer measurer = new Measurer();
		public GdiGraphics(Graphics graphics, PrintingSystemBase ps) {
			this.graphics = graphics;
			PrintingSystem = ps;
		}
		public RectangleF ClipBounds {
			get { return graphics.ClipBounds; }
			set { graphics.SetClip(value); }
		}
		public float Dpi { get { return graphics.PageUnit == GraphicsUnit.Display ? graphics.DpiX : GraphicsDpi.UnitToDpi(graphics.PageUnit); } }
		public Measurer Measurer { get { return measurer; } }
		public PrintingSystemBase PrintingSystem { get; private set; }
		public void FillRectangle(Brush brush, RectangleF rect) { graphics.FillRectangle(brush, rect); }
		public void DrawRectangle(Pen pen, RectangleF rect) { graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height); }
		public void DrawLine(Pen pen, PointF pt1, PointF pt2) { graphics.DrawLine(pen, pt1, pt2); }
		public void DrawString(string s, Font font, Brush brush, RectangleF bounds, StringFormat format) { graphics.DrawString(s, font, brush, bounds, format); }
	}

	public enum PageInfo { None, UserName, DateTime, Number, Total, NumberOfTotal, RomHiNumber, RomLowNumber }

	public static class PSConvert {
		static readonly int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		static readonly string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
		/// <summary>Upper-case roman numeral, e.g. 14 gives "XIV".</summary>
		public static string ToRomanString(int value) {
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < values.Length; i++)
				for(; value >= values[i]; value -= values[i])
					sb.Append(numerals[i]);
			return sb.ToString();
		}
	}
}
namespace DevExpress.XtraPrinting.Native {
	public static class RectHelper {
		/// <summary>Snaps a rectangle given in units of dpi to whole device pixels of deviceDpi.</summary>
		public static RectangleF SnapRectangle(RectangleF rect, float dpi, float deviceDpi) {
			RectangleF device = GraphicsUnitConverter.Convert(rect, dpi, deviceDpi);
			float left = (float)Math.Round(device.Left), top = (float)Math.Round(device.Top);
			float right = (float)Math.Round(device.Right), bottom = (float)Math.Round(device.Bottom);
			return GraphicsUnitConverter.Convert(RectangleF.FromLTRB(left, top, right, bottom), deviceDpi, dpi);
		}
	}

	public static class HtmlImageHelper {
		/// <summary>64-bit FNV-1a hash of the image's size and PNG content.</summary>
		public static long GetImageHashCode(Image image) {
			using(MemoryStream stream = new MemoryStream()) {
				image.Save(stream, ImageFormat.Png);
				ulong hash = 14695981039346656037UL;
				foreach(byte b in stream.ToArray())
					hash = unchecked((hash ^ b) * 1099511628211UL);
				return unchecked((long)hash);
			}
		}
	}

	/// <summary>A rectangle with double-precision coordinates.</summary>
	public struct RectangleDF {
		public RectangleDF(double x, double y, double width, double height) {
			X = x; Y = y; Width = width; Height = height;
		}
		public double X;
		public double Y;
		public double Width;
		public double Height;
	}
}
namespace DevExpress.Printing.Native {
	public static class MetafileCreator {
		/// <summary>An empty metafile of the given frame, recorded against a screen-compatible reference context.</summary>
		public static Image CreateInstance(RectangleF frame, MetafileFrameUnit unit) {
			using(Bitmap bitmap = new Bitmap(1, 1))
			using(Graphics g = Graphics.FromImage(bitmap)) {
				IntPtr hdc = g.GetHdc();
				try {
					return new Metafile(hdc, frame, unit);
				} finally {
					g.ReleaseHdc(hdc);
				}
			}
		}
	}
}
namespace DevExpress.XtraPrinting.Drawing { }
