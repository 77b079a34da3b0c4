/*
 * Checks the forests built from functors: depth-first and breadth-first order, leaf tests, cycle
 * handling when a comparer is given, and how wrapping forests react when their source raises
 * Changed. The helper builds the two-root forest drawn in its comment, and each fact that calls it
 * gets a fresh instance.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using Xunit;

namespace Foundation.Tests
{
    // forests and their enumeration
    public class ForestTests
    {
        // r1 -> (x -> (x1), y), r2
        static FunctorBasedForest<string> Forest()
        {
            var children = new Dictionary<string, string[]>
            {
                { "r1", new[] { "x", "y" } },
                { "x", new[] { "x1" } },
            };
            return new FunctorBasedForest<string>(() => new[] { "r1", "r2" })
            {
                // A node missing from the dictionary gets an empty array, which is what makes x1,
                // y and r2 leaves.
                ChildNodesFunctor = n => children.TryGetValue(n, out var c) ? c : new string[0]
            };
        }

        [Fact]
        public void DepthAndBreadthFirstEnumerationOrder()
        {
            var f = Forest();
            // Depth-first finishes a subtree before moving to the next sibling. Breadth-first
            // finishes one level before the next, so x1 comes last.
            Assert.Equal(new[] { "r1", "x", "x1", "y", "r2" }, new ForestDepthFirstEnumerable<string>(f).ToArray());
            Assert.Equal(new[] { "r1", "r2", "x", "y", "x1" }, new ForestBreadthFirstEnumerable<string>(f).ToArray());
            Assert.True(f.IsLeaf("y"));
            Assert.False(f.IsLeaf("x"));
        }

        [Fact]
        public void DepthFirstWithComparerStopsOnACycle()
        {
            // a -> b -> a: the node already on the path is skipped.
            var f = new FunctorBasedForest<string>(() => new[] { "a" })
            {
                ChildNodesFunctor = n => new[] { n == "a" ? "b" : "a" }
            };
            // Given a comparer, the enumeration skips a child that is equal to a node already on
            // the current path. Here b's child a is skipped, so the walk stops after two nodes.
            var all = new ForestDepthFirstEnumerable<string>(f, null, EqualityComparer<string>.Default);
            Assert.Equal(new[] { "a", "b" }, all.ToArray());
        }

        [Fact]
        public void WrappingForestsPassOnChangesOfTheirSource()
        {
            var f = Forest();
            int changes = 0;
            new DelayedForest<string>(f).Changed += (s, e) => changes++;
            new DecoratorForest<string>(f).Changed += (s, e) => changes++;
            new FoldForest<string, IEnumerable<string>>(f, null, null, null).Changed += (s, e) => changes++;
            // A single RaiseEvent on the source reaches all three wrappers, which makes changes 3.
            f.RaiseEvent(null);
            Assert.Equal(3, changes);
            var filtered = new FilteredForest<string> { Forest = f };
            filtered.Changed += (s, e) => changes++;
            // Replacing the source of a FilteredForest raises Changed once, even when no filter is
            // set.
            filtered.Forest = Forest();   // without a filter all visible nodes are new too
            Assert.Equal(4, changes);
        }

        [Fact]
        public void CacheForestRefreshesOnAChangeOfItsSource()
        {
            var kids = new Dictionary<string, string[]> { { "r", new[] { "x" } } };
            var f = new FunctorBasedForest<string>(() => new[] { "r" }) { ChildNodesFunctor = n => kids.TryGetValue(n, out var c) ? c : new string[0] };
            var cache = new CacheForest<string>(f);
            int changes = 0;
            cache.Changed += (s, e) => changes++;   // connecting clears the cache and tells so
            Assert.Equal(new[] { "x" }, cache.Children("r").ToArray());
            kids["r"] = new[] { "y" };
            // After the source raises Changed, the cache drops what it stored, so the next query
            // returns the new y instead of the cached x.
            f.RaiseEvent(null);
            Assert.Equal(new[] { "y" }, cache.Children("r").ToArray());
            Assert.Equal(2, changes);
        }
    }
}
