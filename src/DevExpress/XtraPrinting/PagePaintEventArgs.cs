/*
 * Read-only event data for painting a page: the page, the IGraphics to draw with, and the page
 * rectangle. All are fixed by an internal constructor, so only library code creates it.
 */
using System;
using System.Drawing;

namespace DevExpress.XtraPrinting {
	public class PagePaintEventArgs : EventArgs {
		Page page;
		IGraphics graphics;
		RectangleF pageRectangle;
		public Page Page { get { return page; } }
		public RectangleF PageRectangle { get { return pageRectangle; } }
		public IGraphics Graphics { get { return graphics; } }
		internal PagePaintEventArgs(Page page, IGraphics graphics, RectangleF pageRectangle) {
			this.page = page;
			this.graphics = graphics;
			this.pageRectangle = pageRectangle;
		}
	}
}
