/*
 * Wraps an enumerator so that MoveNext steps past every element the predicate rejects and stops
 * only on one it accepts, while Current, Reset and Dispose act directly on the wrapped enumerator.
 * Create returns the input itself when no predicate is given.
 */
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
    public class FilterEnumerator<T> : DisposableBase, 
        IEnumerator<T>
    {
        /// <summary>
        /// With a null filter no wrapper is built, so the caller gets the same enumerator object
        /// back.
        /// </summary>
        public static IEnumerator<T> Create(IEnumerator<T> filtered, Functor<T, bool> filter)
        {
            return (filter == null) ? filtered : 
                                      (IEnumerator<T>)new FilterEnumerator<T>(filtered, filter);
        }

        public Functor<T, bool> Filter
        {
            get
            {
                return m_Filter; 
            }
            set 
            {
                if (value != null)
                {
                    m_Filter = value;
                }
                else
                {
                    // A null filter becomes an accept-all predicate, so MoveNext can call Filter
                    // without a null check.
                    m_Filter = (T t) => { return true; };
                }
            }
        }

        public FilterEnumerator(IEnumerator<T> filtered) 
            : this(filtered, null)
        {
        }

        public FilterEnumerator(IEnumerator<T> filtered, Functor<T, bool> filter)
        {
            m_Filtered = filtered;
            Filter = filter;
        }

        public T Current
        {
            get
            { 
                return m_Filtered.Current;
            }
        }

        object IEnumerator.Current
        {
            get 
            { 
                return m_Filtered.Current;
            }
        }

        /// <summary>
        /// Consumes wrapped elements until one passes; e.g. over 1, 2, 3 with an is-even filter,
        /// the first call stops on 2 and the second reads 3 and returns false.
        /// </summary>
        public bool MoveNext()
        {
            while (m_Filtered.MoveNext())
            {
                if (Filter(m_Filtered.Current))
                {
                    return true;
                }
            }
            return false;
        }

        public void Reset()
        {
            m_Filtered.Reset();
        }

        override public void Dispose()
        {
            base.Dispose();
            m_Filtered.Dispose();
            // Nulling the reference makes any later Current or MoveNext call throw instead of
            // touching the disposed enumerator.
            m_Filtered = null;
        }

        Functor<T, bool> m_Filter;
        IEnumerator<T> m_Filtered;
    }
}
