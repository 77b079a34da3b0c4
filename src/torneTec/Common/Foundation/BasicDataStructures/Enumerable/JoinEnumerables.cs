/*
 * Concatenates a sequence of sequences into one sequence through the JoinEnumerables enumerator.
 * Create avoids wrapping when it can: a null or empty outer sequence gives an EmptyEnumerable.
 * Exactly one inner sequence comes back as itself. Two or more give a joining instance. For
 * example, Create1(a) returns a, while Create1(a, b) returns a joiner.
 */
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
    public class JoinEnumerables<T> : DisposableBase, IEnumerable<T>
    {
		public static IEnumerable<T> Create(IEnumerable<IEnumerable<T>> enumerables)
		{
			if (enumerables == null)
			{
				return new EmptyEnumerable<T>();
			}

			// Probes at most two elements of the outer sequence to choose the result; a joiner
			// then enumerates it again from the start.
			IEnumerator<IEnumerable<T>> e = enumerables.GetEnumerator();
			if (!e.MoveNext())
			{
				return new EmptyEnumerable<T>();
			}
			IEnumerable<T> firstEnumerable = e.Current;
			if (!e.MoveNext())
			{
				return firstEnumerable;
			}
			return new JoinEnumerables<T>(enumerables);
		}

        public static IEnumerable<T> Create1(params IEnumerable<T>[] enumerables)
        {
			return Create(enumerables);
        }

        public JoinEnumerables(IEnumerable<IEnumerable<T>> enumerables)
        {
            m_Enumerables = enumerables;
        }

        #region IEnumerable<T> Members

        /// <summary>
        /// Each call opens a fresh outer enumerator, so the joined sequence can be walked
        /// repeatedly whenever the outer one can.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return new Enumerator.JoinEnumerables<T>(m_Enumerables.GetEnumerator());
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator.JoinEnumerables<T>(m_Enumerables.GetEnumerator());
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            m_Enumerables = null;
        }

        private IEnumerable<IEnumerable<T>> m_Enumerables;
    }
}
