/*
 * Reports a tab page to accessibility clients as a page tab that is always focusable and
 * selectable. It adds Selected and Focused only while its tab control's selected page is this
 * page.
 */
using System.Windows.Forms;
using DevExpress.XtraTab;

namespace DevExpress.Accessibility.Tab {
    public class TabPageAccessible : ContainerBaseAccessible {
        public TabPageAccessible(Control control) : base(control) { }
        protected virtual XtraTabPage Page { get { return Control as XtraTabPage; } }
        protected override AccessibleRole GetRole() {
            return AccessibleRole.PageTab;
        }
        protected override AccessibleStates GetState() {
            AccessibleStates states = AccessibleStates.Focusable | AccessibleStates.Selectable;
            // Page references are compared, so at most one page of a tab control reports itself
            // selected.
            if(Page.TabControl.SelectedTabPage == Page)
                states |= AccessibleStates.Selected | AccessibleStates.Focused;
            return states;
        }
    }
}
