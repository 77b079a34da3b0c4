/*
 * Composes a T-to-M stage and an M-to-R stage into one property over T. Reading applies the inner
 * function and then the outer function. The constructor wires the getter, settability, setter and
 * value-type functions to private methods that copy the stage fields into locals before use.
 * Writing takes one of two routes: with an outer set function, the new R is mapped back to M and
 * written through the inner property's setter; otherwise the inner function locates the M and the
 * outer property's setter writes R there. Plain functions can be supplied for either stage, and
 * are then wrapped in properties whose only assigned function is the getter.
 */
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Functor;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
  /// <summary>
  /// A property that links an outer and inner property.
  /// </summary>
  public partial class ConcatProperties<T, M, R> : SimpleProperty<T, R>
  {
    /// <summary>
    /// Reads use only the function fields; the property fields serve settability, writing and, for
    /// the outer stage, the value type.
    /// </summary>
    IProperty<T, M> m_InnerProperty;
    IFunction<T, M> m_InnerFunction;

    IProperty<M, R> m_OuterProperty;
    IFunction<M, R> m_OuterFunction;

    /// <summary>
    /// When set, writes bypass the outer property and go into the inner property, after mapping R
    /// back to M.
    /// </summary>
    IFunction<R, M> m_OuterSetFunction;

    public void SetInnerFunction(IFunction<T, M> fct)
    {
      // The wrapper property has only its getter assigned; it becomes the inner stage through
      // SetInnerProperty.
      SimpleProperty<T, M> prop = new SimpleProperty<T, M>();
      prop.GetterFunction = fct;
      SetInnerProperty(prop);
    }

    public void SetInnerFunction(Functor<T, M> f)
    {
      SetInnerFunction(new SimpleFunction<T, M>(f));
    }

    public void SetOuterFunction(IFunction<M, R> fct)
    {
      SimpleProperty<M, R> prop = new SimpleProperty<M, R>();
      prop.GetterFunction = fct;
      SetOuterProperty(prop);
    }

    public void SetOuterFunction(Functor<M, R> f)
    {
      SetOuterFunction(new SimpleFunction<M, R>(f));
    }

    public void SetOuterSetFunction(IFunction<R, M> fct)
    {
      DisposableBase.ReplaceAndReferenceCount(ref m_OuterSetFunction, fct);
    }

    public void SetOuterSetFunction(Functor<R, M> f)
    {
      SetOuterSetFunction(new SimpleFunction<R, M>(f));
    }


    public ConcatProperties()
    {
      // All four functions are bound to private methods that read the stage fields at each call,
      // so stages can be set or replaced after construction. SetValueTypeFunction(GetType) binds
      // the private GetType(T) overload, since object.GetType takes no argument.
      SetGetterFunction(Apply);
      SetSettableFunction(IsSettable);
      SetSetterFunction(DoSet);
      SetValueTypeFunction(GetType);
    }

    /// <summary>
    /// An inner change can alter any value of this property, so the inner event's Changed data is
    /// copied; the additional-information map starts as a fresh empty dictionary.
    /// </summary>
    void InnerPropertyEventHandler(object sender, PropertyChangedEventArgs<T, M> e)
    {
      SimplePropertyChangedEventArgs<T, R> e2 = new SimplePropertyChangedEventArgs<T, R>();
      e2.SetAdditionalInformationChanged(new ExtendedDictionary<string, bool>());
      if (e != null)
        e2.SetChanged(e.Changed);
      RaiseEvent(e2);
    }

    void OuterPropertyEventHandler(object sender, PropertyChangedEventArgs<M, R> e)
    {
      // Unlike the inner handler, no Changed data is copied from the outer event.
      SimplePropertyChangedEventArgs<T, R> e2 = new SimplePropertyChangedEventArgs<T, R>();
      e2.SetAdditionalInformationChanged(new ExtendedDictionary<string, bool>());
      RaiseEvent(e2);
    }

    private R Apply(T t)
    {
      // Fields are copied into locals so the null check and the calls use the same instances even
      // if a stage is replaced meanwhile. Example: inner t to t.Length and outer m to m * 2 map
      // "abc" to 6; a missing stage gives default(R).
      IFunction<T, M> innerFunction = m_InnerFunction;
      IFunction<M, R> outerFunction = m_OuterFunction;
      if ((innerFunction == null) || (outerFunction == null))
        return default(R);
      M m = innerFunction.Apply(t);
      return outerFunction.Apply(m);
    }

    /// <summary>
    /// An explicit SettableFunction answer wins; lacking one, a property without a setter is False,
    /// and one with a setter is Unknown, since its bool result may still refuse a given value.
    /// </summary>
    private Bool3 PropertyIsSettable<X, Y>(IProperty<X, Y> prop, X v)
    {
      IFunction<X, Bool3> isSettableFunction = prop.SettableFunction;
      if (isSettableFunction != null)
        return isSettableFunction.Apply(v);
      IFunction<Pair<X, Y>, bool> setter = prop.SetterFunction;
      if (setter == null)
        return Bool3.False;
      return Bool3.Unknown;
    }

    private Bool3 IsSettable(T t)
    {
      IProperty<T, M> innerProperty = m_InnerProperty;
      if (innerProperty == null)
        return Bool3.False;
      IFunction<R, M> outerSetFunction = m_OuterSetFunction;
      // Settability follows the route DoSet takes: with an outer set function the inner property
      // decides at t, otherwise the outer property decides at the M the inner function yields.
      if (outerSetFunction != null)
        return PropertyIsSettable<T, M>(innerProperty, t);
      IFunction<T, M> innerFunction = m_InnerFunction;
      IProperty<M, R> outerProperty = m_OuterProperty;
      if ((innerFunction == null) || (outerProperty == null))
        return Bool3.False;
      M m = innerFunction.Apply(t);
      // m_OuterProperty is checked for null here, as in DoSet.
      return PropertyIsSettable<M, R>(outerProperty, m);
    }

    private bool DoSet(Pair<T, R> p)
    {
      IProperty<T, M> innerProperty = m_InnerProperty;
      if (innerProperty == null) return false;
      IFunction<R, M> outerSetFunction = m_OuterSetFunction;
      if (outerSetFunction != null)
      {
        IFunction<Pair<T, M>, bool> innerSetter = innerProperty.SetterFunction;
        if (innerSetter == null) return false;
        // Example: with outer set function r to r / 2, setting (t, 6) writes (t, 3) through the
        // inner setter.
        M outerT = outerSetFunction.Apply(p.Second);
        return innerSetter.Apply(new Pair<T, M>(p.First, outerT));
      }
      IFunction<T, M> innerFunction = m_InnerFunction;
      IProperty<M, R> outerProperty = m_OuterProperty;
      if ((innerFunction == null) || (outerProperty == null)) return false;
      IFunction<Pair<M, R>, bool> outerSetter = outerProperty.SetterFunction;
      if (outerSetter == null) return false;
      // Here the inner stage is only read: its result picks the M whose R the outer setter writes,
      // so (t, r) becomes (inner(t), r).
      return outerSetter.Apply(new Pair<M, R>(m_InnerFunction.Apply(p.First), p.Second));
    }

    /// <summary>
    /// Reports the outer property's value type at the M reached from t; a missing stage or
    /// value-type function gives null.
    /// </summary>
    private IType GetType(T t)
    {
      IFunction<T, M> innerFunction = m_InnerFunction;
      IProperty<M, R> outerProperty = m_OuterProperty;
      if ((innerFunction == null) || (outerProperty == null))
        return null;
      IFunction<M, IType> vtf = outerProperty.ValueTypeFunction;
      if (vtf == null)
        return null;
      return vtf.Apply(innerFunction.Apply(t));
    }

  }
}
