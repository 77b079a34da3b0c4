/*
 * Maps each element to one of two fixed values, depending on whether it belongs to a read set,
 * with Apply installed as the getter. Replacing the set or either value, and any Changed event
 * from the set, raises this property's Changed event with null arguments.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
    public class SetBasedProperty<T, R> : SimpleProperty<T, R>
    {
        private IReadSet<T> m_Set;
        private R m_InSetValue;
        private R m_NotInSetValue;

        private void SetChangedEventHandler(IReadSet<T> sender, ReadSetChangedEventArgs<T> eA)
        {
            RaiseEvent(null);
        }

        public IReadSet<T> Set
        {
            get
            {
                return m_Set;
            }
            set
            {
                if (m_Set != null)
                    m_Set.Changed -= SetChangedEventHandler;
                DisposableBase.ReplaceAndReferenceCount(ref m_Set, value);
                if (m_Set != null)
                    m_Set.Changed += SetChangedEventHandler;
                RaiseEvent(null);
            }
        }

        public R InSetValue
        {
            get
            {
                return m_InSetValue;
            }
            set
            {
                m_InSetValue = value;
                RaiseEvent(null);
            }
        }

        public R NotInSetValue
        {
            get
            {
                return m_NotInSetValue;
            }
            set
            {
                m_NotInSetValue = value;
                RaiseEvent(null);
            }
        }

        public SetBasedProperty(IReadSet<T> set, R inSetValue, R notInSetValue)
        {
            // Each of these setters also raises Changed during construction.
            Set = set;
            InSetValue = inSetValue;
            NotInSetValue = notInSetValue;
            SetGetterFunction(Apply);
        }

        public R Apply(T t)
        {
            // With no set assigned, every element gets NotInSetValue.
            if (m_Set != null && m_Set.IsIn(t))
                return m_InSetValue;
            return m_NotInSetValue;
        }

        public override void Dispose()
        {
            Set = null;
            // Dispose goes through the setters, so the set handler is detached and each setter
            // raises a change event before base.Dispose runs.
            InSetValue = default(R);
            NotInSetValue = default(R);
            base.Dispose();
        }
    }
}
