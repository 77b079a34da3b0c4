using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.TraceSourceClasses;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest {
  /// <summary>
  /// Construction with connect hooks and the trace class of BasicForest.
  /// </summary>
  public abstract partial class BasicForest< T > {
    private static readonly TraceClass s_TraceClass = new TraceClass( "torneTec.Common.Foundation.Forest" );

    /// <summary>
    /// Trace source of the forests; its level comes from the application configuration.
    /// </summary>
    protected TraceClass TraceClass {
      get { return s_TraceClass; }
    }

    protected BasicForest() {
    }

    /// <summary>
    /// connect runs when the first listener subscribes to Changed, unconnect when the last one
    /// leaves.
    /// </summary>
    protected BasicForest( VoidFunctor connect, VoidFunctor unconnect ) {
      ChangedWrapper.SetConnectFunctors( delegate( object o ) { connect(); },
                                         delegate( object o ) { unconnect(); } );
    }
  }
}
