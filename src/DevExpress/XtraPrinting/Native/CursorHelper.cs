/*
 * Exposes the Windows Forms wait cursor through a single static property.
 */
using System.Windows.Forms;
namespace DevExpress.XtraPrinting.Native {
	public static class CursorHelper {
		public static Cursor Wait { get { return Cursors.WaitCursor; } }
	}
}
