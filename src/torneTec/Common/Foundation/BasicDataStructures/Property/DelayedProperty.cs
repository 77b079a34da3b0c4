using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.FundamentalTypes;
using System;
using System.Threading;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
    /// <summary>
    /// Decorator for other properties. All member functions are delayed by a specified amount.
    /// </summary>
    /// <typeparam name="T">Source type.</typeparam>
    /// <typeparam name="R">Result type.</typeparam>
    public class DelayedProperty<T, R> : DecoratorProperty<T, R>
    {
        /// <summary>
        /// All delayed calls throughout all DelayProperty's in this app domain.
        /// </summary>
        public static long NumCallDelaysAll
        {
            get
            {
                return m_NumCallDelaysAll;
            }
        }

        /// <summary>
        /// Resets the call delay counter for all DelayedProperty's in this app domain
        /// </summary>
        public static void ResetNumCallDelaysAll()
        {
            m_NumCallDelaysAll = 0L;     
        }

        /// <summary>
        /// All delayd calls for this DelayedProperty.
        /// </summary>
        public long NumCallDelays
        {
            get
            {
                return m_NumCallDelays;
            }
        }
        /// <summary>
        /// Resets the call delay counter for before. 
        /// </summary>
        public void ResetNumCallDelays()
        {
            m_NumCallDelays = 0L;
        }
        /// <summary>
        /// Determines if apply/get-/setter-functions should also be delayed.
        /// </summary>
        public bool DelayFunctions
        {
            get
            {
                return m_DelayFunctions;
            }
            set
            {
                m_DelayFunctions = value;
            }
        }


        /// <summary>
        /// Delay for a call.
        /// </summary>
        public System.TimeSpan CallDelay
        {
            get
            {
                return m_CallDelay;
            }
            set
            {
                m_CallDelay = value;
            }
        }
        /// <summary>
        /// Functor, that delivers a timespan depending on the data which is dealt with in getter and/or setter-functions.
        /// </summary>
        public Functor<object, TimeSpan> DataDelayFunctor
        {
            get
            {
                return m_DataDelayFunctor;
            }
            set
            {
                m_DataDelayFunctor = value;
            }
        }

        // this gets called for call-delay. It adds to the statistics and simulates the delay 
        private void WaitCallDelay()
        {
            // These counters are incremented without any locking.
            m_NumCallDelaysAll++;
            m_NumCallDelays++;
            TimeSpan p = m_CallDelay;
            Thread.Sleep(p);
        }

        // this gets called for data-functor-delay. It simulates a dynamic data delay.
        private void WaitDataDelay(object obj)
        {
            // The data counters are kept but are not exposed by any member.
            m_NumDataDelaysAll++;
            m_NumDataDelays++;
            // The field is copied to a local once, so a change made by another thread cannot leave
            // this a null call after the check.
            Functor<object, TimeSpan> c = m_DataDelayFunctor;
            if (c != null)
            {
                TimeSpan c0 = c(obj);
                Thread.Sleep(c0);
            }
        }

        /// <summary>
        /// Wraps a returned function so that its calls are delayed as well. The current delay
        /// settings are copied when the property is read, so changing them later does not affect
        /// functions already handed out. A null function is returned unchanged.
        /// </summary>
        private IFunction<T1, T2> PrepareFunction<T1, T2>(IFunction<T1, T2> f)
        {
            if (!DelayFunctions || f == null)
            {
                return f;
            }
            return new DelayedFunction<T1, T2>(f) { CallDelay = this.CallDelay, DataDelayFunctor = this.DataDelayFunctor };
        }

        /// <summary>
        /// Statistic on all DelayedProperty's in this app domain.
        /// </summary>
        private static long m_NumCallDelaysAll;
        /// <summary>
        /// Statistic on this DelayedProperty.
        /// </summary>
        private long m_NumCallDelays;
        /// <summary>
        /// Statistic on all DelayedProperty's in this app domain.
        /// </summary>
        private static long m_NumDataDelaysAll;
        /// <summary>
        /// Statistic on this DelayedProperty.
        /// </summary>
        private long m_NumDataDelays;

        /// <summary>
        /// Determines if apply/get-/setter functions should be delayed as well.
        /// </summary>
        private bool m_DelayFunctions;
        /// <summary>
        /// Call delay.
        /// </summary>
        private System.TimeSpan m_CallDelay;
        /// <summary>
        /// Functor, that delivers a timespan depending on the data which is dealt with in getter and/or setter-functions.
        /// </summary>
        private Functor<object, System.TimeSpan> m_DataDelayFunctor;


        /// <summary>
        /// Initializes this delayed property.
        /// </summary>
        /// <param name="prop">Decorated property.</param>
        public DelayedProperty(IProperty<T, R> prop)
            : base(prop)
        {
            // Connecting and disconnecting Changed handlers also waits for the call delay.
            this.DelayFunctions = true;
            this.ChangedWrapper.ConnectFunctor = (param0) => { this.WaitCallDelay(); };
            this.ChangedWrapper.UnConnectFunctor = (param0) => { this.WaitCallDelay(); };
        }
    
        /// <summary>
        /// Additional info delayed by call-delay.
        /// </summary>
        /// <param name="name">Name of information.</param>
        /// <returns>Information</returns>
        public override object AdditionalInformation(string name)
        {
            // Every override below waits for the call delay first and then forwards to the
            // decorated property.
            WaitCallDelay();
            return base.AdditionalInformation(name);
        }
        
        /// <summary>
        /// Sets additional info delayed by call-delay.
        /// </summary>
        /// <param name="name">Name of information.</param>
        /// <param name="v">Value.</param>
        /// <returns>True, if successful, false otherwise.</returns>
        public override bool SetAdditionalInformation(string name, object v)
        {
            WaitCallDelay();
            return base.SetAdditionalInformation(name, v);
        }

        /// <summary>
        /// Delayed by call-delay.
        /// </summary>
        public override IFunction<T, IType> ValueTypeFunction
        {
            get
            {
                WaitCallDelay();
                var ret = base.ValueTypeFunction;
                return PrepareFunction<T, IType>(ret);
            }
        }
        /// <summary>
        /// Delayed by call-delay.
        /// </summary>
        public override IFunction<T, R> GetterFunction
        {
            get
            {
                WaitCallDelay();
                return PrepareFunction<T, R>(base.GetterFunction);
            }
        }
        /// <summary>
        /// Delayed by call-delay.
        /// </summary>
        public override IFunction<Pair<T, R>, bool> SetterFunction
        {
            get
            {
                WaitCallDelay();
                return PrepareFunction<Pair<T, R>, bool>(base.SetterFunction);
            }
        }
        /// <summary>
        /// Delayed by call-delay.
        /// </summary>
        public override IFunction<T, Bool3> SettableFunction
        {
            get
            {
                WaitCallDelay();
                return PrepareFunction<T, Bool3>(base.SettableFunction);
            }
        }
        /// <summary>
        /// Delayed by call-delay.
        /// </summary>
        public override IFunction<T, string> StringGetterFunction
        {
            get
            {
                WaitCallDelay();
                return PrepareFunction<T, string>(base.StringGetterFunction);
            }
        }
        /// <summary>
        /// Delayed by call-delay.
        /// </summary>
        public override IFunction<Pair<T, string>, bool> StringSetterFunction
        {
            get
            {
                WaitCallDelay();
                return PrepareFunction<Pair<T, string>, bool>(base.StringSetterFunction);
            }
        }
        /// <summary>
        /// Delayed by call-delay.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="eA">Event args.</param>
        public override void RaiseEvent(object sender, PropertyChangedEventArgs<T, R> eA)
        {
            WaitCallDelay();
            base.RaiseEvent(sender, eA);
        }
        /// <summary>
        /// Delayed by call-delay.
        /// </summary>
        /// <param name="undoRequested">Wether undo should be supported or not.</param>
        public override void BeginTransaction(bool undoRequested)
        {
            WaitCallDelay();
            base.BeginTransaction(undoRequested);
        }
        /// <summary>
        /// Delayed by call-delay.
        /// </summary>
        /// <returns>Undo facility.</returns>
        public override IUndo EndTransaction()
        {
            WaitCallDelay();
            return base.EndTransaction();
        }
        /// <summary>
        /// Also disposes decorated object.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
