/*
 * An AppearanceObject with only a parameterless constructor. It is marked to use
 * UniversalTypeConverterEx as its type converter.
 */
namespace DevExpress.Utils {
	using System.ComponentModel;
	using System.Drawing.Design;
	using DevExpress.Utils;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Controls;
	using DevExpress.Utils.Design.Appearance;
	using DevExpress.Utils.Text;
	using DevExpress.Utils.Serializing;
	[TypeConverter(typeof(UniversalTypeConverterEx))]
	public class SerializableAppearanceObject : AppearanceObject {
		public SerializableAppearanceObject() { }
	}
}
