/*
 * Enumerator over nothing: MoveNext always returns false, both Current properties return
 * default(T), and Reset does nothing, so code that needs an IEnumerator<T> can be given one that
 * yields no items.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
    public class EmptyEnumerator<T>
        : Misc.DisposableBase
        , System.Collections.Generic.IEnumerator<T>
    {

        #region IEnumerator<T> Members

        public T Current { get { return default(T); } }

        #endregion


        #region IEnumerator Members

        object System.Collections.IEnumerator.Current { get { return (object)default(T); } }

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        {
        }
        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion
    }
}
