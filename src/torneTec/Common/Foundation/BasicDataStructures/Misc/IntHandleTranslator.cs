/*
 * Gives the base HandleTranslator the Apply<T> method of a new IntHandleGenerator as its
 * generator. Each translator instance therefore gets its own generator.
 */
#region using



using torneTec.LogManager;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

#endregion using

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
  public class IntHandleTranslator<T> : HandleTranslator<T, int> {
    public IntHandleTranslator()
      : base(new IntHandleGenerator().Apply<T>) {
    }
  }

} // namespace torneTec.Common.Foundation.BasicDataStructures.Misc
