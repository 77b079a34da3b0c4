/*
 * Wraps another type description so that its members run inside a scope obtained from a supplied
 * functor. Each member calls the functor and keeps the returned IDisposable open while the wrapped
 * member runs, then disposes it on exit, even when the member throws. Types reached through this
 * one, the set element type and the supertypes, are wrapped again with the same functor, so their
 * accesses are scoped too. Sequences are returned as the wrapped member gives them, except Values,
 * which is copied first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl 
{
    internal class TransactionedTyped : DecoratorType 
    {
        /// <summary>
        /// Called once for every member access. A null field fails with a NullReferenceException on
        /// first use, while a functor that returns null just gives a using block with nothing to
        /// dispose.
        /// </summary>
        private Functor<IDisposable> transactionFunctor;

        /// <summary>
        /// Stores the functor without calling it, so no scope is opened until a member is used.
        /// </summary>
        public TransactionedTyped( IType baseType, Functor<IDisposable> transactionFunctor )
            : base(baseType)
        {
            this.transactionFunctor = transactionFunctor;
        }

        #region IType Member

        /// <summary>
        /// The scope closes as soon as the comparer is returned, so the comparer's later Equals and
        /// GetHashCode calls run outside it.
        /// </summary>
        public override System.Collections.Generic.IEqualityComparer<object> EqualityComparer
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.EqualityComparer;
                }
            }
        }

        /// <summary>
        /// The ref and out values are written by the wrapped type while the scope is still open,
        /// here and in the other members that take them.
        /// </summary>
        public override bool FromArbitraryValue(ref object v)
        {
            using (transactionFunctor())
            {
                return base.FromArbitraryValue(ref v);
            }
        }

        public override bool FromValueContainer(object container, out object v)
        {
            using (transactionFunctor())
            {
                return base.FromValueContainer(container, out v);
            }
        }

        public override bool IsRangeType
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.IsRangeType;
                }
            }
        }

        public override bool IsSetType
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.IsSetType;
                }
            }
        }

        public override bool IsSmaller(object v1, object v2)
        {
            using (transactionFunctor())
            {
                return base.IsSmaller(v1, v2);
            }
        }

        public override bool IsValue(object v)
        {
            using (transactionFunctor())
            {
                return base.IsValue(v);
            }
        }

        public override bool IsVectorType
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.IsVectorType;
                }
            }
        }

        /// <summary>
        /// Returned without copying, so if the wrapped type hands out a deferred sequence, it is
        /// enumerated after the scope was disposed. The same holds for MinimalValues,
        /// NextBiggerValues, NextSmallerValues, SetTypeElements and Types.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<object> MaximalValues
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.MaximalValues;
                }
            }
        }

        public override System.Collections.Generic.IEnumerable<object> MinimalValues
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.MinimalValues;
                }
            }
        }

        public override System.Collections.Generic.IEnumerable<object> NextBiggerValues(object v)
        {
            using (transactionFunctor())
            {
                return base.NextBiggerValues(v);
            }
        }

        public override System.Collections.Generic.IEnumerable<object> NextSmallerValues(object v)
        {
            using (transactionFunctor())
            {
                return base.NextSmallerValues(v);
            }
        }

        /// <summary>
        /// The setter also opens a scope, so writes go through the same functor as reads.
        /// </summary>
        public override int NumberOfValues
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.NumberOfValues;
                }
            }
            set
            {
                using (transactionFunctor())
                {
                    base.NumberOfValues = value;
                }
            }
        }

        public override object RangeTypeLowerBound
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.RangeTypeLowerBound;
                }
            }
        }

        public override bool RangeTypeLowerBoundIncluded
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.RangeTypeLowerBoundIncluded;
                }
            }
        }

        public override object RangeTypeUpperBound
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.RangeTypeUpperBound;
                }
            }
        }

        public override bool RangeTypeUpperBoundIncluded
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.RangeTypeUpperBoundIncluded;
                }
            }
        }

        public override double RateFromValueContainer(object container)
        {
            using (transactionFunctor())
            {
                return base.RateFromValueContainer(container);
            }
        }

        /// <summary>
        /// Each call hands its lists to the wrapped type within one scope. A combined
        /// add-and-remove through SetTypeAddRemoveElements therefore uses one scope, while separate
        /// add and remove calls use two.
        /// </summary>
        public override object SetTypeAddElements(object v, System.Collections.IList elems)
        {
            using (transactionFunctor())
            {
                return base.SetTypeAddElements(v, elems);
            }
        }

        public override object SetTypeAddRemoveElements(object v, System.Collections.IList addElems, System.Collections.IList removeElems)
        {
            using (transactionFunctor())
            {
                return base.SetTypeAddRemoveElements(v, addElems, removeElems);
            }
        }

        public override bool SetTypeCreate(ref object v, System.Collections.IList elems)
        {
            using (transactionFunctor())
            {
                return base.SetTypeCreate(ref v, elems);
            }
        }

        public override bool SetTypeElementIsInSet(object v, object elem)
        {
            using (transactionFunctor())
            {
                return base.SetTypeElementIsInSet(v, elem);
            }
        }

        public override System.Collections.Generic.IEnumerable<object> SetTypeElements(object v)
        {
            using (transactionFunctor())
            {
                return base.SetTypeElements(v);
            }
        }

        /// <summary>
        /// The element type is wrapped through ITypeServicePoint with the same functor, so a caller
        /// stepping from a set type to its elements keeps the scoped behaviour.
        /// </summary>
        public override IType SetTypeElementType
        {
            get
            {
                using (transactionFunctor())
                {
                    return ITypeServicePoint.TransactionedTypeForType(base.SetTypeElementType, transactionFunctor);
                }
            }
        }

        public override bool SetTypeIsOrderDependent
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.SetTypeIsOrderDependent;
                }
            }
        }

        public override object SetTypeRemoveElements(object v, System.Collections.IList elems)
        {
            using (transactionFunctor())
            {
                return base.SetTypeRemoveElements(v, elems);
            }
        }

        public override bool SetTypeSupportsMultipleOccurrences
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.SetTypeSupportsMultipleOccurrences;
                }
            }
        }

        public override object StringToValue(string s)
        {
            using (transactionFunctor())
            {
                return base.StringToValue(s);
            }
        }

        /// <summary>
        /// An iterator: the functor is not called when the property is read but when enumeration
        /// starts. The scope stays open until the sequence is finished or its enumerator is
        /// disposed. A null from the wrapped type gives an empty sequence rather than null.
        /// </summary>
        public override IEnumerable<IType> SuperTypes
        {
            get
            {
                using (transactionFunctor())
                {
                    IEnumerable<IType> superTypes = base.SuperTypes;
                    if (superTypes != null)
                    {
                        foreach (IType t in superTypes)
                        {
                            // Each supertype is wrapped in the same way as the set element type.
                            yield return ITypeServicePoint.TransactionedTypeForType(t, transactionFunctor);
                        }
                    }
                    yield break;
                }
            }
            // The setter is an ordinary accessor, so unlike the getter its scope opens and closes
            // within the assignment.
            set
            {
                using (transactionFunctor())
                {
                    base.SuperTypes = value;
                }
            }
        }

        /// <summary>
        /// A wrapped type whose own text is X prints as TransactionedType(X); base.ToString runs
        /// inside the scope.
        /// </summary>
        public override string ToString()
        {
            using (transactionFunctor())
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("TransactionedType(");
                sb.Append(base.ToString());
                sb.Append(")");
                return sb.ToString();
            }
        }

        public override bool TryStringToValue(string s, out object v)
        {
            using (transactionFunctor())
            {
                return base.TryStringToValue(s, out v);
            }
        }

        public override IEnumerable<Type> Types
        {
            get
            {
                using (transactionFunctor())
                {
                    return base.Types;
                }
            }
            set
            {
                using (transactionFunctor())
                {
                    base.Types = value;
                }
            }
        }

        /// <summary>
        /// Copied into a new list while the scope is open, so the wrapped type's values are
        /// enumerated inside it and the caller gets a snapshot. base.Values is read twice, both
        /// times inside the same scope, and a null from it stays null.
        /// </summary>
        public override IEnumerable<object> Values
        {
            get
            {
                using (transactionFunctor())
                {
                    return (base.Values != null) ? new List<Object>(base.Values) : null;
                }
            }
            set
            {
                using (transactionFunctor())
                {
                    base.Values = value;
                }
            }
        }

        public override string ValueToString(object o)
        {
            using (transactionFunctor())
            {
                return base.ValueToString(o);
            }
        }

        #endregion
    }
}
