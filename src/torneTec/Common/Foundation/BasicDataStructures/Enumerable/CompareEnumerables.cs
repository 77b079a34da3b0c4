/*
 * Extension helpers over sequences: element-wise equality and hashing handed to
 * CompareEnumerators, counting and count-range tests, index access, membership tests, lazy
 * filtering against a second sequence, and joined string output. The counting helpers check for a
 * collection first and read its Count, enumerating only when there is none. Their generic
 * overloads take the non-generic path when the generic collection check fails.
 * EnumerableEqualityComparer lets sequences serve as dictionary or set keys by comparing them
 * element by element.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.FundamentalTypes;
using System.Text;
using System.Collections;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;


namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{


	public static class CompareEnumerables
	{
		#region Comparing Enumerables

		public static bool AreEqual<T>(this IEnumerable<T> eN1, IEnumerable<T> eN2)
		{
			return eN1.AreEqual(eN2, null);
		}

		public static bool AreEqual<T>(this IEnumerable<T> eN1, IEnumerable<T> eN2, Functor<T,T,bool> equalFunctor)
		{
			return CompareEnumerators.AreEqual(eN1.GetEnumerator(), eN2.GetEnumerator(), equalFunctor);
		}

		public static bool AreEqualTypeless(this IEnumerable eN1, IEnumerable eN2, Functor<object, object, bool> equalFunctor)
		{
			return CompareEnumerators.AreEqualTypeless(eN1.GetEnumerator(), eN2.GetEnumerator(), equalFunctor);
		}

		public static int CalculateHashCode<T>(this IEnumerable<T> eN, Functor<T, int> hashFunctor)
		{
			return CompareEnumerators.CalculateHashCode<T>(eN.GetEnumerator(), hashFunctor);
		}

		public static IEqualityComparer<T> GetEqualityComparer<T,R>(IEqualityComparer<R> comparer)
		{
			return new EnumerableEqualityComparer<T,R>(comparer);
		}
		#endregion

		#region Adopted from LinQ
		/// <summary>
		/// To make some extensions faster - they are accelerated for some cases
		/// </summary>

		public static int Count<T>(IEnumerable<T> eN)
		{
			ICollection<T> c = eN as ICollection<T>;
			if (c != null)
			{
				return c.Count;
			}

			// A sequence that is not a collection, including null, continues in the non-generic
			// overload, where null counts as 0.
			return Count(eN as IEnumerable);
		}

	
		public static long Count1<T>(this IEnumerable<T> eN)
		{
			return Count<T>(eN);
		}

		public static int Count(IEnumerable eN)
		{
			ICollection c = eN as ICollection;
			if (c != null)
			{
				return c.Count;
			}

			if (eN == null)
			{
				return 0;
			}

			return CompareEnumerators.Count(eN.GetEnumerator());
		}

		public static long Count1(this IEnumerable eN)
		{
			return Count(eN);
		}

		/// <summary>
		/// A null sequence gives false; any other sequence that is not a collection is enumerated
		/// by CompareEnumerators to answer.
		/// </summary>
		public static bool HasAtLeastCountValues<T>(this IEnumerable<T> eN, int n)
		{
			ICollection<T> c = eN as ICollection<T>;
			if (c != null)
			{
				return c.Count >= n;
			}

			return HasAtLeastCountValues(eN as IEnumerable, n);
		}

		public static bool HasAtLeastCountValues(this IEnumerable eN, int n)
		{
			ICollection c = eN as ICollection;
			if (c != null)
			{
				return c.Count >= n;
			}

			if (eN == null)
			{
				return false;
			}

			return CompareEnumerators.HasAtLeastCountValues(eN.GetEnumerator(), n);
		}

		public static bool HasAtMostCountValues<T>(this IEnumerable<T> eN, int n)
		{
			ICollection<T> c = eN as ICollection<T>;
			if (c != null)
			{
				return c.Count <= n;
			}

			return HasAtMostCountValues(eN as IEnumerable, n);
		}

		public static bool HasAtMostCountValues(this IEnumerable eN, int n)
		{
			// "At most n" is tested as "not at least n+1", so a null sequence gives true here.
			// Example: with 3 elements and n = 3, the test "at least 4" is false, so the result is
			// true.
			return !eN.HasAtLeastCountValues(n + 1);
		}

		public static bool HasInRangeCountValues<T>(this IEnumerable<T> eN, int min, int max)
		{
			ICollection<T> c = eN as ICollection<T>;
			if (c != null)
			{
				int count = c.Count;
				// Both bounds are inclusive: a count of 3 passes with min 1 and max 3.
				return !(count > max) && !(count < min);
			}

			return HasInRangeCountValues(eN as IEnumerable, min, max);
		}

		public static bool HasInRangeCountValues(this IEnumerable eN, int min, int max)
		{
			ICollection c = eN as ICollection;
			if (c != null)
			{
				int count = c.Count;
				return !(count > max) && !(count < min);
			}

			if (eN == null)
			{
				return false;
			}

			return CompareEnumerators.HasInRangeCountValues(eN.GetEnumerator(), min, max);
		}
		#endregion

		#region Index access
		#region Typesafe
		public static bool TryAccessIndex<T>(this IEnumerable<T> eN, int index, out T v)
		{
			// A negative index fails at once, before any enumeration.
			if (index < 0)
			{
				v = default(T);
				return false;
			}

			IList<T> l = eN as IList<T>;
			if (l != null)
			{
				// An IList is indexed directly. Any other sequence is walked from the start until
				// the match, so index 2 of x, y, z returns z after two increments.
				bool bReturn = l.Count > index;
				if (bReturn)
				{
					v = l[index];
				}
				else
				{
					v = default(T);
				}
				return bReturn;
			}

			int iCurrentIndex = 0;
			foreach (T v1 in eN)
			{
				if (iCurrentIndex == index)
				{
					v = v1;
					return true;
				}
				iCurrentIndex++;
			}
			v = default(T);
			return false;
		}

		public static T AccessIndex<T>(this IEnumerable<T> eN, int index)
		{
			T v;
			if (!eN.TryAccessIndex(index, out v))
			{
				// The sequence and the index are passed to the exception along with the message.
				throw new ExceptionBase("Enumerable does not have enough elements for index", null, eN, index);
			}
			return v;
		}

		public static T AccessIndex<T>(this IEnumerable<T> eN, int index, T defaultValue)
		{
			T v;
			if (eN.TryAccessIndex(index, out v))
			{
				return v;
			}
			// The default covers both a negative index and a sequence that is too short.
			return defaultValue;
		}

		#endregion
		#region Typeless

		/// <summary>
		/// Follows the same steps as TryAccessIndex but uses the non-generic IList and sets null
		/// when it fails.
		/// </summary>
		public static bool TryAccessIndexTypeless(this IEnumerable eN, int index, out object v)
		{
			if (index < 0)
			{
				v = null;
				return false;
			}

			IList l = eN as IList;
			if (l != null)
			{
				bool bReturn = l.Count > index;
				if (bReturn)
				{
					v = l[index];
				}
				else
				{
					v = null;
				}
				return bReturn;
			}

			int iCurrentIndex = 0;
			foreach (object v1 in eN)
			{
				if (iCurrentIndex == index)
				{
					v = v1;
					return true;
				}
				iCurrentIndex++;
			}
			v = null;
			return false;
		}

		public static object AccessIndexTypeless(this IEnumerable eN, int index)
		{
			object v;
			if (!eN.TryAccessIndexTypeless(index, out v))
			{
				throw new ExceptionBase("Enumerable does not have enough elements for index", null, eN, index);
			}
			return v;
		}

		public static object AccessIndexTypeless(this IEnumerable eN, int index, object defaultValue)
		{
			object v;
			if (eN.TryAccessIndexTypeless(index, out v))
			{
				return v;
			}
			return defaultValue;
		}
		#endregion
		#endregion

		#region Check if enum contains

		public static bool IsInQuick<T>(IEnumerable<T> eN, T v)
		{
			// A sequence that is an IReadSet answers through its own IsIn; anything else is
			// scanned element by element with the default comparer.
			IReadSet<T> s = eN as IReadSet<T>;
			if (s != null)
			{
				return s.IsIn(v);
			}
			return eN.IsIn(v);
		}

		public static bool IsIn<T>(this IEnumerable<T> eN, T v)
		{
			return eN.IsIn(v, EqualityComparer<T>.Default);
		}

		/// <summary>
		/// Returns at the first element that eq reports equal to v; an empty sequence gives false.
		/// </summary>
		public static bool IsIn<T>(this IEnumerable<T> eN, T v, IEqualityComparer<T> eq)
		{
			foreach (T w in eN)
			{
				if (eq.Equals(w, v))
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// As an iterator, this gets both enumerators only when iteration starts, then yields
		/// whatever CompareEnumerators.Filter produces.
		/// </summary>
		public static IEnumerable<T> Filter<T,R>(this IEnumerable<T> eN1, IEnumerable<R> eN2, Functor<T,R,bool> filter)
		{
			IEnumerator<T> filtered = CompareEnumerators.Filter(eN1.GetEnumerator(), eN2.GetEnumerator(), filter);
			while (filtered.MoveNext())
			{
				yield return filtered.Current;
			}
		}

		#region Output
		/// <summary>
		/// The separator goes before every element except the first, so 1, 2, 3 with ", " appends
		/// "1, 2, 3", and an empty sequence appends nothing. A null converter passes each element
		/// through unchanged.
		/// </summary>
		public static void ToString(this IEnumerable eN, StringBuilder sB, Functor<object, object> converter, string separator)
		{
			if (converter == null)
			{
				converter = (obj) => obj;
			}
			bool bFirst = true;
			foreach (object o in eN)
			{
				if (bFirst)
				{
					bFirst = false;
				}
				else
				{
					sB.Append(separator);
				}
				sB.Append(converter(o));
			}
		}

		public static void ToString(this IEnumerable eN, StringBuilder sB, string separator)
		{
			eN.ToString(sB, null, separator);
		}
		#endregion

		#region Internal helper classes
		


		/// <summary>
		/// Treats two values as equal when both are sequences of R whose elements match under the
		/// given comparer, and falls back to plain Equals otherwise; a null comparer means
		/// EqualityComparer&lt;R&gt;.Default.
		/// </summary>
		public class EnumerableEqualityComparer<T,R> : IEqualityComparer<T>
		{
			private IEqualityComparer<R> comparer;
			public EnumerableEqualityComparer(IEqualityComparer<R> comp)
			{
				if (comp == null)
				{
					comp = EqualityComparer<R>.Default;
				}
				comparer = comp;
			}

			#region IEqualityComparer<T> Members

			public bool Equals(T x, T y)
			{
				IEnumerable<R> x1 = x as IEnumerable<R>;
				IEnumerable<R> y1 = y as IEnumerable<R>;
				if (x1 != null && y1 != null)
				{
					return x1.AreEqual(y1, comparer.Equals);
				}
				else
				{
					// Reached when either side is not a sequence of R; two nulls count as equal.
					if (x != null)
					{
						return x.Equals(y);
					}
					else
					{
						if (y != null)
						{
							return y.Equals(x);
						}
						else
						{
							return true;
						}
					}
				}
				
			}

			public int GetHashCode(T obj)
			{
				IEnumerable<R> obj1 = obj as IEnumerable<R>;
				if (obj1 != null)
				{
					// Hashes the elements through the same comparer that Equals uses.
					return obj1.CalculateHashCode(comparer.GetHashCode);
				}
				else
				{
					return obj.GetHashCode();
				}
			}

			#endregion
		}
		#endregion	
	}
}
