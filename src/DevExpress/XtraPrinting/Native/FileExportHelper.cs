/*
 * Exports a printing system's output to a file by opening a stream and passing it to a caller's
 * callback. When the file cannot be created, a message is shown and the callback is skipped. If
 * the callback throws, the stream is closed, the partly written file is deleted and the error is
 * shown. Afterwards the stream is closed only when the export succeeded. The overload with a
 * progress range sets up the progress reflector first and maximizes it when the export ends, even
 * if it fails.
 */
using System.IO;
using DevExpress.Utils;
using DevExpress.XtraPrinting.Localization;
using System;

namespace DevExpress.XtraPrinting.Native {
	class FileExportHelper {
		string path;
		protected PrintingSystemBase ps;
		protected Stream stream;

		/// <summary>
		/// Success means a stream was opened and the file still exists, so a file that
		/// HandleException deleted does not count.
		/// </summary>
		public bool ExportSucceeded { get { return stream != null && File.Exists(path); } }

		public FileExportHelper(PrintingSystemBase ps) {
			this.ps = ps;
		}
		public void Execute(string path, Action1<Stream> callback) {
			// CreateFileStream already reports its own failures and returns null, so a null stream
			// here needs no further message.
			stream = CreateFileStream(path, ps);
			this.path = path;
			try {
				if(stream != null) {
					callback(stream);
				}
			} catch(Exception e) {
				HandleException(e);
				ShowException(e);
			} finally {
				// This runs after HandleException as well, but by then the file is gone, so the
				// stream is not closed a second time.
				AfterExecute();
			}
		}
		public void Execute(int progressRange, string path, Action1<Stream> callback) {
			try {
				ps.ProgressReflector.InitializeRange(progressRange);
				Execute(path, callback);
			} finally {
				ps.ProgressReflector.MaximizeRange();
			}
		}
		protected virtual void ShowException(Exception e) {
			// An out of memory error gets a message about the file being too large to create; any
			// other error is shown as it is.
			if(e is OutOfMemoryException)
				PSMessageBoxBase.ShowException(PreviewStringId.Msg_BigFileToCreate, ps, e);
			else
				PSMessageBoxBase.ShowException(e, ps);
		}
		protected virtual void HandleException(Exception e) {
			stream.Close();
			File.Delete(path);
		}
		protected virtual void AfterExecute() {
			if(ExportSucceeded) { stream.Close(); }
		}
		static FileStream CreateFileStream(string path, IServiceProvider servProvider) {
			try {
				return new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
			} catch(IOException e) {
				PSMessageBoxBase.ShowException(string.Format(PreviewLocalizer.GetString(PreviewStringId.Msg_CannotAccessFile), path), servProvider, e);
			} catch(Exception e) {
				PSMessageBoxBase.ShowException(e, servProvider);
			}
			return null;
		}
	}
}
