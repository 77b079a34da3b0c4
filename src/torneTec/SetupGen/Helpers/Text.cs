using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers
{
    /// <summary>
    /// Helper class to handle texts.
    /// </summary>
        public static class Text 
        {
        /// <summary>
        /// Replaces character to save string to file.
        /// </summary>
        /// <param name="str">String to escape.</param>
        /// <returns>Returns the converted string.</returns>
        public static string EscapeSaveString(string str)
        {
            StringBuilder resultStr = new StringBuilder(str);

            if (!string.IsNullOrEmpty(str))
            {
                resultStr = resultStr.Replace("&", "&amp;");
                resultStr = resultStr.Replace("<", "&lt;");
                resultStr = resultStr.Replace(">", "&gt;");
                resultStr = resultStr.Replace(",", "&#45;");
                resultStr = resultStr.Replace("\r", "&#0d;");
                resultStr = resultStr.Replace("\n", "&#0a;");
            }

            return resultStr.ToString();
        }

        /// <summary>
        /// Unescapes SaveStrings which contain XML-code escaped characters
        /// </summary>
        /// <param name="str">String to unescape.</param>
        /// <returns>Returns the unescaped string.</returns>
        public static string UnescapeSaveString(string str)
        {
            StringBuilder resultStr = new StringBuilder(str);

            if (!string.IsNullOrEmpty(str))
            {
                resultStr = resultStr.Replace("&#0a;", "\n");
                resultStr = resultStr.Replace("&#0d;", "\r");
                resultStr = resultStr.Replace("&#45;", ",");
                resultStr = resultStr.Replace("&gt;", ">");
                resultStr = resultStr.Replace("&lt;", "<");
                resultStr = resultStr.Replace("&amp;", "&");
            }

            return resultStr.ToString();
        }

        /// <summary>
        /// Appends a string to the stringbuilder. It is converted, so it can be safely stored to disk.
        /// </summary>
        /// <param name="save">StringBuilder to append the string to.</param>
        /// <param name="str">String to append.</param>
        public static void AppendSaveString(ref StringBuilder save, string str)
        {
            if (save == null)
                throw new ArgumentNullException("save", "save must not be null.");

            if (str == null)
                str = string.Empty;

            save.Append("<");
            save.Append(EscapeSaveString(str));
            save.Append(">");
        }

        /// <summary>
        /// Appends two strings separated by a newline.
        /// </summary>
        /// <param name="message">String, to which the new message should be appended with a newline.</param>
        /// <param name="newMessage">String to concatenate to message.</param>
        public static void AppendWithNewline(ref string message, string newMessage)
        {
            if (message.Length == 0)
            {
                message = newMessage;
                return;
            }

            if (newMessage.Length != 0)
            {
                message = message.Insert(message.Length, Environment.NewLine);
                message = message.Insert(message.Length, newMessage);
            }
        }

        /// <summary>
        /// Converts the given string to a Unicode (UTF-16 little endian) byte array.
        /// </summary>
        /// <param name="characters">String to convert.</param>
        /// <returns>Converted byte array.</returns>
        public static byte[] ToUnicodeByteArray(string characters)
        {
            UnicodeEncoding encoding = new UnicodeEncoding(false, true, true);
            int byteCount = encoding.GetByteCount(characters);
            var toreturn = new byte[byteCount];

            toreturn = encoding.GetBytes(characters);

            return toreturn;
        }

        /// <summary>
        /// Converts the given byte array into a string.
        /// </summary>
        /// <param name="bytes">Byte array of Unicode (UTF-16 little endian) characters.</param>
        /// <param name="length">Number of bytes of the array to convert.</param>
        /// <returns>Converted string.</returns>
        public static string FromUnicodeByteArray(byte[] bytes, int length)
        {
            UnicodeEncoding encoding = new UnicodeEncoding(false, true, true);
            string resultString = encoding.GetString(bytes, 0, length);

            return resultString;
        }

        /// <summary>
        /// Compacts a string using GZip compression with base64 encoding.
        /// </summary>
        /// <param name="source">String to compact.</param>
        /// <returns>Compacted string.</returns>
        /// <exception cref="Exception">Exceptions can occur.</exception>
        public static string Compact(string source)
        {
            try
            {
                byte[] compressedBytes;

                using (MemoryStream msCompactedData = new MemoryStream())
                {
                    // leaveOpen is true, so the inner using block flushes the gzip footer without
                    // closing the memory stream; ToArray has to come after that block to get the
                    // complete data.
                    using (GZipStream gzsZIP = new GZipStream(msCompactedData, CompressionMode.Compress, true))
                    {
                        // Text is compressed as UTF-16 little endian with no byte order mark,
                        // which is what Expand decodes.
                        byte[] bytesUncompressedData = ToUnicodeByteArray(source.ToString());
                        gzsZIP.Write(bytesUncompressedData, 0, bytesUncompressedData.Length);
                    }

                    compressedBytes = msCompactedData.ToArray();
                }

                // InsertLineBreaks breaks the output into lines of 76 characters; FromBase64String
                // skips these line breaks when the text is read back.
                return Convert.ToBase64String(compressedBytes, Base64FormattingOptions.InsertLineBreaks);
            }
            catch (Exception e)
            {
                Log.Logger.Fatal("Can't compress the string. Exception: {0}.", e.Message);
                Log.Logger.Fatal("Stack trace: {0}", Log.FullStackTrace(e));
                throw;
            }
        }

        /// <summary>
        /// Expands a string using decompression and string conversion.
        /// </summary>
        /// <param name="source">String to decompact.</param>
        /// <returns>Decompacted string.</returns>
        /// <exception cref="Exception">Exceptions can occur.</exception>
        public static string Expand(string source)
        {
            try
            {
                // This starts at 30 KB and grows one 4 KB block at a time whenever the next block
                // would not fit.
                byte[] decompressedData = new byte[30720];
                int length = 0;

                byte[] rgbDecompressedMemoryStreamData = Convert.FromBase64String(source);

                using (MemoryStream msCompactedData = new MemoryStream(rgbDecompressedMemoryStreamData, false))
                {
                    using (GZipStream gzsZIP = new GZipStream(msCompactedData, CompressionMode.Decompress))
                    {
                        bool eof = false;

                        do
                        {
                            byte[] rgbReadblock = new byte[4096];
                            int cbRead;

                            cbRead = gzsZIP.Read(rgbReadblock, 0, rgbReadblock.Length);

                            if (cbRead == 0)
                            {
                                eof = true;
                            }
                            else
                            {
                                // A whole 4 KB block is reserved even when fewer bytes were read,
                                // so the buffer always fits the full CopyTo below.
                                if (length + rgbReadblock.Length > decompressedData.Length)
                                {
                                    byte[] tempBytes = new byte[decompressedData.Length + rgbReadblock.Length];
                                    decompressedData.CopyTo(tempBytes, 0);
                                    decompressedData = tempBytes;
                                }

                                // The whole block is copied, but length only advances by cbRead,
                                // so the stale tail bytes are overwritten by the next block or
                                // ignored by the final length.
                                rgbReadblock.CopyTo(decompressedData, length);
                                length = length + cbRead;
                            }
                        } while (!eof);
                    }

                    // An odd byte count, such as from damaged input, makes the decoder throw,
                    // since it was created to throw on invalid data.
                    return FromUnicodeByteArray(decompressedData, length);
                }
            }
            catch (Exception e)
            {
                Log.Logger.Fatal("Can't expand the string. Exception: {0}.", e.Message);
                Log.Logger.Fatal("Stack trace: {0}", Log.FullStackTrace(e));
                throw;
            }
        }

        
        
        
        /// <summary>
        /// Format a version number to get in the format <00000>.<00000>.<00000>.<00000>
        /// </summary>
        /// <param name="shortVersion">Main version number, normally in format n.n.n.n or n.n.n or n.n</param>
        /// <returns>Formatted version number.</returns>
        public static string ShortVersionStringToFullVersionString(string shortVersion)
        {
            if (string.IsNullOrEmpty(shortVersion))
            {
                return "0.0.0.0";
            }

            string returnString = shortVersion;

            while (returnString.Count(f => f == '.') < 3)
            {
                returnString += ".0";
            }
            return returnString;
        }

        // Converting feature names from MSI table Feature to a more well known
        // GUID format without dashes. See feature ID:
        // http://msdn.microsoft.com/en-us/library/windows/desktop/aa372841%28v=vs.85%29.aspx


        /// <summary>
        /// Converts a GUID string without hypens to an ID of a feature in the MSI file.
        /// In other words: Converts a GUID string without hypens to something which looks like a torneTec feature.
        /// </summary>
        /// <param name="curGuid">GUID to convert.</param>
        /// <returns>Converted string.</returns>
        public static string ConvertGuidToFeatureId(string curGuid)
        {
            string newFeatureId = string.Empty;

            if (!string.IsNullOrEmpty(curGuid))
            {
                newFeatureId = curGuid.Replace("-", "");
                // "_" plus 32 hex digits plus "0000" matches FeatureIDToGuidRegex, but only when
                // the GUID has no braces.
                newFeatureId = "_" + newFeatureId + "0000";
            }
            return newFeatureId;
        }
    }
}
