namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// A simple directed graph is a finite tripel (V,E,L) consisting of a nodes set
  /// V (instance of IReadSet), a set of edges E (instance of IRelation), and a right
  /// unique function L: E -> V x V. Hence, if e is some edge, L(e) is a pair of nodes:
  /// the source and the target of the edge.
  /// Source and Target are returned by IRelations(V,V) PreSet and PostSet.
  /// Right unique means that there exists only one pair for each left value. In other
  /// terms: There is only one edge between edge's source and target.
  /// </summary>
  /// <typeparam name="T">The nodes' type.</typeparam>
  /// <remarks>Normalization: The relation's functions are right unique. In other
  /// terms: Given source and target node, there is only one edge between these nodes.
  /// If it is desired to have more than one edge, the user must provide so called keys that
  /// differentiate between multiple edges
  /// </remarks>
  public interface ISimpleDirectedGraph<T> // <PropertyChanged, Normalization>
  {
    /////////////////////////////////////////////////
    // Access
    IReadSet<T> GetPredecessors(T node);
    /// <summary>
    /// Returns the targets of edges from node; with at most one edge per pair, each target appears
    /// once.
    /// </summary>
    IReadSet<T> GetSuccessors(T node);
    IReadSet<T> NodeSet { get; }

    // For convenience
    IReadSet<T> NoPredecessorSet { get; }
    /// <summary>
    /// The nodes without outgoing edges; NoPredecessorSet likewise holds nodes without incoming
    /// edges.
    /// </summary>
    IReadSet<T> NoSuccessorSet { get; }

    /////////////////////////////////////////////////
    // Event broadcast
    event VoidFunctor<ISimpleDirectedGraph<T>, SimpleDirectedGraphChangedEventArgs<T>> Changed;
  }
}
