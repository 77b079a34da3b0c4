// Stand-in for the Windows Installer automation object (COM class "WindowsInstaller.Installer" of msi.dll),
// which does not exist outside Windows. It opens databases kept in a plain text format of its own
// (see MsiStandInDatabase) and answers the small SQL subset the setup helpers run (see MsiStandInView).
using System;
using WindowsInstaller;

namespace torneTec.SetupGen.Helpers.MsInstallerInterface
{
    /// <summary>
    /// The installer automation object: creates records and opens stand-in databases.
    /// </summary>
    public class MsInstallerAutomationComInterop : Installer
    {
        public MsiUILevel UILevel { get; set; }

        public Record CreateRecord(int Count)
        {
            return new MsiStandInRecord(Count);
        }

        public Database OpenDatabase(string DatabasePath, MsiOpenDatabaseMode OpenMode)
        {
            return new MsiStandInDatabase(DatabasePath, OpenMode);
        }
    }
}
