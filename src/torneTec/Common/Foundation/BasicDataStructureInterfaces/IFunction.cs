/*
 * A relation usable as a function, applied to one value or to a sequence.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public interface IFunction<T,R> : IRelation<T,R>
    {
        R Apply(T t);

        IEnumerable<R> Apply(IEnumerable<T> eN);
    }
}
