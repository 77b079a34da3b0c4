/*
 * Hash-based set that stores each element as a dictionary key with a dummy true value; the
 * optional comparer decides equality, and ForceAdd logs additions to RecordChanges when that log
 * is set.
 */
using System.Collections.Generic;
using System.Text;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
    public class Set<T> : SetBase<T>
    {
        #region construction and disposal stuff
        public Set() :
            this(null)
        {
        }
        public Set(IEqualityComparer<T> comparer)
        {
            // A null comparer makes Dictionary fall back to the default equality comparer for T.
            m_Set = new Dictionary<T, bool>(comparer);
        }
        #endregion

        #region IRWSetImplementation<T> Members

        public override long Count
        {
            get
            {
                return m_Set.Count;
            }
        }

        public override void ForceAdd(T t)
        {
            // Removing before storing makes t itself the key: the indexer keeps the old key object
            // when the key already exists, so an equal but distinct instance would otherwise not
            // replace it.
            bool wasPresent = SetImpl.Remove(t);
            SetImpl[t] = true;

            // Only a new element is logged; replacing an equal one leaves the change log alone.
            if( RecordChanges != null && !wasPresent )
            {
                RecordChanges.Add(new RecordChangesImpl.ChangeAdd(t));
            }
        }

        public override IEnumerator<T> GetEnumerator() { return m_Set.Keys.GetEnumerator(); }

        public override bool IsIn(T t) { return SetImpl.ContainsKey(t); }

        public override void ClearHelper() { SetImpl.Clear(); }

        public override bool AddHelper(T t)
        {
            if( SetImpl.ContainsKey(t) )
                return false;

            SetImpl[t] = true;

            return true;
        }

        public override bool RemoveHelper(T t)
        {
            if( !SetImpl.ContainsKey(t) )
                return false;

            SetImpl.Remove(t);

            return true;
        }
        #endregion

        private Dictionary<T, bool> m_Set;

        private Dictionary<T, bool> SetImpl { get { return m_Set; } }

        public override string ToString()
        {
            StringBuilder sB = new StringBuilder();
            sB.Append("Set<");
            sB.Append(typeof(T).ToString());
            sB.Append(">(");
            // For example, three ints give Set<System.Int32>(3 Elements).
            sB.Append(Count);
            sB.Append(" Elements");
            sB.Append(")");
            return sB.ToString();
        }
    }
}
