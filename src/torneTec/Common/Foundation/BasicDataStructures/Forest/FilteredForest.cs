/*
 * Presents another forest with nodes hidden by a boolean predicate: TopNodes and Children wrap the
 * source's sequences in FilterEnumerable with the current filter functor, so nothing is copied and
 * each read reflects the source at that moment. Change events from the source are passed on with
 * their own arguments, while replacing the source or setting a filter function raises an event
 * with null arguments.
 */
using System;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;


namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
    public partial class FilteredForest<T> : BasicForest<T>
    {
        private IProperty<T, bool> m_Filter;
        private Functor<T, bool> m_FilterFunctor;

        private IForest<T> m_Forest;

        /// <summary>
        /// A null function leaves the functor null; otherwise its Apply method becomes the functor.
        /// </summary>
        public void SetFilter(IFunction<T, bool> filter)
        {
            Functor<T, bool> filterFunctor = null;
            if (filter != null)
                filterFunctor = filter.Apply;
            SetFilter(filterFunctor);
        }

        public void SetFilter(Functor<T, bool> filter)
        {
            SetFilterIntern(null);
            m_FilterFunctor = filter;
            RaiseEvent(null);
        }

        public IForest<T> Forest
        {
            get
            {
                return m_Forest;
            }
            set
            {
                // Unsubscribing from the old source before the swap stops its events from reaching
                // this forest and avoids a second handler if the same forest is assigned again.
                if (m_Forest != null)
                    m_Forest.Changed -= ForestEventHandler;

                m_Forest = value;

                if (m_Forest != null)
                    m_Forest.Changed += ForestEventHandler;

                // A changed source alters the visible content, with or without a filter.
                RaiseEvent(null);
            }
        }

        public FilteredForest(IForest<T> forest,
                            IProperty<T, bool> filter)
        {
            Forest = forest;
            SetFilter(filter);
        }

        public FilteredForest(IForest<T> forest,
                            IFunction<T, bool> filter)
        {
            Forest = forest;
            SetFilter(filter);
        }

        public FilteredForest(IForest<T> forest,
                            Functor<T, bool> filter)
        {
            Forest = forest;
            SetFilter(filter);
        }

        public FilteredForest()
        {
        }

        private void ForestEventHandler(IForest<T> f, ForestChangedEventArgs<T> eA)
        {
            //allways inform about changes since your source does not matter in which way
            //all other objects are registered to the this object
            RaiseEvent(eA);
        }

        private void PropertyEventHandler(object sender,
                        PropertyChangedEventArgs<T, bool> eA)
        {
            RaiseEvent(null);
        }

        #region IForest<T> Members

        public override IEnumerable<T> TopNodes
        {
            get 
            {
                // Forest must be set before this is read, since the parameterless constructor
                // leaves it null. Because Children filters the same way, a hidden node's subtree
                // cannot be reached by walking down from TopNodes.
                return new FilterEnumerable<T>(Forest.TopNodes, m_FilterFunctor);
            }
            set
            {
                throw new Exception("FilteredForest.TopNodes not implemented");
            }
        }

        public override IEnumerable<T> Children(T t)
        {
            return new FilterEnumerable<T>(Forest.Children(t), m_FilterFunctor);
        }

        public override void Dispose()
        {
            // Clearing Forest detaches the handler from the source; this and clearing the filter
            // both raise change events before the base disposal runs.
            Forest = null;
            SetFilter((IProperty<T, bool>)null);
            base.Dispose();
        }

        #endregion
    }
}
