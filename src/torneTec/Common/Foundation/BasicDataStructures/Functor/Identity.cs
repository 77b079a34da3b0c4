/*
 * Provides a static Apply that returns its argument unchanged, for use where a pass-through
 * functor is needed. Dispose only defers to the base class.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.AbstractGeneration;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Functor
{
  public class Identity<T> : DisposableBase
  {
    public static T Apply(T t)
    {
      return t;
    }
    public override void Dispose()
    {
      base.Dispose();
    }
  }

}
