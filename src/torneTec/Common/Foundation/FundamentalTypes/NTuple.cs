/*
 * The elements live in one list that the constructors, Create and Add fill; Equals, GetHashCode
 * and ToString each walk it in order, so a tuple's value is its element sequence at the time of
 * the call.
 */
using System.Collections.Generic;
using System.Text;

namespace torneTec.Common.Foundation.FundamentalTypes
{
    /// <summary>
    /// A tuple of any length over one element type. Two tuples are equal when they have the same
    /// length and equal elements at each position, so tuples serve as dictionary keys.
    /// </summary>
    public class NTuple<T>
    {
        private readonly List<T> m_Values;

        public NTuple()
        {
            m_Values = new List<T>();
        }

        public NTuple(IEnumerable<T> values)
        {
            m_Values = new List<T>(values);
        }

        /// <summary>
        /// Takes the first count values.
        /// </summary>
        public NTuple(IEnumerable<T> values, int count)
        {
            m_Values = new List<T>();
            // A count of zero or less gives an empty tuple without reading values; fewer values
            // than count give a shorter tuple.
            if (count <= 0)
                return;
            foreach (T t in values)
            {
                m_Values.Add(t);
                if (m_Values.Count == count)
                    break;
            }
        }

        public static NTuple<T> Create(params T[] values)
        {
            return new NTuple<T>(values);
        }

        public void Add(T t)
        {
            m_Values.Add(t);
        }

        public int Count
        {
            get { return m_Values.Count; }
        }

        public IList<T> ValueList
        {
            // The wrapper can't be changed through but views the live list, so later calls to Add
            // show through it.
            get { return m_Values.AsReadOnly(); }
        }

        public T Value(int index)
        {
            return m_Values[index];
        }

        public override bool Equals(object obj)
        {
            NTuple<T> other = obj as NTuple<T>;
            // Null or a different element type fails the cast, and differing lengths end the test
            // before any element is compared.
            if (other == null || other.m_Values.Count != m_Values.Count)
                return false;
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < m_Values.Count; i++)
            {
                if (!comparer.Equals(m_Values[i], other.m_Values[i]))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int h = 17;
            // Null elements add 0, and the hash follows the current elements, changing when Add
            // extends the tuple; for (1, 2): 17*31+1 = 528, then 528*31+2 = 16370.
            foreach (T t in m_Values)
                h = unchecked(h * 31 + (t == null ? 0 : t.GetHashCode()));
            return h;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("(");
            for (int i = 0; i < m_Values.Count; i++)
            {
                if (i > 0)
                    sb.Append(", ");
                sb.Append(m_Values[i]);
            }
            return sb.Append(")").ToString();
        }
    }
}
