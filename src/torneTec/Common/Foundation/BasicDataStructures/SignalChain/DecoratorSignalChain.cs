using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.SignalChain
{
    /// <summary>
    /// A signal chain that decorates every access on another SignalChain.
    /// </summary>
    /// <typeparam name="T">the type of the blocks</typeparam>
    public partial class DecoratorSignalChain<T> : DisposableBase, ISignalChain<T>
    {
        #region Member

        #region Decorated
        private ISignalChain<T> m_Decorated;

        /// <summary>
        /// The decorated SignalChain.
        /// </summary>
        public ISignalChain<T> Decorated
        {
            get
            {
                return m_Decorated;
            }
            set
            {
                SetDecorated(value);
            }
        }
        #endregion

        #region Changed
        private EventWrapper<ISignalChain<T>, SignalChainChangedEventArgs<T>> m_Changed;
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of DecoratorSignalChain.
        /// </summary>
        /// <param name="prop">the SignalChain to be decorated</param>
        public DecoratorSignalChain(ISignalChain<T> prop)
        {
            Decorated = prop;
        }

        #endregion

        #region ISignalChain Members

        #region NumberOfColumns
        /// <summary>
        /// Gets the number of columns in the signal chain.
        /// </summary>
        public virtual int NumberOfColumns
        {
            get
            {
                // The wrapped chain is checked on every access rather than once, because Dispose
                // clears it. An empty wrapper reports zero columns.
                if (m_Decorated == null)
                {
                    return 0;
                }
                return m_Decorated.NumberOfColumns;
            }
        }
        #endregion

        #region BlocksOfColumn

        /// <summary>
        /// Enumerates all blocks of a given column.
        /// these are the blocks with coordinates (column, 0) to (column, number_of_rows).
        /// </summary>
        /// <param name="c">the column to enumerate</param>
        public virtual IEnumerable<T> BlocksOfColumn(int c)
        {
            if (m_Decorated == null)
            {
                return new EmptyEnumerable<T>();
            }
            return m_Decorated.BlocksOfColumn(c);
        }

        /// <summary>
        /// Enumerates all blocks of all given columns.
        /// </summary>
        /// <param name="eN">an enumeration of column-numbers which blocks to be enumeratet</param>
        public virtual IEnumerable<IEnumerable<T>> BlocksOfColumn(IEnumerable<int> eN)
        {
            // This runs lazily, so nothing is queried until the result is enumerated. Each column
            // is then looked up through the virtual single-column overload, so a subclass override
            // also applies to batch queries. A null eN throws only on the first MoveNext, not at
            // the call.
            foreach (int c in eN)
            {
                // Each inner enumeration is produced when the outer one advances. If nothing is
                // wrapped at that moment, the inner result is empty, even if something was wrapped
                // when the batch was requested.
                yield return BlocksOfColumn(c);
            }
        }
        #endregion

        #region LeftPinsOfBlock
        /// <summary>
        /// Returns the enumeration of left pins of the given block.
        /// The enumeration of one pin is the top down enumeration of the exclusive pin-block.
        /// </summary>
        /// <param name="b">the block of wch the left pins to be enumeratet</param>
        public virtual IForest<T> LeftPinsOfBlock(T b)
        {
            // Unlike the enumeration queries, which fall back to an empty enumeration, pin queries
            // yield null when nothing is wrapped, so callers must check for null.
            if (m_Decorated == null)
            {
                return null;
            }
            return m_Decorated.LeftPinsOfBlock(b);
        }

        /// <summary>
        /// Enumerates the left pins of all given blocks.
        /// </summary>
        /// <param name="eN">the blocks of which the pins have to be enumerated</param>
        public virtual IEnumerable<IForest<T>> LeftPinsOfBlock(IEnumerable<T> eN)
        {
            // Deferred like the column batch. Each block goes through the virtual single-block
            // overload, and an item is null whenever nothing is wrapped.
            foreach (T b in eN)
            {
                yield return LeftPinsOfBlock(b);
            }
        }
        #endregion

        #region RightPinsOfBlock
        /// <summary>
        /// Returns the enumeration of right pins of the given block.
        /// The enumeration of one pin is the top down enumeration of the exclusive pin-block.
        /// </summary>
        /// <param name="b">the block of wch the right pins to be enumeratet</param>
        public virtual IForest<T> RightPinsOfBlock(T b)
        {
            // Yields null, not an empty forest, when nothing is wrapped, the same as for left
            // pins.
            if (m_Decorated == null)
            {
                return null;
            }
            return m_Decorated.RightPinsOfBlock(b);
        }

        /// <summary>
        /// Enumerates the right pins of all given blocks.
        /// </summary>
        /// <param name="eN">the blocks of which the pins have to be enumerated</param>
        public virtual IEnumerable<IForest<T>> RightPinsOfBlock(IEnumerable<T> eN)
        {
            // Deferred. Each item comes from the virtual single-block overload and may be null.
            foreach (T b in eN)
            {
                yield return RightPinsOfBlock(b);
            }
        }
        #endregion

        #region ConnectionsOfPin
        /// <summary>
        /// Enumerates the blocks of which the given pin is a pin of. 
        /// This enumeration is a topdown enumeration.
        /// Either this enumeration is <see cref="EmptyEnumerator">empty</see>, 
        /// if the given block is not part of the SignalChain.
        /// </summary>
        /// <param name="p">the pin</param>
        /// <returns>if the pin is part of this SignalChain, 
        /// the enumeration of all blocks that are part of this SignalChain and are a pin.
        /// Otherwise it is an empty enumeration.</returns>
        /// <see cref="EmptyEnumerator"/>
        /// <see cref="ISignalChain{T}.InPinsOfBlock"/>
        /// <see cref="ISignalChain{T}.OutPinsOfBlock"/>
        public virtual IEnumerable<T> ConnectionsOfPin(T p)
        {
            // A pin is only looked up in the wrapped chain. With nothing wrapped, the result is
            // always empty.
            if (m_Decorated == null)
            {
                return new EmptyEnumerable<T>();
            }
            return m_Decorated.ConnectionsOfPin(p);
        }

        /// <summary>
        /// Enumerates the <see cref="ConnectionsOfPin">connections of</see> each pin in the given pin-enumeration
        /// </summary>
        /// <param name="eN">the pin enumeration</param>
        /// <returns>the enumeration of enumerations of the <see cref="ConnectionsOfPin">connections of</see> each pin in the given pin-enumeration</returns>
        public virtual IEnumerable<IEnumerable<T>> ConnectionsOfPin(IEnumerable<T> eN)
        {
            // Deferred. One inner enumeration per pin, in the order the pins are given, so
            // duplicate pins give duplicate results.
            foreach (T p in eN)
            {
                yield return ConnectionsOfPin(p);
            }
        }
        #endregion

        #region PinsOfConnection
        /// <summary>
        /// Enumerates the pins of a given connection.
        /// This is an enumeration of all incident vertices.
        /// Either this enumeration is <see cref="EmptyEnumerator">empty</see>, 
        /// if the given block is not part of the SignalChain.
        /// </summary>
        /// <param name="cnct">the Connection of which the Pins will be enumerated</param>
        /// <returns>if the connection is part of this SignalChain, 
        /// the enumeration of all blocks that are part of this SignalChain and are a pin.
        /// Otherwise it is an empty enumeration.</returns>
        /// <see cref="EmptyEnumerator"/>
        /// <see cref="ISignalChain{T}.InPinOfConnection"/>
        /// <see cref="ISignalChain{T}.OutPinOfConnection"/>
        public virtual IEnumerable<T> PinsOfConnection(T cnct)
        {
            // With nothing wrapped, every connection gives an empty enumeration rather than null.
            if (m_Decorated == null)
            {
                return new EmptyEnumerable<T>();
            }
            return m_Decorated.PinsOfConnection(cnct);
        }

        /// <summary>
        /// Enumerates the <see cref="PinsOfConnection">pins of</see> each connection in the given connection-enumeration.
        /// </summary>
        /// <param name="eN">the connection enumeration</param>
        /// <returns>the enumeration of enumerations of the <see cref="PinsOfConnection">pins of</see> each connection in the given connection-enumeration</returns>
        public virtual IEnumerable<IEnumerable<T>> PinsOfConnection(IEnumerable<T> eN)
        {
            // Deferred. One inner enumeration per connection, in input order, going through the
            // virtual single-connection overload.
            foreach (T cnct in eN)
            {
                yield return PinsOfConnection(cnct);
            }
        }
        #endregion

        #region PinDirectionFunction
        /// <summary>
        /// Gets the pindirection mapping function.
        /// This is a mapping between a pin and a direction.
        /// </summary>
        /// <value>the pindirection mapping function</value>
        /// <see cref="IPinDirection"/>
        public IFunction<T, IPinDirection> PinDirectionFunction
        {
            get
            {
                // Yields null when nothing is wrapped, so callers must check before mapping pins
                // to directions.
                if (m_Decorated == null)
                {
                    return null;
                }
                return m_Decorated.PinDirectionFunction;
            }
        }
        #endregion

        #region RaiseEvent
        /// <summary>
        /// Raises the changed event with the given <see cref="SignalChainChangedEventArgs{T}"/>.
        /// </summary>
        /// <param name="eA">the <see cref="SignalChainChangedEventArgs{T}"/> of the change</param>
        public virtual void RaiseEvent(SignalChainChangedEventArgs<T> eA)
        {
            // The wrapper itself is passed as the sender, so listeners see this decorator rather
            // than the wrapped chain.
            m_Changed.RaiseEvent(this, eA);
        }

        /// <summary>
        /// Raises the changed event with the given nested <see cref="SignalChainChangedEventArgs{T}"/>.
        /// </summary>
        /// <param name="f">the <see cref="ISignalChain{T}"/> that is effected</param>
        /// <param name="eA">the <see cref="SignalChainChangedEventArgs{T}"/> of the change</param>
        public virtual void RaiseEvent(ISignalChain<T> f, SignalChainChangedEventArgs<T> eA)
        {
            // This wrapper is passed as the sender here as well.
            m_Changed.RaiseEvent(this, eA);
        }
        #endregion

        #endregion

        #region IDisposable Member

        /// <summary>
        /// Disposes the SignalChain. All events are unregistered. Method can safely be called multiple times.
        /// </summary>
        public override void Dispose()
        {
            // The wrapped chain is dropped before the base disposal runs, so any later query falls
            // back to the empty or null results above instead of reaching the old chain.
            Decorated = null;
            base.Dispose();
        }

        #endregion
    }
}
