/*
 * Holds optional page settings. Margins, paper kind and orientation are nullable and start as
 * null.
 */
#pragma warning disable 1591
using System.Drawing;
using System.Drawing.Printing;
namespace DevExpress.XtraPrinting.Native {
	public class CustomPageData {
		Margins margins = null;
		PaperKind? paperKind = null;
		/// <summary>
		/// Size is a struct and cannot be null, so the page size starts at 0 by 0 instead.
		/// </summary>
		Size pageSize = new Size();
		bool? landscape = null;
		public CustomPageData() {}
		public Margins Margins { get { return margins; } set { margins = value; } }
		public PaperKind? PaperKind { get { return paperKind; } set { paperKind = value; } }
		public Size PageSize { get { return pageSize; } set { pageSize = value; } }
		public bool? Landscape {  get { return landscape; } set { landscape = value; } }
	}
}
#pragma warning restore 1591
