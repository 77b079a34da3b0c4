namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Default Comparer used in the dictionaries.
    /// </summary>
    
    public class DefaultEqualityComparer<T> : IEqualityComparer<T> {
        /// <summary>
        /// The default callback if two generic objects should be regarded as equal.
        /// </summary>
        public bool Equals(T x, T y) {
            // When either side is null, equal only if both are null; calling Equals on a null x
            // would throw.
            if (x == null || y == null)
            {
                return Object.ReferenceEquals(x, y);
            }
            else
            {
                return x.Equals(y);
            }
        }

        /// <summary>
        /// The hash code of a given object.
        /// </summary>
        public int GetHashCode(T obj) {
	        if (obj == null)
            {
                // Every null key hashes to the same fixed bucket, so null can be stored as a key.
                return 11;
            }
            else
            {
                return obj.GetHashCode();	
            }
        }
    }
}
