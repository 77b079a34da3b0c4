/*
 * Builds a forest from delegates that are called on every query, so each read reflects what they
 * return at that moment. A missing top-node or child functor yields an empty sequence, and a
 * missing leaf functor defers to the base IsLeaf.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
  using System.Collections.Generic;

  using torneTec.Common.Foundation.BasicDataStructureInterfaces;

  using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
  using torneTec.Common.Foundation.BasicDataStructures.Misc;

  /// <summary>
  /// Die Implementation einen IForest mithilfe von Funktoren
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class FunctorBasedForest<T> : BasicForest<T>
  {
    private Functor<IEnumerable<T>> m_TopNodes;
    private Functor<T, IEnumerable<T>> m_ChildNodes;
    private Functor<T, bool> m_IsLeaf;

    /// <summary>
    /// Each functor can be swapped at any time; the next query uses the new one.
    /// </summary>
    public Functor<IEnumerable<T>> TopNodesFunctor { get { return m_TopNodes; } set { m_TopNodes = value; } }

    public Functor<T, IEnumerable<T>> ChildNodesFunctor { get { return m_ChildNodes; } set { m_ChildNodes = value; } }

    public Functor<T, bool> IsLeafFunctor { get { return m_IsLeaf; } set { m_IsLeaf = value; } }

    /// <summary>
    /// Only the top-node functor is taken here; the child and leaf functors start null and are set
    /// through their properties.
    /// </summary>
    public FunctorBasedForest(Functor<IEnumerable<T>> topNodesFct)
    {
      m_TopNodes = topNodesFct;
      m_ChildNodes = null;
      m_IsLeaf = null;
      ChangedWrapper = default(EventWrapper<IForest<T>, ForestChangedEventArgs<T>>);
    }

    public override IEnumerable<T> TopNodes
    {
      get
      {
        if (m_TopNodes == null) return new EmptyEnumerable<T>();
        return m_TopNodes();
      }
    }

    public override IEnumerable<T> Children(T node)
    {
      if (m_ChildNodes == null) return new EmptyEnumerable<T>();
      return m_ChildNodes(node);
    }

    public override bool IsLeaf(T node)
    {
      if (m_IsLeaf == null) return base.IsLeaf(node);
      return m_IsLeaf(node);
    }

    public override void Dispose()
    {
      ChangedWrapper.Dispose();
      m_TopNodes = null;
      m_ChildNodes = null;
      m_IsLeaf = null;
      base.Dispose();
    }
  }
}
