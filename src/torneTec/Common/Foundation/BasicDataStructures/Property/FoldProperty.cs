/*
 * Lifts a property defined on items of type T1 to a property on a container T: an extractor turns
 * T into a sequence of items, and the inner property's getter, setter, settable and value-type
 * functions are folded across them. Reading yields a value only when all items agree. Otherwise it
 * yields ExceptionValue. Connect and UnConnect, installed as ChangedWrapper's functors, subscribe
 * to and unsubscribe from the inner property's change event. Additional information is kept in a
 * dictionary whose default function forwards to the inner property.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Property;

public class FoldProperty<T, T1, R, R1>: SimpleProperty<T, R>
{
    private IProperty<T1, R1> m_FoldedProperty;
    
    /// <summary>
    /// Maps a T to its items; a null result makes every operation return its failure value.
    /// </summary>
    private Functor<T, IEnumerable<T1>> m_ValueExtractorFunctor;

    /// <summary>
    /// Returned by Apply for a null or empty sequence, a missing inner getter, or items whose
    /// values differ; it is default(R) until set.
    /// </summary>
    private R m_ExceptionValue;

    public R ExceptionValue
    {
        get => m_ExceptionValue;
        set => m_ExceptionValue = value;
    }
    
    /// <summary>
    /// Used when no extractor is passed: T itself serves as the sequence if it implements
    /// IEnumerable&lt;T1&gt;, otherwise the result is null.
    /// </summary>
    private IEnumerable<T1>? DefaultValueExtractor(T t)
    {
        return t as IEnumerable<T1>;
    }
    
    public FoldProperty(IProperty<T1, R1> foldedProperty, Functor<T, IEnumerable<T1>> valueExtractorFunctor)
    {
        m_FoldedProperty = foldedProperty;
        if (valueExtractorFunctor == null)
        {
            valueExtractorFunctor = this.DefaultValueExtractor;
        }

        m_ValueExtractorFunctor = valueExtractorFunctor;

        ChangedWrapper.ConnectFunctor = Connect;
        ChangedWrapper.UnConnectFunctor = UnConnect;

        SetGetterFunction(Apply);
        // A setter is installed only if the inner property has one at construction time.
        if (foldedProperty.SetterFunction != null)
        {
            SetSetterFunction(Set);
        }
        SetSettableFunction(Settable);
        SetValueTypeFunction(ValueType);

        var ed = new ExtendedDictionary<string, object>();
        ed.SetDefaultFunction((name) => m_FoldedProperty.AdditionalInformation(name));
        AdditionalInformationFunctor = ed.Apply;
        SetAdditionalInformationFunctor = ed.Set;

    }

    private void Connect(object dummy)
    {
        m_FoldedProperty.Changed += FoldedPropertyEventHandler;
    }

    private void UnConnect(object dummy)
    {
        m_FoldedProperty.Changed -= FoldedPropertyEventHandler;
    }

    private void FoldedPropertyEventHandler(object sender, PropertyChangedEventArgs<T1, R1> eA)
    {
        // Each inner change raises this property's event with a null argument.
        RaiseEvent(null);
    }

    public R Apply(T t)
    {
        var ts = m_ValueExtractorFunctor(t);
        if (ts == null)
        {
            return m_ExceptionValue;
        }

        var functor = m_FoldedProperty.GetterFunction;
        if (functor == null)
        {
            return m_ExceptionValue;
        }

        // Items giving 3, 3, 3 yield 3; items giving 3, 4 return ExceptionValue at the second
        // item, because values are compared with object.Equals.
        var first = true;
        R1 firstValue = default(R1);
        foreach (var ti in ts)
        {
            if (first)
            {
                firstValue = functor.Apply(ti);
                first = false;
            }
            else
            {
                var r = functor.Apply(ti);
                if (! Equals(firstValue, r))
                {
                    return m_ExceptionValue;
                }
            }
        }

        if (first)
        {
            return m_ExceptionValue;
        }

        // The R1 value is boxed and cast to R, which throws unless its runtime type is compatible
        // with R.
        return (R)(object) firstValue; // Damn Generix!!!
    }

    /// <summary>
    /// Combines the items with &amp;=; a missing inner function gives Unknown, a null sequence
    /// gives False and an empty sequence gives True, and the loop stops at the first result that
    /// makes the combination false.
    /// </summary>
    public Bool3 Settable(T t)
    {
        var functor = m_FoldedProperty.SettableFunction;
        if (functor == null)
        {
            return Bool3.Unknown;
        }

        var ts = m_ValueExtractorFunctor(t);
        if (ts == null)
        {
            return Bool3.False;
        }

        Bool3 bb = Bool3.True;
      
        foreach (var ti in ts)
        {
            bb &= functor.Apply(ti);
            if (bb.IsFalse)
            {
                return Bool3.False;
            }
        }

        return bb;
    }

    /// <summary>
    /// Writes the same value to every item; all items are attempted even after one fails, the
    /// result is true only if each inner set returned true, and an empty sequence gives true.
    /// </summary>
    public bool Set(Pair<T, R> p)
    {
        var functor = m_FoldedProperty.SetterFunction;
        if (functor == null)
        {
            return false;
        }

        var t = p.First;
        
        var ts = m_ValueExtractorFunctor(t);
        if (ts == null)
        {
            return false;
        }

        // Throws unless the runtime type of the value is compatible with R1.
        var r = (R1)(object)p.Second;

        bool result = true;
        
        foreach(var ti in ts)
        {
            result &= functor.Apply(new Pair<T1, R1>(ti, r));
        }

        return result;
    }

    /// <summary>
    /// The type comes from the first item only; it is null when the inner function is missing or
    /// the sequence is null or empty.
    /// </summary>
    public IType? ValueType(T t)
    {
        var functor = m_FoldedProperty.ValueTypeFunction;
        if (functor == null)
        {
            return null;
        }

        var ts = m_ValueExtractorFunctor(t);
        if (ts == null)
        {
            return null;
        }

        foreach (var ti in ts)
        {
            return functor.Apply(ti);
        }

        return null;
    }

    private object? ail(string name)
    {
        return m_FoldedProperty.AdditionalInformation(name);
    }


}
