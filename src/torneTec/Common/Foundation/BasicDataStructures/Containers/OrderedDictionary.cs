using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;


namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
    /// <summary>
    /// This type represents a dictionary that keeps track of the item insertion order. 
    /// Its interface and methods are similar to those of the standard .Net Dictionary. 
    /// The only difference to that is, that the Keys and Values methods return collections 
    /// that you can access as a List.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary
    {
        /// <summary>
        /// Holds the key-to-value mapping and is the single source for lookups, Count and
        /// ContainsKey; ordering lives only in orderedList.
        /// </summary>
        private Dictionary<TKey, TValue> dict;
        private OrderedCollection<TKey> keys;
        private OrderedCollection<TValue> values;
        /// <summary>
        /// Enumeration order is the order of this list, so a key keeps its first insertion position
        /// even when its value is replaced through the indexer.
        /// </summary>
        private System.Collections.Generic.LinkedList<KeyValuePair<TKey, TValue>> orderedList = new System.Collections.Generic.LinkedList<KeyValuePair<TKey, TValue>>();
        /// <summary>
        /// Maps each key to its list node so Remove can unlink the node in constant time instead of
        /// scanning orderedList.
        /// </summary>
        private Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> keyToNode;

        /// <summary>
        /// Default constructor
        /// </summary>
        public OrderedDictionary()
            : this(null, EqualityComparer<TKey>.Default)
        { }

        /// <summary>
        /// Constructor that establishes a dictionary built on the given dictionary
        /// </summary>
        /// <param name="dictionary">The dictionary to copy to start with</param>
        public OrderedDictionary(IDictionary<TKey, TValue> dictionary)
            : this(dictionary, EqualityComparer<TKey>.Default)
        { }

        /// <summary>
        /// Constructor that especializes it's key-comparer
        /// </summary>
        /// <param name="dictionary">The dictionary to copy to start with</param>
        /// <param name="comparer">The specialized comparer</param>
        public OrderedDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            // Both dictionaries must share one comparer; otherwise a key could be found in dict
            // but missing from keyToNode, and Remove would throw.
            dict = new Dictionary<TKey, TValue>(comparer);
            keyToNode = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>(comparer);
            if (dictionary != null)
            {
                // Entries are added in the source dictionary's enumeration order, and a duplicate
                // key under the given comparer makes Add throw.
                foreach (KeyValuePair<TKey, TValue> item in dictionary)
                {
                    Add(item.Key, item.Value);
                }
            }

            // The key and value views are built after the copy but read orderedList lazily, so
            // they always reflect the current contents and order.
            keys = new OrderedCollection<TKey>(dict.Keys, OrderedKeysEnumerator);
            values = new OrderedCollection<TValue>(dict.Values, OrderedValuesEnumerator);
        }

        /// <summary>
        /// Constructor that establishes the capacity of the dictionary
        /// </summary>
        /// <param name="capacity"></param>
        public OrderedDictionary(int capacity)
            : this(capacity, EqualityComparer<TKey>.Default)
        { }

        /// <summary>
        /// ctor that establishes the capacity and key comparer
        /// </summary>
        /// <param name="capacity"></param>
        /// <param name="comparer"></param>
        public OrderedDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            dict = new Dictionary<TKey, TValue>(capacity, comparer);
            keyToNode = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>(capacity, comparer);
            keys = new OrderedCollection<TKey>(dict.Keys, OrderedKeysEnumerator);
            values = new OrderedCollection<TValue>(dict.Values, OrderedValuesEnumerator);
        }

        /// <summary>
        /// Implements the Contains(value) method
        /// </summary>
        /// <param name="value">Value</param>
        /// <returns></returns>
        public bool ContainsValue(TValue value)
        {
            return dict.ContainsValue(value);
        }

        /// <summary>
        /// Implements the Add(Key, Value) method
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// Thrown if the element is already referenced in the dictionary </exception>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        public void Add(TKey key, TValue value)
        {
            // dict.Add runs first so a duplicate key throws before any node is appended, which
            // leaves the three structures consistent.
            dict.Add(key, value);
            keyToNode.Add(key, orderedList.AddLast(new KeyValuePair<TKey, TValue>(key, value)));
        }

        /// <summary>
        /// Implements the ContainsKey(key) method
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public bool ContainsKey(TKey key)
        {
            return dict.ContainsKey(key);
        }

        /// <summary>
        /// Implements the Keys property
        /// </summary>
        public ICollection<TKey> Keys
        {
            get { return keys; }
        }

        /// <summary>
        /// Implements the Remove(key) method
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public bool Remove(TKey key)
        {
            bool result = dict.Remove(key);
            if (result)
            {
                // Reached only when dict held the key, so keyToNode is expected to hold it too and
                // the indexer cannot throw here.
                LinkedListNode<KeyValuePair<TKey, TValue>> node = keyToNode[key];
                keyToNode.Remove(key);
                orderedList.Remove(node);
            }
            return result;
        }

        /// <summary>
        /// Implements the TryGetValue(key, out value) method
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">out: value</param>
        /// <returns></returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            return dict.TryGetValue(key, out value);
        }

        /// <summary>
        /// Implements the Values property
        /// </summary>
        public ICollection<TValue> Values
        {
            get { return values; }
        }

        /// <summary>
        /// Implements the [key] index property
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public TValue this[TKey key]
        {
            get
            {
                return dict[key];
            }
            set
            {
                KeyValuePair<TKey, TValue> item = new KeyValuePair<TKey, TValue>(key, value);

                // A new key is appended at the end of the order; an existing key keeps its node,
                // and only the stored pair inside it is replaced.
                if (!dict.ContainsKey(key))
                {
                    keyToNode[key] = orderedList.AddLast(item);
                }
                else
                {
                    keyToNode[key].Value = item;
                }

                // Set last, so the ContainsKey check above still sees the state before this
                // assignment.
                dict[key] = value;
            }
        }

        /// <summary>
        /// Implements the Add(item) method
        /// </summary>
        /// <param name="item">Item</param>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        /// <summary>
        /// Implements the Clear() method
        /// </summary>
        public void Clear()
        {
            dict.Clear();
            keyToNode.Clear();
            orderedList.Clear();
        }

        /// <summary>
        /// Implements the Contains(item) method
        /// </summary>
        /// <param name="item">Item</param>
        /// <returns></returns>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Compares key and value, so a present key paired with a different value gives false.
            return ((ICollection<KeyValuePair<TKey, TValue>>)dict).Contains(item);
        }

        /// <summary>
        /// Implements the CopyTo(array, arrayIndex) method
        /// </summary>
        /// <param name="array">Array</param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // Copies in insertion order rather than dict's order; the array needs Count free slots
            // from arrayIndex, or an IndexOutOfRangeException is thrown partway through.
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                array[arrayIndex++] = pair;
            }
        }

        /// <summary>
        /// Implements the Count property
        /// </summary>
        public int Count
        {
            get { return dict.Count; }
        }

        /// <summary>
        /// Returns whether the operation result is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return ((ICollection<KeyValuePair<TKey, TValue>>)dict).IsReadOnly; }
        }

        /// <summary>
        /// Returns whether the given KeyValuePair is removed.
        /// </summary>
        /// <param name="item">Specifies the item to be removed.</param>
        /// <returns>Returns whether the given KeyValuePair is removed.</returns>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Only the key is matched; the value in the given pair is ignored, so a pair with a
            // different value still removes the entry.
            return Remove(item.Key);
        }

        /// <summary>
        /// Implements the GetEnumerator() method
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Yields pairs in insertion order. Changing the dictionary during enumeration makes
            // the LinkedList enumerator throw on its next step.
            return orderedList.GetEnumerator();
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IDictionary Members

        /// <summary>
        /// Implements the Add(key, Value) method
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// Thrown if key or value are not of expected type</exception>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void IDictionary.Add(object key, object value)
        {
            // An argument of the wrong type throws InvalidCastException, and a duplicate key
            // throws ArgumentException.
            Add((TKey)key, (TValue)value);
        }

        /// <summary>
        /// Implements the Clear method
        /// </summary>
        void IDictionary.Clear()
        {
            Clear();
        }

        /// <summary>
        /// Implements the Contains method
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool IDictionary.Contains(object key)
        {
            return ContainsKey((TKey)key);
        }

        /// <summary>
        /// Calls the enumerator method
        /// </summary>
        /// <returns></returns>
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return new IDictionaryEnumeratorImpl<TKey, TValue>(GetEnumerator());
        }

        /// <summary>
        /// Returns whether the size of the object's instance is fixed
        /// </summary>
        /// <returns></returns>
        bool IDictionary.IsFixedSize
        {
            get { return ((IDictionary)dict).IsFixedSize; }
        }

        /// <summary>
        /// Returns whether the object is read only.
        /// </summary>
        bool IDictionary.IsReadOnly
        {
            get { return IsReadOnly; }
        }

        /// <summary>
        /// Returns the keys of the ordered dictionary.
        /// </summary>
        ICollection IDictionary.Keys
        {
            get { return keys; }
        }

        /// <summary>
        /// Removes an element from the ordered dictionary.
        /// </summary>
        /// <param name="key">Specifies the element to be removed.</param>
        void IDictionary.Remove(object key)
        {
            Remove((TKey)key);
        }

        /// <summary>
        /// Returns the values of the ordered dictionary 
        /// </summary>
        ICollection IDictionary.Values
        {
            get { return values; }
        }

        /// <summary>
        /// Implements the [key] index property
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        object IDictionary.this[object key]
        {
            get
            {
                return this[(TKey)key];
            }
            set
            {
                this[(TKey)key] = (TValue)value;
            }
        }
        #endregion

        #region ICollection Members

        /// <summary>
        /// Implements the CopyTo(array, index) method.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        void ICollection.CopyTo(Array array, int index)
        {
            // This non-generic CopyTo writes the entries in order, as KeyValuePair items when the
            // array holds them and as DictionaryEntry items otherwise.
            bool pairs = array is KeyValuePair<TKey, TValue>[];
            foreach (KeyValuePair<TKey, TValue> pair in orderedList)
            {
                if (pairs)
                {
                    array.SetValue(pair, index++);
                }
                else
                {
                    array.SetValue(new DictionaryEntry(pair.Key, pair.Value), index++);
                }
            }
        }

        /// <summary>
        /// Implements the Count property
        /// </summary>
        int ICollection.Count
        {
            get { return Count; }
        }

        /// <summary>
        /// Returns whether the sizes of the object's instance are fixed.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)dict).IsSynchronized; }
        }

        /// <summary>
        /// Returns the object for synchronizes access of the ordered dictionary.
        /// </summary>
        object ICollection.SyncRoot
        {
            get { return ((ICollection)dict).SyncRoot; }
        }
        #endregion

        /// <summary>
        /// Returns an ordered enumerator of the dictionary.
        /// </summary>
        private IEnumerable<TKey> OrderedKeysEnumerator
        {
            get
            {
                foreach (KeyValuePair<TKey, TValue> kSP in orderedList)
                {
                    yield return kSP.Key;
                }
            }
        }

        /// <summary>
        /// Returns an ordered enumerator of the values.
        /// </summary>
        private IEnumerable<TValue> OrderedValuesEnumerator
        {
            get
            {
                foreach (KeyValuePair<TKey, TValue> kSP in orderedList)
                {
                    yield return kSP.Value;
                }
            }
        }

        /// <summary>
        /// This class implements all methods according the Collection&lt;&gt; interface for the Keys 
        /// and Values properties of the OrderedDictionary.
        /// </summary>
        /// <typeparam name="T">Specifies the type of the stored element</typeparam>
        [DebuggerDisplay("Count = {Count}")]
        private sealed class OrderedCollection<T> : ICollection<T>, ICollection
        {
            /// <summary>
            /// The underlying dict view, used for Count, Contains and mutation; the order comes
            /// only from iter.
            /// </summary>
            ICollection<T> values;
            IEnumerable<T> iter;

            public OrderedCollection(ICollection<T> values, IEnumerable<T> iter)
            {
                this.values = values;
                this.iter = iter;
            }

            /// <summary>
            /// Implements the Add method
            /// </summary>
            /// <param name="item">Item</param>
            public void Add(T item)
            {
                // Forwards to dict's KeyCollection or ValueCollection, which are read-only and
                // throw NotSupportedException.
                values.Add(item);
            }

            /// <summary>
            /// Implements the Clear method.
            /// </summary>
            public void Clear()
            {
                values.Clear();
            }

            /// <summary>
            /// Implements the Contains method
            /// </summary>
            /// <param name="item">Item</param>
            /// <returns></returns>
            public bool Contains(T item)
            {
                return values.Contains(item);
            }

            /// <summary>
            /// Implements the CopyTo method
            /// </summary>
            /// <param name="array"></param>
            /// <param name="arrayIndex"></param>
            public void CopyTo(T[] array, int arrayIndex)
            {
                // Copies through iter, so the array gets insertion order even though Contains and
                // Count use the unordered view.
                foreach (T element in this)
                {
                    array[arrayIndex++] = element;
                }
            }

            /// <summary>
            /// Implements the Count property
            /// </summary>
            public int Count
            {
                get
                {
                    return values.Count;
                }
            }

            /// <summary>
            /// Returns whether the collection is read only.
            /// </summary>
            public bool IsReadOnly
            {
                get { return values.IsReadOnly; }
            }

            /// <summary>
            /// Removes an element from the collection.
            /// </summary>
            /// <param name="item">Specifies the element to be removed.</param>
            /// <returns></returns>
            public bool Remove(T item)
            {
                return values.Remove(item);
            }

            /// <summary>
            /// Returns an enumerator for the collection.
            /// </summary>
            /// <returns></returns>
            public IEnumerator<T> GetEnumerator()
            {
                return iter.GetEnumerator();
            }

            #region IEnumerable Members

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion

            #region ICollection Members

            /// <summary>
            /// Implements the CopyTo(array, index) method.
            /// </summary>
            /// <param name="array"></param>
            /// <param name="index"></param>
            void ICollection.CopyTo(Array array, int index)
            {
                using (IEnumerator<T> enumerator = GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        object element = (object)enumerator.Current;
                        array.SetValue(element, index++);
                    }
                }
            }

            /// <summary>
            /// Implements the ICollection.Count property
            /// </summary>
            int ICollection.Count
            {
                get { return Count; }
            }

            /// <summary>
            /// Returns whether access to the collection is synchronized.
            /// </summary>
            bool ICollection.IsSynchronized
            {
                get { return ((ICollection)values).IsSynchronized; }
            }

            /// <summary>
            /// Returns the object for synchronizes access of the ordered dictionary.
            /// </summary>
            object ICollection.SyncRoot
            {
                get { return ((ICollection)values).SyncRoot; }
            }
            #endregion
        }

        /// <summary>
        /// This struct implements all methods according the IDictionaryEnumerator interface.
        /// </summary>
        /// <typeparam name="TK">Specifies the hash type</typeparam>
        /// <typeparam name="TV">Specifies the value type</typeparam>
        private struct IDictionaryEnumeratorImpl<TK, TV> : IDictionaryEnumerator
        {
            IEnumerator<KeyValuePair<TK, TV>> iter;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="iter"></param>
            public IDictionaryEnumeratorImpl(IEnumerator<KeyValuePair<TK, TV>> iter)
            {
                this.iter = iter;
            }

            /// <summary>
            /// Returns the actial item as DictionaryEntry
            /// </summary>
            public DictionaryEntry Entry
            {
                get { return (DictionaryEntry)Current; }
            }

            /// <summary>
            /// Returns the actual key
            /// </summary>
            public object Key
            {
                get { return iter.Current.Key; }
            }

            /// <summary>
            /// Returns the actual value
            /// </summary>
            public object Value
            {
                get { return iter.Current.Value; }
            }

            /// <summary>
            /// Returns the actual item
            /// </summary>
            public object Current
            {
                get
                {
                    KeyValuePair<TK, TV> actual = iter.Current;
                    // Both the key and the value are read from the same current pair of the
                    // underlying enumerator.
                    return new DictionaryEntry(actual.Key, iter.Current.Value);
                }
            }

            /// <summary>
            /// Implements the MoveNext method
            /// </summary>
            /// <returns></returns>
            public bool MoveNext()
            {
                return iter.MoveNext();
            }

            /// <summary>
            /// Implements the Reset method
            /// </summary>
            public void Reset()
            {
                // A LinkedList enumerator supports Reset; it restarts at the first inserted item.
                iter.Reset();
            }
        }
    }
}
