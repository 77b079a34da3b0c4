/*
 * Yields the elements read from a JoinEnumerables built over a sequence of enumerables, and skips
 * any element that a Set built with the given comparer already holds. MoveNext drives the loop and
 * records each value it hands out. Current reads straight from the joined enumerator, and Reset
 * empties the record and rewinds the join.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;
using System.Collections;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
  /// <summary>
  /// Implements an IEnumerator, that joins a list of IEnumerators
  /// </summary>
  /// <typeparam name="T">Type of the returned IEnumerator values</typeparam>
  public class MergeEnumerables<T> : DisposableBase, System.Collections.Generic.IEnumerator<T>
  {
    private JoinEnumerables<T> m_JoinEnumerables;
    /// <summary>
    /// Holds every value already handed out; a value is skipped while IsIn reports it present.
    /// </summary>
    private Set<T> m_ReturnedElements;

    public MergeEnumerables(IEqualityComparer<T> comparer, IEnumerator<IEnumerable<T>> eNs)
    {
      m_ReturnedElements = new Set<T>(comparer);
      m_JoinEnumerables = new JoinEnumerables<T>(eNs);
    }

    public MergeEnumerables(IEqualityComparer<T> comparer, IEnumerable<IEnumerable<T>> eNs)
      : this(comparer, eNs.GetEnumerator())
    {
    }

    public T Current
    {
      get { return m_JoinEnumerables.Current; }
    }

    object IEnumerator.Current
    {
      get { return m_JoinEnumerables.Current; }
    }

    public bool MoveNext()
    {
      // Keeps pulling from the joined sequence until an unrecorded value turns up, or returns
      // false once it is exhausted.
      while (m_JoinEnumerables.MoveNext())
      {
        T t = m_JoinEnumerables.Current;
        if (!m_ReturnedElements.IsIn(t))
        {
          m_ReturnedElements.Add(t);
          return true;
        }
      }
      return false;
    }

    public void Reset()
    {
      // Clearing the record is needed so that a second pass returns the values again instead of
      // skipping all of them.
      m_ReturnedElements.Clear();
      m_JoinEnumerables.Reset();
    }
  }
}
