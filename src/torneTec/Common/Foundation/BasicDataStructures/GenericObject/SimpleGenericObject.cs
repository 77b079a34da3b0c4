/*
 * Delegates every get and set operation to a replaceable functor that receives the object itself,
 * the name and the extra arguments. Each override copies its functor field into a local and falls
 * back to a default when it is null: null for getters, false for setters, the object itself for
 * equality objects, and for settability whether a value setter is installed.
 * CreateWithDictionaries gives each getter/setter pair one shared ExtendedDictionary keyed by
 * name, so a value stored by a setter comes back from the matching getter. Only a successful
 * property value set raises Changed.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

using System.Collections;

namespace torneTec.Common.Foundation.BasicDataStructures.GenericObject
{
	public class SimpleGenericObject : GenericObjectBase
	{
		#region Factory
		/// <summary>
		/// Five separate dictionaries keep values, types, settability, children and equality
		/// objects apart, so one name can have an entry in each. The state lives in the
		/// dictionaries captured by the closures, not in fields of the instance.
		/// </summary>
		static public IGenericObject CreateWithDictionaries()
		{
			SimpleGenericObject ret = new SimpleGenericObject();

			// for Properties
			ExtendedDictionary<string, object> eD0 = new ExtendedDictionary<string, object>();
			ret.m_GetPropertyValueFunctor = GetExtendedDictionaryGetterFunctor<object>(eD0);
			ret.m_SetPropertyValueFunctor = GetExtendedDictionarySetterFunctor<object>(eD0);

			ExtendedDictionary<string, IType> eD1 = new ExtendedDictionary<string, IType>();
			ret.m_GetPropertyTypeFunctor = GetExtendedDictionaryGetterFunctor<IType>(eD1);
			ret.m_SetPropertyTypeFunctor = GetExtendedDictionarySetterFunctor<IType>(eD1);

			ExtendedDictionary<string, Bool3> eD2 = new ExtendedDictionary<string, Bool3>();
			// Only the settability dictionary gets a default value, Bool3.Unknown, set through
			// SetDefaultValue.
			eD2.SetDefaultValue(Bool3.Unknown);
			ret.m_GetPropertyIsSettableFunctor = GetExtendedDictionaryGetterFunctor<Bool3>(eD2);
			ret.m_SetPropertyIsSettableFunctor = GetExtendedDictionarySetterFunctor<Bool3>(eD2);


			// for Hierarchies
			ExtendedDictionary<string, IEnumerable<object>> eD3 = new ExtendedDictionary<string, IEnumerable<object>>();
			ret.m_GetChildrenFunctor = GetExtendedDictionaryGetterFunctor<IEnumerable<object>>(eD3);
			ret.m_SetChildrenFunctor = GetExtendedDictionarySetterFunctor<IEnumerable<object>>(eD3);

			// EqualityObjects
			ExtendedDictionary<string, object> eD4 = new ExtendedDictionary<string, object>();
			ret.m_GetEqualityObjectFunctor = GetExtendedDictionaryGetterFunctor<object>(eD4);
			ret.m_SetEqualityObjectFunctor = GetExtendedDictionarySetterFunctor<object>(eD4);

			return ret;
		}

		/// <summary>
		/// The closure reads only the captured dictionary. The object and extra-argument parameters
		/// exist to fit the functor signature and are ignored.
		/// </summary>
		static public Functor<SimpleGenericObject, string, IList, T> GetExtendedDictionaryGetterFunctor<T>(ExtendedDictionary<string, T> eD)
		{
			Functor<SimpleGenericObject, string, IList, T> ret = delegate(SimpleGenericObject sGO, string name, IList addArgs)
			{
				return eD[name];
			};

			return ret;
		}

		/// <summary>
		/// The closure adds or overwrites the entry and returns true, so on a dictionary-backed
		/// object every property value set raises Changed.
		/// </summary>
		static public Functor<SimpleGenericObject, string, T, IList, bool> GetExtendedDictionarySetterFunctor<T>(ExtendedDictionary<string, T> eD)
		{
			Functor<SimpleGenericObject, string, T, IList, bool> ret = delegate(SimpleGenericObject sGO, string name, T value, IList addArgs)
			{
				eD[name] = value;

				return true;
			};

			return ret;
		}

		#endregion Factory

		#region Members
		/// <summary>
		/// Each functor gets the calling instance as its first argument, so one functor can serve
		/// several objects.
		/// </summary>
		Functor<SimpleGenericObject, string, IList, object> m_GetPropertyValueFunctor;
		Functor<SimpleGenericObject, string, object, IList, bool> m_SetPropertyValueFunctor;
		Functor<SimpleGenericObject, string, IList, Bool3> m_GetPropertyIsSettableFunctor;
		Functor<SimpleGenericObject, string, Bool3, IList, bool> m_SetPropertyIsSettableFunctor;
		Functor<SimpleGenericObject, string, IList, IType> m_GetPropertyTypeFunctor;
		Functor<SimpleGenericObject, string, IType, IList, bool> m_SetPropertyTypeFunctor;
		Functor<SimpleGenericObject, string, IList, IEnumerable<object>> m_GetChildrenFunctor;
		Functor<SimpleGenericObject, string, IEnumerable<object>, IList, bool> m_SetChildrenFunctor;
		Functor<SimpleGenericObject, string, IList, object> m_GetEqualityObjectFunctor;
		Functor<SimpleGenericObject, string, object, IList, bool> m_SetEqualityObjectFunctor;
		#endregion Members

		#region Properties
		public Functor<SimpleGenericObject, string, IList, object> GetPropertyValueFunctor
		{
			get
			{
				return m_GetPropertyValueFunctor;
			}
			set
			{
				m_GetPropertyValueFunctor = value;
			}
		}

		public Functor<SimpleGenericObject, string, object, IList, bool> SetPropertyValueFunctor
		{
			get
			{
				return m_SetPropertyValueFunctor;
			}
			set
			{
				m_SetPropertyValueFunctor = value;
			}
		}

		public Functor<SimpleGenericObject, string, IList, Bool3> GetPropertyIsSettableFunctor
		{
			get
			{
				return m_GetPropertyIsSettableFunctor;
			}
			set
			{
				m_GetPropertyIsSettableFunctor = value;
			}
		}

		public Functor<SimpleGenericObject, string, Bool3, IList, bool> SetPropertyIsSettableFunctor
		{
			get
			{
				return m_SetPropertyIsSettableFunctor;
			}
			set
			{
				m_SetPropertyIsSettableFunctor = value;
			}
		}

		public Functor<SimpleGenericObject, string, IList, IType> GetPropertyTypeFunctor
		{
			get
			{
				return m_GetPropertyTypeFunctor;
			}
			set
			{
				m_GetPropertyTypeFunctor = value;
			}
		}

		public Functor<SimpleGenericObject, string, IType, IList, bool> SetPropertyTypeFunctor
		{
			get
			{
				return m_SetPropertyTypeFunctor;
			}
			set
			{
				m_SetPropertyTypeFunctor = value;
			}
		}

		public Functor<SimpleGenericObject, string, IList, IEnumerable<object>> GetChildrenFunctor
		{
			get
			{
				return m_GetChildrenFunctor;
			}
			set
			{
				m_GetChildrenFunctor = value;
			}
		}

		public Functor<SimpleGenericObject, string, IEnumerable<object>, IList, bool> SetChildrenFunctor
		{
			get
			{
				return m_SetChildrenFunctor;
			}
			set
			{
				m_SetChildrenFunctor = value;
			}
		}

		public Functor<SimpleGenericObject, string, IList, object> GetEqualityObjectFunctor
		{
			get
			{
				return m_GetEqualityObjectFunctor;
			}
			set
			{
				m_GetEqualityObjectFunctor = value;
			}
		}

		public Functor<SimpleGenericObject, string, object, IList, bool> SetEqualityObjectFunctor
		{
			get
			{
				return m_SetEqualityObjectFunctor;
			}
			set
			{
				m_SetEqualityObjectFunctor = value;
			}
		}

		#endregion Properties

		#region Methods

		#region Property Methods
		override public object GetPropertyValue1(string propName, IList addArgs)
		{
			// The local copy keeps the null check and the call on the same delegate if the
			// property is reassigned meanwhile; the other overrides follow the same pattern.
			Functor<SimpleGenericObject, string, IList, object> tmpFunc = m_GetPropertyValueFunctor;
			if(tmpFunc == null)
				return null;
			return tmpFunc(this, propName, addArgs);
		}

		/// <summary>
		/// Changed is raised, with null event args, only when the functor reports success. A false
		/// result, or any of the other setters, raises nothing.
		/// </summary>
		override public bool SetPropertyValue1(string propName, object value, IList addArgs)
		{
			Functor<SimpleGenericObject, string, object, IList, bool> tmpFunc = m_SetPropertyValueFunctor;
			if(tmpFunc == null)
				return false;
			bool ret = tmpFunc(this, propName, value, addArgs);
			if(ret)
				RaiseEvent(null);

			return ret;
		}

		/// <summary>
		/// Without a settability functor, a name counts as settable exactly when a value setter
		/// exists. Clearing SetPropertyValueFunctor therefore makes this answer false for every
		/// name.
		/// </summary>
		override public Bool3 GetPropertyIsSettable1(string propName, IList addArgs)
		{
			Functor<SimpleGenericObject, string, IList, Bool3> tmpFunc = m_GetPropertyIsSettableFunctor;
			if(tmpFunc == null)
				return new Bool3(m_SetPropertyValueFunctor != null);
			return tmpFunc(this, propName, addArgs);
		}

		/// <summary>
		/// This is not an override, since the base class has no settability setter, so callers need
		/// a SimpleGenericObject reference to reach it.
		/// </summary>
		public bool SetPropertyIsSettable1(string propName, Bool3 value, IList addArgs)
		{
			Functor<SimpleGenericObject, string, Bool3, IList, bool> tmpFunc = m_SetPropertyIsSettableFunctor;
			if(tmpFunc == null)
				return false;
			return tmpFunc(this, propName, value, addArgs);
		}

		override public IType GetPropertyType1(string propName, IList addArgs)
		{
			Functor<SimpleGenericObject, string, IList, IType> tmpFunc = m_GetPropertyTypeFunctor;
			if(tmpFunc == null)
				return null;
			return tmpFunc(this, propName, addArgs);
		}

		override public bool SetPropertyType1(string propName, IType type, IList addArgs)
		{
			Functor<SimpleGenericObject, string, IType, IList, bool> tmpFunc = m_SetPropertyTypeFunctor;
			if(tmpFunc == null)
				return false;
			return tmpFunc(this, propName, type, addArgs);
		}

		#endregion Property Methods

		#region Methods

		override public IEnumerable<object> GetChildren1(string hierName, IList addArgs)
		{
			Functor<SimpleGenericObject, string, IList, IEnumerable<object>> tmpFunc = m_GetChildrenFunctor;
			if(tmpFunc == null)
				return null;
			return tmpFunc(this, hierName, addArgs);
		}

		override public bool SetChildren1(string hierName, IEnumerable<object> children, IList addArgs)
		{
			Functor<SimpleGenericObject, string, IEnumerable<object>, IList, bool> tmpFunc = m_SetChildrenFunctor;
			if(tmpFunc == null)
				return false;
			return tmpFunc(this, hierName, children, addArgs);
		}
		#endregion Methods

		#region Method with Arguments
		/// <summary>
		/// A null functor falls back to the instance itself, the same answer as the base class.
		/// </summary>
		override public object GetEqualityObject1(string equalName, IList addArgs)
		{
			Functor<SimpleGenericObject, string, IList, object> tmpFunc = m_GetEqualityObjectFunctor;
			if(tmpFunc == null)
				return this;
			return tmpFunc(this, equalName, addArgs);
		}

		/// <summary>
		/// Like SetPropertyIsSettable1, this exists only on this class and has no params wrapper.
		/// </summary>
		public bool SetEqualityObject1(string equalName, object value, IList addArgs)
		{
			Functor<SimpleGenericObject, string, object, IList, bool> tmpFunc = m_SetEqualityObjectFunctor;
			if(tmpFunc == null)
				return false;
			return tmpFunc(this, equalName, value, addArgs);
		}
		#endregion Method with Arguments

		#endregion Methods
	}
}
