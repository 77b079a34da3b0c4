using System;
using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.Helpers.MsInstallerInterface;

namespace torneTec.SetupGen.Helpers.MsiFileAccess
{
    /// <summary>
    /// Provides read access to the binaries custom table of an MSI file.
    /// </summary>
    public static class BinariesTableAccess
    {
        /// <summary>
        /// Name of the binaries custom table in the MSI file.
        /// </summary>
        private const string BinariesTableName = "CT_BS_Binaries";

        /// <summary>
        /// Number of columns in the binaries custom table.
        /// </summary>
        private const int BinariesTableNumColumns = 3;

        /// <summary>
        /// Format of the binaries custom table.
        /// </summary>
        private static MsInstallerDbTableDefinition BinariesTableFormat = MsiContainerConstants.BSBinariesTableFormat;

        /// <summary>
        /// Reads the binary data of the entry with the given name from the binaries custom table.
        /// </summary>
        /// <param name="cnMsiDB">Connection to the MSI file.</param>
        /// <param name="name">Name of the entry to read.</param>
        /// <returns>Returns the binary data of the entry or null if the entry was not found.</returns>
        public static byte[] GetBinaryData(MsInstallerConnector cnMsiDB, string name)
        {
            if (cnMsiDB == null)
            {
                throw new ArgumentNullException("cnMsiDB", "cnMsiDB must not be null.");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", "name must not be null.");
            }

            // The name is inserted into the SQL text as is, so quotes and backticks are rejected
            // before the query is built.
            if (name.IndexOf('\'') >= 0 || name.IndexOf('`') >= 0)
            {
                throw new ArgumentException("name must not contain quote characters.", "name");
            }

            string sqlQuery = string.Format(MsiContainerConstants.BSBinariesTableSqlSelectRow, BinariesTableName, name);
            byte[] msiData = null;

            try
            {
                cnMsiDB.ReadTable(BinariesTableFormat, sqlQuery, null, new MsInstallerConnector.ReadRow(binariesRecord =>
                {
                    // Record fields start at 1, so field 1 is Name, 2 is Value and 3 is Length in
                    // BSBinariesTableFormat.
                    string msiName = binariesRecord[1];
                    if (msiName != name)
                    {
                        throw new MsiAccessException(string.Format("Binaries table \"{0}\" in MSI file \"{1}\": error reading entry \"{2}\".", BinariesTableName, cnMsiDB.MsiFile.FullName, name));
                    }

                    // The stored Length column has to match the real stream size, which catches a
                    // stream that was written without updating its length.
                    int msiLength = binariesRecord.get_IntegerData(3);
                    int dataLength = binariesRecord.get_DataSize(2);
                    if (msiLength != dataLength)
                    {
                        throw new MsiAccessException(string.Format("Binaries table \"{0}\" in MSI file \"{1}\": length of entry \"{2}\" not in sync with actual length of data.", BinariesTableName, cnMsiDB.MsiFile.FullName, name));
                    }

                    // Each character of the returned string holds one byte of the stream, so it is
                    // converted back one byte per character.
                    string streamData = binariesRecord.ReadStream(2, msiLength, WindowsInstaller.MsiReadStream.msiReadStreamBytes);
                    if (streamData.Length != msiLength)
                    {
                        throw new MsiAccessException(string.Format("Binaries table \"{0}\" in MSI file \"{1}\": not all data of entry \"{2}\" could be read.", BinariesTableName, cnMsiDB.MsiFile.FullName, name));
                    }

                    msiData = new byte[msiLength];
                    for (int index = 0; index < msiLength; index++)
                    {
                        msiData[index] = Convert.ToByte(streamData[index]);
                    }

                    // Returning false stops reading after the first matching row.
                    return false;
                }));
            }
            catch (Exception ex)
            {
                Log.Logger.Error("Could not get binary data \"{0}\" from MSI file \"{1}\", exception: \"{2}\".", name, cnMsiDB.MsiFile.FullName, ex.Message);
                // Every failure, including the checks above, reaches callers wrapped in an
                // MsiAccessException that keeps the original as the inner exception.
                throw new MsiAccessException(string.Format("Could not get binary data \"{0}\" from MSI file \"{1}\".", name, cnMsiDB.MsiFile.FullName), ex);
            }

            // Null means no row matched the name; an entry that exists but is empty gives an empty
            // array.
            return msiData;
        }
    }
}
