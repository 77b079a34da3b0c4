/*
 * Adapts the base container helper to an EditorContainer owner, passing through its menu manager,
 * loading state and tooltip controller, and reporting the grid in-place type.
 */
namespace DevExpress.XtraEditors.Container {
    public abstract class EditorContainerHelper : ContainerHelper {
        public EditorContainerHelper(EditorContainer owner) : base(owner) { }
        protected override DevExpress.Utils.Menu.IDXMenuManager MenuManager { get { return Owner.MenuManager; } }
        protected EditorContainer Owner { get { return base.Owner as EditorContainer; } }
        protected override bool IsLoading { get { return Owner.IsLoading; } }
        /// <summary>
        /// Uses the owner's own tooltip controller when one is set; otherwise, or when there is no
        /// owner, it uses the shared default controller.
        /// </summary>
        override public DevExpress.Utils.ToolTipController RealToolTipController { get { if(Owner != null && Owner.ToolTipController != null) return Owner.ToolTipController; return DevExpress.Utils.ToolTipController.DefaultController; } }
        public override DevExpress.XtraEditors.Controls.InplaceType InplaceContainerType { get { return DevExpress.XtraEditors.Controls.InplaceType.Grid; } }
    }
}
