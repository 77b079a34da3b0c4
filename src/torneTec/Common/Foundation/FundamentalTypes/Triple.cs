/*
 * Triple holds three readonly components set once by the constructor; Equals compares them in
 * order with the default equality comparers, and GetHashCode folds their hashes in the same order,
 * so equal triples hash alike.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.FundamentalTypes
{
    /// <summary>
    /// An immutable triple of values, equal when all components are equal.
    /// </summary>
    public class Triple<A, B, C>
    {
        private readonly A m_First;
        private readonly B m_Second;
        private readonly C m_Third;

        public Triple(A first, B second, C third)
        {
            m_First = first;
            m_Second = second;
            m_Third = third;
        }

        public A First { get { return m_First; } }
        public B Second { get { return m_Second; } }
        public C Third { get { return m_Third; } }

        public override bool Equals(object obj)
        {
            // The as cast yields null for null and for other types, including a Triple with
            // different type arguments, so these compare unequal.
            Triple<A, B, C> other = obj as Triple<A, B, C>;
            if (other == null)
                return false;
            return EqualityComparer<A>.Default.Equals(m_First, other.m_First)
                && EqualityComparer<B>.Default.Equals(m_Second, other.m_Second)
                && EqualityComparer<C>.Default.Equals(m_Third, other.m_Third);
        }

        public override int GetHashCode()
        {
            // Hashes fold as h*31 plus the next hash, null as 0, wrapping on overflow: (1, 2, 3)
            // gives 1, then 33, then 1026.
            int h = m_First == null ? 0 : m_First.GetHashCode();
            h = unchecked(h * 31 + (m_Second == null ? 0 : m_Second.GetHashCode()));
            return unchecked(h * 31 + (m_Third == null ? 0 : m_Third.GetHashCode()));
        }

        public override string ToString()
        {
            return "(" + m_First + ", " + m_Second + ", " + m_Third + ")";
        }
    }
}
