/*
 * Supplies the CSV entries for export options handling: the options type, the caption string id,
 * the localized save-dialog filter and the single .csv extension.
 */
using DevExpress.XtraPrinting.Localization;

namespace DevExpress.XtraPrinting.Native.ExportOptionsControllers {
	public class CsvExportOptionsController : TextExportOptionsControllerBase {
		protected override System.Type ExportOptionsType {
			get { return typeof(CsvExportOptions); }
		}
		public override PreviewStringId CaptionStringId {
			get { return PreviewStringId.ExportOptionsForm_CaptionCsv; }
		}
		protected override string[] LocalizerStrings {
			get { return new string[] { PreviewLocalizer.GetString(PreviewStringId.SaveDlg_FilterCsv) }; }
		}
		public override string[] FileExtensions {
			get { return new string[] { ".csv" }; }
		}
		/// <summary>
		/// Runs the export at once through ExportToCsv and reports back only the file name it was
		/// given. options must be a CsvExportOptions, or the cast throws InvalidCastException.
		/// </summary>
		public override string[] GetExportedFileNames(PrintingSystemBase ps, ExportOptionsBase options, string fileName) {
			ps.ExportToCsv(fileName, (CsvExportOptions)options);
			return new string[] { fileName };
		}
	}
}
