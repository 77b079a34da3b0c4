/*
 * Describes a value type as a set of allowed values, with facets for ordered range types, vector
 * types and set types, each flagged by an Is… property. It also checks membership and converts
 * arbitrary values, containers and strings into the type. It counts values and raises Changed.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IType // <PropertyChanged>
  {
    IEnumerable<IType> SuperTypes
    { get; }

    Boolean IsRangeType
    { get; }
    /// <summary>
    /// Each bound is an object paired with a flag saying whether it is included, so intervals can
    /// be open or closed at either end.
    /// </summary>
    object RangeTypeLowerBound
    { get; }
    Boolean RangeTypeUpperBoundIncluded
    { get; }
    object RangeTypeUpperBound
    { get; }
    Boolean RangeTypeLowerBoundIncluded
    { get; }

    Boolean IsSmaller(object v1, object v2);
    IEnumerable<object> NextBiggerValues(object v);
    IEnumerable<object> NextSmallerValues(object v);
    IEnumerable<object> MaximalValues { get; }
    IEnumerable<object> MinimalValues { get; }

    Boolean IsVectorType
    { get; }
    /// <summary>
    /// Vector length may vary between minCount and maxCount. Element types can be asked per index,
    /// or per index of a concrete value v.
    /// </summary>
    void VectorTypeCountRange(out Int32 minCount, out Int32 maxCount);
    IType VectorTypeGetElementType(Int32 index);
    IType VectorTypeGetElementType(object v, Int32 index);
    Int32 VectorTypeGetCount(object v);
    object VectorTypeGetElementValue(object v, Int32 index);
    IEnumerable<object> VectorTypeGetElementValues(object v);
    /// <summary>
    /// Because v is passed by ref, an implementation can replace the whole value instead of
    /// mutating it. The Boolean reports success.
    /// </summary>
    Boolean VectorTypeSetElementValue(ref object v, object elem, Int32 index);
    Boolean VectorTypeCreateValue(out object v, IEnumerable<object> elems);

    Boolean IsSetType
    { get; }
    Boolean SetTypeIsOrderDependent
    { get; }
    Boolean SetTypeSupportsMultipleOccurrences
    { get; }
    IType SetTypeElementType
    { get; }
    Boolean SetTypeElementIsInSet(object v, object elem);
    object SetTypeAddElements(object v, System.Collections.IList elems);
    object SetTypeRemoveElements(object v, System.Collections.IList elems);
    object SetTypeAddRemoveElements(object v, System.Collections.IList addElems, System.Collections.IList removeElems);
    Boolean SetTypeCreate(ref object v, System.Collections.IList elems);
    IEnumerable<object> SetTypeElements(object v);


    IEnumerable<Type> Types
    { get; }

    IEnumerable<object> Values
    { get; }
    Boolean IsValue(object v);

    IEqualityComparer<object> EqualityComparer
    { get; }

    Boolean FromArbitraryValue(ref object v);
    Boolean FromValueContainer(object container, out object v);
    /// <summary>
    /// Scores as a Double how well a container fits this type, next to FromValueContainer, which
    /// performs the extraction.
    /// </summary>
    Double RateFromValueContainer(object container);

    Int32 NumberOfValues
    { get; }

    object StringToValue(String s);
    Boolean TryStringToValue(String s, out object v);

    String ValueToString(object o);

    //////////////////////////////////////////////////
    // Event broadcast
    event VoidFunctor<object, ITypeChangedEventArgs> Changed;
  }
}
