/*
 * Checks that the known-folder lookup for common application data agrees with
 * Environment.GetFolderPath on this machine.
 */
using System;
using torneTec.SetupGen.Helpers;
using Xunit;
using CSIDL = torneTec.SetupGen.Helpers.KnownFolder.SpecialFolderCSIDL;

namespace HostStandIns.Tests
{
    public class KnownFoldersTests
    {
        [Fact]
        public void AnswersThisMachinesFolders()
        {
            // CSIDL numbers equal Environment.SpecialFolder numbers.
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), KnownFolders.DsHGetKnownFolderPath(CSIDL.CSIDL_COMMON_APPDATA));
        }
    }
}
