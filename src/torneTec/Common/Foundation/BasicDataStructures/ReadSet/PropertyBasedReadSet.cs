/*
 * Presents the elements whose property value equals Value as a read set. Membership tests call the
 * property's getter function and compare the result with object.Equals. Count and enumeration rely
 * instead on that function's GetRelatedBackward reverse lookup of Value. A Changed event of the
 * property is passed on as this set's Changed event with null arguments.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Property;

namespace torneTec.Common.Foundation.BasicDataStructures.ReadSet
{
    public class PropertyBasedReadSet<T, R> : BasicReadSet<T>
    {
        private R m_Value;
        private IProperty<T, R> m_Property;
        private IFunction<T, R> m_PropFunction;

        public R Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                // Assigning Value raises no Changed event; only property changes are passed on.
                m_Value = value;
            }
        }

        public IProperty<T, R> Property
        {
            get
            {
                return m_Property;
            }
            set
            {
                if (m_Property != null)
                    m_Property.Changed -= PropertyEventHandler;
                m_Property = value;
                // The getter function is captured at assignment; with no property, the set is
                // empty for IsIn, Count and enumeration.
                m_PropFunction = value == null ? null : value.GetterFunction;
                if (m_Property != null)
                    m_Property.Changed += PropertyEventHandler;
            }
        }

        public PropertyBasedReadSet(IProperty<T, R> prop, R v)
        {
            Property = prop;
            Value = v;
        }

        private void PropertyEventHandler(object sender, PropertyChangedEventArgs<T, R> e)
        {
            RaiseEvent(null);
        }

        #region implementation of "IReadSet<T>"

        public override long Count
        {

            get {
                if (m_PropFunction == null)
                    return 0;
                IEnumerable<T> rel = m_PropFunction.GetRelatedBackward(m_Value);
                if (rel != null)
                    return EnumerableMethods.Count(rel);
                // Reached when the getter offers no reverse lookup for Value, so the size cannot
                // be counted.
                throw new Exception("Cannot determine the number of elements of the set.");
            }

        }

        public override bool IsIn(T t)
        {
            if (m_PropFunction == null)
                return false;
            // object.Equals also treats two nulls as equal, so with a null Value every element
            // whose property value is null is a member.
            return object.Equals(m_PropFunction.Apply(t), m_Value);
        }

        public override IEnumerator<T> GetEnumerator()
        {
            if (m_PropFunction == null)
                return new EmptyEnumerator<T>();
            IEnumerable<T> rel = m_PropFunction.GetRelatedBackward(Value);
            // Without a reverse lookup this returns null rather than an empty enumerator.
            return rel == null ? null : rel.GetEnumerator();
        }
        #endregion

        public override void Dispose()
        {
            base.Dispose();
            m_Property = null;
            Value = default(R);
        }
    }
}
