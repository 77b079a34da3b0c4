/*
 * Builds a property whose behaviour is made of replaceable function objects: getter, setter,
 * settable test, value type, string getter and string setter, plus functors for reading and
 * writing named additional information. Most assignments go through
 * DisposableBase.ReplaceAndReferenceCount. Transaction calls are passed to an optional
 * ITransaction; without one, Begin/EndTransaction do nothing and the read/write variants fall back
 * to PropertyBase. CreateWithDictionary backs the additional information with a dictionary. Its
 * copying form also takes over another property's functions and re-raises that property's Changed
 * events.
 */
using System;

namespace torneTec.Common.Foundation.BasicDataStructures.Property {
    public class SimpleProperty<T, R> : torneTec.Common.Foundation.BasicDataStructures.Property.PropertyBase<T, R> {
       
        private BasicDataStructureInterfaces.ITransaction m_TransactionImplementation;
        public static SimpleProperty<T,R> CreateWithDictionary()
        {
            var r = new SimpleProperty<T, R>();
            r.SetAdditionalInformationFunctorsWithDictionary(null);
            return r;
        }
        /// <summary>
        /// Passes prop.AdditionalInformation to the dictionary as its default function and assigns
        /// prop's own function instances, so both properties share the same getter, setter and
        /// other functions.
        /// </summary>
        public static SimpleProperty<T,R> CreateWithDictionary(BasicDataStructureInterfaces.IProperty<T,R> prop)
        {
            var r = new SimpleProperty<T, R>();
            r.SetAdditionalInformationFunctorsWithDictionary(prop.AdditionalInformation);
            r.SetFunctionsFromProperty(prop);
            return r;
        }
            
        public virtual BasicDataStructureInterfaces.ITransaction TransactionImplementation
        {
            get { return this.m_TransactionImplementation; }
            // Replaces the previous implementation through ReplaceAndReferenceCount rather than
            // assigning it directly, as the other reference-counted members here do.
            set { Misc.DisposableBase.ReplaceAndReferenceCount(ref this.m_TransactionImplementation, value); }
        }

        BasicDataStructureInterfaces.Functor<string, object> m_AdditionalInformationFunctor;

        public virtual torneTec.Common.Foundation.BasicDataStructureInterfaces.Functor<string, object> AdditionalInformationFunctor
        {
          get { return this.m_AdditionalInformationFunctor; }
          set { Misc.DisposableBase.ReplaceAndReferenceCount(ref this.m_AdditionalInformationFunctor, value); }
        }

        torneTec.Common.Foundation.BasicDataStructureInterfaces.Functor<string, object, bool> m_SetAdditionalInformationFunctor;

        public virtual torneTec.Common.Foundation.BasicDataStructureInterfaces.Functor<string, object, bool> SetAdditionalInformationFunctor
        {
          get { return this.m_SetAdditionalInformationFunctor; }
          set { Misc.DisposableBase.ReplaceAndReferenceCount(ref this.m_SetAdditionalInformationFunctor, value); }
        }

        /// <summary>
        /// Creates a new dictionary on each call and binds both the read and write functors to that
        /// one instance, so values stored through SetAdditionalInformation are the ones
        /// AdditionalInformation reads; earlier functors are replaced.
        /// </summary>
        public virtual void SetAdditionalInformationFunctorsWithDictionary(BasicDataStructureInterfaces.Functor<string, object> defaultAdditionalInformationFunctor)
        {
            BasicDataStructures.Containers.ExtendedDictionary<string, object> dictionary = new Containers.ExtendedDictionary<string, object>();
            dictionary.SetDefaultFunction(defaultAdditionalInformationFunctor);
            this.AdditionalInformationFunctor = dictionary.Apply;
            this.SetAdditionalInformationFunctor = dictionary.Set;
        }



        public SimpleProperty()
        {
        }

        public override void BeginTransaction(bool undoRequested)
        {
            // Without an implementation, beginning a transaction does nothing, and EndTransaction
            // then returns null, so there is no undo object.
            if (this.m_TransactionImplementation == null)
            {
                return;
            }
            this.m_TransactionImplementation.BeginTransaction(undoRequested);
        }

        public override BasicDataStructureInterfaces.IUndo EndTransaction()
        {
            if (this.m_TransactionImplementation == null)
            {
                return null;
            }
            return this.m_TransactionImplementation.EndTransaction();
        }

        public override BasicDataStructureInterfaces.ITransactionInstance BeginReadTransaction()
        {
           // The field is copied to a local so that the null check and the call use the same
           // instance even if TransactionImplementation is replaced in between; the other
           // read/write methods below do the same.
           BasicDataStructureInterfaces.ITransaction t=  this.m_TransactionImplementation;
           if (t == null)
           {
               return base.BeginReadTransaction();
           }
           return t.BeginReadTransaction();
        }

        /// <summary>
        /// Timed variant: the boolean result and tI come from the delegate or from the base
        /// implementation, whichever is used.
        /// </summary>
        public override bool BeginReadTransaction(TimeSpan tS, out BasicDataStructureInterfaces.ITransactionInstance tI)
        {
            BasicDataStructureInterfaces.ITransaction t=  this.m_TransactionImplementation;
           if (t == null)
           {
               return base.BeginReadTransaction(tS,out tI);
           }
           return t.BeginReadTransaction(tS,out tI);
        }

        public override BasicDataStructureInterfaces.ITransactionInstance BeginWriteTransaction()
        {
            BasicDataStructureInterfaces.ITransaction t=  this.m_TransactionImplementation;
           if (t == null)
           {
               return base.BeginWriteTransaction();
           }
           return t.BeginWriteTransaction();
        }

        public override bool BeginWriteTransaction(TimeSpan tS, out BasicDataStructureInterfaces.ITransactionInstance tI)
        {
            BasicDataStructureInterfaces.ITransaction t=  this.m_TransactionImplementation;
           if (t == null)
           {
               return base.BeginWriteTransaction(tS,out tI);
           }
           return t.BeginWriteTransaction(tS,out tI);
        }

        public override void EndReadTransaction(BasicDataStructureInterfaces.ITransactionInstance tI)
        {
            BasicDataStructureInterfaces.ITransaction t=  this.m_TransactionImplementation;
           if (t == null)
           {
               base.EndReadTransaction(tI);
               return;
           }
           t.EndReadTransaction(tI);
        }

        public override void EndWriteTransaction(BasicDataStructureInterfaces.ITransactionInstance tI)
        {
         BasicDataStructureInterfaces.ITransaction t=  this.m_TransactionImplementation;
           if (t == null)
           {
               base.EndWriteTransaction(tI);
               return;
           }
           t.EndWriteTransaction(tI);
        }


        /// <summary>
        /// With no functor set, every name reads as null.
        /// </summary>
        public override object AdditionalInformation(string name)
        {
           if (this.m_AdditionalInformationFunctor == null)
            {
                return null;
            }
            return this.m_AdditionalInformationFunctor(name);
        }

        /// <summary>
        /// Returns false when no write functor is set; otherwise the functor's own result is passed
        /// on.
        /// </summary>
        public override bool SetAdditionalInformation(string name, object v)
        {
           
          if (this.SetAdditionalInformationFunctor == null)
            {
                return false;
            }
            return this.SetAdditionalInformationFunctor(name, v);
        }

        private BasicDataStructureInterfaces.IFunction<T,BasicDataStructureInterfaces.IType> m_ValueTypeFunction;  

        public override BasicDataStructureInterfaces.IFunction<T, torneTec.Common.Foundation.BasicDataStructureInterfaces.IType> ValueTypeFunction
        {
            get
            {
                return this.m_ValueTypeFunction;   
            }
            set
            {
               Misc.DisposableBase.ReplaceAndReferenceCount(ref this.m_ValueTypeFunction,value);
            }
        }
        public virtual void SetValueTypeFunction(BasicDataStructureInterfaces.Functor<T,BasicDataStructureInterfaces.IType> f)
        {
         ValueTypeFunction = new BasicDataStructures.Function.SimpleFunction<T,BasicDataStructureInterfaces.IType>(f);   
        }

        private BasicDataStructureInterfaces.IFunction<T, R> m_GetterFunction = null;
        public override BasicDataStructureInterfaces.IFunction<T, R> GetterFunction
        {
            get { return this.m_GetterFunction; }
            set { Misc.DisposableBase.ReplaceAndReferenceCount(ref this.m_GetterFunction, value); }
        }

        /// <summary>
        /// A null f clears the getter instead of wrapping a null delegate; any other f is wrapped
        /// in a new SimpleFunction.
        /// </summary>
        public virtual void SetGetterFunction(BasicDataStructureInterfaces.Functor<T, R> f)
        {
            if (f == null)
            {
                GetterFunction = null;
                return;
            }
            
            GetterFunction = new BasicDataStructures.Function.SimpleFunction<T, R>(f);
        }

        BasicDataStructureInterfaces.IFunction<T, FundamentalTypes.Bool3> m_SettableFunction = null;
        /// <summary>
        /// When no settable function is stored, the getter returns the one from PropertyBase, so
        /// setting null restores that default.
        /// </summary>
        public override BasicDataStructureInterfaces.IFunction<T, FundamentalTypes.Bool3> SettableFunction
        { 
            get 
            {
                var v = this.m_SettableFunction;
                if (v == null)
                {
                    return base.SettableFunction;
                }
                return v;
                
            }
            set
            {
                // Stored directly, without the reference counting that the other function
                // properties use.
                this.m_SettableFunction = value;
            }
        }
        /// <summary>
        /// Passing null clears the stored function, so the property getter then falls back to
        /// PropertyBase's settable function.
        /// </summary>
        public virtual void SetSettableFunction(BasicDataStructureInterfaces.Functor<T, FundamentalTypes.Bool3> f)
        {
            if (f == null)
            {
                SettableFunction = null;
                return;
            }
            SettableFunction = new BasicDataStructures.Function.SimpleFunction<T, FundamentalTypes.Bool3>(f);
            
        }

        private BasicDataStructureInterfaces.IFunction<FundamentalTypes.Pair<T, R>, bool> m_SetterFunction;

        public override BasicDataStructureInterfaces.IFunction<FundamentalTypes.Pair<T, R>, bool> SetterFunction
        {
            get { return this.m_SetterFunction; }
            set { Misc.DisposableBase.ReplaceAndReferenceCount(ref this.m_SetterFunction, value); }
        }

        public virtual void SetSetterFunction(BasicDataStructureInterfaces.Functor<FundamentalTypes.Pair<T, R>, bool> f)
        {
            SetterFunction = new BasicDataStructures.Function.SimpleFunction<FundamentalTypes.Pair<T, R>, bool>(f);
        }

        private BasicDataStructureInterfaces.IFunction<T, string> m_StringGetterFunction;

        public override BasicDataStructureInterfaces.IFunction<T, string> StringGetterFunction
        {
            get { return this.m_StringGetterFunction; }
            set { Misc.DisposableBase.ReplaceAndReferenceCount(ref this.m_StringGetterFunction, value); }
        }

        public virtual void SetStringGetterFunction(BasicDataStructureInterfaces.Functor<T, string> f)
        {
            StringGetterFunction = new BasicDataStructures.Function.SimpleFunction<T, string>(f); 
        }


        private BasicDataStructureInterfaces.IFunction<FundamentalTypes.Pair<T, string>, bool> m_StringSetterFunction;

        public override BasicDataStructureInterfaces.IFunction<FundamentalTypes.Pair<T, string>, bool> StringSetterFunction
        {
            get { return this.m_StringSetterFunction; }
            set { Misc.DisposableBase.ReplaceAndReferenceCount(ref this.m_StringSetterFunction, value); }
        }

        public virtual void SetStringSetterFunction(BasicDataStructureInterfaces.Functor<FundamentalTypes.Pair<T, string>, bool> f)
        {
            StringSetterFunction = new BasicDataStructures.Function.SimpleFunction<FundamentalTypes.Pair<T, string>, bool>(f); 
        }

        /// <summary>
        /// Assigns each of prop's six functions through the property setters, so each one is
        /// reference-counted where that setter counts references.
        /// </summary>
        public void SetFunctionsFromProperty(BasicDataStructureInterfaces.IProperty<T,R> prop)
        {
            GetterFunction = prop.GetterFunction;
            SetterFunction = prop.SetterFunction;
            SettableFunction = prop.SettableFunction;
            ValueTypeFunction = prop.ValueTypeFunction;
            StringGetterFunction = prop.StringGetterFunction;
            StringSetterFunction = prop.StringSetterFunction;
            // Does not subscribe now; it installs delegates that ChangedWrapper runs to attach
            // RaiseEvent to prop.Changed and later to detach it.
            ChangedWrapper.ConnectFunctor = delegate(object sender)
            {
                prop.Changed += RaiseEvent;
            };
            ChangedWrapper.UnConnectFunctor = delegate(object sender)
            {
                prop.Changed -= RaiseEvent;
            };
        }

        /// <summary>
        /// Runs the base disposal first and then sets each reference-counted member to null through
        /// its setter, which hands the previous values to ReplaceAndReferenceCount.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.AdditionalInformationFunctor = null;
            this.SetAdditionalInformationFunctor = null;
            this.GetterFunction = null;
            this.SetterFunction = null;
            this.StringGetterFunction = null;
            this.StringSetterFunction = null;
            this.TransactionImplementation = null;
            this.ValueTypeFunction = null;
           
        }
    }
}
