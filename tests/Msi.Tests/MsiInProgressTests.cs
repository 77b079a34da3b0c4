/*
 * Points Mono's registry at a new temporary folder and checks what PollIsNoMsiInProgress returns
 * with and without the Installer\InProgress key.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace torneTec.SetupGen.Helpers.Tests
{
    /// <summary>
    /// MSI-busy polling on Mono's registry store, pointed at a temporary folder.
    /// </summary>
    public class MsiInProgressTests
    {
        static MsiInProgressTests()
        {
            // Set in the static constructor so it is in place before any test of this class
            // touches the registry.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName);
        }

        [Fact]
        public void PollSeesTheInProgressKey()
        {
            const string installer = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer";
            Registry.LocalMachine.CreateSubKey(installer + @"\InProgress1").SetValue("Name", "numbered keys do not count");
            // With only InProgress1 present the call returns false; once InProgress exists it
            // returns true.
            Assert.False(MsiInProgress.PollIsNoMsiInProgress(1, 2));
            Registry.LocalMachine.CreateSubKey(installer + @"\InProgress").SetValue("ProductCode", "{D71E17C0-D641-4A0F-9AA3-2DFD600CB15D}");
            try
            {
                Assert.True(MsiInProgress.PollIsNoMsiInProgress(1, 1));
            }
            finally
            {
                // Removing the whole Installer key keeps the InProgress key from reaching later
                // runs.
                Registry.LocalMachine.DeleteSubKeyTree(installer);
            }
        }
    }
}
