/*
 * A T-to-R function that also maps results back to arguments, either singly or in bulk.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IRevertableFunction<T, R> : IFunction<T, R>, IRelation<T, R> //<BijectiveFunction>
  {
    T ReverseApply(R r);
    IEnumerable<T> ReverseApply(IEnumerable<R> eN);
  }
}
