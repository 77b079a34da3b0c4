// Stand-in for a Windows Installer record of the automation object: a row fetched from a view, a
// column info record, or a parameter record made by Installer.CreateRecord. Fields are numbered from
// 1 (field 0 is the format field) and hold a string, an int, a stream (byte[]) or null.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using WindowsInstaller;

namespace torneTec.SetupGen.Helpers.MsInstallerInterface
{
    internal class MsiStandInRecord : Record
    {
        /// <summary>
        /// The value IntegerData gives for a null or non-integer field (MSI_NULL_INTEGER).
        /// </summary>
        private const int MsiNullInteger = int.MinValue;

        internal readonly object[] Fields;
        private readonly int[] m_StreamPositions;
        internal MsiStandInView SourceView;
        internal object[][] SourceRows;

        public MsiStandInRecord(int count)
        {
            Fields = new object[count + 1];
            m_StreamPositions = new int[count + 1];
        }

        private object GetField(int field)
        {
            if (field < 0 || field >= Fields.Length)
                throw new COMException(string.Format("Record: field {0} does not exist, the record has {1} fields.", field, FieldCount));
            return Fields[field];
        }

        public string this[int Field]
        {
            get { return get_StringData(Field); }
            set { set_StringData(Field, value); }
        }

        public string get_StringData(int Field)
        {
            object value = GetField(Field);
            if (value is byte[])
                throw new COMException(string.Format("StringData,Field: field {0} holds a stream.", Field));
            return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void set_StringData(int Field, string p1)
        {
            GetField(Field);
            Fields[Field] = string.IsNullOrEmpty(p1) ? null : p1;
        }

        public int get_IntegerData(int Field)
        {
            object value = GetField(Field);
            int result;
            if (value is int)
                return (int)value;
            return value is string && int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : MsiNullInteger;
        }

        /// <summary>
        /// Reads the next Length bytes of the stream in the field, one byte per character.
        /// </summary>
        public string ReadStream(int Field, int Length, MsiReadStream Format)
        {
            object value = GetField(Field);
            if (value != null && !(value is byte[]))
                throw new COMException(string.Format("ReadStream,Field,Length,Format: field {0} holds no stream.", Field));
            byte[] stream = (byte[])value ?? new byte[0];
            int count = Math.Max(0, Math.Min(Length, stream.Length - m_StreamPositions[Field]));
            var result = new StringBuilder(count);
            for (int i = 0; i < count; i++)
                result.Append((char)stream[m_StreamPositions[Field] + i]);
            m_StreamPositions[Field] += count;
            return result.ToString();
        }

        public int get_DataSize(int Field)
        {
            object value = GetField(Field);
            return value == null ? 0 : value is byte[] ? ((byte[])value).Length : value is int ? sizeof(int) : ((string)value).Length;
        }

        public int FieldCount
        {
            get { return Fields.Length - 1; }
        }
    }
}
