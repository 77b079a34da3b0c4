/*
 * Hooks this forest's change notification to its sources. Connect subscribes to the filtered
 * forest and to the filter property, UnConnect removes the same handlers, and either source may be
 * null.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest
{
    /// <summary>
    /// While someone listens, changes of the filtered forest and of the filter property are
    /// passed on.
    /// </summary>
    public partial class FilteredLevelledForest<T>
    {
        private void Connect(object sender)
        {
            if (forest != null)
                forest.Changed += ForestEventHandler;
            if (filterProperty != null)
                filterProperty.Changed += PropertyEventHandler;
        }

        private void UnConnect(object sender)
        {
            if (forest != null)
                forest.Changed -= ForestEventHandler;
            if (filterProperty != null)
                filterProperty.Changed -= PropertyEventHandler;
        }

        /// <summary>
        /// The source's event args are not passed on; this forest raises its event with null.
        /// </summary>
        private void ForestEventHandler(ILevelledForest<T> sender, LevelledForestChangedEventArgs<T> eA)
        {
            this.RaiseEvent(null);
        }
    }
}
