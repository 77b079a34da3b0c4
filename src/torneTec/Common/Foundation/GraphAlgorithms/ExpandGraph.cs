using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.GraphAlgorithms
{
  /// <summary>
  /// A function object that expands a graph starting from a collection of <paramref name="startNodes"/> of a graph
  /// This function works with a template graph containing nodes and edges of type N and E.
  /// Our expansion builds a new graph of the same type by utilizing an inherited value that is calculated when
  /// going down the graph (i.e. when following outgoing edges).
  /// For each expanded node and edge, callback functions are called to process the node or edge.
  /// Please note that the algorithm does not destroy the template graph, it only reads it.
  /// </summary>
  /// <typeparam name="N">The node type</typeparam>
  /// <typeparam name="E">The edge type</typeparam>
  public class ExpandGraph<N, E> : IVoidFunctor<IDirectedGraph<N, E>, IEnumerable<N>, Object>
  {
    /// <summary>
    /// An equality comparer for pairs of expanded nodes, i.e. (N, inheritedValue)
    /// </summary>
    private IEqualityComparer<Pair<N, Object>> pairEqualityComparer;
    /// <summary>
    /// Creates the node of the new expanded graph from a node of the template graph and an inherited value.
    /// Normally, you will just keep the value as a node of the new expanded graph.
    /// Function's signature is new expanded node <- (dG, node, inheritedValue)
    /// </summary>
    private Functor<IDirectedGraph<N, E>, N, Object, Object> createExpandedNodeFunctor;
    /// <summary>
    /// A function that calculates the inherited value for a node in the template graph with a given inherited value.
    /// Function's signature is inheritedValue <- (dG, node, inheritedValue).
    /// Normally you just return the inherited value as is.
    /// </summary>
    private Functor<IDirectedGraph<N, E>, N, Object, Object> getInheritedValueFunctor;
    /// <summary>
    /// A function object that creates a new expanded edge between two expanded nodes.
    /// The signature is createExpandedEdgeFunctor(dG, edge, expanded source node, expanded destination node)
    /// </summary>
    private VoidFunctor<IDirectedGraph<N, E>, E, Object, Object> createExpandedEdgeFunctor;

    /// <summary>
    /// The "recursive" algorithm to expand a graph.
    /// <para>Each prototype (= node in the template graph) can be clone more than once if he is part of a cycle (bounded further expansion)
    /// or if he is a shared model. Thus, we need a equality comparer and we have to store all already expanded nodes.
    /// This is done by an expanded nodes dictionary.</para>
    /// <para>In order to distinguish all cloned copies even with different inherited values, we use the pair of prototype and inherited value as a key.</para>
    /// <para>The database maps such a pair as a key to an already expanded node, i.e. a node in the new graph.</para>
    /// </summary>
    /// <param name="dG">The template graph</param>
    /// <param name="node">The current node to expand</param>
    /// <param name="inheritedValue">The inherited value for this node</param>
    /// <param name="expandedNodesDict">The database of all already expanded nodes to prevent multiple expansions of the same prototype under some very circumstancies, namely bounded further expansion, restricted clones and cycles</param>
    /// <returns>returns the newly created expanded node of the new expanded graph</returns>
    private Object Expand(IDirectedGraph<N, E> dG, N node, Object inheritedValue, ExtendedDictionary<Pair<N, Object>, Object> expandedNodesDict)
    {
      // create a unique key of the prototype and the inherited value
      Pair<N, Object> nv = new Pair<N, Object>(node, inheritedValue);

      // do we know this unique key and have already expanded a corresponding node?
      if (expandedNodesDict.ContainsKey(nv))
      {
        // yes, we know that we already copied this node -> we return the already copied node
        return expandedNodesDict[nv];
      }

      // create a new empty node in the expanded graph that later will become this copy of this prototype
      Object expandedNode = createExpandedNodeFunctor.Invoke(dG, node, inheritedValue);
      // get the inherited value for all child nodes of this node, i.e. the prototype for this node
      Object childrenIV = getInheritedValueFunctor.Invoke(dG, node, inheritedValue);

      // register the unique key and the expanded node in the database
      expandedNodesDict[nv] = expandedNode;

      // get all outgoing edges of this prototype and process them (all single child nodes of this prototype are processed in this loop)
      foreach (E edge in dG.GetOutgoingEdges(node))
      {
        // get the (single) child node of the prototype using the edge
        N childNode = dG.GetDestination(edge);

        // do we know that we have already expanded this child node?
        // by this recursive function call, either the child is already expanded and registered, thus we get his expanded node back, or it gets newly created, 
        // registered and is added to the registration database.
        Object expandedChildNode = Expand(dG, childNode, childrenIV, expandedNodesDict);

        // now we have a source and a destination node of a corresponding edge in the expanded graph
        // thus we create the very edge in the expanded target graph
        createExpandedEdgeFunctor.Invoke(dG, edge, expandedNode, expandedChildNode);
      }


      // The key is registered before the children are expanded, so a cycle that leads back to this
      // pair with the same inherited value returns this node instead of recursing forever. If the
      // inherited value keeps changing around a cycle, each lap is a new key and the recursion
      // only ends when getInheritedValueFunctor repeats a value.
      return expandedNode;
    }

    /// <summary>
    /// Sets a cursom equality comparer for the database of already expanded nodes <see cref="Expand"/>.
    /// This comparer compares pairs of prototype and inherited value.
    /// <para>A node is copied (expanded) multiple times, if he is part of a cycle, is expanded in a limited manner
    /// (restricted tree) or represents a shared model. To keep such a template node unique in the new expanded
    /// graph, we register already expanded nodes in a dictionary in a unique <see cref="Pair{N, Object}"/> tuple.</para>
    /// <para>The unique key for each node does not only consists of the template node but also of its inherited
    /// value. Thus, we are able to comprehend when a template node is expanded multiple times because of cycles
    /// and bounded further expansion. As a result, one template node can be copied multiple times being different
    /// due to its inherited value.</para>
    /// <para>To make the dictionary work and to get correct results, we have to specify a special comparer.</para>
    /// <para>After setting a new comparer, it is used when expanding a graph.</para>
    /// <para>You can construct a comparer by using the class FunctorBasedEqualityComparer. You have to implement
    /// two function objects: One that establishes the order over two pairs and one that calculates the hash
    /// code for a pair of two objects. If you want to play safe, just pass null instead of a special comparer. Then, 
    /// your expand graph algorithm will compare pairs by using the default comparers of the specified node and
    /// inherited value type (.NET type system comparers).</para>
    /// </summary>
    /// <param name="eC">The new equality comparer for pairs of node and inherited value</param>
    public void SetPairEqualityComparer(IEqualityComparer<Pair<N, Object>> eC) 
    { 
      // The comparer is read only when Apply builds a new dictionary, so changing it between Apply
      // calls affects the next expansion only. Null falls back to the default comparer of the pair
      // type.
      pairEqualityComparer = eC; 
    }

    /// <summary>
    /// An overloaded version of this algorithm allowing you to specify a new equality comparer for nodes and
    /// inherited values independent of each other. You will never get a pair comparer usage error due to type
    /// confusion. Use this function if you don't need to compare two pairs of node and inherited value yourself.
    /// </summary>
    /// <param name="eCN">The equality comparer for nodes</param>
    /// <param name="eCIV">The equality comparer for inherited values</param>
    public void SetPairEqualityComparer(IEqualityComparer<N> eCN, IEqualityComparer<Object> eCIV) 
    {
      // With both comparers null, the pair comparer is reset to null, so the dictionary uses the
      // pair type's own equality.
      if (eCN == null && eCIV == null)
      {
        // safe play: Comparers are null, this function object behaves like the method above
        // with the pair comparer immediately set to null
        SetPairEqualityComparer((IEqualityComparer<Pair<N, Object>>)null);
        return;
      }

      // If only one comparer is given, the other side falls back to the .NET default comparer, so
      // the supplied one still takes effect.
      if (eCN == null) eCN = EqualityComparer<N>.Default;
      if (eCIV == null) eCIV = EqualityComparer<Object>.Default;

      Functor<Pair<N, Object>, Pair<N, Object>, bool> pairEquals = delegate(Pair<N, Object> p1, Pair<N, Object> p2) 
                                                                         { 
                                                                           return eCN.Equals(p1.First, p2.First) && eCIV.Equals(p1.Second, p2.Second); 
                                                                         };
      // The hash must agree with pairEquals: equal pairs hash the same because both parts use the
      // same comparers. The factor 11 keeps (a, b) and (b, a) apart. For example, hashes 3 and 5
      // give 3 + 55 = 58 for one order and 5 + 33 = 38 for the other. Overflow wraps, since the
      // code is not in a checked context.
      Functor<Pair<N, Object>, int> pairHashCode = delegate(Pair<N, Object> p) { return eCN.GetHashCode(p.First) + 11 * eCIV.GetHashCode(p.Second); };
      SetPairEqualityComparer(new FunctorBasedEqualityComparer<Pair<N, Object>>(pairEquals, pairHashCode));
    }

    /// <summary>
    /// The constructor of ExpandGraph.
    /// This function object only takes the callback functors as an argument.
    /// It releases you from creating an instance of BreadthFirstVisitor and releases you from using our generic IGraph interface.
    /// You only need to implement the three callback functions and call this algorithm.
    /// </summary>
    /// <param name="createExpandedNodeFunctor">Creates the node of the new expanded graph from a node of the template graph and an inherited value. Normally, you will just keep the value as a node of the new expanded graph. Simply return it! Function's signature is new expanded node <- (dG, node, inheritedValue)</param>
    /// <param name="getInheritedValueFunctor">A function that calculates the inherited value for a node in the template graph with a given inherited value. Function's signature is inheritedValue <- (dG, node, inheritedValue)</param>
    /// <param name="createExpandedEdgeFunctor">A function object that creates a new expanded edge between two expanded nodes. The signature is createExpandedEdgeFunctor(dG, edge, nEx, nEy). You get the template graph dG, the template edge, and the two expanded nodes.</param>
    public ExpandGraph(Functor<IDirectedGraph<N, E>, N, Object, Object> createExpandedNodeFunctor,
                         Functor<IDirectedGraph<N, E>, N, Object, Object> getInheritedValueFunctor,
                         VoidFunctor<IDirectedGraph<N, E>, E, Object, Object> createExpandedEdgeFunctor)
    {
      // The three functors are stored unchecked. A null functor fails only when Expand first
      // invokes it.
      this.createExpandedNodeFunctor = createExpandedNodeFunctor;
      this.createExpandedEdgeFunctor = createExpandedEdgeFunctor;
      this.getInheritedValueFunctor = getInheritedValueFunctor;
    }


    /// <summary>
    /// The traverse algorithm on the template graph. It calls the callback functors when an expanded node or an
    /// expanded edge is discovered.
    /// </summary>
    /// <param name="dG">The template graph</param>
    /// <param name="startNodes">The collection of root nodes of the graph that are used as the start nodes for the expansion</param>
    /// <param name="inheritedValue">The inherited value for the start nodes</param>
    public void Apply(IDirectedGraph<N, E> dG, IEnumerable<N> startNodes, Object inheritedValue)
    {
      // the expanded graph is a simple dictionary that maps an expanded node (=value) to a unique key.
      // this unique key consists of the node of the template graph and the inherited value 
      ExtendedDictionary<Pair<N, Object>, Object> expandedNodesDict = new ExtendedDictionary<Pair<N, Object>, Object>(pairEqualityComparer);

      // handle all start nodes
      foreach (N n in startNodes)
      {
        // each node is handled currently sequentially
        Expand(dG, n, inheritedValue, expandedNodesDict);
      }
    }
  }
}
