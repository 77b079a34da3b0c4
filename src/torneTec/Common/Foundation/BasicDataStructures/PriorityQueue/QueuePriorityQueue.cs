/*
 * Meets the IPriorityQueue contract with a plain FIFO Queue, so no priority ordering is applied.
 * The "top" is always the earliest element added, and enumeration follows insertion order.
 * RemoveTop on an empty queue throws InvalidOperationException from Dequeue. Count widens the
 * queue's int count to long.
 */
using System.Collections;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.PriorityQueue
{
  public class QueuePriorityQueue<T> :
    Misc.DisposableBase, IPriorityQueue<T>
  {
    Queue<T> m_Queue;

    public QueuePriorityQueue()
      : base()
    {
      m_Queue = new Queue<T>();
    }

    public long Count { get { return m_Queue.Count; } }

    public void Clear()
    {
      m_Queue.Clear();
    }

    public T RemoveTop()
    {
      return m_Queue.Dequeue();
    }

    public void Add(T t)
    {
      m_Queue.Enqueue(t);
    }
    public void Add(IEnumerable<T> eN)
    {
      foreach (T t in eN)
      {
        m_Queue.Enqueue(t);
      }
    }

    #region IEnumerable<T> Members
    public IEnumerator<T> GetEnumerator()
    {
      return m_Queue.GetEnumerator();
    }

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return m_Queue.GetEnumerator();
    }

    #endregion
    #endregion
  }

}
