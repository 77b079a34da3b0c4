/*
 * Builds a forest by reflection, where a node's children are the properties of the object it
 * stands for. GetAsObjectFunctor maps a node to that object, and GetAsNodeFunctor turns the object
 * together with one PropertyInfo into a child node. With both defaults, a plain object's children
 * are Pair<object, PropertyInfo> nodes, and those pairs have no children, so the tree is two
 * levels deep. The default node functor casts a pair to T, which throws InvalidCastException
 * unless T can hold that pair.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.AbstractGeneration;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{

  // Interprets Pair<object, PropertyInfo> as (a parent, its property).
  public class ObjectPropertiesForest<T> : BasicForest<T>
  {
    /// <summary>
    /// Filter passed to GetProperties, which defaults to public instance properties.
    /// </summary>
    BindingFlags m_BindingFlags;

    public Functor<T, object> GetAsObjectFunctor
    {
      get { return m_GetAsObjectFunctor; }
      set { m_GetAsObjectFunctor = value; }
    }
    Functor<T, object> m_GetAsObjectFunctor;

    public Functor<T, object, PropertyInfo, T> GetAsNodeFunctor
    {
      get { return m_GetAsNodeFunctor; }
      set { m_GetAsNodeFunctor = value; }
    }
    Functor<T, object, PropertyInfo, T> m_GetAsNodeFunctor;

    /// <summary>
    /// Returns null for a pair, which makes it a leaf, and returns the node itself for anything
    /// else, including null.
    /// </summary>
    private object GetAsObjectDefaultFunctor(T t)
    {
      Pair<object, PropertyInfo> pair = t as Pair<object, PropertyInfo>;
      if (pair != null)
      {
        return null;
      }
      object obj = t;
      return obj;
    }

    private T GetAsNodeDefaultFunctor(T parent, object obj, PropertyInfo pI)
    {
      Pair<object, PropertyInfo> pair = new Pair<object, PropertyInfo>(obj, pI);
      return (T)(object)pair;
    }

    public ObjectPropertiesForest()
      : this(BindingFlags.Instance | BindingFlags.Public)
    {
    }

    public ObjectPropertiesForest(BindingFlags bindingFlags)
    {
      m_BindingFlags = bindingFlags;
      m_GetAsObjectFunctor = new Functor<T, object>(GetAsObjectDefaultFunctor);
      m_GetAsNodeFunctor = new Functor<T, object, PropertyInfo, T>(GetAsNodeDefaultFunctor);
    }

    /// <summary>
    /// Properties come from the object's runtime type, not from T. Each PropertyInfo is mapped
    /// through GetAsNodeFunctor together with the parent node and object. A null object yields an
    /// empty sequence.
    /// </summary>
    public override IEnumerable<T> Children(T t)
    {
      Functor<PropertyInfo, T> applyF = null;
      {
        object obj = m_GetAsObjectFunctor(t);
        if (obj != null)
        {
          Type type = obj.GetType();
          PropertyInfo[] pIs = type.GetProperties(m_BindingFlags);
          if (applyF == null)
            applyF = delegate(PropertyInfo pI)
              {
                return m_GetAsNodeFunctor(t, obj, pI);
              };
          return new FunctorApplyEnumerable<PropertyInfo, T>(applyF, pIs);
        }
      }
      return new EmptyEnumerable<T>();
    }
  }

}
