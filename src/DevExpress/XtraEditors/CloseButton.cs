using System.Drawing;
using System.ComponentModel;

namespace DevExpress.XtraEditors {
	/// <summary>
	/// Represents the Close button in a caption bar.
	/// </summary>
	[ToolboxItem(false)]
	public class CloseButton : SimpleButton {
		/// <summary>
		/// Creates the view info for the close button.
		/// </summary>
		/// <returns>A created view info.</returns>
		protected override DevExpress.XtraEditors.ViewInfo.BaseStyleControlViewInfo CreateViewInfo() {
			// Drawing is decided by this view info type, not by SimpleButton's own.
			return new DevExpress.XtraEditors.ViewInfo.CloseButtonViewInfo(this);
		}
        /// <summary>
        /// Gets the default button's size
        /// </summary>
		protected override Size DefaultSize { get { return new Size(16, 16); } }
        /// <summary>
        /// Gets or sets the button's label.
        /// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text {
			// Get and set pass straight to base, so Text still works from code; the attributes
			// only hide it from the designer and serialization.
			get { return base.Text; }
			set {
				base.Text = value;
			}
		}
	}
}
