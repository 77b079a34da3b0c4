/*
 * Enumerates the values made by applying a functor over and over to a start value (first,
 * f(first), f(f(first)) and so on), stopping after a fixed count. MoveNext, Current and Reset
 * share the current value and a countdown, and Dispose drops the held values and the functor.
 */
using System.IO.Compression;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
  public class SelfApplicationEnumerator<T> : DisposableBase, IEnumerator<T>
  {
    private bool m_BeforeFirst;
    private T m_First;
    private T m_Current;

    private Functor<T, T> m_NextFunctor;
    private long m_NumberOfIterations;
    private long m_RemainingCounter;

    public SelfApplicationEnumerator(T first, Functor<T, T> f, long count)
    {
      m_BeforeFirst = true;

      m_First = first;
      m_Current = first;

      m_NextFunctor = f;

      m_NumberOfIterations = count;
      m_RemainingCounter = count;
    }

    public T Current { get { return m_Current; } }

    object System.Collections.IEnumerator.Current { get { return m_Current; } }

    /// <summary>
    /// The first call only leaves the before-first state, so Current is the start value; later
    /// calls count down and apply the functor. Example: count 3 yields first, f(first),
    /// f(f(first)); a count of 0 or less yields nothing.
    /// </summary>
    public bool MoveNext()
    {
      if (m_BeforeFirst)
      {
        m_BeforeFirst = false;
      }
      else
      {
        --m_RemainingCounter;
        if (m_RemainingCounter > 0)
        {
          m_Current = m_NextFunctor(m_Current);
        }
      }

      return m_RemainingCounter > 0;
    }

    /// <summary>
    /// Restores the start value and the full count, so a new enumeration repeats the same values.
    /// </summary>
    public void Reset()
    {
      m_BeforeFirst = true;
      m_Current = m_First;
      m_RemainingCounter = m_NumberOfIterations;
    }

    public override void Dispose()
    {
      base.Dispose();
      m_First = default(T);
      m_Current = default(T);
      m_NextFunctor = null;
    }
  }
}
