/*
 * Base for generators where each params entry point forwards to a "1" variant that takes an IList,
 * because the object array is passed straight on. Subclasses supply only GenerateMultiple1. Single
 * generation asks it for one item, and the defaults report that any count is possible within the
 * range 1 to Int32.MaxValue. No additional information is stored.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

#endregion using



namespace torneTec.Common.Foundation.BasicDataStructures.Generator
{
  public abstract class GeneratorBase<T> : IGeneratorX<T>, IAdditionalInformation {

    #region IGenerator<T> Member

    // default: uses the multiple function. Performance!
    public virtual Bool3 CanGenerateMultiple( int n, params object[] args ) {
      return CanGenerateMultiple1( n, args );
    }
    public virtual Bool3 CanGenerateMultiple1( int n, IList args ) {
      // Reports True for every n and argument list; overrides should narrow this.
      return new Bool3( Bool3.BoolValues.True );
    }

    public virtual T Generate( params object[] args ) {
      return Generate1( args );
    }
    public virtual T Generate1( IList args ) {
      // Asks for one object and returns the first one yielded, so further items are not
      // enumerated.
      IEnumerable<T> eN = GenerateMultiple1( 1, args );
      foreach ( T t in eN ) {
        return t;
      }
      // Reached only when GenerateMultiple1 yields nothing.
      throw new Exception( "No object generated" );
    }

    public virtual IEnumerable<T> GenerateMultiple( int n, params object[] args ) {
      return GenerateMultiple1( n, args );
    }
    public abstract IEnumerable<T> GenerateMultiple1( int n, IList args );

    public virtual void GetGenerateMultipleRange( out int min, out int max, params object[] args ) {
      GetGenerateMultipleRange1( out min, out max, args );
    }

    public virtual void GetGenerateMultipleRange1( out int min, out int max, IList args ) {
      // Default range: at least one object, with no limit beyond the largest int.
      min = 1;
      max = Int32.MaxValue;
    }
    #endregion
    #region IAdditionalInformation Member

    public virtual object AdditionalInformation( string name ) {
      return null;
    }

    public virtual bool SetAdditionalInformation( string name, object v ) {
      // Returns false because this base stores no named information.
      return false;
    }

    #endregion
  }

} // namespace torneTec.Common.Foundation.BasicDataStructures.Generator
