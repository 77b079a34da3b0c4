/*
 * Supplies default behaviour for IType, so a concrete type description only has to implement
 * IsValue and override what it supports. By default a type is not a range, set or vector type and
 * most of their detail members throw NotImplementedException, ordering queries return false or
 * null, values cannot be listed and string conversion fails. FromArbitraryValue and
 * RateFromValueContainer build on IsValue, TryStringToValue and FromValueContainer, so overriding
 * those widens the base conversions. Change notifications are forwarded to the ChangedWrapper
 * field.
 */
using System;
using System.Collections.Generic;

using System.Linq.Expressions;

using torneTec.Common.Foundation.BasicDataStructures.Root;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

using torneTec.Common.Foundation.BasicDataStructures.ITypeImpl;

using torneTec.Common.Foundation.BasicDataStructures.Components;

using torneTec.Common.Foundation.FundamentalTypes;

using torneTec.Common.Foundation.BasicDataStructures.Collections.Creation;


using torneTec.Common.Foundation.BasicDataStructures.Misc;

using System.Collections;


using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.FundamentalTypes.LinqUtilities;

using System.Data.SqlTypes;

using torneTec.Common.Foundation.IterationUtilities;

namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
    public abstract class TypeBase : IType
    {        
        #region Auxilliary Features


        #region Member Declarations


        /// <summary>
        /// Not created here; the Changed accessors and RaiseEvent dereference it, so a subclass
        /// must assign an EventWrapper before anyone subscribes or raises.
        /// </summary>
        public EventWrapper<object, ITypeChangedEventArgs> ChangedWrapper;
        
        #endregion





        #endregion
        #region Abstract And Virtual Methods
        
        /// <summary>
        /// The one abstract member; FromArbitraryValueSimple tries it before any string conversion.
        /// </summary>
        public abstract bool IsValue(object v);

        #region Common Properties

        /// <summary>
        /// Each get returns a fresh empty sequence, meaning no supertypes; assignment throws unless
        /// overridden.
        /// </summary>
        public virtual IEnumerable<IType> SuperTypes
        {
            get
            {
                return new EmptyEnumerable<IType>();
            }
            set
            {
                throw new Exception("Set operation not supported");
            }
        }

        /// <summary>
        /// Callers should check IsRangeType before reading the bounds below, which throw here; a
        /// subclass returning true must override all four.
        /// </summary>
        public virtual bool IsRangeType
        {
            get
            {
                return false;
            }
        }

        public virtual object RangeTypeLowerBound
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual bool RangeTypeUpperBoundIncluded
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual object RangeTypeUpperBound
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual bool RangeTypeLowerBoundIncluded
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Same pattern as ranges: the set members below throw unless a subclass that reports true
        /// overrides them.
        /// </summary>
        public virtual bool IsSetType
        {
            get
            {
                return false;
            }
        }

        public virtual bool SetTypeIsOrderDependent
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual bool SetTypeSupportsMultipleOccurrences
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual IType SetTypeElementType
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public virtual bool SetTypeElementIsInSet(object v, object elem)
        {
            throw new NotImplementedException();
        }

        public virtual object SetTypeAddElements(object v, System.Collections.IList elems)
        {
            // Adding and removing both route into SetTypeAddRemoveElements with null for the
            // unused list, so overriding that one method serves all three.
            return SetTypeAddRemoveElements(v, elems, null);
        }

        public virtual object SetTypeRemoveElements(object v, System.Collections.IList elems)
        {
            return SetTypeAddRemoveElements(v, null, elems);
        }

        public virtual object SetTypeAddRemoveElements(object v, System.Collections.IList addElems, System.Collections.IList removeElems)
        {
            throw new NotImplementedException();
        }

        public virtual bool SetTypeCreate(ref object v, System.Collections.IList elems)
        {
            throw new NotImplementedException();
        }

        public virtual IEnumerable<object> SetTypeElements(object v)
        {
            throw new NotImplementedException();
        }

        public virtual bool IsVectorType
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Defaults to no length limit, from 0 up to int.MaxValue elements.
        /// </summary>
        public virtual void VectorTypeCountRange(out int minCount, out int maxCount)
        {
            minCount = 0;
            maxCount = int.MaxValue;
        }

        public virtual IType VectorTypeGetElementType(int index)
        {
            return null;
        }

        /// <summary>
        /// Ignores v and asks the index-only overload, so types whose element types don't depend on
        /// the value only need to override that one.
        /// </summary>
        public virtual IType VectorTypeGetElementType(object v, int index)
        {
            return VectorTypeGetElementType(index);
        }

        public virtual int VectorTypeGetCount(object v)
        {
            throw new NotImplementedException();
        }

        public virtual object VectorTypeGetElementValue(object v, int index)
        {
            throw new NotImplementedException();
        }

        public virtual IEnumerable<object> VectorTypeGetElementValues(object v)
        {
            throw new NotImplementedException();
        }

        public virtual bool VectorTypeSetElementValue(ref object v, object elem, int index)
        {
            throw new NotImplementedException();
        }

        public virtual bool VectorTypeCreateValue(out object v, IEnumerable<object> elems)
        {
            v = null; return false;
        }


        /// <summary>
        /// No ordering by default: nothing is smaller, and the neighbour and extreme-value queries
        /// below return null rather than empty sequences.
        /// </summary>
        public virtual bool IsSmaller(object v1, object v2)
        {
            return false;
        }

        public virtual IEnumerable<object> NextBiggerValues(object v)
        {
            return null;
        }

        public virtual IEnumerable<object> NextSmallerValues(object v)
        {
            return null;
        }

        public virtual IEnumerable<object> MaximalValues
        {
            get
            {
                return null;
            }
        }

        public virtual IEnumerable<object> MinimalValues
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// The getter is an iterator yielding typeof(object) once, restarted on each enumeration;
        /// the setter throws.
        /// </summary>
        public virtual IEnumerable<Type> Types
        {
            get
            {
                yield return typeof(object);
            }
            set
            {
                throw new Exception("Set operation not supported");
            }
        }

        /// <summary>
        /// Null means the values cannot be listed, which NumberOfValues reports as -1.
        /// </summary>
        public virtual IEnumerable<object> Values
        {
            get
            {
                return null;
            }
            set
            {
                throw new Exception("Set operation not supported");
            }
        }


        public virtual IEqualityComparer<object> EqualityComparer
        {
            get
            {
                // Default object equality, so values compare with their own Equals and
                // GetHashCode.
                return EqualityComparer<object>.Default;
            }
        }


        public virtual bool FromArbitraryValue(ref object v)
        {
            return FromArbitraryValueSimple(ref v);
        }


        public virtual bool FromValueContainer(object container, out object v)
        {
            v = null;
            return false;
        }


        /// <summary>
        /// Turns the yes/no result of FromValueContainer into a rating: a successful extraction
        /// rates 1.0, a failed one 0.0.
        /// </summary>
        public virtual double RateFromValueContainer(object container)
        {
            object o;
            bool flag = FromValueContainer(container, out o);
            if (flag)
            {
                return 1.0;
            }
            return 0.0;
        }


        public virtual int NumberOfValues
        {
            get
            {
                IEnumerable<object> values = Values;
                if (values == null)
                {
                    return -1;
                }
                // Counts by enumerating Values, so a Values sequence of three items gives 3.
                return CompareEnumerables.Count<object>(values);
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public virtual object StringToValue(string s)
        {
            object v;
            if (!TryStringToValue(s, out v))
            {
                // The exception carries this type and the input string; since TryStringToValue
                // returns false here, the base StringToValue throws for every input until that
                // method is overridden.
                throw new ExceptionBase("Cannot convert string to value of IType", null, new object[] { this, s });
            }
            return v;
        }

        public virtual bool TryStringToValue(string s, out object v)
        {
            v = null;
            return false;
        }

        public virtual string ValueToString(object o)
        {
            // Null means no string form is produced for o.
            return null;
        }

        #endregion

        #region Event Handling




        #region IChangeableView Members

        public virtual event VoidFunctor<object, ITypeChangedEventArgs> Changed
        {
            add
            {
                // Goes through the wrapper's Event accessor, which adds without checking for
                // duplicates, so subscribing the same handler twice calls it twice.
                this.ChangedWrapper.Event += value;
            }
            remove
            {
                this.ChangedWrapper.Event -= value;
            }
        }


        public virtual void RaiseEvent(ITypeChangedEventArgs eA)
        {
            // Always passes this as sender; the two-argument overload drops the sender it is
            // given.
            this.ChangedWrapper.RaiseEvent(this, eA);
        }
        public virtual void RaiseEvent(object sender, ITypeChangedEventArgs eA)
        {
            RaiseEvent(eA);
        }


        #endregion





        #endregion

        #endregion


        #region Other

        /// <summary>
        /// Returns true with v untouched when IsValue accepts it; otherwise a non-null v goes
        /// through v.ToString() and StringToValue, is replaced only on success, and a conversion
        /// exception is swallowed so the method reports false. For example, v = 42 rejected by
        /// IsValue becomes StringToValue("42") if that succeeds, and stays 42 with false if it
        /// throws. A null v that IsValue rejects returns false.
        /// </summary>
        public bool FromArbitraryValueSimple(ref object v)
        {
            if (IsValue(v))
            {
                return true;
            }

            string vString = null;
            if (v != null)
            {
                vString = v.ToString();
            }
            if (vString != null)
            {
                try
                {
                    v = StringToValue(vString);
                    return true;
                }
                catch
                {
                }
            }
            return false;
        }


        #endregion
    }

}
