/*
 * Counts occurrences per element: a dictionary maps each element to how many times it is in the
 * set, and the element's entry is removed when its count reaches zero. The default function makes
 * a read of an absent key give 0, which the increments and decrements rely on.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers 
{
    public class MultiSet< T > : SetBase< T > 
    {
        private ExtendedDictionary< T, long > m_Set;
        private ExtendedDictionary<T, long> SetImpl 
        {
            get 
            {
                return m_Set;
            }
        }

        public MultiSet() : this(null) 
        {
        }

        public MultiSet(IEqualityComparer<T> comparer) 
        {
            m_Set = new ExtendedDictionary<T, long>(comparer);
            m_Set.SetDefaultFunction(delegate(T param0) 
            {
                return 0;
            });
        }

        public override IEnumerator< T > GetEnumerator() 
        {
            return m_Set.Keys.GetEnumerator();
        }

        /// <summary>
        /// For an element already present with count 2, n is 2, so the entry is removed and
        /// re-added with 3; an absent element reads as 0 and is stored as 1. The add is recorded
        /// only when RecordChanges is set.
        /// </summary>
        public override void ForceAdd(T t) 
        {
            long n = m_Set[t];
            if (n > 0) 
            {
                m_Set.Remove(t);
            }
            m_Set[t] = n + 1;
            if (RecordChanges != null) 
            {
                RecordChanges.Add(new RecordChangesImpl.ChangeAdd(t));
            }
        }


        /// <summary>
        /// Counts distinct elements, not occurrences: {a, a, b} gives 2, and the enumerator
        /// likewise yields a only once.
        /// </summary>
        public override long Count 
        {
            get 
            {
                return m_Set.Count;
            }
        }

        public override bool IsIn(T t) 
        {
            return m_Set.ContainsKey(t);
        }

        public override void ClearHelper() 
        {
            SetImpl.Clear();
        }

        public override bool AddHelper(T t) 
        {
            ++SetImpl[t];
            return true;
        }

        /// <summary>
        /// Count 3 becomes 2 and is stored, while count 1 becomes 0 and the entry goes. An absent
        /// element reads as 0, drops to -1 and takes the remove branch; true is returned either
        /// way.
        /// </summary>
        public override bool RemoveHelper(T t) 
        {

            long value = SetImpl[t];
            --value;
            if (value <= 0)
            {
                SetImpl.Remove(t);
            }
            else
            {
                SetImpl[t] = value;
            }
            return true;
        }
    }
}
