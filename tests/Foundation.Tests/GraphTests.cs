/*
 * Tests directed graphs and the algorithms that run on them. A helper builds the chain a to b to
 * c, with an optional edge from c back to b. The tests cover end sets, edge origins, the node
 * forest and reverse graph, loop reporting in depth-first search, and graph expansion with
 * inherited values. They also cover end sets and undo in a transactional simple graph, and whether
 * jobs fit a capacity.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.BackForthManipulator;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.DirectedGraph;
using torneTec.Common.Foundation.GraphAlgorithms;
using Xunit;

namespace Foundation.Tests
{
    // directed graphs, graph algorithms
    public class GraphTests
    {
        // a -> b -> c, and edge "cb" closing the loop b -> c -> b when withLoop.
        static DictionaryBasedDirectedGraph<string, string> Graph(bool withLoop)
        {
            // Both constructor arguments are null, and each edge is given as name, origin and
            // target.
            var g = new DictionaryBasedDirectedGraph<string, string>(null, null);
            g.AddNodes(new[] { "a", "b", "c" });
            g.AddEdge("ab", "a", "b");
            g.AddEdge("bc", "b", "c");
            if (withLoop)
                g.AddEdge("cb", "c", "b");
            return g;
        }

        [Fact]
        public void DirectedGraphKnowsEndsAndShowsAsForest()
        {
            var g = Graph(false);
            // Only a has no incoming edge and only c has no outgoing one. In the reverse graph, bc
            // leaves c.
            Assert.Equal(new[] { "a" }, g.NoPredecessorSet.ToArray());
            Assert.Equal(new[] { "c" }, g.NoSuccessorSet.ToArray());
            Assert.Equal("b", g.GetOrigin("bc"));
            Assert.Equal(new[] { "b" }, g.NodeForest.Children("a").ToArray());
            Assert.Equal(new[] { "bc" }, g.ReverseGraph.GetOutgoingEdges("c").ToArray());
        }

        [Theory]
        [InlineData(true, "c>b")]
        [InlineData(false, "")]
        public void DepthFirstSearchReportsTheLoop(bool withLoop, string expected)
        {
            var loops = new List<string>();
            var dfs = new DepthFirstSearch<string>();
            // With the loop, the search goes a, b, c and then meets b again from c, which reports
            // parent c and node b as c>b. Without the loop nothing is reported, and in both cases
            // three nodes are visited.
            dfs.LoopDetected = (node, parent) => loops.Add(parent + ">" + node);
            dfs.Apply(Graph(withLoop).NodeForest);
            Assert.Equal(expected, string.Join(",", loops));
            Assert.Equal(3, DepthFirstSearch<string>.DetermineVisitedNodes(Graph(withLoop).NodeForest).Count);
        }

        [Fact]
        public void ExpandGraphCopiesEachNodeOncePerInheritedValue()
        {
            // The inherited value counts the depth up to 2, so the loop b -> c -> b ends once the
            // value repeats.
            var edges = new List<string>();
            // The first functor names each copy as node plus inherited value. The second gives a
            // child the parent's value plus one, capped at 2. The third records each copied edge.
            var expand = new ExpandGraph<string, string>(
                (dG, n, iv) => n + iv,
                (dG, n, iv) => System.Math.Min((int)iv + 1, 2),
                (dG, e, from, to) => edges.Add(from + "-" + to));
            expand.Apply(Graph(true), new[] { "a" }, 0);
            // The copies run a0, b1, c2, b2 and then c2 again, where the repeated value stops the
            // walk. Edges are recorded deepest first: b2-c2 and c2-b2, then b1-c2 and a0-b1.
            Assert.Equal(new[] { "b2-c2", "c2-b2", "b1-c2", "a0-b1" }, edges);
        }

        [Fact]
        public void SimpleDirectedGraphKeepsItsEndSetsWhenArcsAndNodesGo()
        {
            // a -> b -> c, a -> c and a lone d
            var g = new SimpleDirectedGraph<string>();
            g.AddArc("a", "b");
            g.AddArc("b", "c");
            g.AddArc("a", "c");
            g.AddNode("d");
            // Removing b to c leaves b with no successor, so the sinks are b, c and d.
            g.RemoveArc("b", "c");
            Assert.Equal("b,c,d", string.Join(",", g.NoSuccessorSet.OrderBy(n => n)));
            int changes = 0;
            g.Changed += (s, e) => changes++;
            // The transaction folds the node removal into one Changed event and returns an undo
            // object. Removing a also removes its arcs, so b and c lose their predecessor.
            g.BeginTransaction(true);
            g.RemoveNode("a");
            var undo = g.EndTransaction();
            Assert.Equal(1, changes);
            Assert.Empty(g.GetPredecessors("b"));
            Assert.Equal("b,c,d", string.Join(",", g.NoPredecessorSet.OrderBy(n => n)));
            // Undo restores a with its arcs to b and c, so only a and d are sources again, and the
            // sinks are unchanged.
            undo.Undo();
            Assert.Equal("a,d", string.Join(",", g.NoPredecessorSet.OrderBy(n => n)));
            Assert.Equal("b,c,d", string.Join(",", g.NoSuccessorSet.OrderBy(n => n)));
        }

        [Theory]
        [InlineData(5, false, true)]
        [InlineData(4, false, false)]
        [InlineData(5, true, true)]   // job 2 taking 4 leaves no room for job 3, taking 2 does
        public void MapToResourcesTellsWhetherTheJobsFit(int capacity, bool twoWays, bool fits)
        {
            // Job j takes j of the capacity, with twoWays first tried as 2 * j.
            var take = new SimpleBackForthManipulator<int, int>((r, c) => r - c);
            // Each job is offered the capacities it may take, kept only while they fit the
            // remaining r, and the manipulator computes r - c as what is left. With capacity 5,
            // jobs 2 and 3 use exactly 5, while capacity 4 cannot hold them both.
            Assert.Equal(fits, new MapToResources<int, int>().Apply(new[] { 2, 3 }, 0, capacity,
                (r, j) => (twoWays ? new[] { 2 * j, j } : new[] { j }).Where(c => c <= r), take));
        }
    }
}
