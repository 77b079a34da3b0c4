/*
 * Resolves a setting name by asking the registered functors in the order they were added. The
 * first non-null answer wins, and null is returned when none answers.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Setting
{
  using System;
  using System.Collections.Generic;

  using torneTec.Common.Foundation.BasicDataStructureInterfaces;
  using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

  [Obsolete("Use ISteerer instead of ISetting, and thus SimpleSteerer instead of SimpleSetting")]
  public class SimpleSetting : ISetting
  {
    public void AddFunctor(Functor<string, object> f) { m_Functors.Add(f); }

    public SimpleSetting()
    {
      m_Functors = new List<Functor<string, object>>();
    }

    public object Get(String name)
    {
      object v = null;
      foreach (Functor<string, object> f in m_Functors)
      {
        v = f(name);
        // A functor returns null to pass a name on, so a null setting value cannot be told apart
        // from an unknown name.
        if( v != null) { return v; }
      }
      return null;
    }

    private List<Functor<string, object>> m_Functors;
  }
}
