/*
 * Builds docked tab controls for designer frames and clamps list box selection. CreateTabProperty
 * adds one page per control with the matching caption, fills the page with that control, then
 * docks the tab control into the parent.
 */
using DevExpress.XtraTab;
using System.Windows.Forms;
namespace DevExpress.XtraEditors.Design {
	public class FramesUtils {
		public static XtraTabControl CreateTabProperty(Control parent, Control main, string mainCaption) {
			return CreateTabProperty(parent, new Control[]{main}, new string[]{mainCaption});
		}
		/// <summary>
		/// Captions are indexed alongside ctrls, so there must be at least as many captions as
		/// controls. A null ctrls array adds no pages, and a null entry leaves its page empty.
		/// </summary>
		public static XtraTabControl CreateTabProperty(Control parent, Control[] ctrls, string[] captions) {
			XtraTabControl tabControl = new XtraTabControl();
			tabControl.SuspendLayout();
			tabControl.Bounds = parent.DisplayRectangle;
			tabControl.TabPages.Clear();
#pragma warning disable 618
			if(ctrls != null) {
				for(int n = 0; n < ctrls.Length; n ++) {
					tabControl.TabPages.Add(captions[n]);
					if(ctrls[n] != null) {
						tabControl.TabPages[n].SuspendLayout();
						tabControl.TabPages[n].Controls.Add(ctrls[n]);
						ctrls[n].SuspendLayout();
						ctrls[n].Dock = DockStyle.Fill;
						ctrls[n].ResumeLayout(false);
						tabControl.TabPages[n].ResumeLayout(false);
					}
				}
			}
#pragma warning restore 618
			parent.Controls.Add(tabControl);
			tabControl.Dock = DockStyle.Fill;
			tabControl.BringToFront();
			tabControl.ResumeLayout();
			return tabControl;
		}
		/// <summary>
		/// Out-of-range indexes fall back to the last item, so with 3 items n=5 selects index 2. An
		/// empty list returns false and leaves the selection unchanged.
		/// </summary>
		public static bool SelectItem(ListBoxControl lb, int n) {
			bool result = true;
			if(lb.Items.Count > n) {
				lb.SelectedIndex = n;
			}
			else
				if(lb.Items.Count > 0) {
					lb.SelectedIndex = lb.Items.Count - 1;
				}
				else
					result = false;
			return result;
		}
	}
}
