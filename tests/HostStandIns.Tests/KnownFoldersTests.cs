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
            foreach (var csidl in new[] { CSIDL.CSIDL_PERSONAL, CSIDL.CSIDL_DESKTOPDIRECTORY, CSIDL.CSIDL_APPDATA,
                CSIDL.CSIDL_LOCAL_APPDATA, CSIDL.CSIDL_COMMON_APPDATA, CSIDL.CSIDL_MYPICTURES, CSIDL.CSIDL_PROFILE })
                Assert.Equal(Environment.GetFolderPath((Environment.SpecialFolder)csidl), KnownFolders.DsHGetKnownFolderPath(csidl));
            Assert.Equal(string.Empty, KnownFolders.DsHGetKnownFolderPath(CSIDL.CSIDL_PROGRAM_FILES));
        }
    }
}
