/*
 * A property descriptor that behaves like the one it wraps but reports a caller-chosen
 * PropertyType. The display name is read from the wrapped descriptor once, at construction.
 */
namespace DevExpress.XtraReports.Native.Data {
    using System;
    using System.ComponentModel;

    class AggregatedPropertyDescriptor : XtraReports.Native.PropertyDescriptorWrapper {
        Type propertyType;
        readonly string displayName;
        public AggregatedPropertyDescriptor(PropertyDescriptor oldPropertyDescriptor, Type propertyType)
            : base(oldPropertyDescriptor) {
            this.propertyType = propertyType;
            this.displayName = oldPropertyDescriptor.DisplayName;
        }
        public override string DisplayName { get { return displayName; } }
        public override Type PropertyType {
            get { return propertyType; }
        }
    }
}
