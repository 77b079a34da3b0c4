/*
 * Enumerable that yields no elements. Both GetEnumerator methods are explicit interface
 * implementations, so it must be enumerated through IEnumerable<T> or IEnumerable; the non-generic
 * one delegates to the generic iterator, which ends at once with yield break.
 */
using System.Collections;

using System.Collections.Generic;
using torneTec.Common.Foundation.FundamentalTypes.LinqUtilities;
using torneTec.Common.Foundation.FundamentalTypes.WeakReferenceWrapper;
using torneTec.Common.Foundation.IterationUtilities;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
    public class EmptyEnumerable<T> : IEnumerable<T>
    {
        #region {Implementation of IEnumerable}


        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            yield break;
        }

        #region Implementation of IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }

        #endregion /*Implementation of IEnumerable*/
        #endregion /*{Implementation of IEnumerable}*/
    }
}
