/*
 * Serializable table description whose Clone copies the name via its own Clone and copies
 * DisplayName unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace DevExpress.Data.XtraReports.DataProviders {
	[DataContract]
	public class TableInfo : EntityInfo<TableInfoName>, ICloneable {
		#region ICloneable Members
		public object Clone() {
			return new TableInfo() { Name = (TableInfoName)Name.Clone(), DisplayName = this.DisplayName };
		}
		#endregion
	}
}
