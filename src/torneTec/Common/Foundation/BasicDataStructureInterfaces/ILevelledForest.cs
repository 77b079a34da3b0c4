using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// A levelled forest is a finite partial injective mapping from the natural numbers to the
  /// set of 'nodes'. If LF(n) is defined, LF(n) is a set of nodes called the children of LF(n-1).
  /// LF(0) is a set of nodes called the top nodes. A node is called a leaf node if it has no children.
  /// If v is a child of u, then the following should hold: You can go from some root
  /// to u to some root to v.
  /// </summary>
  /// <typeparam name="T">The nodes' type</typeparam>
  /// <remarks>Normalization: the following should hold: A node should have exactly one
  /// level number and one parent.</remarks>
  public interface ILevelledForest<T> // <PropertyChanged, Normalization>
  {
    //////////////////////////////////////////////////
    // Access
    IEnumerable<T> TopNodes { get; }

    ///////////////////////////////////////////////////
    // This one is convenient, but basically only for one element...
    IEnumerable<T> Children(Int32 level, T t);

    ///////////////////////////////////////////////////
    // All the following functions are the same as the one above,
    // but operate on multiple elements simultaneously,
    // allowing witnesses!
    // For each pair of levelnumber x element it returns a
    // list of the children; if the element is a child at this level,
    // children returns the empty list; if the element is not present at this level,
    // 'Repeat' is returned as the single element of the list.
    IEnumerable<IEnumerable<T>> Children(IEnumerable<Pair<Int32, T>> eN);

    /// <summary>
    /// The single-element form answers for one level and node; use the IEnumerable form to query
    /// many pairs in one call.
    /// </summary>
    Boolean IsLeaf(Int32 level, T t);
    // all values will be true, if t has no children
    // all values will be false, if t has children
    // all values will be 'Repeat' if t is not present as child on level

    IEnumerable<Boolean> IsLeaf(IEnumerable<Pair<Int32, T>> eN);

    //////////////////////////////////////////////////
    // Event broadcast
    event VoidFunctor<ILevelledForest<T>, LevelledForestChangedEventArgs<T>> Changed;
  }
}
