/*
 * Wraps another change set and passes clearing, adding, removing and transaction calls straight
 * through to it, so a subclass can override any virtual member to act before or after the wrapped
 * object does. The forwarding members read the wrapped reference each time they run. Assigning
 * Decorated therefore redirects every later call, and once Dispose has set it to null, those calls
 * end in a NullReferenceException.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using System;

namespace torneTec.Common.Foundation.BasicDataStructures.ChangeSet 
{
    public class IChangeSetDecorator< T > : DisposableBase, IChangeSet< T > 
    {
        /// <summary>
        /// Neither this field nor the constructor checks for null, so a null target only shows up
        /// on the first forwarded call.
        /// </summary>
        private IChangeSet< T > m_Decorated;

        public IChangeSet< T > Decorated 
        {
            get 
            {
                return m_Decorated;
            }
            set 
            {
                m_Decorated = value;
            }
        }

        public IChangeSetDecorator(IChangeSet< T > decorated) 
        {
            Decorated = decorated;
        }

        public virtual void Clear() 
        {
            m_Decorated.Clear();
        }

        public virtual void Add(T t) 
        {
            m_Decorated.Add(t);
        }

        public virtual void Add(IEnumerable<T> eN) 
        {
            m_Decorated.Add(eN);
        }

        public virtual void Remove(T t) 
        {
            m_Decorated.Remove(t);
        }

        public virtual void Remove(IEnumerable<T> eN) 
        {
            m_Decorated.Remove(eN);
        }

         public virtual void Toggle(T t) 
         {
         }

         public virtual void Toggle(IEnumerable<T> eN) 
         {
         }

        /// <summary>
        /// The base class is disposed first and the reference is dropped afterwards; this call does
        /// not dispose the wrapped change set itself.
        /// </summary>
        public override void Dispose() 
        {
            base.Dispose();
            Decorated = null;
        }

        #region ITransaction Member

        public virtual void BeginTransaction(bool undoRequested) 
        {
            m_Decorated.BeginTransaction(undoRequested);
        }

        /// <summary>
        /// Closes a transaction opened with BeginTransaction on the wrapped object, and hands back
        /// the IUndo it produces unchanged.
        /// </summary>
        public virtual IUndo EndTransaction() 
        {
            return m_Decorated.EndTransaction();
        }

        /// <summary>
        /// Read and write transactions are begun through the ITransaction view of the wrapped
        /// object; the timed overloads pass back both the boolean result and tI untouched.
        /// </summary>
        public virtual ITransactionInstance BeginReadTransaction() 
        {
            return ((ITransaction)m_Decorated).BeginReadTransaction();
        }

        public virtual bool BeginReadTransaction( TimeSpan tS, out ITransactionInstance tI ) 
        {
            return ((ITransaction)m_Decorated).BeginReadTransaction(tS, out tI);
        }

        public virtual void EndReadTransaction( ITransactionInstance tI ) 
        {
            m_Decorated.EndReadTransaction(tI);
        }

        public virtual ITransactionInstance BeginWriteTransaction() 
        {
            return ((ITransaction)m_Decorated).BeginWriteTransaction();
        }

        public virtual bool BeginWriteTransaction( TimeSpan tS, out ITransactionInstance tI ) 
        {
            return ((ITransaction)m_Decorated).BeginWriteTransaction(tS, out tI);
        }

        public virtual void EndWriteTransaction( ITransactionInstance tI ) 
        {
            m_Decorated.EndWriteTransaction(tI);
        }
        #endregion
    }
}
