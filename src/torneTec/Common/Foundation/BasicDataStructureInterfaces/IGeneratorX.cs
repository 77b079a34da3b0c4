/*
 * Produces values of T from arguments, either singly or n at a time, and reports whether n values
 * can be generated.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IGeneratorX<T> : IAdditionalInformation
  {
    T Generate(params object[] args);
    T Generate1(System.Collections.IList args);
    IEnumerable<T> GenerateMultiple(int n, params object[] args);
    IEnumerable<T> GenerateMultiple1(int n, System.Collections.IList args);
    Bool3 CanGenerateMultiple(int n, params object[] args);
    Bool3 CanGenerateMultiple1(int n, System.Collections.IList args);
    /// <summary>
    /// Returns the bounds for n through two out parameters. Each "1" twin takes an IList instead of
    /// a params array.
    /// </summary>
    void GetGenerateMultipleRange(out int min, out int max, params object[] args);
    void GetGenerateMultipleRange1(out int min, out int max, System.Collections.IList args);
  }
}
