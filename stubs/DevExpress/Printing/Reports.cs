// Stand-in for the report parts of the third-party reporting library (not served here), written from the calls in
// src/DevExpress/XtraReports and Serialization: the report parameter and its contract (owner collection, type sync of
// its look-up settings), the designer's name creation service base and the data source converter.
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace DevExpress.XtraReports.Parameters {
	public interface IParameter {
		string Name { get; }
		Type Type { get; }
		object Value { get; }
	}

	/// <summary>A report parameter; changing its Type lets its look-up settings drop values of another type.</summary>
	public class Parameter : IParameter {
		Type type = typeof(string);
		LookUpSettings lookUpSettings;
		public string Name { get; set; }
		public object Value { get; set; }
		public Type Type {
			get { return type; }
			set {
				type = value;
				if(lookUpSettings != null)
					lookUpSettings.SyncParameterType(value);
			}
		}
		public LookUpSettings LookUpSettings {
			get { return lookUpSettings; }
			set {
				lookUpSettings = value;
				if(value != null) {
					value.Parameter = this;
					value.SyncParameterType(type);
				}
			}
		}
		public ParameterCollection Owner { get; set; }
	}
}
namespace DevExpress.XtraReports.Design {
	/// <summary>Property grid converter of a data source reference: shows the component's site name or "(none)".</summary>
	public class DataSourceConverter : TypeConverter {
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
			if(destinationType == typeof(string)) {
				if(value == null) return "(none)";
				IComponent component = value as IComponent;
				if(component != null && component.Site != null) return component.Site.Name;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
namespace DevExpress.Serialization.Services {
	/// <summary>
	/// Designer names: the type name with a lower-case first letter and the first free number appended
	/// ("label1", "label2", ...).
	/// </summary>
	public class SNameCreationService : INameCreationService {
		readonly IDesignerHost host;
		public SNameCreationService(IDesignerHost host) {
			this.host = host;
		}
		protected virtual string GetValidName(string typeName) {
			if(string.IsNullOrEmpty(typeName)) return typeName;
			return char.ToLower(typeName[0]) + typeName.Substring(1);
		}
		public static bool HasWrongCharacters(string name) {
			foreach(char c in name)
				if(!char.IsLetterOrDigit(c) && c != '_')
					return true;
			return false;
		}
		public string CreateName(IContainer container, Type dataType) {
			if(container == null && host != null)
				container = host.Container;
			string baseName = GetValidName(dataType.Name);
			for(int i = 1; ; i++) {
				string name = baseName + i;
				if(container == null || container.Components[name] == null)
					return name;
			}
		}
		public bool IsValidName(string name) {
			return !string.IsNullOrEmpty(name) && (char.IsLetter(name[0]) || name[0] == '_') && !HasWrongCharacters(name);
		}
		public void ValidateName(string name) {
			if(!IsValidName(name))
				throw new ArgumentException("Invalid name: " + name);
		}
	}
}
