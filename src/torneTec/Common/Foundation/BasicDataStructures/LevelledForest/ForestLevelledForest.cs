/*
 * Presents an IForest as an ILevelledForest by ignoring every level argument. Single-node calls
 * pass the node straight on. Batch calls take the node from each (level, node) pair through
 * SecondComponent before delegating, so [(0,a),(1,b)] becomes [a,b]. Change events from the inner
 * forest are wrapped in ForestLevelledForestChangedEventArgs and raised on this object.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.AbstractGeneration;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Forest;

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest
{
  public class ForestLevelledForest<T> :
    DisposableBase, ILevelledForest<T>
  {
    IForest<T> m_Forest;

    public ForestLevelledForest(IForest<T> forest)
    {
      m_Forest = forest;
      // The handler on the inner forest is attached and detached by the functors given to the
      // wrapper, which decides when each runs.
      m_Changed.SetConnectFunctors(delegate(object o) { m_Forest.Changed += RaiseEvent; },
                                   delegate(object o) { m_Forest.Changed -= RaiseEvent; });
    }

    #region ILevelledForest<T> Members
    public IEnumerable<T> TopNodes
    {
      get { return m_Forest.TopNodes; }
    }

    public IEnumerable<T> Children(int level, T t)
    {
      return m_Forest.Children(t);
    }

    public IEnumerable<IEnumerable<T>> Children(IEnumerable<Pair<int, T>> eN)
    {
      FunctorApplyEnumerable<Pair<int, T>, T> aEN = new FunctorApplyEnumerable<Pair<int, T>, T>((Functor<Pair<int, T>, T>)Pair<int, T>.SecondComponent, eN);
      return m_Forest.Children(aEN);
    }

    public bool IsLeaf(int level, T t)
    {
      return m_Forest.IsLeaf(t);
    }

    public IEnumerable<bool> IsLeaf(IEnumerable<Pair<int, T>> eN)
    {
      FunctorApplyEnumerable<Pair<int, T>, T> aEN = new FunctorApplyEnumerable<Pair<int, T>, T>(Pair<int, T>.SecondComponent, eN);
      return m_Forest.IsLeaf(aEN);
    }

    private EventWrapper<ILevelledForest<T>, LevelledForestChangedEventArgs<T>> m_Changed;
    public event VoidFunctor<ILevelledForest<T>, LevelledForestChangedEventArgs<T>> Changed
    {
      add { m_Changed.Event += value; }
      remove { m_Changed.Event -= value; }
    }

    /// <summary>
    /// Forwards each change of the inner forest with this object as the sender.
    /// </summary>
    private void RaiseEvent(object forest, ForestChangedEventArgs<T> eA)
    {
      ForestLevelledForestChangedEventArgs<T> socEA =
        new ForestLevelledForestChangedEventArgs<T>(eA);
      m_Changed.RaiseEvent(this, socEA);
    }
    #endregion
  }
}
