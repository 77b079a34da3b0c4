/*
 * Shares one 1 by 1 pixel bitmap as a placeholder image.
 */
using System.Drawing;
namespace DevExpress.XtraPrinting.Native
{
	public static class EmptyImage
	{
		static readonly Image image = new Bitmap(1, 1);
		public static Image Instance { get { return image; } }
	}
}
