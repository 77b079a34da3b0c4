using System;
using System.Collections.Generic;

using System.Linq.Expressions;

using torneTec.Common.Foundation.BasicDataStructures.Root;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

using torneTec.Common.Foundation.BasicDataStructures.ITypeImpl;

using torneTec.Common.Foundation.BasicDataStructures.Components;

using torneTec.Common.Foundation.FundamentalTypes;

using torneTec.Common.Foundation.BasicDataStructures.Collections.Creation;


using torneTec.Common.Foundation.BasicDataStructures.Misc;









namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    /// <summary>
    /// Utility class that can be used to write own Events with a complex build(additional) event args.
    /// 
    /// You can write
    /// 
    /// public event VoidFunctor<Object, MyComplexEventArgs> evt
    /// {
    ///     add
    ///     {
    ///         evtWrapper.Event += value;
    ///     }
    ///     remove
    ///     {
    ///         evtWrapper.Event -= value;
    ///     }
    /// }
    ///
    /// public void Method()
    /// {
    ///     RaiseEvent(this, new MyComplexEventArgs());
    /// }
    /// </summary>
    public class EventWrapper<SENDER, EVENTARGS>
        where EVENTARGS : EventArgs
    {
        [NonSerialized]
        private Delegate evt;

        /// <summary>
        /// If you use the SignalEvent event you HAVE to ensure that the event WILL NOT be added PruneMultipleAdding true.
        /// </summary>
        [NonSerialized]
        private Delegate signalledEvent;

        public EventWrapper()
        {
        }

        /// <summary>
        /// Adds or removes an eventhandler.
        /// </summary>
        public event VoidFunctor<SENDER, EVENTARGS> Event
        {
            add
            {
                this.AddEventHandler(value, false);
            }
            remove
            {
                this.RemoveEventHandler(value);
            }
        }


        /// <summary>
        /// With pruneMultipleAdding, a handler that is already subscribed is not added again.
        /// Without it, duplicates fire once per subscription.
        /// </summary>
        public void AddEventHandler(VoidFunctor<SENDER, EVENTARGS> value, bool pruneMultipleAdding)
        {
            if (pruneMultipleAdding)
            {
                if (this.evt != null)
                {
                    List<Delegate> dgts = new List<Delegate>(this.evt.GetInvocationList());
                    foreach (Delegate dgt in dgts)
                    {
                        if (value.Equals(dgt))
                        {
                            return;
                        }
                    }
                }
            }
            this.evt = Delegate.Combine(this.evt, value);
        }

        /// <summary>
        /// Removes an eventhandler.
        /// </summary>
        public void RemoveEventHandler(VoidFunctor<SENDER, EVENTARGS> value)
        {
            // Removes only from evt. Signal handlers are removed through SignalEvent.
            this.evt = Delegate.Remove(this.evt, value);
        }


        public event VoidFunctor<SENDER, EVENTARGS> SignalEvent
        {
            add
            {
                this.AddSignalEventHandler(value);
            }
            remove
            {
                this.signalledEvent = Delegate.Remove(this.signalledEvent, value);
            }
        }

        public void AddSignalEventHandler(VoidFunctor<SENDER, EVENTARGS> value)
        {
            this.signalledEvent = Delegate.Combine(this.signalledEvent, value);
        }


        /// <summary>
        /// Raises the event.
        /// </summary>
        public void RaiseEvent(SENDER sender, EVENTARGS e)
        {
            // Signal handlers run only when at least one normal handler exists. Otherwise nothing
            // is raised.
            VoidFunctor<SENDER, EVENTARGS> handler = this.evt as VoidFunctor<SENDER, EVENTARGS>;
            VoidFunctor<SENDER, EVENTARGS> handlerSig = this.signalledEvent as VoidFunctor<SENDER, EVENTARGS>;
            if (handler != null)
            {
                //And invoke it...
                if (!HandleExceptions)
                {
                    // Signal handlers always run first. Their exceptions are swallowed even when
                    // HandleExceptions is false, but only the first failure stops the remaining
                    // signal handlers.
                    try
                    {
                        if (handlerSig != null)
                        {
                            handlerSig(sender, e);
                        }
                    }
                    catch
                    {
                    }
                    //event handler
                    handler(sender, e);
                }
                else
                {
                    if (handlerSig != null)
                    {
                        // Each handler is invoked separately, so one failure does not stop the
                        // others.
                        foreach (VoidFunctor<SENDER, EVENTARGS> currentHandler in handlerSig.GetInvocationList())
                        {
                            //And invoke it...
                            try
                            {
                                currentHandler(sender, e);
                            }
                                // ReSharper disable EmptyGeneralCatchClause
                            catch
                                // ReSharper restore EmptyGeneralCatchClause
                            {
                            }
                        }
                    }
                    foreach (VoidFunctor<SENDER, EVENTARGS> currentHandler in handler.GetInvocationList())
                    {
                        //And invoke it...
                        try
                        {
                            currentHandler(sender, e);
                        }
                            // ReSharper disable EmptyGeneralCatchClause
                        catch
                            // ReSharper restore EmptyGeneralCatchClause
                        {
                        }
                    }
                }
            }
        }



        /// <summary>
        /// True by default. If true event handler exceptions will be catched and ignored.
        /// </summary>
        public bool HandleExceptions { get { return this.handleExceptions; } set { this.handleExceptions = value; } }

        bool handleExceptions = true;
    }



}
