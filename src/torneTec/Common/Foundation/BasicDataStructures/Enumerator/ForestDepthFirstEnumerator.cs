/*
 * Walks a forest depth-first and yields each node before its children. A stack holds one child
 * enumerator per level of the current path. MoveNext first tries to descend into the current
 * node's children. If there are none, it advances the top enumerator, disposing and popping
 * enumerators that are exhausted. With an equality comparer, the step functors keep a set of the
 * nodes on the current path and skip any child equal to one of them, so cycles are not re-entered.
 * Equal nodes in separate branches are still visited.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{

   public class ForestDepthFirstEnumerator<T> : DisposableBase, IEnumerator<T>
   {
    IForest<T> m_Forest;
    IEnumerable<T> m_StartNodes;

    Stack<IEnumerator<T>> m_State;

    Functor<IEnumerator<T>, bool> m_MoveToFirstFunctor;
    Functor<IEnumerator<T>, bool> m_MoveToNextFunctor;

    public ForestDepthFirstEnumerator(IForest<T> forest)
      : this(forest, null)
    {
    }

    /// <summary>
    /// Falls back to the forest's top nodes when no start nodes are given.
    /// </summary>
    void Init(IForest<T> forest, IEnumerable<T> startNodes)
    {
      m_Forest = forest;
      m_StartNodes = startNodes;
      if ((startNodes == null) && (m_Forest != null))
      {
        m_StartNodes = m_Forest.TopNodes;
      }

      m_State = new Stack<IEnumerator<T>>();
    }

    public ForestDepthFirstEnumerator(IForest<T> forest, IEnumerable<T> startNodes)
    {
      Init(forest, startNodes);
      m_MoveToFirstFunctor = delegate(IEnumerator<T> eN) { return eN.MoveNext(); };
      m_MoveToNextFunctor = delegate(IEnumerator<T> eN) { return eN.MoveNext(); };
    }

    public ForestDepthFirstEnumerator(IForest<T> forest, IEnumerable<T> startNodes, IEqualityComparer<T> eC)
    {
      Init(forest, startNodes);

      Set<T> s = new Set<T>(eC);
      // Skips children already in the set, which holds the current path, and adds the one it
      // settles on.
      m_MoveToFirstFunctor = delegate(IEnumerator<T> eN)
                     {
                       while (eN.MoveNext())
                       {
                         T t = eN.Current;
                         if (!s.IsIn(t))
                         {
                           s.Add(t);
                           return true;
                         }
                       }
                       return false;
                     };
      m_MoveToNextFunctor = delegate(IEnumerator<T> eN)
                     {
                       // Takes the node being left off the path before advancing, so a later
                       // sibling equal to it can still be visited.
                       T t = eN.Current;
                       s.Remove(t);
                       while (eN.MoveNext())
                       {
                         t = eN.Current;
                         if (!s.IsIn(t))
                         {
                           s.Add(t);
                           return true;
                         }
                       }
                       return false;
                     };
    }

    // IEnumerator Members
    public T Current { get { return m_State.Peek().Current; } }
    object System.Collections.IEnumerator.Current { get { return m_State.Peek().Current; } }

    bool MoveToFirst(IEnumerator<T> eN)
    {
      return m_MoveToFirstFunctor(eN);
    }

    bool MoveToNext(IEnumerator<T> eN)
    {
      return m_MoveToNextFunctor(eN);
    }

    /// <summary>
    /// Trace: for A with children B and C, the first call pushes the start enumerator and yields A.
    /// Next it pushes A's children and yields B. B has no children, so C is yielded. Finally both
    /// enumerators are exhausted and popped, and the call returns false. Because an empty stack
    /// means starting over, a call after the end begins a new pass.
    /// </summary>
    public bool MoveNext()
    {
      // Start operation
      if (m_State.Count == 0)
      {
        IEnumerator<T> eN = m_StartNodes.GetEnumerator();
        m_State.Push(eN);
        return MoveToFirst(eN);
      }
      // Search
      IEnumerator<T> parent = m_State.Peek();
      T t = parent.Current;
      IEnumerator<T> child = m_Forest.Children(t).GetEnumerator();
      // A child enumerator is pushed only if it yields a node, so the stack never gains an empty
      // level here.
      bool moved = MoveToFirst(child);
      if (moved)
      {
        m_State.Push(child);
        return true;
      }
      do
      {
        parent = m_State.Peek();
        if (MoveToNext(parent))
          return true;
        parent.Dispose();
        m_State.Pop();
      }
      while (m_State.Count > 0);
      return false;
    }

    /// <summary>
    /// Empties the stack, so the next MoveNext starts again from the start nodes.
    /// </summary>
    public void Reset()
    {
      DisposeState();
    }

    public override void Dispose()
    {
      base.Dispose();
      DisposeState();
      m_Forest = null;
    }

    protected void DisposeState()
    {
      while (m_State.Count > 0)
      {
        m_State.Peek().Dispose();
        m_State.Pop();
      }
    }
  }

}
