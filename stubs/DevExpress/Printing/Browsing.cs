// Stand-in for the data browsing layer of the third-party reporting library (not served here), written from the
// calls in src/DevExpress/XtraReports and Data: a DataContext that hands out one browser per (data source, data member)
// pair, a ListBrowser with a Position over a list, field browsers that read the current item of their parent, and the
// property description contract the report wizard service passes around.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Data.Browsing {
	/// <summary>Browsers are cached per (source, member), so field browsers follow the Position of their list browser.</summary>
	public class DataContext : IDisposable {
		readonly Dictionary<object, Dictionary<string, DataBrowser>> browsers = new Dictionary<object, Dictionary<string, DataBrowser>>();
		public DataBrowser this[object dataSource] {
			get { return GetDataBrowser(dataSource, string.Empty, true); }
		}
		public DataBrowser this[object dataSource, string dataMember] {
			get { return GetDataBrowser(dataSource, dataMember, true); }
		}
		public DataBrowser GetDataBrowser(object dataSource, string dataMember, bool suppressException) {
			if(dataSource == null) return null;
			dataMember = dataMember ?? string.Empty;
			Dictionary<string, DataBrowser> members;
			if(!browsers.TryGetValue(dataSource, out members))
				browsers[dataSource] = members = new Dictionary<string, DataBrowser>();
			DataBrowser browser;
			if(members.TryGetValue(dataMember, out browser))
				return browser;
			try {
				browser = CreateBrowser(dataSource, dataMember);
			} catch {
				if(!suppressException) throw;
				browser = null;
			}
			if(browser != null)
				members[dataMember] = browser;
			return browser;
		}
		DataBrowser CreateBrowser(object dataSource, string dataMember) {
			if(dataMember.Length == 0) {
				if(dataSource is IList || dataSource is IListSource)
					return new ListBrowser(ListBindingHelper.GetList(dataSource) as IList, null);
				return new ObjectBrowser(dataSource);
			}
			int dot = dataMember.LastIndexOf('.');
			DataBrowser parent = GetDataBrowser(dataSource, dot < 0 ? string.Empty : dataMember.Substring(0, dot), false);
			PropertyDescriptor property = parent == null ? null : parent.FindItemProperty(dataMember.Substring(dot + 1), false);
			if(property == null)
				throw new ArgumentException("dataMember");
			if(typeof(IList).IsAssignableFrom(property.PropertyType) || typeof(IListSource).IsAssignableFrom(property.PropertyType))
				return new ListBrowser(null, new PropertyDataBrowser(parent, property));
			return new PropertyDataBrowser(parent, property);
		}
		public void Dispose() {
			browsers.Clear();
		}
	}

	public abstract class DataBrowser {
		public abstract object Current { get; }
		public abstract PropertyDescriptorCollection GetItemProperties();
		public PropertyDescriptor FindItemProperty(string name, bool ignoreCase) {
			PropertyDescriptorCollection properties = GetItemProperties();
			return properties == null ? null : properties.Find(name, ignoreCase);
		}
	}
	class ObjectBrowser : DataBrowser {
		readonly object value;
		public ObjectBrowser(object value) { this.value = value; }
		public override object Current { get { return value; } }
		public override PropertyDescriptorCollection GetItemProperties() { return TypeDescriptor.GetProperties(value); }
	}
	/// <summary>Reads one property of its parent browser's current item.</summary>
	class PropertyDataBrowser : DataBrowser {
		readonly DataBrowser parent;
		readonly PropertyDescriptor property;
		public PropertyDataBrowser(DataBrowser parent, PropertyDescriptor property) {
			this.parent = parent;
			this.property = property;
		}
		public override object Current {
			get {
				object owner = parent.Current;
				return owner == null ? null : property.GetValue(owner);
			}
		}
		public override PropertyDescriptorCollection GetItemProperties() {
			return TypeDescriptor.GetProperties(property.PropertyType);
		}
	}
	/// <summary>Browses a list (given, or the current value of a list property) by Position.</summary>
	public class ListBrowser : DataBrowser {
		readonly IList list;
		readonly DataBrowser listSource;
		internal ListBrowser(IList list, DataBrowser listSource) {
			this.list = list;
			this.listSource = listSource;
		}
		public IList List {
			get { return listSource == null ? list : ListBindingHelper.GetList(listSource.Current) as IList; }
		}
		public int Count { get { IList l = List; return l == null ? 0 : l.Count; } }
		public int Position { get; set; }
		public override object Current {
			get {
				IList l = List;
				return l != null && Position >= 0 && Position < l.Count ? l[Position] : null;
			}
		}
		public override PropertyDescriptorCollection GetItemProperties() {
			IList l = List;
			return l == null ? null : ListBindingHelper.GetListItemProperties(l);
		}
	}
}
namespace DevExpress.Data.Browsing.Design {
	public enum TypeSpecifics { None }

	public interface IPropertyDescriptor {
		string DisplayName { get; }
		bool IsComplex { get; }
		bool IsListType { get; }
		string Name { get; }
		TypeSpecifics Specifics { get; }
	}
}
