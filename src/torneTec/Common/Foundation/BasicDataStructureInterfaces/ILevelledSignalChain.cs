using System;
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// A levelled signal chain is a static partial mapping that assigns to each block and
  /// pin object its directions and connections. A connector might connect to an arbitrary
  /// number of pins, but pins are always attached to at most one connection. A connection
  /// connects to at least two pins. Pins can be attached to blocks either horizontally
  /// on the left or right side of a block, or vertically to the top of the block
  /// (then called header) or to the bottom. Between the block and its pins there
  /// is a (possibly empty) levelled forest of pins that can be attached to the block.
  /// Any pins attached to a block must occur in this forest.
  /// </summary>
  /// <typeparam name="T">The blocks', pins', and connections' type.</typeparam>
  /// <remarks>Normalization: A block should be attached only to exactly one column.</remarks>
  public interface ILevelledSignalChain<T> // <PropertyChanged, Normalization>
  {
    //////////////////////////////////////////////////
    // Access
    Int32 NumberOfColumns { get; }
    /// <summary>
    /// Column c is zero-based up to NumberOfColumns - 1, and each block belongs to exactly one
    /// column.
    /// </summary>
    IEnumerable<T> BlocksOfColumn(Int32 c);
    /// <summary>
    /// Each side of a block has its own levelled pin forest; every pin attached to that side must
    /// occur in it.
    /// </summary>
    ILevelledForest<T> LeftPinsOfBlock(T b);
    ILevelledForest<T> RightPinsOfBlock(T b);
    /// <summary>
    /// A pin has at most one connection, so this yields zero or one element.
    /// </summary>
    IEnumerable<T> ConnectionsOfPin(T p);
    /// <summary>
    /// A connection links at least two pins, so this yields two or more elements.
    /// </summary>
    IEnumerable<T> PinsOfConnection(T cnct);
    IFunction<T, IPinDirection> PinDirectionFunction { get; }

    //////////////////////////////////////////////////
    // Event broadcast
    event VoidFunctor<ILevelledSignalChain<T>, LevelledSignalChainChangedEventArgs<T>> Changed;
  }
}
