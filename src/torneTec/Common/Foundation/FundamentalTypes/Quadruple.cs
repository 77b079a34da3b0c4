/*
 * Quadruple holds four readonly components set once by the constructor; Equals compares them
 * pairwise with the default equality comparers, stopping at the first difference, and GetHashCode
 * folds their hashes in the same order, so equal quadruples hash alike.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.FundamentalTypes
{
    /// <summary>
    /// An immutable quadruple of values, equal when all components are equal.
    /// </summary>
    public class Quadruple<A, B, C, D>
    {
        private readonly A m_First;
        private readonly B m_Second;
        private readonly C m_Third;
        private readonly D m_Fourth;

        public Quadruple(A first, B second, C third, D fourth)
        {
            m_First = first;
            m_Second = second;
            m_Third = third;
            m_Fourth = fourth;
        }

        public A First { get { return m_First; } }
        public B Second { get { return m_Second; } }
        public C Third { get { return m_Third; } }
        public D Fourth { get { return m_Fourth; } }

        public override bool Equals(object obj)
        {
            Quadruple<A, B, C, D> other = obj as Quadruple<A, B, C, D>;
            if (other == null)
                return false;
            return EqualityComparer<A>.Default.Equals(m_First, other.m_First)
                && EqualityComparer<B>.Default.Equals(m_Second, other.m_Second)
                && EqualityComparer<C>.Default.Equals(m_Third, other.m_Third)
                && EqualityComparer<D>.Default.Equals(m_Fourth, other.m_Fourth);
        }

        public override int GetHashCode()
        {
            // Each step multiplies by 31 and adds the next component's hash, a null counting as 0,
            // and unchecked lets overflow wrap instead of throwing; for (1, 2, 3, 4): 1, then 33,
            // then 1026, then 31810.
            int h = m_First == null ? 0 : m_First.GetHashCode();
            h = unchecked(h * 31 + (m_Second == null ? 0 : m_Second.GetHashCode()));
            h = unchecked(h * 31 + (m_Third == null ? 0 : m_Third.GetHashCode()));
            return unchecked(h * 31 + (m_Fourth == null ? 0 : m_Fourth.GetHashCode()));
        }

        public override string ToString()
        {
            // A null component concatenates as empty text, e.g. "(1, , 3, 4)".
            return "(" + m_First + ", " + m_Second + ", " + m_Third + ", " + m_Fourth + ")";
        }
    }
}
