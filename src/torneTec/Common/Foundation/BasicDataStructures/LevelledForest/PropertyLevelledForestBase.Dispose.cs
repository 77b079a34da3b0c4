using System;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest
{
	/// <summary>
	/// Release of the properties and the object pool when the forest is disposed.
	/// </summary>
	public abstract partial class PropertyLevelledForestBase<T, R>
	{
		/// <summary>
		/// Each property loses its level's handler and the reference held here; the object pool
		/// is released as well.
		/// </summary>
		private void PropertyLevelledForestBaseDisposeEvent(DisposableBase sender, EventArgs e) {
			for (int i = 0; i < m_Properties.Count; i++) {
				if (m_Properties[i] != null && i < m_PropertyEventHandler.Count)
					m_Properties[i].Changed -= m_PropertyEventHandler[i];
				DisposableBase.DecrementRefCounter(m_Properties[i]);
			}
			m_Properties.Clear();
			m_PropertyEventHandler.Clear();

			if (m_ReadSet != null) {
				m_ReadSet.Changed -= ReadSetChanged;
				DisposableBase.DecrementRefCounter(m_ReadSet);
				m_ReadSet = null;
			}
		}
	}
}
