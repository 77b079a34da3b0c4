/*
 * Yields a forest's leaves by running a depth-first enumeration from the given start nodes, or
 * from the forest's top nodes when none are given, and keeping only the nodes the forest reports
 * as leaves.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
    using BasicDataStructureInterfaces;

    public static class ForestLeafEnumerable
    {
        public static IEnumerable<T> Create<T>(IForest<T> forest)
        {
            return Create<T>(forest,forest.TopNodes);
        }

        public static IEnumerable<T> Create<T>(IForest<T> forest,IEnumerable<T> startNodes)
        {
            IEnumerable<T> dFT = new ForestDepthFirstEnumerable<T>(forest, startNodes);

            FilterEnumerable<T> retVal = new FilterEnumerable<T>(dFT, new Functor<T, bool>(delegate(T t) { return forest.IsLeaf(t); }));

            return retVal;
        }
    }

}
