/*
 * Concatenates several enumerators into one, yielding every item of the first, then the second,
 * and so on. It keeps the enumerators in a list and walks them with the list's own enumerator, so
 * all enumerators are added before the first MoveNext; List<T>'s enumerator throws once the list
 * changes.
 */
#region Using directives

using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

#endregion

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
    public class JoinEnumerators<T> : DisposableBase, System.Collections.Generic.IEnumerator<T>
    {
        private List<IEnumerator<T>> m_EnumeratorList;
        private IEnumerator<IEnumerator<T>> m_CurrentEnumerator;

        public void AddEnumerator(IEnumerator<T> e)
        {
            // Null enumerators are skipped so the join never dereferences them.
            if (e != null)
                m_EnumeratorList.Add(e);
        }

        public void AddEnumerators(IEnumerator<IEnumerator<T>> eNs)
        {
            while (eNs.MoveNext())
                AddEnumerator(eNs.Current);
        }

        public void AddEnumerable(IEnumerable<T> eN)
        {
            if (eN != null)
                AddEnumerator(eN.GetEnumerator());
        }

        public void AddEnumerables(IEnumerable<IEnumerable<T>> eNs)
        {
            foreach (IEnumerable<T> l in eNs)
                AddEnumerable(l);
        }

        public JoinEnumerators() : base()
        {
            m_EnumeratorList = new List<IEnumerator<T>>();
            m_CurrentEnumerator = null;
        }

        public JoinEnumerators(IEnumerable<IEnumerator<T>> eN) : this()
        {
            m_EnumeratorList.AddRange(eN);
        }

        public T Current
        {
            get { return m_CurrentEnumerator.Current.Current; }
        }

        object System.Collections.IEnumerator.Current
        {
            get { return Current; }
        }

        /// <summary>
        /// First call starts the walk over the list; later calls try the current enumerator, and
        /// when it is exhausted step to the next one and call again, so consecutive empty
        /// enumerators are skipped by recursion, one level each.
        /// </summary>
        public bool MoveNext()
        {
            if (m_CurrentEnumerator == null)
                m_CurrentEnumerator = m_EnumeratorList.GetEnumerator();
            else
                if (m_CurrentEnumerator.Current.MoveNext())
                    return true;

            if (!m_CurrentEnumerator.MoveNext())
                return false;

            return MoveNext();
        }

        /// <summary>
        /// Drops the list walk so the next MoveNext restarts from the first enumerator, after each
        /// one has been reset.
        /// </summary>
        public void Reset()
        {
            if (m_CurrentEnumerator != null)
            {
                m_CurrentEnumerator.Dispose();
                m_CurrentEnumerator = null;
            }
            foreach (IEnumerator<T> e in m_EnumeratorList)
                e.Reset();
        }

        public override void Dispose()
        {
            base.Dispose();
            m_EnumeratorList = null;
            if (m_CurrentEnumerator != null)
            {
                m_CurrentEnumerator.Dispose();
                m_CurrentEnumerator = null;
            }
        }
    }
}
