/*
 * Changes how image export errors are shown, keeping the file handling of the base export helper.
 */
using System;
using DevExpress.XtraPrinting.Localization;

namespace DevExpress.XtraPrinting.Native {
	class ImageExportHelper : FileExportHelper {
		public ImageExportHelper(PrintingSystemBase ps) : base(ps) {
		}

		protected override void ShowException(Exception e) {
			// This exact GDI+ message is reported as an image too large to create; any other error
			// uses the base messages.
			if(e.Message == "A generic error occurred in GDI+.")
				PSMessageBoxBase.ShowException(PreviewStringId.Msg_BigFileToCreateJPEG, ps, e);
			else
				base.ShowException(e);
		}
	}
}
