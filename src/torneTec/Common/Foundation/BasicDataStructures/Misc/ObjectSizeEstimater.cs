using System.Collections;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    /// <summary>
    /// Simple class to estimate the size of an object in memory.
    /// One needs to define a size function for leaf elements and an offset for enumerable elements.
    /// </summary>
    public class ObjectSizeEstimater
    {
        /// <summary>
        /// Estimate the complexity of an object.
        /// </summary>
        /// <param name="obj">Object in question.</param>
        /// <returns>Complexity.</returns>
        public long Apply(object obj)
        {
            if (obj is IEnumerable)
            {
                // For example, with default settings and no functor, a list of two leaves gives 1
                // + 1 + 1 = 3. Nested enumerables each add their own base amount.
                long ret = EnumerableBaseComplexity;
                foreach (object o in (IEnumerable) obj)
                {
                    // Recursion has no guard against cycles, so an enumerable that contains itself
                    // never ends. Strings are IEnumerable, so each character is counted as a leaf.
                    ret += Apply(o);
                }
                return ret;
            }
            else if (ComplexityFunctor != null)
            {
                return ComplexityFunctor(obj);
            }
            else
            {
                return 1L;
            }
        }
        /// <summary>
        /// Offset for enumerable structures.
        /// </summary>
        public long EnumerableBaseComplexity
        {
            get
            {
                return m_EnumerableBaseComplexity;
            }
            set
            {
                m_EnumerableBaseComplexity = value;
            }
        }
        /// <summary>
        /// Functor, that delivers a size for leafs.
        /// </summary>
        public Functor<object, long> ComplexityFunctor
        {
            get
            {
                return m_ComplexityFunctor;
            }
            set
            {
                m_ComplexityFunctor = value;
            }
        }

        private Functor<object, long> m_ComplexityFunctor;
        private long m_EnumerableBaseComplexity;

        /// <summary>
        /// Initializes the ObjectSizeEstimater.
        /// </summary>
        public ObjectSizeEstimater()
        {
            // Default base size for an enumerable. An empty one therefore counts as 1.
            m_EnumerableBaseComplexity = 1;
        }
    }
}
