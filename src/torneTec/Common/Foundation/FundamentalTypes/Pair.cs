/*
 * Pair stores two readonly components set once by the constructor; Equals compares them with the
 * default equality comparers and GetHashCode combines their hashes, so equal pairs hash alike.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.FundamentalTypes
{
    /// <summary>
    /// An immutable pair of values. Two pairs are equal when both components are equal, so pairs
    /// can serve as keys of dictionaries and sets.
    /// </summary>
    public class Pair<A, B>
    {
        private readonly A m_First;
        private readonly B m_Second;

        public Pair(A first, B second)
        {
            m_First = first;
            m_Second = second;
        }

        public A First
        {
            get { return m_First; }
        }

        public B Second
        {
            get { return m_Second; }
        }

        /// <summary>
        /// Static form of Second for use as a method group; a null pair throws.
        /// </summary>
        public static B SecondComponent(Pair<A, B> p)
        {
            return p.Second;
        }

        public override bool Equals(object obj)
        {
            Pair<A, B> other = obj as Pair<A, B>;
            if (other == null)
                return false;
            return EqualityComparer<A>.Default.Equals(m_First, other.m_First)
                && EqualityComparer<B>.Default.Equals(m_Second, other.m_Second);
        }

        public override int GetHashCode()
        {
            int h1 = m_First == null ? 0 : m_First.GetHashCode();
            int h2 = m_Second == null ? 0 : m_Second.GetHashCode();
            // Null components hash as 0 and the first is weighted by 31, so order matters: (1, 2)
            // gives 1*31+2 = 33 but (2, 1) gives 63; overflow wraps.
            return unchecked(h1 * 31 + h2);
        }

        public override string ToString()
        {
            return "(" + m_First + ", " + m_Second + ")";
        }
    }
}
