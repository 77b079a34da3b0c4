/*
 * Wraps another IType and forwards every query, conversion, vector, range and set operation to it
 * unchanged. The setters of Types, Values, NumberOfValues and SuperTypes throw
 * NotSupportedException, so the wrapped type's metadata can be read through the wrapper but not
 * replaced. Each member is an override that a subclass can override again to change selected
 * behaviour while keeping forwarding for the rest.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
    public class DecoratorType : TypeBase
    {
        /// <summary>
        /// Set once in the constructor and not checked for null; every forwarding member
        /// dereferences it.
        /// </summary>
        private readonly IType decorated;

        public DecoratorType(IType decorated)
        {
            this.decorated = decorated;
        }

        /// <summary>
        /// Gives callers access to the wrapped instance, for example to unwrap nested decorators.
        /// </summary>
        public IType Decorated { get { return decorated; } }
        public override bool IsValue(object v)
        {
            return decorated.IsValue(v);
        }

        /// <summary>
        /// Reads pass through; writes are refused rather than forwarded to the wrapped type.
        /// </summary>
        public override IEnumerable<Type> Types
        {
            get
            {
                return decorated.Types;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Same read-only pattern as Types: the getter forwards and the setter throws.
        /// </summary>
        public override IEnumerable<object> Values
        {
            get
            {
                return decorated.Values;
            }
            set { throw new NotSupportedException(); }
        }

        public override IEqualityComparer<object> EqualityComparer
        {
            get { return decorated.EqualityComparer; }
        }


        /// <summary>
        /// The value is passed by reference, so the wrapped type may replace it in place; the
        /// boolean result comes from the wrapped type too.
        /// </summary>
        public override bool FromArbitraryValue(ref object v)
        {
            return decorated.FromArbitraryValue(ref v);
        }

        /// <summary>
        /// v is assigned by the wrapped type, whatever the result.
        /// </summary>
        public override bool FromValueContainer(object container, out object v)
        {
            return decorated.FromValueContainer(container, out v);
        }

        /// <summary>
        /// The rating is exactly the wrapped type's; the decorator adds no weighting of its own.
        /// </summary>
        public override double RateFromValueContainer(object container)
        {
            return decorated.RateFromValueContainer(container);
        }




        /// <summary>
        /// The count cannot be changed through the decorator.
        /// </summary>
        public override int NumberOfValues
        {
            get { return decorated.NumberOfValues; }
            set { throw new NotSupportedException(); }
        }

        public override object StringToValue(string s)
        {
            return decorated.StringToValue(s);
        }

        /// <summary>
        /// The success flag and the out value both come from the wrapped type.
        /// </summary>
        public override bool TryStringToValue(string s, out object v)
        {
            return decorated.TryStringToValue(s, out v);
        }

        public override string ValueToString(object o)
        {
            return decorated.ValueToString(o);
        }
        public override IEnumerable<IType> SuperTypes
        {
            get
            {
                return decorated.SuperTypes;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #region IVectorType Members

        /// <summary>
        /// Vector support mirrors the wrapped type; when it reports false, the other vector members
        /// are still forwarded and behave however the wrapped type does.
        /// </summary>
        public override bool IsVectorType
        {
            get { return decorated.IsVectorType; }
        }

        /// <summary>
        /// Both out bounds are filled by the wrapped type.
        /// </summary>
        public override void VectorTypeCountRange(out int minCount, out int maxCount)
        {
            decorated.VectorTypeCountRange(out minCount, out maxCount);
        }

        public override IType VectorTypeGetElementType(int index)
        {
            return decorated.VectorTypeGetElementType(index);
        }

        public override IType VectorTypeGetElementType(object v, int index)
        {
            return decorated.VectorTypeGetElementType(v, index);
        }

        public override int VectorTypeGetCount(object v)
        {
            return decorated.VectorTypeGetCount(v);
        }

        public override object VectorTypeGetElementValue(object v, int index)
        {
            return decorated.VectorTypeGetElementValue(v, index);
        }

        public override IEnumerable<object> VectorTypeGetElementValues(object v)
        {
            return decorated.VectorTypeGetElementValues(v);
        }

        /// <summary>
        /// v is passed by reference so the wrapped type can substitute a new value when the element
        /// is set.
        /// </summary>
        public override bool VectorTypeSetElementValue(ref object v, object elem, int index)
        {
            return decorated.VectorTypeSetElementValue(ref v, elem, index);
        }

        /// <summary>
        /// The created value comes straight from the wrapped type.
        /// </summary>
        public override bool VectorTypeCreateValue(out object v, IEnumerable<object> elems)
        {
            return decorated.VectorTypeCreateValue(out v, elems);
        }

        #endregion

        #region IRangeType Members

        /// <summary>
        /// Range bounds and their inclusion flags are read live from the wrapped type on each
        /// access.
        /// </summary>
        public override bool IsRangeType
        {
            get { return decorated.IsRangeType; }
        }

        public override object RangeTypeLowerBound
        {
            get { return decorated.RangeTypeLowerBound; }
        }

        public override bool RangeTypeUpperBoundIncluded
        {
            get { return decorated.RangeTypeUpperBoundIncluded; }
        }

        public override object RangeTypeUpperBound
        {
            get { return decorated.RangeTypeUpperBound; }
        }

        public override bool RangeTypeLowerBoundIncluded
        {
            get { return decorated.RangeTypeLowerBoundIncluded; }
        }

        #endregion

        #region ISetType Members

        /// <summary>
        /// Set-type answers are taken from the wrapped type on each call.
        /// </summary>
        public override bool IsSetType
        {
            get { return decorated.IsSetType; }
        }

        public override bool SetTypeIsOrderDependent
        {
            get { return decorated.SetTypeIsOrderDependent; }
        }

        public override bool SetTypeSupportsMultipleOccurrences
        {
            get { return decorated.SetTypeSupportsMultipleOccurrences; }
        }

        public override IType SetTypeElementType
        {
            get { return decorated.SetTypeElementType; }
        }

        public override bool SetTypeElementIsInSet(object v, object elem)
        {
            return decorated.SetTypeElementIsInSet(v, elem);
        }

        /// <summary>
        /// Returns whatever the wrapped type returns; whether that is the same object or a new one
        /// depends on the wrapped type.
        /// </summary>
        public override object SetTypeAddElements(object v, System.Collections.IList elems)
        {
            return decorated.SetTypeAddElements(v, elems);
        }

        public override object SetTypeRemoveElements(object v, System.Collections.IList elems)
        {
            return decorated.SetTypeRemoveElements(v, elems);
        }

        /// <summary>
        /// The element enumeration is the wrapped type's own sequence.
        /// </summary>
        public override IEnumerable<object> SetTypeElements(object v)
        {
            return decorated.SetTypeElements(v);
        }

        #endregion
    }
}
