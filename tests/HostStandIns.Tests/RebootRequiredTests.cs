/*
 * Checks the reboot-required helpers against the Mono registry from Host. It covers setting the
 * pending-reboot mark and comparing the Session Manager's PendingFileRenameOperations list with a
 * backup copy under the tools key.
 */
using Microsoft.Win32;
using torneTec.SetupGen.Helpers;
using Xunit;

namespace HostStandIns.Tests
{
    public class RebootRequiredTests
    {
        private const string SessionManagerKey = @"System\CurrentControlSet\Control\Session Manager";
        private const string BackupKey = @"SOFTWARE\torneTec\Tools\Install";

        public RebootRequiredTests() { Host.Init(); }

        [Fact]
        public void SetMarksAPendingRebootThatTheCheckSees()
        {
            // Host gives each run a fresh registry, so nothing is pending at first;
            // SetIsPrevRebootRequired is expected to return 0.
            Assert.False(RebootRequired.CheckIsPreviousRebootRequired());
            Assert.Equal(0, RebootRequired.SetIsPrevRebootRequired());
            Assert.True(RebootRequired.CheckIsPreviousRebootRequired());
        }

        /// <summary>
        /// Writes the list as a multi-string value, or deletes it when value is null; passing false
        /// makes a missing value no error.
        /// </summary>
        private static void SetRenames(string key, string name, string[] value)
        {
            using (var k = Registry.LocalMachine.CreateSubKey(key))
            {
                if (value == null) k.DeleteValue(name, false);
                else k.SetValue(name, value, RegistryValueKind.MultiString);
            }
        }

        [Fact]
        public void PendingFileRenameOperationsAreFoundAndComparedWithTheBackup()
        {
            SetRenames(SessionManagerKey, "PendingFileRenameOperations", null);
            SetRenames(BackupKey, "PendingFileRenameOperationsBackup", null);
            Assert.False(RebootRequired.FindPendingFileRenameOperationsKeyValue());
            Assert.True(RebootRequired.CanIgnorePendingFileRenameOperationsKeyValue());

            // A live list with no backup cannot be ignored.
            SetRenames(SessionManagerKey, "PendingFileRenameOperations", new[] { @"\??\C:\a.tmp", "" });
            Assert.True(RebootRequired.FindPendingFileRenameOperationsKeyValue());
            Assert.False(RebootRequired.CanIgnorePendingFileRenameOperationsKeyValue());

            // The comparison ignores case: C:\a.tmp matches c:\A.TMP.
            SetRenames(BackupKey, "PendingFileRenameOperationsBackup", new[] { @"\??\c:\A.TMP", "" });
            Assert.True(RebootRequired.CanIgnorePendingFileRenameOperationsKeyValue());

            // A backup naming a different file no longer matches the live list.
            SetRenames(BackupKey, "PendingFileRenameOperationsBackup", new[] { @"\??\C:\b.tmp", "" });
            Assert.False(RebootRequired.CanIgnorePendingFileRenameOperationsKeyValue());

            // Without a live list the stale backup is dropped.
            SetRenames(SessionManagerKey, "PendingFileRenameOperations", null);
            Assert.True(RebootRequired.CanIgnorePendingFileRenameOperationsKeyValue());
            using (var k = Registry.LocalMachine.OpenSubKey(BackupKey))
                Assert.Null(k.GetValue("PendingFileRenameOperationsBackup"));
        }
    }
}
