/*
 * Tests the lazy enumerable and enumerator combinators: joining, merging, filtering, mapping,
 * repeated application and flattening, plus a forest walked depth first. Sources are read when
 * they are enumerated, not when the combinator is built. A small helper drains an enumerator into
 * a list for the asserts.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;
using JoinE = torneTec.Common.Foundation.BasicDataStructures.Enumerable.JoinEnumerables<int>;
using MergeE = torneTec.Common.Foundation.BasicDataStructures.Enumerable.MergeEnumerables<int>;

namespace Foundation.Tests
{
    // enumerable and enumerator combinators
    public class EnumerablesTests
    {
        /// <summary>
        /// Drains the enumerator into a list, calling MoveNext until it returns false.
        /// </summary>
        static List<T> All<T>(IEnumerator<T> e) { var l = new List<T>(); while (e.MoveNext()) l.Add(e.Current); return l; }

        [Fact]
        public void CombinatorsChainLazilyOverTheirSources()
        {
            var src = new List<int> { 1, 2, 3 };
            var joined = JoinE.Create1(src, new[] { 3, 4 });
            // The join gives 1,2,3,6,3,4. Merging with 1,5 keeps only first occurrences, so it
            // gives 1,2,3,6,4,5. Dropping 2 and multiplying by 10 then gives 10,30,60,40,50.
            var merged = new MergeE(new[] { joined, new[] { 1, 5 } }, null);
            var result = new FunctorApplyEnumerable<int, int>(i => i * 10, new FilterEnumerable<int>(merged, i => i != 2));
            src.Add(6);   // read at enumeration time
            Assert.Equal(new[] { 10, 30, 60, 40, 50 }, result.ToArray());
            Assert.True(result.AreEqual(new[] { 10, 30, 60, 40, 50 }));
            Assert.False(result.AreEqual(new[] { 10, 30 }));
            // The seed comes first, then each further value applies the function to the last one,
            // with four values in all: 1, 2, 4, 8.
            Assert.Equal(new[] { 1, 2, 4, 8 }, new SelfApplicationEnumerable<int>(1, i => i * 2, 4).ToArray());
        }

        [Fact]
        public void JoinCreateAndEnumeratorEdges()
        {
            var one = new[] { 7 };
            // Joining a single source returns that same source. A null list joins to an empty
            // sequence, and empty sources are skipped.
            Assert.Same(one, JoinE.Create1(one));
            Assert.Empty(JoinE.Create(null));
            Assert.Equal(new[] { 1, 2 }, JoinE.Create1(new int[0], new int[0], new[] { 1 }, new int[0], new[] { 2 }).ToArray());
            // A count of zero yields nothing, not even the seed.
            Assert.Empty(new SelfApplicationEnumerable<int>(1, i => i + 1, 0));
            // The merging enumerator skips the null source and drops the repeated 2.
            var m = new MergeEnumerators<int>(null);
            m.AddEnumerable(new[] { 1, 2 });
            m.AddEnumerable(null);
            m.AddEnumerable(new[] { 2, 3 });
            Assert.Equal(new[] { 1, 2, 3 }, All(m));
            // AccessIndex throws for an index past the end but returns the given default for -1.
            // Filter keeps the items whose paired flag passes the predicate.
            Assert.Throws<ExceptionBase>(() => new[] { 1 }.AccessIndex(1));
            Assert.Equal(9, new[] { 1 }.AccessIndex(-1, 9));
            Assert.Equal(new[] { "b" }, new[] { "a", "b" }.Filter(new[] { false, true }, (s, b) => b).ToArray());
        }

        [Fact]
        public void ReadmeExampleFindsTheLeavesOfAForest()
        {
            var children = new Dictionary<string, string[]> { { "src", new[] { "lib", "app" } }, { "lib", new[] { "util.cs" } } };
            // The single root is src, and nodes missing from the dictionary have no children. The
            // depth-first walk visits lib's subtree before app, so util.cs comes out before app.
            var forest = new FunctorBasedForest<string>(() => new[] { "src" })
                { ChildNodesFunctor = n => children.TryGetValue(n, out var c) ? c : new string[0] };
            var leaves = new FilterEnumerable<string>(new ForestDepthFirstEnumerable<string>(forest), forest.IsLeaf);
            Assert.Equal("util.cs, app", string.Join(", ", leaves));
        }

        [Fact]
        public void FlattenDescendsIntoChildren()
        {
            // 1 has children 10, 11 (which replace it); 2 has none and stays; 3 has an empty child list and is skipped.
            var kids = new Dictionary<int, int[]> { { 1, new[] { 10, 11 } }, { 3, new int[0] } };
            // The children of a node are read through the enumerator the functor returns, in place
            // of that node and in order.
            var f = new FlattenEnumerator<int>(new List<int> { 1, 2, 3, 4 }.GetEnumerator(),
                i => kids.TryGetValue(i, out var k) ? ((IEnumerable<int>)k).GetEnumerator() : null);
            Assert.Equal(new[] { 10, 11, 2, 4 }, All(f));
        }
    }
}
