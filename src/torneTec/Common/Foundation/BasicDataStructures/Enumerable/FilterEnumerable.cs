using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
	/// <summary>
	/// A lazy view: each enumeration reads the source again and applies the filter, so later
	/// changes to the source show up.
	/// </summary>
	public class FilterEnumerable<T> : DisposableBase, IEnumerable<T>
	{
		/// <summary>
		/// Konstruktor für eine Wrapenumeration um eine andere Enumeration herum.
		/// Die Enumeration aus eN wird erst gefiltert durch f bevor effektiv zurückgegeben wird
		/// </summary>
		public FilterEnumerable (IEnumerable<T> eN, Functor<T, bool> f)
		{
			m_Filtered = eN;
			m_Filter = f;
		}

		#region IEnumerable Members

		/// <summary>
		/// Gibt einen Enumerator zurück, der jedes Element der Enumeration zurückgibt.
		/// </summary>
		/// <returns>Ein <see cref="T:System.Collections.IEnumerator"/> Objekt, das verwendet werden kann, um die Enumeration zu durchlaufen.</returns>
		public IEnumerator<T> GetEnumerator()
		{
			return Enumerator.FilterEnumerator<T>.Create(m_Filtered.GetEnumerator(), m_Filter);
		}

		#endregion

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Enumerator.FilterEnumerator<T>.Create(m_Filtered.GetEnumerator(), m_Filter);
		}

		/// <summary>
		/// Die zu filternde Enumeration
		/// </summary>
		private IEnumerable<T> m_Filtered;

		/// <summary>
		/// Der Filter, der auf die Enumeration angewendet wird.
		/// </summary>
		private Functor<T, bool> m_Filter;
	}
}
