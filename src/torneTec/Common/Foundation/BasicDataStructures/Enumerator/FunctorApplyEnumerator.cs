namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
  using System;
  using System.Collections;
  using System.Collections.Generic;

  using torneTec.Common.Foundation.BasicDataStructureInterfaces;
  using torneTec.Common.Foundation.BasicDataStructures.Misc;

  /// <summary>
  /// Der <see cref="FunctorApplyEnumerator{T,R}"/> ist ein IEnumerator, der eine IList durch ein Functor "on the fly" umwandelt
  /// </summary>
  /// <typeparam name="T">Domain of functor</typeparam>
  /// <typeparam name="R">Range of functor</typeparam>
  public class FunctorApplyEnumerator<T, R> : DisposableBase, IEnumerator<R>
  {
    public FunctorApplyEnumerator(Functor<T, R> f, IEnumerator<T> bE)
    {
      m_Functor = f;
      m_BaseEnumerator = bE;
    }

    /// <summary>
    /// The functor runs on each read, so reading Current twice calls it twice.
    /// </summary>
    public R Current
    {
      get { return m_Functor(m_BaseEnumerator.Current); }
    }

    object IEnumerator.Current
    {
      get { return m_Functor(m_BaseEnumerator.Current); }
    }

    public bool MoveNext()
    {
      return m_BaseEnumerator.MoveNext();
    }

    public void Reset()
    {
      // Reset is passed to the base enumerator, which may not support it.
      m_BaseEnumerator.Reset();
    }

    public override void Dispose()
    {
      base.Dispose();
      m_Functor = null;
      // Disposes the wrapped enumerator, so this object owns it.
      if (m_BaseEnumerator != null)
      {
        m_BaseEnumerator.Dispose();
      }
      m_BaseEnumerator = null;
    }

    /// <summary>
    /// Der eigentliche Apply Funktor der gegen Ende des Enumerators zum tragen kommt
    /// </summary>
    private Functor<T, R> m_Functor;
    /// <summary>
    /// Der zu wrappende Enumerator
    /// </summary>
    private IEnumerator<T> m_BaseEnumerator;
  }
}
