using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.SetupGen.Helpers;
using torneTec.SetupGen.Helpers.Arp;
using torneTec.SetupGen.Helpers.SessionManagerConnector;
using torneTec.SetupGen.InstallationInformationAdapter;
using Xunit;

namespace HostStandIns.Tests
{
    public class SessionManagerTests
    {
        /// <summary>
        /// Setup GUID without its last hex digit: appending 0, 1 or 2 gives the main code and the
        /// two instance GUIDs, unbraced in set files and braced in ARP keys.
        /// </summary>
        private const string Setup = "AAAAAAAA-1111-2222-3333-44444444444";

        static SessionManagerTests()
        {
            Host.Init();
            File.WriteAllText(Path.Combine(Host.MsiStore, "{D71E17C0-D641-4A0F-9AA3-2DFD600CB15D}.product"), "VersionString=3.3.1.0\n");
            // Instance 1 of the setup holds Core with extension 3.3.1.5; its sibling instance 2 holds 3.3.1.9.
            WriteSet("one", Setup + "1", "3.3.1.5");
            WriteSet("two", Setup + "2", "3.3.1.9");
        }

        /// <summary>
        /// Splits extension into the four attributes Major, Minor, Maintenance and Build; fewer
        /// than four dot-separated parts throw IndexOutOfRangeException.
        /// </summary>
        private static void WriteSet(string folder, string guid, string extension)
        {
            Directory.CreateDirectory(Path.Combine(Host.SetsFolder, folder));
            var v = extension.Split('.');
            File.WriteAllText(Path.Combine(Host.SetsFolder, folder, "InstallationSetInfo.xml"), string.Format(
                "<InstallationSet GUID=\"{0}\" DisplayName=\"Suite\" Version=\"3.3\"><Product UniqueName=\"Core\" Version=\"3.3.1\">" +
                "<Extension Kind=\"Patch\" Version=\"{1}\" MajorVersion=\"{2}\" MinorVersion=\"{3}\" MaintenanceVersion=\"{4}\" BuildVersion=\"{5}\" HotfixLevel=\"0\" Date=\"2024-01-02\"/>" +
                "</Product></InstallationSet>", guid, extension, v[0], v[1], v[2], v[3]));
        }

        [Fact]
        public void InstallationInformationListsTheSets()
        {
            var sets = new InstallationInformation().InstallationSetsList;
            // Sets come back in order: instance 1, then 2.
            Assert.Equal(new[] { Setup + "1", Setup + "2" }, sets.Select(s => s.Guid));
            var ext = sets[0].Products.Single().Extensions.Single();
            Assert.Equal("Patch", ext.Kind);
            Assert.Equal("3.3.1.5", ext.Version);
        }

        [Theory]
        [InlineData("Setup", "Installed", "", "3.0", true)]
        [InlineData("Setup", "NotInstalled", "", "3.0", false)]
        [InlineData("Setup", "ExactVersion", "", "3.0", false)]
        [InlineData("Product", "Installed", "Core", "3.0", true)]
        [InlineData("Product", "Installed", "Other", "3.0", false)]
        [InlineData("Product", "NotInstalled", "Core", "3.0", false)]
        [InlineData("Product", "NotInstalled", "Other", "3.0", true)]
        [InlineData("Product", "ExactVersion", "Core", "3.3.1.5", true)]
        [InlineData("Product", "ExactVersion", "Core", "3.3.1.9", false)]
        [InlineData("Product", "LSVersion", "Core", "3.3.1.5", true)]
        [InlineData("Product", "LSVersion", "Core", "3.3.1.6", false)]
        [InlineData("Product", "MSVersion", "Core", "3.3.1.5", true)]
        [InlineData("Product", "MSVersion", "Core", "3.3.1.4", false)]
        [InlineData("Patch", "Installed", "", "3.3.1.5", true)]
        [InlineData("Patch", "Installed", "", "3.3.1.9", false)]
        [InlineData("Patch", "NotInstalled", "", "3.3.1.5", false)]
        [InlineData("Patch", "NotInstalled", "", "3.3.1.6", true)]
        [InlineData("Patch", "NotExactVersion", "", "3.3.1.5", false)]
        [InlineData("Patch", "NotExactVersion", "", "3.3.1.6", true)]
        [InlineData("Patch", "MSVersion", "", "3.3.1.5", true)]
        [InlineData("Patch", "MSVersion", "", "3.3.1.4", false)]
        [InlineData("Patch", "LSVersion", "", "3.3.1.5", true)]
        [InlineData("Patch", "LSVersion", "", "3.3.1.6", false)]
        public void CheckLockConditionsForTheFirstInstance(string level, string action, string uniqueName, string version, bool expected)
        {
            // The entry's key is instance 1, and its MainProductCode is the setup GUID ending in
            // 0, which is also passed unbraced to CheckLockConditions.
            var entry = new ArpMainEntry("{" + Setup + "1}",
                new Dictionary<string, string> { { "DisplayName", "Suite" }, { "MainProductCode", "{" + Setup + "0}" } }, new string[0]);
            Assert.Equal(expected, SessionManagerInformation.CheckLockConditions(entry, action, level, uniqueName, Setup + "0", version));
        }

        [Fact]
        public void SessionManagerMustHaveTheMinimumVersion()
        {
            Assert.True(SessionManagerVersionInformation.CheckValidSessionManagerVersion(""));
            Assert.False(SessionManagerVersionInformation.CheckValidSessionManagerVersion("3.4.0.0"));
        }
    }
}
