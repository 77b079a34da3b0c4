using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.GraphAlgorithms
{
  /// <summary>
  /// Depth first search as a function object that you can set up by calling back functions.
  /// Is able to traverse a forest in a depth first search algorithm for each given start node.
  /// The function objects calls back specific functions in appropriate situations:
  /// 1. LeafVisit: A leaf node is visited in the search
  /// 2. PreVisit: A non-leaf node is visited (children are visited next)
  /// 3. IntermediateVisit: Performed between visits of two child nodes of a node. The probecedure allows you to aboart an visit to a child node by returning false.
  /// 4. PostVisit: A non-leaf node is revisited after all children have been visited (children have been revisited before!)
  /// If a callback functor / function object is not set (null), the calls are omitted. Furthermore, the callback of a node not being part of a cycle may be called multiple times.
  /// Also, it is ensured that any callback is received by all of its children. I.e., each call to the callback function is important for each path through
  /// the forest.
  /// <para>In addition you can install a cycle handler that gets notified when the algorithm detected a repetition of one node on a path in the forest.
  /// Furthermore, you can write your own "find" services by implementing a query set simply by instantiating a set and assinging your own
  /// subclass of IReadSet.</para>
  /// </summary>
  /// <typeparam name="T">Template type parameter for nodes in the forest</typeparam>
  public class DepthFirstSearch<T> : IVoidFunctor<IForest<T>>, IVoidFunctor<IForest<T>, IEnumerable<T>>
  {
    /// <summary>
    /// The functor is used to visit a leaf node in the forest.
    /// A leaf node does not have successors and thus is a leaf of its path.
    /// The signature of the whole functor / function is LeafVisit(child, parent)
    /// </summary>
    public VoidFunctor<T, T> LeafVisit;
    /// <summary>
    /// This functor / function is involved when a node is visited. A node is classified as a visited node, when it has at least one
    /// following node.
    /// This behaviour allows this algorithm to be applied on healthy structures.
    /// Thus, you can install a prefix visit on such a non-leaf node. The signature is PreVisit(node, parent). The return value is 
    /// the meaning to proceed in the search.
    /// The prefix visit is issued before any child is visited.
    /// If this value is true, the depth first search proceeds, i.e. visits the child nodes; if the return value is false, the depth first search stops visiting any more children and proceeds in other paths of the forest.
    /// </summary>
    public Functor<T, T, bool> PreVisit;
    /// <summary>
    /// This functor is invoked when a child node is to be visited by the algorithm. It is registered with the form IntermediateVisit(node, prevChild, child).
    /// It is called after the first child has been visited. Since the first child is not guarded by a callback, there are n-1 calls to the intermediate visit functor.
    /// As in pre visit, the return value of the intermediate visit tells the algorithm, to continue the depth first search with child or with the next sibling child node.
    /// </summary> 
    public Functor<T, T, T, bool> IntermediateVisit;
    /// <summary>
    /// The post visit is performed after all children of a node have been visited.
    /// The post visit is important for all applications where the end of the rendering or handling of a subtree or subgraph has to be detected or determined.
    /// Generally, the algorithm doesn't allow you to interupt the search by a possible return value of the functor.
    /// </summary>
    public VoidFunctor<T> PostVisit;
    /// <summary>
    /// This functor object is used to handle cycle detections in the forest. When a cycle appears in the forest and is detected by the path
    /// set, the node with its paren is passed to the functor argument.
    /// </summary>
    private VoidFunctor<T, T, IReadSet<T>> m_LoopDetectedFunctor;

    /// <summary>
    /// Both factories default to a fresh Set per Apply, so the visited and path state never carries
    /// over between runs.
    /// </summary>
    private Functor<Pair<IReadSet<T>, IChangeSet<T>>> createQuerySetFunctor;
    private Functor<Pair<IReadSet<T>, IChangeSet<T>>> createPathSetFunctor;

    public DepthFirstSearch()
    {
      // Passing null installs the default factories, so Apply can always call them without a null
      // check.
      SetCreateQuerySetFunctor(null);
      SetCreatePathSetFunctor(null);
    }

    public static IReadSet<T> DetermineVisitedNodes( IForest<T> f)
    {
      return DetermineVisitedNodes(f, f.TopNodes);
    }
    public static IReadSet<T> DetermineVisitedNodes( IForest<T> f, IEnumerable<T> startNodes )
    {
      Set<T> visited = new Set<T>();

      // always on the most deeply nested tree node while traversing forest
      DepthFirstSearch<T> dfs = new DepthFirstSearch<T>();

      // register a callback function for the leaf visit
      // mark the leaf node as visited
      dfs.LeafVisit = delegate(T t, T p) { visited.Add(t); };
      // Inner nodes are added in PostVisit, after their children. Nodes cut off by a loop or an
      // already-visited check are not added again.
      dfs.PostVisit = delegate(T t) { visited.Add(t); }; 
      
      dfs.Apply(f, startNodes);

      return visited;
    }

		/// <summary>
		/// This algorithm uses a functor to allow user definable tests whether a node should be handled. The algorithm detects loops.
		/// The loop handling functor / function is called when a loop has been detected. If it is set, we should definitely use a ReadSet that can be used by
		/// the algorithm to detect loops
		/// </summary>
		public VoidFunctor<T, T, IReadSet<T>> LoopDetectedFunctor
		{
			get
			{
				return m_LoopDetectedFunctor;
			}

			set
			{
				m_LoopDetectedFunctor = value;
			}
		}
		/// <summary>
		/// This settter allows you to install a simple loop handler as described by the delegate functor prototype LoopDetected.
		/// A loop detection handler is a delegate, or function or function object that is called when the algorithm detects a loop in the graph
		/// The handler function's prototype is defined by VoidFunctor(T, T). The two node arguments are the node that causes the loop and the parent of this node.
		/// The v(t,p) called when an already visited node t is handed out and it's parent is p. Also, the node causing the loop is called the loop start,
		/// and the parent is the loop end --i.e. the point where the loop was detected by the algorithm. If the loop handler functor is set, the handler does not
		/// handle the node cycling the loop itself. It is not called again.
		/// If the loop handler is set, no further handling is done up the path of the algorithm! The handling of the situation is totally up to the user by
		/// providing the loop handler.
		/// </summary>
		public VoidFunctor<T, T> LoopDetected
		{
			set
			{
        // ensure that the current query set is a set and not null. This ReadSet is passed to the method LoopDetectedFunctor as an additional argument. 
        // The one passing the query set to the loop detect functor is the DFS algorithm.
        // If loop detection is not needed anymore and loop detect functor is not anymore set, the query set is re-assigned.
        VoidFunctor<T, T, IReadSet<T>> loopFunc = null;
				// Null clears the wrapped handler, which turns off loop notification but not loop
				// detection.
				if (value == null)
				{
          LoopDetectedFunctor = null;
					return;
				}
        // loopFunc is always null here. The wrapper drops the path set and forwards only the two
        // nodes.
        if (loopFunc == null)
        {
          loopFunc = delegate(T t1, T t2, IReadSet<T> rS) { value(t2, t1); };
        }
				LoopDetectedFunctor = loopFunc;
			}
		}

    public void SetCreateQuerySetFunctor( Functor<Pair<IReadSet<T>, IChangeSet<T>>> f)
    {
      createQuerySetFunctor = f;
      if (f == null)
      {
        createQuerySetFunctor = delegate()
        {
          Set<T> q = new Set<T>();
          return new Pair<IReadSet<T>, IChangeSet<T>>(q, q);
        };
      }
    }
    public void SetCreatePathSetFunctor(Functor<Pair<IReadSet<T>, IChangeSet<T>>> f)
    {
      createPathSetFunctor = f;
      if (f == null)
      {
        createPathSetFunctor = delegate()
        {
          Set<T> q = new Set<T>();
          return new Pair<IReadSet<T>, IChangeSet<T>>(q, q);
        };
      }
    }

    /// <summary>
    /// Calls the "worker" method Apply for each top node in the tree.
    /// </summary>
    /// <param name="f">The tree to search for</param>
    public void Apply(IForest<T> f)
    {
      Apply(f, f.TopNodes);
    }

    /// <summary>
    /// The algorithm traverses a given forest by following all possible paths of the forest in a depth first manner.
    /// Thereby, it doesn't expect you to have a cycle-free graph; you can simply set a LoopHandler that decides, if you have
    /// encountered a loop or not.
    /// The algorithm follows all possible paths in the forest. It applied the function objects you installed. If you omit
    /// some function objects they are simply not applied.
    /// The algorithm differentiates in start nodes, leaf nodes, and inner nodes. A start node might also be a leaf node but doesn't have
    /// a father node. As a start this node is only visited when starting the traversal of the tree. A leaf node is found, when
    /// such a node has no children and is found in the tree. For the leaf node, LeafVisit is applied; a start node gets the
    /// default value as its father.
    /// In the other cases, a node is visited when at least one child is associated with the node. While the brother's children are visited as a result
    /// of applying the algorithm again, the algorithm doesn't terminate before the child node has been visited. This information
    /// can be used to group single links in a forest without messing with function calls in the right order. As the arguments of
    /// the general visit function are the current node and the child node, it can be ensured that the callbakcs are performed
    /// on certain ways. If you use compound nodes, you can handle more than one graph in a visit.
    /// </summary>
    /// <param name="f">The forest to search from</param>
		/// <param name="startNodes">The nodes to start with</param>
    public void Apply(IForest<T> f, IEnumerable<T> startNodes)
    {
      // A null forest or null start nodes make this a no-op, with no callbacks.
      if (f == null || startNodes == null)
      {
        return;
      }

      // All start nodes share one visited set and one path set. A node reached from an earlier
      // start node is skipped when reached again from a later one.
      Pair<IReadSet<T>, IChangeSet<T>> querySetPair = createQuerySetFunctor();
      Pair<IReadSet<T>, IChangeSet<T>> pathSetPair = createPathSetFunctor();

      foreach (T t in startNodes)
      {
        // A start node gets default(T) as its parent in every callback.
        Apply(f, t, default(T), querySetPair.First, querySetPair.Second, pathSetPair.First, pathSetPair.Second);
      }
    }
    /// <summary>
    /// The function object simply applies the next step in the depth first search. It traverses a forest on a way from the current node to the
    /// next child node.
    /// </summary>
    /// <param name="f">The forest</param>
    /// <param name="node">The current node</param>
    /// <param name="parent">The parent node of node</param>
    /// <param name="queryVisited">The query part of the read set to check, if a node was already visited</param>
    /// <param name="setVisited">The change part of the read set where visited nodes are registered through</param>
    /// <param name="queryPath">The read part of the path set used to check for cycles</param>
    /// <param name="setPath">The change part of the path set that is the memory used to check for cycles</param>
    public void Apply(IForest<T> f, T node, T parent, IReadSet<T> queryVisited, IChangeSet<T> setVisited, IReadSet<T> queryPath, IChangeSet<T> setPath)
    {
      // do we want to run into a cycle and thus check for one?
      if (queryPath != null && queryPath.IsIn(node))
      {
        // yes we have found a node that is already in the path registry, i.e. a loop is detected
        // the cycle detection functor exists, we call it if it exists
        var handler = LoopDetectedFunctor;
        if (handler != null)
        {
          // The arguments are passed as (parent, node), the reverse of the order inside this
          // method. The subtree is then cut off here whether or not a handler exists.
          handler(parent, node, queryPath);
        }

        // we return, no further steps are taken
        return;
      }

      // check, if the current node is visited already and if we care about the ready
      if (queryVisited != null && queryVisited.IsIn(node))
      {
        return;
      }

      // A node is marked visited before its children are explored, so with the default query set
      // every node is handled at most once across the whole Apply.
      if (setVisited != null)
      {
        setVisited.Add(node);
      }

      IEnumerable<T> children = f.Children(node);

      IEnumerator<T> e1 = children.GetEnumerator();
      // The enumerator is advanced once to test for children. That first child is then used
      // directly, so Children is enumerated only once.
      bool noChildren = !e1.MoveNext();

      // we can't go further if there is no child, just visit the last node and return
      if (noChildren)
      {
        var handler = LeafVisit;
        if (handler != null)
        {
          handler(node, parent);
        }
        return;
      }

      // if there is a pre visit functor, call it
      var inspect = PreVisit;
      if (inspect != null)
      {
        // A false PreVisit skips the children and PostVisit. The node is not added to the path,
        // but it stays marked as visited.
        if (!inspect(node, parent))
        {
          // it returns with false, so we stop this search
          return;
        }
      }
      // A node is on the path only while its children are explored. A leaf is never added to the
      // path, so it cannot itself trigger a loop report.
      if (setPath != null)
      {
        setPath.Add(node);
      }
      try
      {
        // take the next child 
        T previousNext = e1.Current;
        // we apply the visit to the node to the next child
        Apply(f, previousNext, node, queryVisited, setVisited, queryPath, setPath);

        // peek all other children and visit them in turn if needed
        var intertmediateFunctor = IntermediateVisit;
        while (e1.MoveNext())
        {
          T current = e1.Current;
          // if intermediate visit functor is set, we call it with futher arguments T, T, T and the functor
          // tells us to proceed to the child node or not.
          if (intertmediateFunctor == null || intertmediateFunctor(node, previousNext, current) == true)
          {
            previousNext = current;
            Apply(f, current, node, queryVisited, setVisited, queryPath, setPath);
          }
        }
        // take the functor for post visit- calls after all child nodes have been visited
        var pv = PostVisit;
        if (pv != null)
        {
          pv(node);
        }
      }
      finally
      {
        // at last erase node so that we can visit it again when we find new paths
        if (setPath != null)
        {
          // Removal sits in finally, so the path set stays consistent even when a callback throws.
          setPath.Remove(node);
        }
      }
    }
  }
}
