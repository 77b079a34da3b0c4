/*
 * Restricts which values of an export-mode enum type are offered as standard values. When asked
 * for the descriptor of the configured enum type, the provider wraps the base descriptor in a
 * CustomEnumDescriptor. That descriptor's converter lists only the given modes. Validate maps any
 * value outside that list to the first mode.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils.Design;

namespace DevExpress.XtraPrinting.Native.ExportOtions {
	public class ExportModeTypeProvider : TypeDescriptionProvider {
		object[] modes;
		Type exportModeType;
		public ExportModeTypeProvider(object[] modes, Type exportModeType) {
			// At least one mode is required, because Validate falls back to modes[0].
			if(modes.Length == 0)
				throw new ArgumentException("modes");
			if(exportModeType == null)
				throw new ArgumentNullException("exportModeType");
			this.modes = modes;
			this.exportModeType = exportModeType;
		}
		public object Validate(object value) {
			// Example: with modes {A, B}, Validate(C) returns A and Validate(B) returns B.
			// Membership uses Array.IndexOf, which compares with Equals.
			if(Array.IndexOf(modes, value) < 0) return modes[0];
			return value;
		}
		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance) {
			ICustomTypeDescriptor baseTypeDescriptor = base.GetTypeDescriptor(objectType, instance);
			if(objectType == exportModeType)
				return new CustomEnumDescriptor(baseTypeDescriptor, new CustomEnumTypeConverter(modes, exportModeType));
			// Types other than the configured enum get the unchanged base descriptor.
			return baseTypeDescriptor;
		}
	}
	public class CustomEnumDescriptor : CustomTypeDescriptor {
		TypeConverter typeConverter;
		public CustomEnumDescriptor(ICustomTypeDescriptor customTypeDescriptor, TypeConverter typeConverter) : base(customTypeDescriptor) {
			this.typeConverter = typeConverter;
		}
		public override TypeConverter GetConverter() {
			return typeConverter;
		}
	}
	public class CustomEnumTypeConverter : EnumTypeConverter {
		private object[] modes;
		public CustomEnumTypeConverter(object[] modes, Type exportModeType)
			: base(exportModeType) {
			this.modes = modes;
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			return new StandardValuesCollection(modes);
		}
	}
}
