using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
	/// <summary>
	/// Registration of the dispatched forests (the class itself is in MessageHandling/MergedPatchInstaller.cs).
	/// </summary>
	public partial class DispatchForest<T>
	{
		/// <summary>
		/// A forest is registered once: this forest holds a reference on it and hears its changes.
		/// </summary>
		private void RegisterWithForest(IForest<T> f)
		{
			lock (m_DispatchedForests)
			{
				if (m_DispatchedForests.IsIn(f))
					return;
				m_DispatchedForests.Add(f);
			}
			DisposableBase.IncrementRefCounter(f);
			f.Changed += RaiseEvent;
		}

		private void ReleaseForests()
		{
			List<IForest<T>> forests;
			lock (m_DispatchedForests)
			{
				forests = new List<IForest<T>>(m_DispatchedForests);
				m_DispatchedForests.Clear();
			}
			foreach (IForest<T> f in forests)
			{
				f.Changed -= RaiseEvent;
				DisposableBase.DecrementRefCounter(f);
			}
		}
	}
}
