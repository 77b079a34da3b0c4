using System;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Transaction
{
    /// <summary>
    /// A ITransaction mixin that provides a simple means to not have to implement the basic 
    /// transaction behavior for non-transactional classes.  By implementing the transaction 
    /// beginning and ending methods as a simple no-op, the class will meet the basic concurrency 
    /// assumptions and can time out.
    /// </summary>
    public class SimpleTransaction : ITransaction
    {
        /// <summary>
        /// Read Transaction Functor
        /// </summary>
        public Functor<ITransaction, ITransactionInstance> BeginReadTransactionWaitFunctor = null;
        public Functor<ITransaction, TimeSpan, ITransactionInstance> BeginReadTransactionFunctor = null;
        public VoidFunctor<ITransaction, ITransactionInstance> EndReadTransactionFunctor = null;

        /// <summary>
        /// Write Transaction Functor
        /// </summary>
        public Functor<ITransaction, ITransactionInstance> BeginWriteTransactionWaitFunctor = null;
        public Functor<ITransaction, TimeSpan, ITransactionInstance> BeginWriteTransactionFunctor = null;
        public VoidFunctor<ITransaction, ITransactionInstance> EndWriteTransactionFunctor = null;

        #region ITransactionControl Members
        /// <summary>
        /// No-op: changes are not grouped and no undo is recorded.
        /// </summary>
        public void BeginTransaction(bool undoRequested)
        {
        }

        /// <summary>
        /// No-op; there is never an undo object.
        /// </summary>
        public IUndo EndTransaction()
        {
            return null;
        }

        /// <summary>
        /// Initiate a read transaction, waiting until it can begin.
        /// </summary>
        /// <returns>A TransactionInstance to be used to end the transaction.</returns>
        public ITransactionInstance BeginReadTransaction()
        {
            // A wait functor, when set, takes over completely. Otherwise the call falls back to
            // the timed begin with Infinity.
            if ((BeginReadTransactionWaitFunctor) != null)
            {
                return BeginReadTransactionWaitFunctor(this);
            }
            else
            {
                ITransactionInstance tI;
                // With no timed functor set, the timed begin returns true with a null instance, so
                // the no-op case returns null here rather than throwing.
                if ( !BeginReadTransaction(Infinity, out tI) )
                {
                    throw new Exception("Read transaction could not begin");
                }

                return tI;
            }
        }

        /// <summary>
        /// Given an amount of time to wait for the transaction to begin, construct a read
        /// transaction to be ended later by end transaction.
        /// </summary>
        /// <param name="tS">How much time until we should time-out (inclusive)?</param>
        /// <param name="tI">The transaction instance for this event</param>
        /// <returns>true if the transaction began</returns>
        public bool BeginReadTransaction(TimeSpan tS, out ITransactionInstance tI)
        {
            if ( BeginReadTransactionFunctor != null )
            {
                // Any exception from the functor, including a timeout, is turned into false with
                // tI set to null. The exception itself is discarded.
                try
                {
                    tI = BeginReadTransactionFunctor(this, tS);
                    return true;

                }
                catch
                {
                    tI = null;
                    return false;
                }
            }
            else
            {
                // With no functor set, the transaction counts as begun and the instance is null.
                // Callers must accept a null instance when ending it.
                tI = null;
                return true;
            }
        }

        /// <summary>
        /// Given a transaction instance, end the read lock on this object.
        /// </summary>
        /// <param name="tI">The transaction to end</param>
        public void EndReadTransaction(ITransactionInstance tI)
        {
            // Ending is a no-op when no functor is set, so it does not matter that the instance
            // was null.
            if ( EndReadTransactionFunctor != null )
            {
                EndReadTransactionFunctor(this, tI);
            }
        }

        /// <summary>
        /// Initiate a write transaction, waiting until it can begin.
        /// </summary>
        /// <returns>A TransactionInstance to be used to end the transaction.</returns>
        public ITransactionInstance BeginWriteTransaction()
        {
            if ( BeginWriteTransactionWaitFunctor != null )
            {
                return BeginWriteTransactionWaitFunctor(this);
            }
            else
            {
                ITransactionInstance tI;
                if ( !BeginWriteTransaction(Infinity, out tI) )
                {
                    throw new Exception("Write transaction could not begin");
                }

                return tI;
            }
        }

        /// <summary>
        /// Given an amount of time to wait for the transaction to begin, construct a write
        /// transaction to be ended later by end transaction.
        /// </summary>
        /// <param name="tS">How much time until we should time-out (inclusive)?</param>
        /// <param name="tI">The transaction instance for this event</param>
        /// <returns>true if the transaction began</returns>
        public bool BeginWriteTransaction(TimeSpan tS, out ITransactionInstance tI)
        {
            if ( BeginWriteTransactionFunctor != null )
            {
                // This follows the same rules as the read path: a functor exception means false,
                // and no functor means true with a null instance.
                try
                {
                    tI = BeginWriteTransactionFunctor(this, tS);
                    return true;
                }
                catch
                {
                    tI = null;
                    return false;
                }
            }
            else
            {
                tI = null;
                return true;
            }
        }

        /// <summary>
        /// Given a transaction instance, end the write lock on this object.
        /// </summary>
        /// <param name="tI">The transaction to end</param>
        public void EndWriteTransaction(ITransactionInstance tI)
        {
            if ( EndWriteTransactionFunctor != null )
            {
                EndWriteTransactionFunctor(this, tI);
            }
        }
        #endregion

        #region Data Members and Static Accessors
        /// <summary>
        /// "Infinity" is one day, not an unbounded wait. A wait functor must be set if a longer
        /// wait is needed.
        /// </summary>
        public static readonly TimeSpan Infinity = new TimeSpan(1, 0, 0, 0, 0);
        #endregion

        /// <summary>
        /// This is a shared instance with no functors set, so every begin succeeds with a null
        /// instance and every end does nothing. Setting functors on it changes it for every user.
        /// </summary>
        public static readonly ITransaction NoOPTransaction = new SimpleTransaction();
    }
}
