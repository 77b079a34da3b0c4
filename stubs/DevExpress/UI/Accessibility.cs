// Stand-in for the UI library's accessibility base (DevExpress.Accessibility): accessible objects of
// controls that answer role and state through overridable GetRole/GetState. Written from the fragments' calls.
using System.Windows.Forms;

namespace DevExpress.Accessibility {
	public interface IDXAccessibleUserInfo {
		string DefaultAction { get; }
		string AccessibleName { get; }
		string AccessibleDescription { get; }
		AccessibleRole AccessibleRole { get; }
	}
	public interface IAccessibleGrid { }
	/// <summary>Accessible object of a control; role and state come from GetRole and GetState.</summary>
	public class BaseAccessible : Control.ControlAccessibleObject {
		public BaseAccessible(Control control) : base(control) { }
		public Control Control { get { return Owner; } }
		public override AccessibleRole Role { get { return GetRole(); } }
		public override AccessibleStates State { get { return GetState(); } }
		protected virtual AccessibleRole GetRole() { return AccessibleRole.Client; }
		protected virtual AccessibleStates GetState() { return Control.Visible ? AccessibleStates.None : AccessibleStates.Invisible; }
	}
	public class ContainerBaseAccessible : BaseAccessible {
		public ContainerBaseAccessible(Control control) : base(control) { }
	}
}
