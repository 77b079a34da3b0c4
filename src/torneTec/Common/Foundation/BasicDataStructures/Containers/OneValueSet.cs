/*
 * Set that holds at most one element: every add first empties the set, so the newest value
 * replaces the previous one, and ForceAdd uses the same Add path.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
    public class OneValueSet<T> : Set<T>
    {
        public OneValueSet(IEqualityComparer<T> comparer)
            : base(comparer)
        {
        }

        /// <summary>
        /// Verhält sich wie das normale Set aber enthält nur ein Element
        /// </summary>
        public OneValueSet() :
            this(null)
        {
        }

        public override void ForceAdd(T t)
        {
            Add(t);
        }

        public override bool AddHelper(T t)
        {
            // Clearing first means that re-adding the value already held also succeeds and returns
            // true.
            Clear();
            return base.AddHelper(t);
        }
    }
}
