/*
 * Keeps a one-to-one mapping between keys and values in two dictionaries kept in step: a forward
 * map and a reverse map, so lookups work both ways. Set drops any earlier pairing of both the key
 * and the value before it records the new pair, so each map stays the exact inverse of the other.
 * A missing key falls back to an optional default function, whose result can be written back into
 * the maps. A missing value falls back to the same function only if it can be reversed. The
 * function-style and relation-style members all route through item and Reverse. Dispose nulls both
 * maps, so no other member may be called after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
    public class ExtendedDictionaryInjective<T, R> : DisposableBase, IRevertableFunction<T, R>
    {
        /// <summary>
        /// Invariant: m_ReverseMap is the exact inverse of m_Map; only Set, Remove, ReverseRemove
        /// and Clear write to them, and each updates both.
        /// </summary>
        private Dictionary<T, R> m_Map = null;
        private Dictionary<R, T> m_ReverseMap = null;
        private IFunction<T, R> m_DefaultFct = null;
        /// <summary>
        /// Caching writes through Set, so a computed value already held by another key takes that
        /// value from it: if the default maps both 1 and 2 to "a", caching item(2) removes key 1.
        /// </summary>
        private bool m_CacheCalculatedValue = false;
        public IFunction<T, R> DefaultFunction { get { return m_DefaultFct; } set { m_DefaultFct = value; } }
        public void SetDefaultFunction(Functor<T, R> defaultFunctor)
        {
            SimpleFunction<T, R> fct = new SimpleFunction<T, R>(defaultFunctor);
            DefaultFunction = fct;
        }
        public bool CacheCaculatedValue { get { return m_CacheCalculatedValue; } set { m_CacheCalculatedValue = value; } }
        public ExtendedDictionaryInjective() : this(null, null)
        { }
        public ExtendedDictionaryInjective(IEqualityComparer<T> comparer1, IEqualityComparer<R> comparer2)
        {
            // Null comparers make each Dictionary use the default equality comparer for its type.
            m_Map = new Dictionary<T, R>(comparer1);
            m_ReverseMap = new Dictionary<R, T>(comparer2);
        }
        public void Clear()
        {
            m_Map.Clear();
            m_ReverseMap.Clear();
        }
        public R item(T t)
        {
            R val;
            if (m_Map.TryGetValue(t, out val))
            {
                return val;
            }
            IFunction<T, R> defFct = DefaultFunction;
            if (defFct == null)
            {
                // A missing key with no default function yields default(R), so callers cannot tell
                // it from a stored default value.
                return default(R);
            }
            val = defFct.Apply(t);
            if (CacheCaculatedValue)
            {
                // Goes through the indexer setter and hence Set, keeping the reverse map in step
                // with the cached entry.
                this[t] = val;
            }
            return val;
        }
        public R this[T t]
        { 
            get
            {
                return item(t);
            } 
            set
            {
                this.Set(t, value);
            } 
        }

        public T Reverse(R r)
        {
            T val;
            if (m_ReverseMap.TryGetValue(r, out val))
            {
                return val;
            }
            IRevertableFunction<T, R> rFct = DefaultFunction as IRevertableFunction<T, R>;
            if (rFct == null)
            {
                return default(T);
            }
            // Unlike the forward lookup, a value computed here is never cached into the maps.
            return rFct.ReverseApply(r);
        }

        public IEnumerable<T> Keys
        {
            get 
            {
                return this.m_Map.Keys;
            }
        }

        public IEnumerable<R> Values
        {
            get 
            { 
                // The reverse map's keys are exactly the forward map's values, because the mapping
                // is injective.
                return m_ReverseMap.Keys;
            }
        }

        public bool ContainsKey(T t)
        {
            return m_Map.ContainsKey(t);
        }

        public bool ContainsValue(R r)
        {
            return m_ReverseMap.ContainsKey(r);
        }

        public bool Set(T t, R r)
        {
            R oldVal;
            // The key's old value must leave the reverse map first; otherwise Set(1,"a") on
            // {1->"a"} would find key 1 again below and delete the entry just written.
            if (m_Map.TryGetValue(t, out oldVal))
            {
                m_ReverseMap.Remove(oldVal);
            }
            m_Map[t] = r;
            T oldKey;
            // Example: {1->"a", 2->"b"}, Set(1,"b") removes "a" from the reverse map, writes
            // 1->"b", finds "b" still owned by 2, removes key 2, and leaves {1->"b"}.
            if (m_ReverseMap.TryGetValue(r, out oldKey))
            {
                m_Map.Remove(oldKey);
            }
            m_ReverseMap[r] = t;
            // Always reports success; every call replaces any earlier pairing.
            return true;
        }
        public bool Set(Pair<T, R> p)
        {
            return this.Set(p.First, p.Second);
        }

        public bool Remove(T t)
        {
            R oldVal;
            // An absent key returns false and leaves both maps untouched.
            if (!m_Map.TryGetValue(t, out oldVal))
            {
                return false;
            }
            m_ReverseMap.Remove(oldVal);

            return m_Map.Remove(t);
        }

        public bool ReverseRemove(R r)
        {
            T oldKey;
            if (!m_ReverseMap.TryGetValue(r, out oldKey))
            {
                return false;
            }
            m_Map.Remove(oldKey);
            m_ReverseMap.Remove(r);
            return true;

        }

        public bool ApplyVisitorOnKeys(IVisitor<T> visitor)
        {
            // A null visitor counts as a completed visit; otherwise iteration stops at the first
            // Visit that returns false.
            if (visitor == null)
            {
                return true;
            }
            foreach (T t in m_Map.Keys)
            {
                if (!visitor.Visit(t))
                {
                    return false;
                }
            }
            return true;
 
        }

        public bool ApplyVisitorOnValues(IVisitor<R> visitor)
        {
            if (visitor == null)
            {
                return true;
            }
            foreach (R r in m_Map.Values)
            {
                if (!visitor.Visit(r))
                {
                    return false;
                }
            }
            return true;
        }

        #region IRevertableFunction<T,R> Members

        public T ReverseApply(R r)
        {
            return Reverse(r);
        }

        public IEnumerable<T> ReverseApply(IEnumerable<R> eN)
        {
            foreach(R r in eN)
            {
                yield return ReverseApply(r);
            }
        }

        #endregion

        #region IFunction<T,R> Members


        public R Apply(T t)
        {
            return item(t);
        }


        public IEnumerable<R> Apply(IEnumerable<T> eN)
        {
            foreach(T t in eN)
            {
                yield return Apply(t);
            }
        }

        #endregion

        #region IRelation<T,R> Members

        /// <summary>
        /// Uses Apply, so the default function's results count as members and may be cached as a
        /// side effect.
        /// </summary>
        public Bool3 IsIn(T t, R r)
        {
            R val = this.Apply(t);
            // A null result matches only a null r; otherwise membership uses R's Equals against
            // the looked-up value.
            if (val == null)
            {
                return new Bool3(r == null);
            }
            return new Bool3(this.Apply(t).Equals(r));
        }

        public Bool3 IsIn(Pair<T, R> v)
        {
            return IsIn(v.First, v.Second);
        }

        public IEnumerable<Bool3> IsIn(IEnumerable<Pair<T, R>> eN)
        {
            foreach(Pair<T, R> p in eN)
            {
                yield return IsIn(p);
            }
        }

        #endregion

        #region IRelation<T,R> Members

        public IEnumerable<T> PreSet
        {
            get { return Keys; }
        }

        public IEnumerable<R> PostSet
        {
            get { return Values; }
        }

        /// <summary>
        /// Always yields exactly one element, even for an unmapped key, where it is the default
        /// result.
        /// </summary>
        public IEnumerable<R> GetRelatedForward(T t)
        {   
            yield return Apply(t);
        }

        public IEnumerable<T> GetRelatedBackward(R r)
        {
            yield return ReverseApply(r);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Fields are nulled after base disposal, so any later lookup or write fails on the null
        /// maps.
        /// </summary>
        public override void Dispose()    
        {
            base.Dispose();
            m_DefaultFct = null;
            m_Map = null;
            m_ReverseMap = null;
        }

        #endregion
    }
}
