/*
 * Checks that obsolete tree list events store handlers under the same event-list keys as their
 * replacements. It also covers two accessibility pieces: the per-kind child counts of ChildrenInfo
 * and the states that a tab page's accessible object reports. A tree list subclass exposes the
 * protected handler list and the static key objects, so handlers can be read and invoked directly.
 */
using System;
using System.Windows.Forms;
using DevExpress.Accessibility;
using DevExpress.Accessibility.Tab;
using DevExpress.XtraEditors.Design;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using Xunit;

namespace DevExpress.UI.Tests {
	public class TreeListEventTests {
		class ProbeTree : TreeList {
			public Delegate Handlers(object key) { return Events[key]; }
			public static object CellEdit { get { return customNodeCellEdit; } }
			public static object CellEditForEditing { get { return customNodeCellEditForEditing; } }
			public static object CellStyle { get { return nodeCellStyle; } }
		}
#pragma warning disable 618
		[Fact]
		public void ObsoleteEventsShareTheKeysOfTheirReplacements() {
			using(ProbeTree tree = new ProbeTree()) {
				int calls = 0;
				GetCustomNodeCellEditEventHandler edit = (s, e) => calls++;
				// A handler added through the obsolete GetCustomNodeCellEdit is stored under the
				// CustomNodeCellEdit key and can be removed through CustomNodeCellEdit. The key
				// for editing stays empty.
				tree.GetCustomNodeCellEdit += edit;
				((GetCustomNodeCellEditEventHandler)tree.Handlers(ProbeTree.CellEdit))(tree, null);
				Assert.Equal(1, calls);
				Assert.Null(tree.Handlers(ProbeTree.CellEditForEditing));
				tree.CustomNodeCellEdit -= edit;
				Assert.Null(tree.Handlers(ProbeTree.CellEdit));
				GetCustomNodeCellStyleEventHandler style = (s, e) => calls++;
				// The same style handler added through NodeCellStyle and again through
				// GetCustomNodeCellStyle sits twice under one key, so one call of the combined
				// delegate runs it twice and takes calls from 1 to 3.
				tree.NodeCellStyle += style;
				tree.GetCustomNodeCellStyle += style;
				((GetCustomNodeCellStyleEventHandler)tree.Handlers(ProbeTree.CellStyle))(tree, null);
				Assert.Equal(3, calls);
			}
		}
#pragma warning restore 618
	}

	public class AccessibilityTests {
		[Fact]
		public void ChildrenInfoCountsKindsAndDropsEmptyOnes() {
			// Count sums over all kinds: 2 rows + 3 cells = 5.
			ChildrenInfo info = new ChildrenInfo("rows", 2);
			info["cells"] = 3;
			Assert.Equal(5, info.Count);
			// A negative count drops that kind, leaving 3 rather than -1. Equality compares kinds
			// and counts, and once cells is set to 0 the info equals an empty one.
			info["rows"] = -4;
			Assert.Equal(3, info.Count);
			Assert.Equal(new ChildrenInfo("cells", 3), info);
			Assert.NotEqual(new ChildrenInfo("rows", 3), info);
			info["cells"] = 0;
			Assert.Equal(new ChildrenInfo(), info);
		}
		[Fact]
		public void OnlyTheSelectedTabPageIsReportedSelected() {
			using(Form form = new Form()) {
				// Builds a tab control on the form with pages captioned One and Two. The first
				// page reports selected and focused, the second only focusable and selectable.
				XtraTabControl tabs = FramesUtils.CreateTabProperty(form, new Control[] { new Label(), null }, new[] { "One", "Two" });
				AccessibleStates first = new TabPageAccessible(tabs.TabPages[0]).State;
				AccessibleStates second = new TabPageAccessible(tabs.TabPages[1]).State;
				Assert.Equal(AccessibleStates.Selected | AccessibleStates.Focused | AccessibleStates.Focusable | AccessibleStates.Selectable, first);
				Assert.Equal(AccessibleStates.Focusable | AccessibleStates.Selectable, second);
				Assert.Equal(AccessibleRole.PageTab, new TabPageAccessible(tabs.TabPages[1]).Role);
				// The user info helper returns the accessible name set on the page.
				tabs.TabPages[0].AccessibleName = "Page";
				Assert.Equal("Page", ((IDXAccessibleUserInfo)new AccessibleUserInfoHelper(tabs.TabPages[0])).AccessibleName);
			}
		}
	}
}
