/*
 * Static helpers that walk enumerators to compare two sequences element by element, hash a
 * sequence, count or bound how many items one yields, and filter one sequence by a second walked
 * in lockstep. Every helper advances the enumerators it is given and never calls Reset, so each
 * needs a fresh enumerator and leaves it consumed or part-way through.
 */
#region Using directives

using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

#endregion

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
    public class CompareEnumerators
    {
        public static bool AreEqual<T>(IEnumerator<T> eN1, IEnumerator<T> eN2)
        {
            return AreEqual<T>(eN1, eN2, null);
        }

        /// <summary>
        /// Returns false at the first unequal pair or when one sequence is longer; two empty
        /// sequences compare equal.
        /// </summary>
        public static bool AreEqual<T>(IEnumerator<T> eN1, IEnumerator<T> eN2, Functor<T, T, bool> equalFuntor)
        {
            if (equalFuntor == null)
            {
                // Default test treats two nulls as equal, null against non-null as unequal, and
                // otherwise defers to x1.Equals(x2).
                equalFuntor = (x1, x2) =>
                    {
                        if (x1 == null && x2 != null) 
                            return false;
                        if (x1 != null && !x1.Equals(x2))
                            return false;
                        return true;
                    };
            }

            bool b = eN1.MoveNext();
            bool c = eN2.MoveNext();


            while (b && c)
            {
                T x = eN1.Current;
                T y = eN2.Current;

                if (!(equalFuntor(x,y)))
                    return false;

                b = eN1.MoveNext();
                c = eN2.MoveNext();
            }

            // The loop ends as soon as either side runs out; if only one did, the lengths differ,
            // e.g. [1,2] against [1,2,3] leaves b false and c true.
            if (b != c)
                return false;

            return true;
        }

        public static bool AreEqualTypeless(System.Collections.IEnumerator eN1,
            System.Collections.IEnumerator eN2, Functor<object, object, bool> equalFuntor)
        {
            if (equalFuntor == null)
            {
                equalFuntor = (x1, x2) =>
                {
                    if (x1 == null && x2 != null)
                        return false;
                    if (x1 != null && !x1.Equals(x2))
                        return false;
                    return true;
                };
            }

            bool b = eN1.MoveNext();
            bool c = eN2.MoveNext();


            while (b && c)
            {
                object x = eN1.Current;
                object y = eN2.Current;

                if (!(equalFuntor(x, y)))
                    return false;

                b = eN1.MoveNext();
                c = eN2.MoveNext();
            }

            if (b != c)
                return false;

            return true;
        }

        public static int CalculateHashCode<T>(IEnumerator<T> eN,
            Functor<T, int> hashFunctor)
        {
            if (hashFunctor == null)
                hashFunctor = (t => { if (t == null) return 42; return true.GetHashCode(); });

            // Each item multiplies the running value by 11 and adds its own hash, so two items
            // with hashes h1 and h2 give (13*11+h1)*11+h2 and order affects the result; a null
            // enumerator returns the seed 13.
            int hashCode = 13;

            if (eN == null)
                return hashCode;

            while (eN.MoveNext())
            {
                hashCode *= 11;
                hashCode += hashFunctor(eN.Current);
            }
            return hashCode;
        }

        public static int Count(System.Collections.IEnumerator eN)
        {
            int i = 0;

            while (eN.MoveNext())
                i++;
            return i;
        }

        /// <summary>
        /// Stops after n items, so an endless enumerator still returns; n of zero or less returns
        /// true without moving.
        /// </summary>
        public static bool HasAtLeastCountValues(System.Collections.IEnumerator eN, int n)
        {
            while (n > 0 && eN.MoveNext())
                n--;
            return n <= 0;
        }

        public static bool HasAtMostCountValues(System.Collections.IEnumerator eN, int n)
        {
            // At most n means not at least n+1, e.g. n=2 with three items finds three and returns
            // false.
            return !HasAtLeastCountValues(eN, n+1);
        }

        public static bool HasInRangeCountValues(System.Collections.IEnumerator eN, int min, int max)
        {
            if (min > max)
                return false;

            // Consumes the required minimum, lowering max alongside so that it then counts the
            // extra items still allowed.
            while (min > 0  &&  eN.MoveNext())
            {
                min--;
                max--;
            }

            if (min > 0)
                return false;

            // Reads up to max+1 more; max only goes below zero when there are too many, e.g.
            // min=1, max=2 with three items leaves max at -1 and returns false.
            while (max >= 0 && eN.MoveNext())
                max--;

            return (max >= 0);
        }

        /// <summary>
        /// Lazy: nothing moves until the result is enumerated, and it ends when either input does;
        /// eN2 is not advanced once eN1 has run out.
        /// </summary>
        public static IEnumerator<T> Filter<T, R>(IEnumerator<T> eN1, IEnumerator<R> eN2, Functor<T, R, bool> filter)
        {
            while (eN1.MoveNext() && eN2.MoveNext())
            {
                T v = eN1.Current;
                if (filter(v, eN2.Current))
                    yield return v;
            }
        }
    }
}
