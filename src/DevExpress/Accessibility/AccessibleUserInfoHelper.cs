/*
 * Adapts a WinForms control to IDXAccessibleUserInfo by reading the control's accessibility
 * properties on every access, so later changes to the control show through.
 */
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.Accessibility {
	public class AccessibleUserInfoHelper : IDXAccessibleUserInfo {
		Control control;
		public AccessibleUserInfoHelper(Control control) {
			this.control = control;
		}
		string IDXAccessibleUserInfo.DefaultAction { get { return control.AccessibleDefaultActionDescription; } }
		string IDXAccessibleUserInfo.AccessibleName { get { return control.AccessibleName; } }
		string IDXAccessibleUserInfo.AccessibleDescription { get { return control.AccessibleDescription; } }
		AccessibleRole IDXAccessibleUserInfo.AccessibleRole { get { return control.AccessibleRole; } }
	}
}
