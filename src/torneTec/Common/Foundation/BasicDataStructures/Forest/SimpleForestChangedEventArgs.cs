/*
 * Builds forest change notices through two factories: one flags only the listed nodes' children as
 * changed, the other flags the top nodes with an empty children set. Both store a Set as the
 * ChildrenChanged function and leave ChildrenAppended null. The top-node flag is kept negated, so
 * a new instance reports TopNodesChanged as true until SetTopNodesChanged(false) is called.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;


using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;

#endregion using

namespace torneTec.Common.Foundation.BasicDataStructures.Forest {
  [Serializable]
  public class SimpleForestChangedEventArgs<T> : ForestChangedEventArgs<T> {

    public static ForestChangedEventArgs< T > CreateChildrenChanged( IEnumerable<T> eN ) {
      SimpleForestChangedEventArgs<T> pe = new SimpleForestChangedEventArgs<T>();
      pe.SetTopNodesChanged( false);
      // Collects the whole eN sequence into one set, which is then handed over as the
      // ChildrenChanged function.
      Set<T> s = new Set<T>();
      s.Add( eN );
      pe.SetChildrenChanged( s );
      return pe;
    }

    public static ForestChangedEventArgs< T > CreateTopNodesChanged() {
      SimpleForestChangedEventArgs<T> pe = new SimpleForestChangedEventArgs<T>();
      pe.SetTopNodesChanged( true );
      // An empty set still gives listeners a non-null ChildrenChanged function.
      pe.SetChildrenChanged( new Set<T>() );
      return pe;
    }

    
    /// <summary>
    /// Negated flag, so the default false reads as changed; SetTopNodesChanged(false) stores true
    /// and the getter then returns false.
    /// </summary>
    private	bool m_TopNodesNotChanged = false;
    public override bool TopNodesChanged { 
      get { return !m_TopNodesNotChanged; }
    }
    public void SetTopNodesChanged( bool b ) {
      m_TopNodesNotChanged = ! b;
    }

    /// <summary>
    /// Only set through SetChildrenAppended; neither factory assigns it.
    /// </summary>
    private IFunction< T, Pair<int, IEnumerable<T> > > m_ChildrenAppended = null;
    public override IFunction< T, Pair<int, IEnumerable<T> > > ChildrenAppended {
      get { return m_ChildrenAppended; }
    }
    public void SetChildrenAppended( IFunction< T, Pair<int, IEnumerable<T> > > f ) {
      m_ChildrenAppended = f;
    }

    private IFunction< T, bool > m_ChildrenChanged = null;
    public override IFunction< T, bool > ChildrenChanged {
      get { return m_ChildrenChanged; }
    }
    public void SetChildrenChanged( IFunction< T, bool > f ) {
      m_ChildrenChanged = f;
    }




  } // class SimpleForestChangedEventArgs

} // namespace torneTec.Common.Foundation.BasicDataStructures.Forest
