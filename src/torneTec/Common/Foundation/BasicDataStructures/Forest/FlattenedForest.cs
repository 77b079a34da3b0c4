/*
 * Presents a wrapped forest through FlattenEnumerable views, and ChildEnumerator supplies how each
 * element is expanded. A filter functor decides which nodes stop the expansion. The flattened
 * children of every other node are cached in m_Cache, so later expansions reuse them. Changing the
 * filter, and any change event from the forest or the filter property, raises a change with null
 * arguments.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
  public partial class FlattenedForest<T> : BasicForest<T>
  {
    private IForest<T> m_Forest;
    private IProperty<T, bool> m_Filter;
    private Functor<T, bool> m_FilterFunctor;
    private ExtendedDictionary<T, IEnumerable<T>> m_Cache;

    public IForest<T> Forest { get { return m_Forest; } set { SetForest(value); } }

    public void SetFilter(IFunction<T, bool> filter)
    {
      Functor<T, bool> f = null;
      if (filter != null)
        f = new Functor<T, bool>(filter.Apply);

      SetFilter(f);
    }

    /// <summary>
    /// The filter functor may be null; the IFunction overload passes null here when it is given a
    /// null filter.
    /// </summary>
    public void SetFilter(Functor<T, bool> filter)
    {
      // setfilter intern excepts m_filter, we dont have a filter anymore
      SetFilterIntern(null);

      m_FilterFunctor = filter;

      RaiseEvent(null);
    }

    public FlattenedForest()
    {
      m_Cache = new ExtendedDictionary<T, IEnumerable<T>>();
    }

    public FlattenedForest(IForest<T> forest, IProperty<T, bool> filter) : this()
    {
      // This constructor assigns through the Forest property, so SetForest runs; the other two
      // constructors store m_Forest directly.
      Forest = forest;

      SetFilter(filter);
    }

    public FlattenedForest(IForest<T> forest, IFunction<T, bool> filter) : this()
    {
      m_Forest = forest;

      SetFilter(filter);
    }

    public FlattenedForest(IForest<T> forest, Functor<T, bool> filter) : this()
    {
      m_Forest = forest;

      SetFilter(filter);
    }

    private void ForestEventHandler(object sender, ForestChangedEventArgs<T> e)
    {
      RaiseEvent(null);
    }

    private void PropertyEventHandler(object sender, PropertyChangedEventArgs<T, bool> e)
    {
      RaiseEvent(null);
    }

    public override IEnumerable<T> TopNodes
    {
      get
      {
        return new FlattenEnumerable<T>(m_Forest.TopNodes, new Functor<T, IEnumerator<T>>(ChildEnumerator));
      }

      set
      {
        throw (new Exception("FlattenedForest.TopNodes not implemented"));
      }
    }

    private IEnumerator<T> ChildEnumerator(T t)
    {
      // A node the filter accepts gets null instead of a child enumerator.
      if (m_FilterFunctor(t))
      {
        return null;
      }

      // A null entry counts as not cached. The stored value is the enumerable returned by
      // Children(t), so expanding the same node again reuses it instead of calling Children again.
      IEnumerable<T> cachedChildren = m_Cache[t];

      if (cachedChildren != null)
      {
        return cachedChildren.GetEnumerator();
      }

      cachedChildren = Children(t);
      m_Cache[t] = cachedChildren;

      return cachedChildren.GetEnumerator();
    }

    public override IEnumerable<T> Children(T t)
    {
      // Passing ChildEnumerator here lets each child be expanded the same way in turn, which makes
      // the flattening recursive.
      return new FlattenEnumerable<T>(m_Forest.Children(t), new Functor<T, IEnumerator<T>>(ChildEnumerator));
    }
  }
}
