/*
 * Supplies the shared behaviour of a forest where subclasses only have to give the per-node
 * Children lookup. The batch Children and IsLeaf overloads walk the input sequence lazily and call
 * the single-node versions once per element. The Changed event and RaiseEvent both go through the
 * ChangedWrapper field, so it must be set before handlers are added or events are raised.
 */
#region using

using System;
using torneTec.LogManager;

using System.Collections.Generic;



using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Tree;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Function;

#endregion using


namespace torneTec.Common.Foundation.BasicDataStructures.Forest {
  public abstract partial class BasicForest< T > : DisposableBase, IForest< T > {

    #region	IForest< T >  Member

    public abstract IEnumerable<T> Children( T t );

    public virtual IEnumerable<T> TopNodes {
      get { return new torneTec.Common.Foundation.BasicDataStructures.Enumerable.EmptyEnumerable<T>(); }
      set { throw new System.NotImplementedException(); }
    }

    
    public virtual IEnumerable< IEnumerable< T > > Children( IEnumerable< T > eN ) {
      foreach ( T t in eN ) {
        yield return Children( t );
      }
     }

    /// <summary>
    /// A node counts as a leaf when its child sequence yields no first element, so only one element
    /// is ever requested.
    /// </summary>
    public virtual bool IsLeaf( T t ) {
      IEnumerable<T> c = Children( t );
      IEnumerator<T> e = c.GetEnumerator();
      return !e.MoveNext();
    }
    
    public virtual IEnumerable< bool > IsLeaf( IEnumerable< T > eN ) {
      foreach ( T t in eN ) {
        yield return IsLeaf( t );
      }
    }
   

    
    public event VoidFunctor< IForest< T >, ForestChangedEventArgs< T > > Changed {
      add { ChangedWrapper.Event += value; }
      remove { ChangedWrapper.Event -= value; }
    }

    /// <summary>
    /// Holds the Changed subscribers; RaiseEvent passes this forest as sender.
    /// </summary>
    public EventWrapper< IForest< T >, ForestChangedEventArgs< T > > ChangedWrapper;
    public virtual void RaiseEvent( ForestChangedEventArgs< T > eA ) {
      ChangedWrapper.RaiseEvent( this, eA );
    }

    // helper (no type safety, but CLI compatibility)
    public virtual void RaiseEvent( object sender, EventArgs e ) {
      // Drops the sender and arguments and raises the typed event with null arguments.
      RaiseEvent( null );
    }
    

    #endregion
}
}
