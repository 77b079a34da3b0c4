using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
    /// <summary>
    /// Filtering by a property: the forest follows the property's current getter and its changes.
    /// </summary>
    public partial class FilteredForest<T>
    {
        public void SetFilter(IProperty<T, bool> filter)
        {
            SetFilterIntern(filter);
            if (filter == null)
                m_FilterFunctor = null;
            else
                m_FilterFunctor = delegate(T t) { return filter.GetterFunction.Apply(t); };
            RaiseEvent(null);
        }

        /// <summary>
        /// Replaces the filter property: the change handler leaves the old one and listens to the
        /// new one, whose reference is counted as held here.
        /// </summary>
        private void SetFilterIntern(IProperty<T, bool> filter)
        {
            if (m_Filter != null)
                m_Filter.Changed -= PropertyEventHandler;

            DisposableBase.ReplaceAndReferenceCount(ref m_Filter, filter);

            if (m_Filter != null)
                m_Filter.Changed += PropertyEventHandler;
        }
    }
}
