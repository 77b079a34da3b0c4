using System;

using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;


namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
    /// <summary>
    /// <para>
    /// Base class for objects that want to be concerned as
    /// properties in the framework. It implements the
    /// IProperty, IAdditionalInformation and ITransaction
    /// interfaces.
    /// </para>
    /// <para>
    /// Derive from this class for read/writeable or readonly
    /// properties.
    /// Override the AdditionalInformation(name) method to
    /// provide additional information for your property.
    /// Override the ValueTypeFunction, SettableFunction, and
    /// StatusGetterFunction functions (as needed), this is
    /// useful for partially defined properties.
    /// Override the RaiseEvent methods to send a custom
    /// PropertyChangedEventArgs as a notification.
    /// </para>
    /// </summary>
    /// <typeparam name="T"> The type of item used for property, frequently object</typeparam>
    /// <typeparam name="R">The type of item value of the property, frequently object</typeparam>
    public abstract class PropertyBase<T, R> : DisposableBase, IProperty<T, R>, ITransaction, IAdditionalInformation
    {
        #region additional Information
        /// <summary>
        /// Returns additional Information for your defined information name
        /// </summary>
        /// <param name="name">The name of the additional information</param>
        /// <returns>Whatever you want it to return</returns>
        public virtual object AdditionalInformation(string name)
        {
            return null;
        }

        public virtual bool SetAdditionalInformation(string name, object v)
        {
            return false;
        }
        #endregion
        #region Function Elements

        /// <summary>
        /// <para>
        /// This value is returned by SettableFunction, if no SetterFunction is defined
        /// </para>
        /// </summary>
        private static IFunction<T, Bool3> s_ConstantFalseFunction =
                new SimpleFunction<T, Bool3>(
                                            delegate(T itemWithProperty)
                                            {
                                                // Returned when no SetterFunction exists, so such a
                                                // property reports "not settable".
                                                return new Bool3(false);
                                            }
                                            );
        /// <summary>
        /// A function that always returns true
        /// </summary>
        private static IFunction<T, Bool3> s_ConstantTrueFunction =
                new SimpleFunction<T, Bool3>(
                                            delegate(T itemWithProperty)
                                            {
                                                return new Bool3(true);
                                            }
                                            );
        /// <summary>
        /// This value is returned by SettableFunction, if SetterFunction is defined
        /// </summary>
        private static IFunction<T, Bool3> s_ConstantUnknownFunction =
                new SimpleFunction<T, Bool3>(
                                            delegate(T itemWithProperty)
                                            {
                                                return new Bool3(Bool3.BoolValues.unknown);
                                            }
                                            );
        /// <summary>
        /// This function should return the typefunction for the function,
        /// Override normally returns null, must be implemented for derived
        /// classes.
        /// </summary>
        public virtual IFunction<T, IType> ValueTypeFunction
        {
            get
            {
                return null;
            }
            set
            {
                // Setters of these function properties always throw here; only overrides can make
                // them assignable.
                throw new System.NotImplementedException();
            }
        }
        /// <summary>
        /// This function should return the property value for a certain object.
        /// Override normally returns null, must be implemented for derived
        /// classes.
        /// </summary>
        public virtual IFunction<T, R> GetterFunction
        {
            get
            {
                return null;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }
        /// <summary>
        /// <para>This function returns information that indicates if the function 
        ///  is settable. If it is Bool3.BoolValues.unknown, this may be because
        ///  the property allows database transactions OR because it cannot disclose the
        ///  true value at once.</para>
        /// </summary>
        public virtual IFunction<T, Bool3> SettableFunction
        {
            get
            {
                // Only reports settable-unknown versus not settable; overriders can return a
                // definite true.
                if (SetterFunction == null)
                    return s_ConstantFalseFunction;
                else
                    return s_ConstantUnknownFunction;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }
        /// <summary>
        /// This function should be implemented to set the property instead of
        /// overloading the int SetPropertyValue option.
        /// </summary>
        public virtual IFunction<Pair<T, R>, bool> SetterFunction
        {
            get
            {
                return null;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }
        /// <summary>
        /// This function should return the property value, but the value type
        /// is represented by the string.
        /// </summary>
        public virtual IFunction<T, string> StringGetterFunction
        {
            get
            {
                return null;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }
        /// <summary>
        /// This function should be implemented to set the property using a string instead of
        /// overloading the int SetPropertyValue option.
        /// </summary>
        public virtual IFunction<Pair<T, string>, bool> StringSetterFunction
        {
            get
            {
                return null;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }
        #endregion

        #region Changed event handling

        /// <summary>
        /// Use this Wrapper for the defined events of your property
        /// </summary>
        public EventWrapper<object, PropertyChangedEventArgs<T, R>> ChangedWrapper;

        public virtual event VoidFunctor<object, PropertyChangedEventArgs<T, R>> Changed
        {
            add
            {
                // ChangedWrapper is never created in this class, so a subclass must assign it
                // before anyone subscribes or raises; otherwise these calls throw
                // NullReferenceException.
                this.ChangedWrapper.Event += value;
            }
            remove
            {
                this.ChangedWrapper.Event -= value;
            }
        }
        /// <summary>
        /// Raise the event with this defined event wrapper in the base class
        /// </summary>
        /// <param name="eA"> The even arguments of the PropertyChangedEventArgs type</param>
        public virtual void RaiseEvent(PropertyChangedEventArgs<T, R> eA)
        {
            this.ChangedWrapper.RaiseEvent(this, eA);
        }
        /// <summary>
        /// Raises the wrapped event for events, comprising a sender and a property changed event arg
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="eA"> The property changed event argument</param>
        public virtual void RaiseEvent(object sender, PropertyChangedEventArgs<T, R> eA)
        {
            // The sender argument is dropped; handlers always receive this property as the sender.
            this.RaiseEvent(eA);
        }
        #endregion
        #region Transaction

        public virtual void BeginTransaction(bool undoRequested)
        {
        }
        public virtual IUndo EndTransaction()
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Used as the wait limit for the timeout-free overloads: one day, not a true infinite
        /// wait.
        /// </summary>
        public static readonly TimeSpan Infinity = new TimeSpan(1, 0, 0, 0);
    
        public virtual ITransactionInstance BeginReadTransaction()
        {
            ITransactionInstance iT;
            // The base overload always succeeds with a null instance, so this exception can only
            // come from overrides.
            if (!BeginReadTransaction(Infinity, out iT))
                throw new System.Exception ("ReadTransaction could not begin");

            return iT;
        }
       
        /// <summary>
        /// Default makes reads lock-free: it always succeeds and hands back a null instance, which
        /// EndReadTransaction must accept.
        /// </summary>
        public virtual bool BeginReadTransaction(TimeSpan tS, out ITransactionInstance tI)
        {
            tI = null;
            return true;
        }
        
        public virtual void EndReadTransaction(ITransactionInstance tI)
        {
        }
        
        public virtual ITransactionInstance BeginWriteTransaction()
        {
            ITransactionInstance iT;
            if (!BeginWriteTransaction(Infinity, out iT))
                throw new System.Exception ("WriteTransaction could not begin");
            return iT;
        }

        /// <summary>
        /// Same default as the read variant; write transactions never block unless this is
        /// overridden.
        /// </summary>
        public virtual bool BeginWriteTransaction(TimeSpan tS, out ITransactionInstance tI)
        {
            tI = null;
            return true;
        }
        
        public virtual void EndWriteTransaction(ITransactionInstance tI)
        {
        }
    }
}
