/*
 * Wraps another equality comparer so that each Equals and GetHashCode call is counted, then
 * delayed by CallDelay, then forwarded to the wrapped comparer, which alone decides the result.
 */
using System;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    public class DelayedEqualityComparer<T>:IEqualityComparer<T>
    {
        private IEqualityComparer<T> m_EqualityComparer;
        private TimeSpan m_CallDelay;
        private int m_EqualCalls;
        private int m_HashCalls;

        /// <summary>
        /// Sleeps for CallDelay, the zero TimeSpan by default.
        /// </summary>
        private void WaitCallDelay()
        {
            TimeSpan callDelay=m_CallDelay;
            System.Threading.Thread.Sleep(callDelay);
        }

        public TimeSpan CallDelay
        {
            get { return m_CallDelay; }
            // Any value is stored, but Thread.Sleep throws ArgumentOutOfRangeException for a
            // negative span other than minus one millisecond, which sleeps indefinitely.
            set { m_CallDelay = value; }
        }

        public DelayedEqualityComparer(IEqualityComparer<T> eC)
        {
            // Not checked for null; a null comparer fails only on the first Equals or GetHashCode
            // call, after the counter and delay.
            m_EqualityComparer=eC;
        }

        #region IEqualityComparer<T> Members

        public bool Equals(T x, T y)
        {
            ++m_EqualCalls;
            WaitCallDelay();
            return m_EqualityComparer.Equals(x,y);
        }

        public int GetHashCode(T obj)
        {
            ++m_HashCalls;
            WaitCallDelay();
            return m_EqualityComparer.GetHashCode(obj);
        }

        #endregion
    }}
