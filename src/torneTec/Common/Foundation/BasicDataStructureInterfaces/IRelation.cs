/*
 * Relates T1 to T2: it tests pairs singly or in bulk, lists the elements on each side, and finds
 * related elements forwards or backwards.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IRelation<T1, T2>
  {
    Bool3 IsIn(T1 t1, T2 t2);
    Bool3 IsIn(Pair<T1, T2> v);
    IEnumerable<Bool3> IsIn(IEnumerable<Pair<T1, T2>> eN);

    IEnumerable<T1> PreSet { get; }
    IEnumerable<T2> PostSet { get; }

    IEnumerable<T2> GetRelatedForward(T1 t);
    IEnumerable<T1> GetRelatedBackward(T2 t);
  }
}
