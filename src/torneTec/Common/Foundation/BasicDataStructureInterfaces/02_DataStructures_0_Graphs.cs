using System.Collections.Generic;

using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    /// <summary>
    /// The IDirectedGraph interface defines the means to access an immutable graph structure, 
    /// representing generic nodes <typeparamref name="N"/> and edges <typeparamref name="E"/>.
    /// </summary>
    public interface IDirectedGraph<N, E>
    {
        /// <summary>
        /// Gets the (minimal) sets of nodes that represent the graph (specific).
        /// Each node is contained in just one node set. There could be isolated nodes.
        /// For each edge defined in <see cref="EdgeSet"/> exists at least a source and a sink node in this set; but other
        /// nodes might be included as well.
        /// </summary>
        IReadSet<N> NodeSet { get; }

        /// <summary>
        /// Gets the set of all nodes that have no (direct) predecessor.
        /// </summary>
        IReadSet<N> NoPredecessorSet { get;}

        /// <summary>
        /// Gets the set of all nodes that have no (direct) successor.
        /// </summary>
        IReadSet<N> NoSuccessorSet { get; }

        /// <summary>
        /// Gets the equality comparer that is used to determine the uniqueness of nodes.
        /// </summary>
        IEqualityComparer<N> NodeEquality { get; }

        /// <summary>
        /// Gets the set of edges that represent the graph (specific).
        /// </summary>
        IReadSet<E> EdgeSet { get; }

        /// <summary>
        /// Gets the equality comparer that is used to determine the uniquness of edges.
        /// </summary>
        IEqualityComparer<E> EdgeEquality { get; }

        /// <summary>
        /// Gets the set of all edges leading away from the given node <paramref name="node"/>.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if <paramref name="node"/> does not exist in the graph.
        /// </exception>
        IReadSet<E> GetOutgoingEdges (N node);

        /// <summary>
        /// Gets the set of all edges leading to the given node <paramref name="node"/>.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if <paramref name="node"/> does not exist in the graph.
        /// </exception>
        IReadSet<E> GetIncomingEdges(N node);

        /// <summary>
        /// Returns the origin node of an edge.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if <paramref name="edge"/> does not exist in the graph.
        /// </exception>
        N GetOrigin(E edge);

        /// <summary>
        /// Returns the destination node of an edge.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if <paramref name="edge"/> does not exist in the graph.
        /// </exception>
        N GetDestination(E edge);

        /// <summary>
        /// Gets a view of this graph with reversed direction of the edges.
        /// The view stays alive if the originating graph is deleted.
        /// </summary>
        IDirectedGraph<N, E> ReverseGraph { get; } // no Direction property in this interface


        // Derived informations for more convenient access to a directed graph

        /// <summary>
        /// a forest with the nodes of this graph
        /// </summary>
        IForest<N> NodeForest { get; }

        /// <summary>
        /// Gets raised if this graph changes.
        /// </summary>
        event VoidFunctor<IDirectedGraph<N, E>, DirectedGraphChangedEventArgs<N, E>> Changed;
    }


    /// <summary>
    /// A forest view of nodes. Children and IsLeaf have overloads that take a sequence of nodes and
    /// return one result for each node given.
    /// </summary>
    public interface IForest<T>
    {
        IEnumerable<T> TopNodes { get; }

        IEnumerable<T> Children(T t);

        /// <summary>
        /// The batch form gives one child sequence for each node in eN.
        /// </summary>
        IEnumerable<IEnumerable<T>> Children(IEnumerable<T> eN);

        bool IsLeaf(T t);

        /// <summary>
        /// The batch form gives one flag for each node in eN.
        /// </summary>
        IEnumerable<bool> IsLeaf(IEnumerable<T> eN);

        event VoidFunctor<IForest<T>, ForestChangedEventArgs<T>> Changed;
    }

    /// <summary>
    /// A set of pending changes; it also implements ITransaction.
    /// </summary>
    public interface IChangeSet<T> : ITransaction
    {
        void Clear();

        void Add(T t);
        void Add(IEnumerable<T> eN);
        void Remove(T t);
        void Remove(IEnumerable<T> eN);
        /// <summary>
        /// Toggle adds an item that is absent and removes one that is present.
        /// </summary>
        void Toggle (T t);
        void Toggle(IEnumerable<T> eN);
    }


    /// <summary>
    /// A history that can be moved through; BackwardCount and ForwardCount give the number of
    /// entries on each side of the current position.
    /// </summary>
    public interface IForwardBackward<T>
    {
        void Add(T v);

        int BackwardCount { get; }

        int ForwardCount { get; }
        
        /// <summary>
        /// Moves by i steps.
        /// </summary>
        void Move(int i);

        T this[int i] { get; }
        event VoidFunctor<object, ForwardBackwardChangedEventArgs<T>> Changed;
    }

    /// <summary>
    /// Apply(state, change) gives the derived state; Revert takes the derived state, the previous
    /// state and the same change.
    /// </summary>
    public interface IBackForthManipulator<T,R> : IFunctor<T, R, T>
    {
        T Revert(T derivedState, T prevState, R change);
    }
}
