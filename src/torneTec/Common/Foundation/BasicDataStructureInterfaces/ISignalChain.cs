using System;
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// A signal chain is a static partial mapping that assigns to each block and
  /// pin object its directions and connections. A connector might connect to an arbitrary
  /// number of pins, but pins are always attached to at most one connection. A connection
  /// connects to at least two pins. Pins can be attached to blocks either horizontally
  /// to the left or right side of a block, or vertically to the top of the block
  /// (then called header) or to the bottom. Between the block and its pins there is
  /// a (possibly empty) forest of pins that can be attached to the block. Any pins
  /// attached to a block must occur in this forest.
  /// </summary>
  /// <typeparam name="T">The blocks', pins', and connections' type.</typeparam>
  public interface ISignalChain<T> // <CommonProperties>
  {
    //////////////////////////////////////////////////
    // Access
    Int32 NumberOfColumns { get; }
    /// <summary>
    /// Each of the batch forms returns one result per input element, in input order.
    /// </summary>
    IEnumerable<T> BlocksOfColumn(Int32 c);
    IEnumerable<IEnumerable<T>> BlocksOfColumn(IEnumerable<Int32> eN);

    /// <summary>
    /// Pins of one side of a block as a plain forest; every attached pin must occur in it.
    /// </summary>
    IForest<T> LeftPinsOfBlock(T b);
    IEnumerable<IForest<T>> LeftPinsOfBlock(IEnumerable<T> eN);

    IForest<T> RightPinsOfBlock(T b);
    IEnumerable<IForest<T>> RightPinsOfBlock(IEnumerable<T> eN);

    /// <summary>
    /// A pin has at most one connection, so the result is empty or holds one element.
    /// </summary>
    IEnumerable<T> ConnectionsOfPin(T p);
    IEnumerable<IEnumerable<T>> ConnectionsOfPin(IEnumerable<T> eN);

    /// <summary>
    /// A connection has at least two pins.
    /// </summary>
    IEnumerable<T> PinsOfConnection(T cnct);
    IEnumerable<IEnumerable<T>> PinsOfConnection(IEnumerable<T> eN);

    IFunction<T, IPinDirection> PinDirectionFunction { get; }

    //////////////////////////////////////////////////
    // Event broadcast
    event VoidFunctor<ISignalChain<T>, SignalChainChangedEventArgs<T>> Changed;
  }
}
