namespace torneTec.Common.Foundation.BasicDataStructures.DirectedGraph
{
  /// <summary>
  ///   Implementation of IDirectedGraph based on Set and Dictionary.
  /// </summary>
  /// <typeparam name="N">The type of the graph nodes.</typeparam>
  /// <typeparam name="E">The type of the graph edges.</typeparam>
  public class DictionaryBasedDirectedGraph<N, E> : DirectedGraphBase<N, E>
  {
    private System.Collections.Generic.IEqualityComparer<N> nodeComparer;
    private System.Collections.Generic.IEqualityComparer<E> edgeComparer;

    private Containers.Set<N> nodeSet;
    private Containers.ExtendedDictionary<N, Containers.Set<E>> outgoingEdges;
    private Containers.ExtendedDictionary<N, Containers.Set<E>> incomingEdges;
    /// <summary>
    /// Maps each edge to its (origin, destination) pair; the origin is First and the destination is
    /// Second.
    /// </summary>
    private Containers.ExtendedDictionary<E, FundamentalTypes.Pair<N, N>> edgeInfo;

    /// <summary>
    /// Nodes with no incoming edge and nodes with no outgoing edge; each is kept up to date on
    /// every add.
    /// </summary>
    private Containers.Set<N> noPredecessorSet;
    private Containers.Set<N> noSuccessorSet;

    private Containers.ExtendedDictionary<N, Containers.Set<E>> CreateEdgesDictionary(
      System.Collections.Generic.IEqualityComparer<N> nodeComparer,
      System.Collections.Generic.IEqualityComparer<E> edgeComparer)
    {
      Containers.ExtendedDictionary<N, Containers.Set<E>> returnValue =
          new Containers.ExtendedDictionary<N, Containers.Set<E>>(nodeComparer);

      // Looking up a node with no edges yields a new empty set rather than throwing.
      returnValue.SetDefaultFunction(
                new BasicDataStructureInterfaces.Functor<N, Containers.Set<E>>(
                    (N node) => new Containers.Set<E>(edgeComparer)));
      // The created set is stored, so AddEdge can add to the set returned by the indexer and the
      // change persists.
      returnValue.CacheCaculatedValue = true;
      return returnValue;
    }

    /// <summary>
    /// Initializes a new instance of the DictionaryBasedDirectedGraph class.
    /// </summary>
    /// <param name="nodeComparer">This System.Collections.Generic.IEqualityComparer
    ///  is used to compare graph nodes.</param>
    /// <param name="edgeComparer">This System.Collections.Generic.IEqualityComparer
    ///  is used to compare graph edges.</param>
    public DictionaryBasedDirectedGraph(
      System.Collections.Generic.IEqualityComparer<N> nodeComparer,
      System.Collections.Generic.IEqualityComparer<E> edgeComparer)
    {
      // A null comparer falls back to the default equality of the type, so every set and
      // dictionary has one.
      if (nodeComparer == null) { nodeComparer = System.Collections.Generic.EqualityComparer<N>.Default; }
      if (edgeComparer == null) { edgeComparer = System.Collections.Generic.EqualityComparer<E>.Default; }

      this.nodeComparer = nodeComparer;
      this.edgeComparer = edgeComparer;

      nodeSet = new Containers.Set<N>(nodeComparer);
      outgoingEdges = CreateEdgesDictionary(nodeComparer, edgeComparer);
      incomingEdges = CreateEdgesDictionary(nodeComparer, edgeComparer);
      edgeInfo = new Containers.ExtendedDictionary<E, FundamentalTypes.Pair<N, N>>(edgeComparer);

      noPredecessorSet = new Containers.Set<N>(nodeComparer);
      noSuccessorSet = new Containers.Set<N>(nodeComparer);
    }

    #region IReadGraph<N,E> Members

    /// <see cref="IReadGraph{N,E}.EdgeEquality"/>
    public override System.Collections.Generic.IEqualityComparer<E> EdgeEquality
    {
      get { return edgeComparer; }
    }

    /// <see cref="IReadGraph{N,E}.NodeEquality"/>
    public override System.Collections.Generic.IEqualityComparer<N> NodeEquality
    {
      get { return nodeComparer; }
    }

    /// <see cref="IReadGraph{N,E}.NodeSet"/>
    public override BasicDataStructureInterfaces.IReadSet<N> NodeSet
    {
      get { return nodeSet; }
    }

    /// <see cref="IReadGraph{N,E}.NoPredecessorSet"/>
    public override BasicDataStructureInterfaces.IReadSet<N> NoPredecessorSet
    {
      get { return noPredecessorSet; }
    }

    /// <see cref="IReadGraph{N,E}.NoSuccessorSet"/>
    public override BasicDataStructureInterfaces.IReadSet<N> NoSuccessorSet
    {
      get { return noSuccessorSet; }
    }

    /// <see cref="IReadGraph{N,E}.GetOutgoingEdges"/>
    public override BasicDataStructureInterfaces.IReadSet<E> GetOutgoingEdges(N node)
    {
      // Works even for a node never added, returning an empty set, and because of caching stores
      // an entry for it.
      return outgoingEdges[node];
    }

    /// <see cref="IReadGraph{N,E}.GetIncomingEdges"/>
    public override BasicDataStructureInterfaces.IReadSet<E> GetIncomingEdges(N node)
    {
      return incomingEdges[node];
    }

    /// <see cref="IReadGraph{N,E}.GetOrigin"/>
    public override N GetOrigin(E edge)
    {
      // Unlike the edge dictionaries, this one has no default function.
      return edgeInfo[edge].First;
    }

    /// <see cref="IReadGraph{N,E}.GetDestination"/>
    public override N GetDestination(E edge)
    {
      return edgeInfo[edge].Second;
    }

    #endregion

    /// <summary>
    ///   Adds a node to the graph.
    /// </summary>
    /// <param name="node">The node to add.</param>
    public void AddNode(N node)
    {
      nodeSet.Add(node);
      // A new node is counted as having no predecessor and no successor until an edge touches it.
      noPredecessorSet.Add(node);
      noSuccessorSet.Add(node);
    }

    /// <summary>
    ///   Adds a number of nodes to the graph.
    /// </summary>
    /// <param name="nodes">The nodes to add.</param>
    public void AddNodes(System.Collections.Generic.IEnumerable<N> nodes)
    {
      // Re-adding a node that already has edges puts it back into both sets, even though its edges
      // remain.
      nodeSet.Add(nodes);
      noPredecessorSet.Add(nodes);
      noSuccessorSet.Add(nodes);
    }

    /// <summary>
    ///   Adds an edge to the graph.
    /// </summary>
    /// <param name="edge">The edge to add.</param>
    /// <param name="origin">The origin node of the edge.</param>
    /// <param name="destination">The destination node of the edge.</param>
    public void AddEdge(E edge, N origin, N destination)
    {
      // Reusing an edge key overwrites its endpoints but leaves it in the old origin's and
      // destination's edge sets.
      edgeInfo[edge] = new FundamentalTypes.Pair<N, N>(origin, destination);


      // Endpoints are not added to the node set, so an edge may refer to nodes that NodeSet does
      // not contain.
      outgoingEdges[origin].Add(edge);
      incomingEdges[destination].Add(edge);

      // Either the origin or the destination may be absent from these sets, in which case removing
      // it changes nothing.
      noPredecessorSet.Remove(destination);
      noSuccessorSet.Remove(origin);
    }
  }
} // namespace torneTec.Common.Foundation.BasicDataStructures.DirectedGraph
