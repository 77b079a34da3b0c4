using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
  /// <summary>
  ///   A type with free choice of predicated, used for type creation.
  /// </summary>
  /// <remarks>
  ///   With a <see cref="SimpleType" />, it is possible to implement a own base class for <see cref="ITypeImpl" /> that perform better
  ///   than <see cref="ValueListTypeImpl" /> or <see cref="ValueDictionaryTypeImpl" />.
  /// </remarks>
  public class SimpleType : TypeBase
  {
    /// <summary>
    ///   Super types.
    /// </summary>
    IEnumerable<IType> m_SuperTypes;

    /// <summary>
    ///   Types to wrap by the type for HostC#implementation.
    /// </summary>
    IEnumerable<Type> m_Types;

    /// <summary>
    ///   The values of the type in arbitrary order. May contain double values, so not all values have to be contained in
    ///   <see cref="ITypeImpl.EqualityComparer" />.
    /// </summary>
    Functor<IEnumerable<Object>> m_ValuesFunctor;

    /// <summary>
    ///   Indicates that value rrepresent exactly the same value.
    /// </summary>
    IEqualityComparer<Object> m_EqualityComparer;

    /// <summary>
    ///   Determines wether the argument might be a value of the type.
    /// </summary>
    Functor<Object, bool> m_IsValueFunctor;

    /// <summary>
    ///   Tries to establish a value of the type from an arbitrary value.
    /// </summary>
    Functor<Object, Pair<bool, Object>> m_FromArbitraryValueFunctor;

    /// <summary>
    ///   Tries to establish a value of the type from a something different.
    /// </summary>
    Functor<Object, Pair<bool, Object>> m_FromValueContainerFunctor;

    /// <summary>
    ///   Determines the chance that FromValueContainerFunctor applied to a container succeeds.
    /// </summary>
    Functor<Object, double> m_RateFromValueContainerFunctor;

    /// <summary>
    ///   Number of values.
    /// </summary>
    Functor<int> m_NumberOfValuesFunctor;

    /// <summary>
    ///   String to value functor.
    /// </summary>
    Functor<string, Object> m_StringToValueFunctor;

    /// <summary>
    ///   String to value functor.
    /// </summary>
    FunctorO<Object, string, bool> m_TryStringToValueFunctor;

    /// <summary>
    ///   Value to string functor.
    /// </summary>
    Functor<Object, string> m_ValueToStringFunctor;

    /// <summary>
    ///   Smaller functor performing implementation of <see cref="IsSmaller" />.
    /// </summary>
    Functor<Object, Object, bool> m_IsSmallerFunctor;

    /// <summary>
    ///   Next bigger values functor performing implementation of <see cref="NextBiggerValues" />.
    /// </summary>
    Functor<Object, IEnumerable<Object>> m_NextBiggerValuesFunctor;

    /// <summary>
    ///   Next smaller values functor performing implementation of <see cref="NextSmallerValues" />.
    /// </summary>
    Functor<Object, IEnumerable<Object>> m_NextSmallerValuesFunctor;

    /// <summary>
    ///   Maximal values functor performing implementation of <see cref="MaximalValues" />.
    /// </summary>
    Functor<IEnumerable<Object>> m_MaximalValuesFunctor;

    /// <summary>
    ///   Minimal values functor performing implementation of <see cref="MinimalValues" />.
    /// </summary>
    Functor<IEnumerable<Object>> m_MinimalValuesFunctor;

    Functor<SimpleType, IType, bool> m_EqualTypeFunctor;

    Functor<SimpleType, int> m_TypeHashFunctor;

    object m_EqualityTag = null;

    /// <summary>
    ///   Creates a type for a type with .NetFramework support.
    /// </summary>
    public static SimpleType Create<T>()
    {
      // The constructor makes IsValue accept only values whose runtime type is exactly T, so a
      // boxed int is not a value of the long type. TryStringToValue goes through
      // Arithmetic<T>.TryParse, so for these types it never reaches StringToValueFunctor.
      // StringToValue still uses StringToValueFunctor when one is set.
      return new SimpleType(typeof(T)) { IsSmallerFunctor = (v1, v2) => Arithmetic<T>.IsSmaller((T)v1, (T)v2), TryStringToValueFunctor = TryInvoke<T> };
    }

    /// <summary>
    /// Set both together. Types that compare equal through equalTypeFunctor must get the same hash
    /// from typeHashFunctor, or hashed collections lose them.
    /// </summary>
    public void SetTypeEquality(Functor<SimpleType, IType, bool> equalTypeFunctor, Functor<SimpleType, int> typeHashFunctor)
    {
      m_EqualTypeFunctor = equalTypeFunctor;
      m_TypeHashFunctor = typeHashFunctor;
    }

    public object EqualityTag
    {
      get { return m_EqualityTag; }
      set { m_EqualityTag = value; }
    }

    /// <summary>
    /// Any two SimpleTypes whose tags are equal by Object.Equals become equal types. The hash comes
    /// from the tag's own GetHashCode, so the tag's Equals and GetHashCode must agree.
    /// </summary>
    public void BaseEqualityOnEqualityTag(object equalityTag)
    {
      EqualityTag = equalityTag;
      SetTypeEquality(
        (sT, t) =>
        {
          var sT2 = t as SimpleType;
          if (sT2 == null)
            return false;
          return Object.Equals(sT.EqualityTag, sT2.EqualityTag);
        },
        sT =>
        sT.EqualityTag.GetHashCode());
    }

    /// <summary>
    ///   Smaller functor performing implementation of <see cref="IsSmaller" />.
    /// </summary>
    public Functor<Object, Object, bool> IsSmallerFunctor
    {
      get { return m_IsSmallerFunctor; }
      set { m_IsSmallerFunctor = value; }
    }

    /// <summary>
    ///   Next bigger values functor performing implementation of <see cref="NextBiggerValues" />.
    /// </summary>
    public Functor<Object, IEnumerable<Object>> NextBiggerValuesFunctor
    {
      get { return m_NextBiggerValuesFunctor; }
      set { m_NextBiggerValuesFunctor = value; }
    }

    /// <summary>
    ///   Next smaller values functor performing implementation of <see cref="NextSmallerValues" />.
    /// </summary>
    public Functor<Object, IEnumerable<Object>> NextSmallerValuesFunctor
    {
      get { return m_NextSmallerValuesFunctor; }
      set { m_NextSmallerValuesFunctor = value; }
    }

    /// <summary>
    ///   Maximal values functor performing implementation of <see cref="MaximalValues" />.
    /// </summary>
    public Functor<IEnumerable<Object>> MaximalValuesFunctor
    {
      get { return m_MaximalValuesFunctor; }
      set { m_MaximalValuesFunctor = value; }
    }

    /// <summary>
    ///   Minimal values functor performing implementation of <see cref="MinimalValues" />.
    /// </summary>
    public Functor<IEnumerable<Object>> MinimalValuesFunctor
    {
      get { return m_MinimalValuesFunctor; }
      set { m_MinimalValuesFunctor = value; }
    }

    /// <summary>
    ///   String to value functor.
    /// </summary>
    public Functor<string, Object> StringToValueFunctor
    {
      get { return m_StringToValueFunctor; }
      set { m_StringToValueFunctor = value; }
    }

    /// <summary>
    ///   String to value functor.
    /// </summary>
    public FunctorO<Object, string, bool> TryStringToValueFunctor
    {
      get { return m_TryStringToValueFunctor; }
      set { m_TryStringToValueFunctor = value; }
    }

    /// <summary>
    ///   Value to string functor.
    /// </summary>
    public Functor<Object, string> ValueToStringFunctor
    {
      get { return m_ValueToStringFunctor; }
      set { m_ValueToStringFunctor = value; }
    }

    public void SetEqualityComparer(IEqualityComparer<object> eC)
    {
      m_EqualityComparer = eC;
    }

    /// <summary>
    ///   Determines wether the argument might be a value of the type.
    /// </summary>
    public Functor<Object, bool> IsValueFunctor
    {
      get { return m_IsValueFunctor; }
      set { m_IsValueFunctor = value; }
    }

    /// <summary>
    ///   Tries to establish a value of the type from an arbitrary value.
    /// </summary>
    public Functor<Object, Pair<bool, Object>> FromArbitraryValueFunctor
    {
      get { return m_FromArbitraryValueFunctor; }
      set { m_FromArbitraryValueFunctor = value; }
    }

    /// <summary>
    ///   Tries to establish a value of the type from a something different.
    /// </summary>
    public Functor<Object, Pair<bool, Object>> FromValueContainerFunctor
    {
      get { return m_FromValueContainerFunctor; }
      set { m_FromValueContainerFunctor = value; }
    }

    /// <summary>
    ///   Determines the chance that FromValueContainerFunctor applied to a container succeeds.
    /// </summary>
    public Functor<Object, double> RateFromValueContainerFunctor
    {
      get { return m_RateFromValueContainerFunctor; }
      set { m_RateFromValueContainerFunctor = value; }
    }

    /// <summary>
    ///   Empty constructor.
    /// </summary>
    public SimpleType()
    {
      m_NumberOfValuesFunctor = null;
    }

    public SimpleType(System.Type t)
      : this()
    {
      Types = new List<Type> { t };
      // The exact runtime type must match. Null and instances of derived types are rejected.
      IsValueFunctor = v => v != null && v.GetType() == t;
    }

    /// <summary>
    /// This constructor does not chain to this(), so Types stays null here.
    /// </summary>
    public SimpleType(TypeConverter tC)
    {
      IsValueFunctor = tC.IsValid;
      FromArbitraryValueFunctor = obj =>
      {
        // Null or unconvertible input is handed back unchanged with a false flag.
        if (obj == null)
          return new Pair<bool, Object>(false, obj);

        if (!tC.CanConvertFrom(obj.GetType()))
          return new Pair<bool, Object>(false, obj);

        var convertedOj = tC.ConvertFrom(obj);
        return new Pair<bool, Object>(true, convertedOj);
      };
      ValuesFunctor = () => WrapTypelessEnumerable<object>.Create(tC.GetStandardValues());

      StringToValueFunctor = s =>
      {
        // A converter that cannot read strings yields null instead of throwing, so null can be a
        // result here.
        if (!tC.CanConvertFrom(typeof(string)))
          return null;
        return tC.ConvertFrom(s);
      };

      ValueToStringFunctor = obj =>
      {
        // When the converter cannot write strings, this falls back to ToString, with null kept as
        // null.
        if (!tC.CanConvertTo(typeof(string)))
          if (obj == null)
            return null;
          else
            return obj.ToString();

        return tC.ConvertTo(obj, typeof(string)) as string;
      };
    }

    public override IEnumerable<IType> SuperTypes
    {
      // A null field means the super types are inherited from the base.
      get { return m_SuperTypes ?? base.SuperTypes; }
      set { m_SuperTypes = value; }
    }

    public override bool IsSmaller(object v1, object v2)
    {
      // The property is read once into a local, so the null test and the call see the same
      // delegate.
      var isSmallerFunctor = IsSmallerFunctor;
      if (isSmallerFunctor == null)
        return base.IsSmaller(v1, v2);
      return isSmallerFunctor(v1, v2);
    }

    public override IEnumerable<Object> MaximalValues
    {
      get
      {
        var maximalValuesFunctor = MaximalValuesFunctor;
        if (maximalValuesFunctor == null)
          return base.MaximalValues;
        return maximalValuesFunctor();
      }
    }

    public override IEnumerable<Object> MinimalValues
    {
      get
      {
        var minimalValuesFunctor = MinimalValuesFunctor;
        if (minimalValuesFunctor == null)
          return base.MinimalValues;
        return minimalValuesFunctor();
      }
    }

    public override IEnumerable<object> NextBiggerValues(object v)
    {
      var nextBiggerValuesFunctor = NextBiggerValuesFunctor;
      if (nextBiggerValuesFunctor == null)
        return base.NextBiggerValues(v);
      return nextBiggerValuesFunctor(v);
    }

    public override IEnumerable<object> NextSmallerValues(object v)
    {
      var nextSmallerValuesFunctor = NextSmallerValuesFunctor;
      if (nextSmallerValuesFunctor == null)
        return base.NextSmallerValues(v);
      return nextSmallerValuesFunctor(v);
    }

    public override IEnumerable<Type> Types
    {
      get { return m_Types; }
      set { m_Types = value; }
    }

    public override IEnumerable<Object> Values
    {
      get
      {
        var valuesF = m_ValuesFunctor;
        if (valuesF == null)
          return null;
        return valuesF();
      }
      // The given enumerable is captured as is, so a lazy sequence is enumerated again on every
      // read of Values.
      set { ValuesFunctor = (() => value); }
    }

    public Functor<IEnumerable<Object>> ValuesFunctor
    {
      get { return m_ValuesFunctor; }
      set { m_ValuesFunctor = value; }
    }

    public override IEqualityComparer<Object> EqualityComparer
    {
      get { return m_EqualityComparer ?? base.EqualityComparer; }
    }

    public override bool IsValue(Object v)
    {
      // With no IsValueFunctor every argument, null included, counts as a value.
      if (IsValueFunctor == null)
        return true;
      return IsValueFunctor(v);
    }

    /// <summary>
    /// When a conversion functor is set, its result is final. A false result returns false, with no
    /// fallback to IsValue or to parsing the string form.
    /// </summary>
    public override bool FromArbitraryValue(ref Object v)
    {
      var convertF = FromArbitraryValueFunctor;

      if (convertF != null)
      {
        var res = convertF(v);
        if (!res.First)
          return false;
        v = res.Second;
        return true;
      }

      if (IsValue(v))
        return true;

      // The fallback converts through the text form. A null that IsValue rejects has no text, so
      // it yields false.
      string s = null;
      if (v != null)
        s = v.ToString();

      Object u;
      if (s != null)
        if (TryStringToValue(s, out u))
        {
          v = u;
          return true;
        }

      return false;
    }

    public override bool FromValueContainer(Object container, out Object v)
    {
      if (FromValueContainerFunctor == null)
      {
        v = null;
        return false;
      }

      var res = FromValueContainerFunctor(container);
      // A null pair is treated the same as a failed conversion.
      if (res == null)
      {
        v = null;
        return false;
      }

      v = res.Second;
      return res.First;
    }

    public override double RateFromValueContainer(object container)
    {
      // Without a rating functor, the rate is all-or-nothing: 1.0 when the conversion succeeds,
      // 0.0 otherwise.
      if (RateFromValueContainerFunctor == null)
      {
        Object u;
        var ok = FromValueContainer(container, out u);
        if (ok)
          return 1.0;
        return 0.0;
      }

      return RateFromValueContainerFunctor(container);
    }

    /// <summary>
    ///   Number of values.
    /// </summary>
    public override int NumberOfValues
    {
      get
      {
        // An explicit count always wins. Without one, the count is -1 when Values is null.
        // Otherwise every value is enumerated, so types with unbounded Values must set a count.
        var numberOfValuesFunctor = m_NumberOfValuesFunctor;
        if (numberOfValuesFunctor != null)
          return numberOfValuesFunctor();

        var values = Values;
        if (values == null)
          return -1;
        return CompareEnumerables.Count(values);
      }

      // This stores a constant, replacing any NumberOfValuesFunctor set before.
      set { m_NumberOfValuesFunctor = () => value; }
    }

    /// <summary>
    ///   Number of values.
    /// </summary>
    public Functor<int> NumberOfValuesFunctor
    {
      get { return m_NumberOfValuesFunctor; }
      set { m_NumberOfValuesFunctor = value; }
    }

    /// <summary>
    ///   Conversion from string to value.
    /// </summary>
    public override object StringToValue(string s)
    {
      if (StringToValueFunctor != null)
        return StringToValueFunctor(s);
      return base.StringToValue(s);
    }


    /// <summary>
    ///   Conversion from string to value.
    /// </summary>
    public override bool TryStringToValue(string s, out Object v)
    {
      var tryStringToValueFunctor = TryStringToValueFunctor;
      if (tryStringToValueFunctor != null)
        return tryStringToValueFunctor(out v, s);

      // The order is: the try functor alone if set; then the string itself if it is a value; then
      // StringToValueFunctor; then a scan of Values.
      if (IsValue(s))
      {
        v = s;
        return true;
      }

      var converter = StringToValueFunctor;
      if (converter != null)
      {
        try
        {
          // An exception from the converter is caught, and the search goes on with the scan of
          // Values.
          v = converter(s);
          if (v != null || IsValue(null))
            return true;
        }
        catch
        {
        }
      }


      // This is a linear scan where the first value whose ValueToString equals s exactly
      // (case-sensitive) wins. An infinite Values sequence with no match never ends.
      if (Values != null)
        foreach (var value in Values)
        {
          var es = ValueToString(value);
          if (es == s)
          {
            v = value;
            return true;
          }
        }

      v = null;
      return false;
    }

    /// <summary>
    ///   Conversion from value to string.
    /// </summary>
    public override string ValueToString(Object o)
    {
      if (ValueToStringFunctor != null)
        return ValueToStringFunctor(o);
      // Null is written as the empty string, not as null.
      if (o == null)
        return "";
      return o.ToString();
    }

    /// <summary>
    ///   Equality.
    /// </summary>
    public override bool Equals(Object obj)
    {
      // Non-IType arguments are rejected before the functor runs, so the functor only ever sees an
      // IType.
      var cmp = obj as IType;
      if (cmp == null)
        return false;

      var equalTypeF = m_EqualTypeFunctor;
      if (equalTypeF == null)
        return base.Equals(obj);
      return equalTypeF(this, cmp);
    }

    public override int GetHashCode()
    {
      var typeHashF = m_TypeHashFunctor;
      if (typeHashF == null)
        return base.GetHashCode();
      return typeHashF(this);
    }

    public static void RegisterStandardTypes()
    {
      SimpleType st;

      #region empty type

      // The empty and unchangeable types both list no values. They differ only in the explicit
      // count, 0 versus 1, which overrides counting the empty Values.
      st = new SimpleType();
      st.Types = new EmptyEnumerable<Type>();
      st.Values = new EmptyEnumerable<object>();
      st.NumberOfValues = 0;
      ITypeServicePoint.emptyType = st;

      #endregion

      #region unchangeable type

      st = new SimpleType();
      st.Types = new EmptyEnumerable<Type>();
      st.Values = new EmptyEnumerable<object>();
      st.NumberOfValues = 1;
      ITypeServicePoint.unchangeableType = st;

      #endregion

      #region bool type

      st = Create<bool>();
      // StringToValue uses bool.Parse and throws on bad text. TryStringToValue goes through
      // TryParse and returns false instead.
      st.Values = new object[] { true, false };
      st.NumberOfValues = 2;
      st.StringToValueFunctor = (s => bool.Parse(s));
      ITypeServicePoint.boolType = st;

      #endregion

      #region string type

      st = Create<string>();
      // Int32.MaxValue stands as the count for unbounded types. Counting the values would never
      // end or, with no Values, would give -1.
      st.NumberOfValues = Int32.MaxValue;
      ITypeServicePoint.stringType = st;

      #endregion

      #region int type

      st = Create<int>();
      // The order is 0, 1, -1, 2, -2, and so on, so any given int appears after finitely many
      // steps.
      st.Values = AllIntsEnumerable();
      st.NumberOfValues = Int32.MaxValue;
      ITypeServicePoint.intType = st;

      #endregion

      #region long type

      st = Create<long>();
      st.Values = AllLongsEnumerable();
      st.NumberOfValues = Int32.MaxValue;
      ITypeServicePoint.longType = st;

      #endregion

      #region float type

      st = Create<float>();
      st.NumberOfValues = Int32.MaxValue;
      ITypeServicePoint.floatType = st;

      #endregion

      #region double type

      st = Create<double>();
      st.NumberOfValues = Int32.MaxValue;
      ITypeServicePoint.doubleType = st;

      #endregion

      #region decimal type

      st = Create<Decimal>();
      st.NumberOfValues = Int32.MaxValue;
      ITypeServicePoint.SetTypeForType(typeof(Decimal), st);

      #endregion

      #region Bool3 type

      st = Create<Bool3>();
      st.Values = new object[] { Bool3.True, Bool3.False, Bool3.Unknown };
      // Here the count is set by a functor. It is equal in effect to a constant count of 3.
      st.NumberOfValuesFunctor = () => 3;
      st.StringToValueFunctor = (s => Bool3.Parse(s));
      // The type is registered both under the name and under the .NET type, so both lookups find
      // the same instance.
      ITypeServicePoint.SetTypeForName("Bool3", st);
      ITypeServicePoint.SetTypeForType(typeof(Bool3), st);

      #endregion

      ITypeServicePoint.TransactionedTypeForTypeFunctor = GetTransactionedTypeForType;
    }

    private static IType GetTransactionedTypeForType(IType type, Functor<IDisposable> transactionFunctor)
    {
      // The standard immutable-value types are returned as they are. Every other type is wrapped
      // so that its use runs under the supplied transaction.
      if (
        type.Equals(ITypeServicePoint.boolType) ||
        type.Equals(ITypeServicePoint.intType) ||
        type.Equals(ITypeServicePoint.longType) ||
        type.Equals(ITypeServicePoint.floatType) ||
        type.Equals(ITypeServicePoint.doubleType) ||
        type.Equals(ITypeServicePoint.unchangeableType) ||
        type.Equals(ITypeServicePoint.emptyType)
        )
        return type;
      return new TransactionedTyped(type, transactionFunctor);
    }

    private static IEnumerable<object> AllIntsEnumerable()
    {
      // Zero comes first and once only, then each positive value followed by its negation.
      yield return 0;
      for (int i = 1; i < Int32.MaxValue; ++i)
      {
        yield return i;
        yield return -i;
      }
    }

    private static IEnumerable<object> AllLongsEnumerable()
    {
      yield return 0L;
      for (long i = 1L; i < Int64.MaxValue; ++i)
      {
        yield return i;
        yield return -i;
      }
    }

    private static bool TryInvoke<T>(out Object v, string s)
    {
      T t;
      var ok = Arithmetic<T>.TryParse(s, out t);
      // v is assigned even when parsing fails, and then holds whatever TryParse left in t.
      v = t;
      return ok;
    }
  }
}
