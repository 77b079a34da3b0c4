/*
 * Three small enumerables built on DisposableBase: one that holds a single value, one that
 * flattens a source through a hierarchy delegate, and one with no elements. Each GetEnumerator
 * call builds a new enumerator object rather than sharing one, so separate foreach loops do not
 * disturb each other's position. FlattenEnumerable only stores its source and delegate. All of the
 * walking logic sits in FlattenEnumerator, and each enumeration opens a new enumerator on the
 * stored source. For this reason it can be enumerated as many times as the source allows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable {
  /// <summary>
  /// Stores the value once and passes it to a new EnumeratorOne on every enumeration.
  /// </summary>
  public class OneValueEnumerable<T>: DisposableBase, IEnumerable<T> {
    private T m_Value;
    public OneValueEnumerable(T v) {
      m_Value = v;
    }
    #region IEnumerable<T> Members

    public IEnumerator<T> GetEnumerator() {
      return new EnumeratorOne<T>(m_Value);
    }
    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator() {
      return new EnumeratorOne<T>(m_Value);
    }

    #endregion
  }

  public class FlattenEnumerable<T> : DisposableBase, IEnumerable<T> {
    private IEnumerable<T> m_Flattened;
    private Functor<T,IEnumerator<T>> m_HierarchyFunctor;

    public FlattenEnumerable(IEnumerable<T> flattened, Functor<T,IEnumerator<T>> hierarchy) {
      // Both fields are set through ReplaceAndReferenceCount. Dispose passes null through the same
      // call, so any change to how these fields are assigned must keep that pairing.
      ReplaceAndReferenceCount<IEnumerable<T>>(ref m_Flattened, flattened);
      ReplaceAndReferenceCount<Functor<T,IEnumerator<T>>>(ref m_HierarchyFunctor, hierarchy);
    }
    public override void Dispose() {
      ReplaceAndReferenceCount<IEnumerable<T>>(ref m_Flattened, null);
      ReplaceAndReferenceCount<Functor<T,IEnumerator<T>>>(ref m_HierarchyFunctor, null);
      // The fields are released before base.Dispose runs.
      base.Dispose();
    }

    #region IEnumerable<T> Members

    public IEnumerator<T> GetEnumerator() {
      // The delegate is shared by every enumerator, but each one gets its own enumerator over the
      // source.
      return new FlattenEnumerator<T>(m_Flattened.GetEnumerator(), m_HierarchyFunctor);
    }
    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator() {
      return new FlattenEnumerator<T>(m_Flattened.GetEnumerator(), m_HierarchyFunctor);
    }

    #endregion
  }

  public class EmptyEnumerable<T> : DisposableBase, IEnumerable<T> {
    /// <summary>
    /// The factory returns the interface type, so callers can use an empty sequence as a default
    /// without naming this class.
    /// </summary>
    public static IEnumerable<T> Create(){
      return new EmptyEnumerable<T>();
    }
    #region IEnumerable<T> Members

    public IEnumerator<T> GetEnumerator() {
      return new Enumerator.EmptyEnumerator<T>();
    }
    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator() {
      return new Enumerator.EmptyEnumerator<T>();
    }
    #endregion
  }
}
