/*
 * A Parameter collection that skips items it already contains and sets each newly inserted item's
 * Owner to itself. It finds parameters by Name and can be enumerated as IParameter. Serialize and
 * Deserialize are virtual hooks whose base versions return an empty string, or DBNull with false.
 */
namespace DevExpress.XtraReports.Parameters {
	using System;
	using System.ComponentModel.Design;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using DevExpress.XtraReports.Native;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Serializing;

	[System.ComponentModel.ListBindable(BindableSupport.No)]
	[System.ComponentModel.TypeConverter(typeof(DevExpress.Utils.Design.CollectionTypeConverter))]
	public class ParameterCollection : Collection<Parameter>, IEnumerable<IParameter> {
		internal virtual bool IsLoading { get { return false; } }
		public ParameterCollection() { }
		public Parameter this[string parameterName] {
			get { return GetByName(parameterName); }
		}
		/// <summary>
		/// A linear scan that returns the first parameter whose Name matches, or null when none
		/// does. Duplicate names are allowed, so later matches are never returned.
		/// </summary>
		internal Parameter GetByName(string parameterName) {
			foreach(Parameter parameter in this)
				if(parameter.Name == parameterName)
					return parameter;
			return null;
		}
		public void AddRange(Parameter[] parameters) {
			foreach(Parameter item in parameters)
				Add(item);
		}
		/// <summary>
		/// Add and AddRange both pass through here, so repeated items are silently dropped. Owner
		/// is assigned only after a real insert.
		/// </summary>
		protected override void InsertItem(int index, Parameter item) {
			if(Contains(item))
				return;
			base.InsertItem(index, item);
			item.Owner = this;
		}
		protected internal virtual string Serialize(object value) {
			return String.Empty;
		}
		protected internal virtual bool Deserialize(string value, string typeName, out object result) {
			result = DBNull.Value;
			return false;
		}
		/// <summary>
		/// Enumerates a copy taken at call time, so changes made to the collection during
		/// enumeration are not seen.
		/// </summary>
		IEnumerator<IParameter> IEnumerable<IParameter>.GetEnumerator() {
			var items = new List<IParameter>();
			foreach(Parameter item in Items)
				items.Add(item);
			return items.GetEnumerator();
		}
	}
}
