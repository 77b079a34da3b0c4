#pragma warning disable 1591

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Accessibility;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing.Animation;
using DevExpress.Utils.Gesture;
using DevExpress.Utils.Internal;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList.Accessibility;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.FilterEditor;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Internal;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Painter;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.Scrolling;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList {
	#region Tree List

	[
	DefaultProperty("Nodes"), Description("Represents data in a tree-like structure, enables editing data, provides data filtering, sorting and summary calculation features."), ToolboxItem(true), LicenseProvider(typeof(DevExpress.Utils.About.DXTreeListLicenseProvider)),
	Designer("DevExpress.XtraTreeList.Design.TreeListDesigner, DevExpress.XtraTreeList.v12.1.Design", typeof(IDesigner)),
	DevExpress.Utils.ToolboxTabName("DX.12.1: Data"),
	Docking(DockingBehavior.Ask),
	DefaultEvent("FocusedNodeChanged")
	]
	public partial class TreeList : EditorContainer, IPrintable, IXtraSerializable, INavigatableControl, IToolTipControlClient, IAppearanceOwner, ISupportLookAndFeel, IDXManagerPopupMenu, IAccessibleGrid, IXtraSerializableLayout, ISupportXtraAnimation, IEvaluatorDataAccess, IXtraSerializableLayoutEx, ISupportXtraSerializer, IGestureClient, IServiceProvider, IStringImageProvider {
		#region Static members..

		/// <summary>
		/// A public const int is copied into every assembly that reads it when that assembly
		/// compiles. Changing this value therefore has no effect on those callers until they are
		/// rebuilt.
		/// </summary>
		public const int AutoFilterNodeId = -100000;
		/// <summary>
		/// Protected constant, so derived controls can read it. Its value is fixed at compile time
		/// like any const.
		/// </summary>
		protected const int LayoutIdAppearance = 1;
		/// <summary>
		/// These three protected string constants are baked into derived classes that read them in
		/// the same way. Code that compares against them sees the value from its own build.
		/// </summary>
		protected const string defKeyFieldName = "ID";
		protected const string defParentFieldName = "ParentID";
		protected const string defImageIndexFieldName = "ImageIndex";

		#endregion

		#region Privates..
		/// <summary>
		/// Default member values apply: enum fields start at their zero member and reference fields
		/// start at null until something assigns them.
		/// </summary>
		LineStyle treeLineStyle;
		/// <summary>
		/// The three image lists are typed as plain object, so the compiler enforces no image-list
		/// type here. Any code that reads them has to check or cast the stored value.
		/// </summary>
		object stateImageList, selectImageList, columnsImageList;
		/// <summary>
		/// Node comparison, node iteration and the data layer are each held as a separate object
		/// reference. Swapping one of them does not replace the others.
		/// </summary>
		NodesComparer nodesComparer;
		ScrollVisibility horzScrollVisibility, vertScrollVisibility;
		TreeListNodesIterator nodesIterator;
		TreeListData data;
		/// <summary>
		/// Holds a CurrencyManager, the WinForms type that keeps a current position in a bound
		/// list.
		/// </summary>
		CurrencyManager currencyManager;
		TreeListColumnCollection columns;
		TreeListNodes nodes;
		NavigatableControlHelper navigationHelper;
		ErrorInfo errorInfo;

		/// <summary>
		/// dataSource and rootValue are typed object, so any value, including null, fits them
		/// without a compile-time check.
		/// </summary>
		object dataSource;
		object rootValue;
		string dataMember;
		/// <summary>
		/// The key, parent, image-index and preview field names are plain strings. A misspelled
		/// name is not caught at compile time.
		/// </summary>
		string keyFieldName;
		string parentFieldName;
		string imageIndexFieldName;
		string previewFieldName;
		TreeListHandler handler;
		TreeListPainter painter;
		/// <summary>
		/// Each options group has its own object, so the setting families stay separate instances
		/// held by the control.
		/// </summary>
		TreeListOptionsView optionsView;
		TreeListOptionsSelection optionsSelection;
		TreeListOptionsBehavior optionsBehavior;
		TreeListOptionsPrint optionsPrint;
		TreeListOptionsMenu optionsMenu;
		TreeListOptionsFilter optionsFilter;
		/// <summary>
		/// Plain int layout metrics. Nothing in these declarations limits them to non-negative
		/// values.
		/// </summary>
		int leftCoord, rowHeight, columnPanelRowHeight, footerPanelHeight, indicatorWidth, treeLevelWidth;
		/// <summary>
		/// Index and id fields start at 0 by default. Code that treats 0 as a real index cannot
		/// tell a default value from an assigned one.
		/// </summary>
		int deletingNodeID, topVisibleNodeIndex, focusedCellIndex, focusedRowIndex;
		int previewLineCount, customizationRowCount, rowAsFooterCount;
		int rowCount, allNodesCount;
		int dragExpandDelay;
		/// <summary>
		/// The lock fields are ints rather than bools, so each one can hold a count instead of only
		/// on or off. A count only stays balanced if every increment is matched by a decrement.
		/// </summary>
		int lockUpdate, lockScrollUpdate, lockSort, lockUpdateDataSource, lockListChanged, lockUnbound,
			lockReloadNodes, lockDelete, lockRefresh, lockDeserializing, lockExpandCollapse;
		int horzScrollStep;
		/// <summary>
		/// pressedColumn and sizedColumn are separate references, so the column being pressed and
		/// the column being resized can differ.
		/// </summary>
		TreeListColumn pressedColumn, sizedColumn;
		/// <summary>
		/// Several node references share one declaration. The same node object may be held by more
		/// than one of them at a time.
		/// </summary>
		TreeListNode pressedNode, focusedNode, currentSetFocus, topVisibleNode;
		/// <summary>
		/// Uses the fully qualified BorderStyles type from DevExpress.XtraEditors.Controls. The
		/// namespace is already imported, so the qualification is not required, though it does make
		/// the source unambiguous.
		/// </summary>
		DevExpress.XtraEditors.Controls.BorderStyles borderStyle;
		TreeListAppearanceCollection appearance;
		DevExpress.XtraTreeList.Blending.XtraTreeListBlending blending;
		ShowButtonModeEnum showButtonMode;
		ScrollInfo scrollInfo;
		TreeListViewInfo viewInfo;
		TreeListCustomizationForm customizationForm;
		TreeListMultiSelection selection;
		TreeListPrinter printer;
		/// <summary>
		/// Two UserLookAndFeel instances are held, one for the control and one for its elements, so
		/// the two can be configured apart.
		/// </summary>
		UserLookAndFeel lookAndFeel, elementsLookAndFeel;
		CloneInfoCollection cloneInfoList;
		/// <summary>
		/// treeListDisposing starts false, as do the other bools declared with it.
		/// </summary>
		bool bestFitVisibleOnly, treeListDisposing, mouseIn, isFocusedNodeDataModified;
		/// <summary>
		/// Rectangle is a value type, so this field starts as an empty rectangle at the origin, not
		/// null.
		/// </summary>
		Rectangle customizationFormBounds;
		/// <summary>
		/// The two condition collections are stored in fields with a Core suffix. The suffix says
		/// nothing about how they are exposed.
		/// </summary>
		StyleFormatConditionCollection formatConditionsCore;
		FilterConditionCollection filterConditionsCore;
		string incrementalText;
		int fixedLineWidth;
		TreeListDragNodesMode dragNodesMode;
		OptionsLayoutTreeList optionsLayout;
		VisibleColumnsList visibleColumns;
		/// <summary>
		/// SortedColumns is internal protected, so derived types and any code in this assembly can
		/// read and replace it. Renaming or retyping it can break code outside this class.
		/// </summary>
		internal protected VisibleColumnsList SortedColumns;
		/// <summary>
		/// A non-generic Hashtable stores keys and values as object, so value types are boxed and
		/// reads need a cast. It is internal, so other types in the assembly can modify it.
		/// </summary>
		internal Hashtable autoHeights;
		TreeListAutoFilterNode autoFilterNode;
		/// <summary>
		/// Two CriteriaOperator references are kept side by side. Both start as null.
		/// </summary>
		CriteriaOperator activeFilterCriteria, nonColumnFilterCriteria;
		bool activeFilterEnabled;
		TreeListMRUFilterPopup mruFilterPopup;
		TreeListColumnFilterPopupBase filterPopup;
		TreeListFilterInfoCollection mruFilters;
		TreeListFilterInfo activeFilterInfo;
		ImageCollection htmlImages;
		/// <summary>
		/// lastKeyboardMessage is internal and typed object, so other types in the assembly can
		/// store any value in it.
		/// </summary>
		internal object lastKeyboardMessage;
		GestureHelper touchHelper;
		/// <summary>
		/// minWidthCore is an int field and starts at 0.
		/// </summary>
		int minWidthCore;
		TreeListControlAccessible treeListAccesible;
		/// <summary>
		/// closingEditor is an int, not a bool, so it can hold a count.
		/// </summary>
		int closingEditor;
		bool refreshFired;
		bool lockRaiseCellValueChangedEvent;
		TreeListNode autoFocusedNode;
		int focusedNodeChangedCounter;
		bool calculatingLayout;
		bool canFilterNode;
		TreeListNode focusedNodeCandidate;
		/// <summary>
		/// fUpdateSize is protected, so derived classes can change it directly without going
		/// through a property.
		/// </summary>
		protected int fUpdateSize;
		TreeListVirtualDataHelper virtualDataHelper;
		TreeListFilterHelper filterHelper;
		/// <summary>
		/// These two lock ints work like the earlier lock fields: they can hold counts rather than
		/// flags.
		/// </summary>
		int lockFilterSetRowValue;
		int lockUpdateFilterInfo;
		DragArrowsHelper dragArrows;
		#endregion
		#region Events..
		#region ColumnChanged Event
		/// <summary>
		/// The add and remove accessors pass the handler to Events under the columnChanged key.
		/// EventHandlerList combines delegates, so adding the same handler twice makes it run
		/// twice. Removing a handler that was never added leaves the chain unchanged.
		/// </summary>
		[
		Category("Property Changed"), DevExpressXtraTreeListLocalizedDescription("TreeListColumnChanged")
		]
		public event ColumnChangedEventHandler ColumnChanged {
			// This accessor stores the handler under the columnChanged key and under no other.
			add { this.Events.AddHandler(columnChanged, value); }
			remove { this.Events.RemoveHandler(columnChanged, value); }
		}
		#endregion
		#region ColumnWidthChanged Event
		/// <summary>
		/// The Category attribute places this event in the "Property Changed" group of the property
		/// grid. Its handlers are kept under a key separate from ColumnChanged's.
		/// </summary>
		[
		Category("Property Changed"), DevExpressXtraTreeListLocalizedDescription("TreeListColumnWidthChanged")
		]
		public event ColumnWidthChangedEventHandler ColumnWidthChanged {
			add { this.Events.AddHandler(columnWidthChanged, value); }
			remove { this.Events.RemoveHandler(columnWidthChanged, value); }
		}
		#endregion
		#region GetStateImage Event
		/// <summary>
		/// GetStateImage and GetSelectImage use different delegate types and different keys. A
		/// handler for one never sees requests for the other.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListGetStateImage")
		]
		public event GetStateImageEventHandler GetStateImage {
			add { this.Events.AddHandler(getStateImage, value); }
			remove { this.Events.RemoveHandler(getStateImage, value); }
		}
		#endregion
		#region GetSelectImage Event
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListGetSelectImage")
		]
		public event GetSelectImageEventHandler GetSelectImage {
			add { this.Events.AddHandler(getSelectImage, value); }
			remove { this.Events.RemoveHandler(getSelectImage, value); }
		}
		#endregion
		#region StateImageClick Event
		/// <summary>
		/// StateImageClick and SelectImageClick share the NodeClickEventHandler type but use
		/// separate keys, so a single method can be attached to both and will run for either.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListStateImageClick")
		]
		public event NodeClickEventHandler StateImageClick {
			add { this.Events.AddHandler(stateImageClick, value); }
			remove { this.Events.RemoveHandler(stateImageClick, value); }
		}
		#endregion
		#region SelectImageClick Event
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListSelectImageClick")
		]
		public event NodeClickEventHandler SelectImageClick {
			add { this.Events.AddHandler(selectImageClick, value); }
			remove { this.Events.RemoveHandler(selectImageClick, value); }
		}
		#endregion
		#region GetPreviewText Event
		/// <summary>
		/// The handler chain lives under the getPreviewText key.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListGetPreviewText")
		]
		public event GetPreviewTextEventHandler GetPreviewText {
			add { this.Events.AddHandler(getPreviewText, value); }
			remove { this.Events.RemoveHandler(getPreviewText, value); }
		}
		#endregion
		#region MeasurePreviewHeight Event
		/// <summary>
		/// This event's handlers are kept under the measurePreviewHeight key.
		/// </summary>
		[
		Category("Data"), DevExpressXtraTreeListLocalizedDescription("TreeListMeasurePreviewHeight")
		]
		public event NodePreviewHeightEventHandler MeasurePreviewHeight {
			add { this.Events.AddHandler(measurePreviewHeight, value); }
			remove { this.Events.RemoveHandler(measurePreviewHeight, value); }
		}
		#endregion
		#region GetCustomSummaryValue Event
		/// <summary>
		/// Its handlers live under the getCustomSummaryValue key, separate from the print variant.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListGetCustomSummaryValue")
		]
		public event GetCustomSummaryValueEventHandler GetCustomSummaryValue {
			add { this.Events.AddHandler(getCustomSummaryValue, value); }
			remove { this.Events.RemoveHandler(getCustomSummaryValue, value); }
		}
		#endregion
		#region CreateCustomNode Event
		/// <summary>
		/// C# allows a trailing comma inside an attribute list, so this block compiles as written.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListCreateCustomNode"),
		]
		public event CreateCustomNodeEventHandler CreateCustomNode {
			add { this.Events.AddHandler(createCustomNode, value); }
			remove { this.Events.RemoveHandler(createCustomNode, value); }
		}
		#endregion
		#region GetPrintPreviewText Event
		/// <summary>
		/// GetPrintPreviewText uses the same delegate type as GetPreviewText but its own key. A
		/// handler attached only to GetPreviewText does not receive print requests.
		/// </summary>
		[
		Category("Printing"), DevExpressXtraTreeListLocalizedDescription("TreeListGetPrintPreviewText")
		]
		public event GetPreviewTextEventHandler GetPrintPreviewText {
			add { this.Events.AddHandler(getPrintPreviewText, value); }
			remove { this.Events.RemoveHandler(getPrintPreviewText, value); }
		}
		#endregion
		#region GetPrintCustomSummaryValue Event
		/// <summary>
		/// GetPrintCustomSummaryValue uses the same delegate type as GetCustomSummaryValue but is
		/// stored under a different key. Screen and print summaries therefore need separate
		/// subscriptions.
		/// </summary>
		[
		Category("Printing"), DevExpressXtraTreeListLocalizedDescription("TreeListGetPrintCustomSummaryValue")
		]
		public event GetCustomSummaryValueEventHandler GetPrintCustomSummaryValue {
			add { this.Events.AddHandler(getPrintCustomSummaryValue, value); }
			remove { this.Events.RemoveHandler(getPrintCustomSummaryValue, value); }
		}
		#endregion
		#region GetCustomNodeCellEdit Event
		/// <summary>
		/// This obsolete event stores handlers under customNodeCellEdit, the same key as
		/// CustomNodeCellEdit, so both names feed one chain. A handler added through one name can
		/// be removed through the other. EditorBrowsable(Never) and Browsable(false) hide it from
		/// IntelliSense and the property grid, and any use produces the compiler warning text given
		/// in the Obsolete attribute.
		/// </summary>
		[
		EditorBrowsable(EditorBrowsableState.Never), Browsable(false),
		Obsolete("You must use the CustomNodeCellEdit event instead")
		]
		public event GetCustomNodeCellEditEventHandler GetCustomNodeCellEdit {
			// Adding here is identical to adding through CustomNodeCellEdit because both accessors
			// use the same key.
			add { this.Events.AddHandler(customNodeCellEdit, value); }
			remove { this.Events.RemoveHandler(customNodeCellEdit, value); }
		}
		#endregion
		#region CustomNodeCellEdit Event
		[
		Category("Editor"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomNodeCellEdit")
		]
		public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit {
			add { this.Events.AddHandler(customNodeCellEdit, value); }
			remove { this.Events.RemoveHandler(customNodeCellEdit, value); }
		}
		#endregion
		#region CustomNodeCellEditForEditing Event
		/// <summary>
		/// CustomNodeCellEditForEditing has the same delegate type as CustomNodeCellEdit but its
		/// own key. Handlers on one never run when the other is raised.
		/// </summary>
		[
		Category("Editor"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomNodeCellEditForEditing")
		]
		public event GetCustomNodeCellEditEventHandler CustomNodeCellEditForEditing {
			add { this.Events.AddHandler(customNodeCellEditForEditing, value); }
			remove { this.Events.RemoveHandler(customNodeCellEditForEditing, value); }
		}
		#endregion
		#region GetCustomNodeCellStyle Event
		/// <summary>
		/// This obsolete event uses the nodeCellStyle key, the same as NodeCellStyle. Subscribing
		/// through both names with one method attaches it twice, so it runs twice.
		/// </summary>
		[
		EditorBrowsable(EditorBrowsableState.Never), Browsable(false),
		Obsolete("You must use the NodeCellStyle event instead")
		]
		public event GetCustomNodeCellStyleEventHandler GetCustomNodeCellStyle {
			add { this.Events.AddHandler(nodeCellStyle, value); }
			remove { this.Events.RemoveHandler(nodeCellStyle, value); }
		}
		#endregion
		#region NodeCellStyle Event
		/// <summary>
		/// NodeCellStyle shares its handler chain with the obsolete GetCustomNodeCellStyle above.
		/// </summary>
		[
		Category("Appearance"), DevExpressXtraTreeListLocalizedDescription("TreeListNodeCellStyle")
		]
		public event GetCustomNodeCellStyleEventHandler NodeCellStyle {
			add { this.Events.AddHandler(nodeCellStyle, value); }
			remove { this.Events.RemoveHandler(nodeCellStyle, value); }
		}
		#endregion
		#region GetNodeDisplayValue Event
		/// <summary>
		/// Its handlers are stored under the getNodeDisplayValue key.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListGetNodeDisplayValue")
		]
		public event GetNodeDisplayValueEventHandler GetNodeDisplayValue {
			add { this.Events.AddHandler(getNodeDisplayValue, value); }
			remove { this.Events.RemoveHandler(getNodeDisplayValue, value); }
		}
		#endregion

		#region BeforeExpand Event
		/// <summary>
		/// The Before and After expand and collapse events each have their own key. Subscribing to
		/// BeforeExpand does not also subscribe to AfterExpand.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListBeforeExpand"),
		]
		public event BeforeExpandEventHandler BeforeExpand {
			add { this.Events.AddHandler(beforeExpand, value); }
			remove { this.Events.RemoveHandler(beforeExpand, value); }
		}
		#endregion
		#region BeforeCollapse Event
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListBeforeCollapse")
		]
		public event BeforeCollapseEventHandler BeforeCollapse {
			add { this.Events.AddHandler(beforeCollapse, value); }
			remove { this.Events.RemoveHandler(beforeCollapse, value); }
		}
		#endregion
		#region BeforeDragNode Event
		/// <summary>
		/// BeforeDragNode and AfterDragNode use different delegate types and different keys.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListBeforeDragNode")
		]
		public event BeforeDragNodeEventHandler BeforeDragNode {
			add { this.Events.AddHandler(beforeDragNode, value); }
			remove { this.Events.RemoveHandler(beforeDragNode, value); }
		}
		#endregion
		#region BeforeFocusNode Event
		/// <summary>
		/// BeforeFocusNode has a different delegate type from AfterFocusNode, which uses the plain
		/// NodeEventHandler.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListBeforeFocusNode")
		]
		public event BeforeFocusNodeEventHandler BeforeFocusNode {
			add { this.Events.AddHandler(beforeFocusNode, value); }
			remove { this.Events.RemoveHandler(beforeFocusNode, value); }
		}
		#endregion
		#region AfterExpand Event
		/// <summary>
		/// AfterExpand, AfterCollapse, AfterDragNode, AfterFocusNode and AfterCheckNode all use
		/// NodeEventHandler, so one method can serve any of them when it is attached to each one.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListAfterExpand")
		]
		public event NodeEventHandler AfterExpand {
			add { this.Events.AddHandler(afterExpand, value); }
			remove { this.Events.RemoveHandler(afterExpand, value); }
		}
		#endregion
		#region AfterCollapse Event
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListAfterCollapse")
		]
		public event NodeEventHandler AfterCollapse {
			add { this.Events.AddHandler(afterCollapse, value); }
			remove { this.Events.RemoveHandler(afterCollapse, value); }
		}
		#endregion
		#region AfterDragNode Event
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListAfterDragNode")
		]
		public event NodeEventHandler AfterDragNode {
			add { this.Events.AddHandler(afterDragNode, value); }
			remove { this.Events.RemoveHandler(afterDragNode, value); }
		}
		#endregion
		#region AfterFocusNode Event
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListAfterFocusNode")
		]
		public event NodeEventHandler AfterFocusNode {
			add { this.Events.AddHandler(afterFocusNode, value); }
			remove { this.Events.RemoveHandler(afterFocusNode, value); }
		}
		#endregion

		#region BeforeCheckNode Event
		/// <summary>
		/// BeforeCheckNode uses CheckNodeEventHandler, and its pair AfterCheckNode uses
		/// NodeEventHandler. They are kept under separate keys.
		/// </summary>
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListBeforeCheckNode")
		]
		public event CheckNodeEventHandler BeforeCheckNode {
			add { this.Events.AddHandler(beforeCheckNode, value); }
			remove { this.Events.RemoveHandler(beforeCheckNode, value); }
		}
		#endregion
		#region AfterCheckNode Event
		[
		Category("Nodes"), DevExpressXtraTreeListLocalizedDescription("TreeListAfterCheckNode")
		]
		public event NodeEventHandler AfterCheckNode {
			add { this.Events.AddHandler(afterCheckNode, value); }
			remove { this.Events.RemoveHandler(afterCheckNode, value); }
		}
		#endregion

		#region CalcNodeHeight Event
		/// <summary>
		/// The Category attribute lists CalcNodeHeight under "Behavior" in the property grid.
		/// </summary>
		[
		Category("Behavior"), DevExpressXtraTreeListLocalizedDescription("TreeListCalcNodeHeight")
		]
		public event CalcNodeHeightEventHandler CalcNodeHeight {
			add { this.Events.AddHandler(calcNodeHeight, value); }
			remove { this.Events.RemoveHandler(calcNodeHeight, value); }
		}
		#endregion

		#region NodeChanged Event
		/// <summary>
		/// This event's handlers are stored under the nodeChanged key.
		/// </summary>
		[
		Category("Property Changed"), DevExpressXtraTreeListLocalizedDescription("TreeListNodeChanged")
		]
		public event NodeChangedEventHandler NodeChanged {
			add { this.Events.AddHandler(nodeChanged, value); }
			remove { this.Events.RemoveHandler(nodeChanged, value); }
		}
		#endregion
		#region FocusedNodeChanged Event
		/// <summary>
		/// FocusedNodeChanged is also named in the class's DefaultEvent attribute, so the designer
		/// generates a handler for it when the control is double-clicked.
		/// </summary>
		[
		Category("Property Changed"), DevExpressXtraTreeListLocalizedDescription("TreeListFocusedNodeChanged")
		]
		public event FocusedNodeChangedEventHandler FocusedNodeChanged {
			add { this.Events.AddHandler(focusedNodeChanged, value); }
			remove { this.Events.RemoveHandler(focusedNodeChanged, value); }
		}
		#endregion
		#region FocusedColumnChanged Event
		/// <summary>
		/// Focus changes for columns use a separate key and delegate type from focus changes for
		/// nodes.
		/// </summary>
		[
		Category("Property Changed"), DevExpressXtraTreeListLocalizedDescription("TreeListFocusedColumnChanged")
		]
		public event FocusedColumnChangedEventHandler FocusedColumnChanged {
			add { this.Events.AddHandler(focusedColumnChanged, value); }
			remove { this.Events.RemoveHandler(focusedColumnChanged, value); }
		}
		#endregion
		#region CompareNodeValues Event
		/// <summary>
		/// Handlers are stored under the compareNodeValues key.
		/// </summary>
		[
		Category("Behavior"), DevExpressXtraTreeListLocalizedDescription("TreeListCompareNodeValues")
		]
		public event CompareNodeValuesEventHandler CompareNodeValues {
			add { this.Events.AddHandler(compareNodeValues, value); }
			remove { this.Events.RemoveHandler(compareNodeValues, value); }
		}
		#endregion

		#region ValidatingEditor Event
		/// <summary>
		/// ValidatingEditor uses the editors library's BaseContainerValidateEditorEventHandler type
		/// rather than a TreeList-specific delegate.
		/// </summary>
		[
		Category("Editor"), DevExpressXtraTreeListLocalizedDescription("TreeListValidatingEditor")
		]
		public event DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler ValidatingEditor {
			add { this.Events.AddHandler(validatingEditor, value); }
			remove { this.Events.RemoveHandler(validatingEditor, value); }
		}
		#endregion
		#region InvalidValueException Event
		/// <summary>
		/// A trailing comma ends this attribute list as well, which C# permits.
		/// InvalidValueException uses the editors library's delegate type.
		/// </summary>
		[
		Category("Action"), DevExpressXtraTreeListLocalizedDescription("TreeListInvalidValueException"),
		]
		public event DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler InvalidValueException {
			add { this.Events.AddHandler(invalidValueException, value); }
			remove { this.Events.RemoveHandler(invalidValueException, value); }
		}
		#endregion
		#region InvalidNodeException Event
		/// <summary>
		/// InvalidNodeException uses a TreeList-specific delegate and a key separate from
		/// InvalidValueException.
		/// </summary>
		[
		Category("Action"), DevExpressXtraTreeListLocalizedDescription("TreeListInvalidNodeException")
		]
		public event InvalidNodeExceptionEventHandler InvalidNodeException {
			add { this.Events.AddHandler(invalidNodeException, value); }
			remove { this.Events.RemoveHandler(invalidNodeException, value); }
		}
		#endregion

		#region ValidateNode Event
		/// <summary>
		/// Handlers live under the validateNode key, separate from the editor validation event.
		/// </summary>
		[
		Category("Action"), DevExpressXtraTreeListLocalizedDescription("TreeListValidateNode")
		]
		public event ValidateNodeEventHandler ValidateNode {
			add { this.Events.AddHandler(validateNode, value); }
			remove { this.Events.RemoveHandler(validateNode, value); }
		}
		#endregion
		#region SelectionChanged Event
		/// <summary>
		/// SelectionChanged uses the plain System.EventHandler, so subscribers receive only the
		/// sender and an EventArgs and must query the control for details.
		/// </summary>
		[
		Category("Property Changed"), DevExpressXtraTreeListLocalizedDescription("TreeListSelectionChanged")
		]
		public event System.EventHandler SelectionChanged {
			add { this.Events.AddHandler(selectionChanged, value); }
			remove { this.Events.RemoveHandler(selectionChanged, value); }
		}
		#endregion
		#region StateChanged Event
		/// <summary>
		/// StateChanged is also a plain System.EventHandler stored under its own key.
		/// </summary>
		[
		Category("Property Changed"), DevExpressXtraTreeListLocalizedDescription("TreeListStateChanged")
		]
		public event System.EventHandler StateChanged {
			add { this.Events.AddHandler(stateChanged, value); }
			remove { this.Events.RemoveHandler(stateChanged, value); }
		}
		#endregion

		#region DragCancelNode Event
		/// <summary>
		/// DragCancelNode uses System.EventHandler, unlike the node-typed drag events above.
		/// </summary>
		[
		Category("Drag Drop"), DevExpressXtraTreeListLocalizedDescription("TreeListDragCancelNode")
		]
		public event System.EventHandler DragCancelNode {
			add { this.Events.AddHandler(dragCancelNode, value); }
			remove { this.Events.RemoveHandler(dragCancelNode, value); }
		}
		#endregion
		#region CalcNodeDragImageIndex Event
		/// <summary>
		/// CalcNodeDragImageIndex is grouped under "Drag Drop" in the property grid and kept under
		/// its own key.
		/// </summary>
		[
		Category("Drag Drop"), DevExpressXtraTreeListLocalizedDescription("TreeListCalcNodeDragImageIndex")
		]
		public event CalcNodeDragImageIndexEventHandler CalcNodeDragImageIndex {
			add { this.Events.AddHandler(calcNodeDragImageIndex, value); }
			remove { this.Events.RemoveHandler(calcNodeDragImageIndex, value); }
		}
		#endregion

		#region ShowCustomizationForm Event
		/// <summary>
		/// ShowCustomizationForm and HideCustomizationForm are separate plain EventHandler events
		/// with separate keys.
		/// </summary>
		[
		Category("Behavior"), DevExpressXtraTreeListLocalizedDescription("TreeListShowCustomizationForm")
		]
		public event System.EventHandler ShowCustomizationForm {
			add { this.Events.AddHandler(showCustomizationForm, value); }
			remove { this.Events.RemoveHandler(showCustomizationForm, value); }
		}
		#endregion
		#region HideCustomizationForm Event
		[
		Category("Behavior"), DevExpressXtraTreeListLocalizedDescription("TreeListHideCustomizationForm")
		]
		public event System.EventHandler HideCustomizationForm {
			add { this.Events.AddHandler(hideCustomizationForm, value); }
			remove { this.Events.RemoveHandler(hideCustomizationForm, value); }
		}
		#endregion
		#region ColumnButtonClick Event
		/// <summary>
		/// ColumnButtonClick is a plain System.EventHandler, so no column information travels in
		/// the event arguments.
		/// </summary>
		[
		Category("Behavior"), DevExpressXtraTreeListLocalizedDescription("TreeListColumnButtonClick")
		]
		public event System.EventHandler ColumnButtonClick {
			add { this.Events.AddHandler(columnButtonClick, value); }
			remove { this.Events.RemoveHandler(columnButtonClick, value); }
		}
		#endregion
		#region ShownEditor
		/// <summary>
		/// ShownEditor and HiddenEditor use plain EventHandler and separate keys.
		/// </summary>
		[
		Category("Editor"), DevExpressXtraTreeListLocalizedDescription("TreeListShownEditor")
		]
		public event System.EventHandler ShownEditor {
			add { this.Events.AddHandler(shownEditor, value); }
			remove { this.Events.RemoveHandler(shownEditor, value); }
		}
		#endregion
		#region HiddenEditor Event
		[
		Category("Editor"), DevExpressXtraTreeListLocalizedDescription("TreeListHiddenEditor")
		]
		public event System.EventHandler HiddenEditor {
			add { this.Events.AddHandler(hiddenEditor, value); }
			remove { this.Events.RemoveHandler(hiddenEditor, value); }
		}
		#endregion

		#region CustomDrawNodeIndicator Event
		/// <summary>
		/// The CustomDraw events each have their own delegate type and key, so a custom-draw
		/// handler must be attached to every element kind it should affect.
		/// </summary>
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawNodeIndicator")
		]
		public event CustomDrawNodeIndicatorEventHandler CustomDrawNodeIndicator {
			add { this.Events.AddHandler(customDrawNodeIndicator, value); }
			remove { this.Events.RemoveHandler(customDrawNodeIndicator, value); }
		}
		#endregion
		#region CustomDrawColumnHeader Event
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawColumnHeader")
		]
		public event CustomDrawColumnHeaderEventHandler CustomDrawColumnHeader {
			add { this.Events.AddHandler(customDrawColumnHeader, value); }
			remove { this.Events.RemoveHandler(customDrawColumnHeader, value); }
		}
		#endregion
		#region CustomDrawNodePreview Event
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawNodePreview")
		]
		public event CustomDrawNodePreviewEventHandler CustomDrawNodePreview {
			add { this.Events.AddHandler(customDrawNodePreview, value); }
			remove { this.Events.RemoveHandler(customDrawNodePreview, value); }
		}
		#endregion
		#region CustomDrawNodeCell Event
		/// <summary>
		/// Cell drawing has a key of its own, separate from the footer, indent and image drawing
		/// events.
		/// </summary>
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawNodeCell")
		]
		public event CustomDrawNodeCellEventHandler CustomDrawNodeCell {
			add { this.Events.AddHandler(customDrawNodeCell, value); }
			remove { this.Events.RemoveHandler(customDrawNodeCell, value); }
		}
		#endregion
		#region CustomDrawFooter Event
		/// <summary>
		/// CustomDrawFooter and CustomDrawRowFooter are distinct events with distinct keys.
		/// </summary>
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawFooter")
		]
		public event CustomDrawFooterEventHandler CustomDrawFooter {
			add { this.Events.AddHandler(customDrawFooter, value); }
			remove { this.Events.RemoveHandler(customDrawFooter, value); }
		}
		#endregion
		#region CustomDrawRowFooter Event
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawRowFooter")
		]
		public event CustomDrawRowFooterEventHandler CustomDrawRowFooter {
			add { this.Events.AddHandler(customDrawRowFooter, value); }
			remove { this.Events.RemoveHandler(customDrawRowFooter, value); }
		}
		#endregion
		#region CustomDrawNodeIndent Event
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawNodeIndent")
		]
		public event CustomDrawNodeIndentEventHandler CustomDrawNodeIndent {
			add { this.Events.AddHandler(customDrawNodeIndent, value); }
			remove { this.Events.RemoveHandler(customDrawNodeIndent, value); }
		}
		#endregion
		#region CustomDrawFooterCell Event
		/// <summary>
		/// Footer cells and row footer cells use separate delegate types and keys.
		/// </summary>
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawFooterCell")
		]
		public event CustomDrawFooterCellEventHandler CustomDrawFooterCell {
			add { this.Events.AddHandler(customDrawFooterCell, value); }
			remove { this.Events.RemoveHandler(customDrawFooterCell, value); }
		}
		#endregion
		#region CustomDrawRowFooterCell Event
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawRowFooterCell")
		]
		public event CustomDrawRowFooterCellEventHandler CustomDrawRowFooterCell {
			add { this.Events.AddHandler(customDrawRowFooterCell, value); }
			remove { this.Events.RemoveHandler(customDrawRowFooterCell, value); }
		}
		#endregion
		#region CustomDrawEmptyArea Event
		/// <summary>
		/// The empty-area drawing handlers are stored under the customDrawEmptyArea key.
		/// </summary>
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawEmptyArea")
		]
		public event CustomDrawEmptyAreaEventHandler CustomDrawEmptyArea {
			add { this.Events.AddHandler(customDrawEmptyArea, value); }
			remove { this.Events.RemoveHandler(customDrawEmptyArea, value); }
		}
		#endregion
		#region CustomDrawNodeImages Event
		/// <summary>
		/// CustomDrawNodeImages is the last event declared here. It follows the same add and remove
		/// pattern through Events under its own key.
		/// </summary>
		[
		Category("CustomDraw"), DevExpressXtraTreeListLocalizedDescription("TreeListCustomDrawNodeImages")
		]
		public event CustomDrawNodeImagesEventHandler CustomDrawNodeImages {
			add { this.Events.AddHandler(customDrawNodeImages, value); }
			remove { this.Events.RemoveHandler(customDrawNodeImages, value); }
		}
		#endregion
		#endregion
	}
	#endregion
}
