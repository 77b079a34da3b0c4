/*
 * Walks a parent enumerator and, for each parent element, asks the hierarchy delegate for a child
 * enumerator. If the delegate returns null, the parent element itself is yielded. If it returns an
 * enumerator, that enumerator's elements are yielded in place of the parent. If the child
 * enumerator is empty, the parent is skipped entirely. The walk goes one level deep. Deeper
 * nesting happens only if the delegate itself returns a flattening enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator {
  public class FlattenEnumerator<T> : DisposableBase, IEnumerator<T> {
    private IEnumerator<T> m_Flattened;
    private Functor<T,IEnumerator<T>> m_HierarchyFunctor;
    /// <summary>
    /// Null while Current should come from the parent, and non-null while a child enumerator is
    /// being drained.
    /// </summary>
    private IEnumerator<T> m_ChildEnumerator;

    public FlattenEnumerator(IEnumerator<T> flatten, Functor<T,IEnumerator<T>> hierarchy) {
      ReplaceAndReferenceCount<IEnumerator<T>>(ref m_Flattened, flatten);
      ReplaceAndReferenceCount<Functor<T,IEnumerator<T>>>(ref m_HierarchyFunctor, hierarchy);
    }

    public override void Dispose() {
      ReplaceAndReferenceCount<IEnumerator<T>>(ref m_Flattened, null);
      ReplaceAndReferenceCount<Functor<T,IEnumerator<T>>>(ref m_HierarchyFunctor, null);
      base.Dispose();
    }

    #region IEnumerator<T> Members

    /// <summary>
    /// The source of Current follows m_ChildEnumerator. With parents A (no children) and B
    /// (children b1, b2), the sequence is A, b1, b2, and B itself never appears.
    /// </summary>
    public T Current {
      get {
        if(m_ChildEnumerator!=null)
          return m_ChildEnumerator.Current;
        return m_Flattened.Current;
      }
    }

    #endregion

    #region IEnumerator Members

    object IEnumerator.Current {
      get {
        if(m_ChildEnumerator != null)
          return m_ChildEnumerator.Current;
        return m_Flattened.Current;
      }
    }

    public bool MoveNext() {
      bool b;
      do {
        if(m_ChildEnumerator!=null) {
          b=m_ChildEnumerator.MoveNext();
          if(b)
            return true;
          // Clearing the field sends Current back to the parent before the parent advances.
          m_ChildEnumerator=null;
        }
        b=m_Flattened.MoveNext();
        if(!b)
          return false;
        m_ChildEnumerator=m_HierarchyFunctor(m_Flattened.Current);
        if(m_ChildEnumerator==null)
          return true;
        b=m_ChildEnumerator.MoveNext();
      } while(!b);
      return true;
    }

    public void Reset() {
      // Only the parent is rewound. The cleared child will be requested again from the delegate
      // when the walk reaches it.
      m_ChildEnumerator=null;
      m_Flattened.Reset();
    }

    #endregion
  }
}
