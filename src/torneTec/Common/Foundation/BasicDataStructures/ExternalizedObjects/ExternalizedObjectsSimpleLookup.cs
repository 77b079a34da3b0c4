using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.ExternalizedObjects
{
  /// <summary>
  /// Each operation looks up a handler per object, or per name for comparers. When no handler is
  /// found, a neutral result is returned: null, false, Unknown, an empty sequence or the default
  /// comparer.
  /// </summary>
  public class ExternalizedObjectsSimpleLookup<T> : ExternalizedObjectsBase<T>
  {
    private System.Collections.Generic.IEqualityComparer<T> equalityComparer;
    private ExtendedDictionary<T, Functor<T, string, IList, object>> getPropertyValueFunctors;
    private ExtendedDictionary<T, Functor<T, string, object, IList, bool>> setPropertyValueFunctors;
    private ExtendedDictionary<T, Functor<T, string, IList, IType>> getPropertyTypeFunctors;
    private ExtendedDictionary<T, Functor<T, string, IType, IList, bool>> setPropertyTypeFunctors;
    private ExtendedDictionary<T, Functor<T, string, IList, Bool3>> getPropertyIsSettableFunctors;
    private ExtendedDictionary<T, Functor<T, string, IList, System.Collections.Generic.IEnumerable<T>>> getChildrenFunctors;
    private ExtendedDictionary<T, Functor<T, string, System.Collections.Generic.IEnumerable<T>, IList, bool>> setChildrenFunctors;
    private ExtendedDictionary<string, Functor<string, IList, System.Collections.Generic.IEqualityComparer<T>>> getEqualityComparerFunctors; 
    
    /// <summary>
    /// All per-object tables share the comparer chosen in the constructor, so object identity means
    /// the same thing in every table.
    /// </summary>
    private void InitExtendedDictionary<Q>(ref ExtendedDictionary<T,Q> eD)
    {
      eD = new ExtendedDictionary<T, Q>(equalityComparer);
    }
    /// <summary>
    /// Comparer handlers are keyed by name, so this table uses the dictionary's own default string
    /// keying, not the object comparer.
    /// </summary>
    private void InitExtendedDictionary1<Q>(ref ExtendedDictionary<string, Q> eD)
    {
      eD = new ExtendedDictionary<string, Q>();
    }

    /// <summary>
    /// This is the fallback when a getter has no handler; it ignores its arguments and always
    /// yields null.
    /// </summary>
    private object NoMethod(T obj, string propName)
    {
      return null;
    }
    /// <summary>
    /// Sets a GetPropertyValue implementation method for a given object.
    /// </summary>
    public void SetGetPropertyValueFunctor(T obj, Functor<T, string, IList, object> f)
    {
      // A handler registered per object is stored under that object and is looked up with the
      // object comparer.
      getPropertyValueFunctors[obj] = f;
    }
    /// <summary>
    /// sets a default GetPropertyValue implementation if no object specific method
    /// is available.
    /// </summary>
    public void SetGetPropertyValueFunctor(Functor<T, Functor<T, string, IList, object>> f, bool cache)
    {
      // The default function receives the object and returns the handler for it. With cache set,
      // that computed handler is stored so the default is not asked again for the same object.
      getPropertyValueFunctors.SetDefaultFunction(f);
      getPropertyValueFunctors.CacheCaculatedValue = cache;
    }
    /// <summary>
    /// Sets a SetPropertyValue implementation method for a given object.
    /// </summary>
    public void SetSetPropertyValueFunctor(T obj, Functor<T, string, object, IList, bool> f)
    {
      setPropertyValueFunctors[obj] = f;
    }
    /// <summary>
    /// sets a default SetPropertyValue implementation if no object specific method
    /// is available.
    /// </summary>
    public void SetSetPropertyValueFunctor(Functor<T, Functor<T, string, object, IList, bool>> f, bool cache)
    {
      setPropertyValueFunctors.SetDefaultFunction(f);
      setPropertyValueFunctors.CacheCaculatedValue = cache;
    }
    /// <summary>
    /// Sets a GetPropertyType implementation method for a given object.
    /// </summary>
    public void SetGetPropertyTypeFunctor(T obj, Functor<T, string, IList, IType> f)
    {
      getPropertyTypeFunctors[obj] = f;
    }
    /// <summary>
    /// sets a default GetPropertyType implementation if no object specific method
    /// is available.
    /// </summary>
    public void SetGetPropertyTypeFunctor(Functor<T, Functor<T, string, IList, IType>> f, bool cache)
    {
      getPropertyTypeFunctors.SetDefaultFunction(f);
      getPropertyTypeFunctors.CacheCaculatedValue = cache;
    }
    /// <summary>
    /// Sets a SetPropertyType implementation method for a given object.
    /// </summary>
    public void SetSetPropertyTypeFunctor(T obj, Functor<T, string, IType, IList, bool> f)
    {
      setPropertyTypeFunctors[obj] = f;
    }
    /// <summary>
    /// sets a default SetPropertyType implementation if no object specific method
    /// is available.
    /// </summary>
    public void SetSetPropertyTypeFunctor(Functor<T, Functor<T, string, IType, IList, bool>> f, bool cache)
    {
      setPropertyTypeFunctors.SetDefaultFunction(f);
      setPropertyTypeFunctors.CacheCaculatedValue = cache;
    }

    /// <summary>
    /// Sets a GetPropertyIsSettable implementation method for a given object.
    /// </summary>
    public void SetGetPropertyIsSettableFunctor(T obj, Functor<T, string, IList, Bool3> f)
    {
      getPropertyIsSettableFunctors[obj] = f;
    }
    /// <summary>
    /// sets a default GetPropertyIsSettable implementation if no object specific method
    /// is available.
    /// </summary>
    public void SetGetPropertyIsSettableFunctor(Functor<T, Functor<T, string, IList, Bool3>> f, bool cache)
    {
      getPropertyIsSettableFunctors.SetDefaultFunction(f);
      getPropertyIsSettableFunctors.CacheCaculatedValue = cache;
    }
    /// <summary>
    /// Sets a GetChildren implementation method for a given object.
    /// </summary>
    public void SetGetChildrenFunctor(T obj, Functor<T, string, IList, System.Collections.Generic.IEnumerable<T>> f)
    {
      getChildrenFunctors[obj] = f;
    }
    /// <summary>
    /// sets a default GetChildren implementation if no object specific method
    /// is available.
    /// </summary>
    public void SetGetChildrenFunctor(Functor<T, Functor<T, string, IList, System.Collections.Generic.IEnumerable<T>>> f, bool cache)
    {
      getChildrenFunctors.SetDefaultFunction(f);
      getChildrenFunctors.CacheCaculatedValue = cache;
    }
    /// <summary>
    /// Sets a SetChildren implementation method for a given object.
    /// </summary>
    public void SetSetChildrenFunctor(T obj, Functor<T, string, System.Collections.Generic.IEnumerable<T>, IList, bool> f)
    {
      setChildrenFunctors[obj] = f;
    }
    /// <summary>
    /// sets a default SetChildren implementation if no object specific method
    /// is available.
    /// </summary>
    public void SetSetChildrenFunctor(Functor<T, Functor<T, string, System.Collections.Generic.IEnumerable<T>, IList, bool>> f, bool cache)
    {
      setChildrenFunctors.SetDefaultFunction(f);
      setChildrenFunctors.CacheCaculatedValue = cache;
    }
    /// <summary>
    /// Sets a GetEqualityComparer implementation method for a given name.
    /// </summary>
    public void SetGetEqualityComparerFunctor(string name, Functor<string, IList, System.Collections.Generic.IEqualityComparer<T>> f)
    {
      getEqualityComparerFunctors[name] = f;
    }
    /// <summary>
    /// sets a default GetEqualityComparer implementation if no name specific method
    /// is available.
    /// </summary>
    public void SetGetEqualityComparerFunctor(Functor<string, Functor<string, IList, System.Collections.Generic.IEqualityComparer<T>>> f, bool cache)
    {
      getEqualityComparerFunctors.SetDefaultFunction(f);
      getEqualityComparerFunctors.CacheCaculatedValue = cache;
    }

    public ExternalizedObjectsSimpleLookup()
      : this(null)
    {

    }

    /// <summary>
    /// A null comparer falls back to the type's default equality comparer, so lookups never run
    /// without a comparer.
    /// </summary>
    public ExternalizedObjectsSimpleLookup(System.Collections.Generic.IEqualityComparer<T> equalityComparer)
    {
      if (equalityComparer == null)
      {
        equalityComparer = System.Collections.Generic.EqualityComparer<T>.Default;
      }
      this.equalityComparer = equalityComparer;
      // The tables must be created after the comparer is assigned, since each one captures the
      // current comparer field.
      InitExtendedDictionary(ref getPropertyValueFunctors);
      InitExtendedDictionary(ref setPropertyValueFunctors);
      InitExtendedDictionary(ref getPropertyTypeFunctors);
      InitExtendedDictionary(ref setPropertyTypeFunctors);
      InitExtendedDictionary(ref getPropertyIsSettableFunctors);
      InitExtendedDictionary(ref getChildrenFunctors);
      InitExtendedDictionary(ref setChildrenFunctors);
      InitExtendedDictionary1(ref getEqualityComparerFunctors);
      
    }

    public override object GetPropertyValue1(T obj, string propName, System.Collections.IList addArgs)
    {
      // The indexer may return a handler produced by the default function; a null result means no
      // handler exists for this object.
      Functor<T, string, IList, object> f = getPropertyValueFunctors[obj];
      if (f != null)
        return f(obj, propName, addArgs);
      else
        return NoMethod(obj, propName);
    }
    public override bool SetPropertyValue1(T obj, string propName, object value, System.Collections.IList addArgs)
    {
      Functor<T, string, object, IList, bool> f = setPropertyValueFunctors[obj];
      if (f != null)
        return f(obj, propName, value, addArgs);
      else
        return false;
    }
    public override torneTec.Common.Foundation.BasicDataStructureInterfaces.IType GetPropertyType1(T obj, string propName, System.Collections.IList addArgs)
    {
      Functor<T, string, IList, IType> f = getPropertyTypeFunctors[obj];
      if (f != null)
        return f(obj, propName, addArgs);
      else
        return NoMethod(obj, propName) as torneTec.Common.Foundation.BasicDataStructureInterfaces.IType;
    }
    public override bool SetPropertyType1(T obj, string propName, torneTec.Common.Foundation.BasicDataStructureInterfaces.IType type, System.Collections.IList addArgs)
    {
      Functor<T, string, IType, IList, bool> f = setPropertyTypeFunctors[obj];
      if (f != null)
        return f(obj, propName, type, addArgs);
      else
        return false;
    }
    /// <summary>
    /// Unknown is returned rather than false when no handler exists, so callers can tell "not
    /// settable" apart from "not known".
    /// </summary>
    public override Bool3 GetPropertyIsSettable1(T obj, string propName, System.Collections.IList addArgs)
    {
      Functor<T, string, IList, Bool3> f = getPropertyIsSettableFunctors[obj];
      if (f != null)
        return f(obj, propName, addArgs);
      else
        return Bool3.Unknown;
    }
    public override System.Collections.Generic.IEnumerable<T> GetChildren1(T obj, string hierName, System.Collections.IList addArgs)
    {
      Functor<T, string, IList, System.Collections.Generic.IEnumerable<T>> f = getChildrenFunctors[obj];
      if (f != null)
        return f(obj, hierName, addArgs);
      else
        return new EmptyEnumerable<T>();
    }
    public override bool SetChildren1(T obj, string hierName, System.Collections.Generic.IEnumerable<T> children, System.Collections.IList addArgs)
    {
      Functor<T, string, System.Collections.Generic.IEnumerable<T>, IList, bool> f = setChildrenFunctors[obj];
      if (f != null)
        return f(obj, hierName, children, addArgs);
      else
        return false;
    }
    public override System.Collections.Generic.IEqualityComparer<T> GetEqualityComparer1(string equalName, System.Collections.IList addArgs)
    {
      Functor<string, IList, System.Collections.Generic.IEqualityComparer<T>> f = getEqualityComparerFunctors[equalName];
      if (f != null)
      {
        return f(equalName, addArgs);
      }
      else
      {
        // Without a named handler, the comparer given to the constructor is used for every
        // comparer name.
        return equalityComparer;
      }
    }
  }
}
