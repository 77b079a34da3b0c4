namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
  using System;
  using System.Collections.Generic;

  using torneTec.Common.Foundation.BasicDataStructures.Misc;
  using System.Collections;

  /// <summary>
  /// Die IEnumerator Implementation für den JoinEnumerables
  /// Es wird ueber ein IEnumerable von IEnumerable Enumeratoren iteriert. Jedes IEnumerable wird nacheinander 
  /// ausgegeben. Die neue Liste ist die nacheinander angeordnete Aufzaehlung der Eingabe-IEnumerables
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class JoinEnumerables<T> : DisposableBase, IEnumerator<T>
  {
    /// <summary>
    /// Walks each inner enumerable in turn; Current is only valid after MoveNext returned true.
    /// </summary>
    public JoinEnumerables(IEnumerator<IEnumerable<T>> enumerables)
    {
      m_Enumerables = enumerables;
      m_CurrentEnumerator = null;
    }

    public T Current
    {
      get { return m_CurrentEnumerator.Current; }
    }

    object IEnumerator.Current
    {
      get { return m_CurrentEnumerator.Current; }
    }

    public bool MoveNext()
    {
      // Advances within the current inner sequence while it still has items.
      if ((m_CurrentEnumerator != null) && (m_CurrentEnumerator.MoveNext()))
        return true;
      if (!(m_Enumerables.MoveNext())) return false;

      // Moves to the next inner sequence; the recursion skips empty ones, so many empty sequences
      // in a row deepen the call stack.
      m_CurrentEnumerator = m_Enumerables.Current.GetEnumerator();
      return MoveNext();
    }

    public void Reset()
    {
      // The outer enumerator cannot be rewound, so Reset is refused.
      throw new InvalidOperationException("JoinEnumerables does not support Reset()");
    }

    public override void Dispose()
    {
      base.Dispose();
      if (m_Enumerables != null)
      {
        m_Enumerables.Dispose();
        m_Enumerables = null;
      }
      if (m_CurrentEnumerator != null)
      {
        m_CurrentEnumerator.Dispose();
        m_CurrentEnumerator = null;
      }
    }

    private IEnumerator<IEnumerable<T>> m_Enumerables;
    private IEnumerator<T> m_CurrentEnumerator;
  }
}
