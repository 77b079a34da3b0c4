/*
 * Checks the setup helpers against real files: reading and writing INI files, appending to the
 * machine-wide installation history CSV, where the NLog log file goes and how it is redirected,
 * and filling in the product version in InstallationSetInfo XML. Dir and WriteFile come from the
 * TestEnv base class.
 */
using System;
using System.IO;
using System.Xml;
using NLog;
using torneTec.SetupGen.Helpers.GlobalLogging;
using torneTec.SetupGen.Helpers.IniFile;
using torneTec.SetupGen.Helpers.InstallationSetInstanceHelpers;
using torneTec.SetupGen.Helpers.Logging;
using Xunit;

namespace Helpers.Tests
{
    public class FileTests : TestEnv
    {
        [Fact]
        public void IniFileRoundTrip()
        {
            var ini = new IniFileHandler();
            // The ; line is skipped. Repeated keys keep all their values in order, and only the
            // first = splits a line, giving "2=x". The second [Main] header adds to the first
            // section, so c is found there.
            Assert.True(ini.ReadFile(WriteFile("in.ini", "; comment\n[Main]\na = 1\na=2=x\n\n[Other]\nb=3\n[Main]\nc=4\n")));
            Assert.Equal(new[] { "1", "2=x" }, ini.GetSection("Main").AllSettings("a"));
            Assert.Equal("4", ini.GetSection("Main").Setting("c"));
            // Sections are indexed in the order they first appear, so index 1 is Other.
            Assert.Equal("3", ini.GetSection(1).Setting("b"));

            string copy = Path.Combine(Dir, "out.ini");
            ini.WriteFile(copy);
            var reread = new IniFileHandler();
            Assert.True(reread.ReadFile(copy));
            Assert.Equal(ini.ToString(), reread.ToString());
            // A setting before any section header makes FromString return false.
            Assert.False(new IniFileHandler().FromString("b=3\n[Main]"));
        }

        [Fact]
        public void HistoryCsvEntryIsAppended()
        {
            string product = Guid.NewGuid().ToString();
            // The random product name picks out this run's line in the shared CSV.
            new GlobalLog().CreateGlobalLogEntry(product, "Patch", "Installed", "/tmp/setup.log");
            string csv = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec", "torneTec_InstallationHistoryLog.csv");
            string[] lines = File.ReadAllLines(csv);
            Assert.Equal("DATE TIME;CATEGORY;SETUP VERSION;CHANGE EVENT;USERNAME;DETAIL LOGGING;", lines[0]);
            // The line ends with category, product, event, the current Windows user and the log
            // path prefixed with file:\\.
            Assert.Contains(lines, l => l.EndsWith(";Patch;" + product + ";Installed;" + System.Security.Principal.WindowsIdentity.GetCurrent().Name + @";file:\\/tmp/setup.log;"));
        }

        [Fact]
        public void LogFileIsWrittenWhereLogSays()
        {
            string marker = Guid.NewGuid().ToString();
            Log.Logger.Info(marker);
            // Flush makes sure the marker is in the file before it is read.
            LogManager.Flush();
            Assert.Contains(marker, File.ReadAllText(Log.LogFileName));

            string redirected = Path.Combine(Dir, "redirected.log");
            Log.SetNewLoggingFile(redirected);
            Log.Logger.Info(marker);
            LogManager.Flush();
            Assert.Equal(redirected, Log.LogFileName);
            Assert.Contains(marker, File.ReadAllText(redirected));
        }

        [Fact]
        public void InstallationSetInfoProductVersionIsFixed()
        {
            // The first product has an empty Version. It should become major.minor.maintenance
            // followed by the Version of the feature with the later Date, which is 200. The second
            // product's Version is already set and must stay as it is.
            string xml = WriteFile("InstallationSetInfo.xml",
                "<Set><Product Version='' MajorVersion='3' MinorVersion='2' MaintenanceVersion='1' BuildVersion='9'>" +
                "<Feature Date='2019-05-01 10:00:00' Version='100'/><Feature Date='2020-05-01 10:00:00' Version='200'/></Product>" +
                "<Product Version='7.0' MajorVersion='7' MinorVersion='0' MaintenanceVersion='0' BuildVersion='0'/></Set>");
            Assert.True(new InstallationSetInstanceHelper().WriteVersionStringForISIxml(xml));
            var doc = new XmlDocument();
            doc.Load(xml);
            var products = doc.GetElementsByTagName("Product");
            Assert.Equal("3.2.1.200", products[0].Attributes["Version"].Value);
            Assert.Equal("7.0", products[1].Attributes["Version"].Value);
        }
    }
}
