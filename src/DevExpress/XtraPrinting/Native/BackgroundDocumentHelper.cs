/*
 * Collects pages from a background build engine in a buffer and moves them into the document in
 * batches. Adding and flushing pages both lock on the document. When the engine raises AfterBuild,
 * leftover pages are flushed, then the engine and the document are told the build ended. After
 * Dispose, nothing more is flushed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace DevExpress.XtraPrinting.Native 
{
	public class BackgroundDocumentHelper : DocumentHelper {
		BackgroundPageBuildEngine PageBuildEngine {
			get { return (BackgroundPageBuildEngine)this.pageBuildEngine; }
		}
		List<PSPage> pageBuffer = new List<PSPage>();
		bool isDisposed;
		public BackgroundDocumentHelper(PrintingDocument document, BackgroundPageBuildEngine pageBuildEngine)
			: base(document, pageBuildEngine) {
			this.PageBuildEngine.AfterBuild += new Utils.Action0(AfterBuildProc);
		}
		public override void StopPageBuilding() {
			if (this.PageBuildEngine != null) 
				this.PageBuildEngine.Stop();
		}
		public override void Dispose() {
			if (this.PageBuildEngine != null) {
				this.PageBuildEngine.AfterBuild -= new Utils.Action0(AfterBuildProc);
				this.PageBuildEngine.Abort();
			}
			if (!this.isDisposed) {
				isDisposed = true;
			}
		}
		public override void BuildPages() {
			this.BuildPagesCore();
		}
		void AfterBuildProc() {
			if(!isDisposed && document.IsCreating) {
				UpdatePages();
				this.PageBuildEngine.AfterBuildPages();
				document.AfterBuild();
			}
		}
		public override void AddPage(PSPage page) {
			lock (this.document) { 
				pageBuffer.Add(page);
			}
			ContentChangedProc();
		}
		void ContentChangedProc() {
			if(this.isDisposed)
				return;
			// The count is taken before flushing, so OnContentChanged fires only if the flush
			// really added pages.
			int prevPageNumber = document.Pages.Count;
			lock (this.document) { 
				// Pages are flushed only once the buffer reaches the engine's threshold for the
				// current page count. Smaller batches wait for more pages or for AfterBuild.
				if(this.pageBuffer.Count < this.PageBuildEngine.GetBufferSize(prevPageNumber))
					return;
				UpdatePages();
			}
			if(prevPageNumber != document.Pages.Count)
				document.OnContentChanged();
		}
		private void UpdatePages() {
			for(int i = 0; i < pageBuffer.Count; i++) {
				AddPageCore(pageBuffer[i]);
			}
			pageBuffer.Clear();
		}
		public override int PageCount {
			// Buffered pages are counted too, so callers see pages not yet moved into the
			// document.
			get { return document.Pages.Count + this.pageBuffer.Count; }
		}
	}
}
