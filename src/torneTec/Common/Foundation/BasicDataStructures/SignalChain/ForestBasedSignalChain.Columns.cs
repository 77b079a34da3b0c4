using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.SignalChain
{
    /// <summary>
    /// Column handling, the forest setters' helper and the Changed event of ForestBasedSignalChain.
    /// </summary>
    public partial class ForestBasedSignalChain<T>
    {
        public event VoidFunctor<ISignalChain<T>, SignalChainChangedEventArgs<T>> Changed
        {
            add { m_Changed.Event += value; }
            remove { m_Changed.Event -= value; }
        }

        /// <summary>
        /// Appends a column; the chain holds a reference on its forest and passes on its changes.
        /// Unless suppressEvent is set, listeners hear that anything may have changed.
        /// </summary>
        public void AddColumn(IForest<T> f, bool suppressEvent)
        {
            DisposableBase.IncrementRefCounter(f);
            m_Columns.Add(f);
            f.Changed += ColumnForestEventHandler;

            if (!suppressEvent)
                RaiseEvent(null);
        }

        /// <summary>
        /// Removes all columns, detaching from and releasing their forests.
        /// </summary>
        public void ClearColumns()
        {
            foreach (IForest<T> f in m_Columns)
            {
                f.Changed -= ColumnForestEventHandler;
                DisposableBase.DecrementRefCounter(f);
            }
            m_Columns.Clear();

            RaiseEvent(null);
        }

        /// <summary>
        /// Replaces a forest member: the handler leaves the old forest and listens to the new one,
        /// whose reference is counted as held by this chain.
        /// </summary>
        private void ReplaceForest(ref IForest<T> member, IForest<T> value,
                                   VoidFunctor<IForest<T>, ForestChangedEventArgs<T>> handler)
        {
            if (member != null)
                member.Changed -= handler;

            DisposableBase.ReplaceAndReferenceCount(ref member, value);

            if (member != null)
                member.Changed += handler;
        }
    }
}
