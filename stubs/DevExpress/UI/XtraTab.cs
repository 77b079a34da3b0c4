// Stand-in for the UI library's tab control (DevExpress.XtraTab): pages kept as child controls, the
// selected page shown and the others hidden. Written from the fragments' calls.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraTab {
	public class XtraTabPage : Panel {
		public XtraTabPage() { }
		public XtraTabPage(string text) { Text = text; }
		public XtraTabControl TabControl { get { return Parent as XtraTabControl; } }
	}
	public class XtraTabPageCollection : List<XtraTabPage> {
		readonly XtraTabControl owner;
		public XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }
		public XtraTabPage Add(string text) {
			XtraTabPage page = new XtraTabPage(text);
			Add(page);
			owner.OnPageAdded(page);
			return page;
		}
		public new void Clear() {
			foreach(XtraTabPage p in this) owner.Controls.Remove(p);
			base.Clear();
			owner.SelectedTabPage = null;
		}
	}
	/// <summary>Pages fill the area under a header line; only the selected one is visible.</summary>
	public class XtraTabControl : Control {
		/// <summary>
		/// Headers here always sit in one 22-pixel strip along the top, and each tab is as wide as
		/// its text plus 12 pixels. The library's control sizes its headers by skin and can place
		/// them on any side through HeaderLocation.
		/// </summary>
		const int HeaderHeight = 22;
		readonly XtraTabPageCollection pages;
		XtraTabPage selected;
		public XtraTabControl() { pages = new XtraTabPageCollection(this); }
		public XtraTabPageCollection TabPages { get { return pages; } }
		public XtraTabPage SelectedTabPage {
			get { return selected; }
			set {
				selected = value;
				foreach(XtraTabPage p in pages) p.Visible = p == value;
				Invalidate();
			}
		}
		internal void OnPageAdded(XtraTabPage page) {
			page.Bounds = DisplayRectangle;
			page.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			Controls.Add(page);
			if(selected == null) SelectedTabPage = page; else page.Visible = false;
		}
		public override Rectangle DisplayRectangle {
			get { Rectangle r = ClientRectangle; return new Rectangle(r.X, r.Y + HeaderHeight, r.Width, System.Math.Max(0, r.Height - HeaderHeight)); }
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			int x = 0;
			foreach(XtraTabPage p in pages) {
				int w = TextRenderer.MeasureText(p.Text, Font).Width + 12;
				if(e.Y < HeaderHeight && e.X >= x && e.X < x + w) { SelectedTabPage = p; return; }
				x += w;
			}
		}
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			int x = 0;
			foreach(XtraTabPage p in pages) {
				int w = TextRenderer.MeasureText(p.Text, Font).Width + 12;
				Rectangle r = new Rectangle(x, 0, w, HeaderHeight);
				if(p == selected) e.Graphics.FillRectangle(SystemBrushes.ControlLightLight, r);
				e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
				TextRenderer.DrawText(e.Graphics, p.Text, Font, r, ForeColor);
				x += w;
			}
		}
	}
}
