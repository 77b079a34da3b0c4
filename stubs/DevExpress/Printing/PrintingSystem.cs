// Stand-in for the printing system side of the third-party printing library (not served here), written from the calls
// in src/DevExpress/XtraPrinting and XtraExport: the printing system (services, exporters factory, progress, CSV
// export of a document's text), brick styles, the brick exporter hierarchy and export context with its view data (a
// plain GDI+ renderer), the preview localizer (answers with the string id's own name), message box enums, command
// lists and converters, export options and their controllers, page building helpers and the word formatter types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.XtraPrinting.BrickExporters;
using DevExpress.XtraPrinting.Export;
using DevExpress.XtraPrinting.Native;

namespace DevExpress.XtraPrinting {
	public interface IPrintingSystemContext {
		Measurer Measurer { get; }
	}

	public class BrickGraphics {
		public float Dpi { get; set; } = GraphicsDpi.Document;
	}

	public class ProgressReflector {
		public int Position { get; set; }
		public int Maximum { get; private set; }
		public void InitializeRange(int maximum) {
			Maximum = maximum;
			Position = 0;
		}
		public void MaximizeRange() {
			Position = Maximum;
		}
	}

	/// <summary>Owns the document, the services (a PSMessageBoxBase by default) and the exporters of its bricks.</summary>
	public class PrintingSystemBase : IServiceProvider, IPrintingSystemContext, IDisposable {
		readonly ServiceContainer services = new ServiceContainer();
		readonly Measurer measurer = new Measurer();
		public PrintingSystemBase() {
			services.AddService(typeof(PSMessageBoxBase), new PSMessageBoxBase());
			Document = new PrintingDocument(this);
		}
		public static string UserName { get { return Environment.UserName; } }
		/// <summary>Set while a command runs; errors are then shown in a message box instead of thrown.</summary>
		public static bool CommandExecute { get; set; }
		public BrickGraphics Graph { get; } = new BrickGraphics();
		public ExportersFactory ExportersFactory { get; } = new ExportersFactory();
		public ProgressReflector ProgressReflector { get; } = new ProgressReflector();
		public PrintingDocument Document { get; private set; }
		public PageList Pages { get { return Document.Pages; } }
		Measurer IPrintingSystemContext.Measurer { get { return measurer; } }
		public void AddService(Type serviceType, object service) {
			services.RemoveService(serviceType);
			services.AddService(serviceType, service);
		}
		public object GetService(Type serviceType) {
			return services.GetService(serviceType);
		}
		/// <summary>Writes the text bricks of every page as CSV rows: bricks with the same top edge form a row, left to right.</summary>
		public void ExportToCsv(string filePath, CsvExportOptions options) {
			using(StreamWriter writer = new StreamWriter(filePath, false, options.Encoding)) {
				foreach(Page page in Pages) {
					var cells = new List<KeyValuePair<RectangleF, string>>();
					NestedBrickIterator iterator = new NestedBrickIterator(new Page[] { page });
					while(iterator.MoveNext()) {
						VisualBrick brick = iterator.CurrentBrick as VisualBrick;
						if(brick != null && brick.Text != null)
							cells.Add(new KeyValuePair<RectangleF, string>(iterator.CurrentBrickRectangle, brick.Text));
					}
					foreach(var row in cells.GroupBy(c => c.Key.Top).OrderBy(g => g.Key))
						writer.WriteLine(string.Join(options.Separator, row.OrderBy(c => c.Key.Left).Select(c => QuoteCsv(c.Value, options.Separator)).ToArray()));
				}
			}
		}
		static string QuoteCsv(string text, string separator) {
			if(text.Contains(separator) || text.Contains("\"") || text.Contains("\n"))
				return "\"" + text.Replace("\"", "\"\"") + "\"";
			return text;
		}
		public void Dispose() {
			services.Dispose();
		}
	}

	public enum BorderSide { None = 0 }
	public enum TextAlignment { MiddleCenter }

	public class BrickStyle {
		static readonly Font defaultFont = new Font(FontFamily.GenericSansSerif, 9.75f);
		public static Font DefaultFont { get { return defaultFont; } }
		public Font Font { get; set; } = defaultFont;
		public TextAlignment TextAlignment { get; set; } = TextAlignment.MiddleCenter;
		public BorderSide Sides { get; set; }
		public float BorderWidth { get; set; } = 1f;
		public Color BorderColor { get; set; } = Color.Black;
		public Color BackColor { get; set; } = Color.Transparent;
		public Color ForeColor { get; set; } = Color.Black;
	}

	public enum PSMessageBoxResult { OK }
	public enum PSMessageBoxButtons { OK }
	public enum PSMessageBoxImage { Error }

	public class ExportOptionsBase { }
	public class TextExportOptionsBase : ExportOptionsBase {
		public string Separator { get; set; } = ",";
		public Encoding Encoding { get; set; } = Encoding.UTF8;
	}
	public class CsvExportOptions : TextExportOptionsBase { }

	/// <summary>Offers only the Commands of a subclass as the standard values of a printing system command.</summary>
	public abstract class PSCommandsTypeConverter : EnumConverter {
		protected PSCommandsTypeConverter() : base(typeof(PrintingSystemCommand)) { }
		protected abstract PrintingSystemCommand[] Commands { get; }
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			return new StandardValuesCollection(Commands);
		}
	}
}
namespace DevExpress.XtraPrinting.Localization {
	public enum PreviewStringId {
		Msg_Caption,
		Msg_BigFileToCreate,
		Msg_BigFileToCreateJPEG,
		Msg_CannotAccessFile,
		ExportOptionsForm_CaptionCsv,
		SaveDlg_FilterCsv,
	}
	/// <summary>Localizer stand-in: every string is the id's own name.</summary>
	public static class PreviewLocalizer {
		public static string GetString(PreviewStringId id) {
			return id.ToString();
		}
	}
}
namespace DevExpress.XtraPrinting.Export {
	public interface ITableCell { }

	public interface ITableExportProvider {
		void SetCellText(object textValue, string hyperLink);
	}

	public class BrickViewData {
		public BrickViewData(BrickStyle style, RectangleF bounds, ITableCell tableCell) {
			Style = style;
			Bounds = bounds;
			TableCell = tableCell;
		}
		public BrickStyle Style { get; private set; }
		public RectangleF Bounds { get; private set; }
		public ITableCell TableCell { get; set; }
	}
	public class TextBrickViewData : BrickViewData {
		public TextBrickViewData(BrickStyle style, RectangleF bounds, ITableCell tableCell) : base(style, bounds, tableCell) { }
	}

	/// <summary>Collects the view data of the bricks laid out on a page.</summary>
	public class PageLayoutBuilder {
		public PageLayoutBuilder(ExportContext exportContext) {
			ExportContext = exportContext;
		}
		public ExportContext ExportContext { get; private set; }
		public List<BrickViewData> Data { get; } = new List<BrickViewData>();
	}
}
namespace DevExpress.XtraPrinting.BrickExporters {
	/// <summary>Exporter of a brick kind; retargeted to a brick by SetBrick. The base draws nothing.</summary>
	public class BrickBaseExporter {
		object brick;
		public BrickBase BrickBase { get { return brick as BrickBase; } }
		public void SetBrick(object brick) {
			this.brick = brick;
		}
		public static BrickBaseExporter GetExporter(IGraphics gr, object brick) {
			return gr.PrintingSystem != null ? gr.PrintingSystem.ExportersFactory.GetExporter(brick) : ExportersFactory.CreateExporter(brick);
		}
		public static BrickBaseExporter GetExporter(ExportContext exportContext, object brick) {
			return exportContext.PrintingSystem != null ? exportContext.PrintingSystem.ExportersFactory.GetExporter(brick) : ExportersFactory.CreateExporter(brick);
		}
		protected internal virtual void Draw(IGraphics gr, RectangleF rect, RectangleF parentRect) { }
		public void DrawWarningRect(IGraphics gr, RectangleF rect, string message) {
			PSBrickPaint.DrawWarningRect(gr, rect);
			using(Font font = new Font(BrickStyle.DefaultFont.Name, 8))
				gr.DrawString(message, font, Brushes.Red, rect, StringFormat.GenericDefault);
		}
		protected void ExecuteClippedAction(IGraphics gr, RectangleF clipRect, Action action) {
			RectangleF oldClip = gr.ClipBounds;
			gr.ClipBounds = clipRect;
			try {
				action();
			} finally {
				gr.ClipBounds = oldClip;
			}
		}
		/// <summary>Adds the view data of the brick placed at pos to the layout.</summary>
		internal virtual void ProcessLayout(PageLayoutBuilder layoutBuilder, PointF pos, RectangleF clipRect) {
			Brick brick = BrickBase as Brick;
			if(brick == null) return;
			RectangleF rect = brick.GetViewRectangle();
			rect.Offset(pos);
			layoutBuilder.Data.AddRange(layoutBuilder.ExportContext.GetData(brick, rect, clipRect));
		}
	}

	public class BrickExporter : BrickBaseExporter {
		protected Brick Brick { get { return BrickBase as Brick; } }
		protected BrickStyle Style { get { VisualBrick brick = Brick as VisualBrick; return brick != null ? brick.Style : null; } }
		protected string Text { get { VisualBrick brick = Brick as VisualBrick; return brick != null ? brick.Text : null; } }
		protected ITableCell TableCell { get { return Brick as ITableCell; } }
		/// <summary>Draws the brick on a GDI+ graphics.</summary>
		public void Draw(Graphics graphics, RectangleF rect) {
			Draw(new GdiGraphics(graphics, Brick != null ? Brick.PrintingSystem : null), rect, rect);
		}
		/// <summary>A brick without text gives no text data.</summary>
		protected internal virtual BrickViewData[] GetTextData(ExportContext exportContext, Rectangle rect) {
			return new BrickViewData[0];
		}
		protected internal virtual void FillTextTableCellInternal(ITableExportProvider exportProvider, bool shouldSplitText) {
			exportProvider.SetCellText(Text, null);
		}
	}

	public class VisualBrickExporter : BrickExporter {
		protected internal override void Draw(IGraphics gr, RectangleF rect, RectangleF parentRect) {
			BrickStyle style = Style;
			if(style == null) return;
			using(Brush brush = new SolidBrush(style.BackColor))
				gr.FillRectangle(brush, rect);
			// In this stub any Sides value other than None draws the whole rectangle outline,
			// unlike the library, which draws only the borders named in Sides.
			if(style.Sides != BorderSide.None)
				using(Pen pen = new Pen(style.BorderColor, style.BorderWidth))
					gr.DrawRectangle(pen, rect);
		}
	}

	public class TextBrickExporter : VisualBrickExporter {
		protected internal override void Draw(IGraphics gr, RectangleF rect, RectangleF parentRect) {
			base.Draw(gr, rect, parentRect);
			if(string.IsNullOrEmpty(Text)) return;
			// This stub always centres the text both ways and ignores Style.TextAlignment, unlike
			// the library, which places the text by the style's alignment.
			using(Brush brush = new SolidBrush(Style.ForeColor))
			using(StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
				gr.DrawString(Text, Style.Font, brush, rect, format);
		}
		protected internal override BrickViewData[] GetTextData(ExportContext exportContext, Rectangle rect) {
			return exportContext.CreateBrickViewDataArray(Style, rect, TableCell);
		}
	}

	/// <summary>Exports the inner bricks of a panel; ValidateInnerData may adjust their data.</summary>
	public class PanelBrickExporter : VisualBrickExporter {
		protected virtual void ValidateInnerData(BrickViewData[] innerData) { }
		protected internal override BrickViewData[] GetTextData(ExportContext exportContext, Rectangle rect) {
			List<BrickViewData> data = new List<BrickViewData>();
			foreach(Brick inner in Brick.Bricks) {
				BrickExporter exporter = ExportersFactory.CreateExporter(inner) as BrickExporter;
				if(exporter == null) continue;
				RectangleF innerRect = inner.GetViewRectangle();
				innerRect.Offset(rect.Location);
				data.AddRange(exporter.GetTextData(exportContext, Rectangle.Round(innerRect)));
			}
			BrickViewData[] result = data.ToArray();
			ValidateInnerData(result);
			return result;
		}
	}

	/// <summary>A table cell that carries the navigation URL of a brick over another cell.</summary>
	public class NavigateUrlCell : ITableCell {
		public NavigateUrlCell(ITableCell innerCell, VisualBrick brick) {
			InnerCell = innerCell;
			Url = brick != null ? brick.Url : null;
		}
		public ITableCell InnerCell { get; private set; }
		public string Url { get; private set; }
	}
}
namespace DevExpress.XtraPrinting.Native {
	public class ExportContext {
		public ExportContext(PrintingSystemBase ps) {
			PrintingSystem = ps;
		}
		public PrintingSystemBase PrintingSystem { get; private set; }
		public virtual bool AllowEmptyAreas { get { return false; } }
		public virtual BrickViewData CreateBrickViewData(BrickStyle style, RectangleF bounds, ITableCell tableCell) {
			return new BrickViewData(style, bounds, tableCell);
		}
		public BrickViewData[] CreateBrickViewDataArray(BrickStyle style, RectangleF bounds, ITableCell tableCell) {
			return new BrickViewData[] { CreateBrickViewData(style, bounds, tableCell) };
		}
		public virtual BrickViewData[] GetData(Brick brick, RectangleF rect, RectangleF clipRect) {
			VisualBrick visualBrick = brick as VisualBrick;
			return visualBrick == null ? new BrickViewData[0] : CreateBrickViewDataArray(visualBrick.Style, rect, visualBrick as ITableCell);
		}
	}

	public static class PSCommandHelper {
		public static readonly PrintingSystemCommand[] ExportCommands = {
			PrintingSystemCommand.ExportGraphic, PrintingSystemCommand.ExportPdf, PrintingSystemCommand.ExportTxt,
			PrintingSystemCommand.ExportCsv, PrintingSystemCommand.ExportMht, PrintingSystemCommand.ExportXls,
			PrintingSystemCommand.ExportXlsx, PrintingSystemCommand.ExportRtf, PrintingSystemCommand.ExportHtm,
			PrintingSystemCommand.ExportXps };
		public static readonly PrintingSystemCommand[] SendCommands = {
			PrintingSystemCommand.SendGraphic, PrintingSystemCommand.SendPdf, PrintingSystemCommand.SendTxt,
			PrintingSystemCommand.SendCsv, PrintingSystemCommand.SendMht, PrintingSystemCommand.SendXls,
			PrintingSystemCommand.SendXlsx, PrintingSystemCommand.SendRtf, PrintingSystemCommand.SendXps };
	}

	public class DocumentBand { }
	public interface IPageContentAlgorithm { }
	public interface IPageContentService {
		void SetAlgorithm(DocumentBand docBand, IPageContentAlgorithm algorithm);
		IPageContentAlgorithm GetAlgorithm(DocumentBand docBand);
	}

	public class Word { }
	public class WordFormatter { }
	public enum WordFormatMode { }

	/// <summary>Builds a document's pages; the stand-in has no band content to lay out.</summary>
	public class PageBuildEngine {
		public virtual void BuildPages() { }
	}
	/// <summary>Builds pages in the background and raises AfterBuild when done; pages reach the document in batches.</summary>
	public class BackgroundPageBuildEngine : PageBuildEngine {
		public event DevExpress.Utils.Action0 AfterBuild;
		public bool Stopped { get; private set; }
		public bool Aborted { get; private set; }
		/// <summary>
		/// This stub builds nothing and raises AfterBuild at once on the calling thread, unless
		/// Abort was called first. The library's engine instead builds pages in the background and
		/// raises AfterBuild when that work ends.
		/// </summary>
		public override void BuildPages() {
			if(!Aborted && AfterBuild != null)
				AfterBuild();
		}
		/// <summary>
		/// Here Stop only sets Stopped, and BuildPages never reads it, so it suppresses neither
		/// building nor AfterBuild. In the library, stopping ends the background build.
		/// </summary>
		public void Stop() { Stopped = true; }
		public void Abort() { Aborted = true; }
		public void AfterBuildPages() { }
		/// <summary>One page at a time for the first ten pages, then batches of ten: a batch rule of this stand-in's own choosing.</summary>
		public int GetBufferSize(int pageCount) {
			return pageCount < 10 ? 1 : 10;
		}
	}

	public class DocumentHelper : IDisposable {
		protected PrintingDocument document;
		protected PageBuildEngine pageBuildEngine;
		public DocumentHelper(PrintingDocument document, PageBuildEngine pageBuildEngine) {
			this.document = document;
			this.pageBuildEngine = pageBuildEngine;
		}
		public virtual void StopPageBuilding() { }
		public virtual void Dispose() { }
		public virtual void BuildPages() {
			BuildPagesCore();
		}
		protected void BuildPagesCore() {
			pageBuildEngine.BuildPages();
		}
		public virtual void AddPage(PSPage page) {
			AddPageCore(page);
		}
		protected void AddPageCore(PSPage page) {
			document.Pages.Add(page);
		}
		public virtual int PageCount { get { return document.Pages.Count; } }
	}
}
namespace DevExpress.XtraPrinting.Native.ExportOptionsControllers {
	using DevExpress.XtraPrinting.Localization;

	public abstract class ExportOptionsControllerBase {
		protected abstract Type ExportOptionsType { get; }
		public abstract PreviewStringId CaptionStringId { get; }
		protected abstract string[] LocalizerStrings { get; }
		public abstract string[] FileExtensions { get; }
		public abstract string[] GetExportedFileNames(PrintingSystemBase ps, ExportOptionsBase options, string fileName);
	}
	public abstract class TextExportOptionsControllerBase : ExportOptionsControllerBase { }
}
namespace DevExpress.XtraExport {
	public class ProviderProgressEventArgs : EventArgs {
		public ProviderProgressEventArgs(int position) { Position = position; }
		public int Position { get; private set; }
	}
}
