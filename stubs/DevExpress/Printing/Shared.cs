// Stand-in for the general utility types of the third-party UI/printing library that both halves of
// src/DevExpress use (not served here): hash/argument/array helpers, colours, delegates, display-name and
// resource-finder attributes, the serialization marker attribute and the enum/collection type converters.
// Written from the fragments' calls only; a resource finder answers with the string id's own name.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace DevExpress {
	/// <summary>Display name looked up by a resource finder; the stand-in answers with the id itself.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DXDisplayNameAttribute : DisplayNameAttribute {
		public DXDisplayNameAttribute(Type resourceFinder, string resourceFile, string resourceName)
			: base(resourceName) {
			ResourceFinder = resourceFinder;
			ResourceFile = resourceFile;
		}
		public Type ResourceFinder { get; private set; }
		public string ResourceFile { get; private set; }
	}
}
namespace DevExpress.Utils {
	public delegate void Action0();
	public delegate void Action1<T>(T arg);

	[AttributeUsage(AttributeTargets.All)]
	public class ResourceFinderAttribute : Attribute {
		public ResourceFinderAttribute(Type resourceFinder, string resourceFile) {
			ResourceFinder = resourceFinder;
			ResourceFile = resourceFile;
		}
		public Type ResourceFinder { get; private set; }
		public string ResourceFile { get; private set; }
	}

	public static class HashCodeHelper {
		public static int CalcHashCode(params int[] hashes) {
			int result = 17;
			foreach(int hash in hashes)
				result = unchecked(result * 31 + hash);
			return result;
		}
		public static int CalcHashCode(params object[] values) {
			int result = 17;
			foreach(object value in values)
				result = unchecked(result * 31 + (value == null ? 0 : value.GetHashCode()));
			return result;
		}
	}

	public static class Guard {
		public static void ArgumentNotNull(object value, string name) {
			if(value == null)
				throw new ArgumentNullException(name);
		}
	}

	public static class ArrayHelper {
		/// <summary>Same length and pairwise Object.Equals.</summary>
		public static bool ArraysEqual<T>(T[] a, T[] b) {
			if(ReferenceEquals(a, b)) return true;
			if(a == null || b == null || a.Length != b.Length) return false;
			for(int i = 0; i < a.Length; i++)
				if(!Equals(a[i], b[i])) return false;
			return true;
		}
	}

	public static class DXColor {
		public static Color White { get { return Color.White; } }
		public static Color Gray { get { return Color.Gray; } }
	}
}
namespace DevExpress.Utils.Design {
	/// <summary>Enum converter; the display names would come from resources, the stand-in keeps the member names.</summary>
	public class EnumTypeConverter : EnumConverter {
		public EnumTypeConverter(Type type) : base(type) { }
	}
	/// <summary>Shows a collection as "(Collection)" in a property grid.</summary>
	public class CollectionTypeConverter : TypeConverter {
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if(destinationType == typeof(string))
				return "(Collection)";
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
