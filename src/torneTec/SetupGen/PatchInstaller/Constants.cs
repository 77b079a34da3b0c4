/*
 * Holds the shared names, sizes and marker bytes for unpacking a patch archive and reading its
 * description XML, for installer and log folder names, and for the optional install batch file and
 * running-programs INI file.
 */
using System;
using System.Text;

namespace torneTec.SetupGen.PatchInstaller
{
    public static class Constants
    {
        public const string PatchInfoExtractTempDirectoryName = "dSPACEtemp";
        public const string PatchInfoXmlFileName = "PatchDescription.xml";
        public const string PatchInfoXmlNamespace = "http://www.tornetec.de/XML/PatchDescription";
        public const string PatchInfoXmlNamespacePrefix = "pi";

        /// <summary>
        /// Read blocks are 1024 * 128 = 131072 bytes, and the copy block below is 1024 * 1024 =
        /// 1048576 bytes.
        /// </summary>
        public const int PatchArchiveReadBlockSize = 1024 * 128;
        public const int PatchArchiveCopyBlockSize = 1024 * 1024;
        public const string PatchArchiveSelfExtractingArchiveName = "sfxArchive.exe";
        public const string PatchArchivePatchInstallerName = "MergedPatchInstaller.exe";

        /// <summary>
        /// Built once when the class loads: format "P" writes the hyphenated GUID inside
        /// parentheses, 38 characters, which are uppercased and ASCII-encoded into 38 bytes.
        /// </summary>
        public static readonly byte[] PatchArchiveSelfExtractingArchivePrefix = Encoding.ASCII.GetBytes(new Guid("622853BA-68E3-4922-9DA9-626AE94C24AE").ToString("P").ToUpper());

        public const string GlobalsTORNETECInstallerLogdirExt = "torneTecInstaller";

        public const string CommonPatchInstallerPathTemplate1 = "\\torneTec\\Setup\\";
        public const string CommonPatchInstallerPathTemplate2 = "\\Bootstrapper\\";

        public const string CustomBatchInstallFileName = "CustomInstall.bat";

        /// <summary>
        /// Optional INI file of the patch: the programs listed in this section must not run during the install.
        /// </summary>
        public const string RunningProgramsFileName = "RunningPrograms.ini";
        public const string RunningProgramsSectionName = "RunningPrograms";
    }
}
