/*
 * An enumerable, counted set of T that also acts as a Boolean membership function and as a
 * relation, and raises Changed.
 */
using System;
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IReadSet<T> : IFunction<T, Boolean>, IRelation<T, Boolean>, IEnumerable<T> // <UpdateFromOld>
  {
    Int64 Count { get; }
    Boolean IsIn(T t);
    Boolean IsNotIn(T t);
    event VoidFunctor<IReadSet<T>, ReadSetChangedEventArgs<T>> Changed;
  }
}
