using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.PriorityQueue;
using torneTec.Common.Foundation.BasicDataStructures.Visitor;
using torneTec.Common.Foundation.GraphAlgorithms;

namespace torneTec.Common.Foundation.GraphAlgorithms
{
	/// <summary>
	/// This function object realizes a visitor pattern.
	/// It visits all elements in a on the given graph f.
	/// The algorithm applies the supplied visit function VisitFunctor to all visited elements.
	/// If the visit function returns false, the visit is terminated.
	/// If ignoreFunctor is supplied, the algorithm uses it to determine whether to ignore an element.
	/// The algorithm starts visiting all top nodes of the graph.
	/// The queue is determined by the user (s. setter of PriorityQueue).
	/// BreadthFirstAlgo is a function object and can be applied multiple times.
	/// If no VisitFunctor or no graph is supplied, the algorithm terminates immediately by calling the apply function (operator()).
	/// </summary>
	public class BreadthFirstSearch<T> : IFunctor<IForest<T>, bool>, IFunctor<IForest<T>, IEnumerable<T>, bool>
  {
    private IPriorityQueue<T> m_PriorityQueue;
		/// <summary>
		/// The queue to use
    /// Default is a simple queue without any ordering.
		/// </summary>
    public IPriorityQueue<T> PriorityQueue
    {
      get
      {
        return m_PriorityQueue;
      }

      set
      {
        m_PriorityQueue = value;
      }
    }
    private Functor<T, bool> m_VisitFunctor;
		/// <summary>
		/// This function is used to process an visited element.
		/// It returns a boolean value. If the value is true, the visit proceeds.
		/// If the returned value is false, the visit is aborted immediately.
		/// </summary>
    public Functor<T, bool> VisitFunctor
    {
      get
      {
        return m_VisitFunctor;
      }

      set
      {
        m_VisitFunctor = value;
      }
    }
    private Functor<T, bool> m_IgnoreFunctor;
		/// <summary>
		/// This function is used to ignore an visited element.
		/// It returns a boolean value. If the value is true, the visit ignores the elment and continues without calling VisitFunctor on the element.
		/// If no function is provided, no element is skipped.
		/// Multiple visits to the same element are avoided this way. Also cycles are avoided this way.
		/// </summary>
		public Functor<T, bool> IgnoreFunctor
    {
      get
      {
        return m_IgnoreFunctor;
      }

      set
      {
        m_IgnoreFunctor = value;
      }
    }

    public BreadthFirstSearch()
    {
		  // The default queue is refilled by each Apply. Nodes left over from an aborted run
		  // are removed at the start of the next Apply on this instance.
		  PriorityQueue = new QueuePriorityQueue<T>();
    }

    public bool Apply(IForest<T> f)
    {
			return Apply(f, null);
    }

    public bool Apply(IForest<T> f, IEnumerable<T> startNodes)
    {
      // With no graph or no visit functor, nothing is visited and the run counts as successful.
      if (f == null || VisitFunctor == null)
      {
        return true;
      }

      if( startNodes == null)
      {
        startNodes = f.TopNodes;
      }

      if (startNodes == null)
      {
        return true;
      }

			PriorityQueue.Clear();

			// All start nodes are queued before any visit, so they are processed ahead of every
			// child in FIFO order.
			PriorityQueue.Add(startNodes);

			var ignoreFun = IgnoreFunctor;
			bool success = true;
			long visitCount = 0;
      while (PriorityQueue.Count > 0)
      {
        visitCount++;
        T currNode = PriorityQueue.RemoveTop();
				// Ignored nodes are skipped before visiting, so their children are never queued
				// either. Without an IgnoreFunctor, shared nodes are visited once per path that
				// reaches them, and a cycle never drains the queue.
				if (ignoreFun != null && ignoreFun(currNode))
				{
					continue;
				}
        success = VisitFunctor(currNode);
        if (!success)
        {
          break;
        }

        // Children are queued only after a successful visit. A false return leaves the current
        // node's children unqueued.
        PriorityQueue.Add(f.Children(currNode));
      }

      return success;
    }

  }
}
