using System;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructures.Property {
	/// <summary>
	/// IProperty wrapping a cached property to provide events
	/// that will always be connected to the ContentsChanged event
	/// and that will give events about lack of cached values.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <typeparam name="R"></typeparam>
	public partial class AsyncCacheProperty<T,R> : SimpleProperty<T,R> {
		static Set<string> emptyStringSet = new Set<string>();

		/// <summary>
		/// The underlying cached property
		/// </summary>
		IProperty<T,R> cachedProperty;

		/// <summary>
		/// And its getter function
		/// </summary>
		IFunction<T,R> cachedFunction;

		/// <summary>
		/// The preliminary functor to compute a preliminary value maintained
		/// for values not already cached.
		/// </summary>
		Functor<T, R> preliminaryFunctor;

		/// <summary>
		/// Comparisons to identify the same "t" passed as argument (possibly computed at different times)
		/// </summary>
		IEqualityComparer<T> equalityComparer;

		/// <summary>
		/// Cached access values in a dictionary mapping t to CachedValue
		/// </summary>
		ExtendedDictionary<T,CachedValue> valueCache;

		class CachedValue {
			R value;

			public R Value {
				get {
					return value;
				}
			}

			/// <summary>
			/// The preliminary value is returned at once; the real value is computed by the
			/// scheduled functor, which replaces it and reports the key only when it differs.
			/// </summary>
			public CachedValue(AsyncCacheProperty<T,R> aCP, T t, R preliminaryValue, Functor<T,R> f) {
				value = preliminaryValue;
				VoidFunctor afn = () => {
					R inValue = f.Invoke(t);
					// Equal results raise no event, so recomputing an unchanged value stays
					// silent.
					if(Object.Equals(inValue, value)) {
						return;
					}
					value = inValue;
					aCP.CacheValueCalculated(t);
				};
				aCP.Schedule(afn);
			}
		}


		/// <summary>
		/// function for scheduling results
		/// </summary>
		VoidFunctor<VoidFunctor> scheduleFunctor;

		/// <summary>
		/// Functor for performing computationally intensive functions
		/// </summary>
		/// <param name="f"></param>
		void Schedule(VoidFunctor f) {
			var sF = scheduleFunctor;
			if(sF != null) {
				sF(f);
				return;
			}
			// Without a schedule functor the work runs through the delegate's BeginInvoke, and the
			// callback calls EndInvoke to finish the asynchronous call.
			f.BeginInvoke(GetEndInvokeEventHandler(f), null);
		}

		System.AsyncCallback GetEndInvokeEventHandler(VoidFunctor f) {
			var endInvoke = new System.AsyncCallback(
				(IAsyncResult aR) => {
					f.EndInvoke(aR);
				});
			return endInvoke;
		}

		public void SetScheduleFunctor(VoidFunctor<VoidFunctor> scheduleFunctor) {
			this.scheduleFunctor = scheduleFunctor;
		}

		public void SetScheduleFunctor(IScheduler scheduler, int priority) {
			VoidFunctor<VoidFunctor> sF;
			// The lambda built here wraps each functor as a scheduler task with the given
			// priority.
			sF = (VoidFunctor f) => {
				VoidFunctor<IScheduler, IScheduledTask> taskF = (IScheduler param0, IScheduledTask param1) => {
					f();
				};
				ISchedulerServicePoint.SubmitTask(scheduler, taskF, priority);
			};
			scheduleFunctor = sF;
		}

		/// <summary>
		/// Time to Wait for cached values to come in
		/// </summary>
		long eventWaitTime = 10;
		public long EventWaitTime {
			get {
				return eventWaitTime;
			}
			set {
				eventWaitTime = value;
			}
		}

		/// <summary>
		/// Synchronization object for building the collection of cache values
		/// </summary>
		object lockObject = new object();

		/// <summary>
		/// Set of cached values whose change in value raises an event
		/// </summary>
		Set<T> changedSet;

		/// <summary>
		/// The timer used to coordinate the production of an event after all possibly changed values have been 
		/// tested for change
		/// </summary>
		System.Threading.Timer eventTimer;

		long timerCallbackCalls;
		long timerCallbackChangedSetSum;
		int timerCallbackChangedSetMax;
		int timerCallbackChangedSetMin = Int32.MaxValue;

#region constructor and react to PropertyChanged
		/// <summary>
		/// Constructor using the cached Property and the preliminaryFunctor
		/// </summary>
		/// <param name="cached"></param>
		/// <param name="eC"></param>
		/// <param name="preliminaryFunctor"></param>
		public AsyncCacheProperty(IProperty<T,R> cached, Functor<T,R> preliminaryFunctor, IEqualityComparer<T> eC) {
			equalityComparer = eC;
			valueCache = new ExtendedDictionary<T, CachedValue>(eC);
			this.cachedProperty = cached;
			this.cachedFunction = cached.GetterFunction;
			this.preliminaryFunctor = preliminaryFunctor;
			AdditionalInformationFunctor = new Functor<string,Object>(cachedProperty.AdditionalInformation);
			SetAdditionalInformationFunctor = new Functor<string, Object, bool>(cachedProperty.SetAdditionalInformation);
			SetGetterFunction(new Functor<T,R>(Apply));
			SetterFunction = cached.SetterFunction;
			SettableFunction = cached.SettableFunction;
			ValueTypeFunction = cached.ValueTypeFunction;
			ChangedWrapper.ConnectFunctor = ConnectToCachedProperty;
			ChangedWrapper.UnConnectFunctor = UnConnectFromCachedProperty;
		}

		/// <summary>
		/// function reacting to an event raised by the cached property; provides the common
		/// event to all cached values: change reported or not (NOTE: At the moment there is no delay between successive events)
		/// </summary>
		/// <param name="prop"></param>
		/// <param name="eA"></param>
		void PropertyEventHandler(Object prop, PropertyChangedEventArgs<T,R> eA) {
			IEnumerable<string> changedInformation = null;
			if((eA != null) &&
			   (eA.AdditionalInformationChanged != null)) {
				changedInformation = eA.AdditionalInformationChanged.GetRelatedBackward(true);
			}
			// Unless the change information is known to be empty, every cached value counts as
			// possibly affected.
			bool testAll = (changedInformation == null) || CompareEnumerables.HasAtLeastCountValues<String>(changedInformation, 1);

			if(!testAll) {
				lock(valueCache) {
					// With an empty cache and nothing to test, nobody can depend on this change,
					// so no event is raised.
					if(valueCache.Count == 0) {
						return;
					}
				}
			}

			PropertyChangedEventArgs<T, R> eventArgs = eA;
			if(eA?.Changed?.PreSet != null) {
				bool relevant = false;
				Set<T> changed = new Set<T>(equalityComparer);
				lock(valueCache) {
					// Only keys already cached are reported; they are dropped from the cache so
					// their next read schedules a fresh computation.
					foreach(var t in eA.Changed.PreSet) {
						if(valueCache.ContainsKey(t)) {
							relevant = true;
							changed.Add(t);
							valueCache.Remove(t);
						}
					}
				}
				if(!relevant && !testAll) {
					return;
				}

				SimplePropertyChangedEventArgs<T, R> eventArgs1 = new SimplePropertyChangedEventArgs<T, R>();
				SimplePropertyChangedEventArgs<T, R>.FillAdditionalInformationChanged(eventArgs1, eA);
				eventArgs1.SetChanged(changed);
				eventArgs = eventArgs1;
			} else {
				// Without a set of changed keys the whole cache is invalid.
				lock(valueCache) {
					valueCache.Clear();
				}
			}
			RaiseEvent(eventArgs);
		}
		#endregion

		#region receive eventual calculated values
		/// <summary>
		/// function for the cachedValue objects to report changed values
		/// (actually calculated values for values not yet cashed)
		/// The events will start with a timer and last a few milliseconds 
		/// beyond the last reported value
		/// </summary>
		/// <param name="t"></param>
		void CacheValueCalculated(T t) {
			lock(lockObject) {
				if(eventTimer == null) {
					// The first calculated value starts a one-shot timer; later results within
					// EventWaitTime milliseconds (default 10) join the same set, giving one event
					// per burst. The huge period keeps it from repeating before TimerCallback
					// disposes it.
					eventTimer = new System.Threading.Timer(TimerCallback, null, EventWaitTime,
					1000000000
					);
					changedSet = new Set<T>(equalityComparer);
				}
				changedSet.Add(t);
			}
		}

		/// <summary>
		/// Callback invoked when event timer times out: produce the actual event
		/// </summary>
		/// <param name="state"></param>
		void TimerCallback(Object state) {
			lock(lockObject) {
				var timerToDispose = eventTimer;
				eventTimer = null;
				// The timer is cleared under the lock so the next calculated value opens a new
				// batch with a new set.
				timerToDispose.Dispose();
				SimplePropertyChangedEventArgs<T, R> eventArgs = new SimplePropertyChangedEventArgs<T, R>();
				eventArgs.SetAdditionalInformationChanged(emptyStringSet);
				// The statistics track batch sizes: for batches of 3 and 5, calls is 2, sum 8, min
				// 3, max 5.
				int ccs = (int)(changedSet.Count);
				++timerCallbackCalls;
				timerCallbackChangedSetSum += ccs;
				timerCallbackChangedSetMin = Math.Min(timerCallbackChangedSetMin, ccs);
				timerCallbackChangedSetMax = Math.Max(timerCallbackChangedSetMax, ccs);
				eventArgs.SetChanged(changedSet);
				changedSet = null;
				RaiseEvent(eventArgs);

			}
		}
#endregion

		#region individual cache properties
		/// <summary>
		/// The main getter function: looks at the valueCache to receive precalculated values (so the calculation is fast)
		/// or to put a preliminary ("unknown") value into the list and calculate the actual value on another thread ("task")
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		R Apply(T t) {
			// The lock also covers the check-and-insert, so concurrent reads of a new key share a
			// single CachedValue and a single background computation.
			lock(valueCache) {
				var cachedValue = valueCache[t];
				if(cachedValue != null) {
					return cachedValue.Value;
				}

				cachedValue = new CachedValue(this, t, preliminaryFunctor.Invoke(t), new Functor<T, R>(cachedFunction.Apply));
				valueCache[t] = cachedValue;
				return cachedValue.Value;
			}
		}
		#endregion
	}
}
