/*
 * Adapts an externally described graph to the DirectedGraphBase contract: the node and edge sets,
 * the no-predecessor and no-successor sets, and four functors for adjacency and edge endpoints are
 * injected through setters after construction. Each overridden member either returns the stored
 * set or comparer, or forwards straight to the matching functor, so the graph holds no structure
 * of its own. Nothing is computed or cross-checked, so the caller keeps the sets and functors
 * consistent with each other. Every setter needs to run before the matching query, because
 * invoking a functor that was never set throws NullReferenceException.
 */
#region Using directives

using System.Collections.Generic;
using SystemInterfaces;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.DirectedGraph;

using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures;

#endregion

namespace torneTec.Common.Foundation.BasicDataStructures.DirectedGraph
{
    /// <summary>
    /// Summary description for FunctorBasedDirectedGraph.
    /// </summary>

    public class FunctorBasedDirectedGraph<N, E> : DirectedGraphBase<N, E>
    {
        /// <summary>
        /// Each set is returned as given, so later changes to it show through this graph.
        /// </summary>
        private IReadSet<N> nodeSet;
        private IEqualityComparer<N> nodeEqualityComparer;
        private IReadSet<E> edgeSet;
        private IEqualityComparer<E> edgeEqualityComparer;
        /// <summary>
        /// Stored rather than derived from the adjacency functors, so it must match what
        /// getIncomingEdgesFunctor reports.
        /// </summary>
        private IReadSet<N> noPredecessorSet;
        private IReadSet<N> noSuccessorSet;
        /// <summary>
        /// Called on every GetOutgoingEdges query with no caching, so the functor's cost is paid
        /// per call.
        /// </summary>
        private Functor<N, IReadSet<E>> getOutgoingEdgesFunctor;
        private Functor<N, IReadSet<E>> getIncomingEdgesFunctor;
        /// <summary>
        /// Edge to endpoint maps used by GetOrigin and GetDestination; an edge returned by
        /// getOutgoingEdgesFunctor for node n should map back to n here.
        /// </summary>
        private Functor<E, N> getOriginFunctor;
        private Functor<E, N> getDestinationFunctor;

        public void SetNodeSet(IReadSet<N> nS)
        {
            this.nodeSet = nS;
        }

        public void SetNodeEqualityComparer(IEqualityComparer<N> eC)
        {
            this.nodeEqualityComparer = eC;
        }

        public void SetEdgeSet(IReadSet<E> eS)
        {
            this.edgeSet = eS;
        }
        
        public void SetEdgeEqualityComparer(IEqualityComparer<E> eC)
        {
            this.edgeEqualityComparer = eC;
        }
        
        public void SetNoPredecessorSet(IReadSet<N> nPS)
        {
            this.noPredecessorSet = nPS;
        }
        
        public void SetNoSuccessorSet(IReadSet<N> nSS)
        {
            this.noSuccessorSet = nSS;
        }

        public void SetGetOutgoingEdgesFunctor(Functor<N, IReadSet<E>> f)
        {
            this.getOutgoingEdgesFunctor = f;
        }
        
        public void SetGetIncomingEdgesFunctor(Functor<N, IReadSet<E>> f)
        {
            this.getIncomingEdgesFunctor = f;
        }
        
        public void SetGetOriginFunctor(Functor<E, N> f)
        {
            this.getOriginFunctor = f;
        }
        
        public void SetGetDestinationFunctor(Functor<E, N> f)
        {
            this.getDestinationFunctor = f;
        }

        /// <summary>
        /// Default comparers let the graph work without SetNodeEqualityComparer or
        /// SetEdgeEqualityComparer; every other field stays null until its setter runs.
        /// </summary>
        public FunctorBasedDirectedGraph()
        {
            this.nodeEqualityComparer = EqualityComparer<N>.Default;
            this.edgeEqualityComparer = EqualityComparer<E>.Default;
        }

        #region IDirectedGraph<N,E> Members
        
        public override IReadSet<N> NodeSet
        {
            get { return nodeSet; }
        }

        public override IEqualityComparer<N> NodeEquality
        {
            get { return nodeEqualityComparer; }
        }
        
        public override IReadSet<E> EdgeSet
        {
            get { return edgeSet; }
        }
        
        public override IEqualityComparer<E> EdgeEquality
        {
            get { return edgeEqualityComparer; }
        }
        
        public override IReadSet<N> NoPredecessorSet
        {
            get { return noPredecessorSet; }
        }
        
        public override IReadSet<N> NoSuccessorSet
        {
            get { return noSuccessorSet; }
        }
        
        /// <summary>
        /// Forwards to the injected functor; without SetGetOutgoingEdgesFunctor this throws
        /// NullReferenceException.
        /// </summary>
        public override IReadSet<E> GetOutgoingEdges(N node)
        {
            return getOutgoingEdgesFunctor(node);
        }
        
        public override IReadSet<E> GetIncomingEdges(N node)
        {
            return getIncomingEdgesFunctor(node);
        }
        
        public override N GetOrigin(E edge)
        {
            return getOriginFunctor(edge);
        }
        
        public override N GetDestination(E edge)
        {
            return getDestinationFunctor(edge);
        }
        #endregion
    }
}
