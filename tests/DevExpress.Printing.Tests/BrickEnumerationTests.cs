/*
 * Builds small pages of text bricks and checks how the brick enumerators, nested iterators,
 * document-wide enumeration, selection and document map builder visit, order and place those
 * bricks. MakePage is the shared fixture: a page holding brick a with child a1, a plain
 * CompositeBrick, and b. Every test therefore sees one nested child and one item that the flat
 * enumerators skip. Walk drains any IEnumerator into a list so that whole sequences can be
 * compared at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting.Native.Navigation;
using Xunit;

namespace DevExpress.Printing.Tests
{
    // A brick enumeration and iteration
    public class BrickEnumerationTests
    {
        static TextBrick Text(string text, float x, float y)
        {
            // Every fixture brick is 10 by 10, so an absolute rectangle differs from the local one
            // only by its offset.
            return new TextBrick { Text = text, Rect = new RectangleF(x, y, 10, 10) };
        }

        // page: a (child a1), a non-Brick composite, b
        static Page MakePage(out TextBrick a, out TextBrick a1, out TextBrick b)
        {
            Page page = new Page(new SizeF(100, 100), new RectangleF(0, 0, 50, 50));
            a = Text("a", 10, 10);
            a1 = Text("a1", 2, 3);
            // a1's position (2,3) is relative to a, which puts it at (12,13) on the page.
            a.Bricks.Add(a1);
            b = Text("b", 60, 60);
            page.InnerBrickList.Add(a);
            // A CompositeBrick is not a Brick, so the flat enumerators leave it out while the
            // nested iterators still return it.
            page.InnerBrickList.Add(new CompositeBrick());
            page.InnerBrickList.Add(b);
            return page;
        }

        static List<object> Walk(IEnumerator e)
        {
            List<object> items = new List<object>();
            while (e.MoveNext()) items.Add(e.Current);
            return items;
        }

        [Fact]
        public void BrickEnumeratorsSkipNonBricksForwardAndReversed()
        {
            TextBrick a, a1, b;
            Page page = MakePage(out a, out a1, out b);
            // Flat enumerators stay on the top level: a1 is not returned, and the composite is
            // skipped in both directions.
            Assert.Equal(new object[] { a, b }, Walk(new BrickEnumerator(page)));
            Assert.Equal(new object[] { b, a }, Walk(new ReversedBrickEnumerator(page)));
            // An empty composite gives an empty sequence rather than an error.
            Assert.Empty(Walk(new ReversedBrickEnumerator(new CompositeBrick())));
        }

        [Fact]
        public void NestedIteratorsVisitChildrenWithAbsoluteRectangles()
        {
            TextBrick a, a1, b;
            Page page = MakePage(out a, out a1, out b);
            List<BrickBase> forward = new List<BrickBase>(), reversed = new List<BrickBase>();
            NestedBrickIterator it = new NestedBrickIterator(new[] { page });
            while (it.MoveNext())
            {
                forward.Add(it.CurrentBrick);
                // a's offset (10,10) plus a1's local (2,3) gives (12,13); the size stays 10 by 10.
                if (it.CurrentBrick == a1) Assert.Equal(new RectangleF(12, 13, 10, 10), it.CurrentBrickRectangle);
            }
            NestedBrickIterator rit = new ReversedNestedBrickIterator(new[] { page });
            while (rit.MoveNext()) reversed.Add(rit.CurrentBrick);
            // Depth-first order: the page comes first, then each child followed by its own
            // children.
            Assert.Equal(new BrickBase[] { page, a, a1, page.InnerBrickList[1] as BrickBase, b }, forward);
            // Reversing flips only the sibling order; a child still comes after its parent, so a1
            // follows a.
            Assert.Equal(new BrickBase[] { page, b, page.InnerBrickList[1] as BrickBase, a, a1 }, reversed);
            // Starting from a brick, the enumerator yields that brick itself before its children.
            Assert.Equal(new object[] { a, a1 }, Walk(new NestedBricksEnumerator(a)));
        }

        class TextSelector : BrickSelector
        {
            public List<RectangleF> Visible = new List<RectangleF>();
            /// <summary>
            /// Records every visible rectangle it is asked about and rejects only a1, so a1 never
            /// appears among the selected pairs.
            /// </summary>
            public override bool CanSelect(Brick brick, RectangleF brickRect, RectangleF visibleRect)
            {
                Visible.Add(visibleRect);
                return ((VisualBrick)brick).Text != "a1";
            }
        }

        class ByTextDescending : IComparer
        {
            public int Compare(object x, object y)
            {
                // Compares y to x, so the sort runs from the highest text down: d, c, b, a.
                return string.CompareOrdinal(((VisualBrick)((BrickPagePair)y).Brick).Text, ((VisualBrick)((BrickPagePair)x).Brick).Text);
            }
        }

        [Fact]
        public void DocumentEnumerationSelectionAndMapFollowPages()
        {
            TextBrick a, a1, b, c, c1, d;
            Document doc = new Document();
            doc.Pages.Add(MakePage(out a, out a1, out b));
            doc.Pages.Add(MakePage(out c, out c1, out d));
            c.Text = "c";
            d.Text = "d";
            // Across pages, the enumerator keeps page order and applies the flat rules on each
            // page: no children, no composites.
            Assert.Equal(new object[] { a, b, c, d }, Walk(new DocumentBrickEnumerator(doc)));

            TextSelector selector = new TextSelector();
            BrickPagePairCollection pairs = NavigateHelper.SelectBrickPagePairs(doc, selector, new ByTextDescending());
            // a1 and c1 are rejected by the selector and the composites are not Bricks; the rest
            // are sorted by text, highest first.
            Assert.Equal(new Brick[] { d, c, b, a }, pairs.ConvertAll(p => p.Brick));
            // Each pair keeps the page its brick came from; d sits on the second page.
            Assert.Same(doc.Pages[1], pairs[0].Page);
            // b lies outside the useful page area (0,0,50,50): its visible part is empty
            Assert.Contains(RectangleF.Empty, selector.Visible);

            // A document without bookmark nodes yields no map at all.
            Assert.Null(DocumentMapTreeViewNodeBuilder.Build(doc));
            BookmarkNode chapter = new BookmarkNode("Chapter", 1, "0,0");
            chapter.Nodes.Add(new BookmarkNode("Section", 1, "2"));
            doc.BookmarkNodes.Add(chapter);
            DocumentMapTreeViewNode root = DocumentMapTreeViewNodeBuilder.Build(doc);
            DocumentMapTreeViewNode node = root.Nodes[0];
            // The tag joins the node's second and third arguments with an underscore: 1 and "0,0"
            // give "1_0,0".
            Assert.Equal("1_0,0", node.AssociatedElementTag);
            Assert.Equal("Section", node.Nodes[0].Text);
            // Child nodes are tagged the same way: 1 and "2" give "1_2".
            Assert.Equal("1_2", node.Nodes[0].AssociatedElementTag);
        }
    }
}
