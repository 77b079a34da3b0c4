// Stand-in for a Windows Installer database view (query) of the automation object. It answers the
// query shapes the setup helpers run: SELECT * or named columns ([Table.]Column) FROM one or more
// tables (`back-quoted` or plain names, _Tables included) [WHERE operand = operand [AND ...]], where an
// operand is a column, a '...' literal, a number or ? (bound in order from the Execute record).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using WindowsInstaller;

namespace torneTec.SetupGen.Helpers.MsInstallerInterface
{
    internal class MsiStandInView : View
    {
        /// <summary>
        /// A WHERE operand: a column (Table >= 0), a literal, or the Parameter-th ? (from 1).
        /// </summary>
        private class Operand
        {
            public int Table = -1;
            public int Column;
            public string Literal;
            public int Parameter;
        }

        private readonly MsiStandInDatabase m_Database;
        private readonly List<MsiStandInTable> m_Tables = new List<MsiStandInTable>();
        private readonly List<Operand> m_Columns = new List<Operand>();
        private readonly List<Operand[]> m_Conditions = new List<Operand[]>();
        private readonly List<string> m_Tokens = new List<string>();
        private int m_Position;
        private List<object[][]> m_Result;
        private int m_Next;

        public MsiStandInView(MsiStandInDatabase database, string sql)
        {
            m_Database = database;
            try
            {
                Tokenize(sql);
                // Only SELECT is parsed, with column lists, comma joins and WHERE equalities
                // joined by AND. Other statements or clauses that Windows Installer SQL accepts,
                // such as INSERT, DELETE, ORDER BY, OR or <>, end here in a COMException instead.
                Expect("SELECT");
                var columnNames = new List<string>();
                if (Peek() == "*")
                    m_Position++;
                else
                    do columnNames.Add(ReadName(true)); while (Accept(","));
                Expect("FROM");
                do
                {
                    string tableName = ReadName(false);
                    MsiStandInTable table = database.GetTable(tableName);
                    if (table == null)
                        throw new FormatException("unknown table " + tableName);
                    m_Tables.Add(table);
                } while (Accept(","));
                if (Accept("WHERE"))
                {
                    int parameters = 0;
                    do
                    {
                        Operand left = ReadOperand(ref parameters);
                        Expect("=");
                        m_Conditions.Add(new[] { left, ReadOperand(ref parameters) });
                    } while (Accept("AND"));
                }
                if (m_Position != m_Tokens.Count)
                    throw new FormatException("unexpected " + Peek());

                if (columnNames.Count == 0)
                    for (int t = 0; t < m_Tables.Count; t++)
                        for (int c = 0; c < m_Tables[t].Columns.Length; c++)
                            m_Columns.Add(new Operand { Table = t, Column = c });
                else
                    m_Columns.AddRange(columnNames.Select(ResolveColumn));
            }
            catch (FormatException e)
            {
                throw new COMException(string.Format("OpenView,Sql: {0} in \"{1}\"", e.Message, sql));
            }
        }

        private void Tokenize(string sql)
        {
            for (int i = 0; i < sql.Length;)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '`' || c == '\'')
                {
                    int end = sql.IndexOf(c, i + 1);
                    if (end < 0)
                        throw new FormatException("unclosed " + c);
                    m_Tokens.Add(sql.Substring(i, end - i + 1));
                    i = end + 1;
                }
                else if (char.IsLetterOrDigit(c) || c == '_')
                {
                    int start = i;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'))
                        i++;
                    m_Tokens.Add(sql.Substring(start, i - start));
                }
                else if ("*,=?.".IndexOf(c) >= 0)
                {
                    m_Tokens.Add(c.ToString());
                    i++;
                }
                else
                {
                    throw new FormatException("unexpected " + c);
                }
            }
        }

        private string Peek()
        {
            return m_Position < m_Tokens.Count ? m_Tokens[m_Position] : "end of query";
        }

        private bool Accept(string token)
        {
            if (m_Position < m_Tokens.Count && string.Equals(m_Tokens[m_Position], token, StringComparison.OrdinalIgnoreCase))
            {
                m_Position++;
                return true;
            }
            return false;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
                throw new FormatException(string.Format("{0} expected, found {1}", token, Peek()));
        }

        /// <summary>
        /// Reads a name, plain or back-quoted; with qualified, also "Table.Column" (returned as such).
        /// </summary>
        private string ReadName(bool qualified)
        {
            string token = Peek();
            if (m_Position >= m_Tokens.Count || !(token[0] == '`' || char.IsLetter(token[0]) || token[0] == '_'))
                throw new FormatException("name expected, found " + token);
            m_Position++;
            string name = token.Trim('`');
            return qualified && Accept(".") ? name + "." + ReadName(false) : name;
        }

        private Operand ReadOperand(ref int parameters)
        {
            string token = Peek();
            if (Accept("?"))
                return new Operand { Parameter = ++parameters };
            if (token.StartsWith("'") || (token.Length > 0 && char.IsDigit(token[0])))
            {
                m_Position++;
                return new Operand { Literal = token.Trim('\'') };
            }
            return ResolveColumn(ReadName(true));
        }

        private Operand ResolveColumn(string name)
        {
            int dot = name.IndexOf('.');
            string tableName = dot < 0 ? null : name.Substring(0, dot);
            string columnName = name.Substring(dot + 1);
            Operand found = null;
            for (int t = 0; t < m_Tables.Count; t++)
            {
                int c = Array.IndexOf(m_Tables[t].Columns, columnName);
                if (c < 0 || (tableName != null && m_Tables[t].Name != tableName))
                    continue;
                if (found != null)
                    throw new FormatException("ambiguous column " + name);
                found = new Operand { Table = t, Column = c };
            }
            if (found == null)
                throw new FormatException("unknown column " + name);
            return found;
        }

        private static string AsText(object value)
        {
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void Execute(Record Params = null)
        {
            Func<Operand, object[][], string> value = (operand, rows) =>
                operand.Table >= 0 ? AsText(rows[operand.Table][operand.Column])
                : operand.Parameter > 0 ? NullIfEmpty(Params.get_StringData(operand.Parameter))
                : operand.Literal;
            if (Params == null && m_Conditions.Any(condition => condition.Any(operand => operand.Parameter > 0)))
                throw new COMException("Execute,Params: the query has parameters but no record was given.");

            IEnumerable<object[][]> combinations = new[] { new object[0][] };
            foreach (MsiStandInTable table in m_Tables)
                combinations = combinations.SelectMany(rows => table.Rows.ToList(), (rows, row) => rows.Concat(new[] { row }).ToArray());
            m_Result = combinations.Where(rows => m_Conditions.All(condition => value(condition[0], rows) == value(condition[1], rows))).ToList();
            m_Next = 0;
        }

        private static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// Returns the next row as a record, or null after the last row.
        /// </summary>
        public Record Fetch()
        {
            if (m_Result == null)
                throw new COMException("Fetch: the view was not executed.");
            if (m_Next >= m_Result.Count)
                return null;

            object[][] rows = m_Result[m_Next++];
            var record = new MsiStandInRecord(m_Columns.Count) { SourceView = this, SourceRows = rows };
            Refresh(record);
            return record;
        }

        private void Refresh(MsiStandInRecord record)
        {
            for (int f = 0; f < m_Columns.Count; f++)
                record.Fields[f + 1] = record.SourceRows[m_Columns[f].Table][m_Columns[f].Column];
        }

        /// <summary>
        /// Applies a change made to a fetched record (Update, Assign, Replace, Delete, Refresh) or adds
        /// the record as a new row (Insert, InsertTemporary, Merge, or Assign/Replace of a record not
        /// fetched from this view).
        /// </summary>
        public void Modify(MsiViewModify Mode, Record Record)
        {
            var record = Record as MsiStandInRecord;
            bool fetched = record != null && record.SourceView == this;
            if (m_Database.IsReadOnly || record == null)
                throw new COMException("Modify,Mode,Record: the database is read-only or the record is not a stand-in record.");

            switch (Mode)
            {
                case MsiViewModify.msiViewModifyRefresh:
                    if (!fetched)
                        goto default;
                    Refresh(record);
                    return;
                case MsiViewModify.msiViewModifyUpdate:
                case MsiViewModify.msiViewModifyAssign:
                case MsiViewModify.msiViewModifyReplace:
                    if (!fetched && Mode == MsiViewModify.msiViewModifyUpdate)
                        goto default;
                    // An Assign or Replace of a record not fetched from this view appends a new
                    // row. Tables here have no primary key, whereas Windows Installer looks up the
                    // row by its primary key and updates or replaces it.
                    if (!fetched)
                        goto case MsiViewModify.msiViewModifyInsert;
                    for (int f = 0; f < m_Columns.Count; f++)
                        record.SourceRows[m_Columns[f].Table][m_Columns[f].Column] = m_Tables[m_Columns[f].Table].ToColumnValue(m_Columns[f].Column, record.Fields[f + 1]);
                    break;
                case MsiViewModify.msiViewModifyInsert:
                // An InsertTemporary row is added, marks the database modified and is written by
                // Commit like any other row. Windows Installer keeps temporary rows out of the
                // saved database.
                case MsiViewModify.msiViewModifyInsertTemporary:
                case MsiViewModify.msiViewModifyMerge:
                    // No primary key check is made, so a duplicate key is appended. Windows
                    // Installer fails an Insert on an existing key and compares the existing row
                    // for a Merge.
                    if (m_Tables.Count != 1)
                        goto default;
                    var row = new object[m_Tables[0].Columns.Length];
                    for (int f = 0; f < m_Columns.Count; f++)
                        row[m_Columns[f].Column] = m_Tables[0].ToColumnValue(m_Columns[f].Column, record.Fields[f + 1]);
                    m_Tables[0].Rows.Add(row);
                    break;
                case MsiViewModify.msiViewModifyDelete:
                    if (!fetched || m_Tables.Count != 1)
                        goto default;
                    m_Tables[0].Rows.Remove(record.SourceRows[0]);
                    break;
                // Seek and the Validate modes, which Windows Installer supports, also end here and
                // throw.
                default:
                    throw new COMException(string.Format("Modify,Mode,Record: mode {0} is not possible for this record.", Mode));
            }
            m_Database.Modified = true;
        }

        /// <summary>
        /// The names or the MSI type strings of the selected columns.
        /// </summary>
        Record View.this[MsiColumnInfo Info]
        {
            get
            {
                var record = new MsiStandInRecord(m_Columns.Count);
                for (int f = 0; f < m_Columns.Count; f++)
                {
                    MsiStandInTable table = m_Tables[m_Columns[f].Table];
                    record.Fields[f + 1] = Info == MsiColumnInfo.msiColumnInfoNames ? table.Columns[m_Columns[f].Column] : table.Types[m_Columns[f].Column];
                }
                return record;
            }
        }

        public void Close()
        {
            m_Result = null;
        }

        /// <summary>
        /// Always empty in this stub. Windows Installer reports the failing column and error here
        /// after a Validate mode of Modify, which this stub rejects anyway.
        /// </summary>
        public string GetError()
        {
            return string.Empty;
        }
    }
}
