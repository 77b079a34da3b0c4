/*
 * Builds a tree of document map nodes from a document's bookmark tree and links each node to page
 * elements through a text tag. The builder walks the bookmarks recursively, copying each
 * bookmark's page index and text into a new node. The helper makes the tag by joining the page
 * index and an indices string with an underscore. It can also turn a brick on a page into such a
 * tag, or take the indices back out of a tag.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.XtraPrinting.Native {
	public class DocumentMapTreeViewNode {
		int pageIndex;
		string text;
		string associatedElementTag;
		IList<DocumentMapTreeViewNode> nodes;

		/// <summary>
		/// This constructor leaves Nodes null, so children cannot be added until Nodes is assigned.
		/// </summary>
		public DocumentMapTreeViewNode(){
		}
		public DocumentMapTreeViewNode(int pageIndex, string text, string associatedElementTag) {
			this.pageIndex = pageIndex;
			this.text = text;
			this.associatedElementTag = associatedElementTag;
			this.nodes = new List<DocumentMapTreeViewNode>();
		}
		public int PageIndex {
			get { return pageIndex; }
			set { pageIndex = value; }
		}
		public string Text {
			get { return text; }
			set { text = value; }
		}
		public string AssociatedElementTag {
			get { return associatedElementTag; }
			set { associatedElementTag = value; }
		}
		public IList<DocumentMapTreeViewNode> Nodes {
			get { return nodes; }
			set { nodes = value; }
		}
	}

	public static class DocumentMapTreeViewNodeBuilder {
		public static DocumentMapTreeViewNode Build(Document document) {
			// With no bookmarks there is no map at all, and the caller gets null rather than an
			// empty root.
			if(document.BookmarkNodes.Count == 0) return null;
			return CreateDocumentMapNode(document.BookmarkNodes.Owner);
		}
		/// <summary>
		/// Recurses depth first, so the result mirrors the bookmark tree's shape and child order.
		/// </summary>
		static DocumentMapTreeViewNode CreateDocumentMapNode(BookmarkNode bookmarkNode) {
			DocumentMapTreeViewNode node = new DocumentMapTreeViewNode(bookmarkNode.PageIndex,
				bookmarkNode.Text, DocumentMapTreeViewNodeHelper.GetAssociatedElementTagByIndices(bookmarkNode.Indices, bookmarkNode.PageIndex));
			foreach(BookmarkNode childNode in bookmarkNode.Nodes)
				node.Nodes.Add(CreateDocumentMapNode(childNode));
			return node;
		}
	}

	class DocumentMapTreeViewNodeHelper {
		public static string GetAssociatedElementTagByBrick(Page page, Brick brick, int pageIndex) {
			if(brick == null)
				return string.Empty;
			// A null brick yields an empty tag instead of one with only a page index.
			return GetAssociatedElementTagByIndices(BrickPagePairHelper.IndicesFromArray(BrickPagePairHelper.GetIndicesByBrick(page, brick)), pageIndex);
		}
		public static string GetAssociatedElementTagByIndices(string indices, int pageIndex) {
			// For page 3 and indices string S the tag is "3_S".
			return string.Format("{0}_{1}", pageIndex, indices);
		}
		public static string GetBrickIndicesByAssociatedElementTag(string tag) {
			// The split is at the first underscore; since the page index part has none, the
			// indices come back whole. For example, "3_S" gives "S".
			int x = tag.IndexOf("_");
			if(x < 0)
				return string.Empty;
			return tag.Substring(x+1);
		}
	}
}
