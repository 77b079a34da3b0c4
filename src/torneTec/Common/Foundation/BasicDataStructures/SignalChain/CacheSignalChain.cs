using System;
using System.Collections.Generic;
using System.Linq;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.SignalChain
{
    /// <summary>
    /// Caching wrapper around a signal chain
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CacheSignalChain<T> : DisposableBase, ISignalChain<T>
    {
        private Int64 m_TimeStamp;
        private ISignalChain<T> m_Cached;
        private Int32 m_NumberOfColumns;
        private ExtendedDictionary<Int32, IEnumerable<T>> m_BlocksOfColumn; // caching IEnumerable
        private ExtendedDictionary<T, IForest<T>> m_LeftPinsOfBlock; //caching IForest
        private ExtendedDictionary<T, IForest<T>> m_RightPinsOfBlock; // caching IForest
        private ExtendedDictionary<T, IEnumerable<T>> m_ConnectionsOfPin; // caching IEnumerable
        private ExtendedDictionary<T, IEnumerable<T>> m_PinsOfConnection; // caching IEnumerable
        private ExtendedDictionary<T, IPinDirection> m_PinDirection;

        Misc.EventWrapper<ISignalChain<T>, SignalChainChangedEventArgs<T>> m_Changed;
        public event VoidFunctor<ISignalChain<T>, SignalChainChangedEventArgs<T>> Changed
        {
            add { m_Changed.Event += value; }
            remove { m_Changed.Event -= value; }
        }

        /// <summary>
        /// New signal chain with caching, data structure is not copied.
        /// </summary>
        /// <param name="sC">signal chain to cache</param>
        public CacheSignalChain(ISignalChain<T> sC)

        {
            // Only a reference is kept, not a copy. All cache misses are forwarded to this chain.
            m_Cached = sC;
            // -1 marks the column count as not fetched yet; see NumberOfColumns.
            m_NumberOfColumns = -1;
            this.m_BlocksOfColumn = new ExtendedDictionary<Int32, IEnumerable<T>>();
            this.m_LeftPinsOfBlock = new ExtendedDictionary<T, IForest<T>>();
            this.m_RightPinsOfBlock = new ExtendedDictionary<T, IForest<T>>();
            this.m_ConnectionsOfPin = new ExtendedDictionary<T, IEnumerable<T>>();
            this.m_PinsOfConnection = new ExtendedDictionary<T, IEnumerable<T>>();
            this.m_PinDirection = new ExtendedDictionary<T, IPinDirection>();
            m_Changed.SetConnectFunctors(delegate(object o) { m_Cached.Changed += EventHandler; },
                                         delegate(object o) { m_Cached.Changed -= EventHandler; });
        }

        private IForest<T> WrapForest(IForest<T> f)
        {
            // Each cached forest is wrapped in its own CacheForest, so queries on the forest are
            // cached as well.
            CacheForest<T> cf = new CacheForest<T>(f);
            return cf;
        }

        private IEnumerable<T> WrapEnumerable(IEnumerable<T> eN)
        {
            // can't do better with IEnumerable
            List<T> l = new List<T>(eN);
            return l;
        }

        private IPinDirection PinDirection(T p)
        {
            IPinDirection pD;
            lock (m_PinDirection)
            {
                if (this.m_PinDirection.ContainsKey(p))
                {
                    return this.m_PinDirection[p];
                }
                // Only the first query for a pin reaches the underlying function; the lock covers
                // both the lookup and the store, so two threads asking for the same pin still
                // cause a single call.
                pD = this.m_Cached.PinDirectionFunction.Apply(p);
                this.m_PinDirection[p] = pD;
            }
            return pD;
        }

        #region ISignalChain<T> Member

        /// <summary>
        /// cached value or from signal chain
        /// </summary>
        public int NumberOfColumns
        {
            get 
            {
                // A value of -1 means "not yet fetched", so a count of 0 from the underlying chain
                // is cached like any other non-negative value.
                Int32 n = this.m_NumberOfColumns;
                if (n >= 0)
                {
                    return n;
                }
                n = this.m_Cached.NumberOfColumns;
                m_NumberOfColumns = n;
                return n;
            }
        }
        /// <summary>
        /// Cached result of Blocks of Collumn
        /// </summary>
        /// <param name="c">c'th Column</param>
        /// <returns>list of blocks at column c</returns>
        public IEnumerable<T> BlocksOfColumn(int c)
        {
            lock (m_BlocksOfColumn)
            {
                if (m_BlocksOfColumn.ContainsKey(c))
                {
                    return m_BlocksOfColumn[c];
                }
                // This runs inside the lock, so the underlying chain is asked at most once for
                // each column. Another caller asking for a different column waits until the copy
                // is made.
                IEnumerable<T> bs = WrapEnumerable(m_Cached.BlocksOfColumn(c));
                m_BlocksOfColumn[c] = bs;
                return bs;
            }
        }

        /// <summary>
        /// Blocks on column from list
        /// </summary>
        /// <param name="eN">list of columns</param>
        /// <returns>list of blocks on column</returns>
        public IEnumerable<IEnumerable<T>> BlocksOfColumn(IEnumerable<int> eN)
        {
          // This overload is lazy. Nothing is looked up until the result is enumerated, and each
          // column is looked up on its own, through the cache, as it is reached.
          foreach (int c in eN)
          {
            yield return BlocksOfColumn(c);
          }
        }

        /// <summary>
        /// return cached result of LeftPinsOfBlock()
        /// </summary>
        /// <param name="b">block to investigate</param>
        /// <returns>returns forest</returns>
        public IForest<T> LeftPinsOfBlock(T b)
        {
            lock (m_LeftPinsOfBlock)
            {
                if (m_LeftPinsOfBlock.ContainsKey(b))
                {
                    return m_LeftPinsOfBlock[b];
                }
                // The raw forest is fetched and wrapped while the lock is held, so every later
                // caller for block b gets this same wrapper instance.
                IForest<T> f = m_Cached.LeftPinsOfBlock(b);
                f = WrapForest(f);
                m_LeftPinsOfBlock[b] = f;
                return f;
            }
        }

        /// <summary>
        /// Enumerable on enumerable set
        /// </summary>
        /// <param name="eN"></param>
        /// <returns></returns>
        public IEnumerable<IForest<T>> LeftPinsOfBlock(IEnumerable<T> eN)
        {
          foreach (T b in eN)
          {
            yield return LeftPinsOfBlock(b);
          }
        }

        /// <summary>
        /// After cache look-up return cached result, otherwise ask underlying structure and cache the result
        /// </summary>
        /// <param name="b">block to investigate</param>
        /// <returns>right pins of block b</returns>
        public IForest<T> RightPinsOfBlock(T b)
        {
            lock (m_RightPinsOfBlock)
            {
                if (m_RightPinsOfBlock.ContainsKey(b))
                {
                    return m_RightPinsOfBlock[b];
                }
                // This follows the same pattern as LeftPinsOfBlock, but uses a separate dictionary
                // and lock, so left and right lookups do not block each other.
                IForest<T> f = m_Cached.RightPinsOfBlock(b);
                f = WrapForest(f);
                m_RightPinsOfBlock[b] = f;
                return f;
            }
        }
        /// <summary>
        /// RightPinsOfBlock(list)
        /// </summary>
        /// <param name="eN">list of blocks</param>
        /// <returns>list of result vectors</returns>
        public IEnumerable<IForest<T>> RightPinsOfBlock(IEnumerable<T> eN)
        {
          foreach (T b in eN)
          {
            yield return RightPinsOfBlock(b);
          }
        }

        /// <summary>
        /// ConnectionsOfPin caching.
        /// </summary>
        /// <param name="p">the pin to consider</param>
        /// <returns>enumerable of connections of the pin</returns>
        public IEnumerable<T> ConnectionsOfPin(T p)
        {
            lock (m_ConnectionsOfPin)
            {
                if (m_ConnectionsOfPin.ContainsKey(p))
                {
                    return m_ConnectionsOfPin[p];
                }
                // The pin's connections are snapshotted into a list under the lock, so all later
                // callers share one list.
                IEnumerable<T> eN = WrapEnumerable(m_Cached.ConnectionsOfPin(p));
                m_ConnectionsOfPin[p] = eN;
                return eN;
            }
        }

        /// <summary>
        /// enumerable interface with connections of pin sets
        /// </summary>
        /// <param name="eN">list of pins</param>
        /// <returns>lists of connections of pins</returns>
        public IEnumerable<IEnumerable<T>> ConnectionsOfPin(IEnumerable<T> eN)
        {
          foreach (T p in eN)
          {
            yield return ConnectionsOfPin(p);
          }
        }

        ///<summary>returns cached copy of pins of connection</summary>
        ///<param name="cnct">connection to scan</param>
        ///<returns>pins of connection</returns>
        public IEnumerable<T> PinsOfConnection(T cnct)
        {
            lock (m_PinsOfConnection)
            {
                if (m_PinsOfConnection.ContainsKey(cnct))
                {
                    return m_PinsOfConnection[cnct];
                }
                // The pins are copied at the first request for this connection and kept for the
                // lifetime of this wrapper.
                IEnumerable<T> eN = WrapEnumerable(m_Cached.PinsOfConnection(cnct));
                m_PinsOfConnection[cnct] = eN;
                return eN;
            }
        }

        /// <summary>
        /// eumerable with enumerable for each connection
        /// </summary>
        /// <param name="eN">list of connections</param>
        /// <returns>list of pin lists</returns>
        public IEnumerable<IEnumerable<T>> PinsOfConnection(IEnumerable<T> eN)
        {
          foreach (T p in eN)
          {
            yield return PinsOfConnection(p);
          }
        }

        /// <summary>
        /// returns the direction of a pin a a function
        /// </summary>
        /// <returns>returns the pin direction as a function</returns>
        public IFunction<T, IPinDirection> PinDirectionFunction
        {
            get 
            {
                // If the underlying chain has no direction function, null is passed on instead of
                // a wrapper that would have nothing to call.
                if (this.m_Cached.PinDirectionFunction == null)
                {
                    return null;
                }
                // A new function object is built on every get. All of them route to PinDirection,
                // so they share the one per-pin cache.
                return new Function.SimpleFunction<T, IPinDirection>(new Functor<T, IPinDirection>(PinDirection));
            }
        }

        #endregion

        private void EventHandler(ISignalChain<T> sender, SignalChainChangedEventArgs<T> eA)
        {
            // The caches are cleared before listeners are notified, as in CacheForest.
            m_NumberOfColumns = -1;
            lock (m_BlocksOfColumn) m_BlocksOfColumn.Clear();
            lock (m_LeftPinsOfBlock) m_LeftPinsOfBlock.Clear();
            lock (m_RightPinsOfBlock) m_RightPinsOfBlock.Clear();
            lock (m_ConnectionsOfPin) m_ConnectionsOfPin.Clear();
            lock (m_PinsOfConnection) m_PinsOfConnection.Clear();
            lock (m_PinDirection) m_PinDirection.Clear();
            RaiseEvent(eA);
        }

        #region ISignalChain<T> Member
        /// <summary>
        /// Raise the change event as sent by the event owner
        /// </summary>
        /// <param name="eA">Raised change event</param>
        public virtual void RaiseEvent(SignalChainChangedEventArgs<T> eA)
        {
            // The event is re-raised with this wrapper as the sender, so subscribers of the
            // wrapper never get the underlying chain as the source.
            m_Changed.RaiseEvent(this, eA);
        }

        /// <summary>
        /// Raise the change event with this signal chain as sender
        /// </summary>
        /// <param name="f">sender</param>
        /// <param name="eA">raised change event</param>
        public virtual void RaiseEvent(ISignalChain<T> f, SignalChainChangedEventArgs<T> eA)
        {
            // The given sender is ignored. Listeners always see this wrapper as the sender, not
            // the chain it wraps.
            m_Changed.RaiseEvent(this, eA);
        }
        #endregion
    }
}
