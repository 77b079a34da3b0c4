/*
 * Abstract base for enumerable collections: subclasses supply only the generic enumerator, which
 * the non-generic IEnumerable path reuses, and a shared helper counts any sequence's items.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using C5;

namespace C5
{
    [Serializable]
    public abstract class EnumerableBase<T> : System.Collections.Generic.IEnumerable<T>
    {
        public abstract IEnumerator<T> GetEnumerator();

        [Tested]
        protected static int countItems(System.Collections.Generic.IEnumerable<T> items)
        {
            ICollectionValue<T> cv = items as ICollectionValue<T>;
            // An ICollectionValue reports its Count directly; any other sequence is enumerated to
            // the end, one full pass.
            if (cv != null) return cv.Count;
            int count = 0;
            using (System.Collections.Generic.IEnumerator<T> e = items.GetEnumerator())
                while (e.MoveNext()) count++;
            return count;
        }

        System.Collections.IEnumerator
          System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
