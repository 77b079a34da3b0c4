// Stand-in for the rest of the UI library's tree list (DevExpress.XtraTreeList and its sub-namespaces): the
// other half of the partial TreeList class (the event keys its events store handlers under, and its
// IServiceProvider.GetService), the interfaces it implements, its event handler and argument types, and the
// types of its fields, which the fragment only declares (no logic rests on them). Written from TreeList.cs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraTreeList {
	public partial class TreeList {
		/// <summary>Keys of the events in the control's Events list, one per event.</summary>
		protected static readonly object afterCheckNode = new object();
		protected static readonly object afterCollapse = new object();
		protected static readonly object afterDragNode = new object();
		protected static readonly object afterExpand = new object();
		protected static readonly object afterFocusNode = new object();
		protected static readonly object beforeCheckNode = new object();
		protected static readonly object beforeCollapse = new object();
		protected static readonly object beforeDragNode = new object();
		protected static readonly object beforeExpand = new object();
		protected static readonly object beforeFocusNode = new object();
		protected static readonly object calcNodeDragImageIndex = new object();
		protected static readonly object calcNodeHeight = new object();
		protected static readonly object columnButtonClick = new object();
		protected static readonly object columnChanged = new object();
		protected static readonly object columnWidthChanged = new object();
		protected static readonly object compareNodeValues = new object();
		protected static readonly object createCustomNode = new object();
		protected static readonly object customDrawColumnHeader = new object();
		protected static readonly object customDrawEmptyArea = new object();
		protected static readonly object customDrawFooter = new object();
		protected static readonly object customDrawFooterCell = new object();
		protected static readonly object customDrawNodeCell = new object();
		protected static readonly object customDrawNodeImages = new object();
		protected static readonly object customDrawNodeIndent = new object();
		protected static readonly object customDrawNodeIndicator = new object();
		protected static readonly object customDrawNodePreview = new object();
		protected static readonly object customDrawRowFooter = new object();
		protected static readonly object customDrawRowFooterCell = new object();
		protected static readonly object customNodeCellEdit = new object();
		protected static readonly object customNodeCellEditForEditing = new object();
		protected static readonly object dragCancelNode = new object();
		protected static readonly object focusedColumnChanged = new object();
		protected static readonly object focusedNodeChanged = new object();
		protected static readonly object getCustomSummaryValue = new object();
		protected static readonly object getNodeDisplayValue = new object();
		protected static readonly object getPreviewText = new object();
		protected static readonly object getPrintCustomSummaryValue = new object();
		protected static readonly object getPrintPreviewText = new object();
		protected static readonly object getSelectImage = new object();
		protected static readonly object getStateImage = new object();
		protected static readonly object hiddenEditor = new object();
		protected static readonly object hideCustomizationForm = new object();
		protected static readonly object invalidNodeException = new object();
		protected static readonly object invalidValueException = new object();
		protected static readonly object measurePreviewHeight = new object();
		protected static readonly object nodeCellStyle = new object();
		protected static readonly object nodeChanged = new object();
		protected static readonly object selectImageClick = new object();
		protected static readonly object selectionChanged = new object();
		protected static readonly object showCustomizationForm = new object();
		protected static readonly object shownEditor = new object();
		protected static readonly object stateChanged = new object();
		protected static readonly object stateImageClick = new object();
		protected static readonly object validateNode = new object();
		protected static readonly object validatingEditor = new object();
		/// <summary>The tree list itself for any type it is; else the site's services.</summary>
		public new object GetService(Type serviceType) {
			if(serviceType != null && serviceType.IsInstanceOfType(this)) return this;
			return base.GetService(serviceType);
		}
	}
	[AttributeUsage(AttributeTargets.All)]
	public class DevExpressXtraTreeListLocalizedDescriptionAttribute : DescriptionAttribute {
		public DevExpressXtraTreeListLocalizedDescriptionAttribute(string id) : base(id) { }
	}
	/// <summary>
	/// LineStyle and ShowButtonModeEnum hold only one member here. The library's enums of these
	/// names offer several line and button display modes.
	/// </summary>
	public enum LineStyle { None }
	public enum ShowButtonModeEnum { Default }
	public enum TreeListDragNodesMode { Default }
	/// <summary>
	/// These options classes add nothing to BaseOptions, so none of the library's view, selection,
	/// behavior, print, menu or filter settings exist on them.
	/// </summary>
	public class TreeListOptionsView : BaseOptions { }
	public class TreeListOptionsSelection : BaseOptions { }
	public class TreeListOptionsBehavior : BaseOptions { }
	public class TreeListOptionsPrint : BaseOptions { }
	public class TreeListOptionsMenu : BaseOptions { }
	public class TreeListOptionsFilter : BaseOptions { }
	public class OptionsLayoutTreeList : BaseOptions { }
	public class TreeListAppearanceCollection { }
	public class TreeListMultiSelection { }
	public class TreeListCustomizationForm : System.Windows.Forms.Form { }

	/// <summary>
	/// The event argument classes here carry no data. None has a Node property, and the cancel
	/// variants have no Cancel flag as the library's do, so a handler can neither read the node nor
	/// cancel the action.
	/// </summary>
	public class NodeEventArgs : EventArgs { }
	public class CancelNodeEventArgs : NodeEventArgs { }
	public class NodeChangedEventArgs : NodeEventArgs { }
	public class FocusedNodeChangedEventArgs : NodeEventArgs { }
	public class ColumnChangedEventArgs : EventArgs { }
	public class FocusedColumnChangedEventArgs : ColumnChangedEventArgs { }
	public class GetSelectImageEventArgs : NodeEventArgs { }
	public class NodeClickEventArgs : NodeEventArgs { }
	public class GetPreviewTextEventArgs : NodeEventArgs { }
	public class NodeHeightEventArgs : NodeEventArgs { }
	public class GetCustomSummaryValueEventArgs : NodeEventArgs { }
	public class CreateCustomNodeEventArgs : EventArgs { }
	public class GetCustomNodeCellEditEventArgs : NodeEventArgs { }
	public class GetCustomNodeCellStyleEventArgs : NodeEventArgs { }
	public class GetNodeDisplayValueEventArgs : NodeEventArgs { }
	public class CompareNodeValuesEventArgs : EventArgs { }
	public class InvalidNodeExceptionEventArgs : NodeEventArgs { }
	public class ValidateNodeEventArgs : NodeEventArgs { }
	public class DragNodeImageIndexEventArgs : NodeEventArgs { }
	public class CustomDrawEventArgs : EventArgs { }
	public delegate void BeforeCollapseEventHandler(object sender, CancelNodeEventArgs e);
	public delegate void BeforeDragNodeEventHandler(object sender, CancelNodeEventArgs e);
	public delegate void BeforeExpandEventHandler(object sender, CancelNodeEventArgs e);
	public delegate void BeforeFocusNodeEventHandler(object sender, CancelNodeEventArgs e);
	public delegate void CalcNodeDragImageIndexEventHandler(object sender, DragNodeImageIndexEventArgs e);
	public delegate void CalcNodeHeightEventHandler(object sender, NodeHeightEventArgs e);
	public delegate void CheckNodeEventHandler(object sender, CancelNodeEventArgs e);
	public delegate void ColumnChangedEventHandler(object sender, ColumnChangedEventArgs e);
	public delegate void ColumnWidthChangedEventHandler(object sender, ColumnChangedEventArgs e);
	public delegate void CompareNodeValuesEventHandler(object sender, CompareNodeValuesEventArgs e);
	public delegate void CreateCustomNodeEventHandler(object sender, CreateCustomNodeEventArgs e);
	public delegate void CustomDrawColumnHeaderEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawEmptyAreaEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawFooterCellEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawFooterEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawNodeImagesEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawNodeIndentEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawNodeIndicatorEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawNodePreviewEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawRowFooterCellEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawRowFooterEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);
	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
	public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);
	public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);
	public delegate void GetCustomSummaryValueEventHandler(object sender, GetCustomSummaryValueEventArgs e);
	public delegate void GetNodeDisplayValueEventHandler(object sender, GetNodeDisplayValueEventArgs e);
	public delegate void GetPreviewTextEventHandler(object sender, GetPreviewTextEventArgs e);
	public delegate void GetSelectImageEventHandler(object sender, GetSelectImageEventArgs e);
	public delegate void GetStateImageEventHandler(object sender, GetSelectImageEventArgs e);
	public delegate void InvalidNodeExceptionEventHandler(object sender, InvalidNodeExceptionEventArgs e);
	public delegate void NodeChangedEventHandler(object sender, NodeChangedEventArgs e);
	public delegate void NodeClickEventHandler(object sender, NodeClickEventArgs e);
	public delegate void NodeEventHandler(object sender, NodeEventArgs e);
	public delegate void NodePreviewHeightEventHandler(object sender, NodeHeightEventArgs e);
	public delegate void ValidateNodeEventHandler(object sender, ValidateNodeEventArgs e);
}

namespace DevExpress.XtraTreeList.Columns {
	/// <summary>
	/// A column here is an empty class with no field name, caption or visibility, all of which the
	/// library's TreeListColumn has.
	/// </summary>
	public class TreeListColumn { }
	public class TreeListColumnCollection : List<TreeListColumn> { }
	public class VisibleColumnsList : List<TreeListColumn> { }
}
namespace DevExpress.XtraTreeList.Nodes {
	/// <summary>
	/// A node here is an empty class with no values, child nodes, parent or expanded and checked
	/// state, all of which the library's TreeListNode carries.
	/// </summary>
	public class TreeListNode { }
	/// <summary>
	/// This is a plain List here. The library's node collection is a class of its own that belongs
	/// to a parent node and a tree list.
	/// </summary>
	public class TreeListNodes : List<TreeListNode> { }
	public class TreeListAutoFilterNode : TreeListNode { }
}
namespace DevExpress.XtraTreeList.Nodes.Operations {
	public class TreeListNodesIterator { }
}
namespace DevExpress.XtraTreeList.Data {
	public class TreeListData { }
	public class TreeListVirtualDataHelper { }
}
namespace DevExpress.XtraTreeList.FilterEditor {
	public class TreeListFilterInfo { }
	public class TreeListFilterInfoCollection : List<TreeListFilterInfo> { }
	public class FilterConditionCollection { }
	public class TreeListColumnFilterPopupBase { }
	public class TreeListMRUFilterPopup : TreeListColumnFilterPopupBase { }
}
namespace DevExpress.XtraTreeList.Handler {
	public class TreeListHandler { }
}
namespace DevExpress.XtraTreeList.Internal {
	public class NodesComparer { }
	public class CloneInfoCollection { }
	public class TreeListFilterHelper { }
	public class DragArrowsHelper { }
	public class ErrorInfo { }
}
namespace DevExpress.XtraTreeList.Painter {
	public class TreeListPainter { }
}
namespace DevExpress.XtraTreeList.Printing {
	public class TreeListPrinter { }
}
namespace DevExpress.XtraTreeList.Scrolling {
	public enum ScrollVisibility { Never, Always, Auto }
	public class ScrollInfo { }
}
namespace DevExpress.XtraTreeList.StyleFormatConditions {
	public class StyleFormatConditionCollection { }
}
namespace DevExpress.XtraTreeList.ViewInfo {
	public class TreeListViewInfo { }
}
namespace DevExpress.XtraTreeList.Accessibility {
	public class TreeListControlAccessible { }
}
namespace DevExpress.XtraTreeList.Blending {
	public class XtraTreeListBlending { }
}
