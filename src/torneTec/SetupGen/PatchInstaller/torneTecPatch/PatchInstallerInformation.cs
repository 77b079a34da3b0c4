using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace torneTec.SetupGen.PatchInstaller.torneTecPatch
{
  /// <summary>
  /// Return some Information about the PatchInstaller.exe
  /// </summary>
  internal static class PatchInstallerInformation
  {
    /// <summary>
    /// InternalName of PatchInstaller.exe 
    /// </summary>
    private static string patchInstallerInternalName = "PatchInstaller";
    internal static string PatchInstallerInternalName
    {
      get
      {
        // Application.ExecutablePath is the path of the process's executable file.
        FileVersionInfo finfo = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
        patchInstallerInternalName = finfo.InternalName;
        return patchInstallerInternalName;
      }
    }

    /// <summary>
    /// clean InternalName of PatchInstaller.exe - remove bracketts
    /// </summary>
    private static string cleanPatchInstallerInternalName = "PatchInstaller";
    internal static string CleanPatchInstallerInternalName
    {
      get
      {
        char[] chars = new char[] { '{', '}' };
        // Trim removes braces only at either end, so "{ABC}" becomes "ABC" while any inner braces
        // stay.
        cleanPatchInstallerInternalName = PatchInstallerInternalName.Trim(chars);
        return cleanPatchInstallerInternalName;
      }
    }

    /// <summary>
    /// CopyRight String of PatchInstaller.exe 
    /// </summary>
    private static string patchInstallerCopyRightString = "0.0";
    internal static string PatchInstallerCopyRightString
    {
      get
      {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
        // attributes[0] requires the attribute to be present; without it, the index throws
        // IndexOutOfRangeException.
        patchInstallerCopyRightString = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
        return patchInstallerCopyRightString;
      }
    }

    /// <summary>
    /// FileVersion of PatchInstaller.exe
    /// </summary>
    private static string patchInstallerFileVersion = "0.0";
    internal static string PatchInstallerFileVersion
    {
      get
      {
        object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
        // Has the same requirement for AssemblyFileVersionAttribute; the version string is
        // returned as written, not parsed.
        patchInstallerFileVersion = ((AssemblyFileVersionAttribute)attributes[0]).Version;
        return patchInstallerFileVersion;
      }
    }
  }
}
