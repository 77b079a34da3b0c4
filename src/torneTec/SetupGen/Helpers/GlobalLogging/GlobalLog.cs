/*
 * Appends one semicolon-separated row per call to a shared installation-history CSV under the
 * common application data folder, in a torneTec subfolder. The folder and a header row are created
 * on first use, and each later call only appends. The row's fields follow the header's column
 * order: time stamp, change category, product name, change event, Windows user and a link to the
 * detailed log.
 */
namespace torneTec.SetupGen.Helpers.GlobalLogging
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Text;

    public class GlobalLog
    {
        public void CreateGlobalLogEntry(string productName, string changeCategory, string changeEvent, string fullLogFile)
        {
            // Filesystem.EndWithPathSeperator is applied to the common application data path
            // before the subfolder name is concatenated.
            string globalLogDirectory = Filesystem.EndWithPathSeperator(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)) + "torneTec" + Path.DirectorySeparatorChar;

            FileInfo globalLogFI = new FileInfo(globalLogDirectory + @"torneTec_InstallationHistoryLog.csv");
            DirectoryInfo globalLogDI = globalLogFI.Directory;
            if (!globalLogDI.Exists)
            {
                globalLogDI.Create();
            }

            // The header is written only when the file does not exist yet, so existing history
            // rows are never rewritten; both writers open the file in append mode.
            if (!File.Exists(globalLogFI.FullName))
            {
                string strHeaderLine = "DATE TIME;CATEGORY;SETUP VERSION;CHANGE EVENT;USERNAME;DETAIL LOGGING;";
                StreamWriter header = new StreamWriter(globalLogFI.FullName, true);
                header.WriteLine(strHeaderLine);
                header.Close();
                header.Dispose();
            }

            StringBuilder strLogLine = new StringBuilder();
            // The time stamp uses local time and ends in hundredths of a second after a dash.
            string logTime = string.Format("{0:yyyy.MM.dd HH:mm:ss-ff}", DateTime.Now);
            strLogLine.Append(logTime);
            strLogLine.Append(";");
            strLogLine.Append(changeCategory);
            strLogLine.Append(";");
            strLogLine.Append(productName);
            strLogLine.Append(";");
            strLogLine.Append(changeEvent);
            strLogLine.Append(";");
            string uname = WindowsIdentity.GetCurrent().Name;
            strLogLine.Append(uname);
            strLogLine.Append(";");
            // The detailed log path is appended as given, after a literal file:\\ prefix.
            strLogLine.Append(@"file:\\" + fullLogFile);
            strLogLine.Append(";");

            // create entry in csv file
            StreamWriter sw = new StreamWriter(globalLogFI.FullName, true);
            sw.WriteLine(strLogLine.ToString());
            sw.Close();
            sw.Dispose();
        }
    }

}
