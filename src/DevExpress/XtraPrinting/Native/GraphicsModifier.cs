/*
 * Defines the operations that subclasses provide for disposing, setting a Graphics page unit,
 * drawing a string and applying a scale transform.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.XtraPrinting.Native
{
	public abstract class GraphicsModifier {
		public abstract void Dispose();
		public abstract void OnGraphicsDispose();
		public abstract void SetPageUnit(Graphics gr, GraphicsUnit value);
		public abstract void DrawString(Graphics gr, string s, Font font, Brush brush, RectangleF bounds, StringFormat format);
		public abstract void ScaleTransform(Graphics gr, float sx, float sy, MatrixOrder order);
	}
}
