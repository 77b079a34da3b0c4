/*
 * Presents one value of type T as a generic object whose named properties are looked up by a
 * functor returning IProperty<T, R>. Reads apply the property's getter, settable or type function
 * to the stored value. Writes apply its setter to a pair of the value and the new R. Reads mark
 * the looked-up property as exposed through ExposedObjectsManager, and writes do not. A property
 * change unexposes everything and raises the object's event. Children and equality objects come
 * from optional functors.
 */
using System;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.AbstractGeneration;
using torneTec.Common.Foundation.BasicDataStructures.Exposed;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.GenericObject
{
  using CommonValue = System.Object;

  public partial class PropertyBasedGenericObject<T, R> : GenericObjectBase
  {
    Functor<string, IProperty<T, R>> m_PropertyFunctor;
    T m_Value;
    ExposedObjectsManager<IProperty<T, R>> m_ExposedPropertiesManager;
    Functor<IGenericObject, string, System.Collections.IList, IEnumerable<object>> m_ChildrenFunctor;
    Functor<IGenericObject, string, System.Collections.IList, CommonValue> m_EqualityObjectFunctor;

    public Functor<IGenericObject, string, System.Collections.IList, IEnumerable<object>> ChildrenFunctor
    {
      get { return m_ChildrenFunctor; }
      set { m_ChildrenFunctor = value; }
    }

    public Functor<IGenericObject, string, System.Collections.IList, CommonValue> EqualityObjectFunctor
    {
      get { return m_EqualityObjectFunctor; }
      set { m_EqualityObjectFunctor = value; }
    }

    /// <summary>
    /// The property functor is called without a null check in every lookup, so it must not be null.
    /// </summary>
    public PropertyBasedGenericObject(Functor<string, IProperty<T, R>> propertyFunctor, T value)
      : base()
    {
      m_PropertyFunctor = propertyFunctor;
      m_Value = value;
      m_ExposedPropertiesManager =
        new ExposedObjectsManager<IProperty<T, R>>();
      // The manager calls DoExpose and DoUnExpose as properties are exposed and unexposed.
      m_ExposedPropertiesManager.ExposeFunctor =
        new VoidFunctor<IProperty<T, R>>(DoExpose);
      m_ExposedPropertiesManager.UnExposeFunctor =
        new VoidFunctor<IProperty<T, R>>(DoUnExpose);
    }

    /// <summary>
    /// Returns null both when the name is unknown and when the property has no getter.
    /// </summary>
    public override CommonValue GetPropertyValue1(string propName, System.Collections.IList addArgs)
    {
      IProperty<T, R> p = GetProperty(propName, addArgs);
      if (p == null)
        return null;
      IFunction<T, R> g = p.GetterFunction;
      if (g == null)
        return null;
      return g.Apply(m_Value);
    }

    /// <summary>
    /// The value is cast to R, which throws on a value of another type. A false result means the
    /// name is unknown or the property has no setter. Otherwise the setter's own result is
    /// returned.
    /// </summary>
    public override bool SetPropertyValue1(string propName, CommonValue value, System.Collections.IList addArgs)
    {
      IProperty<T, R> p = GetPropertyNoExpose(propName, addArgs);
      if (p == null)
        return false;
      IFunction<Pair<T, R>, bool> s = p.SetterFunction;
      if (s == null)
        return false;
      return s.Apply(new Pair<T, R>(m_Value, (R)value));
    }

    /// <summary>
    /// An unknown name gives False. A known property without a settable function gives Unknown, not
    /// False.
    /// </summary>
    public override Bool3 GetPropertyIsSettable1(string propName, System.Collections.IList addArgs)
    {
      IProperty<T, R> p = GetProperty(propName, addArgs);
      if (p == null)
        return Bool3.False;
      IFunction<T, Bool3> s = p.SettableFunction;
      if (p.SettableFunction == null)
        return Bool3.Unknown;
      return s.Apply(m_Value);
    }

    public override IType GetPropertyType1(string propName, System.Collections.IList addArgs)
    {
      IProperty<T, R> p = GetProperty(propName, addArgs);
      if (p == null)
        return null;
      IFunction<T, IType> t = p.ValueTypeFunction;
      if (t == null)
        return null;
      return t.Apply(m_Value);
    }

    public override IEnumerable<CommonValue> GetChildren1(string hierName, System.Collections.IList addArgs)
    {
      // Reads the field once, so the null check and the call use the same delegate.
      Functor<IGenericObject, string, System.Collections.IList, IEnumerable<CommonValue>> childrenF = m_ChildrenFunctor;
      if (childrenF == null)
        return new Enumerable.EmptyEnumerable<CommonValue>();
      return childrenF(this, hierName, addArgs);
    }

    // Returns a specifier to the entity that is embodied by the equalName.
    public override CommonValue GetEqualityObject1(string equalName, System.Collections.IList addArgs)
    {
      // Falls through in order: the custom functor if set, then the property object if the name
      // resolves, and otherwise this object.
      Functor<IGenericObject, string, System.Collections.IList, CommonValue> equalF = m_EqualityObjectFunctor;
      if (equalF != null)
        return equalF(this, equalName, addArgs);
      IProperty<T, R> p = m_PropertyFunctor(equalName);
      if (p != null)
      {
        return p;
      }
      return this;
    }

    IProperty<T, R> GetProperty(string propName, System.Collections.IList addArgs)
    {
      IProperty<T, R> p = GetPropertyNoExpose(propName, addArgs);
      if (p != null)
      {
        m_ExposedPropertiesManager.Expose(p);
      }

      return p;
    }

    /// <summary>
    /// The extra arguments are not used in the lookup, and only the name selects the property.
    /// </summary>
    IProperty<T, R> GetPropertyNoExpose(string propName, System.Collections.IList addArgs)
    {
      IProperty<T, R> p = m_PropertyFunctor(propName);
      return p;
    }

    /// <summary>
    /// Unexposes all properties before raising the event. Later reads go through GetProperty and
    /// expose them again.
    /// </summary>
    void PropertyChangedEventHandler(System.Object sender, PropertyChangedEventArgs<T, R> eA)
    {
      m_ExposedPropertiesManager.UnExposeAll();
      RaiseEvent(null);
    }
  }

}
