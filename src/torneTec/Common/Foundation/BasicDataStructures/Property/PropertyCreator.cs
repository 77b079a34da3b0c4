/*
 * Builds IProperty objects from several sources: .NET properties read through reflection, plain
 * getter functions, the child lists of a forest, other properties wrapped in transactions or
 * conversions, and short-circuit boolean combinations. Most factories create a SimpleProperty,
 * fill in its getter, setter, settable and value-type functions, and wire change notification so
 * the result raises its own event when its source changes. The reflection factories pass each
 * object read by the getter to an ExposedObjectsManager, which adds or removes a shared
 * PropertyChanged handler; that handler detaches from every object and raises the property's
 * event. The forest, transaction and string wrappers instead subscribe to their source's event
 * through the ChangedWrapper connect and unconnect functors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
	/// <summary>
	/// Holds only static factory methods and keeps no state of its own.
	/// </summary>
	public class PropertyCreator
	{
		/// <summary>
		/// Sets only a getter, which returns the runtime type of its argument boxed as object; a
		/// null reference argument makes GetType throw NullReferenceException.
		/// </summary>
		public static IProperty<T, object> DotNetType<T>()
		{
		    SimpleProperty<T, object> result = SimpleProperty<T, object>.CreateWithDictionary();
			result.SetAdditionalInformation("Caption", ".NET Type");

		    Functor<T, object> f = delegate(T t)
                                   {
                                       return t.GetType();
                                   };
 		    result.GetterFunction = new SimpleFunction<T, object>(f);

		    return result;
		}
		
		/// <summary>
		/// f maps each T to an (owner object, PropertyInfo) pair, so each instance can resolve to a
		/// different owner and property; pTF maps that PropertyInfo to an IType used for conversion
		/// and as the value type.
		/// </summary>
		public static IProperty<T, R> DotNetProperty<T, R>(Functor<T, Pair<Object, PropertyInfo>> f, Functor<PropertyInfo, IType> pTF)
		{
			if (f == null)
			{
                // The default treats T itself as the pair; if t is not a Pair the cast yields
                // null, so the getter returns default(R), the setter returns false, settable is
                // False and the value type is null.
                f = delegate(T t) { return (object)t as Pair<Object, PropertyInfo>; };
			}
			
			SimpleProperty<T, R> sP = SimpleProperty<T, R>.CreateWithDictionary();
			sP.SetAdditionalInformation("Caption", ".NET Property");

			ExposedObjectsManager<Object> eOM = new ExposedObjectsManager<Object>();
            eOM.IsRelevantFunctor = delegate(object obj)
                                    {
                                        return obj as INotifyPropertyChanged != null;
                                    };
		    // On the first change of any exposed owner, all subscriptions are dropped before the
		    // event is raised, so listeners stay attached only to owners read again by the getter
		    // afterwards.
		    PropertyChangedEventHandler pCEH = delegate
                                               {
                                                   eOM.UnExposeAll();
                                                   sP.RaiseEvent(null);
                                               };
			eOM.ExposeFunctor = delegate(Object obj)
            {
                INotifyPropertyChanged o = (INotifyPropertyChanged)obj;

                o.PropertyChanged += pCEH;
            };
			eOM.UnExposeFunctor = delegate(Object obj)
            {
                INotifyPropertyChanged o = (INotifyPropertyChanged)obj;

                o.PropertyChanged -= pCEH;
            };
			
		    // The owner is exposed before its value is read, so later changes on it raise this
		    // property's event; the cast to R throws InvalidCastException if the stored value has
		    // another type.
		    sP.SetGetterFunction(t =>
                                 {
                                     Pair<Object, PropertyInfo> p = f.Invoke(t);
                                     if (p == null)
                                     {
                                         return default(R);
                                     }
                                     eOM.Expose(p.First);
                                     return (R)p.Second.GetValue(p.First, null);
                                 });

            if (pTF == null)
			{
			    // With no pTF, the IType comes from the property's declared type through
			    // ITypeServicePoint.
			    pTF = delegate(PropertyInfo pI)
			          {
			              return ITypeServicePoint.TypeForType(pI.PropertyType);
			          };

			}
			// Resolves the pair again for each t instead of caching it, because f may map
			// different instances to different properties.
			Functor<T, IType> tF = delegate(T t)
			                       {
			                           Pair<Object, PropertyInfo> p = f.Invoke(t);
			                           if (p == null)
			                           {
			                               return null;
			                           }
			                           return pTF(p.Second);
			                       };
			
			
	        // The incoming value is first passed by ref to FromArbitraryValue, which may replace
	        // it with a converted value, and then written by reflection; false means only that no
	        // pair was found, while SetValue exceptions propagate.
	        sP.SetSetterFunction(delegate(Pair<T, R> p0)
	                             {
	                                 Pair<Object, PropertyInfo> p = f.Invoke(p0.First);
	                                 if (p == null)
	                                 {
	                                     return false;
	                                 }
	                                 Object o = p0.Second;
	                                 IType iT = tF(p0.First);
	                                 if (iT != null)
	                                 {
	                                     iT.FromArbitraryValue(ref o);
	                                 }
	                                 p.Second.SetValue(p.First, o, null);
	                                 return true;
	                             });

            // Returns False when there is no pair, when the property has no setter (CanWrite
            // false), or when a ReadOnly(true) attribute is found, inherited ones included because
            // the second argument is true; otherwise True.
            sP.SetSettableFunction(delegate(T t)
                                   {
                                       Pair<Object, PropertyInfo> p = f.Invoke(t);
                                       if (p == null)
                                       {
                                           return Bool3.False;
                                       }
                                       PropertyInfo pI = p.Second;
                                       if (! pI.CanWrite)
                                       {
                                           return Bool3.False;
                                       }
                                       Object[] attr = pI.GetCustomAttributes(typeof (ReadOnlyAttribute), true);
                                       if (attr != null)
                                       {
                                           foreach (Object o in attr)
                                           {
                                               ReadOnlyAttribute rO = o as ReadOnlyAttribute;
                                               if (rO != null && rO.IsReadOnly)
                                               {
                                                   return Bool3.False;
                                               }
                                           }
                                       }
                                       return Bool3.True;
                                   });

			sP.SetValueTypeFunction(tF);

			return sP;
		}

		/// <summary>
		/// pI is fixed for every instance and t is the owner itself; unlike DotNetProperty, no
		/// settable function is set here.
		/// </summary>
		public static IProperty<T, R> DotNetProperty1<T, R>(PropertyInfo pI, Functor<T, IType> typeFunctor)
		{
			if (pI == null)
			{
				throw new Exception("PropertyInfo not specified");
			}
			
			SimpleProperty<T, R> sP = SimpleProperty<T, R>.CreateWithDictionary();
            sP.SetAdditionalInformation("Caption", ".NET Property1");

			ExposedObjectsManager<Object> eOM = new ExposedObjectsManager<Object>();
            eOM.IsRelevantFunctor = delegate(object obj)
                                    {
                                        return obj as INotifyPropertyChanged != null;
                                    };
		    PropertyChangedEventHandler pCEH = delegate
                                               {
                                                   eOM.UnExposeAll();
                                                   sP.RaiseEvent(null);
                                               };
			eOM.ExposeFunctor = delegate(Object obj)
			{
                INotifyPropertyChanged o = (INotifyPropertyChanged)obj;
				
                o.PropertyChanged += pCEH;
			};
			eOM.UnExposeFunctor = delegate(Object obj)
            {
                INotifyPropertyChanged o = (INotifyPropertyChanged)obj;
				
                o.PropertyChanged -= pCEH;
            };
			
			
			sP.SetGetterFunction(delegate(T t)
			                     {
				    				// The instance itself is exposed, so its PropertyChanged
				    				// events raise this property's event until the next change
				    				// detaches them.
				    				eOM.Expose(t);

				    				return (R)pI.GetValue(t, null);
			                     });

			if (typeFunctor == null)
			{
				// The default ignores t and always uses the declared type of pI.
				typeFunctor = delegate(T t)
				              {
                                  return ITypeServicePoint.TypeForType(pI.PropertyType);
				              };

			}
			
			
	        // Converts the value through the instance's IType when there is one and always returns
	        // true; it does not check CanWrite or ReadOnly attributes first.
	        sP.SetSetterFunction(delegate(Pair<T, R> p0)
	                             {
	                                 Object o = p0.Second;
	                                     IType iT = typeFunctor(p0.First);
	                                 if (iT != null)
	                                 {
	                                     iT.FromArbitraryValue(ref o);
	                                 }
	                                 pI.SetValue(p0.First, o, null);
	                                 return true;
	                             });
			sP.SetValueTypeFunction(typeFunctor);

			return sP;
		}

		/// <summary>
		/// A null functor leaves the getter unset instead of wrapping null.
		/// </summary>
		public static IProperty<T, R> GenericProperty<T, R>(Functor<T, R> f)
		{
			SimpleProperty<T, R> result = SimpleProperty<T, R>.CreateWithDictionary();
			if (f != null)
			{
				result.GetterFunction = new SimpleFunction<T, R>(f);
			}
			return result;
		}
		
		/// <summary>
		/// The function is assigned as given, null included.
		/// </summary>
		public static IProperty<T, R> GenericProperty<T, R>(IFunction<T, R> f)
		{
			SimpleProperty<T, R> result = SimpleProperty<T, R>.CreateWithDictionary();
			result.GetterFunction = f;
			return result;
		}

		public static IProperty<T, R> ForestProperty1<T, R>(IForest<T> forest, Functor<T, IEnumerable<T>, bool> setterFunctor, Functor<T, IType> valueTypeFunctor)
		{
			// The default converter takes the non-generic IEnumerable view of the assigned value
			// and wraps it as IEnumerable<T> for the setter.
			return ForestProperty1<T, R>(forest, setterFunctor, valueTypeFunctor, delegate(R r) { return WrapTypelessEnumerable<T>.Create(r as System.Collections.IEnumerable); });
		}

		public static IProperty<T, R> ForestProperty1<T, R>(IForest<T> forest, Functor<T, IEnumerable<T>, bool> setterFunctor, Functor<T, IType> valueTypeFunctor, Functor<R, IEnumerable<T>> toEnumerableFunctor)
		{
			SimpleProperty<T, R> sP = SimpleProperty<T, R>.CreateWithDictionary();
			sP.SetGetterFunction(delegate(T t)
                                 {
                                     // The children collection is cast to R through object, so R
                                     // must be compatible with its runtime type or
                                     // InvalidCastException is thrown.
                                     return (R)(object)forest.Children(t);
                                 });
			// Without a setterFunctor no setter is installed; with one, a null result from the
			// converter makes the setter return false before setterFunctor is called.
			if (setterFunctor != null)
			{
				sP.SetSetterFunction(delegate(Pair<T, R> p)
                                     {
                                         IEnumerable<T> eT = toEnumerableFunctor(p.Second);
                                         if (eT == null)
                                         {
                                             return false;
                                         }

                                         return setterFunctor(p.First, eT);
                                     });
			}
			if (valueTypeFunctor != null)
			{
				sP.SetValueTypeFunction(valueTypeFunctor);
			}
			
			// Any change anywhere in the forest raises this property's event, whichever node it
			// concerns; the event arguments are ignored.
			VoidFunctor<IForest<T>, ForestChangedEventArgs<T>> eventHandler = delegate(IForest<T> sender, ForestChangedEventArgs<T> eA)
                                                                              {
                                                                                  sP.RaiseEvent(null);
                                                                              };
			// The forest subscription is added and removed only through the ChangedWrapper
			// functors.
			sP.ChangedWrapper.ConnectFunctor = delegate
			{
				forest.Changed += eventHandler;
			};
			sP.ChangedWrapper.UnConnectFunctor = delegate
			{
                forest.Changed -= eventHandler;
			};
			
			return sP;
		}
		
		/// <summary>
		/// Uses a plain SimpleProperty and forwards additional-information reads and writes to p;
		/// the getter, settable and value-type functions run inside read transactions and the
		/// setter inside a write transaction.
		/// </summary>
		public static IProperty<T, R> TransactionedProperty<T, R>(IProperty<T, R> p, Functor<IDisposable> readTransactionCreator, Functor<IDisposable> writeTransactionCreator)
		{
			SimpleProperty<T, R> sP = new SimpleProperty<T, R>();
			sP.AdditionalInformationFunctor = delegate(string s) { return p.AdditionalInformation(s); };
			sP.SetAdditionalInformationFunctor = delegate(string s, object v)
			                                     {
			                                     	return p.SetAdditionalInformation(s, v);
			                                     };

			// p's functions are read once here, so functions assigned to p later are not picked
			// up, and those that are null stay unset.
			IFunction<T, R> getter = p.GetterFunction;
			if (getter != null)
			{
				sP.GetterFunction = new TransactionedFunction<T, R>(getter, readTransactionCreator);
			}
			IFunction<T, Bool3> sF = p.SettableFunction;
			if (sF != null)
			{
				sP.SettableFunction = new TransactionedFunction<T, Bool3>(sF, readTransactionCreator);
			}
			IFunction<Pair<T, R>, bool> setter = p.SetterFunction;
			if (setter != null)
			{
				sP.SetterFunction = new TransactionedFunction<Pair<T, R>, bool>(setter, writeTransactionCreator);
			}
			IFunction<T, IType> tF = p.ValueTypeFunction;
			if (tF != null)
			{
				sP.ValueTypeFunction = new TransactionedFunction<T, IType>(tF, readTransactionCreator);
			}

			sP.ChangedWrapper.ConnectFunctor = delegate
			                                       {
			                                           // Forwards p's events through sP.RaiseEvent, passing
			                                           // p's event arguments along.
			                                           p.Changed += sP.RaiseEvent;
			                                       };
			sP.ChangedWrapper.UnConnectFunctor = delegate
			{
				p.Changed -= sP.RaiseEvent;
			};
			
			return sP;
		}

		/// <summary>
		/// Values are boxed on read; on write the Object is cast back to R, so a value of another
		/// type throws InvalidCastException; settable and value-type functions are copied from prop
		/// at this point.
		/// </summary>
		public static IProperty<T, Object> ConvertProperty<T, R>(IProperty<T, R> prop)
		{
			ConcatProperties<T, R, Object> cP = new ConcatProperties<T, R, Object>();
			cP.SetInnerProperty(prop);
			cP.SetOuterFunction(delegate(R r) { return (Object)r; });
			cP.SettableFunction = prop.SettableFunction;
			cP.SetOuterSetFunction(delegate(Object v) { return (R) v; });
		    cP.ValueTypeFunction = prop.ValueTypeFunction;

			return cP;
		}
		
		public static IProperty<T, Object> ConcatTypeToStringProperty<T, R>(IProperty<T, R> prop)
		{
			IFunction<T, R> getter = prop.GetterFunction;
			IFunction<T, IType> vF = prop.ValueTypeFunction;

            // With no value-type function, null is returned, which makes the getter return the raw
            // value.
            Functor<T, IType> valueTypeFunctor = delegate { return null; };

			if (vF != null)
			{
				valueTypeFunctor = vF.Apply;
			}

			SimpleProperty<T, Object> sP = new SimpleProperty<T, Object>();
			// Returns the value formatted by its IType, or the value itself when no IType is
			// available; no setter is installed.
			sP.SetGetterFunction(delegate(T t)
			                     {
			                     	R val = getter.Apply(t);

			                     	IType iT = valueTypeFunctor(t);
                                    if (iT == null)
                                    {
                                        return val;
                                    }
			                     	return iT.ValueToString(val);
			                     });

		    // Re-raises prop's changes with null arguments instead of forwarding prop's own event
		    // data.
		    VoidFunctor<Object, PropertyChangedEventArgs<T, R>> eH = delegate
			{
                sP.RaiseEvent(null);
			};
			sP.ChangedWrapper.ConnectFunctor = delegate
			                                   {
			                                   	prop.Changed += eH;
			                                   };
			sP.ChangedWrapper.UnConnectFunctor = delegate
			                                     {
			                                     	prop.Changed -= eH;
			                                     };

			return sP;
		}

		/// <summary>
		/// eN is enumerated again on every read and stops at the first false getter; for example,
		/// with invert false and values true, false, true the result is false and the third getter
		/// is never called, while an empty eN gives !invert. No change event is wired.
		/// </summary>
		public static IProperty<T, bool> CombineLazyAnd<T>(IEnumerable<IProperty<T, bool>> eN, bool invert)
		{
			SimpleProperty<T, bool> sP = new SimpleProperty<T, bool>();
			sP.SetGetterFunction(delegate(T t)
			                     {
			                     	foreach (IProperty<T, bool> p in eN)
			                     	{
			                     		IFunction<T, bool> getter = p.GetterFunction;
			                     		
			                     		if (!getter.Apply(t))
			                     		{
			                     			return invert;
			                     		}
			                     	}
			                     	return ! invert;
			                     });
			
			return sP;
		}

		/// <summary>
		/// Stops at the first true getter and returns !invert; if none is true, including an empty
		/// eN, it returns invert. As with CombineLazyAnd, no change event is wired.
		/// </summary>
		public static IProperty<T, bool> CombineLazyOr<T>(IEnumerable<IProperty<T, bool>> eN, bool invert)
		{
			SimpleProperty<T, bool> sP = new SimpleProperty<T, bool>();
			sP.SetGetterFunction(delegate(T t)
			                     {
			                     	foreach (IProperty<T, bool> p in eN)
			                     	{
			                     		IFunction<T, bool> getter = p.GetterFunction;
			                     		if (getter.Apply(t))
			                     		{
			                     			return ! invert;
			                     		}
			                     	}
			                     	return invert;
			                     });

			return sP;
		}
	}
}
