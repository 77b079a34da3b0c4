/*
 * Base for objects whose properties, child hierarchies and equality objects are addressed by a
 * name plus extra arguments. Each public params method forwards its array, as an IList, to a
 * virtual method ending in 1, which subclasses override. The defaults answer null for getters,
 * false for setters, Bool3.False for settability and the instance itself as equality object.
 * Change notifications go through the ChangedWrapper field, which both the Changed accessors and
 * RaiseEvent use.
 */
using System.Collections.Generic;
using System.Collections;

using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.GenericObject
{
	public class GenericObjectBase : IGenericObject
	{
		public Misc.EventWrapper<object, GenericObjectChangedEventArgs> ChangedWrapper;

		#region Property Methods
		virtual public object GetPropertyValue1(string propName, IList addArgs)
		{
			return null;
		}

		/// <summary>
		/// An array already implements IList, so addArgs is passed on directly; a call with no
		/// extra arguments passes an empty array, not null.
		/// </summary>
		public object GetPropertyValue(string propName, params object[] addArgs)
		{
			return GetPropertyValue1(propName, addArgs);
		}

		virtual public bool SetPropertyValue1(string propName, object value, IList addArgs)
		{
			return false;
		}

		public bool SetPropertyValue(string propName, object value, params object[] addArgs)
		{
			return SetPropertyValue1(propName, value, addArgs);
		}

		virtual public Bool3 GetPropertyIsSettable1(string propName, IList addArgs)
		{
			return Bool3.False;
		}

		public Bool3 GetPropertyIsSettable(string propName, params object[] addArgs)
		{
			return GetPropertyIsSettable1(propName, addArgs);
		}

		virtual public IType GetPropertyType1(string propName, IList addArgs)
		{
			return null;
		}

		public IType GetPropertyType(string propName, params object[] addArgs)
		{
			return GetPropertyType1(propName, addArgs);
		}

		virtual public bool SetPropertyType1(string propName, IType type, IList addArgs)
		{
			return false;
		}

		public bool SetPropertyType(string propName, IType type, params object[] addArgs)
		{
			return SetPropertyType1(propName, type, addArgs);
		}

		#endregion Property Methods

		#region Methods

		virtual public IEnumerable<object> GetChildren1(string hierName, IList addArgs)
		{
			return null;
		}

		public IEnumerable<object> GetChildren(string hierName, params object[] addArgs)
		{
			return GetChildren1(hierName, addArgs);
		}

		virtual public bool SetChildren1(string hierName, IEnumerable<object> children, IList addArgs)
		{
			return false;
		}

		public bool SetChildren(string hierName, IEnumerable<object> children, params object[] addArgs)
		{
			return SetChildren1(hierName, children, addArgs);
		}

		#endregion Methods

		#region Method with Arguments

		/// <summary>
		/// Without an override, each object serves as its own equality object under every name.
		/// </summary>
		virtual public object GetEqualityObject1(string equalName, IList addArgs)
		{
			return this;
		}

		public object GetEqualityObject(string equalName, params object[] addArgs)
		{
			return GetEqualityObject1(equalName, addArgs);
		}

		#endregion Method with Arguments

		#region Events
		/// <summary>
		/// Handlers live on ChangedWrapper, not in this class, so the wrapper must be assigned
		/// before anyone subscribes, unsubscribes or raises.
		/// </summary>
		virtual public event VoidFunctor<object, GenericObjectChangedEventArgs> Changed
		{
			add
			{
				ChangedWrapper.Event += value;
			}
			remove
			{
				ChangedWrapper.Event -= value;
			}
		}

		/// <summary>
		/// The sender is always this instance, whatever the caller.
		/// </summary>
		virtual public void RaiseEvent(GenericObjectChangedEventArgs eA)
		{
			ChangedWrapper.RaiseEvent(this, eA);
		}

		#endregion Events

	}
}
