/*
 * Models a type whose values are the values of a supertype that fall between a lower and an upper
 * bound, each bound either included or excluded. CreateRange<T> compares values with
 * Comparer<T>.Default and picks the supertype from ITypeServicePoint for T. For int and long it
 * also installs functors that count and list the values directly; for float and double it only
 * installs a count. Most other members delegate to the supertype and then filter the result
 * through IsValue, so the range check lives in one place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
	public class SimpleRangeType : TypeBase
	{
		private IType m_SuperType;
		private object m_LowerBound;
		private bool m_LowerBoundIncluded;
		private object m_UpperBound;
		private bool m_UpperBoundIncluded;
		/// <summary>
		/// Returns true when the first argument sorts strictly before the second; every bound check
		/// in IsValue is built from this one comparison.
		/// </summary>
		private Functor<object, object, bool> m_IsSmallerFunctor;

		/// <summary>
		/// When set, replaces the base count in NumberOfValues; CreateRange fills it for int, long,
		/// float and double.
		/// </summary>
		private Functor<IType, int> m_NumberOfValuesFunctor;

		public Functor<IType, int> NumberOfValuesFunctor {
			get { return m_NumberOfValuesFunctor; }
			set { m_NumberOfValuesFunctor = value; }
		}


		/// <summary>
		/// When set, Values returns its result instead of filtering the supertype's values.
		/// </summary>
		private Functor<IType, IEnumerable<object>> m_ValuesFunctor;

		public Functor<IType, IEnumerable<object>> ValuesFunctor {
			get { return m_ValuesFunctor; }
			set { m_ValuesFunctor = value; }
		}


		/// <summary>
		/// Yields each integer from lower to upper inclusive, and nothing when lower is greater
		/// than upper.
		/// </summary>
		private static IEnumerable<object> IntRangeEnumerable(int lower,
			int upper)
		{
			for (int i = lower; i <= upper; ++i)
				yield return i;
		}


		private static void InitForInt(SimpleRangeType sRT, int lowerBound, bool
			lowerBoundIncluded, int upperBound, bool upperBoundIncluded)
		{
			// Turns exclusive bounds into inclusive ones before the lambdas below capture them, so
			// the count and the enumeration use the same adjusted limits.
			if (!lowerBoundIncluded)
				++lowerBound;
			if (!upperBoundIncluded)
				--upperBound;
			// Subtracting as long keeps the full int span from overflowing before it is clamped;
			// for example ]1, 5] becomes 2..5, giving 5 - 2 + 1 = 4 values.
			int num = (int)Math.Min((long)upperBound - lowerBound + 1, Int32.MaxValue);
			sRT.NumberOfValuesFunctor = (dummy) => { return num; };
			sRT.ValuesFunctor =
				(dummy) => { return IntRangeEnumerable(lowerBound,
					upperBound); };
		}

		private static IEnumerable<object> LongRangeEnumerable(long lower,
			long upper)
		{
			for (long i = lower; i <= upper; ++i)
				yield return i;
		}


		private static void InitForLong(SimpleRangeType sRT, long lowerBound,
			bool lowerBoundIncluded, long upperBound, bool upperBoundIncluded)
		{
			if (!lowerBoundIncluded)
				++lowerBound;
			if (!upperBoundIncluded)
				--upperBound;
			// Same inclusive count as the int case, so [10, 12[ becomes 10..11 and gives 2.
			int num = (int)(upperBound - lowerBound + 1);
			sRT.NumberOfValuesFunctor = (dummy) => { return num; };
			sRT.ValuesFunctor =
				(dummy) => { return LongRangeEnumerable(lowerBound,
					upperBound); };
		}

		private static void InitForFloat(SimpleRangeType sRT, float lowerBound,
			bool lowerBoundIncluded, float upperBound, bool upperBoundIncluded)
		{
			// A continuous range has no countable values, so the largest int stands for "too many
			// to list", and ValuesFunctor stays null.
			sRT.NumberOfValuesFunctor =
				(dummy) => { return Int32.MaxValue; };
		}

		private static void InitForDouble(SimpleRangeType sRT,
			double lowerBound, bool lowerBoundIncluded, double upperBound,
			bool upperBoundIncluded)
		{
			sRT.NumberOfValuesFunctor =
				(dummy) => { return Int32.MaxValue; };
		}


		public static IType CreateRange<T>(T lowerBound,
			bool lowerBoundIncluded, T upperBound, bool upperBoundIncluded)
		{
			// Casts both arguments to T, so only values of T may reach the bound checks.
			Functor<object, object, bool> isSmallerFunctor =
				(obj1, obj2) =>
				{
					int comparison =
						Comparer<T>.Default.Compare((T)obj1, (T)obj2);
					return comparison < 0;
				};
			IType superType = ITypeServicePoint.TypeForType(typeof(T));
			SimpleRangeType sRT = new SimpleRangeType(
				superType,
				lowerBound, lowerBoundIncluded, upperBound, upperBoundIncluded,
				isSmallerFunctor);
			// Any T other than these four keeps both functors null, so NumberOfValues falls back
			// to the base and Values filters the supertype's values.
			if (typeof(T) == typeof(Int32)) {
				InitForInt(sRT,
					(Int32)(object)lowerBound, lowerBoundIncluded,
					(Int32)(object)upperBound, upperBoundIncluded);
			} else if (typeof(T) == typeof(Int64)) {
				InitForLong(sRT,
					(Int64)(object)lowerBound, lowerBoundIncluded,
					(Int64)(object)upperBound, upperBoundIncluded);
			} else if (typeof(T) == typeof(Single)) {
				InitForFloat(sRT,
					(Single)(object)lowerBound, lowerBoundIncluded,
					(Single)(object)upperBound, upperBoundIncluded);
			} else if (typeof(T) == typeof(Double)) {
				InitForDouble(sRT,
					(Double)(object)lowerBound, lowerBoundIncluded,
					(Double)(object)upperBound, upperBoundIncluded);
			}
			return sRT;
		}

		public SimpleRangeType(
			IType superType, object lowerBound, bool lowerBoundIncluded,
			object upperBound, bool upperBoundIncluded,
			Functor<object, object, bool> isSmallerFunctor)
		{
			m_SuperType = superType;
			m_LowerBound = lowerBound;
			m_LowerBoundIncluded = lowerBoundIncluded;
			m_UpperBound = upperBound;
			m_UpperBoundIncluded = upperBoundIncluded;
			m_IsSmallerFunctor = isSmallerFunctor;
		}

		/// <summary>
		/// The range has exactly one supertype: the type it was cut from.
		/// </summary>
		public override IEnumerable<IType> SuperTypes
		{
			get { return new OneValueEnumerable<IType>(m_SuperType); }
		}


		public override bool IsRangeType
		{
			get { return true; }
		}

		public override object RangeTypeLowerBound
		{
			get { return m_LowerBound; }
		}

		public override bool RangeTypeLowerBoundIncluded
		{
			get { return m_LowerBoundIncluded; }
		}

		public override object RangeTypeUpperBound
		{
			get { return m_UpperBound; }
		}

		public override bool RangeTypeUpperBoundIncluded
		{
			get { return m_UpperBoundIncluded; }
		}


		public override IEnumerable<System.Type> Types
		{
			get { return m_SuperType.Types; }
		}

		public override int NumberOfValues
		{
			get {
				// A functor set by CreateRange takes precedence; without one, the base class
				// supplies the count.
				Functor<IType, int> numberOfValuesFunctor = NumberOfValuesFunctor;
				if (numberOfValuesFunctor != null)
					return numberOfValuesFunctor(this);
				return base.NumberOfValues;
			}

			// The count follows from the bounds, so it cannot be assigned.
			set { throw new System.Exception("Setting number of values not supported"); }
		}

		public override IEnumerable<object> Values
		{
			get {
				Functor<IType, IEnumerable<object>> valuesFunctor = ValuesFunctor;
				if (valuesFunctor != null)
					return valuesFunctor(this);
				// A supertype that cannot list its values makes the range unlistable too;
				// otherwise its values are filtered lazily as the result is enumerated.
				if (m_SuperType.Values == null)
					return null;
				return GetFilteredSupertypeValues();
			}
		}

		private IEnumerable<object> GetFilteredSupertypeValues()
		{
			foreach (object v in m_SuperType.Values) {
				if (IsValue(v))
					yield return v;
			}
		}


		/// <summary>
		/// Rejects values outside the supertype, then values beyond either bound, then a value
		/// equal to an excluded bound. Example for ]1, 5]: v = 1 passes the first checks but fails
		/// the last because 1 is not smaller than 1, while v = 5 passes all checks.
		/// </summary>
		public override bool IsValue(object v)
		{
			if (!(m_SuperType.IsValue(v)))
				return false;
			if (m_IsSmallerFunctor(m_UpperBound, v))
				return false;
			if (m_IsSmallerFunctor(v, m_LowerBound))
				return false;
			if (!m_UpperBoundIncluded && !m_IsSmallerFunctor(v, m_UpperBound))
				return false;
			if (!m_LowerBoundIncluded &&
				!m_IsSmallerFunctor(m_LowerBound, v))
				return false;
			return true;
		}

		public override bool FromArbitraryValue(ref object v)
		{
			// Works on a copy so the caller's v stays unchanged when conversion or the range check
			// fails.
			object t = v;
			if (!(m_SuperType.FromArbitraryValue(ref t)))
				return false;
			if (!IsValue(t))
				return false;
			v = t;
			return true;
		}

		public override bool FromValueContainer(object container, out object v)
		{
			// The supertype's conversion fills v even when the converted value lies outside the
			// range, in which case false is returned.
			if (!(m_SuperType.FromValueContainer(container, out v)))
				return false;
			return IsValue(v);
		}

		public override double RateFromValueContainer(object container)
		{
			// The rating is the supertype's, regardless of the bounds.
			double rate = m_SuperType.RateFromValueContainer(container);
			return rate;
		}


		public override object StringToValue(string s)
		{
			object v = m_SuperType.StringToValue(s);
			// A parsed value outside the range becomes null.
			if (!IsValue(v))
				v = null;
			return v;
		}

		public override string ValueToString(object o)
		{
			return m_SuperType.ValueToString(o);
		}


		/// <summary>
		/// Writes the bounds in interval notation, with an outward bracket for an excluded bound,
		/// e.g. "]1, 5]" when the lower bound is excluded and the upper included.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sB = new StringBuilder();
			if (m_LowerBoundIncluded)
				sB.Append("[");
			else
				sB.Append("]");
			sB.Append(ValueToString(m_LowerBound));
			sB.Append(", ");
			sB.Append(ValueToString(m_UpperBound));
			if (m_UpperBoundIncluded)
				sB.Append("]");
			else
				sB.Append("[");
			return sB.ToString();
		}
	}
}
