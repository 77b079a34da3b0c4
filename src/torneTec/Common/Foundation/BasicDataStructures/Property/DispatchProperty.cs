/*
 * Forwards each property operation to a property chosen per input: the dispatcher is called with
 * the T, or the pair's first component, at every access, and the chosen property's matching
 * function does the work. The constructor builds all six accessor functions with GenerateFunction
 * around private helpers that receive the input and the dispatched property. Reading helpers and
 * Settable call RegisterWithProperty on the property they used, while the setters do not.
 * ReleaseProperties runs whenever a change event is received and on Dispose. A missing function on
 * the chosen property yields default(R), null, false or a Bool3 fallback.
 */
using System.Linq;
using System.Text;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
  /// <summary>Represents a DispatchProperty. A DispatchProperty performs its outgoing 
  /// transformations in dependency of the incoming objects.
  /// </summary>
  public partial class DispatchProperty<T, R> : SimpleProperty<T, R> 
  {
    /// <summary>
    /// Release comes before forwarding, so reads made by listeners during the event call
    /// RegisterWithProperty again for whatever property the dispatcher then returns.
    /// </summary>
    public override void RaiseEvent(object sender, PropertyChangedEventArgs<T, R> e)
    {
      ReleaseProperties();
      RaiseEvent(e);
    }

    private IFunction<T, V> GenerateFunction<V>(Functor<T, IProperty<T, R> , V> f)
    {
      // The dispatcher runs at each call, not once when the function is built, so the chosen
      // property can differ from one input to the next.
      Functor<T, V> lfunc = delegate(T t)
      {
        IProperty<T, R> prop = m_Dispatcher(t);
        return f(t, prop);
      };
      SimpleFunction<T, V> sf 
        = new SimpleFunction<T, V>(lfunc);
      return sf;
    }

    private IFunction<Pair<T, V>, bool> GenerateFunction<V>(Functor<Pair<T, V>, IProperty<T, R> , bool> f)
    {
      // Setter variant: dispatches on the pair's first component, so the T alone picks the
      // property, whatever value is being written.
      Functor<Pair<T, V>, bool> lfunc = delegate(Pair<T, V> p)
      {
        IProperty<T, R> prop = m_Dispatcher(p.First);
        return f(p, prop);
      };
      SimpleFunction<Pair<T, V>, bool> sf 
        = new SimpleFunction<Pair<T, V>,bool>(lfunc);
      return sf;
    }

    private IType GetValueType(T t, IProperty<T, R> prop)
    {
      IFunction<T, IType> vtf = prop.ValueTypeFunction;
      if (vtf == null) return null;
      // Registration happens only when the property can answer; a property lacking this function
      // is not registered.
      RegisterWithProperty(prop);
      return vtf.Apply(t);
    }

    private R GetValue(T t, IProperty<T, R> prop)
    {
      IFunction<T, R> getter = prop.GetterFunction;
      if (getter == null) return default(R);
      RegisterWithProperty(prop);
      return getter.Apply(t);
    }

    private bool SetValue(Pair<T, R> p, IProperty<T, R> prop)
    {
      // Writes pass through without RegisterWithProperty; false means the chosen property has no
      // setter or its setter refused the value.
      IFunction<Pair<T, R>, bool> setter = prop.SetterFunction;
      if (setter == null) return false;
      return setter.Apply(p);
    }

    private Bool3 Settable(T t, IProperty<T, R> prop)
    {
      IFunction<T, Bool3> isSettable = prop.SettableFunction;
      // Unlike the other readers, this registers before checking, so the property is registered
      // even when the answer is the False or Unknown fallback.
      RegisterWithProperty(prop);
      if (isSettable != null) return isSettable.Apply(t);
      IFunction<Pair<T, R>, bool> setter = prop.SetterFunction;
      if (setter == null) return Bool3.False;
      return Bool3.Unknown;
    }

    private string GetAsString(T t, IProperty<T, R> prop)
    {
      IFunction<T, string> getter = prop.StringGetterFunction;
      if (getter == null) return null;
      RegisterWithProperty(prop);
      return getter.Apply(t);
    }

    private bool SetAsString(Pair<T, string> p, IProperty<T, R> prop)
    {
      IFunction<Pair<T, string>, bool> setter = prop.StringSetterFunction;
      if (setter == null) return false;
      return setter.Apply(p);
    }

    Set<IProperty<T, R> > m_DispatchedProperties 
      = new Set<IProperty<T, R> >();

    public DispatchProperty(Functor<T, IProperty<T, R> > dispatcher)
    {
      m_Dispatcher = dispatcher;
      // The setter calls need explicit type arguments because V appears there only inside the
      // delegate's parameter type, which C# cannot infer from a method group.
      ValueTypeFunction = GenerateFunction<IType>(GetValueType);
      GetterFunction = GenerateFunction(GetValue);
      SetterFunction = GenerateFunction<R>(SetValue);
      SettableFunction = GenerateFunction(Settable);
      StringGetterFunction = GenerateFunction(GetAsString);
      StringSetterFunction = GenerateFunction<string>(SetAsString);
    }

    public override void Dispose()
    {
      // Dispatched properties are released before the base disposal runs.
      ReleaseProperties();
      base.Dispose();
    }

    Functor<T, IProperty<T, R> > m_Dispatcher;

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      // Produces e.g. DispatchProperty<Int32, String>(...) with the dispatcher appended through
      // its ToString, which for a delegate gives its type name.
      sb.Append("DispatchProperty<");
      sb.Append(typeof(T).Name);
      sb.Append(", ");
      sb.Append(typeof(R).Name);
      sb.Append(">(");
      sb.Append(m_Dispatcher);
      sb.Append(")");
      return sb.ToString();
    }
  }
}
