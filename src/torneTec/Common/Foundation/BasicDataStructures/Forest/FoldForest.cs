using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
  /// <summary>
  /// An IForest applying the fold methode to an existing IForest.
  /// Depending of the produced forest (e.g. ParallelMergeForest) the result contains multi occurencies.
  /// </summary>
  public class FoldForest<T, R> : BasicForest<R>
  {
    /// <summary>
    /// The base IForest
    /// </summary>
    private IForest<T> m_BaseForest;
    /// <summary>
    /// This IEqualityComparer is used for mergeing all T values
    /// with the same function result in FoldEnumerable
    /// If null the default comparer (EqualityComparer.Default)
    /// will be used
    /// </summary>
    private IEqualityComparer<T> m_Comparer;
    /// <summary>
    /// Functor to fold an IEnumerable of T's into an IForest R node
    /// </summary>
    private Functor<IEnumerable<T>, R> m_FoldFunctor;
    /// <summary>
    /// Functor to unfold an IForest R node into an IEnumerable of T's
    /// </summary>
    private Functor<R, IEnumerable<T>> m_UnfoldFunctor;

    /// <summary>
    /// Identity function
    /// </summary>
    /// <param name="eN">Passed value</param>
    /// <returns>Passed value</returns>
    private R DefaultFold(IEnumerable<T> eN)
    {
      // Fallback that only works when R is a type this sequence can be cast to; otherwise the cast
      // throws InvalidCastException.
      return (R)(object)eN;
    }

    /// <summary>
    /// Identity function
    /// </summary>
    /// <param name="r">The argument</param>
    /// <returns>The argument</returns>
    private IEnumerable<T> DefaultUnfold(R r)
    {
      // Fallback that gives null when R is not an IEnumerable of T.
      return r as IEnumerable<T>;
    }


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="baseForest">The base forest</param>
    /// <param name="comparer">The equal comparer used for establishing an eqality between different T node values</param>
    /// <param name="foldFunctor">The go upwards functor, having an IEnumerable of T nodes and returning on R node</param>
    /// <param name="unfoldFunctor">The go downwards functor, having an R node and returning an IEnumerable of T nodes</param>
    public FoldForest(IForest<T> baseForest, IEqualityComparer<T> comparer, 
      Functor<IEnumerable<T>, R> foldFunctor, Functor<R, IEnumerable<T>> unfoldFunctor)
    {
      m_BaseForest = baseForest;
      m_Comparer = comparer;
      if (foldFunctor == null)
        foldFunctor = DefaultFold;
      m_FoldFunctor = foldFunctor;
      if (unfoldFunctor == null)
        unfoldFunctor = DefaultUnfold;
      m_UnfoldFunctor = unfoldFunctor;

      // The base forest's Changed event is passed through, subscribed only while this forest's own
      // event is connected.
      ChangedWrapper.ConnectFunctor = delegate(object sender) { m_BaseForest.Changed += RaiseEvent; };
      ChangedWrapper.UnConnectFunctor = delegate(object sender) { m_BaseForest.Changed -= RaiseEvent; };
    }

    /// <summary>
    /// Groups equal nodes, per the comparer, and folds each group into one R node; groups keep the
    /// order of their first member. For example, the input a, b, a2 with a equal to a2 gives two
    /// folded nodes, one from a and a2, and one from b.
    /// </summary>
    private IEnumerable<R> Fold(IEnumerable<T> eN)
    {
      ExtendedDictionary<T, List<T>> values = new ExtendedDictionary<T, List<T>>(m_Comparer);
      // A group list is made on first lookup and cached, so later lookups of an equal node add to
      // the same list.
      values.SetDefaultFunction(delegate(T t1) { return new List<T>(); });
      values.CacheCaculatedValue = true;
      List<T> topNodes = new List<T>();
      foreach (T t in eN)
      {
        List<T> l = values[t];
        // An empty list means this node is the first of its group, and it becomes the group's
        // representative.
        if (l.Count == 0)
          topNodes.Add(t);
        l.Add(t);
      }

      {
        // The fold delegate runs lazily on each enumeration, after the grouping above has
        // finished.
        FunctorApplyEnumerable<T, R> result = new FunctorApplyEnumerable<T, R>(
          delegate(T t1)
          {
            return m_FoldFunctor(values[t1]);
          }, topNodes
        );
        return result;
      }
    }

    /// <see cref="IForest{T}"/>
    public override IEnumerable<R> TopNodes
    {
      get { return Fold(m_BaseForest.TopNodes); }
      // Top nodes always come from the base forest, so they cannot be assigned.
      set { throw new Exception("Set not supported"); }
    }

    /// <see cref="IForest{T}"/>
    public override IEnumerable<R> Children(R r)
    {
      IEnumerable<T> eN = m_UnfoldFunctor(r);

      {
        // The children of every node in the folded group are joined and then folded again, so
        // equal children coming from different parents merge into one node.
        JoinEnumerables<T> join = new JoinEnumerables<T>(m_BaseForest.Children(eN));
        return Fold(join);
      }

    }

    /// <see cref="IForest{T}"/>
    public override bool IsLeaf(R r)
    {
      // A folded node is a leaf only when every node it unfolds to is a leaf; an empty unfolding
      // counts as a leaf.
      IEnumerable<T> eN = m_UnfoldFunctor(r);
      foreach (T t in eN)
        if (!m_BaseForest.IsLeaf(t))
          return false;
      return true;
    }
  }
}
