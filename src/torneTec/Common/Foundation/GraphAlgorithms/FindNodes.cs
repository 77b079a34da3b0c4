using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.Visitor;
using torneTec.Common.Foundation.BasicDataStructures;
using torneTec.Common.Foundation.BasicDataStructures.PriorityQueue;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.Common.Foundation.GraphAlgorithms
{
  /// <summary>
  /// This class is able to find nodes in a tree that are defined by a visitor function object.
  /// </summary>
  public static class FindNodes
  {
    /// <summary>
    /// This version of the search executes a visitor without additional hints.
    /// <see cref="Find{T}(IForest{T}, IEnumerable{T}, IVisitor{T}, Functor{T, bool}, Functor{T, bool})"/>
    /// </summary>
    public static bool Find<T>(IForest<T> f, IEnumerable<T> startNodes, IVisitor<T> visitor, Functor<T, bool> checkFunctor)
    {
      return FindNodes.Find(f, startNodes, visitor, checkFunctor, null);
    }

    /// <summary>
    /// The visitor function object makes use of an user callback function that performs a check during the traversal of the forest.
    /// The traversal algorithm stops immediately when the check functor returns false, thus aborting the search early. The traversal
    /// of the forest follows common standards: it traverses the forest trying to use as much space as possible (breadth first).
    /// The visitor interface is applied onto the forest's nodes but stops when the check functor of a node's function returns false.
    /// The hint functor is an addition that helps fastening things by guiding the search. The hint functor / predicate is performed before
    /// each check functor / predicate. The hint predicate tests, if the visitor visitor.Visit should be called at all. Thus you can use the hint functor
    /// to implement caching techniques or priorities of search. For example, you could promote all nodes with passed hint functions in search order
    /// or simply order and / or skip all visitor based checks by the hint functor.
    /// Furthermore, be advised that the hint functor can steer the search in the forest.
    /// </summary>
    /// <typeparam name="T">The type of the node's values in the forest</typeparam>
    /// <param name="f">The forest to search for</param>
    /// <param name="startNodes">The set of nodes to search first. If nulls, the top nodes of the forest are used.</param>
    /// <param name="visitor">The visitor performs the user callback</param>
    /// <param name="checkFunctor">The functor uses the visitor to process user tasks. It then returns a bool value that determines, whether the search should be aborted.</param>
    /// <param name="hintFunctor">The bool valued functor that guides the search and that can be used by the user as a check or cost function for hints concerning the search.</param>
    /// <returns>True, if the search returned normally; false if the search has been aborted</returns>
    public static bool Find<T>(IForest<T> f, IEnumerable<T> startNodes, IVisitor<T> visitor, Functor<T, bool> checkFunctor, Functor<T, bool> hintFunctor)
    {
      // Set only when checkFunctor is given. It is not used after that.
      Functor<T, bool> vfunc = null;
      {
        // create breadth first search and enable cycle detection
        BreadthFirstSearch<T> dfs = new BreadthFirstSearch<T>();

        // visitor algo that stops when a callback functors returns false
        Set<T> visitedSet = new Set<T>();
        // visitor function object that visits each node only once
        dfs.IgnoreFunctor = delegate(T t)
        {
          // is current tree node visited?
          if (visitedSet.IsIn(t))
            return true;   // yes -> visited -> ignore the node

          // no -> visit it and register it
          visitedSet.Add(t);
          return false;
        };

        // visitor function object that visits each tree node at most one time, if we don't use a check function, 
        // we can directly set the visitor as our delegate
        if (checkFunctor != null)
        {
          // however, we need a check function that may block further tree exploring, thus we use
          // an anymous delegate that calls the visitor and performs the visitor-callback -> the
          // return value is determined by calling the check functor.
          dfs.VisitFunctor = vfunc = delegate(T t)
                                     {
                                       // A node that fails the check returns true, so the search
                                       // continues without calling the visitor. Only passing nodes
                                       // reach visitor.Visit, and its result decides whether the
                                       // search stops.
                                       return !checkFunctor(t) || visitor.Visit(t);
                                     };
        }
        else
        {
          // in this case there is no check, thus we need no wrapper just forwarding the call
          dfs.VisitFunctor = visitor.Visit;
        }
        // we need to install a special stacked priority queue that allows us to react on external guidance and the order of calls on
        // our own. The queue is based on three nested queues. The hint functor decides in what queue what node will be searched next.
        // If we want to search first, a node that passes our hint functor, we jsut ask it, in what queue to put the node to guide and
        // influence the search. If hintFunctor is null, we need to use other priority queue.
        if (hintFunctor != null)
        {
          // The hint functor decides which nodes the stacked queue elevates, which changes the
          // order of the search. Without a hint, the plain FIFO queue stays in place.
          StackedPriorityQueue<T> sq = new StackedPriorityQueue<T>();
          sq.ElevateFunctor = hintFunctor;
          dfs.PriorityQueue = sq;
        }
            // start search algorithm
    return dfs.Apply(f, startNodes);
      }

    }

    /// <summary>
    /// This function applies visit to algorithm on the given tree. Then it stops as soon as the first node is found that meets the given condition.
		/// The algorithm BFS's the entire tree until a condition is met.
		/// The tree has not to search completely unless the condition is not met by any of the tree nodes! This can be seen from the return value.
    /// </summary>
		/// <returns>Bool return value to indicate that a node was found that meets the given condition. This is the same as the return value of Find. The value found can be obtained from the out parameter v</returns>
    public static bool FindOne<T>(out T v, IForest<T> f, IEnumerable<T> startNodes, Functor<T, bool> checkFunctor)
    {
			// MaxElements = 1 keeps at most one collected element. The result is judged from the
			// collection, not from the return value of Find.
			CollectAllVisitor<T> cavis = new CollectAllVisitor<T>(); ;

      cavis.MaxElements = 1;
			// Find the first node that meets the property given in form of the predicate checkFunctor
      FindNodes.Find(f,startNodes, cavis,checkFunctor);
      // if set is not empty,return true and return node else return default value in node
      bool success = cavis.Elements.Count > 0;

      if (!success)
      {
        v = default(T);
      }
      else
      {
        // This is the first node that passed checkFunctor and was accepted by the visitor, in
        // breadth-first order.
        v = cavis.Elements[0];
      }

      return success;
    }

  }
}
