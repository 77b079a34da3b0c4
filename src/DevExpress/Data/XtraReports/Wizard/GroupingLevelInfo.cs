/*
 * Describes a grouping level as a fixed set of columns. It builds a cached display name, checks
 * membership by column name, and has value equality and a hash based on the columns.
 */
using System.Linq;
using DevExpress.Data.XtraReports.DataProviders;
using DevExpress.Utils;

namespace DevExpress.Data.XtraReports.Wizard {
	public class GroupingLevelInfo {
		private string displayName;

		public GroupingLevelInfo(ColumnInfo[] columns) {
			Guard.ArgumentNotNull(columns, "columns");
			Columns = columns;
		}

		public string DisplayName {
			get {
				if (displayName == null) 
					displayName = string.Join(", ", Columns.Select(c => c.DisplayName).ToArray());
				return displayName;
			}
		}

		public ColumnInfo[] Columns { get; private set; }

		public bool ContainsColumn(string columnName) {
			// Matches by Name, not DisplayName.
			return Columns.Any(c => c.Name == columnName);
		}

		public override bool Equals(object obj) {
			GroupingLevelInfo info = obj as GroupingLevelInfo;
			if(info == null)
				return false;
			return ArrayHelper.ArraysEqual(Columns, info.Columns);
		}
		public override int GetHashCode() {
			// Combines the hashes of the columns, so levels that ArraysEqual treats as equal
			// should also hash the same.
			int[] hashes = Columns.Select(x => x.GetHashCode()).ToArray();
			return HashCodeHelper.CalcHashCode(hashes);
		}
	}
}
