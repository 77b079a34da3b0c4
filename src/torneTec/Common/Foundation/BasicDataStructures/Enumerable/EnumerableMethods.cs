using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
    /// <summary>
    /// Helpers over plain enumerables.
    /// </summary>
    public static class EnumerableMethods
    {
        /// <summary>
        /// Counts the elements by enumerating them once.
        /// </summary>
        public static long Count<T>(IEnumerable<T> eN)
        {
            long count = 0;
            using (IEnumerator<T> e = eN.GetEnumerator())
            {
                while (e.MoveNext())
                    count++;
            }
            return count;
        }
    }
}
