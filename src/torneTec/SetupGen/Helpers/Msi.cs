/*
 * Wraps the Windows Installer API in msi.dll for the setup program. It turns on MSI logging to a
 * timestamped file under the temp folder, opens a multi-package transaction, applies or removes
 * patches against an installed product, and then commits or rolls the transaction back. Each
 * wrapper calls the native function inside a try block, logs the outcome and returns the raw uint
 * result; a thrown exception becomes a fixed non-zero code of its own. Patch and transaction
 * results of 1641 or 3010 become 0 plus a rebootNeeded flag, so callers test only for 0. The
 * intended order is BeginTransaction, then InstallPatch or UninstallPatch, then EndTransaction,
 * and the file also reads the msi.dll version and an installed product's version string.
 */
namespace torneTec.SetupGen.Helpers
{
  using System;
  using System.IO;
  using System.Runtime.InteropServices;
  using System.Text;
  using MsInstaller = MsInstallerInterface.MsInstallerComInterop;

  /// <summary>
  /// Holds no fields and every method is static, so any state between calls, such as the open
  /// transaction or the log setting, lives inside Windows Installer and not in this class.
  /// </summary>
  public static class Msi
  {
    #region P/Invokacion methods

    /// <summary>
    /// 
    /// This gets imported to set the current client side display level for the Windows Installer UI.
    /// 
    /// Signature(in windows):
    /// UINT MsiSetInternalUI(
    ///  INSTALLUILEVEL dwUILevel,
    ///  HWND* phWnd
    /// );
    /// 
    /// </summary>
    [DllImport("msi.dll", SetLastError = true)]
    public static extern int MsiSetInternalUI(
      [In] Msi.INSTALLUILEVEL dwUILevel,
      [In, Out] ref System.IntPtr phWnd);

    /// <summary>
    /// 
    /// This function sets individual properties of a source list. 
    /// The function can be used to set the following properties: 
    /// the last used source, last used source type, 
    /// media package path, or disk prompt template. 
    /// 
    /// UINT MsiSourceListSetInfo(
    ///     String szProductCodeOrPatchCode,
    ///     String szUserSid,
    ///     MSIINSTALLCONTEXT dwContext,
    ///     DWORD dwOptions,
    ///     String szProperty,
    ///     String szValue
    /// );
    /// 
    /// 0: ERROR_SUCCESS
    /// 1605: ERROR_UNKNOWN_PRODUCT
    /// ERROR_UNKNOWN_PATCH
    /// ERROR_UNKNOWN_PROPERTY
    /// ERROR_INVALID_HANDLE_STATE
    /// ERROR_OUTOFMEMORY
    /// ERROR_UNKNOWN_PATCH
    /// 
    /// </summary>
    [DllImport("msi.dll", CharSet = CharSet.Unicode)]
    public static extern uint MsiSourceListSetInfo(
      string szProductCodeOrPatchCode,
      string szUserSid,
      int dwContext,
      uint dwOptions,
      string szProperty,
      string szValue);

    /// <summary>
    /// MsiBeginTransaction
    /// 
    /// This function begins a transaction.
    /// Signature (in windows)
    /// UINT MsiBeginTransaction(
    ///   LPCWSTR szName,
    ///   DWORD dwTransactionAttributes,
    /// __out MSIHANDLE *phTransactionHandle,
    /// LPHANDLE pChangeOfOwnerEvent);
    /// 
    /// </summary>
    [DllImport("msi.dll", EntryPoint = "MsiBeginTransactionW", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiBeginTransaction(
      string transactionName,
      MsiTransactionAttributes transactionAttributes,
      out uint transactionID,
      out System.IntPtr changeOfOwnerEvent);

    /// <summary>
    /// 
    /// MsiEndTransaction
    /// 
    /// This function commits or rolls back the current transaction.
    /// 
    ///   Signature
    ///   UINT MsiEndTransaction(
    ///     DWORD dwTransactionState);
    /// </summary>
    [DllImport("msi.dll", EntryPoint = "MsiEndTransaction", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiEndTransaction(
      MsiTransactionState transactionState);

    /// <summary>
    /// MsiApplyPatch
    /// 
    /// This function applies minor updates, also known as patches, to already installed applications. 
    /// UINT MsiApplyPatch(
    ///     LPCTSTR szPatchPackage,
    ///     LPCTSTR szInstallPackage,
    ///     INSTALLTYPE eInstallType,
    ///     LPCTSTR szCommandLine
    ///   );
    ///   
    /// </summary>
    [DllImport("msi.dll", EntryPoint = "MsiApplyPatchW", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiApplyPatch(
     string patchPackage,
     string installPackage,
     MsiApplyPatchInstallType installType,
     string commandLine);

    /// <summary>
    /// MsiRemovePatches
    /// 
    /// This function removes one or more patches from the specified product, or removes
    /// one or more products listed in the LIST of products from a single instance global patch. 
    ///
    /// UINT MsiRemovePatches(
    ///   LPCTSTR szPatchList,
    ///   LPCTSTR szProductCode,
    ///   INSTALLTYPE eInstallType,
    ///   LPCTSTR szPropertyList
    ///   );
    /// </summary>
    [DllImport("msi.dll", EntryPoint = "MsiRemovePatchesW", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiRemovePatches(
      string patchList,
      string productCode,
      MsiApplyPatchInstallType installType,
      string propertyList);

    /// <summary>
    /// MsiEnableLog
    /// 
    /// This function sets the internal logging state. 
    /// It can be used to turn on logging in the user interface, 
    /// as well as core actions and client request messages 
    /// either globally or within specific install sessions. 
    /// 
    /// UINT MsiEnableLog(
    ///   DWORD dwLogMode,
    ///   LPCTSTR szLogFile,
    /// DWORD attributes
    /// );
    /// </summary>
    [DllImport("msi.dll", EntryPoint = "MsiEnableLogW", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiEnableLog(
      MsiEnableLogMode logMode,
      string logFile,
      LogAttributes attributes);

    /// <summary>
    /// Managed copy of the structure that DllGetVersion fills in; the sequential layout of five
    /// 4-byte ints must match the native field order, and GetMsiVersion sets cbSize before the
    /// call.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct DLLVERSIONINFO
    {
      /// <summary>
      /// Size of this structure in bytes, 20 for five ints; DllGetVersion reads it to decide what
      /// to fill.
      /// </summary>
      public int cbSize;
      public int dwMajorVersion;
      public int dwMinorVersion;
      /// <summary>
      /// Becomes the third part of the MsiVersion built in GetMsiVersion, after the major and minor
      /// numbers.
      /// </summary>
      public int dwBuildNumber;
      public int dwPlatformID;
    }

    /// <summary>
    /// MsiDllGetVersion(out DLLVERSIONINFO pDllVersionInfo)
    /// 
    /// Retrieves the version of the Windows Installer library (DllGetVersion of msi.dll).
    /// 
    /// dwMajorVersion
    /// The major version of the DLL.
    /// 
    /// dwMinorVersion
    /// The minor version of the DLL.
    /// 
    /// dwBuildNumber
    /// The build number of the DLL.
    /// 
    /// dllPlatformId
    /// The platform ID of the Dll - see DLLVER_PLATFORM_ defines below.
    /// 
    /// DLLVER_PLATFORM_WINDOWS    1   DLL is Windows version
    /// DLLVER_PLATFORM_NT         2   DLL is Windows NT version
    /// </summary>
    [DllImport("msi.dll", EntryPoint = "DllGetVersion", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern uint MsiDllGetVersion(ref DLLVERSIONINFO version);

    #endregion

    /// <summary>
    /// Maps a Windows Installer return code to a fixed English text for logs. Only 0, the 16xx
    /// codes listed here and 3010 have their own text; any other value gets the default text.
    /// </summary>
    public static string MsiErrorMessage(uint code)
    {
      switch (code)
      {
        case 1601: return "The Windows Installer service could not be accessed. Contact your support personnel to verify that the Windows Installer service is properly registered.";
        case 1602: return "User cancel installation.";
        case 1603: return "Fatal error during installation.";
        case 1604: return "Installation suspended, incomplete.";
        case 1605: return "This action is only valid for products thatare currently installed.";
        case 1606: return "Feature ID not registered.";
        case 1607: return "Component ID not registered.";
        case 1608: return "Unknown property.";
        case 1609: return "Handle is in an invalid state.";
        case 1610: return "The configuration data for this product is corrupt. Contact your support personnel.";
        case 1611: return "Component qualifier not present.";
        case 1612: return "The installation source for this product is not available. Verify that the source exists and that you can access it.";
        case 1613: return "This installation package cannot be installed by the Windows Installer service. You must install a Windows service pack that contains a newer version of the Windows Installer service.";
        case 1614: return "Product is uninstalled.";
        case 1615: return "SQL query syntax invalid or unsupported.";
        case 1616: return "Record field does not exist.";
        case 1618: return "Another installation is already in progress. Complete that installation before proceeding with this install.";
        case 1619: return "This installation package could not be opened. Verify that the package exists and that you can access it, or contact the application vendor to verify that this is a valid Windows Installer package.";
        case 1620: return "This installation package could not be opened. Contact the application vendor to verify that this is a valid Windows Installer package.";
        case 1621: return "There was an error starting the Windows Installer service user interface. Contact your support personnel.";
        case 1622: return "Error opening installation log file. Verify that the specified log file location exists and is writable.";
        case 1623: return "This language of this installation package is not supported by your system.";
        case 1625: return "This installation is forbidden by system policy. Contact your system administrator.";
        case 1626: return "Function could not be executed.";
        case 1627: return "Function failed during execution.";
        case 1628: return "Invalid or unknown table specified.";
        case 1629: return "Data supplied is of wrong type.";
        case 1630: return "Data of this type is not supported.";
        case 1631: return "The Windows Installer service failed to start. Contact your support personnel.";
        case 1632: return "The temp folder is either full or inaccessible. Verify that the temp folder exists and that you can write to it.";
        case 1633: return "This installation package is not supported on this platform. Contact your application vendor.";
        case 1634: return "Component not used on this machine.";
        // Listed out of numeric order; a switch matches by value, so its place has no effect.
        case 1624: return "Error applying transforms. Verify that the specified transform paths are valid.";
        case 1635: return "This patch package could not be opened. Verify that the patch package exists and that you can access it, or contact the application vendor to verify that this is a valid Windows Installer patch package.";
        case 1636: return "This patch package could not be opened. Contact the application vendor to verify that this is a valid Windows Installer patch package.";
        case 1637: return "This patch package cannot be processed by the Windows Installer service. You must install a Windows service pack that contains a newer version of the Windows Installer service.";
        case 1638: return "Another version of this product is already installed. Installation of this version cannot continue. To configure or remove the existing version of this product, use Add/Remove Programs on the Control Panel.";
        case 1639: return "Invalid command line argument. Consult the Windows Installer SDK for detailed command line help.";
        // InstallPatch and UninstallPatch log this text before they turn 3010 into 0 with
        // rebootNeeded set.
        case 3010: return "A restart is required to complete the install. This does not include installs where the ForceReboot action is run. Note that this error will not be available until future version of the installer.";
        // After reboot codes are folded into it, 0 is the only result the wrappers in this class
        // log as success.
        case 0: return "Success running installer.";
        // Also reached by the fixed codes that the wrappers return after an exception, since none
        // of them has a case.
        default: return "Unknown error code.";
      }
    }

    /// <summary>
    /// Bit flags for MsiEnableLog's log mode; SetLogMode and SetLogModePatch OR a fixed set of
    /// these into one mask.
    /// </summary>
    [Flags]
    private enum MsiEnableLogMode : uint
    {
      /// <summary>
      /// FATALEXIT is bit 0, value 1; each later member shifts 1 further left, so ERROR is 2 and
      /// INFO is 16.
      /// </summary>
      INSTALLLOGMODE_FATALEXIT = 1 << 0,
      INSTALLLOGMODE_ERROR = 1 << 1,
      INSTALLLOGMODE_WARNING = 1 << 2,
      INSTALLLOGMODE_USER = 1 << 3,
      INSTALLLOGMODE_INFO = 1 << 4,
      INSTALLLOGMODE_RESOLVESOURCE = 1 << 6,
      INSTALLLOGMODE_OUTOFDISKSPACE = 1 << 7,
      INSTALLLOGMODE_ACTIONSTART = 1 << 8,
      INSTALLLOGMODE_ACTIONDATA = 1 << 9,
      INSTALLLOGMODE_COMMONDATA = 1 << 11,
      INSTALLLOGMODE_PROPERTYDUMP = 1 << 10,
      /// <summary>
      /// VERBOSE is bit 12, value 4096, and EXTRADEBUG is bit 13, value 8192.
      /// </summary>
      INSTALLLOGMODE_VERBOSE = 1 << 12,
      INSTALLLOGMODE_EXTRADEBUG = 1 << 13,
      INSTALLLOGMODE_LOGONLYONERROR = 1 << 14,
      INSTALLLOGMODE_PROGRESS = 1 << 10,
      INSTALLLOGMODE_INITIALIZE = 1 << 12,
      INSTALLLOGMODE_TERMINATE = 1 << 13,
      INSTALLLOGMODE_SHOWDIALOG = 1 << 14,
      INSTALLLOGMODE_FILESINUSE = 1 << 5,
      /// <summary>
      /// Bits 25 to 27 leave a gap above bit 14; neither log-mode method sets any of these three.
      /// </summary>
      INSTALLLOGMODE_RMFILESINUSE = 1 << 25,
      INSTALLLOGMODE_INSTALLSTART = 1 << 26,
      INSTALLLOGMODE_INSTALLEND = 1 << 27
    }

    /// <summary>
    /// Attribute word passed as MsiEnableLog's third argument.
    /// </summary>
    [Flags]
    private enum LogAttributes : uint
    {
      INSTALLLOGATTRIBUTES_APPEND = 0,
      /// <summary>
      /// The only attribute that SetLogMode and SetLogModePatch pass.
      /// </summary>
      INSTALLLOGATTRIBUTES_FLUSHEACHLINE = 1
    }

    /// <summary>
    /// Install type passed to MsiApplyPatch and MsiRemovePatches; both patch wrappers use
    /// SINGLE_INSTANCE.
    /// </summary>
    private enum MsiApplyPatchInstallType : uint
    {
      INSTALLTYPE_DEFAULT = 0,
      INSTALLTYPE_NETWORK_IMAGE = 1,
      /// <summary>
      /// With this type the second native argument names the installed product by its product code,
      /// which is why InstallPatch passes productCode there.
      /// </summary>
      INSTALLTYPE_SINGLE_INSTANCE = 2
    }

    /// <summary>
    /// Argument to MsiEndTransaction; EndTransaction picks COMMIT when the install succeeded and
    /// ROLLBACK otherwise.
    /// </summary>
    private enum MsiTransactionState : uint
    {
      MSITRANSACTIONSTATE_ROLLBACK = 0,
      MSITRANSACTIONSTATE_COMMIT = 1
    }

    /// <summary>
    /// Attributes for MsiBeginTransaction; BeginTransaction always passes CHAIN_EMBEDDEDUI.
    /// </summary>
    private enum MsiTransactionAttributes : uint
    {
      MSITRANSACTION_CLOSE_EXISTING_EMBEDDEDUI = 0,
      MSITRANSACTION_CHAIN_EMBEDDEDUI = 1,
      MSITRANSACTION_JOIN_EXISTING_EMBEDDEDUI = 2
    }

    /// <summary>
    /// Code kinds kept as ulong, with PRODUCT at 0 and PATCH as 2 shifted left 29 bits, which is
    /// 1073741824.
    /// </summary>
    public enum tagMSICODE : ulong
    {
      MSICODE_PRODUCT = 0,
      MSICODE_PATCH = (ulong)2 << 29
    }

    /// <summary>
    /// Install context flags for calls such as MsiSourceListSetInfo; its dwContext parameter is an
    /// int, so a member must be cast before it is passed.
    /// </summary>
    [Flags]
    public enum tagMSIINSTALLCONTEXT
    {
      MSIINSTALLCONTEXT_FIRSTVISIBLE = 0,
      MSIINSTALLCONTEXT_NONE = 0,
      MSIINSTALLCONTEXT_USERMANAGED = 1,
      MSIINSTALLCONTEXT_USERUNMANAGED = 2,
      MSIINSTALLCONTEXT_MACHINE = 4,
      /// <summary>
      /// ALL is 1|2|4 = 7, the three single contexts together; ALLUSERMANAGED at 8 lies outside it.
      /// </summary>
      MSIINSTALLCONTEXT_ALL = (MSIINSTALLCONTEXT_USERMANAGED | MSIINSTALLCONTEXT_USERUNMANAGED | MSIINSTALLCONTEXT_MACHINE),
      MSIINSTALLCONTEXT_ALLUSERMANAGED = 8
    }

    /// <summary>
    /// UI level for MsiSetInternalUI. Values 0 to 5 are exclusive levels, while 32, 64, 128 and 256
    /// are single bits ORed onto a level; for example, BASIC|PROGRESSONLY is 3|64 = 67.
    /// </summary>
    [Flags]
    public enum INSTALLUILEVEL : int
    {
      INSTALLUILEVEL_NOCHANGE = 0,
      INSTALLUILEVEL_DEFAULT = 1,
      INSTALLUILEVEL_NONE = 2,
      INSTALLUILEVEL_BASIC = 3,
      INSTALLUILEVEL_REDUCED = 4,
      INSTALLUILEVEL_FULL = 5,
      INSTALLUILEVEL_ENDDIALOG = 128,
      INSTALLUILEVEL_PROGRESSONLY = 64,
      INSTALLUILEVEL_HIDECANCEL = 32,
      INSTALLUILEVEL_SOURCERESONLY = 256
    }

    /// <summary>
    /// Source type values, each a single bit except UNKNOWN at 0.
    /// </summary>
    public enum tagMSISOURCETYPE : ulong
    {
      MSISOURCETYPE_UNKNOWN = 0,
      MSISOURCETYPE_NETWORK = 1,
      MSISOURCETYPE_URL = 2,
      MSISOURCETYPE_MEDIA = 4
    }

    /// <summary>
    /// Message types that each occupy the top byte, so ERROR is 1 &lt;&lt; 24 and INSTALLEND is
    /// 0x1B &lt;&lt; 24.
    /// </summary>
    [Flags]
    private enum MsiInstallMessage : int
    {
      INSTALLMESSAGE_FATALEXIT = 0x00000000,
      INSTALLMESSAGE_ERROR = 0x01000000,
      INSTALLMESSAGE_WARNING = 0x02000000,
      INSTALLMESSAGE_USER = 0x03000000,
      INSTALLMESSAGE_INFO = 0x04000000,
      INSTALLMESSAGE_FILESINUSE = 0x05000000, // premium message
      INSTALLMESSAGE_RESOLVESOURCE = 0x06000000, // premium message
      INSTALLMESSAGE_OUTOFDISKSPACE = 0x07000000,
      INSTALLMESSAGE_ACTIONSTART = 0x08000000,
      INSTALLMESSAGE_ACTIONDATA = 0x09000000,
      INSTALLMESSAGE_PROGRESS = 0x0A000000, // premium message
      INSTALLMESSAGE_COMMONDATA = 0x0B000000, // premium message
      INSTALLMESSAGE_INITIALIZE = 0x0C000000, // premium message
      INSTALLMESSAGE_TERMINATE = 0x0D000000, // premium message
      INSTALLMESSAGE_SHOWDIALOG = 0x0E000000, // premium message
      INSTALLMESSAGE_RMFILESINUSE = 0x19000000,
      INSTALLMESSAGE_INSTALLSTART = 0x1A000000,
      INSTALLMESSAGE_INSTALLEND = 0x1B000000
    }

    /// <summary>
    /// Property names accepted as the szProperty argument of MsiSourceListSetInfo, matching the
    /// four properties its doc comment lists.
    /// </summary>
    public const string INSTALLPROPERTY_LASTUSEDSOURCE = "LastUsedSource";
    public const string INSTALLPROPERTY_LASTUSEDTYPE = "LastUsedType";
    public const string INSTALLPROPERTY_MEDIAPACKAGEPATH = "MediaPackagePath";
    public const string INSTALLPROPERTY_DISKPROMPT = "DiskPrompt";

    /// <summary>
    /// Turns on MSI logging for later installer calls by choosing a mode mask, building a
    /// timestamped path under the temp folder and calling MsiEnableLog. A failure, whether returned
    /// or thrown, is only logged as a warning, so the caller always continues.
    /// </summary>
    public static void SetLogMode(bool verboseLogging)
    {
      try
      {
        Logging.Log.Logger.Trace("Set MSI log mode.");
        MsiEnableLogMode enableLogModeFlags;
        // The verbose mask equals the normal one plus VERBOSE and EXTRADEBUG.
        if (verboseLogging)
        {
          // Log with verbose flag.
          enableLogModeFlags = MsiEnableLogMode.INSTALLLOGMODE_FATALEXIT
            | MsiEnableLogMode.INSTALLLOGMODE_ERROR
            | MsiEnableLogMode.INSTALLLOGMODE_WARNING
            | MsiEnableLogMode.INSTALLLOGMODE_USER
            | MsiEnableLogMode.INSTALLLOGMODE_INFO
            | MsiEnableLogMode.INSTALLLOGMODE_RESOLVESOURCE
            | MsiEnableLogMode.INSTALLLOGMODE_OUTOFDISKSPACE
            | MsiEnableLogMode.INSTALLLOGMODE_ACTIONSTART
            | MsiEnableLogMode.INSTALLLOGMODE_ACTIONDATA
            | MsiEnableLogMode.INSTALLLOGMODE_COMMONDATA
            | MsiEnableLogMode.INSTALLLOGMODE_PROPERTYDUMP
            | MsiEnableLogMode.INSTALLLOGMODE_VERBOSE
            | MsiEnableLogMode.INSTALLLOGMODE_EXTRADEBUG;
        }
        else
        {
          // Logging without verbose flag.
          enableLogModeFlags = MsiEnableLogMode.INSTALLLOGMODE_FATALEXIT
            | MsiEnableLogMode.INSTALLLOGMODE_ERROR
            | MsiEnableLogMode.INSTALLLOGMODE_WARNING
            | MsiEnableLogMode.INSTALLLOGMODE_USER
            | MsiEnableLogMode.INSTALLLOGMODE_INFO
            | MsiEnableLogMode.INSTALLLOGMODE_RESOLVESOURCE
            | MsiEnableLogMode.INSTALLLOGMODE_OUTOFDISKSPACE
            | MsiEnableLogMode.INSTALLLOGMODE_ACTIONSTART
            | MsiEnableLogMode.INSTALLLOGMODE_ACTIONDATA
            | MsiEnableLogMode.INSTALLLOGMODE_COMMONDATA
            | MsiEnableLogMode.INSTALLLOGMODE_PROPERTYDUMP;
        }

        // The log file is written to the user's temporary folder.
        LogAttributes logAttributes = LogAttributes.INSTALLLOGATTRIBUTES_FLUSHEACHLINE;
        string setupTemp = Filesystem.EndWithPathSeperator(Path.GetTempPath());
        // The path is the temp folder, then torneTecInstaller, a separator, MSI_, the local time
        // as yyyy-MM-dd_HH-mm-ss and .log. This method does not create that subfolder, and two
        // calls within the same second get the same file name.
        string logFile = setupTemp + "torneTecInstaller" + Path.DirectorySeparatorChar + @"MSI_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".log";

        // Set the log mode.
        uint result = Msi.MsiEnableLog(enableLogModeFlags, logFile, logAttributes);

        // MsiEnableLog returns 0 on success; any other value is reported but not thrown.
        if (0 == result)
        {
          Logging.Log.Logger.Info(string.Format("Setting the MSI logfile to \"{0}\".", logFile));
        }
        else
        {
          // {0} and {0:x8} format the same value twice, in decimal and then as 8-digit hex, so
          // 1622 prints as 1622 (0x00000656).
          Logging.Log.Logger.Warn(string.Format("Setting the MSI loglevel failed. The returned error was: {0} (0x{0:x8}).", result));
        }
      }
      catch (Exception ex)
      {
        // Catches any exception from the path building or the native call, so a logging setup
        // problem never stops the install.
        Logging.Log.Logger.Warn(string.Format("Setting the MSI loglevel failed. Exception: \"{0}\"", ex.Message));
        Logging.Log.Logger.Warn("Stack trace: {0}", Logging.Log.FullStackTrace(ex));
      }
    }

    /// <summary>
    /// Follows SetLogMode step for step; only the log subfolder differs, torneTecInstallerUpdate,
    /// which keeps patch-run logs apart from install-run logs.
    /// </summary>
    public static void SetLogModePatch(bool verboseLogging)
    {
      try
      {
        Logging.Log.Logger.Trace("Set MSI log mode.");
        MsiEnableLogMode enableLogModeFlags;
        if (verboseLogging)
        {
          // Log with verbose flag.
          enableLogModeFlags = MsiEnableLogMode.INSTALLLOGMODE_FATALEXIT
            | MsiEnableLogMode.INSTALLLOGMODE_ERROR
            | MsiEnableLogMode.INSTALLLOGMODE_WARNING
            | MsiEnableLogMode.INSTALLLOGMODE_USER
            | MsiEnableLogMode.INSTALLLOGMODE_INFO
            | MsiEnableLogMode.INSTALLLOGMODE_RESOLVESOURCE
            | MsiEnableLogMode.INSTALLLOGMODE_OUTOFDISKSPACE
            | MsiEnableLogMode.INSTALLLOGMODE_ACTIONSTART
            | MsiEnableLogMode.INSTALLLOGMODE_ACTIONDATA
            | MsiEnableLogMode.INSTALLLOGMODE_COMMONDATA
            | MsiEnableLogMode.INSTALLLOGMODE_PROPERTYDUMP
            | MsiEnableLogMode.INSTALLLOGMODE_VERBOSE
            | MsiEnableLogMode.INSTALLLOGMODE_EXTRADEBUG;
        }
        else
        {
          // Logging without verbose flag.
          enableLogModeFlags = MsiEnableLogMode.INSTALLLOGMODE_FATALEXIT
            | MsiEnableLogMode.INSTALLLOGMODE_ERROR
            | MsiEnableLogMode.INSTALLLOGMODE_WARNING
            | MsiEnableLogMode.INSTALLLOGMODE_USER
            | MsiEnableLogMode.INSTALLLOGMODE_INFO
            | MsiEnableLogMode.INSTALLLOGMODE_RESOLVESOURCE
            | MsiEnableLogMode.INSTALLLOGMODE_OUTOFDISKSPACE
            | MsiEnableLogMode.INSTALLLOGMODE_ACTIONSTART
            | MsiEnableLogMode.INSTALLLOGMODE_ACTIONDATA
            | MsiEnableLogMode.INSTALLLOGMODE_COMMONDATA
            | MsiEnableLogMode.INSTALLLOGMODE_PROPERTYDUMP;
        }

        // The log file is written to the user's temporary folder.
        LogAttributes logAttributes = LogAttributes.INSTALLLOGATTRIBUTES_FLUSHEACHLINE;
        string setupTemp = Filesystem.EndWithPathSeperator(Path.GetTempPath());
        // This folder name is the only difference from SetLogMode, so any change to the log format
        // must be made in both methods.
        string logFile = setupTemp + "torneTecInstallerUpdate" + Path.DirectorySeparatorChar + @"MSI_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".log";

        // Set the log mode.
        uint result = Msi.MsiEnableLog(enableLogModeFlags, logFile, logAttributes);

        if (0 == result)
        {
          Logging.Log.Logger.Info(string.Format("Setting the MSI logfile to \"{0}\".", logFile));
        }
        else
        {
          Logging.Log.Logger.Warn(string.Format("Setting the MSI loglevel failed. The returned error was: {0} (0x{0:x8}).", result));
        }
      }
      catch (Exception ex)
      {
        Logging.Log.Logger.Warn(string.Format("Setting the MSI loglevel failed. Exception: \"{0}\"", ex.Message));
        Logging.Log.Logger.Warn("Stack trace: {0}", Logging.Log.FullStackTrace(ex));
      }
    }

    /// <summary>
    /// Opens a Windows Installer transaction under the given name, returns the native result and
    /// writes the transaction handle to TransactionID. On an exception, TransactionID is 0 and a
    /// fixed non-zero code is returned instead.
    /// </summary>
    public static uint BeginTransaction(string transactionName, out uint TransactionID)
    {
      Logging.Log.Logger.Trace("Begin transaction.");

      // Receives the change-of-owner event handle, which is not passed back to the caller.
      System.IntPtr changeOfOwnerEvent;

      uint result;
      try
      {
        // CHAIN_EMBEDDEDUI is the only attribute this wrapper passes.
        result = MsiBeginTransaction(transactionName, Msi.MsiTransactionAttributes.MSITRANSACTION_CHAIN_EMBEDDEDUI, out TransactionID, out changeOfOwnerEvent);
      }
      catch (Exception ex)
      {
        Logging.Log.Logger.Fatal("Exception occurred while calling MsiBeginTransaction(): \"{0}\".", ex.Message);
        Logging.Log.Logger.Fatal("Stack trace: {0}", Logging.Log.FullStackTrace(ex));
        TransactionID = 0;
        // This code differs from the ones the other wrappers return after an exception, so a
        // logged value shows which call threw.
        return unchecked((uint)2684354561);
      }
      Logging.Log.Logger.Trace("Begin transaction result: {0} (0x{0:x8}).", result);
      return result;
    }

    /// <summary>
    /// Applies a patch file to the installed product named by productCode, with REINSTALL=ALL and
    /// DSBOOTSTRAP=1 in front of the caller's properties. Returns 0 on success, with reboot results
    /// folded into 0 and reported through rebootNeeded.
    /// </summary>
    public static uint InstallPatch(FileInfo patchFile, string productCode, string installProperties, out bool rebootNeeded)
    {
      StringBuilder commandLine = new StringBuilder(installProperties);
      commandLine.Insert(0, "DSBOOTSTRAP=1 ");
      // Inserts at index 0 take effect in reverse, so the text ends as REINSTALL=ALL DSBOOTSTRAP=1
      // followed by installProperties. For example, A=1 gives REINSTALL=ALL DSBOOTSTRAP=1 A=1, and
      // null or empty properties leave a trailing space.
      commandLine.Insert(0, "REINSTALL=ALL ");

      // patchFile.FullName is read here, outside the try, so a null patchFile throws to the
      // caller.
      Logging.Log.Logger.Trace("Install MSI patch: \"{0}\"", patchFile.FullName);
      Logging.Log.Logger.Trace("CommandLine: \"{0}\"", commandLine.ToString());

      uint result;
      try
      {
        result = MsiApplyPatch(patchFile.FullName, productCode, Msi.MsiApplyPatchInstallType.INSTALLTYPE_SINGLE_INSTANCE, commandLine.ToString());
      }
      catch (Exception ex)
      {
        Logging.Log.Logger.Error("Exception occurred while calling MsiApplyPatch() for MSI patch file \"{0}\": {1}", patchFile.FullName, ex.Message);
        Logging.Log.Logger.Error("Stack trace: {0}", Logging.Log.FullStackTrace(ex));
        // Fixed code for a thrown exception; it goes through the same logging and reboot check as
        // a native result.
        result = unchecked((uint)2684354566);
      }

      Logging.Log.Logger.Trace("MsiApplyPatch() result: \"{0}\" (0x{0:x8})", result);
      // Logged before reboot codes are replaced, so a 3010 still shows its restart text here.
      Logging.Log.Logger.Trace("MSI Message: {0}.", MsiErrorMessage(result));

      // 1641 and 3010 mean the patch succeeded but a restart was started or is needed. Both become
      // 0 with rebootNeeded true, so callers compare the result only with 0.
      if ((uint)1641 == result || (uint)3010 == result)
      {
        Logging.Log.Logger.Trace("MsiApplyPatch returned ERROR_SUCCESS_REBOOT_INITIATED or ERROR_SUCCESS_REBOOT_REQUIRED. Setting the RebootNeeded property.");
        rebootNeeded = true;
        result = 0;
      }
      else
      {
        rebootNeeded = false;
      }

      return result;
    }

    /// <summary>
    /// Removes the patch named by patchGuid from productCode, with DSBOOTSTRAP=1 in front of the
    /// caller's properties and no REINSTALL=ALL; the result is handled as in InstallPatch.
    /// </summary>
    public static uint UninstallPatch(string patchGuid, string productCode, string installProperties, out bool rebootNeeded)
    {
      StringBuilder commandLine = new StringBuilder(installProperties);
      commandLine.Insert(0, "DSBOOTSTRAP=1 ");

      Logging.Log.Logger.Trace("Uninstall MSI patch: \"{0}\" from product \"{1}\".", patchGuid, productCode);
      Logging.Log.Logger.Trace("CommandLine: \"{0}\"", commandLine.ToString());

      uint result;
      try
      {
        // patchGuid goes through unchanged as the native patch list, so the caller may pass one
        // patch code or a semicolon-separated list.
        result = MsiRemovePatches(patchGuid, productCode, Msi.MsiApplyPatchInstallType.INSTALLTYPE_SINGLE_INSTANCE, commandLine.ToString());
      }
      catch (Exception ex)
      {
        Logging.Log.Logger.Error("Exception occurred while calling MsiRemovePatches() for MSI patch \"{0}\", productCode \"{1}\". Exception: \"{2}\"", patchGuid, productCode, ex.Message);
        Logging.Log.Logger.Error("Stack trace: {0}", Logging.Log.FullStackTrace(ex));
        // This fixed code, one above InstallPatch's, marks an exception in this method.
        result = unchecked((uint)2684354567);
      }

      Logging.Log.Logger.Trace("MsiRemovePatches() result: \"{0}\" (0x{0:x8})", result);
      Logging.Log.Logger.Trace("MSI Message: {0}.", MsiErrorMessage(result));

      if ((uint)1641 == result || (uint)3010 == result)
      {
        Logging.Log.Logger.Trace("MsiRemovePatches returned ERROR_SUCCESS_REBOOT_INITIATED or ERROR_SUCCESS_REBOOT_REQUIRED. Setting the RebootNeeded property.");
        rebootNeeded = true;
        result = 0;
      }
      else
      {
        rebootNeeded = false;
      }

      return result;
    }

    /// <summary>
    /// Commits the open transaction when installSuccessful is true and rolls it back otherwise.
    /// Both branches turn an exception into the same fixed code, fold 1641 and 3010 into 0 with
    /// rebootNeeded, and log the final result.
    /// </summary>
    public static uint EndTransaction(bool installSuccessful, out bool rebootNeeded)
    {
      uint result;

      if (installSuccessful)
      {
        Logging.Log.Logger.Trace("Doing MsiEndTransaction: commit");
        try
        {
          result = MsiEndTransaction(Msi.MsiTransactionState.MSITRANSACTIONSTATE_COMMIT);
        }
        catch (Exception ex2)
        {
          Logging.Log.Logger.Error("Exception occurred while calling MsiEndTransaction(commit): {0}", ex2.Message);
          // Same fixed code as the rollback path, so a logged value alone does not tell a failed
          // commit from a failed rollback.
          result = unchecked((uint)2684354562);
        }

        // A commit can report that a restart is needed; that result becomes 0 before the success
        // check below, so it is logged as a successful commit.
        if ((uint)1641 == result || (uint)3010 == result)
        {
          Logging.Log.Logger.Trace("MsiEndTransaction returned ERROR_SUCCESS_REBOOT_INITIATED or ERROR_SUCCESS_REBOOT_REQUIRED. Setting the RebootNeeded property.");
          rebootNeeded = true;
          result = 0;
        }
        else
        {
          rebootNeeded = false;
        }

        if (0 == result)
        {
          Logging.Log.Logger.Trace("MsiEndTransaction: commit successful");
        }
        else
        {
          Logging.Log.Logger.Error("Error on MsiEndTransaction(): commit: {0} (0x{0:x8})", result);
          Logging.Log.Logger.Error("MSI Message: {0}.", MsiErrorMessage(result));
        }
      }
      else
      {
        try
        {
          Logging.Log.Logger.Trace("MsiEndTransaction: initiating a rollback");
          result = MsiEndTransaction(Msi.MsiTransactionState.MSITRANSACTIONSTATE_ROLLBACK);
        }
        catch (Exception ex)
        {
          Logging.Log.Logger.Error("Exception occurred while calling MsiEndTransaction(rollback): {0}", ex.Message);
          Logging.Log.Logger.Error("Stack trace: {0}", Logging.Log.FullStackTrace(ex));
          result = unchecked((uint)2684354562);
        }

        // Rollback results get the same reboot handling as commit results.
        if ((uint)1641 == result || (uint)3010 == result)
        {
          Logging.Log.Logger.Trace("MsiEndTransaction returned ERROR_SUCCESS_REBOOT_INITIATED or ERROR_SUCCESS_REBOOT_REQUIRED. Setting the RebootNeeded property.");
          rebootNeeded = true;
          result = 0;
        }
        else
        {
          rebootNeeded = false;
        }

        if (0 == result)
        {
          Logging.Log.Logger.Trace("MsiEndTransaction(rollback): successful");
        }
        else
        {
          Logging.Log.Logger.Error("Error on MsiEndTransaction(rollback): {0} (0x{0:x8})", result);
          Logging.Log.Logger.Error("MSI Message: {0}.", MsiErrorMessage(result));
        }

        Logging.Log.Logger.Trace("Install end transaction: end");
      }

      return result;
    }

    /// <summary>
    /// Reads msi.dll's own version through DllGetVersion and returns it as an MsiVersion whose
    /// fourth part is 0, or null when the call throws or returns non-zero.
    /// </summary>
    public static MsiVersion GetMsiVersion()
    {
      var info = new DLLVERSIONINFO();
      // cbSize must hold the struct size, 20 bytes here, before the call, since DllGetVersion
      // reads it to decide what to fill.
      info.cbSize = Marshal.SizeOf(info);

      uint result;
      try
      {
        result = MsiDllGetVersion(ref info);
      }
      catch (Exception e)
      {
        Logging.Log.Logger.Error("Exception occurred while calling MsiDllGetVersion(): \"{0}\".", e.Message);
        Logging.Log.Logger.Error("Stack trace: {0}", Logging.Log.FullStackTrace(e));
        return null;
      }

      if (result != 0)
      {
        Logging.Log.Logger.Trace("MsiDllGetVersion returned the result code: {0} (0x{0:x8}).", result);
        return null;
      }

      // The platform ID is not carried over; MsiVersion gets the major, minor and build numbers
      // plus 0.
      var msiVersion = new MsiVersion(info.dwMajorVersion, info.dwMinorVersion, info.dwBuildNumber, 0);
      return msiVersion;
    }

    /// <summary>
    /// Returns the installed product's version string, or null when the product is not installed
    /// (1605). Throws MsiHelperException for any other non-zero result or for an empty version.
    /// </summary>
    public static string GetInstalledProductVersion(string productCode)
    {
      string version;
      uint result = MsInstaller.MsiGetProductInfo(productCode, MsInstaller.INSTALLPROPERTY_VERSIONSTRING, out version);

      // 1605 is the not-installed case, kept apart from errors so callers can test for null
      // instead of catching an exception.
      if ((uint)1605 == result)
      {
        Logging.Log.Logger.Debug("The product \"{0}\" is not installed.", productCode);
        return null;
      }

      if (result != 0)
      {
        Logging.Log.Logger.Error("Can't get MSI version of product \"{0}\". Error \"{1}\".", productCode, result);
        throw new MsiHelperException(string.Format("Can't get MSI version of product \"{0}\". Error \"{1}\".", productCode, result));
      }

      // A success code with no version text is still treated as an error.
      if (string.IsNullOrEmpty(version))
      {
        Logging.Log.Logger.Error("The MSI version of product \"{0}\" is null or empty.", productCode);
        throw new MsiHelperException(string.Format("The MSI version of product \"{0}\" is null or empty.", productCode));
      }

      return version;
    }
  }
}
