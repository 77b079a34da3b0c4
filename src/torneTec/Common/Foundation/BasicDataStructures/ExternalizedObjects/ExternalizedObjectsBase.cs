/*
 * Abstract base for adapters that expose properties, child hierarchies and equality comparers of
 * outside objects of type T by string name. Each public params method forwards its extra arguments
 * as an IList to the matching abstract method with the 1 suffix, which subclasses implement; a
 * call with no extra arguments passes an empty array. Change notification goes through the shared
 * ChangedWrapper field: subscriptions to Changed are added to its Event, and RaiseEvent fires it
 * with this object as sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.Base;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.ExternalizedObjects
{
    [Serializable]
    public abstract class ExternalizedObjectsBase<T> : DisposableBase, IExternalizedObjects<T>
    {
        /// <summary>
        /// Backs the Changed event; the event accessors and RaiseEvent all go through this one
        /// field.
        /// </summary>
        public EventWrapper<object, ExternalizedObjectsChangedEventArgs<T>> ChangedWrapper;

        // IExternalizedObjects<T>

        public abstract object GetPropertyValue1(T obj, string propName, IList addArgs);
        public abstract bool SetPropertyValue1(T obj, string propName, object value, IList addArgs);
        public abstract IType GetPropertyType1(T obj, string propName, IList addArgs);
        public abstract bool SetPropertyType1(T obj, string propName, IType type, IList addArgs);
        public abstract Bool3 GetPropertyIsSettable1(T obj, string propName, IList addArgs);

        public abstract IEnumerable<T> GetChildren1(T obj, string hierName, IList addArgs);
        public abstract bool SetChildren1(T obj, string hierName, IEnumerable<T> children, IList addArgs);
        public abstract IEqualityComparer<T> GetEqualityComparer1(string equalName, IList addArgs);

        /// <summary>
        /// The params array is passed on as it is, since object[] implements IList; the adapter
        /// receives the caller's array, not a copy.
        /// </summary>
        public object GetPropertyValue(T obj, string propName, params object[] addArgs)
        {
            return GetPropertyValue1(obj, propName, addArgs);
        }
        public bool SetPropertyValue(T obj, string propName, object value, params object[] addArgs)
        {
            return SetPropertyValue1(obj, propName, value, addArgs);
        }
        public IType GetPropertyType(T obj, string propName, params object[] addArgs)
        {
            return GetPropertyType1(obj, propName, addArgs);
        }
        public bool SetPropertyType(T obj, string propName, IType type, params object[] addArgs)
        {
            return SetPropertyType1(obj, propName, type, addArgs);
        }

        public Bool3 GetPropertyIsSettable(T obj, string propName, params object[] addArgs)
        {
            return GetPropertyIsSettable1(obj, propName, addArgs);
        }

        public IEnumerable<T> GetChildren(T obj, string hierName, params object[] addArgs)
        {
            return GetChildren1(obj, hierName, addArgs);
        }

        public bool SetChildren(T obj, string hierName, IEnumerable<T> children, params object[] addArgs)
        {
            return SetChildren1(obj, hierName, children, addArgs);
        }

        public IEqualityComparer<T> GetEqualityComparer(string equalName, params object[] addArgs)
        {
            return GetEqualityComparer1(equalName, addArgs);
        }

        /// <summary>
        /// By default add and remove only update ChangedWrapper.Event; being virtual, a subclass
        /// may route subscriptions differently.
        /// </summary>
        public virtual event VoidFunctor<object, ExternalizedObjectsChangedEventArgs<T>> Changed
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
        /// Subscribers receive this adapter as sender, whoever calls RaiseEvent.
        /// </summary>
        public virtual void RaiseEvent(ExternalizedObjectsChangedEventArgs<T> eA)
        {
            ChangedWrapper.RaiseEvent(this, eA);
        }
    }
}
