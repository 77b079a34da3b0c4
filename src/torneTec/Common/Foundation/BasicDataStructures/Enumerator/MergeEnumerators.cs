/*
 * Chains several sources through JoinEnumerators and yields each element only the first time an
 * equal one (by the given comparer) appears. For example, [1,2] and [2,3] give 1, 2, 3. The set of
 * returned elements grows over the whole pass until Reset clears it.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.LevelledForest;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
  public class MergeEnumerators<T> : DisposableBase, IEnumerator<T>
  {
    Set<T> m_ReturnedElements;
    JoinEnumerators<T> m_JoinEnumerators;

    public void AddEnumerator(IEnumerator<T> e)
    {
      m_JoinEnumerators.AddEnumerator(e);
    }
    public void AddEnumerators(IEnumerator<IEnumerator<T>> eNs)
    {
      m_JoinEnumerators.AddEnumerators(eNs);
    }
    public void AddEnumerable(IEnumerable<T> eN)
    {
      m_JoinEnumerators.AddEnumerable(eN);
    }
    public void AddEnumerables(IEnumerable<IEnumerable<T>> eNs)
    {
      m_JoinEnumerators.AddEnumerables(eNs);
    }

    public MergeEnumerators(IEqualityComparer<T> comparer)
    {
      m_ReturnedElements = new Set<T>(comparer);
      m_JoinEnumerators = new JoinEnumerators<T>();
    }

    #region IEnumerator<T> Members

    public T Current
    {
      get { return m_JoinEnumerators.Current; }
    }

    /// <summary>
    /// Nulls the field before disposing it, so a second call skips the inner disposal.
    /// </summary>
    public new void Dispose()
    {
      JoinEnumerators<T> j = m_JoinEnumerators;
      if (j != null)
      {
        m_JoinEnumerators = null;
        j.Dispose();
      }
      base.Dispose();
    }

    #endregion

    #region IEnumerator Members

    object System.Collections.IEnumerator.Current
    {
      get { return m_JoinEnumerators.Current; }
    }

    /// <summary>
    /// Keeps pulling from the joined sources until an unseen element turns up, so Current is always
    /// the newly returned one.
    /// </summary>
    public bool MoveNext()
    {
      while (m_JoinEnumerators.MoveNext())
      {
        T t = m_JoinEnumerators.Current;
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
      m_ReturnedElements.Clear();
      m_JoinEnumerators.Reset();
    }

    #endregion
  }

}
