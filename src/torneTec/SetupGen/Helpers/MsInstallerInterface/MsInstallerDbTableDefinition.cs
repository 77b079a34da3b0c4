#region Using Directives

#region .Net Namespaces

using System;

#endregion

#endregion

namespace torneTec.SetupGen.Helpers.MsInstallerInterface
{
	/// <summary>
	/// Contains information about a database table.
	/// </summary>
	public class MsInstallerDbTableDefinition
	{
		//--------------------------------------------------------------------------
		// Member Variables
		//--------------------------------------------------------------------------

		/// <summary>
		/// Contains the name of the table. Read-only.
		/// </summary>
		public readonly string TableName;

		/// <summary>
		/// Contains the number of columns in the table. Read-only.
		/// </summary>
		public readonly uint TableNumColumns;

		/// <summary>
		/// Contains the names of the columns in the table. Read-only.
		/// </summary>
		public readonly string[] TableColumnNames;

		/// <summary>
		/// Contains the names of the data types of each column in the table.
		/// Read-only.
		/// </summary>
		public readonly string[] TableColumnTypes;


		//--------------------------------------------------------------------------
		// Constructor
		//--------------------------------------------------------------------------

		/// <summary>
		/// Creates a new instance of this class with the provided parameters.
		/// </summary>
		/// <param name="tableName">Name of the table.</param>
		/// <param name="numColumns">The number of columns in the table.
		/// Must be greater than or equal to zero.</param>
		/// <param name="columnNames">An array containing the names of all 
		/// columns in this table in order. Must have a length equal to
		/// <paramref name="numColumns"/>.</param>
		/// <param name="columnTypes">An array containing MSI data type 
		/// definitions for all columns in this table in order. Must have a 
		/// length equal to<paramref name="numColumns"/>.</param>
		/// <remarks>
		/// Data type definitions for <paramref name="columnTypes"/> must conform
		/// to the formal syntax given in the Microsoft Windows Installer SDK. 
		/// Each entry must specify the data type followed by an optional length 
		/// and then by an optional modifier flags.
		/// For a detailed description of the data types see the Microsoft 
		/// Windows Installer SDK.
		/// <para>
		/// Exceptions:
		/// <list type="bullet">
		/// <listheader><term>Exception</term><description>Condition
		/// </description></listheader>
		/// <item><term>
		/// <see cref="ArgumentNullException">ArgumentNullException</see>
		/// </term><description>
		/// <paramref name="tableName"/> is <c>null</c>.
		/// </description></item>
		/// <item><term>
		/// <see cref="ArgumentException">ArgumentException</see>
		/// </term><description>
		/// <paramref name="columnNames"/> or <paramref name="columnTypes"/> do
		/// not have a length equal to <paramref name="numColumns"/>.
		/// </description></item>
		/// </list>
		/// </para>
		/// </remarks>
		public MsInstallerDbTableDefinition(
			string tableName, 
			uint numColumns,
			string[] columnNames, 
			string[] columnTypes )
		{
      if (tableName == null)
				throw new ArgumentNullException("tableName",
					"tableName must not be null.");
			// Both arrays are compared against the same count, so a definition always has exactly
			// one type entry per column name. A zero count accepts only two empty arrays.
			if (columnNames.Length != numColumns || 
				columnTypes.Length != numColumns)
				throw new ArgumentException("numColumns",
					"columnNames[] or columnTypes[] does not have numColumns" +
					"elements.");
			
			// The arrays are stored as passed. The readonly fields stop reassignment but not
			// changes to the elements, so a caller that later edits its arrays also edits this
			// definition.
			TableName = tableName;
			// TableNumColumns equals the length of both arrays once the check above has passed, so
			// it can be used as the loop bound for either.
			TableNumColumns = numColumns;
			// Index i in TableColumnNames and index i in TableColumnTypes describe the same
			// column, so both arrays must keep the same order.
			TableColumnNames = columnNames;
			TableColumnTypes = columnTypes;
		}

		/// <summary>
		/// Prevents creation of an instance without table information.
		/// </summary>
		private MsInstallerDbTableDefinition()
		{
		}
	}
}
