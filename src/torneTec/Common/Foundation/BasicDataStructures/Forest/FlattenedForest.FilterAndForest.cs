using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
    /// <summary>
    /// Filtering by a property and replacing the source forest.
    /// </summary>
    public partial class FlattenedForest<T>
    {
        /// <summary>
        /// Nodes for which the property yields true are not expanded; the forest follows the
        /// property's current getter and its changes.
        /// </summary>
        public void SetFilter(IProperty<T, bool> filter)
        {
            SetFilterIntern(filter);
            if (filter == null)
                m_FilterFunctor = null;
            else
                m_FilterFunctor = delegate(T t) { return filter.GetterFunction.Apply(t); };
            RaiseEvent(null);
        }

        private void SetFilterIntern(IProperty<T, bool> filter)
        {
            if (m_Filter != null)
                m_Filter.Changed -= PropertyEventHandler;

            DisposableBase.ReplaceAndReferenceCount(ref m_Filter, filter);

            if (m_Filter != null)
                m_Filter.Changed += PropertyEventHandler;
        }

        /// <summary>
        /// Changes of the new source are passed on; children cached from the old one are dropped.
        /// </summary>
        private void SetForest(IForest<T> forest)
        {
            if (m_Forest != null)
                m_Forest.Changed -= ForestEventHandler;

            m_Forest = forest;
            m_Cache.Clear();

            if (m_Forest != null)
                m_Forest.Changed += ForestEventHandler;

            RaiseEvent(null);
        }
    }
}
