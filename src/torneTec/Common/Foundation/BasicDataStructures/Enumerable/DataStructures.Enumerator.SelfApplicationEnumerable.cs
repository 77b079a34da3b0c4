/*
 * Turns a start value, a step functor and a count into an enumerable sequence. Each GetEnumerator
 * call hands all three to a new SelfApplicationEnumerator, so every enumeration starts again from
 * the first element.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable {
    public class SelfApplicationEnumerable<T>: IEnumerable<T> {
	  private T			m_First;
	  private long			m_Count;
	  private Functor<T,T>	m_NextFunctor;

	  public SelfApplicationEnumerable(T first, Functor<T,T> nextFunctor, long count) {
		m_First = first;
		m_NextFunctor			= nextFunctor;
		m_Count				= count;
	  }

	  #region IEnumerable-Members

	  public IEnumerator<T> GetEnumerator() {
		return new SelfApplicationEnumerator<T>(m_First,m_NextFunctor,m_Count);
	  }

	  /// <summary>
	  /// The non-generic interface forwards to the generic method, so both yield the same sequence.
	  /// </summary>
	  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
		return GetEnumerator();
	  }

	  #endregion // IEnumerable-Members

    }
}
