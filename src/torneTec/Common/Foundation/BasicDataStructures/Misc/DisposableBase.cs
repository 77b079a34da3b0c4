/*
 * Gives objects reference counting, a dispose notification, and a set of dependents that are
 * disposed along with them. A new instance starts with a count of one, and the decrement that
 * brings the count to zero calls Dispose. Dispose first disposes every object registered through
 * RegisterDisposeOnDispose, then raises DisposeEvent, then disposes the event wrapper. The static
 * helpers count references on arbitrary values but touch only those that are DisposableBase. The
 * lifetime-service override keeps remoted instances from expiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;


namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    /// <summary>
    /// <para>A general object that can be derived from. It supports:</para>
    /// <para>- Events for third party components that notify, if the object is disposed.</para>
    /// <para>- Dispose of possibly several other objects, if this object is disposed.</para>
    /// <para>- Reference counting</para>
    /// </summary>
    public class DisposableBase : System.MarshalByRefObject, IDisposable
    {

        /// <summary>
        /// The new value is incremented before the old one is decremented. If both are the same
        /// object holding a count of 1, decrementing first would reach 0 and dispose it; this order
        /// goes 1, 2, 1 instead.
        /// </summary>
        public static void ReplaceAndReferenceCount<T>(ref T oldV, T newV)
        {
            IncrementRefCounter(newV);
            DecrementRefCounter(oldV);
            oldV = newV;
        }

        /// <summary>
        /// Values that are not DisposableBase, null included, are ignored here and in
        /// DecrementRefCounter(object).
        /// </summary>
        public static void IncrementRefCounter(object obj)
        {
            DisposableBase disposable = obj as DisposableBase;
            if (disposable != null)
                disposable.IncrementRefCounter();
        }
        /// <summary>
        /// Counts up each element from the enumerator's current position to its end; a null
        /// enumerator does nothing.
        /// </summary>
        public static void IncrementRefCounterList(System.Collections.IEnumerator eN)
        {
            if (eN == null)
                return;

            while (eN.MoveNext())
                IncrementRefCounter(eN.Current);
        }

        public static void IncrementRefCounterList(System.Collections.IEnumerable eN)
        {
            if (eN == null)
                return;
            IncrementRefCounterList(eN.GetEnumerator());
        }
        /// <summary>
        /// A decrement made here may dispose the object if its count reaches zero.
        /// </summary>
        public static void DecrementRefCounter(object obj)
        {
            DisposableBase disposable = obj as DisposableBase;
            if (disposable != null)
                disposable.DecrementRefCounter();
        }

        public static void DecrementRefCounterList(System.Collections.IEnumerator eN)
        {
            if (eN == null)
                return;

            while (eN.MoveNext())
                DecrementRefCounter(eN.Current);
        }

        public static void DecrementRefCounterList(System.Collections.IEnumerable eN)
        {
            if (eN == null)
                return;
            DecrementRefCounterList(eN.GetEnumerator());
        }

        /// <summary>
        /// The creator owns the first reference, so a single DecrementRefCounter disposes a fresh
        /// instance.
        /// </summary>
        public DisposableBase()
        {
            m_RefCounter = 1;
            m_DisposeEvent = new EventWrapper<DisposableBase, System.EventArgs>();
        }

        EventWrapper<DisposableBase, System.EventArgs> m_DisposeEvent;

        public event VoidFunctor<DisposableBase, System.EventArgs> DisposeEvent
        {
            add
            {
                m_DisposeEvent.Event += value;
            }
            remove
            {
                m_DisposeEvent.Event -= value;
            }

        }

        /// <summary>
        /// Created on the first registration and set back to null by DoDisposeOnDispose; always
        /// accessed under lock(this).
        /// </summary>
        Set<IDisposable> m_DisposeOnDisposeSet;
        /// <summary>
        /// Only IDisposable values are kept; anything else, or null, is ignored.
        /// </summary>
        public void RegisterDisposeOnDispose(object obj)
        {
            IDisposable disposable = obj as IDisposable;
            if (disposable != null)
            {
                lock (this)
                {
                    if (m_DisposeOnDisposeSet == null)
                        m_DisposeOnDisposeSet = new Set<IDisposable>();
                    m_DisposeOnDisposeSet.Add(disposable);
                }
            }
        }

        public void UnregisterDisposeOnDispose(object obj)
        {
            IDisposable disposable = obj as IDisposable;
            if (disposable != null)
            {
                lock (this)
                {
                    if (m_DisposeOnDisposeSet != null)
                        m_DisposeOnDisposeSet.Remove(disposable);
                }
            }
        }

        /// <summary>
        /// Takes one extra reference on obj now and subscribes its handler, so disposing this
        /// object later releases that reference. UnregisterDecrementRefCounterOnDispose undoes both
        /// steps and must be paired with this call.
        /// </summary>
        public void RegisterDecrementRefCounterOnDispose(DisposableBase obj)
        {
            if (obj == null)
                return;
            obj.IncrementRefCounter();
            m_DisposeEvent.Event += obj.DecrementRefCounterEventHandler;
        }

        public void UnregisterDecrementRefCounterOnDispose(DisposableBase obj)
        {
            if (obj == null)
                return;
            m_DisposeEvent.Event -= obj.DecrementRefCounterEventHandler;
            obj.DecrementRefCounter();
        }
        /// <summary>
        /// Detaches the set under the lock before disposing its members, so a repeated call finds
        /// null and disposes nothing twice. The members and then the set itself are disposed while
        /// the lock is still held.
        /// </summary>
        private void DoDisposeOnDispose()
        {
            lock (this)
            {
                Set<IDisposable> s = m_DisposeOnDisposeSet;
                m_DisposeOnDisposeSet = null;
                if (s != null)
                {
                    foreach (IDisposable iD in s)
                        iD.Dispose();
                    s.Dispose();
                }
            }
        }
        public virtual void Dispose()
        {
            DoDisposeOnDispose();
            // Subscribers run after the dependents are already disposed, and they receive null
            // event args; this includes handlers added by RegisterDecrementRefCounterOnDispose.
            m_DisposeEvent.RaiseEvent(this, null);
            m_DisposeEvent.Dispose();
        }

        int m_RefCounter;
        public int IncrementRefCounter()
        {
            lock (this)
            {
                return m_RefCounter = m_RefCounter + 1;
            }
        }

        /// <summary>
        /// Returns the count after decrementing. Only the step that lands exactly on 0 calls
        /// Dispose, and it does so outside the lock. A further decrement to -1 does not dispose
        /// again.
        /// </summary>
        public int DecrementRefCounter()
        {
            bool b;
            lock (this)
            {
                this.m_RefCounter--;
                b = this.m_RefCounter == 0;
            }
            if (b)
                this.Dispose();
            return this.m_RefCounter;
        }
        /// <summary>
        /// Lowers the count without ever disposing, even at 0, leaving cleanup to the caller.
        /// </summary>
        public int DecrementRefCounterNoFree()
        {
            lock (this)
            {
                this.m_RefCounter--;
            }
            return this.m_RefCounter;
        }
        public static TimeSpan InitialLeaseTime
        {
            get
            {
                return TimeSpan.Zero;
            }

        }
        /// <summary>
        /// A zero initial lease time makes .NET Remoting keep the lease alive indefinitely. That
        /// time can only be set while the lease is still in the Initial state.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // This is necessary, because remote events
            // call an object indefinitly... ( i hope...)
            ILease lease = (ILease)base.InitializeLifetimeService();
            if (lease.CurrentState == LeaseState.Initial)
            {

                lease.InitialLeaseTime = DisposableBase.InitialLeaseTime;
            }
            return lease;
        }

        private void DecrementRefCounterEventHandler(DisposableBase sender, System.EventArgs e)
        {
            this.DecrementRefCounter();
        }
    }
}
