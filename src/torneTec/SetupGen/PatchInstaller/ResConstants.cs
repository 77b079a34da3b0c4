using System;
using System.Resources;

using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.PatchInstaller.UserInterface.Forms.Properties;
using torneTec.SetupGen.PatchInstaller;

namespace torneTec.SetupGen.PatchInstaller
{
  /// <summary>
  /// This class contains the constant definitions for the resource file strings as defined in the Resources.resx  
  /// </summary>
  public static class ResConstants
  {
    // Exception / Error Messages

    // MainWindow: Unhandled Error
    // Short message for unhandled exceptions 
    public static String UnhandledExceptionShortMsg { get { return unhandledExceptionShortMsg; } }

    // Short message for unhandled errors 
    public static String UnhandledErrorShortMsg { get { return unhandledErrorShortMsg; } }

    // Unhandled Error: Long message 
    public static String UnhandledErrorLongMsg { get { return unhandledErrorLongMsg; } }

    /// <summary>
    /// Read once when the type initializes, so the texts come from the UI culture in effect at that
    /// moment.
    /// </summary>
    private static String unhandledExceptionShortMsg = Resources.PatchInstaller_Main_UnhandledExceptionShortMsg;
    private static String unhandledErrorShortMsg = Resources.PatchInstaller_Main_UnhandledErrorShortMsg;
    private static String unhandledErrorLongMsg = Resources.PatchInstaller_Main_UnhandledErrorLongMsg;

    /// <summary>
    /// Indicates program status given as exit code to a calling program
    /// </summary>
    [Flags]
    public enum MainResultCodes
    {
      /// <summary>
      /// Marked as Flags so codes can be combined; for example, 3 means reboot needed plus error.
      /// </summary>
      ResultNoErrorCode = 0,
      ResultRebootNeededCode = 1,
      ResultErrorCode = 2
    }
  }
}
