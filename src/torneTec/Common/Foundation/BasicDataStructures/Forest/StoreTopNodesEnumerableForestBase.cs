/*
 * A flat forest that holds only a top-node sequence: every node is a leaf without children. Null
 * sequences become empty ones in both the constructor and the setter, so TopNodes never returns
 * null.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
  using System.Collections;
  using System.Collections.Generic;

  using torneTec.Common.Foundation.BasicDataStructureInterfaces;
  using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

  public class StoreTopNodesEnumerableForestBase<T> : BasicForest<T>
  {
    private IEnumerable<T> m_TopNodes;

    public StoreTopNodesEnumerableForestBase(IEnumerable<T> topNodes)
    {
      if (topNodes == null) topNodes = new EmptyEnumerable<T>();
      m_TopNodes = topNodes;
    }

    public StoreTopNodesEnumerableForestBase()
      : this((IEnumerable<T>)null)
    {
    }

    public override IEnumerable<T> TopNodes
    {
      get
      {
        return m_TopNodes;
      }

      set
      {
        if (value == null) value = new EmptyEnumerable<T>();
        m_TopNodes = value;
      }
    }

    /// <summary>
    /// Unlike assigning TopNodes, this also raises a top-nodes-changed event. The nodes are stored
    /// first so that handlers see the new sequence, and a null eN becomes empty.
    /// </summary>
    public void SetTopNodes(IEnumerable eN) 
    {
      TopNodes = WrapTypelessEnumerable<T>.Create(eN);
      RaiseEvent(SimpleForestChangedEventArgs<T>.CreateTopNodesChanged());
    }

    public override IEnumerable<T> Children(T t)
    {
      return new EmptyEnumerable<T>();
    }

    public override bool IsLeaf(T t)
    {
      return true;
    }


  }
}
