/*
 * Lists the nodes reachable from the start nodes of a forest by running a depth-first search and
 * appending nodes from its leaf and post-visit callbacks.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.GraphAlgorithms
{
    /// <summary>
    /// Makes sense for DAGS, not for cyclic graphs
    /// </summary>
    public static class OrderNodes
    {
        public static IEnumerable<T> OrderLinearly<T>(ISteerer steerer, IForest<T> f, IEnumerable<T> startNodes)
        {
            List<T> l = new List<T>();
            // Both callbacks check this set, so a node reached through several paths is appended
            // only once, on its first visit.
            Set<T> writtenNodes = new Set<T>();

            DepthFirstSearch<T> dFS = new DepthFirstSearch<T>();
            dFS.LeafVisit = new VoidFunctor<T, T>((n1, n2) =>
            {
                if (writtenNodes.IsIn(n1)) return;
                l.Add(n1);
                writtenNodes.Add(n1);
            });
            dFS.PostVisit = new VoidFunctor<T>(n =>
            {
                if (writtenNodes.IsIn(n)) return;
                l.Add(n);
                writtenNodes.Add(n);
            });

            dFS.LoopDetectedFunctor = new VoidFunctor<T, T, IReadSet<T>>((n1, n2, rS) =>
            {
                // Loops are reported to the steerer with the two nodes and the set that the search
                // passes in.
                steerer.Error("Loop detected", n1, n2, rS);
            });

            dFS.Apply(f, startNodes);

            return l;
        }
    }
}
