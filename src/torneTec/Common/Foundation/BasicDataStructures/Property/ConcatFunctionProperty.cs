/*
 * Adapts a property over M into a property over T by running each access through a T-to-M function
 * first and then through the wrapped property. The getter-style accessors (value type, value,
 * string) are built on each read by composing the wrapped property's function after m_Function.
 * The setter-style accessors map the pair's first component through m_Function and pass the value
 * on unchanged. Transactions and additional information go straight to the wrapped property.
 * Without a wrapped property the accessors return null, except SettableFunction, which then gives
 * a function answering False for every input; null also comes back when the wrapped property lacks
 * the matching function.
 */
using System;
using System.Linq;
using System.Text;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.BasicDataStructures.Functor;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
  /// <summary>
  /// Combines a function and a property, first converting to an intermediate type
  /// with the function, then applying the property to the result.
  /// </summary>
  public class ConcatFunctionProperty<T, M, R> : PropertyBase<T, R>
  {
    IFunction<T, M> m_Function;
    IProperty<M, R> m_Property;

    /// <summary>
    /// Handler for the wrapped property's change events; the incoming args are typed over M and do
    /// not fit the T-typed args of this property, so the change is re-raised with null args.
    /// </summary>
    void RaiseEvent(object sender, PropertyChangedEventArgs<M, R> eA)
    {
      RaiseEvent(null);
    }

    /// <summary>
    /// Transactions are held entirely by the wrapped property; without one this is a no-op and
    /// EndTransaction returns null, so no undo record is produced.
    /// </summary>
    public override void BeginTransaction(bool undoRequested)
    {
      if (m_Property == null) return;
      m_Property.BeginTransaction(undoRequested);
    }

    public override IUndo EndTransaction()
    {
      if (m_Property == null) return null;
      return m_Property.EndTransaction();
    }

    public override object AdditionalInformation(string name)
    {
      if (m_Property == null) return null;
      return m_Property.AdditionalInformation(name);
    }

    public override bool SetAdditionalInformation(string name, object v)
    {
      if (m_Property == null) return false;
      return m_Property.SetAdditionalInformation(name, v);
    }

    public override IFunction<T, IType> ValueTypeFunction
    {
      get 
      {
        if ((m_Property == null) || (m_Property.ValueTypeFunction == null))
          return null;
        // ConcatFunctions takes the later function first: the result runs m_Function on t, then
        // the property's value-type function on that M.
        IFunction<T, IType> ret 
          = new ConcatFunctions<T, M, IType>(m_Property.ValueTypeFunction, m_Function);
        return ret;
      }
    }

    public override IFunction<T, R> GetterFunction 
    {
      get 
      {
        if ((m_Property == null) || (m_Property.GetterFunction == null))
          return null;
        // Same composition as ValueTypeFunction: t goes to m_Function(t), and the property getter
        // turns that M into the R.
        IFunction<T, R> ret 
          = new ConcatFunctions<T, M, R>(m_Property.GetterFunction, m_Function);
        return ret;
      }
    }

    public override IFunction<Pair<T, R>, bool> SetterFunction 
    {
      get 
      {
        if ((m_Property == null) || (m_Property.SetterFunction == null))
          return null;

        // Lifts m_Function onto pairs, so (t, r) becomes (m_Function(t), r) with the value
        // untouched, and the wrapped setter receives the M it expects together with the new value.
        Functor<Pair<T, R>, Pair<M, R>> f0 
          = new PairComponentFunctor<T, M, R, R>(m_Function.Apply, 
            Identity<R>.Apply).Apply;
        IFunction<Pair<T, R>, Pair<M, R>> cFct 
          = new SimpleFunction<Pair<T, R>, Pair<M, R>>(f0);
        IFunction<Pair<T, R>, bool> ret 
          = new ConcatFunctions<Pair<T, R>, Pair<M, R>, bool>(
            m_Property.SetterFunction, cFct);
        return ret;
      }
    }

    public override IFunction<T, Bool3> SettableFunction 
    {
      get 
      {
        // With no property or function, a constant False function is returned instead of null; a
        // property without a settable function yields null below.
        if ((m_Property == null) || (m_Function == null))
        {
          SimpleFunction<T, Bool3> fct0 
            = new SimpleFunction<T,Bool3>(delegate(T t) { return Bool3.False; });
          return fct0;
        }
        IFunction<M, Bool3> sF1 = m_Property.SettableFunction;
        if (sF1 == null)
          return null;
        SimpleFunction<T, Bool3> fct1 
          = new SimpleFunction<T, Bool3>(delegate(T t) { return sF1.Apply(m_Function.Apply(t)); });
        return fct1;
      }

      // SettableFunction is derived from the wrapped parts, so assigning it is rejected with an
      // exception.
      set { throw new Exception("Setting SettableFunction not supported"); }
    }

    public override IFunction<T, string> StringGetterFunction
    {
      get
      {
        if ((m_Property == null) || (m_Property.StringGetterFunction == null))
          return null;
        IFunction<T, string> ret
          = new ConcatFunctions<T, M, string>(m_Property.StringGetterFunction, m_Function);
        return ret;
      }
    }

    public override IFunction<Pair<T, string>, bool> StringSetterFunction
    {
      get
      {
        if ((m_Property == null) || (m_Property.StringSetterFunction == null))
          return null;
        // Same pair lifting as SetterFunction, applied to the string form: (t, s) becomes
        // (m_Function(t), s).
        Functor<Pair<T, string>, Pair<M, string>> f0
          = new PairComponentFunctor<T, M, string, string>(m_Function.Apply, 
            Identity<string>.Apply).Apply;
        IFunction<Pair<T, string>, Pair<M, string>> cFct
          = new SimpleFunction<Pair<T, string>, Pair<M, string>>(f0);
        IFunction<Pair<T, string>, bool> ret
          = new ConcatFunctions<Pair<T, string>, Pair<M, string>, bool>(
            m_Property.StringSetterFunction, cFct);
        return ret;
      }
    }

    public override string ToString()
    {
      // Produces e.g. ConcatFunctionProperty<Int32, String, Double>(p, f);
      // StringBuilder.Append(object) appends nothing for a null property or function.
      StringBuilder sb = new StringBuilder();
      sb.Append("ConcatFunctionProperty<");
      sb.Append(typeof(T).Name);
      sb.Append(", ");
      sb.Append(typeof(M).Name);
      sb.Append(", ");
      sb.Append(typeof(R).Name);
      sb.Append(">(");
      sb.Append(m_Property);
      sb.Append(", ");
      sb.Append(m_Function);
      sb.Append(")");
      return sb.ToString();
    }
   }
}
