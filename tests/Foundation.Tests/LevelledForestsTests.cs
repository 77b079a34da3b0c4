/*
 * Covers levelled forests, which answer child and leaf queries per level, and the forest-based
 * signal chain. A tiered forest takes the children for each level from the forest added for that
 * level. ForestLevelledForest uses one forest at every level. The property-based forests group an
 * object pool by property values, one level per added property. The signal-chain fact builds a
 * one-block chain with pins and connections and checks enumeration, caching and change events.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructures.LevelledForest;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.SignalChain;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // levelled forests and signal chains
    public class LevelledForestsTests
    {
        /// <summary>
        /// Nodes missing from the dictionary get no children; the top nodes are fixed by the
        /// params.
        /// </summary>
        static FunctorBasedForest<string> Forest(Dictionary<string, string[]> children, params string[] top)
        {
            return new FunctorBasedForest<string>(() => top)
            { ChildNodesFunctor = n => children.TryGetValue(n, out var c) ? c : new string[0] };
        }

        [Fact]
        public void LevelledForestsAnswerByLevelAndPassOnChanges()
        {
            var kids = new Dictionary<string, string[]> { { "a", new[] { "a1" } } };
            var plain = Forest(kids, "a", "b");
            var tiers = new TieredLevelledForest<string>();
            tiers.AddLevel(plain);
            tiers.AddLevel(Forest(new Dictionary<string, string[]> { { "a", new[] { "x" } } }));
            var levelled = new ForestLevelledForest<string>(plain);
            Assert.Equal(new[] { "a", "b" }, tiers.TopNodes.ToArray());
            // Children at level 0 come from the second forest added, so a has x and not a1. There
            // is no forest past level 1, so every node there is a leaf.
            Assert.Equal(new[] { "x" }, tiers.Children(0, "a").ToArray());
            Assert.Empty(tiers.Children(1, "x"));
            Assert.True(tiers.IsLeaf(1, "a"));
            // A single forest serves every level, so level 5 still gives a1.
            Assert.Equal(new[] { "a1" }, levelled.Children(5, "a").ToArray());
            // The batch IsLeaf returns one result per pair, in the same order: a has a child and b
            // does not.
            Assert.Equal(new[] { false, true }, levelled.IsLeaf(new[] { new Pair<int, string>(0, "a"), new Pair<int, string>(0, "b") }).ToArray());

            var seen = new List<LevelledForestChangedEventArgs<string>>();
            tiers.Changed += (s, e) => seen.Add(e);
            levelled.Changed += (s, e) => seen.Add(e);
            // One RaiseEvent on plain reaches both levelled forests, giving two events.
            plain.RaiseEvent(null);
            Assert.Equal(2, seen.Count);
            Assert.True(seen[1].TopNodesChanged);
            // Level 3 and node b were never touched, yet the predicate reports them changed.
            Assert.True(seen[1].LevelledChildrenChanged.Apply(new Pair<int, string>(3, "b")));
        }

        [Fact]
        public void PropertyLevelledForestsGroupThePoolByTheirProperties()
        {
            var pool = new Set<string>();
            pool.Add(new[] { "apple", "avocado", "banana" });
            // kind maps each fruit to its first letter. cherry gets its value before it joins the
            // pool.
            var kind = SimpleProperty2<string, string>.CreateSimpleStorage();
            foreach (var s in new[] { "apple", "avocado", "banana", "cherry" })
                kind.SetterFunction.Apply(new Pair<string, string>(s, s.Substring(0, 1)));
            var forests = new PropertyLevelledForestBase<string, string>[] { new PropertyLevelledForest<string, string>(), new PropertyLevelledForestReconverge<string, string>() };
            int changes = 0;
            System.Func<string> tops = () => string.Join(";", forests.Select(f => string.Join(",", f.TopNodes.OrderBy(n => n))));
            foreach (var f in forests)
            {
                f.ObjectPool = pool;
                f.AddProperty(kind);
                f.Changed += (s, e) => changes++;
            }
            // The top nodes are the distinct values found in the pool: a and b. Both variants
            // agree.
            Assert.Equal("a,b;a,b", tops());
            pool.Add("cherry");
            pool.RaiseEvent(null);
            // Children is queried before TopNodes after the pool change and already reflects the
            // new grouping.
            Assert.Equal(new[] { "apple", "avocado" }, forests[0].Children(0, "a").OrderBy(n => n));   // asked before TopNodes
            Assert.Equal("a,b,c;a,b,c", tops());
            kind.SetterFunction.Apply(new Pair<string, string>("banana", "a"));
            // With banana moved to a, the group b is empty and drops out of the top nodes.
            Assert.Equal("a,c;a,c", tops());
            // 4 is 2 forests times 2 changes, the pool event and banana's new value.
            Assert.Equal(4, changes);
            foreach (var f in forests)
                Assert.Equal(new[] { "apple", "avocado", "banana" }, f.Children(0, "a").OrderBy(n => n));
            kind.SetterFunction.Apply(new Pair<string, string>("banana", "b"));
            Assert.Equal("a,b,c;a,b,c", tops());

            var size = SimpleProperty2<string, string>.CreateSimpleStorage();
            foreach (var s in new[] { "apple", "avocado", "banana", "cherry" })
                size.SetterFunction.Apply(new Pair<string, string>(s, s.Length.ToString()));
            var deep = new PropertyLevelledForestReconverge<string, string> { ObjectPool = pool };
            deep.AddProperty(kind);
            deep.AddProperty(size);
            // With two properties, level 0 groups by letter and level 1 by length. banana and
            // cherry both have length 6, and level 1 answers correctly even though level 0 was not
            // queried first.
            Assert.Equal(new[] { "banana", "cherry" }, deep.Children(1, "6").OrderBy(n => n));   // the deeper level asked first
            // banana is back under b, so the group a holds only apple (length 5) and avocado
            // (length 7).
            Assert.Equal(new[] { "5", "7" }, deep.Children(0, "a").OrderBy(n => n));
        }

        // Block B with left pin p (connected by c to q) and right pin q.
        static ForestBasedSignalChain<string> Chain(out FunctorBasedForest<string> column)
        {
            // The single column holds block B. Its left pin p and right pin q both have the
            // connection c.
            var chain = new ForestBasedSignalChain<string>();
            column = Forest(new Dictionary<string, string[]>(), "B");
            chain.AddColumn(column);
            chain.LeftPinForest = Forest(new Dictionary<string, string[]> { { "B", new[] { "p" } } });
            chain.RightPinForest = Forest(new Dictionary<string, string[]> { { "B", new[] { "q" } } });
            chain.ConnectionsOfPinForest = Forest(new Dictionary<string, string[]> { { "p", new[] { "c" } }, { "q", new[] { "c" } } });
            return chain;
        }

        [Fact]
        public void SignalChainEnumeratesAndCachesAndReportsChanges()
        {
            var chain = Chain(out var column);
            // The default enumeration lists the block, then each pin followed by its connections.
            // The arguments false and true leave out the left pins.
            Assert.Equal(new[] { "B", "p", "c", "q", "c" }, new SignalChainEnumerable<string>(chain).ToArray());
            Assert.Equal(new[] { "B", "q", "c" }, new SignalChainEnumerable<string>(chain, false, true).ToArray());

            var cache = new CacheSignalChain<string>(chain);
            var events = new List<SignalChainChangedEventArgs<string>>();
            cache.Changed += (s, e) => events.Add(e);
            int delayed = 0;
            new DelayedSignalChain<string>(chain).Changed += (s, e) => delayed++;
            Assert.Equal(1, cache.NumberOfColumns);
            Assert.Equal(new[] { "p" }, cache.LeftPinsOfBlock("B").TopNodes.ToArray());
            // A change in column 0 reaches the cache as one event that marks column 0 changed.
            column.RaiseEvent(null);
            Assert.True(events.Single().BlocksOfColumnChanged.Apply(0));
            // Adding a column raises a second event. The cache clears on it, so it reports two
            // columns and the new block C. The delayed wrapper also saw both changes.
            chain.AddColumn(Forest(new Dictionary<string, string[]>(), "C"));
            Assert.Equal(2, events.Count);
            Assert.Equal(2, cache.NumberOfColumns);   // the change cleared the cache
            Assert.Equal(new[] { "C" }, cache.BlocksOfColumn(1).ToArray());
            Assert.Equal(2, delayed);
        }
    }
}
