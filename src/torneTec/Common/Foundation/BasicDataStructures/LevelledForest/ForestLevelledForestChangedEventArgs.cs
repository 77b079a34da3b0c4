using System;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest
{
    /// <summary>
    /// Event args for a levelled forest built on a plain forest: every change query is forwarded
    /// to the forest event that triggered it, the level being ignored. Without forest event args
    /// (null) anything may have changed.
    /// </summary>
    [Serializable()]
    public class ForestLevelledForestChangedEventArgs<T> : LevelledForestChangedEventArgs<T>
    {
        private ForestChangedEventArgs<T> m_ForestChangedEventArgs;

        public ForestLevelledForestChangedEventArgs(ForestChangedEventArgs<T> eA)
        {
            m_ForestChangedEventArgs = eA;
        }

        public override bool TopNodesChanged
        {
            get { return m_ForestChangedEventArgs == null || m_ForestChangedEventArgs.TopNodesChanged; }
        }

        public override IFunction<T, Pair<int, System.Collections.Generic.IEnumerable<T>>> ChildrenAppended
        {
            get { return m_ForestChangedEventArgs == null ? null : m_ForestChangedEventArgs.ChildrenAppended; }
        }

        public override IFunction<T, bool> ChildrenChanged
        {
            get
            {
                if (m_ForestChangedEventArgs == null)
                    return new SimpleFunction<T, bool>(delegate(T t) { return true; });
                return m_ForestChangedEventArgs.ChildrenChanged;
            }
        }

        /// <summary>
        /// A node's children changed on every level if they changed in the forest.
        /// </summary>
        public override IFunction<Pair<int, T>, bool> LevelledChildrenChanged
        {
            get
            {
                IFunction<T, bool> childrenChanged = ChildrenChanged;
                if (childrenChanged == null)
                    return null;
                return new SimpleFunction<Pair<int, T>, bool>(
                    delegate(Pair<int, T> p) { return childrenChanged.Apply(p.Second); });
            }
        }
    }
}
