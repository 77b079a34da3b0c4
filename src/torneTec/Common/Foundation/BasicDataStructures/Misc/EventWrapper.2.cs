/*
 * Holds the handlers of one event together with functors that hook the wrapper up to a source and
 * unhook it. The connect functor runs when handlers exist while unconnected. The unconnect functor
 * runs on Disconnect, or when the last handler leaves unless IsUnConnectNowFunctor declines.
 * Subscribing, unsubscribing, Disconnect and SetConnectFunctors lock a per-instance object created
 * lazily, while RaiseEvent takes no lock. Because this is a struct, the functors receive a boxed
 * copy of the wrapper, not the field that holds it.
 */
using System;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc 
{
    public struct EventWrapper< Sender, Arg >
    {
        static private object s_GlobalLockObject = new object();

        private object m_LockObject;

        /// <summary>
        /// The static lock is taken only while the field is still null, and the second check stops
        /// two threads from each installing a different object.
        /// </summary>
        private object EnsureLockObject() 
        {
            if (m_LockObject == null) 
            {
                lock (s_GlobalLockObject) 
                {
                    if (m_LockObject == null) 
                    {
                        m_LockObject = new object();
                    }
                }
            }
            return m_LockObject;
        }

        private VoidFunctor< object > m_ConnectFunctor;
        public VoidFunctor< object > ConnectFunctor 
        { 
            get
            {
                return m_ConnectFunctor;
            }
            // Calls EnsureConnected without clearing the flag, so if handlers already exist and
            // the wrapper counts as connected, the new functor is not called; SetConnectFunctors
            // disconnects first and then does call it.
            set
            {
                m_ConnectFunctor = value;
                EnsureConnected();
            }
        }
        
        /// <summary>
        /// Disconnect runs before the functors are cleared, so the current unconnect functor still
        /// fires for a connected wrapper. The nested lock in Disconnect takes the same object,
        /// which its owner can re-enter.
        /// </summary>
        public void ClearConnectionFunctors() 
        {
            EnsureLockObject();
            if (m_LockObject != null) 
            {
                lock (m_LockObject) 
                {
                    Disconnect();
                    m_ConnectFunctor = null;
                    m_UnConnectFunctor = null;
                    IsUnConnectNowFunctor = null;
                }
            }
        }

        public void Disconnect()
        {
            lock (EnsureLockObject()) 
            {
                // The flag is cleared before UnConnectFunctor runs, and the handlers are kept, so
                // the next subscription calls ConnectFunctor again.
                if (m_IsConnected) 
                {
                    m_IsConnected = false;
                    if (UnConnectFunctor != null) 
                    {
                        UnConnectFunctor(this);
                    }
                }
            }
        }

        /// <summary>
        /// ClearConnectionFunctors also clears IsUnConnectNowFunctor, and it is not set again here,
        /// so it stays null until assigned.
        /// </summary>
        public void SetConnectFunctors( VoidFunctor< object > connectFunctor, VoidFunctor< object > unconnectFunctor ) 
        {
            EnsureLockObject();
            lock (m_LockObject)
            {
                ClearConnectionFunctors();
                m_ConnectFunctor = connectFunctor;
                m_UnConnectFunctor = unconnectFunctor;
                EnsureConnected(); // It is possible that this object was delivered with a OnEvent subscription. To ensure the ConnectFunctor is called in this case we have to call it here.
            }
        }

        private VoidFunctor<object> m_UnConnectFunctor;
        public VoidFunctor< object > UnConnectFunctor 
        { 
            get
            {
                return m_UnConnectFunctor;
            }
            set
            {
                m_UnConnectFunctor = value;
            }
        }

        private Functor<object,bool> m_IsUnConnectNowFunctor;
        public Functor<object, bool> IsUnConnectNowFunctor 
        { 
            get
            {
                return m_IsUnConnectNowFunctor;
            }
            set
            {
                m_IsUnConnectNowFunctor = value;
            }
        }

        private bool m_IsConnected;

        private VoidFunctor<Sender, Arg> m_Event;
         public event VoidFunctor< Sender, Arg > Event 
        {
            add
            {
                EnsureLockObject();
                lock (m_LockObject) 
                {
                    m_Event += value;
                    EnsureConnected();
                    m_Event.GetInvocationList();
                }
            }
            remove 
            {
                EnsureLockObject();
                lock (m_LockObject) 
                {
                    if (m_Event != null) 
                    {
                        if (m_Event != null) m_Event.GetInvocationList();
                        m_Event -= value;
                        if (m_Event != null) m_Event.GetInvocationList();
                        // Only a removal that empties the list while connected unhooks. If
                        // IsUnConnectNowFunctor returns false, the wrapper stays connected with no
                        // handlers, and RaiseEvent checks again later.
                        if (m_Event == null && m_IsConnected) 
                        {
                            if (IsUnConnectNowFunctor == null || IsUnConnectNowFunctor(this)) 
                            {
                                m_IsConnected = false;
                                if (UnConnectFunctor != null) 
                                {
                                    UnConnectFunctor(this);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void RaiseEvent( Sender s, Arg a ) 
        {
            Delegate[] invocationList;
            VoidFunctor<Sender, Arg> eventSetter = m_Event; // needed to assure, that the event list will not be change within this call (i.e., someone is a subscriber of event but not delivers in the event list)
            if (eventSetter != null) 
            {
                invocationList = eventSetter.GetInvocationList(); // ensure exception handling for each client
                // A handler that throws does not stop the ones after it; its exception is dropped.
                foreach (Delegate d in invocationList) 
                {
                    try 
                    {
                        VoidFunctor<Sender, Arg> functor = d as VoidFunctor<Sender, Arg>;
                        functor(s, a);
                    } 
                    catch (Exception) 
                    {
                    }
                }
            }  
            else
            {
                // With no handlers left, the connected flag is cleared here and UnConnectFunctor
                // is called on this path.
                if (m_IsConnected && IsUnConnectNowFunctor != null && UnConnectFunctor != null)
                {
                    // Retries an unhook declined during removal. This path needs both functors
                    // set, whereas the remove accessor treats a missing IsUnConnectNowFunctor as
                    // consent.
                    if (IsUnConnectNowFunctor(this))
                    {
                        m_IsConnected = false;
                        UnConnectFunctor(this);
                    }
                }
            }
        }

        public bool HasEventHandlers 
        { 
            get 
            {
                return ! (m_Event == null);
            }
        }

        /// <summary>
        /// The flag is set whenever handlers exist, even with no ConnectFunctor, so connecting
        /// happens at most once until Disconnect or the last removal clears it.
        /// </summary>
        private void EnsureConnected() 
        {
            if (HasEventHandlers) 
            {
                if (! m_IsConnected) 
                {
                    if (ConnectFunctor != null)
                    {
                        ConnectFunctor(this);
                    }
                }
                m_IsConnected = true;
            }
        }

        /// <summary>
        /// Unhooks through ClearConnectionFunctors before dropping the handlers, so a connected
        /// wrapper gets its unconnect call.
        /// </summary>
        public void Dispose() 
        {
            ClearConnectionFunctors();
            m_Event = null;
        }
    }
}
