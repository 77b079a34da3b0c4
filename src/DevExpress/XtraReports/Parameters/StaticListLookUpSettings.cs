/*
 * Lookup settings backed by a fixed list of lookup values. The list is serialized as collection
 * content and edited with a designer editor. When the parameter type changes, the list is cleared
 * if its values no longer match that type.
 */
namespace DevExpress.XtraReports.Parameters {
	using System;
	using System.ComponentModel;
	using DevExpress.XtraReports.Serialization;
	using DevExpress.Printing;
	using DevExpress.Utils.Serializing;

	[DXDisplayName(typeof(ResFinder), "PropertyNamesRes", "DevExpress.XtraReports.Parameters.StaticListLookUpSettings")]
	public class StaticListLookUpSettings : LookUpSettings {
		/// <summary>
		/// Created once and never replaced, because the property has no setter.
		/// </summary>
		LookUpValueCollection lookUpValues = new LookUpValueCollection();
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor("DevExpress.XtraReports.Design.LookUpValuesEditor,DevExpress.XtraReports.v12.1.Extensions", typeof(System.Drawing.Design.UITypeEditor)),
		DXDisplayName(typeof(ResFinder), "PropertyNamesRes", "DevExpress.XtraReports.Parameters.StaticListLookUpSettings.LookUpValues"),
		XtraSerializableProperty(XtraSerializationVisibility.Collection)
		]
		public LookUpValueCollection LookUpValues {
			get { return lookUpValues; }
		}
		protected internal override void SyncParameterType(Type type) {
			// Only the first value's type is checked. Example: if the first value is an int and
			// the new type is string, the whole list is cleared. An empty list, or a null first
			// value, leaves the list unchanged.
			if(lookUpValues.Count != 0) {
				object value = lookUpValues[0].Value;
				if(value != null && value.GetType() != type)
					LookUpValues.Clear();
			}
		}
	}
}
