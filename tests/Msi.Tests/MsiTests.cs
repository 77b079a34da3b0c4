/*
 * Runs patch install, rollback, commit and uninstall through Msi against product files in a
 * per-test temporary folder, and checks versions and the patch log. Each product is a GUID.product
 * file of key=value lines, and an installed patch shows up as a Patch= line in it, so Installed
 * reads the file again on every access.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace torneTec.SetupGen.Helpers.Tests
{
    /// <summary>
    /// Patch transaction, apply/remove, MSI log mode, MSI version and installed product version, against
    /// the msi.dll stand-in with a product store in a temporary folder.
    /// </summary>
    public class MsiTests
    {
        private const string Product = "{D71E17C0-D641-4A0F-9AA3-2DFD600CB15D}";
        private const string Unknown = "{00000000-0000-0000-0000-000000000000}";
        private const string Patch = "{6C1D7E42-52B3-4C1A-9F0B-2F36E8A4C0D1}";
        private readonly string m_Store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly FileInfo m_Msp;

        public MsiTests()
        {
            Directory.CreateDirectory(m_Store);
            // Msi calls keep product state in the folder this process-wide variable names, as the
            // version test shows.
            Environment.SetEnvironmentVariable("MSI_STANDIN_STORE", m_Store);
            File.WriteAllText(Path.Combine(m_Store, Product + ".product"), "VersionString=3.3.1.0\n");
            m_Msp = new FileInfo(Path.Combine(m_Store, "fix.msp"));
            // The patch lists an unknown product first and the installed one second, separated by
            // a semicolon.
            File.WriteAllText(m_Msp.FullName, "PatchCode=" + Patch + "\nTargetProductCodes=" + Unknown + ";" + Product + "\n");
        }

        private string Installed
        {
            get { return File.ReadAllText(Path.Combine(m_Store, Product + ".product")); }
        }

        [Fact]
        public void PatchTransactionCommitsRollsBackAndUninstalls()
        {
            uint transaction;
            bool reboot;
            Assert.Equal(0u, Msi.BeginTransaction("Patch", out transaction));
            Assert.Equal(0u, Msi.InstallPatch(m_Msp, Product, "FOO=1", out reboot));
            Assert.Contains("Patch=" + Patch, Installed);
            // Ending with false rolls the transaction back and removes the Patch line; ending with
            // true keeps it.
            Assert.Equal(0u, Msi.EndTransaction(false, out reboot));
            Assert.DoesNotContain(Patch, Installed);

            Msi.BeginTransaction("Patch", out transaction);
            Msi.InstallPatch(m_Msp, Product, "FOO=1", out reboot);
            Assert.Equal(0u, Msi.EndTransaction(true, out reboot));
            Assert.Contains("Patch=" + Patch, Installed);
            Assert.Equal(0u, Msi.UninstallPatch(Patch, Product, "", out reboot));
            Assert.DoesNotContain(Patch, Installed);
            Assert.False(reboot);
        }

        [Fact]
        public void RebootRequiredOfAPatchIsReported()
        {
            bool reboot;
            // A RebootRequired=1 line in the patch file makes InstallPatch set reboot.
            File.AppendAllText(m_Msp.FullName, "RebootRequired=1\n");
            Assert.Equal(0u, Msi.InstallPatch(m_Msp, Product, "", out reboot));
            Assert.True(reboot);
        }

        [Fact]
        public void VersionsAndPatchLog()
        {
            Assert.Equal("3.3.1.0", Msi.GetInstalledProductVersion(Product));
            Assert.Null(Msi.GetInstalledProductVersion(Unknown));
            Assert.Equal(5, Msi.GetMsiVersion().Major);

            string logFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "torneTecInstallerUpdate")).FullName;
            // Logs written from one second before the call onward count, and the newest of them is
            // taken.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Msi.SetLogModePatch(true);
            bool reboot;
            Msi.InstallPatch(m_Msp, Product, "FOO=1", out reboot);
            string log = new DirectoryInfo(logFolder).GetFiles("MSI_*.log").Where(f => f.LastWriteTime >= before).OrderBy(f => f.LastWriteTime).Last().FullName;
            // With log mode on, the log lands under torneTecInstallerUpdate in the temp folder,
            // and REINSTALL=ALL DSBOOTSTRAP=1 come before the caller's FOO=1.
            Assert.Contains("Command line: REINSTALL=ALL DSBOOTSTRAP=1 FOO=1", File.ReadAllText(log));
        }
    }
}
