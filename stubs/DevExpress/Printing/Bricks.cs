// Stand-in for the brick/page/document model of the third-party printing library (not served here), written from the
// calls in src/DevExpress/XtraPrinting: bricks (BrickBase, Brick and its visual/text/panel/check-box kinds,
// CompositeBrick), pages, documents with their page list and bookmark tree, and the real iteration the fragments'
// enumerators build on (BrickBaseEnumerator, BrickIterator, NestedBrickIterator, NestedObjectEnumeratorBase,
// PageElementsEnumerator) plus brick/page pairs and their index paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraPrinting.BrickExporters;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting.NativeBricks;

namespace DevExpress.XtraPrinting {
	public interface IBrick { }

	/// <summary>Anything placed on a page. Rect is relative to the container; inner bricks sit at InnerBrickListOffset within it.</summary>
	[BrickExporter(typeof(BrickBaseExporter))]
	public class BrickBase {
		static readonly IList emptyList = new BrickBase[0];
		public RectangleF Rect { get; set; }
		public PointF Location {
			get { return Rect.Location; }
			set { Rect = new RectangleF(value, Rect.Size); }
		}
		public SizeF Size {
			get { return Rect.Size; }
			set { Rect = new RectangleF(Rect.Location, value); }
		}
		public bool Printed { get; set; } = true;
		public virtual IList InnerBrickList { get { return emptyList; } }
		public virtual PointF InnerBrickListOffset { get { return PointF.Empty; } }
		public virtual RectangleF GetViewRectangle() {
			return Rect;
		}
	}

	[BrickExporter(typeof(BrickExporter))]
	public class Brick : BrickBase, IBrick {
		readonly List<Brick> bricks = new List<Brick>();
		public PrintingSystemBase PrintingSystem { get; set; }
		/// <summary>Child bricks; their rectangles are relative to this brick.</summary>
		public IList Bricks { get { return bricks; } }
		public override IList InnerBrickList { get { return bricks; } }
		public virtual Brick GetRealBrick() {
			return this;
		}
	}

	[BrickExporter(typeof(VisualBrickExporter))]
	public class VisualBrick : Brick {
		BrickStyle style = new BrickStyle();
		public VisualBrick() { }
		public VisualBrick(BorderSide sides, float borderWidth, Color borderColor, Color backColor) {
			style.Sides = sides;
			style.BorderWidth = borderWidth;
			style.BorderColor = borderColor;
			style.BackColor = backColor;
		}
		public BrickStyle Style { get { return style; } set { style = value; } }
		public virtual string Text { get; set; }
		public string Url { get; set; }
	}

	[BrickExporter(typeof(TextBrickExporter))]
	public class TextBrick : VisualBrick {
		public TextBrick() { }
		public TextBrick(BorderSide sides, float borderWidth, Color borderColor, Color backColor, Color foreColor)
			: base(sides, borderWidth, borderColor, backColor) {
			Style.ForeColor = foreColor;
		}
	}

	[BrickExporter(typeof(PanelBrickExporter))]
	public class PanelBrick : VisualBrick { }

	/// <summary>A group of bricks that is not itself a Brick; pages are composite bricks.</summary>
	[BrickExporter(typeof(CompositeBrickExporter))]
	public class CompositeBrick : BrickBase {
		readonly List<BrickBase> innerBricks = new List<BrickBase>();
		internal List<BrickBase> InnerBricks { get { return innerBricks; } }
		public override IList InnerBrickList { get { return innerBricks; } }
	}

	public class Page : CompositeBrick {
		/// <summary>True while a document is sent to a printer; exporters then draw only Printed bricks.</summary>
		public static bool IsPrinting { get; set; }
		public Page() { }
		public Page(SizeF pageSize, RectangleF usefulPageRect) {
			Rect = new RectangleF(PointF.Empty, pageSize);
			UsefulPageRectF = usefulPageRect;
		}
		public RectangleF UsefulPageRectF { get; set; }
		/// <summary>The real bricks placed directly on the page.</summary>
		public IEnumerator GetEnumerator() {
			return new BrickEnumerator(this);
		}
	}
	public class PSPage : Page { }

	public class PageList : List<Page> { }

	public class BookmarkNode {
		readonly BookmarkNodeCollection nodes;
		public BookmarkNode(string text, int pageIndex, string indices) {
			Text = text;
			PageIndex = pageIndex;
			Indices = indices;
			nodes = new BookmarkNodeCollection(this);
		}
		public string Text { get; set; }
		public int PageIndex { get; set; }
		/// <summary>The brick index path within the page, e.g. "1,4".</summary>
		public string Indices { get; set; }
		public BookmarkNodeCollection Nodes { get { return nodes; } }
	}
	public class BookmarkNodeCollection : List<BookmarkNode> {
		public BookmarkNodeCollection(BookmarkNode owner) {
			Owner = owner;
		}
		public BookmarkNode Owner { get; private set; }
	}

	public class Document {
		readonly PageList pages = new PageList();
		readonly BookmarkNode rootBookmark;
		public Document() {
			rootBookmark = new BookmarkNode(string.Empty, -1, string.Empty);
		}
		public PageList Pages { get { return pages; } }
		/// <summary>The top-level bookmarks; their Owner is the document's root node.</summary>
		public BookmarkNodeCollection BookmarkNodes { get { return rootBookmark.Nodes; } }
	}

	public class PrintingDocument : Document {
		public PrintingDocument(PrintingSystemBase ps) {
			PrintingSystem = ps;
		}
		public PrintingSystemBase PrintingSystem { get; private set; }
		public bool IsCreating { get; set; }
		public event EventHandler ContentChanged;
		public event EventHandler AfterBuildDocument;
		public void AfterBuild() {
			IsCreating = false;
			if(AfterBuildDocument != null) AfterBuildDocument(this, EventArgs.Empty);
		}
		public void OnContentChanged() {
			if(ContentChanged != null) ContentChanged(this, EventArgs.Empty);
		}
	}
}
namespace DevExpress.XtraPrinting.NativeBricks {
	[BrickExporter(typeof(CheckBoxTextBrickExporter))]
	public class CheckBoxTextBrick : PanelBrick {
		public CheckState CheckState { get; set; }
		public string CheckStateText { get { return CheckState.ToString(); } }
	}
}
namespace DevExpress.XtraPrinting.Native {
	public interface IIndexedEnumerator : IEnumerator {
		int RealIndex { get; }
	}

	/// <summary>Walks the inner bricks of a composite brick, first to last unless GetEnumerator is overridden.</summary>
	public class BrickBaseEnumerator : IEnumerator {
		readonly List<BrickBase> bricks;
		IEnumerator enumerator;
		public BrickBaseEnumerator(CompositeBrick brick) {
			bricks = brick.InnerBricks;
		}
		protected virtual IEnumerator GetEnumerator(List<BrickBase> bricks) {
			return bricks.GetEnumerator();
		}
		IEnumerator Enumerator {
			get {
				if(enumerator == null)
					enumerator = GetEnumerator(bricks);
				return enumerator;
			}
		}
		public BrickBase CurrentBrick { get { return (BrickBase)Enumerator.Current; } }
		public virtual object Current { get { return Enumerator.Current; } }
		public virtual bool MoveNext() {
			return Enumerator.MoveNext();
		}
		public virtual void Reset() {
			enumerator = null;
		}
	}

	/// <summary>Walks one list of bricks; CurrentBrickRectangle is the brick's rectangle moved by the offset.</summary>
	public class BrickIterator {
		protected IList bricks;
		protected int fIndex;
		readonly PointF offset;
		public BrickIterator(IList bricks, PointF offset, RectangleF clipRect) {
			this.bricks = bricks;
			this.offset = offset;
			fIndex = -1;
		}
		public BrickBase CurrentBrick { get { return (BrickBase)bricks[fIndex]; } }
		public RectangleF CurrentBrickRectangle {
			get {
				RectangleF rect = CurrentBrick.GetViewRectangle();
				rect.Offset(offset);
				return rect;
			}
		}
		public virtual bool MoveNext() {
			fIndex++;
			return fIndex < bricks.Count;
		}
		public virtual void Reset() {
			fIndex = -1;
		}
	}

	/// <summary>
	/// Depth-first walk over bricks and all their inner bricks (a brick comes before its inner bricks); rectangles are
	/// absolute, i.e. offset by every enclosing brick's location and inner offset.
	/// </summary>
	public class NestedBrickIterator {
		readonly IList bricks;
		readonly Stack<BrickIterator> stack = new Stack<BrickIterator>();
		BrickIterator iterator;
		bool hasCurrent;
		public NestedBrickIterator(IList bricks) {
			this.bricks = bricks;
			Reset();
		}
		protected virtual BrickIterator CreateBrickIterator(IList bricks, PointF offset, RectangleF clipRect) {
			return new BrickIterator(bricks, offset, clipRect);
		}
		public BrickBase CurrentBrick { get { return iterator.CurrentBrick; } }
		public RectangleF CurrentBrickRectangle { get { return iterator.CurrentBrickRectangle; } }
		public bool MoveNext() {
			if(hasCurrent) {
				BrickBase brick = iterator.CurrentBrick;
				IList inner = brick.InnerBrickList;
				if(inner != null && inner.Count > 0) {
					RectangleF rect = iterator.CurrentBrickRectangle;
					PointF innerOffset = brick.InnerBrickListOffset;
					stack.Push(iterator);
					iterator = CreateBrickIterator(inner, new PointF(rect.X + innerOffset.X, rect.Y + innerOffset.Y), RectangleF.Empty);
				}
			}
			while(!iterator.MoveNext()) {
				if(stack.Count == 0) {
					hasCurrent = false;
					return false;
				}
				iterator = stack.Pop();
			}
			hasCurrent = true;
			return true;
		}
		public void Reset() {
			stack.Clear();
			iterator = CreateBrickIterator(bricks, PointF.Empty, RectangleF.Empty);
			hasCurrent = false;
		}
	}

	/// <summary>Depth-first walk over the given objects and, below each, the objects GetNestedObjects gives for it.</summary>
	public abstract class NestedObjectEnumeratorBase : IEnumerator {
		readonly object[] objects;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		IEnumerator enumerator;
		bool hasCurrent;
		protected NestedObjectEnumeratorBase(object[] objects) {
			this.objects = objects;
		}
		protected abstract IList GetNestedObjects();
		object IEnumerator.Current { get { return enumerator.Current; } }
		public bool MoveNext() {
			if(enumerator == null)
				enumerator = objects.GetEnumerator();
			else if(hasCurrent) {
				IList nested = GetNestedObjects();
				if(nested != null && nested.Count > 0) {
					stack.Push(enumerator);
					enumerator = nested.GetEnumerator();
				}
			}
			while(!enumerator.MoveNext()) {
				if(stack.Count == 0) {
					hasCurrent = false;
					return false;
				}
				enumerator = stack.Pop();
			}
			hasCurrent = true;
			return true;
		}
		public void Reset() {
			stack.Clear();
			enumerator = null;
			hasCurrent = false;
		}
	}

	/// <summary>Walks the elements of every page in turn; Page is the page being walked.</summary>
	public abstract class PageElementsEnumerator : IEnumerator {
		readonly IList pages;
		int pageIndex = -1;
		IEnumerator elements;
		protected PageElementsEnumerator(IList pages) {
			this.pages = pages;
		}
		public Page Page { get { return (Page)pages[pageIndex]; } }
		protected abstract IEnumerator GetPageElementsEnumerator();
		public object Current { get { return elements.Current; } }
		public bool MoveNext() {
			while(elements == null || !elements.MoveNext()) {
				if(pageIndex + 1 >= pages.Count) {
					elements = null;
					pageIndex = pages.Count;
					return false;
				}
				pageIndex++;
				elements = GetPageElementsEnumerator();
			}
			return true;
		}
		public void Reset() {
			pageIndex = -1;
			elements = null;
		}
	}

	public class BrickPagePair {
		protected BrickPagePair(Brick brick, Page page) {
			Brick = brick;
			Page = page;
		}
		public Brick Brick { get; private set; }
		public Page Page { get; private set; }
		public static BrickPagePair Create(Brick brick, Page page) {
			return new BrickPagePair(brick, page);
		}
	}
	public class BrickPagePairCollection : List<BrickPagePair> {
		/// <summary>Sorts with a non-generic comparer (null: the items' own IComparable order).</summary>
		public void Sort(IComparer comparer) {
			ArrayList.Adapter(this).Sort(comparer);
		}
	}
	public static class BrickPagePairHelper {
		/// <summary>The index path from the page down to the brick through the inner brick lists; empty when not found.</summary>
		public static int[] GetIndicesByBrick(Page page, Brick brick) {
			List<int> path = new List<int>();
			return FindPath(page.InnerBrickList, brick, path) ? path.ToArray() : new int[0];
		}
		static bool FindPath(IList bricks, BrickBase target, List<int> path) {
			for(int i = 0; i < bricks.Count; i++) {
				BrickBase brick = (BrickBase)bricks[i];
				path.Add(i);
				if(brick == target || FindPath(brick.InnerBrickList, target, path))
					return true;
				path.RemoveAt(path.Count - 1);
			}
			return false;
		}
		public static string IndicesFromArray(int[] indices) {
			return string.Join(",", Array.ConvertAll(indices, i => i.ToString(System.Globalization.CultureInfo.InvariantCulture)));
		}
	}
}
