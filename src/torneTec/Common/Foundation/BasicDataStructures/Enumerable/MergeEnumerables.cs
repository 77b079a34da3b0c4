/*
 * Exposes a sequence of sequences plus an equality comparer as one IEnumerable<T>, whose items are
 * produced by the MergeEnumerables<T> enumerator of the Enumerator namespace.
 */
using System.Collections;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;


using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
    public class MergeEnumerables<T>:IEnumerable<T>
    {
        private IEqualityComparer<T> m_Comparer;
        private IEnumerable<IEnumerable<T>> m_Enumerables;

        public MergeEnumerables(IEnumerable<IEnumerable<T>> eNs, IEqualityComparer<T> comparer)
        {
            m_Comparer = comparer;
            m_Enumerables = eNs;
        }

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            // Each call builds a new enumerator over the stored sequences, so every foreach starts
            // afresh; the full namespace is needed because this class has the same name.
            return new torneTec.Common.Foundation.BasicDataStructures.Enumerator.MergeEnumerables<T>(m_Comparer, m_Enumerables);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (this as IEnumerable<T>).GetEnumerator();
        }

        #endregion
    }
}
