/*
 * Builds the same level structure as PropertyLevelledForest without tracking paths: the children
 * of a node at level k are computed over the whole pool. A node reached from different parents
 * therefore has the same children. Top nodes are cached in a set, and each further level in a
 * dictionary from node to child set. Each such dictionary is built in one pass over the pool when
 * it is first requested.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;
    using torneTec.Common.Foundation.BasicDataStructures.Containers;
    using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
    using torneTec.Common.Foundation.BasicDataStructures.Forest;
    using torneTec.Common.Foundation.BasicDataStructures.Misc;

    /// <summary>
    /// Implementation of a levelled forest whereas the properties can then be obtained.
    /// </summary>
    public class PropertyLevelledForestReconverge<T, R> : PropertyLevelledForestBase<T, R> {
        /// <summary>
        /// Index k holds the dictionary for level k; entries are appended only in level order.
        /// </summary>
        private List<ExtendedDictionary<T, Set<T>>> m_ParentChildCache;
        private Set<T> m_TopNodes;
        public PropertyLevelledForestReconverge() {
            m_ParentChildCache = new List<ExtendedDictionary<T, Set<T>>>();
            m_TopNodes = new Set<T>();
            DisposeEvent += PropertyLevelledForestReconvergeDisposeEvent;
        }

        protected override IEnumerable<T> GetTopNodes() {
            if (ObjectPool == null || Converter == null) {
                return new EmptyEnumerable<T>();
            }

            IEnumerator<T> en = ObjectPool.GetEnumerator();
            if (!en.MoveNext()) {
                return new EmptyEnumerable<T>();
            }

            // A non-empty set counts as cached; an empty one is rebuilt.
            if ((m_TopNodes.Count) > 0) {
                return m_TopNodes;
            }

            if (PropertyList.Count > 0) {
                IFunction<T, R> fPT = PropertyList[0].GetterFunction;
                foreach (T t in ObjectPool) {
                    R r = fPT.Apply(t);
                    T t2 = Converter(r);
                    m_TopNodes.Add(t2);
                }
            } else {
                // With no properties the pool objects are the top nodes, and nothing is cached.
                return ObjectPool;
            }

            return m_TopNodes;
        }

        protected override void ReadSetChanged(IReadSet<T> t1, ReadSetChangedEventArgs<T> t2) {
            if (m_TopNodes != null) {
                m_TopNodes.Clear();
            }
            if (m_ParentChildCache != null) {
                m_ParentChildCache.Clear();
            }
            RaiseEvent(this, null);
        }
        
        protected override void PropertyChanged(object t1, PropertyChangedEventArgs<T, R> t2, int level) {
            // Nothing is cached at this level yet, so there is nothing to drop; level 0 still
            // clears the cached top nodes.
            if (level > 0 && m_ParentChildCache.Count - 1 < level) {
                return;
            }

            // The level - 1 dictionary stores values of property level as children, so it is stale
            // as well; a change at level 2 keeps only level 0.
            int i = Math.Max((level - 1), 0);
            m_ParentChildCache.RemoveRange(i, (m_ParentChildCache.Count - i)); // okay that 0 is treated in a special way - there are no hidden extra cached entries

            if (level == 0) {
                // Top nodes come from property 0 alone, so only a level-0 change clears them.
                m_TopNodes.Clear();
            }

            RaiseEvent(this, null);
        }

        public override IEnumerable<T> Children(Int32 level, T t) {
            if (level < 0) {
                throw new ArgumentOutOfRangeException("Index exceeds bounds of node cache",
                    "Parameter: " + level.ToString());
            }

            if (ObjectPool == null || Converter == null) {
                return new EmptyEnumerable<T>();
            }

            // A cached level answers for any node; a node without an entry goes through the
            // default function set below.
            if (m_ParentChildCache.Count > level) {
                return m_ParentChildCache[level][t];
            }

            // Children exist only for levels below the property count.
            if ((level + 1) > PropertyList.Count) {
                return new EmptyEnumerable<T>();
            }

            if (PropertyList.Count == 0) {
                return new EmptyEnumerable<T>();
            }

            IEnumerator<T> en = ObjectPool.GetEnumerator();
            if (!en.MoveNext()) {
                return new EmptyEnumerable<T>();
            }

            ExtendedDictionary<T, Set<T>> d = new ExtendedDictionary<T, Set<T>>();
            d.SetDefaultFunction((t1) => new Set<T>());
            d.CacheCaculatedValue = true;
            IFunction<T, R> levelGetter = PropertyList[level].GetterFunction;
            IFunction<T, R> nextLevelGetter;
            // At the last level the children are the pool objects whose value converts to the
            // node.
            if ((level + 1) == PropertyList.Count) {
                nextLevelGetter = null;
                foreach (T t5 in ObjectPool) {
                    R r = levelGetter.Apply(t5);
                    T t2 = Converter(r);
                    d[t2].Add(t5);
                }
            } else {
                nextLevelGetter = PropertyList[level + 1].GetterFunction;
                // Otherwise each object links its level value to its next-level value. Example: a
                // gives x then u, b gives y then u; X and Y both get child U, and Children(1, U)
                // returns {a, b} whichever parent was followed.
                foreach (T t5 in ObjectPool) {
                    R r = levelGetter.Apply(t5);
                    R r2 = nextLevelGetter.Apply(t5);
                    T t2 = Converter(r);
                    T t3 = Converter(r2);
                    d[t2].Add(t3);
                }
            }

            // Kept only when the lower levels are cached, so index and level stay the same.
            if (m_ParentChildCache.Count == level)
                m_ParentChildCache.Add(d);

            return d[t];
        }

        /// <summary>
        /// Releases both caches when the forest is disposed.
        /// </summary>
        private void PropertyLevelledForestReconvergeDisposeEvent(DisposableBase t1, EventArgs t2) {
            if (m_ParentChildCache != null) {
                m_ParentChildCache.Clear();
                m_ParentChildCache = null;
            }

            if (m_TopNodes != null) {
                m_TopNodes.Clear();
                m_TopNodes = null;
            }
        }
    }
}
