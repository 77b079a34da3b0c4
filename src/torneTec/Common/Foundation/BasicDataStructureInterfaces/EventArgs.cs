/*
 * Abstract event-argument types that describe what changed in a model and leave the data to
 * derived classes. The forest and signal-chain variants report changes as one flag for the whole
 * structure plus functions that answer per element. A handler asks each node, column or pin
 * whether it is affected instead of receiving a list of changes.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    using System;
    using torneTec.Common.Foundation.FundamentalTypes;

    public abstract class TestCoreModelRemovingObjectEventArgs<T> : EventArgs
    {
        public abstract T Object { get; }

        public abstract String ObjectID { get; }
    }

    /// <summary>
    /// EventArgs interface for the ExternalizedObjectsChanged event.
    /// </summary>
    /// <typeparam name="T">The Type of the externalized objects.</typeparam>
    public abstract class ExternalizedObjectsChangedEventArgs<T>
    {
    }

    [Serializable]
    public abstract class DirectedGraphChangedEventArgs<N, E> : EventArgs
    {
    }

    [Serializable]
    public abstract class ForestChangedEventArgs<T> : EventArgs
    {
        public abstract bool TopNodesChanged { get; }

        public abstract IFunction<T, Pair<int, System.Collections.Generic.IEnumerable<T>>> ChildrenAppended
        { get; }

        public abstract IFunction<T, bool> ChildrenChanged
        { get; }
    }

    public abstract class ForwardBackwardChangedEventArgs<T> : EventArgs
    {
    }

    public abstract class ITypeChangedEventArgs : EventArgs
    {
    }

    [Serializable]
    public abstract class SignalChainChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// NumberOfColumnsChanged is a single flag, while every other member here is a function
        /// keyed by column index or by element, queried one element at a time.
        /// </summary>
        public abstract bool NumberOfColumnsChanged { get; }

        public abstract IFunction<int, bool> BlocksOfColumnChanged
        { get; }

        public abstract IFunction<T, bool> PinsOfBlocksChanged
        { get; }

        public abstract IFunction<T, bool> ChildrenOfPinsChanged
        { get; }

        public abstract IFunction<T, bool> ConnectionsOfPinsChanged
        { get; }

        public abstract IFunction<T, bool> PinsOfConnectionChanged
        { get; }
    }

    [Serializable]
    public abstract class LevelledSignalChainChangedEventArgs<T>
        : SignalChainChangedEventArgs<T>
    {
    }
}
