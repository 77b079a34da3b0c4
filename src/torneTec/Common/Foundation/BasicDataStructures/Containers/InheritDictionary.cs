/*
 * Maps sequences of T to values so that a lookup returns the value stored for the longest stored
 * prefix of the sequence, falling back to the entry for the empty sequence and then to default(R).
 * Add, ContainsKey and Remove copy the sequence into an NTuple<T> and act on that exact key in the
 * inner Dictionary, while Apply, TryGetValue and the indexer getter walk the prefixes.
 * Enumeration, Keys, Contains, CopyTo, IsReadOnly and removal by pair throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Property;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
    public class InheritDictionary<T, R>:DisposableBase,
            IDictionary<IEnumerable<T>, R>,
            IFunctor<IEnumerable<T>, R>
    {
        Dictionary<NTuple<T>, R> dict;

        private R GetValue(NTuple<T> key, R defaultValue)
        {
            R v;
            if (dict.TryGetValue(key, out v))
                return v;
            return defaultValue;
        }

        #region IDictionary<NTuple<T>,R> Members

        public InheritDictionary()
        {
            dict = new Dictionary<NTuple<T>, R>();
        }

        /// <summary>
        /// Grows one tuple element by element and looks it up after each step, so a found entry
        /// replaces the running result and a missing one keeps it. Example: with [] -&gt; a and [x]
        /// -&gt; b stored, Apply([x, y]) yields a, then b, then keeps b, and Apply([z]) returns a.
        /// </summary>
        public R Apply(IEnumerable<T> eN)
        {
            NTuple<T> helper = new NTuple<T>();
            R retValue = GetValue(helper, default(R));

            foreach (T t in eN)
            {
                helper.Add(t);
                retValue = GetValue(helper, retValue);
            }

            return retValue;
        }

        public void Add(IEnumerable<T> key, R value)
        {
            NTuple<T> helper = new NTuple<T>(key);
            // Overwrites an existing entry for an equal key instead of throwing.
            dict[helper] = value;
        }

        public bool ContainsKey(IEnumerable<T> key)
        {
            NTuple<T> helper = new NTuple<T>(key);
            return dict.ContainsKey(helper);
        }

        public ICollection<IEnumerable<T>> Keys
        {
            get { throw new NotSupportedException(); }
        }

        public bool Remove(IEnumerable<T> key)
        {
            NTuple<T> helper = new NTuple<T>(key);
            return dict.Remove(helper);
        }

        public bool TryGetValue(IEnumerable<T> key, out R value)
        {
            // Always returns true: a sequence with no stored prefix yields default(R), so the
            // result cannot signal a missing key.
            value = Apply(key);
            return true;
        }

        public ICollection<R> Values
        {
            get { return dict.Values; }
        }

        public R this[IEnumerable<T> key]
        {
            get
            {
                // Reads use the prefix walk and never throw for a missing key.
                return Apply(key);
            }
            set
            {
                Add(key, value);
            }
        }

        #endregion

        #region ICollection<KeyValuePair<IEnumerable<T>,R>> Members

        public void Add(KeyValuePair<IEnumerable<T>, R> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            dict.Clear();
        }

        public bool Contains(KeyValuePair<IEnumerable<T>, R> item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(KeyValuePair<IEnumerable<T>, R>[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get { return dict.Count; }
        }

        public bool IsReadOnly
        {
            get { throw new NotSupportedException(); }
        }

        public bool Remove(KeyValuePair<IEnumerable<T>, R> item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<KeyValuePair<IEnumerable<T>,R>> Members

        public IEnumerator<KeyValuePair<IEnumerable<T>, R>> GetEnumerator()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
