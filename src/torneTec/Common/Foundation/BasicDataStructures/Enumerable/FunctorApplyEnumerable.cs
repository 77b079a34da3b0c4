using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
  /// <summary>
  /// Objects of this class construct an enumerable from
  /// an enumerable of another (base) type and a functor, that transforms
  /// objects from the base type to objects of the new type.
  /// </summary>
  public class FunctorApplyEnumerable<T, R> : DisposableBase, System.Collections.Generic.IEnumerable<R>
  {
    private Functor<T, R> m_Functor;
    private System.Collections.Generic.IEnumerable<T> m_BaseEnumerable;

    /// <summary>
    /// Both the functor and the source are kept by reference and nothing is copied. Mapping is lazy
    /// and runs again on each enumeration, so changes in the source show up.
    /// </summary>
    public FunctorApplyEnumerable(Functor<T, R> f, System.Collections.Generic.IEnumerable<T> bE)
    {
      m_Functor = f;
      m_BaseEnumerable = bE;
    }
    #region IEnumerable<R> Members
    public System.Collections.Generic.IEnumerator<R> GetEnumerator()
    {
      // Each call opens a fresh enumerator on the source, so several enumerations can run
      // independently.
      return new FunctorApplyEnumerator<T, R>(m_Functor, m_BaseEnumerable.GetEnumerator());
    }
    #endregion

    #region IEnumerable Members
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return new FunctorApplyEnumerator<T, R>(m_Functor, m_BaseEnumerable.GetEnumerator());
    }
    #endregion
    public override void Dispose()
    {
      // Fields are cleared after the base dispose; enumerating afterwards fails on the null
      // source.
      base.Dispose();
      m_BaseEnumerable = null;
      m_Functor = null;
    }
  }
}
