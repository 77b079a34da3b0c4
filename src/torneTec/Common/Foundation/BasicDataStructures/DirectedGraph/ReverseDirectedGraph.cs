/*
 * Presents another directed graph with every edge reversed, without storing any graph data of its
 * own. Each member forwards to the wrapped graph: origin and destination swap, as do incoming and
 * outgoing edges and the no-predecessor and no-successor sets, while nodes, edges and both
 * equality comparers pass through unchanged.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructures.DirectedGraph
{
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;

    public class ReverseDirectedGraph<N,E>
        : DirectedGraphBase<N,E>
        
    {
        /// <summary>
        /// Every query goes to this graph when it is made, so later changes to it show up in the
        /// reversed view.
        /// </summary>
        private IDirectedGraph<N,E> baseGraph;

        public ReverseDirectedGraph(IDirectedGraph<N,E> baseGraph)
        {
            this.baseGraph = baseGraph;
        }

        public override IReadSet<N> NodeSet { get { return baseGraph.NodeSet; } }

        public override IReadSet<N> NoPredecessorSet { get { return baseGraph.NoSuccessorSet; } }

        public override IReadSet<N> NoSuccessorSet { get { return baseGraph.NoPredecessorSet; } }

        public override System.Collections.Generic.IEqualityComparer<N> NodeEquality { get { return baseGraph.NodeEquality; } }

        public override IReadSet<E> EdgeSet { get { return baseGraph.EdgeSet; } }

        public override System.Collections.Generic.IEqualityComparer<E> EdgeEquality { get { return baseGraph.EdgeEquality; } }

        public override IReadSet<E> GetOutgoingEdges(N node) { return baseGraph.GetIncomingEdges(node); }

        public override IReadSet<E> GetIncomingEdges(N node) { return baseGraph.GetOutgoingEdges(node); }

        public override N GetOrigin(E edge) { return baseGraph.GetDestination(edge); }

        public override N GetDestination(E edge) { return baseGraph.GetOrigin(edge); }

        /// <summary>
        /// Reversing the reverse hands back the wrapped graph itself instead of wrapping it a
        /// second time.
        /// </summary>
        public override IDirectedGraph<N, E> ReverseGraph { get { return baseGraph; } }

        
    }
}
