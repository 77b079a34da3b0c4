/*
 * Forest change arguments that add a predicate over (int, T) pairs reporting levelled child
 * changes; subclasses supply it.
 */
using System;

using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    [Serializable]
    public abstract class LevelledForestChangedEventArgs<T> : ForestChangedEventArgs<T>
    {
        protected LevelledForestChangedEventArgs() {}
        public abstract IFunction<Pair<int, T>, bool> LevelledChildrenChanged { get; }
    }
}
