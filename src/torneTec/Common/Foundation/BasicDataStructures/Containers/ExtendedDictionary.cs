using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
    /// <summary>
    /// A Function realized in a mutable dictionary with an additional fallback Function
    /// </summary>
    /// <typeparam name="T">Key-Type</typeparam>
    /// <typeparam name="R">Range-Type</typeparam>
    public class ExtendedDictionary<T, R> : DisposableBase, IFunction<T, R>, IRelation<T, R>
    {
        /// <summary>
        /// Holds only explicitly set values and, when caching is on, values computed by the default
        /// function; Count, Keys and PostSet see nothing else.
        /// </summary>
        private Dictionary<T, R> m_Map = null;
        private IFunction<T, R> m_DefaultFct = null;
        private bool m_CacheCalculatedValue = false;

        /// <summary>
        /// Convenience factory: a null defaultFunctor leaves the dictionary without fallback, so
        /// missing keys yield default(R).
        /// </summary>
        public static ExtendedDictionary<T, R> Create(
          IEqualityComparer<T> eC,
          Functor<T, R> defaultFunctor,
          bool cacheCalculatedValues)
        {
            ExtendedDictionary<T, R> result = new ExtendedDictionary<T, R>(eC);
            result.SetDefaultFunction(defaultFunctor);
            result.CacheCaculatedValue = cacheCalculatedValues;
            return result;
        }

        /// <summary>
        /// Target function to be invoked when key is not in dictionary
        /// </summary>
        public IFunction<T, R> DefaultFunction
        {
            get { return m_DefaultFct; }
            set { m_DefaultFct = value; }
        }

        /// <summary>
        /// Wraps the functor so it can serve as an IFunction; passing null clears the fallback.
        /// </summary>
        public void SetDefaultFunction(Functor<T, R> f)
        {
            if (f == null)
            {
                this.DefaultFunction = null;
                return;
            }
            SimpleFunction<T, R> sF = new SimpleFunction<T, R>(f);
            this.DefaultFunction = sF;
        }

        /// <summary>
        /// The lambda captures v, so every missing key maps to this same value, e.g.
        /// SetDefaultValue(0) makes item("x") return 0.
        /// </summary>
        public void SetDefaultValue(R v)
        {
            this.SetDefaultFunction((T t) => v);
        }

        /// <summary>
        /// Should the return value by a defaultFunction applied for a key storred in the dictionary
        /// </summary>
        public bool CacheCaculatedValue
        {
            get { return m_CacheCalculatedValue; }
            set { m_CacheCalculatedValue = value; }
        }

        /// <summary>
        /// Creates a dictionary with the default comparer and key and element types.
        /// </summary>
        /// <see cref="Dictionary{T,R}()"/>
        public ExtendedDictionary()
            : this((IEqualityComparer<T>)null)
        {
        }

        /// <summary>
        /// Creates a dictionary with the specified comparer and key and element types.
        /// </summary>
        /// <param name="comparer">The implementation of the IEqualityComparer generic interface to use when comparing keys, or <null> to use the default EqualityComparer for the type of the key.</param>
        /// <see cref="Dictionary{T,R}(IEqualityComparer{T})"/>
        public ExtendedDictionary(IEqualityComparer<T> comparer)
        {
            this.m_Map = new Dictionary<T, R>(comparer);
            this.m_DefaultFct = null;
        }

        public void Clear()
        {
            m_Map.Clear();
        }

        /// <summary>
        /// Fills the map with the new key value pair, replacing an existing value for the key.
        /// </summary>
        /// <param name="t">key</param>
        /// <param name="r">value</param>
        /// <returns>true</returns>
        public bool Set(T t, R r)
        {
            m_Map[t] = r;
            return true;
        }

        public bool Set(Pair<T, R> p)
        {
            return Set(p.First, p.Second);
        }

        public bool Remove(T t)
        {
            return m_Map.Remove(t);
        }

        public R item(T t)
        {
            // Null keys never reach Dictionary, which would throw on them, and never invoke the
            // default function.
            if (t == null)
            {
                return default(R);
            }

            // Any exception from the comparer during lookup is swallowed and turns into default(R)
            // without consulting the default function.
            try
            {
                R r;
                if (m_Map.TryGetValue(t, out r))
                {
                    return r;
                }
            }
            catch
            {
                return default(R);
            }

            // Reached only when the key is absent; the default function is applied on every miss
            // unless caching stores its result.
            if (m_DefaultFct != null)
            {
                R rr = m_DefaultFct.Apply(t);
                if (CacheCaculatedValue)
                {
                    // Caching makes later lookups hit the map, so the default function runs at
                    // most once per key and the key then counts in Count and Keys.
                    m_Map[t] = rr;
                }
                return rr;
            }
            return default(R);
        }

        /// <summary>
        /// The getter goes through item, so reading a missing key never throws and may add an entry
        /// when caching is on.
        /// </summary>
        public R this[T t]
        {
            get { return this.item(t); }
            set { this.Set(t, value); }
        }

        public long Count
        {
            get { return m_Map.Count; }
        }

        public IEnumerable<T> Keys
        {
            get { return m_Map.Keys; }
        }

        public bool ContainsKey(T t)
        {
            // Mirrors item: a null key is reported as absent rather than passed to Dictionary.
            if (t == null)
            {
                return false;
            }
            return m_Map.ContainsKey(t);
        }

        /// <summary>
        /// Apply this visitor for each key, values are ignored.
        /// </summary>
        /// <param name="visitor">Visitor to apply for all keys</param>
        /// <returns>false if visitation was stoped because "visitor returned false" otherwise true</returns>
        public bool ApplyVisitorOnKeys(IVisitor<T> visitor)
        {
            if (visitor == null)
            {
                return true;
            }
            // Modifying the map from inside the visitor invalidates this enumeration and throws.
            foreach (T t in m_Map.Keys)
            {
                if (!visitor.Visit(t))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Apply this visitor for each stored value, keys are ignored
        /// </summary>
        /// <param name="visitor">Visitor to apply for all values</param>
        /// <returns>false if visitation was stoped because "visitor returned false" otherwise true</returns>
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

        public R Apply(T t)
        {
            return item(t);
        }

        /// <summary>
        /// Lazy: each key is looked up only when the result is enumerated, so cached defaults
        /// appear as enumeration proceeds.
        /// </summary>
        public IEnumerable<R> Apply(IEnumerable<T> eN)
        {
            foreach (T t in eN)
            {
                yield return Apply(t);
            }
            yield break;
        }

        public Bool3 IsIn(T t, R r)
        {
            R c = Apply(t);
            // A null computed value matches only a null r; otherwise Equals decides, and Apply
            // runs a second time for that comparison.
            if (c == null)
            {
                return new Bool3(r == null);
            }
            return new Bool3(Apply(t).Equals(r));
        }

        public Bool3 IsIn(Pair<T, R> v)
        {
            return IsIn(v.First, v.Second);
        }

        public IEnumerable<Bool3> IsIn(IEnumerable<Pair<T, R>> eN)
        {
            foreach (Pair<T, R> t in eN)
            {
                yield return IsIn(t);
            }
            yield break;
        }

        public IEnumerable<T> PreSet
        {
            get { return this.Keys; }
        }

        public IEnumerable<R> PostSet
        {
            get { return m_Map.Values; }
        }

        /// <summary>
        /// Always yields exactly one element, which is default(R) when there is no entry and no
        /// fallback.
        /// </summary>
        public IEnumerable<R> GetRelatedForward(T t)
        {
            yield return Apply(t);
            yield break;
        }

        public IEnumerable<T> GetRelatedBackward(R r)
        {
            return null;
        }

        /// <summary>
        /// After Dispose the map is null, so any further lookup or Set throws
        /// NullReferenceException.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            m_DefaultFct = null;
            m_Map = null;
        }
    }
}
