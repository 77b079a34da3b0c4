using System;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
    /// <summary>
    /// Defines the signature for the simple version of PropertyChangedEventArgs.
    /// </summary>
    /// <typeparam name="T">Specifies the input-type of the property.</typeparam>
    /// <typeparam name="R">Specifies the return-type of the property.</typeparam>
    public class SimplePropertyChangedEventArgs<T, R> : PropertyChangedEventArgs<T, R>
    {
        /// <summary>
        /// Composes a new SimplePropertyChangedEventArg from a given PropertyChangedEventArgs.
        /// </summary>
        /// <typeparam name="M">Specifies the input-type of the property.</typeparam>
        /// <param name="eA">Specifies the PropertyChangedEventArgs to copy from.</param>
        /// <returns>Returns a SimplePropertyChangedEventArgs.</returns>
        public static SimplePropertyChangedEventArgs<T, R> CreateForAll<M>(PropertyChangedEventArgs<T, M> eA)
        {
            SimplePropertyChangedEventArgs<T, R> result = new SimplePropertyChangedEventArgs<T, R>();
            FillAdditionalInformationChanged<M>(result, eA);
            FillChanged<M>(result, eA);
            return result;
        }

        /// <summary>
        /// Copies AdditionalInformationChanged from a PropertyChangedEventArgs to a 
        /// SimplePropertyChangedEventArgs.
        /// </summary>
        /// <typeparam name="M">Specifies the input-type of the property.</typeparam>
        /// <param name="e">Specifies the SimplePropertyChangedEventArgs.</param>
        /// <param name="eA">Specifies the PropertyChangedEventArgs.</param>
        public static void FillAdditionalInformationChanged<M>(SimplePropertyChangedEventArgs<T, R> e, PropertyChangedEventArgs<T, M> eA)
        {
            if (eA == null || eA.AdditionalInformationChanged == null)
            {
                return;
            }
            // Collects every argument for which the source function returned true; here the
            // boolean argument of GetRelatedBackward selects that true set.
            System.Collections.Generic.IEnumerable<string> c = eA.AdditionalInformationChanged.GetRelatedBackward(true);
            if (c != null)
            {
                // Builds a new mapping from those names to true, so the copy no longer depends on
                // the source event arguments.
                ExtendedDictionaryBiDir<string, bool> aICFunctor = new ExtendedDictionaryBiDir<string, bool>();
                foreach (string v in c)
                {
                    aICFunctor[v] = true;
                }
                e.SetAdditionalInformationChanged(aICFunctor);
            }
        }

        /// <summary>
        /// Copies Changed from a PropertyChangedEventArgs to a 
        /// SimplePropertyChangedEventArgs.
        /// </summary>
        /// <typeparam name="M">Specifies the input-type of the property.</typeparam>
        /// <param name="e">Specifies the SimplePropertyChangedEventArgs.</param>
        /// <param name="eA">Specifies the PropertyChangedEventArgs.</param>
        public static void FillChanged<M>(SimplePropertyChangedEventArgs<T, R> e, PropertyChangedEventArgs<T, M> eA)
        {
            // A null source or null Changed leaves m_Changed unset, so Changed stays null on the
            // result.
            if (eA == null || eA.Changed == null)
            {
                return;
            }
            // Same as the additional-information copy, but keyed by the property's input type T.
            System.Collections.Generic.IEnumerable<T> c = eA.Changed.GetRelatedBackward(true);
            if (c != null)
            {
                ExtendedDictionaryBiDir<T, bool> aICFunctor = new ExtendedDictionaryBiDir<T, bool>();
                foreach (T v in c)
                {
                    aICFunctor[v] = true;
                }
                e.SetChanged(aICFunctor);
            }
        }

        private IFunction<string, bool> m_AdditionalInformationChanged;
        /// <summary>
        /// Gets the AdditionalInformationChanged.
        /// </summary>
        public override IFunction<string, bool> AdditionalInformationChanged
        {
            get { return m_AdditionalInformationChanged; }
        }
        /// <summary>
        /// Sets a new AdditionalInformationChanged.
        /// </summary>
        /// <param name="f">Specifies the new AdditionalInformationChanged.</param>
        public void SetAdditionalInformationChanged(IFunction<string, bool> f)
        {
            m_AdditionalInformationChanged = f;
        }

        private IFunction<T, bool> m_Changed;
        /// <summary>
        /// Gets the Changed property.
        /// </summary>
        public override IFunction<T, bool> Changed
        {
            get { return m_Changed; }
        }
        /// <summary>
        /// Sets a new Changed.
        /// </summary>
        /// <param name="f">Specifies the new Changed.</param>
        public void SetChanged(IFunction<T, bool> f)
        {
            m_Changed = f;
        }
    }

    /// <summary>
    /// Defines the signature for the generic object property.
    /// </summary>
    /// <typeparam name="T">Specifies the input-type of the property.</typeparam>
    /// <typeparam name="R">Specifies the return-type of the property.</typeparam>
	public class GenericObjectProperty<T, R> : SimpleProperty<T, R>
    {
        private string m_PropName;
        private System.Collections.IList m_AddArgs;
        private ExposedObjectsManager<IGenericObject> m_ExposedObjectsManager;

        /// <summary>
        /// Constructor to use propname and additional arguments for a generic object.
        /// </summary>
        /// <param name="propname">Specifies the name of the property.</param>
        /// <param name="addArgs">Specifies additional arguments for the object.</param>
        public GenericObjectProperty(string propname, System.Collections.IList addArgs)
        {
            ExtendedDictionary<string, object> dict = new ExtendedDictionary<string,object>();
            
            // Additional information is kept in a private per-instance dictionary reached through
            // its Apply and Set methods.
            AdditionalInformationFunctor = dict.Apply;
            SetAdditionalInformationFunctor = dict.Set;

            m_PropName = propname;
            m_AddArgs = addArgs;

            // The getter, setter, settable and type queries are all routed to the handlers below,
            // which forward to IGenericObject.
            SetGetterFunction(Apply);
            SetSetterFunction(Set);
            SetSettableFunction(IsSettable);
            SetValueTypeFunction(ValueType);

            // Tracks which objects have this property's change handler attached; Expose adds the
            // handler and UnExpose removes it.
            m_ExposedObjectsManager = new ExposedObjectsManager<IGenericObject>();
            m_ExposedObjectsManager.ExposeFunctor = Expose;
            m_ExposedObjectsManager.UnExposeFunctor = UnExpose;            
        }

        /// <summary>
        /// Applies the property to the given object.
        /// </summary>
        /// <param name="t">Specifies the object for which to get the property.</param>
        /// <returns>The property of the object.</returns>
        private R Apply(T t)
        {
            // A value that is not an IGenericObject gives default(R) and is not watched for
            // changes.
            IGenericObject iObj = t as IGenericObject;
            if (iObj == null)
            {
                return default(R);
            }
            // Reading the value subscribes to the object's Changed event, so a later change can
            // raise this property's event.
            m_ExposedObjectsManager.Expose(iObj);
            // The cast throws InvalidCastException if the object returns a value that is not an R.
            return (R)iObj.GetPropertyValue1(m_PropName, m_AddArgs);
        }

        /// <summary>
        /// Sets the value of the property.
        /// </summary>
        /// <param name="p">Specifies the pair representing the object and its property.</param>
        /// <returns>Returns false if the object could not be casted to IGenericObject, else the result of the setter.</returns>
        private bool Set(Pair<T, R> p)
        {
            IGenericObject iObj = p.First as IGenericObject;
            if (iObj == null)
            {
                return false;
            }
            // Set does not expose the object; a write alone does not subscribe to its changes.
            return iObj.SetPropertyValue1(m_PropName, p.Second, m_AddArgs);
        }

        /// <summary>
        /// Returns whether the property of the given object is settable.
        /// </summary>
        /// <param name="t">Specifies the object.</param>
        /// <returns>Returns a Bool3 for the settable property.</returns>
        private Bool3 IsSettable(T t)
        {
            IGenericObject iObj = t as IGenericObject;
            if (iObj == null)
            {
                return Bool3.False;
            }
            m_ExposedObjectsManager.Expose(iObj);
            return iObj.GetPropertyIsSettable1(m_PropName, m_AddArgs);
        }

        /// <summary>
        /// Returns the IType of the property for the given object.
        /// </summary>
        /// <param name="t">Specifies the object.</param>
        /// <returns>Returns the IType of the property. Returns null if the 
        /// given object was not suitable.</returns>
        private IType ValueType(T t)
        {
            IGenericObject iObj = t as IGenericObject;
            if (iObj == null)
            {
                return null;
            }
            m_ExposedObjectsManager.Expose(iObj);
            return iObj.GetPropertyType1(m_PropName, m_AddArgs);
        }

        /// <summary>
        /// Registers an event handler for Changed.
        /// </summary>
        /// <param name="gO">Specifies the generic obect to register the event handler.</param>
        private void Expose(IGenericObject gO)
        {
            gO.Changed += new VoidFunctor<object, GenericObjectChangedEventArgs>(GenericObjectChangedEventHandler);
        }

        /// <summary>
        /// Removes an event handler.
        /// </summary>
        /// <param name="gO">Specifies the generic object to remove the event handler.</param>
        private void UnExpose(IGenericObject gO)
        {
            // Removing the handler through a new delegate works because delegates are equal when
            // they have the same target and method.
            gO.Changed -= new VoidFunctor<object, GenericObjectChangedEventArgs>(GenericObjectChangedEventHandler);
        }

        /// <summary>
        /// Handles the event if something changes.
        /// </summary>
        /// <param name="sender">Specifies the sender who raised the event.</param>
        /// <param name="eA">Specifies additional arguments.</param>
        private void GenericObjectChangedEventHandler(object sender, GenericObjectChangedEventArgs eA)
        {
            // The first change detaches the handler from every watched object; each object is
            // watched again only after its next read.
            m_ExposedObjectsManager.UnExposeAll();
            // Raised with null arguments, so handlers get no detail about what changed.
            RaiseEvent(null);
        }
    }
}
