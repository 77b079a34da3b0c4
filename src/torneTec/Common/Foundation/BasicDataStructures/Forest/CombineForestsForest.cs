/*
 * Presents a list of member forests as one forest. TopNodes and Children collect each member's
 * sequence in AddForest order and pass the list to the combine functor. A node is a leaf only if
 * every member reports it as one. Members are reference-counted from AddForest until Dispose, and
 * their Changed events are forwarded as whole-forest changes through handlers that ChangedWrapper
 * connects and disconnects.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
  using System.Collections.Generic;

  using torneTec.Common.Foundation.BasicDataStructureInterfaces;

  using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
  using torneTec.Common.Foundation.BasicDataStructures.Misc;

  public class CombineForestsForest<T> : BasicForest<T>
  {
    private Functor<IEnumerable<IEnumerable<T>>, IEnumerable<T>> m_CombineEnumerablesFunctor;
    private List<IForest<T>> m_Forests;

    public IEnumerable<IForest<T>> Forests
    {
      get
      {
        return m_Forests;
      }
    }

    /// <summary>
    /// This only stores the forest; ConnectToEvents subscribes ForestEventHandler, walking the list
    /// as it stands when it is called.
    /// </summary>
    public void AddForest(IForest<T> f)
    {
      DisposableBase.IncrementRefCounter(f);
      m_Forests.Add(f);
    }

    private static IEnumerable<T> CombineEnumerablesDefault(IEnumerable<IEnumerable<T>> eNs)
    {
      return new JoinEnumerables<T>(eNs);
    }

    /// <summary>
    /// The default combine functor hands the list to JoinEnumerables&lt;T&gt;.
    /// </summary>
    public CombineForestsForest()
      : this(CombineEnumerablesDefault)
    {
    }

    public CombineForestsForest(Functor<IEnumerable<IEnumerable<T>>, IEnumerable<T>> combineEnumerablesFunctor)
    {
      m_CombineEnumerablesFunctor = combineEnumerablesFunctor;
      m_Forests = new List<IForest<T>>();
      ChangedWrapper.ConnectFunctor = ConnectToEvents;
      ChangedWrapper.UnConnectFunctor = UnConnectFromEvents;
    }


    public override IEnumerable<T> TopNodes
    {
      get
      {
        List<IEnumerable<T>> listOfEnumerables = new List<IEnumerable<T>>();
        foreach (IForest<T> f in m_Forests)
        {
          listOfEnumerables.Add(f.TopNodes);
        }
        return m_CombineEnumerablesFunctor(listOfEnumerables);
      }
    }

    public override IEnumerable<T> Children(T t)
    {
      List<IEnumerable<T>> listOfEnumerables = new List<IEnumerable<T>>();
      foreach (IForest<T> f in m_Forests)
      {
        listOfEnumerables.Add(f.Children(t));
      }
      return m_CombineEnumerablesFunctor(listOfEnumerables);
    }

    public override bool IsLeaf(T t)
    {
      // With no member forests the loop is skipped and every node counts as a leaf.
      foreach (IForest<T> f in m_Forests)
      {
        if (!f.IsLeaf(t)) return false;
      }
      return true;
    }

    /// <summary>
    /// Any change of a member forest is reported as a whole-forest change.
    /// </summary>
    private void ForestEventHandler(IForest<T> sender, ForestChangedEventArgs<T> eA)
    {
      RaiseEvent(null);
    }

    private void ConnectToEvents(object sender)
    {
      foreach (IForest<T> f in m_Forests)
        f.Changed += ForestEventHandler;
    }

    private void UnConnectFromEvents(object sender)
    {
      foreach (IForest<T> f in m_Forests)
        f.Changed -= ForestEventHandler;
    }

    public override void Dispose()
    {
      // m_Forests is nulled after decrementing, so a second Dispose does not decrement again;
      // TopNodes and Children throw afterwards.
      if (m_Forests != null)
      {
        DisposableBase.DecrementRefCounterList(m_Forests);
        m_Forests = null;
      }
      base.Dispose();
    }
  }
}
