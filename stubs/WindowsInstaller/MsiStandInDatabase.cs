// Stand-in for a Windows Installer database (.msi) opened through the automation object. A stand-in
// database is a UTF-8 text file holding its tables one after another:
//   [TableName]
//   Column1<TAB>Column2...        column names
//   s72<TAB>i2...                 MSI column type strings (s/S/l/L string, i/I integer, v/V stream)
//   value<TAB>value...            one line per row; an empty field is null; in text fields \\ \t \n \r
//                                 and a leading \[ stand for \, tab, newline, return and [; stream
//                                 fields hold the stream's bytes in base64
// Blank lines are ignored. The _Tables table lists the tables. Changes made in transact mode are
// written back to the file by Commit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using WindowsInstaller;

namespace torneTec.SetupGen.Helpers.MsInstallerInterface
{
    /// <summary>
    /// One table: column names, column types and rows (string, int or byte[] values, null for null).
    /// </summary>
    internal class MsiStandInTable
    {
        public string Name;
        public string[] Columns;
        public string[] Types;
        public List<object[]> Rows = new List<object[]>();

        public char Kind(int column)
        {
            return char.ToLowerInvariant(Types[column][0]);
        }

        /// <summary>
        /// Converts a record field value to the value stored in the given column.
        /// </summary>
        public object ToColumnValue(int column, object value)
        {
            if (value == null || (value as string) == string.Empty)
                return null;
            if (Kind(column) == 'i' && value is string)
                return int.Parse((string)value, CultureInfo.InvariantCulture);
            if (Kind(column) != 'i' && Kind(column) != 'v' && value is int)
                return ((int)value).ToString(CultureInfo.InvariantCulture);
            return value;
        }
    }

    internal class MsiStandInDatabase : Database
    {
        private readonly string m_Path;
        private readonly MsiOpenDatabaseMode m_Mode;
        internal readonly List<MsiStandInTable> Tables = new List<MsiStandInTable>();
        internal bool Modified;

        internal bool IsReadOnly
        {
            get { return m_Mode == MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly; }
        }

        public MsiStandInDatabase(string path, MsiOpenDatabaseMode mode)
        {
            m_Path = path;
            m_Mode = mode;
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path, Encoding.UTF8);
            }
            catch (Exception e)
            {
                throw new COMException("OpenDatabase,DatabasePath,OpenMode: " + e.Message);
            }

            MsiStandInTable table = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (line.Length == 0)
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]") && i + 2 < lines.Length)
                {
                    table = new MsiStandInTable { Name = line.Substring(1, line.Length - 2), Columns = lines[i + 1].Split('\t'), Types = lines[i + 2].Split('\t') };
                    if (table.Columns.Length != table.Types.Length || table.Types.Any(t => t.Length == 0 || "slivSLIV".IndexOf(t[0]) < 0))
                        throw new COMException(string.Format("OpenDatabase,DatabasePath,OpenMode: bad column definition of table \"{0}\" in \"{1}\".", table.Name, path));
                    Tables.Add(table);
                    i += 2;
                    continue;
                }

                string[] fields = line.Split('\t');
                if (table == null || fields.Length != table.Columns.Length)
                    throw new COMException(string.Format("OpenDatabase,DatabasePath,OpenMode: \"{0}\" line {1} is not a row of a stand-in database.", path, i + 1));
                object[] row = new object[fields.Length];
                for (int c = 0; c < fields.Length; c++)
                {
                    if (fields[c].Length == 0)
                        continue;
                    if (table.Kind(c) == 'v')
                        row[c] = Convert.FromBase64String(fields[c]);
                    else
                        row[c] = table.ToColumnValue(c, Unescape(fields[c]));
                }
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Returns the table with this name, the _Tables table built from the table list, or null.
        /// </summary>
        internal MsiStandInTable GetTable(string name)
        {
            if (name == "_Tables")
            {
                var tables = new MsiStandInTable { Name = name, Columns = new[] { "Name" }, Types = new[] { "s64" } };
                tables.Rows.AddRange(Tables.Select(t => new object[] { t.Name }));
                return tables;
            }
            return Tables.FirstOrDefault(t => t.Name == name);
        }

        public View OpenView(string Sql)
        {
            return new MsiStandInView(this, Sql);
        }

        public void Commit()
        {
            if (IsReadOnly || !Modified)
                return;

            var text = new StringBuilder();
            foreach (MsiStandInTable table in Tables)
            {
                text.Append('[').Append(table.Name).Append("]\n");
                text.Append(string.Join("\t", table.Columns)).Append('\n');
                text.Append(string.Join("\t", table.Types)).Append('\n');
                foreach (object[] row in table.Rows)
                {
                    text.Append(string.Join("\t", row.Select(v => v == null ? "" : v is byte[] ? Convert.ToBase64String((byte[])v) : Escape(Convert.ToString(v, CultureInfo.InvariantCulture)))));
                    text.Append('\n');
                }
                text.Append('\n');
            }
            File.WriteAllText(m_Path, text.ToString(), new UTF8Encoding(false));
            Modified = false;
        }

        private static string Escape(string value)
        {
            string escaped = value.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
            return escaped.StartsWith("[") ? "\\" + escaped : escaped;
        }

        private static string Unescape(string value)
        {
            var result = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length)
                {
                    c = value[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
