/*
 * Presents a forest as a reusable sequence by holding the forest, optional start nodes and an
 * optional equality comparer. Each GetEnumerator call builds a new ForestDepthFirstEnumerator from
 * these, so separate enumerations keep no shared position.
 */
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
    public class ForestDepthFirstEnumerable<T> : DisposableBase, IEnumerable<T>
    {
        /// <summary>
        /// Passes null start nodes and a null comparer through the constructor chain.
        /// </summary>
        public ForestDepthFirstEnumerable(IForest<T> f)
            : this(f, null)
        {
        }
        public ForestDepthFirstEnumerable(IForest<T> f, IEnumerable<T> startNodes)
            : this(f, startNodes, null)
        {
        }
        public ForestDepthFirstEnumerable(IForest<T> f, IEnumerable<T> startNodes, IEqualityComparer<T> eC)
        {
            m_Forest = f;
            m_StartNodes = startNodes;
            m_Comparer = eC;
        }

        #region IEnumerable<T> Members
        public IEnumerator<T> GetEnumerator()
        {
            // A null comparer selects the enumerator constructor that takes none, instead of
            // passing null into it.
            if (m_Comparer == null)
            {
                return new ForestDepthFirstEnumerator<T>(m_Forest, m_StartNodes);
            }
            return new ForestDepthFirstEnumerator<T>(m_Forest, m_StartNodes, m_Comparer);
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }
        #endregion
        /// <summary>
        /// Drops the forest reference after base disposal; start nodes and comparer stay held.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            m_Forest = null;
        }

        private IForest<T> m_Forest;
        private IEnumerable<T> m_StartNodes;
        private IEqualityComparer<T> m_Comparer;
    }
}
