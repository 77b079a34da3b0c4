/*
 * Extends SimpleProperty so that change notifications are grouped by transaction. Assigning
 * SetterFunction or SetAdditionalInformationFunctor wraps the supplied function, so each call
 * records the affected key. While a transaction is open, keys are collected in two dictionaries
 * held on the property; otherwise an event is raised at once for the single change.
 * TransactionImpl, installed by the constructor through TransactionImplementation, counts nested
 * BeginTransaction calls and creates the dictionaries on the outermost begin. On the matching
 * outermost end it detaches them and raises one event holding every collected change.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.FundamentalTypes;


namespace torneTec.Common.Foundation.BasicDataStructures.Property {
    /// <summary>The SimpleProperty2 class. A generic property that collects the changes
    /// made during a transaction and raises change events for them.</summary>
    public class SimpleProperty2<T, R> : SimpleProperty<T, R> {

        /// <summary>
        /// Nesting depth of open transactions, kept on the property and updated by TransactionImpl,
        /// which resets it to zero when it is constructed.
        /// </summary>
        private int m_TransactionCounter;
        /// <summary>
        /// Names of additional information changed during the open transaction. It is null when no
        /// transaction is open, and the wrappers use that to choose between recording the name and
        /// raising an event at once.
        /// </summary>
        private ExtendedDictionaryBiDir<string, bool> m_AdditionalInformationChanges;
        /// <summary>
        /// Mapping keys written during the open transaction; null outside a transaction, with the
        /// same meaning as the additional-information dictionary.
        /// </summary>
        private ExtendedDictionaryBiDir<T, bool> m_FunctionChanges;
        /// <summary>
        /// The caller's unwrapped functor, which SetAdditionInformationImplementation invokes
        /// before recording the change.
        /// </summary>
        private Functor<string, object, bool> m_SetAdditionalInformationFunctor;

        /// <summary>Creates a property backed by a dictionary storage.</summary>
        public static SimpleProperty2<T, R> CreateSimpleStorage()  {
            // The dictionary serves as getter, and its Set method as setter. Because the
            // SetterFunction override wraps that setter, writes to this storage are tracked like
            // any other.
            SimpleProperty2<T, R> storage = new SimpleProperty2<T, R>();
            ExtendedDictionary<T, R> dataStorage = new ExtendedDictionary<T, R>();
            storage.GetterFunction = dataStorage;
	        storage.SetterFunction = new SimpleSetterFunction<Pair<T, R>, bool>(
                new Functor<Pair<T, R>, bool>(dataStorage.Set));
	        return storage;
        }


        /// <summary>Private method, a special implementation of the SetAdditionalInformationFunctor.</summary>
        /// <param name="name">Name String value.</param>
        /// <param name="v">Value to assign to the named additional information.</param>
        /// <returns>The result of the wrapped functor.
        /// </returns>
        private bool SetAdditionInformationImplementation(
            string name, object v) {
            // The wrapped functor runs first, and the name is recorded whatever it returns.
            bool resultToReturn = m_SetAdditionalInformationFunctor.Invoke(name, v);

	        // The field is read once into a local, so an EndTransaction that nulls it concurrently
	        // cannot cause a null dereference between the check and the write.
	        ExtendedDictionaryBiDir<string, bool> activeInformationChanges =
                m_AdditionalInformationChanges;
	        if (activeInformationChanges != null) {
		        lock (activeInformationChanges) {
			        activeInformationChanges[name] = true;
		        }
	        }
	        else {
		        // Outside a transaction, a one-entry dictionary is raised at once as the change
		        // set.
		        ExtendedDictionaryBiDir<string, bool> dict = new ExtendedDictionaryBiDir<string, bool>();
		        dict[name]= true;
		
		        RaiseAdditionalInformationChanged(dict);
	        }

	        return resultToReturn;
        }


        /// <summary>Creates an empty SimpleProperty2.</summary>
        public SimpleProperty2() {
	        // Passing null still installs a TransactionImpl, with no inner transaction, so
	        // grouping works even without an outer transaction object.
	        TransactionImplementation = null;
        }


        /// <summary>A C# conform ITransaction property.</summary>
        public override ITransaction TransactionImplementation {

            set {
                // Each assignment wraps the given transaction in a new TransactionImpl, whose
                // constructor resets the nesting counter to zero.
                base.TransactionImplementation = new TransactionImpl(value,this);
            }//set
        } // TransactionImplementation


        /// <summary>A C# conform Functor- or delegate property. The setter wraps the given functor,
        /// so that each change of additional information is recorded while a transaction is open,
        /// or else reported at once by an event.</summary>
        public override Functor<string, object, bool> SetAdditionalInformationFunctor
        {
            set {
                Functor<string, object, bool> valueToSet = value;
                // The raw functor is kept for the wrapper, while null is passed to the base
                // unwrapped.
                m_SetAdditionalInformationFunctor = value;
                if (valueToSet != null) {
                    valueToSet =
                        new Functor<string, object, bool>(
                        SetAdditionInformationImplementation);

                }
                base.SetAdditionalInformationFunctor = valueToSet;
            }
        }//SetAdditionalInformationFunctor


        /// <summary>A C# conform delegate property. The setter wraps the given function,
        /// so that each changed mapping is recorded while a transaction is open,
        /// or else reported at once by an event.</summary>
        public override IFunction<Pair<T, R>, bool> SetterFunction {

            set {
                IFunction<Pair<T, R>, bool> valueToSet = value;

                if (valueToSet != null) {
		                // The setter is wrapped in SetterFunctionImplementation, which records or
		                // reports each written key.
		                valueToSet = new SetterFunctionImplementation(valueToSet, this);
	                } // if valueToSet

	                base.SetterFunction = valueToSet;
            }//set
        } // SetterFunction


        /// <summary>
        /// Builds event arguments carrying both change sets. The two helpers below pass an empty
        /// dictionary for the unused side rather than null.
        /// </summary>
        public void RaiseEvent(IFunction<string, bool> aIC, IFunction<T, bool> fC) {
	        SimplePropertyChangedEventArgs<T, R> c = new SimplePropertyChangedEventArgs<T, R>();
	        c.SetAdditionalInformationChanged(aIC);
	        c.SetChanged(fC);

	        RaiseEvent(c);
        }
        public void RaiseAdditionalInformationChanged(IFunction<string, bool> aIC) {
	        RaiseEvent(aIC, new ExtendedDictionaryBiDir<T, bool>());
        }
        public void RaiseMappingChanged(IFunction<T, bool> fC) {
	        RaiseEvent(new ExtendedDictionaryBiDir<string, bool>(), fC);
	    }


        private class TransactionImpl : ITransaction {

            private ITransaction m_Transaction;
            private SimpleProperty2<T, R> m_Property;


            public TransactionImpl(ITransaction tA, SimpleProperty2<T, R> prop) {
	            // Resetting here means any transaction still open on a previously installed
	            // implementation loses its depth count.
	            prop.m_TransactionCounter = 0;
	            m_Transaction = tA;
	            m_Property = prop;
            }


            #region ITransaction Members

                public void BeginTransaction(bool undoRequested) {
	                lock (this) {
		                // Only the outermost begin starts the inner transaction and creates fresh
		                // dictionaries; nested begins just increment. Example: Begin, Begin, End,
		                // End moves the counter through 1, 2, 1, 0, and only the last End raises
		                // the event.
		                if (m_Property.m_TransactionCounter == 0) {
			                if (m_Transaction != null) {
				                m_Transaction.BeginTransaction(undoRequested);
			                } // if m_Transaction

			                m_Property.m_AdditionalInformationChanges =
                                new ExtendedDictionaryBiDir<string, bool>();
			                m_Property.m_FunctionChanges = 
                                new ExtendedDictionaryBiDir<T, bool>();
		                } // if m_TransactionCounter

		                m_Property.m_TransactionCounter++;
	                }//lock 
                }//BeginTransaction


                public IUndo EndTransaction() {
	                bool innerIsEnded = false;
	                IFunction<string, bool> aIC = null;
	                IFunction<T, bool> fC = null;
	                IUndo resultToReturn = null;

	                lock (this) {
		                m_Property.m_TransactionCounter--;

		                // On the outermost end, the dictionaries are detached under the lock, so
		                // setters called afterwards raise their own events instead of writing into
		                // the collected sets.
		                if (innerIsEnded = m_Property.m_TransactionCounter == 0) {
			                aIC = m_Property.m_AdditionalInformationChanges;
                            m_Property.m_AdditionalInformationChanges = null;
			                fC = m_Property.m_FunctionChanges;
			                m_Property.m_FunctionChanges = null;
		                }
	                } // lock

	                // The inner transaction is ended and the event raised outside the lock, so
	                // listeners do not run while it is held. The event is raised even when the
	                // collected dictionaries are empty.
	                if (innerIsEnded) {
		                if (m_Transaction != null) {
			                resultToReturn = m_Transaction.EndTransaction();
		                }
		                m_Property.RaiseEvent(aIC, fC);
	                }

	                return resultToReturn;
                } // EndTransaction


                public ITransactionInstance BeginReadTransaction() {
                    // Only nested Begin/EndTransaction is supported; all read and write
                    // transaction-instance members throw NotSupportedException.
                    throw new NotSupportedException();
                } // BeginReadTransaction

                public bool BeginReadTransaction(TimeSpan tS, out ITransactionInstance tI) {
                    throw new NotSupportedException();
                } // BeginReadTransaction

                public void EndReadTransaction(ITransactionInstance tI) {
                    throw new NotSupportedException();
                } // EndReadTransaction

                public ITransactionInstance BeginWriteTransaction() {
                    throw new NotSupportedException();
                } // BeginWriteTransaction

                public bool BeginWriteTransaction(TimeSpan tS, out ITransactionInstance tI) {
                    throw new NotSupportedException();
                } // BeginWriteTransaction

                public void EndWriteTransaction(ITransactionInstance tI) {
                    throw new NotSupportedException();
                } // EndWriteTransaction

            #endregion
        } // class TransactionImpl


        private class SetterFunctionImplementation : DecoratorFunction<Pair<T, R>, bool> {

            private SimpleProperty2<T, R> m_Property;

            public SetterFunctionImplementation(
                IFunction<Pair<T, R>, bool> f, SimpleProperty2<T, R> prop)
                : base(f) {
	            m_Property = prop;
            } // SetterFunctionImplementation

            public override bool Apply(Pair<T, R> t) {
	            // The inner setter runs first, and the key is recorded regardless of its result.
	            bool innerApply = base.Apply(t);

	            ExtendedDictionaryBiDir<T, bool> functionChanges =
                    m_Property.m_FunctionChanges;
	            if (functionChanges != null) {
		            lock (functionChanges) {
			            functionChanges[t.First] = true;
		            }
	            }
	            else {
		            functionChanges = new ExtendedDictionaryBiDir<T, bool>();
		            functionChanges[t.First] = true;
		
		            m_Property.RaiseMappingChanged(functionChanges);
	            }

	            return innerApply;
            }

            public override IEnumerable<bool> Apply(IEnumerable<Pair<T, R>> eN) {
	            // After the call to the inner setter, eN is enumerated again to record keys, so it
	            // must yield the same pairs on each pass.
	            IEnumerable<bool> innerApply = base.Apply(eN);

	            ExtendedDictionaryBiDir<T, bool> functionChanges = 
                    m_Property.m_FunctionChanges;
	            if (functionChanges != null) {
		            lock (functionChanges) {
			            foreach (Pair<T, R> p2 in eN) {
				            functionChanges[p2.First] = true;
			            }
		            }
	            }
	            else {
		            // Outside a transaction, a single event is raised covering every key in the
		            // batch.
		            functionChanges = new ExtendedDictionaryBiDir<T, bool>();
		            foreach (Pair<T, R> p in eN) {
			            functionChanges[p.First] = true;
		            }
		
		            m_Property.RaiseMappingChanged(functionChanges);
	            }

	            return innerApply;
            }

        } // class SetterFunctionImplementation
    }
} // namespace torneTec.Common.Foundation.BasicDataStructures.Property
