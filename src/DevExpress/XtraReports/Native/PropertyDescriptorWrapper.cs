/*
 * A property descriptor that sends every read, write, reset and serialization query to the
 * descriptor it wraps. Subclasses can override single members and keep the rest, as
 * AggregatedPropertyDescriptor does for DisplayName and PropertyType.
 */
namespace DevExpress.XtraReports.Native {
    using System;
    using System.ComponentModel;

    public class PropertyDescriptorWrapper : PropertyDescriptor {
        protected PropertyDescriptor oldPropertyDescriptor;

        public PropertyDescriptorWrapper(PropertyDescriptor oldPropertyDescriptor)
            : base(oldPropertyDescriptor) {
            this.oldPropertyDescriptor = oldPropertyDescriptor;
        }
        /// <summary>
        /// Each override calls the same member on the wrapped descriptor with the same component,
        /// so values are read and written on the original property.
        /// </summary>
        public override bool CanResetValue(object component) {
            return oldPropertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType {
            get { return oldPropertyDescriptor.ComponentType; }
        }

        public override object GetValue(object component) {
            return oldPropertyDescriptor.GetValue(component);
        }
        
        public override bool IsReadOnly {
            get { return oldPropertyDescriptor.IsReadOnly; }
        }

        public override Type PropertyType {
            get { return oldPropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component) {
            oldPropertyDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value) {
            oldPropertyDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component) {
            return oldPropertyDescriptor.ShouldSerializeValue(component);
        }
    }
}
