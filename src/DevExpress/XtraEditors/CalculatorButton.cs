using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace DevExpress.XtraEditors {
	/// <summary>
	/// Represents the Calculator operators and clear buttons in a caption bar.
	/// </summary>
	[ToolboxItem(false)]
	public class CalculatorButton : SimpleButton {
		bool pushed;
		ViewInfo.CalcButtonType buttonType;
		Color textColor;

		/// <summary>
		/// Initializes a new instance of the CalculatorButton class. 
		/// </summary>
		public CalculatorButton() : base() { 
			pushed = false;
			buttonType = ViewInfo.CalcButtonType.None;
			// Kept out of the tab order and unable to take focus.
			TabStop = AllowFocus = false; 
			// Taken once at construction; later changes to Appearance.ForeColor are not followed.
			textColor = Appearance.ForeColor;
		}
		/// <summary>
		/// Gets or sets whether the button is pushed.
		/// </summary>
		[DXCategory("Behavior")]
		public virtual bool Pushed {
			get { return pushed; }
			set {
				// Skips a needless relayout when the value is unchanged.
				if(Pushed == value) return;
				pushed = value;
				// Relayout so the pushed state is redrawn. ButtonType and TextColor store their
				// value without one.
				LayoutChanged();
			}
		}
        /// <summary>
        /// Gets or sets the button's type.
        /// </summary>
        [DXCategory("Behavior")]
		public ViewInfo.CalcButtonType ButtonType { get { return buttonType; } set { buttonType = value; } }
		/// <summary>
		/// Gets or sets the text color.
		/// </summary>
		[DXCategory("Appearance")]
		public Color TextColor { get { return textColor; } set { textColor = value; } }
        /// <summary>
        /// Creates a new view info for the corresponding button.
        /// </summary>
        /// <returns>A created view info.</returns>
		protected override DevExpress.XtraEditors.ViewInfo.BaseStyleControlViewInfo CreateViewInfo() {
			return new DevExpress.XtraEditors.ViewInfo.CalculatorButtonViewInfo(this);
		}
	}
}
