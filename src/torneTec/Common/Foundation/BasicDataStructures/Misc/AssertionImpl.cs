/*
 * Formats assertion and debug text as "[module] desc: " followed by comma-separated "(name,
 * value)" pairs. Assert1 adds the "Assertion failed: " prefix before that, while DebugOut1 does
 * not. For example, module "Net", desc "size" and args [("n", 3)] give "[Net] size: (n, 3)".
 */
#region using

using System.Collections.Generic;
using System.Text;



using torneTec.LogManager;
using torneTec.Common.Foundation.FundamentalTypes;

#endregion using

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
  public static class AssertionImpl
  {

    // empty method for forcing class initialization
    public static void Initialize1() { }

    public static void AddPair( StringBuilder sB, Pair< string, object > p ) {
      sB.Append( '(' );
      sB.Append( p.First );
      sB.Append( ", " );
      sB.Append( p.Second );
      sB.Append( ')' );
    }

    /// <summary>
    /// A null list adds nothing, leaving the text ending in ": ".
    /// </summary>
    public static void AddPairList( StringBuilder sB, IList< Pair< string, object > > args ) {
      if ( args == null )
        return;
      bool isFirst = true;
      foreach ( Pair< string, object > p in args ) {
        // Puts the separator before every pair except the first, so there is no trailing comma.
        if ( isFirst )
          isFirst = false;
        else
          sB.Append( ", " );
        AddPair( sB, p );
      }
    }

    public static void AddMessage( StringBuilder sB, string module, string desc, IList< Pair< string, object > > args ) {
      sB.Append( '[' );
      sB.Append( module );
      sB.Append( "] " );
      sB.Append( desc );
      sB.Append( ": " );
      AddPairList( sB, args );
    }

    public static void Assert1( string module, string desc, IList< Pair< string, object > > args ) {
      StringBuilder sB = new StringBuilder();
      sB.Append( "Assertion failed: " );
      AddMessage( sB, module, desc, args );
    }

    public static void DebugOut1( string module, string desc, IList<Pair<string, object>> args ) {
      StringBuilder sB = new StringBuilder();
      AddMessage( sB, module, desc, args );
    }

  } // class
  
} // namespace
