/*
 * Adapts the base container helper to a ComponentEditorContainer owner, forwarding its loading
 * state and tooltip controller and reporting the grid in-place type.
 */
namespace DevExpress.XtraEditors.Container {
    public abstract class ComponentEditorContainerHelper : ContainerHelper {
        public ComponentEditorContainerHelper(ComponentEditorContainer owner) : base(owner) { }
        protected ComponentEditorContainer Owner { get { return base.Owner as ComponentEditorContainer; } }
        protected override bool IsLoading { get { return Owner.IsLoading; } }
        public override DevExpress.XtraEditors.Controls.InplaceType InplaceContainerType { get { return DevExpress.XtraEditors.Controls.InplaceType.Grid; } }
        /// <summary>
        /// Falls back to the shared default controller when there is no owner or the owner sets
        /// none, so a controller is returned even when the owner supplies none.
        /// </summary>
        override public DevExpress.Utils.ToolTipController RealToolTipController { get { if(Owner != null && Owner.ToolTipController != null) return Owner.ToolTipController; return DevExpress.Utils.ToolTipController.DefaultController; } }
    }
}
