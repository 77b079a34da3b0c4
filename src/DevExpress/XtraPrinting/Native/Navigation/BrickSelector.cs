/*
 * Collects each brick on every page of a document that a BrickSelector subclass accepts, paired
 * with its page, and sorts the pairs with a caller-supplied comparer.
 */
namespace DevExpress.XtraPrinting.Native.Navigation {
	using System;
	using System.Collections.Generic;
	using System.Drawing;

	public abstract class BrickSelector {
		public abstract bool CanSelect(Brick brick, RectangleF brickRect, RectangleF visibleRect);
	}
	public static class NavigateHelper {
		public static BrickPagePairCollection SelectBrickPagePairs(Document document, BrickSelector selector, System.Collections.IComparer sortComparer) {
			BrickPagePairCollection pairs = new BrickPagePairCollection();
			foreach(Page page in document.Pages) {
				NestedBrickIterator bit = new NestedBrickIterator(new Page[] { page });
				while(bit.MoveNext()) {
					Brick brick = bit.CurrentBrick as Brick;
					// Non-Brick items are skipped; the selector also gets the part of the brick
					// lying inside the page's useful area, which is empty when they don't overlap.
					if(brick != null)
						if(selector.CanSelect(brick, bit.CurrentBrickRectangle, RectangleF.Intersect(bit.CurrentBrickRectangle, page.UsefulPageRectF)))
							pairs.Add(BrickPagePair.Create(brick, page));
				}
			}
			pairs.Sort(sortComparer);
			return pairs;
		}
	}
}
