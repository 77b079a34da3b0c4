/*
 * Composes two functions so that Apply(t) equals f2.Apply(f1.Apply(t)). The constructor takes f2
 * first, while holding and releasing both through ReplaceAndReferenceCount. Reverse lookup maps an
 * R back through f2, then through f1, into one joined sequence.
 */
#region using

using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

#endregion

namespace torneTec.Common.Foundation.BasicDataStructures.Function
{
  public class ConcatFunctions<T, M, R> : FunctionBase<T, R> {

    private IFunction<T, M> m_F1;
    private IFunction<M, R> m_F2;

    public ConcatFunctions( IFunction<M, R> f2, IFunction<T, M> f1 ) {
      ReplaceAndReferenceCount<IFunction<T, M>>( ref m_F1, f1 );
      ReplaceAndReferenceCount<IFunction<M, R>>(ref m_F2, f2);
    }

    public override R Apply( T t ) {
      M m = m_F1.Apply( t );
      return m_F2.Apply( m );
    }
    
    public override IEnumerable<T> PreSet { get { return m_F1.PreSet; } }

    public override IEnumerable<R> PostSet { get { return m_F2.PostSet; } }

    
    public override IEnumerable<T> GetRelatedBackward( R r ) {
      IEnumerable<M> eM = m_F2.GetRelatedBackward(r);
      // A null answer from either function means no backward result, and it propagates as null.
      if ( eM == null )
        return null;
      // Checks eagerly that every intermediate value can be mapped back before the lazy join is
      // built; the join calls f1.GetRelatedBackward again for each value.
      foreach ( M m in eM ) {
        IEnumerable<T> eT = m_F1.GetRelatedBackward( m );
        if ( eT == null )
          return null;
      }
      return new JoinEnumerables<T>(
        new FunctorApplyEnumerable<M, IEnumerable<T>>( m_F1.GetRelatedBackward, eM ) );
    }
    

    public override void Dispose() {
      base.Dispose();
      // Releases both held functions after the base disposal runs.
      ReplaceAndReferenceCount< IFunction<T, M> >( ref m_F1, null );
      ReplaceAndReferenceCount<IFunction<M, R>>( ref m_F2, null );
    }
    
  } // class

}
