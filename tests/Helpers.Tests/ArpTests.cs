/*
 * Checks the ARP registry helpers against the Mono registry set up by TestEnv. A main entry and a
 * patch entry are written, read back and removed together. An uninstall key not written by these
 * helpers must be neither overwritten nor removed.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using torneTec.SetupGen.Helpers.Arp;
using torneTec.SetupGen.Helpers.Arp.Exceptions;
using Xunit;

namespace Helpers.Tests
{
    public class ArpTests : TestEnv
    {
        const string MainCode = "{D71E17C0-D641-4A0F-9AA3-2DFD600CB150}";
        const string Product = "{11111111-2222-3333-4444-555555555555}";

        [Fact]
        public void MainAndPatchEntriesAreWrittenReadBackAndRemoved()
        {
            string exe = WriteFile("setup.exe", "x");
            // The instance key differs from MainCode in its last digit, yet the lookup by MainCode
            // is expected to return it.
            string instance = MainCode.Replace("150}", "153}");
            new ArpMainEntry(instance, new Dictionary<string, string> { { "DisplayName", "Product" }, { "MainProductVersion", "3.2.1" }, { "NoModify", "yes" } }, new[] { Product })
                .WriteArpEntryToRegistry(exe);
            var pair = new MsiProductCodePatchGuidPair(Product, "{99999999-8888-7777-6666-555555555555}");
            new ArpPatchEntry(instance, "1.2", new Dictionary<string, string> { { "DisplayName", "Patch" } }, new[] { pair })
                .WriteArpEntryToRegistry(exe);

            var main = Assert.Single(ArpMainEntry.GetAllInstalledInstances(MainCode));
            Assert.Equal(new[] { Product }, main.InstalledMsiProductCodes);
            // A three-part version is read back padded to four parts, and "yes" for NoModify is
            // stored as the number 1.
            Assert.Equal("3.2.1.0", main.Version.ToString());
            Assert.Equal(1, main.Values["NoModify"].data);
            var patch = Assert.Single(ArpPatchEntry.GetAllPatches(main));
            Assert.Equal("1.2.0.0", patch.Version.ToString());
            Assert.Equal(pair.ToString(), Assert.Single(patch.PatchedMsiProductCodes).ToString());
            // Both uninstall strings start with the quoted setup path followed by --uninstall.
            Assert.StartsWith("\"" + exe + "\" --uninstall", main.UninstallString);
            Assert.StartsWith("\"" + exe + "\" --uninstall", patch.UninstallString);

            main.RemoveArpEntryFromRegistry();
            Assert.Empty(ArpMainEntry.GetAllInstalledInstances(MainCode));
            // Removing the main entry also removes its patches, and GetAllPatches then returns
            // null rather than an empty list.
            Assert.Null(ArpPatchEntry.GetAllPatches(main));
        }

        [Fact]
        public void ForeignEntryIsNeitherOverwrittenNorRemoved()
        {
            // Created directly through the registry, so the helpers treat it as foreign: both
            // write and remove throw ArpAccessException, and DisplayName stays "Other".
            using (var key = Registry.LocalMachine.CreateSubKey(Uninstall + @"\FOREIGN"))
                key.SetValue("DisplayName", "Other");

            var entry = new ArpEntry("FOREIGN", new Dictionary<string, string> { { "DisplayName", "Mine" } });
            Assert.Throws<ArpAccessException>(() => entry.WriteArpEntryToRegistry());
            Assert.Throws<ArpAccessException>(() => new ArpEntry("FOREIGN").RemoveArpEntryFromRegistry());
            Assert.Equal("Other", new ArpEntry("FOREIGN").Values["DisplayName"].data);
        }
    }
}
