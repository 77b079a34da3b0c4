/*
 * Base for single-valued functions that also act as relations. Subclasses implement Apply(T), and
 * the membership tests, the batch Apply and GetRelatedForward are all built on it. PreSet, PostSet
 * and GetRelatedBackward return null unless overridden, and ConcatFunctions treats that null as
 * having no backward result.
 */
#region using

using System;
using torneTec.LogManager;

using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

#endregion

namespace torneTec.Common.Foundation.BasicDataStructures.Function {

  public abstract class FunctionBase<T, R> : DisposableBase, IFunction<T, R>, IRelation<T, R> {

    /// <summary>
    /// Lazy: Apply(t) runs per element only as the result is enumerated.
    /// </summary>
    public virtual IEnumerable<R> Apply( IEnumerable<T> eN ) {
      foreach ( T t in eN ) {
        yield return Apply( t );
      }
    }

    #region IFunction Member 

    public abstract R Apply(T t);

    /// <summary>
    /// Compares the computed image with t2; for example, if Apply(3) yields 9, IsIn(3, 9) is true
    /// and IsIn(3, 8) is false.
    /// </summary>
    public virtual torneTec.Common.Foundation.FundamentalTypes.Bool3 IsIn( T t1, R t2 ) {
      R v = Apply( t1 );
      // A null image matches only a null t2, which avoids calling Equals on null.
      if ( v == null )
        return new torneTec.Common.Foundation.FundamentalTypes.Bool3( t2 == null );
      return new torneTec.Common.Foundation.FundamentalTypes.Bool3( v.Equals( t2 ) );
    }

    public virtual torneTec.Common.Foundation.FundamentalTypes.Bool3 IsIn( torneTec.Common.Foundation.FundamentalTypes.Pair<T, R> v ) {
      return IsIn( v.First, v.Second );
    }
    
    public virtual IEnumerable<torneTec.Common.Foundation.FundamentalTypes.Bool3> IsIn( IEnumerable<torneTec.Common.Foundation.FundamentalTypes.Pair<T, R>> eN ) {
      foreach ( torneTec.Common.Foundation.FundamentalTypes.Pair<T, R> v in eN ) {
        yield return IsIn( v );
      }
    }

    public virtual IEnumerable<T> PreSet { get { return null; } }

    public virtual IEnumerable<R> PostSet { get { return null; } }

    #endregion

    #region IRelation<T,R> Member

    public virtual IEnumerable<R> GetRelatedForward( T t ) {
      // A function relates each input to exactly one output, its Apply result.
      yield return Apply( t );
    }

    public virtual IEnumerable<T> GetRelatedBackward( R t ) {
      return null;
    }

    #endregion

  }

} // namespace torneTec.Common.Foundation.BasicDataStructures.Function
