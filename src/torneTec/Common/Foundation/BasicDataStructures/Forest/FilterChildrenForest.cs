/*
 * Presents another forest with its top-node list and each node's child list passed through
 * replaceable filter functions, computed on every read instead of copied. TopNodes and Children
 * ask the wrapped forest each time and hand its result to the current filter, so a filter set
 * later takes effect on the next read. The constructors differ only in how the child filter is
 * built (from a property's getter, from a functor, or from a yes/no test per node). All of them go
 * through Init, which also arranges that changes of the wrapped forest, and of the filter property
 * when one is given, are re-raised as changes of this forest.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Misc;


namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
  /// <summary>
  /// This class filters the children of a forest by applying a delegate
  /// to every element. 
  /// </summary>
  public class FilterChildrenForest<T> : BasicForest<T>
  {
    private Functor<System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>> m_TopNodeFilterFunctor;
    private Functor<T, System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>> m_FilterFunctor;
    private IForest<T> m_Forest;

    private void Init(IForest<T> forest, Functor<T, System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>> filterFunctor, VoidFunctor connect, VoidFunctor disconnect)
    {
      // Init runs from every constructor, so the wrapped forest and both filters are set before
      // any read; the top-node filter always starts as identity.
      DisposableBase.ReplaceAndReferenceCount(ref m_Forest, forest);
      SetTopNodeFilterFunctor(null);
      SetFilterFunctor(filterFunctor);
      // The connect and unconnect callbacks use the forest passed in here; the optional connect
      // and disconnect hooks let the property-based constructor attach its own change handler
      // alongside the forest handler.
      ChangedWrapper.ConnectFunctor = new VoidFunctor<object>((sx) =>
      {
        forest.Changed += new VoidFunctor<IForest<T>, ForestChangedEventArgs<T>>(m_Forest_Changed);
        if (connect != null)
          connect();
      });
      ChangedWrapper.UnConnectFunctor = new VoidFunctor<object>((sx) =>
      {
        // Removal with a freshly built delegate works because .NET delegates with the same target
        // and method compare equal.
        forest.Changed -= new VoidFunctor<IForest<T>, ForestChangedEventArgs<T>>(m_Forest_Changed);
        if (disconnect != null)
          disconnect();
      });
    }

    /// <summary>
    /// The property's change arguments are ignored: a new filter can alter any node's children, so
    /// it is treated like a change of the whole forest.
    /// </summary>
    private void RaiseEventFromProperty<X, Y>(object sender, PropertyChangedEventArgs<X, Y> eA)
    {
      RaiseEvent(null);
    }

    /// <summary>
    /// A change of the wrapped forest is reported as a whole-forest change as well.
    /// </summary>
    private void m_Forest_Changed(IForest<T> sender, ForestChangedEventArgs<T> eA)
    {
      RaiseEvent(null);
    }
    private VoidFunctor GetConnectToPropertyFunctor<X, Y>(IProperty<X, Y> prop)
    {
      VoidFunctor res = new VoidFunctor(delegate()
      {
        prop.Changed += new VoidFunctor<object, PropertyChangedEventArgs<X, Y>>(RaiseEventFromProperty<X, Y>);
      });
      return res;
    }
    private VoidFunctor GetUnconnectToPropertyFunctor<X, Y>(IProperty<X, Y> prop)
    {
      VoidFunctor res = new VoidFunctor(delegate()
      {
        prop.Changed -= new VoidFunctor<object, PropertyChangedEventArgs<X, Y>>(RaiseEventFromProperty<X, Y>);
      });
      return res;
    }

    public void SetTopNodeFilterFunctor(Functor<System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>> topNodeFilterFunctor)
    {
      // A null filter becomes identity, so TopNodes never calls a null delegate.
      if (topNodeFilterFunctor == null)
      {
        topNodeFilterFunctor = delegate(System.Collections.Generic.IEnumerable<T> eN) { return eN; };
      }
      DisposableBase.ReplaceAndReferenceCount(ref m_TopNodeFilterFunctor, topNodeFilterFunctor);
    }
    public void SetFilterFunctor(Functor<T, System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>> filterFunctor)
    {
      if (filterFunctor == null)
      {
        filterFunctor = delegate(T t, System.Collections.Generic.IEnumerable<T> eN) { return eN; };
      }
      DisposableBase.ReplaceAndReferenceCount(ref m_FilterFunctor, filterFunctor);
    }

    public FilterChildrenForest(IForest<T> forest, IProperty<torneTec.Common.Foundation.FundamentalTypes.Pair<T, System.Collections.Generic.IEnumerable<T>>, System.Collections.Generic.IEnumerable<T>> filter)
    {
      // Each Children call packs the node and its base children into a Pair and applies this
      // getter function to it.
      IFunction<torneTec.Common.Foundation.FundamentalTypes.Pair<T, System.Collections.Generic.IEnumerable<T>>, System.Collections.Generic.IEnumerable<T>> func = filter.GetterFunction;
      Init(
          forest,
          delegate(T t, System.Collections.Generic.IEnumerable<T> children) { return func.Apply(new torneTec.Common.Foundation.FundamentalTypes.Pair<T, System.Collections.Generic.IEnumerable<T>>(t, children)); },
          GetConnectToPropertyFunctor(filter),
          GetUnconnectToPropertyFunctor(filter)
          );
    }
    public FilterChildrenForest(IForest<T> forest, Functor<T, System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>> filterFunctor)
    {
      Init(forest, filterFunctor, null, null);
    }
    public FilterChildrenForest(IForest<T> forest, Functor<T, bool> hasChildrenFunctor)
    {
      Init(
        forest,
        delegate(T t, System.Collections.Generic.IEnumerable<T> children) 
        {
          // Example: if hasChildrenFunctor returns false for a node whose base forest gives it
          // three children, Children yields none and the node appears as a leaf.
          if (hasChildrenFunctor(t))
          {
            return children;
          }
          else
          {
            return new EmptyEnumerable<T>();
          }
        },
        null,
        null);
    }

    public override System.Collections.Generic.IEnumerable<T> TopNodes
    {
      // Only the top-node filter applies here; the child filter is never run on the top-node list.
      get { return m_TopNodeFilterFunctor(m_Forest.TopNodes); }
    }
    public override System.Collections.Generic.IEnumerable<T> Children(T t)
    {
      System.Collections.Generic.IEnumerable<T> eN = m_Forest.Children(t);
      return m_FilterFunctor(t, eN);
    }

    public override void Dispose()
    {
      DisposableBase.ReplaceAndReferenceCount(ref m_Forest, null);
      DisposableBase.ReplaceAndReferenceCount(ref m_FilterFunctor, null);
      base.Dispose();
    }
  }
}
