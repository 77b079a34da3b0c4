/*
 * Small holders for column data used by the report wizard. A cache keeps a column list, one class
 * pairs a ColumnInfo with a SummaryOptions built from flags, and ColumnNameSummaryOptions keeps a
 * column name and flags with value equality, so it can serve as a dictionary key or be compared
 * after cloning.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.XtraReports.DataProviders;

namespace DevExpress.Data.XtraReports.Wizard {
	public class ColumnInfoCache : IColumnInfoCache {
		public IEnumerable<ColumnInfo> Columns { get; set; }
	}

	public class ColumnInfoSummaryOptions {
		public ColumnInfoSummaryOptions(ColumnInfo column, SummaryOptionFlags flags) {
			ColumnInfo = column;
			// Options is built from the flags once here and has a private setter, so only this
			// constructor assigns it.
			Options = new SummaryOptions(flags);
		}
		public ColumnInfo ColumnInfo { get; set; }
		public SummaryOptions Options { get; private set; }
	}

	public class ColumnNameSummaryOptions : ICloneable {
		public ColumnNameSummaryOptions() : this(null, SummaryOptionFlags.None) {
		}
		public ColumnNameSummaryOptions(string columnName) : this(columnName, SummaryOptionFlags.None) {
		}
		public ColumnNameSummaryOptions(string columnName, SummaryOptionFlags flags) {
			ColumnName = columnName;
			Flags = flags;
		}
		public string ColumnName { get; set; }
		public SummaryOptionFlags Flags { get; set; }
		public object Clone() {
			ColumnNameSummaryOptions clone = new ColumnNameSummaryOptions(ColumnName, Flags);
			return clone;
		}
		public override bool Equals(object obj) {
			ColumnNameSummaryOptions option = obj as ColumnNameSummaryOptions;
			if (option == null)
				return false;
			// Two options are equal only when both the column name and the flags match. Two null
			// names also count as equal.
			return ColumnName == option.ColumnName && Flags == option.Flags;
		}
		public override int GetHashCode() {
			// A null name hashes to the flags' hash alone, which agrees with Equals treating two
			// null names as equal.
			if (ColumnName != null)
				return DevExpress.Utils.HashCodeHelper.CalcHashCode(ColumnName.GetHashCode(), Flags.GetHashCode());
			return Flags.GetHashCode();
		}
	}
}
