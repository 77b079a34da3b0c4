/*
 * Abstract base for a directed graph: subclasses supply the edge navigation (outgoing and incoming
 * edges of a node, origin and destination of an edge), and the base builds everything else on top
 * of it. It provides default equality comparers, a reversed view and a forest view that starts at
 * nodes without predecessors. Node, edge and endpoint sets return null unless a subclass overrides
 * them. Change notification runs through the public ChangedWrapper field: subscribing,
 * unsubscribing and raising all delegate to it.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Forest;


namespace torneTec.Common.Foundation.BasicDataStructures.DirectedGraph
{
    public abstract class DirectedGraphBase<N, E> : IDirectedGraph<N, E>
    {
        #region Eventing
        /// <summary>
        /// Not assigned in this class; Changed and both RaiseEvent overloads use it directly.
        /// </summary>
        public EventWrapper<IDirectedGraph<N, E>, DirectedGraphChangedEventArgs<N, E>> ChangedWrapper;
        #endregion

        #region abstract stuff
        public abstract IReadSet<E> GetOutgoingEdges(N node);
        public abstract IReadSet<E> GetIncomingEdges(N node);
        public abstract N GetOrigin(E edge);
        public abstract N GetDestination(E edge);
        #endregion

        #region properties

        public virtual IReadSet<N> NodeSet
        {
            get { return null; }
        }

        /// <summary>
        /// NodeForest uses this set as its roots, so a subclass that wants a usable forest has to
        /// override it.
        /// </summary>
        public virtual IReadSet<N> NoPredecessorSet
        {
            get { return null; }
        }

        public virtual IReadSet<N> NoSuccessorSet
        {
            get { return null; }
        }

        public virtual IEqualityComparer<N> NodeEquality
        {
            get { return EqualityComparer<N>.Default; }
        }

        public virtual IReadSet<E> EdgeSet
        {
            get { return null; }
        }

        public virtual IEqualityComparer<E> EdgeEquality
        {
            get { return EqualityComparer<E>.Default; }
        }
  
        public virtual IDirectedGraph<N, E> ReverseGraph
        {
            // Builds a new reverse view over this graph on every access.
            get { return new ReverseDirectedGraph<N, E>(this); }
        }

        private IEnumerable<N> GetDestinations(IEnumerable<E> edges)
        {
            foreach (E e in edges)
            {
                yield return GetDestination(e);
            }
        }

        /// <summary>
        /// Each access builds a new forest. Its roots come from NoPredecessorSet and the children
        /// of a node are the destinations of its outgoing edges, both computed on demand. The
        /// forest receives graph changes, with null event arguments, only while its own wrapper is
        /// connected.
        /// </summary>
        public virtual IForest<N> NodeForest
        {
            get
            {
                FunctorBasedForest<N> forest = new FunctorBasedForest<N>(() => this.NoPredecessorSet);
                forest.ChildNodesFunctor = (node) =>
                    {
                        IEnumerable<E> edges = this.GetOutgoingEdges(node);
                        return this.GetDestinations(edges);
                    };

                // Kept in a local so that the unconnect functor removes the same delegate instance
                // that the connect functor added.
                VoidFunctor<IDirectedGraph<N, E>, DirectedGraphChangedEventArgs<N, E>> eH =
                    (sender, eA) =>
                        forest.RaiseEvent(null);

                forest.ChangedWrapper.ConnectFunctor = (o) =>
                    this.Changed += eH;
                forest.ChangedWrapper.UnConnectFunctor = (o) =>
                    this.Changed -= eH;

                return forest;
            }
        }
        #endregion

        #region changed stuff
        public virtual event VoidFunctor<IDirectedGraph<N, E>, DirectedGraphChangedEventArgs<N, E>> Changed
        {
            add
            {
                ChangedWrapper.Event += value;
            }
            remove
            {
                ChangedWrapper.Event -= value;
            }
        }

        public virtual void RaiseEvent(DirectedGraphChangedEventArgs<N, E> eA)
        {
            ChangedWrapper.RaiseEvent(this, eA);
        }

        /// <summary>
        /// The sender is ignored; this overload only gives RaiseEvent the signature of an event
        /// handler.
        /// </summary>
        public virtual void RaiseEvent(object sender, DirectedGraphChangedEventArgs<N,E> eA)
        {
            this.RaiseEvent(eA);
        }
        #endregion
    }
}
