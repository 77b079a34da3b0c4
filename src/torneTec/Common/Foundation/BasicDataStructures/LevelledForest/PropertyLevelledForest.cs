/*
 * Groups the objects of ObjectPool into levels, one level per entry of PropertyList; a node at
 * level k stands for a converted value of property k, reached along a path of parents. The cache
 * list holds one dictionary per level, mapping each node to a pair. The pair's First set keeps the
 * pool objects below that node and its Second set keeps the node's children. GetTopNodes builds
 * level 0 and Children fills the next level lazily, one parent at a time. EnsureCachedLevel
 * rebuilds levels that the change handlers dropped, and each level can use its own equality
 * comparer.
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
    using torneTec.Common.Foundation.FundamentalTypes;
    using torneTec.Common.Foundation.BasicDataStructures.Misc;

    /// <summary>
    /// Implementation of a levelled forest whereas the properties can then be obtained.
    /// </summary>
    public class PropertyLevelledForest<T, R> : PropertyLevelledForestBase<T, R> {
        private List<ExtendedDictionary<T, Pair<Set<T>, Set<T>>>> m_ParentChildCache;
        /// <summary>
        /// Turns a parent node and the next property value into a child node; because the parent is
        /// passed in, equal values under different parents can become different nodes.
        /// </summary>
        private Functor<T, R, T> m_ChildConverter;
        private ExtendedDictionary<Int32, IEqualityComparer<T>> m_EqualityComparers;

        /// <summary>
        /// Default child converter: ignores the parent and converts the value the same way the top
        /// level does.
        /// </summary>
        private T ChildConverterDefault(T t, R r) {
            return (Converter(r));
        }

        public PropertyLevelledForest() {
            m_ParentChildCache = new List<ExtendedDictionary<T, Pair<Set<T>, Set<T>>>>();
            m_EqualityComparers = new ExtendedDictionary<int, IEqualityComparer<T>>();
            DisposeEvent += PropertyLevelledForestDisposeEvent;
            // Assigning null goes through the setter, which installs ChildConverterDefault.
            ChildConverter = null;
        }

        public Functor<T, R, T> ChildConverter {
            get {
                return m_ChildConverter;
            }
            set {
                if (value == null) {
                    value = ChildConverterDefault;
                }
                m_ChildConverter = value;
                // Cached child nodes were made with the old converter, so the cache is
                // invalidated.
                InvalidateCache();
            }
        }

        public void SetDefaultEqualityComparer(IEqualityComparer<T> t) {
            // The lambda ignores the level, so every level without its own entry gets this
            // comparer.
            m_EqualityComparers.SetDefaultFunction((int arg) => t);
        }

        public void SetEqualityComparer(Int32 level, IEqualityComparer<T> t) {
            try {
                m_EqualityComparers[level] = t;
            } catch (ArgumentException e) {
                throw e;
            }
        }

        protected override IEnumerable<T> GetTopNodes() {
            if (ObjectPool == null || Converter == null) {
                return new EmptyEnumerable<T>();
            }

            IEnumerator<T> en = ObjectPool.GetEnumerator();
            if (!en.MoveNext()) {
                return new EmptyEnumerable<T>();
            }

            // With no properties there is no grouping, and the pool objects themselves are the top
            // nodes.
            if (PropertyList.Count <= 0) {
                return ObjectPool;
            }

            // Level 0 is reused while cached; PropertyChanged and ReadSetChanged remove it.
            if (m_ParentChildCache.Count > 0) {
                return m_ParentChildCache[0].Keys;
            }

            IFunction<T, R> propertyFunction = PropertyList[0].GetterFunction;
            IEqualityComparer<T> equalityComparer = m_EqualityComparers[0];

            m_ParentChildCache.Add(
                new ExtendedDictionary<T, Pair<Set<T>, Set<T>>>(equalityComparer)
            );

            m_ParentChildCache[0].SetDefaultFunction((t1) => {
                Set<T> t2 = new Set<T>();
                // The Second set holds level-1 children, so it compares with the level-1 comparer,
                // while the keys use the level-0 one.
                Set<T> t3 = new Set<T>(m_EqualityComparers[1]);
                Pair<Set<T>, Set<T>> pair = new Pair<Set<T>, Set<T>>(t2, t3);
                return pair;
            });

            m_ParentChildCache[0].CacheCaculatedValue = true;

            // Example: pool {a, b, c} with property 0 giving x, x, y yields top nodes X and Y,
            // with First sets {a, b} and {c}; the default function supplies the pair the first
            // time a node is seen.
            foreach (T t in ObjectPool) {
                R r = propertyFunction.Apply(t);
                T t2 = Converter(r);
                m_ParentChildCache[0][t2].First.Add(t);
            }
            return m_ParentChildCache[0].Keys;
        }

        /// <summary>
        /// The pool itself changed, so every level is discarded and rebuilt on the next request.
        /// </summary>
        protected override void ReadSetChanged(IReadSet<T> t1, ReadSetChangedEventArgs<T> t2) {
            if (m_ParentChildCache != null) {
                m_ParentChildCache.Clear();
            }
            RaiseEvent(this, null);
        }
        
        protected override void PropertyChanged(object t1, PropertyChangedEventArgs<T, R> t2, int level) {
            // Nothing is cached at this level yet, so nothing is stale.
            if (m_ParentChildCache.Count - 1 < level) {
                return;
            }

            // The dictionary at level - 1 holds child sets built from property level, so it goes
            // too; a change at level 2 keeps only level 0, and a change at 1 or 0 drops
            // everything.
            int i = Math.Max((level - 1), 0);
            m_ParentChildCache.RemoveRange(i, (m_ParentChildCache.Count - i)); // okay that 0 is treated in a special way - there are no hidden extra cached entries
            RaiseEvent(this, null);
        }

        public override IEnumerable<T> Children(Int32 level, T _t) {
            Functor<T, Pair<Set<T>, Set<T>>> DefaultFunctionLambda = null;

            if (ObjectPool == null || ChildConverter == null) {
                return new EmptyEnumerable<T>();
            }

            if (PropertyList.Count == 0) {
                return new EmptyEnumerable<T>();
            }

            if (PropertyList.Count <= level) {
                return new EmptyEnumerable<T>();
            }

            if (!ObjectPool.GetEnumerator().MoveNext()) {
                return new EmptyEnumerable<T>();
            }

            // Lower levels may have been dropped by PropertyChanged and must exist before the
            // lookups below.
            EnsureCachedLevel(level);

            // At the last level the children are the pool objects grouped under the node, not
            // further nodes.
            if ((level + 1) == PropertyList.Count) {
                return m_ParentChildCache[level][_t].First;
            }

            IFunction<T,R> levelGetter;

            if (m_ParentChildCache[level].ContainsKey(_t)) {
                levelGetter = PropertyList[level + 1].GetterFunction;
                Pair<Set<T>, Set<T>> tmpPair = m_ParentChildCache[level][_t];
                Set<T> firstSet = tmpPair.First;
                Set<T> secondSet = tmpPair.Second;
                // An empty Second set means this node's children are not computed yet; once filled
                // they are reused.
                if (secondSet.Count == 0) {
                    foreach (T t in firstSet) {
                        R r = levelGetter.Apply(t);
                        // Each object in the node's First set turns its next property value,
                        // converted with the parent, into a child, and is added to that child's
                        // First set at level + 1. Example: First {a, b} with property 1 giving u
                        // and v makes children U holding {a} and V holding {b}.
                        T t2 = ChildConverter(_t, r);
                        secondSet.Add(t2);
                        // The level + 1 dictionary is created on the first child found; its
                        // default pairs use the level + 2 comparer for their child sets.
                        if (m_ParentChildCache.Count <= (level + 1)) {
                            IEqualityComparer<T> eq = m_EqualityComparers[level + 1];
                            m_ParentChildCache.Add(new ExtendedDictionary<T, Pair<Set<T>, Set<T>>>(eq));
                            ExtendedDictionary<T, Pair<Set<T>, Set<T>>> l = m_ParentChildCache[level + 1];
                            if (DefaultFunctionLambda == null){
                                DefaultFunctionLambda = (t1) =>{
                                    Set<T> t3 = new Set<T>();
                                    Set<T> t4 = new Set<T>(m_EqualityComparers[level + 2]);
                                    Pair<Set<T>, Set<T>> pair = new Pair<Set<T>, Set<T>>(t3, t4);
                                    return pair;
                                };
                            }
                            l.SetDefaultFunction(
                                DefaultFunctionLambda
                            );
                            m_ParentChildCache[level + 1].CacheCaculatedValue = true;
                        }
                        m_ParentChildCache[level + 1][t2].First.Add(t);
                    }
                }
            }

            return m_ParentChildCache[level][_t].Second;
        }

        /// <summary>
        /// Rebuilds missing cache levels up to the given level from the levels above.
        /// </summary>
        private void EnsureCachedLevel(Int32 level) {
            // Builds level 0 first; if GetTopNodes adds nothing, the loop below is skipped.
            if (m_ParentChildCache.Count == 0) {
                GetTopNodes();
            }
            while (m_ParentChildCache.Count > 0 && m_ParentChildCache.Count <= level) {
                int last = m_ParentChildCache.Count - 1;
                // Keys are copied before Children runs. Each Second set is cleared because
                // Children recomputes it only when it is empty, and the dictionary it fed was
                // dropped.
                foreach (T key in new List<T>(m_ParentChildCache[last].Keys)) {
                    m_ParentChildCache[last][key].Second.Clear();
                    Children(last, key);
                }
                // No new level was added, for instance because the last level had no keys, so the
                // loop stops instead of repeating.
                if (m_ParentChildCache.Count - 1 == last) {
                    break;
                }
            }
        }

        /// <summary>
        /// Releases the cache when the forest is disposed.
        /// </summary>
        private void PropertyLevelledForestDisposeEvent(DisposableBase t1, EventArgs t2) {
            if (m_ParentChildCache != null) {
                m_ParentChildCache.Clear();
                m_ParentChildCache = null;
            }
        }
    }
}
