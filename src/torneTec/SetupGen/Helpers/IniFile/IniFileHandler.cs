/*
 * Parses INI-style text into a Sections collection and turns that collection back into text or a
 * file. ReadFile loads a whole file and hands its content to FromString. FromString walks the
 * lines and adds each [header] and each name=value pair to the shared m_Sections. ToString walks
 * m_Sections in index order to rebuild the text, and WriteFile saves that text. FromString only
 * adds, so reading twice into one instance appends to what is already there, and settings parsed
 * before an error stay in place.
 */
using System;
using System.IO;
using System.Text;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers.IniFile
{
    /// <summary>
    /// Handles files. Methods to read from and write to ini file.
    /// </summary>
    public class IniFileHandler
    {
        #region Accessors

        /// <summary>
        /// Gets sections of ini file.
        /// </summary>
        public Sections Sections
        {
            get { return m_Sections; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Retrieves section by name (case sensitive).
        /// </summary>
        /// <param name="name">Name of section</param>
        /// <returns>Section</returns>
        public Section GetSection(string name)
        {
            Section section = null;
            // Delegates to the Sections collection; what comes back for an unknown name is decided
            // there.
            section = Sections.GetSection(name);
            return section;
        }

        /// <summary>
        /// Retrieves section by index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Section</returns>
        public Section GetSection(int index)
        {
            Section section = null;
            section = Sections.GetSection(index);
            return section;
        }

        /// <summary>
        /// Reads enitre ini file from file.
        /// </summary>
        /// <param name="strINIFile">Name of ini file</param>
        /// <returns>Success</returns>
        public bool ReadFile(string strINIFile)
        {
            Log.Logger.Trace("Read ini file: \"{0}\"", strINIFile);
            bool bRet;
            try
            {
                // File.OpenText reads as UTF-8. Any exception here, and any exception rethrown by
                // FromString below, lands in this method's catch, so callers of ReadFile get false
                // instead of an exception.
                StreamReader srReader = File.OpenText(strINIFile);
                string strContent = srReader.ReadToEnd();
                srReader.Close();
                srReader.Dispose();
                // bRet carries FromString's verdict, so a syntax error yields false even though
                // the file itself was read.
                bRet = FromString(strContent);
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error reading ini file: \"{0}\", exception: \"{1}\".", strINIFile, e.Message);
                bRet = false;
            }
            Log.Logger.Trace("Finished reading ini file.");
            return bRet;
        }

        /// <summary>
        /// Decode ini file data from string. 
        /// </summary>
        /// <param name="iniFileString">String with ini file data</param>
        /// <returns>Success</returns>
        public bool FromString(string iniFileString)
        {
            Log.Logger.Trace("Decode ini file from string");
            bool bRet = true;
            int lineCounter = 0;
            try
            {
                // The order of LineEndings matters. Split takes the first separator that fits at
                // each position, so "\r\n" counts as one break rather than "\r" plus "\n", and
                // lineCounter stays equal to the real line number. A null input throws here and is
                // logged and rethrown by the catch below.
                string[] strLines = iniFileString.Split(LineEndings, StringSplitOptions.None);
                // Stays empty until the first valid header. It only decides whether name=value
                // lines are allowed, since AddSetting is not given the section name.
                string strSection = string.Empty;
                foreach (string strLine in strLines)
                {
                    // Counted before filtering, so blank and comment lines still advance the
                    // 1-based number used in error messages.
                    lineCounter++;
                    string line = strLine.Trim();
                    // Blank lines and lines starting with ';' after trimming are skipped, so
                    // comments are not kept and never reappear in ToString.
                    if (line.Length > 0 && !line.StartsWith(";"))
                    {
                        if (line.StartsWith("["))
                        {
                            // Drops the first and last characters, whatever the last one is: "[
                            // Main ]" gives " Main ", then "Main" after Trim. A line of just "["
                            // gives a length of -1, so Substring throws and the catch rethrows.
                            strSection = line.Substring(1, line.Length - 2);
                            strSection = strSection.Trim();
                            if (0 < strSection.Length)
                            {
                                m_Sections.AddSection(strSection);
                            }
                            else
                            {
                                // empty section name
                                Log.Logger.Error("Error in line {0}: empty section name.", lineCounter);
                                // Every error stops parsing at that line; sections and settings
                                // added before it remain in m_Sections.
                                bRet = false;
                                break;
                            }
                        }
                        else
                        {
                            if (0 < strSection.Length)
                            {
                                string strName = string.Empty;
                                string strValue = string.Empty;
                                // Splits on the first '=' only, so "path=a=b" gives name "path"
                                // and value "a=b". "key=" gives an empty value, which is accepted.
                                int nPos = line.IndexOf("=");
                                if (-1 != nPos)
                                {
                                    strName = line.Substring(0, nPos).Trim();
                                    strValue = line.Substring(nPos + 1, line.Length - (nPos + 1)).Trim();

                                    if (0 < strName.Length)
                                    {
                                        m_Sections.AddSetting(strName, strValue);
                                    }
                                    else
                                    {
                                        // empty name in name = value pair
                                        Log.Logger.Error("Error in line {0}: empty name in name = value pair.", lineCounter);
                                        bRet = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    // no = found
                                    Log.Logger.Error("Error in line {0}: no '=' found.", lineCounter);
                                    bRet = false;
                                    break;
                                }
                            }
                            else
                            {
                                // name = value not allowed without preceding section header
                                Log.Logger.Error("Error in line {0}: name = value not allowed without preceding section header.", lineCounter);
                                // A name=value line before any header is rejected rather than
                                // placed in an unnamed section.
                                bRet = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and passed on; ReadFile catches it and returns false.
                Log.Logger.Error("Error decoding ini file string, exception: \"{0}\".", e.Message);
                bRet = false;
                throw e;
            }
            Log.Logger.Trace("Finished decoding ini file from string. {0} lines read", lineCounter);
            return bRet;
        }

        /// <summary>
        /// Writes ini file to file.
        /// </summary>
        /// <param name="fileName">Name of ini file</param>
        public void WriteFile(string fileName)
        {
            try
            {
                string data = ToString();
                // With no sections the text is empty and nothing is written, so an existing file
                // keeps its content. ToString also returns empty after an internal failure, which
                // lands in the same branch.
                if (null != data&& 0 < data.Length)
                {
                    // write data to file
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        // FileMode.Create replaces any existing content, and StreamWriter with
                        // Encoding.UTF8 writes a byte-order mark first.
                        using (StreamWriter write = new StreamWriter(fileStream, Encoding.UTF8))
                        {
                            write.Write(data);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Logger.Error("Can't write ini file \"{0}\": Exception: \"{1}\".", fileName, e.Message);
                Log.Logger.Error(Log.FullStackTrace(e));
                // Unlike ReadFile, write errors are logged with the full stack trace and then
                // rethrown to the caller.
                throw;
            }
        }

        /// <summary>
        /// Writes ini file to string.
        /// </summary>
        /// <returns>String with ini file data</returns>
        public override string ToString()
        {
            string iniData = string.Empty;
            try
            {
                StringBuilder sb = new StringBuilder();
                // Sections are written in index order. For example, a section "Main" holding a =
                // ["1","2"] becomes "[Main]\r\na=1\r\na=2\r\n\r\n".
                for (int sectionCounter = 0; sectionCounter < Sections.Count; ++sectionCounter)
                {
                    Section section = Sections.GetSection(sectionCounter);
                    sb.Append("[");
                    sb.Append(section.Name);
                    sb.Append("]");
                    sb.Append(LineEndings[0]);
                    // Each name maps to a list of values, and each value gets its own line. Spaces
                    // that FromString trimmed around '=' are not restored, so "a = 1" reads back
                    // and is written as "a=1".
                    foreach (string name in section.Settings.Keys)
                    {
                        System.Collections.Generic.IList<string> settings = section.Settings[name];
                        foreach (string valueString in settings)
                        {
                            sb.Append(name);
                            sb.Append("=");
                            sb.Append(valueString);
                            sb.Append(LineEndings[0]);
                        }
                    }
                    // Blank line after each section; FromString skips it on the next read.
                    sb.Append(LineEndings[0]);
                }
                iniData = sb.ToString();
            }
            catch (Exception)
            {
                // Any failure yields an empty string instead of an exception.
                iniData = string.Empty;
            }
            return iniData;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Created once per instance and never replaced; parsing only ever adds to it.
        /// </summary>
        private Sections m_Sections = new Sections();
        /// <summary>
        /// Index 0, "\r\n", is also the only line break ToString writes.
        /// </summary>
        readonly string[] LineEndings = new string[] { "\r\n", "\n", "\r" };
        #endregion
    }
}
