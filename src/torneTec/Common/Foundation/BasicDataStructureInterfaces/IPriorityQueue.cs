using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// A priority queue is a strict total order of abstract type T.
  /// To be more specific, a priority queue implements a strict total
  /// order between elements of its abstract cardinality. Hence, it
  /// fulfils,
  /// for all x of type T it holds x &lt; x = false
  /// for all x,y,z of type T it holds x &lt; y, y &lt; z => x &lt; z
  /// for all x,y of type T it holds x &lt; y &lt;=&gt; x != y
  /// A priority queue, Q, is a multi-set of elements of cardinality T. 
  /// Nevertheless, it implements standard IEnumerable iteration. This
  /// iteration returns the elements in increasing order from the
  /// total order.
  /// Originally, a priority queue implements number comparisons over
  /// one type. This interface extends this comparisons to cover all
  /// instances of abstract types.
  /// Also the data structure does not serve the enumeration. Standard
  /// C# iteration mechanism is supplied.
  /// </summary>
  /// <typeparam name="T">the cardinality</typeparam>
  public interface IPriorityQueue<T> : IEnumerable<T> // <Normalized>
  {
    ////////////////////////////////////////////////////////
    // Data Structure operations
    Int64 Count { get; }
    /// <summary>
    /// Removes and returns the smallest element under the queue's order, the same one enumeration
    /// yields first.
    /// </summary>
    T RemoveTop();
    void Add(T t);
    /// <summary>
    /// Adds every element of eN; the queue is a multiset, so duplicates are kept.
    /// </summary>
    void Add(IEnumerable<T> eN);
    void Clear();
  }
}
