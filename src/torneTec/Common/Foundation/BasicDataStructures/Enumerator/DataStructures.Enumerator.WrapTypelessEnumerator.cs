/*
 * Adapts a non-generic IEnumerator to IEnumerator<T>. MoveNext and Reset are passed straight
 * through, and Current is cast to T on each read. Dispose drops the reference to the wrapped
 * enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.SingleLinkedCollections;


namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator {
    /// <summary>
    /// An enumerator that casts the current element.
    /// </summary>
    public class WrapTypelessEnumerator<T>: DisposableBase, IEnumerator<T> {
	  private IEnumerator m_Enumerator;
	  public WrapTypelessEnumerator(IEnumerator eN) {
		m_Enumerator = eN;
	  }

	  public T Current {
		get {
		  // The cast runs on every read, so an element of another type throws InvalidCastException
		  // here and not in MoveNext.
		  return (T)m_Enumerator.Current;
		}
	  }

	  /// <summary>
	  /// After this the field is null, so the wrapper must not be moved, reset or read again; this
	  /// method does not dispose the wrapped enumerator itself.
	  /// </summary>
	  public override void Dispose() {
		base.Dispose ();
		if (m_Enumerator != null) {
		  m_Enumerator = null;
		}
	  }

	  object System.Collections.IEnumerator.Current {
		get {
		  return m_Enumerator.Current;
		}
	  }

	  public bool MoveNext() {
		return m_Enumerator.MoveNext();
	  }

	  public void Reset() {
		m_Enumerator.Reset();
	  }


    }

}
