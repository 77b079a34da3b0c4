using System;
using System.Text;
using System.Runtime.InteropServices;

namespace torneTec.SetupGen.Helpers.MsInstallerInterface
{
    public static class MsInstallerComInterop
    {
        /// <summary>
        /// Combine one base level (0 to 5) with the high option bits, e.g. INSTALLUILEVEL_BASIC |
        /// INSTALLUILEVEL_HIDECANCEL = 0x23. The base levels are counts, not bits, so two of them
        /// must not be OR-ed.
        /// </summary>
        [Flags]
        public enum INSTALLUILEVEL : int
        {
            INSTALLUILEVEL_NOCHANGE = 0,   // UI level is unchanged
            INSTALLUILEVEL_DEFAULT = 1,   // default UI is used
            INSTALLUILEVEL_NONE = 2,   // completely silent installation
            INSTALLUILEVEL_BASIC = 3,   // simple progress and error handling
            INSTALLUILEVEL_REDUCED = 4,   // authored UI, wizard dialogs suppressed
            INSTALLUILEVEL_FULL = 5,   // authored UI with wizards, progress, errors
            INSTALLUILEVEL_ENDDIALOG = 0x0080, // display success/failure dialog at end of install
            INSTALLUILEVEL_PROGRESSONLY = 0x0040, // display only progress dialog
            INSTALLUILEVEL_HIDECANCEL = 0x0020, // do not display the cancel button in basic UI
            INSTALLUILEVEL_SOURCERESONLY = 0x0100, // force display of source resolution even if quiet
        };

        // Install level values and descriptions
        public enum InstallLevel : int
        {
            INSTALLLEVEL_DEFAULT = 0,   // install all features with Level field > 0 and less than or equal to the PolicyFeatureLevel property
            INSTALLLEVEL_MINIMUM = 1,
            INSTALLLEVEL_MAXIMUM = 0xFFFF,  // install all features regardless of install level
        };

        /// <summary>
        /// The message type is a code in the top byte, e.g. INSTALLMESSAGE_PROGRESS 0x0A000000
        /// &gt;&gt; 24 = 10. Types are distinct values, not bits, so compare them after masking
        /// 0xFF000000; FATALEXIT is 0, so HasFlag on it is always true.
        /// </summary>
        [Flags]
        public enum MsiInstallMessage : int
        {
            INSTALLMESSAGE_FATALEXIT = 0x00000000, // premature termination, possibly fatal OOM
            INSTALLMESSAGE_ERROR = 0x01000000, // formatted error message, userhandled only during sequence execution
            INSTALLMESSAGE_WARNING = 0x02000000, // formatted warning message, user handled only during sequence execution
            INSTALLMESSAGE_USER = 0x03000000, // user request message, userhandled only during sequence execution
            INSTALLMESSAGE_INFO = 0x04000000, // informative message for log
            INSTALLMESSAGE_FILESINUSE = 0x05000000, // list of files in use that need to be replaced, userhandled only during sequence execution
            INSTALLMESSAGE_RESOLVESOURCE = 0x06000000, // request to determine a valid source location, userhandled only during sequence execution
            INSTALLMESSAGE_OUTOFDISKSPACE = 0x07000000, // insufficient disk space, userhandled only during sequence execution
            INSTALLMESSAGE_ACTIONSTART = 0x08000000, // sent prior to performing any action in the sequence
            INSTALLMESSAGE_ACTIONDATA = 0x09000000, // sent as information about an action as it happens
            INSTALLMESSAGE_PROGRESS = 0x0A000000, // numbers used for various sorts of progress information
            INSTALLMESSAGE_COMMONDATA = 0x0B000000, // UI related information
            INSTALLMESSAGE_INITIALIZE = 0x0C000000, // prepare for progress
            INSTALLMESSAGE_TERMINATE = 0x0D000000, // complete progress
            INSTALLMESSAGE_SHOWDIALOG = 0x0E000000, // sent prior to display or authored dialog or wizard
            INSTALLMESSAGE_RMFILESINUSE = 0x19000000, // sent when files are in use and Restart Manager is handling the files in use
            INSTALLMESSAGE_INSTALLSTART = 0x1A000000,
            INSTALLMESSAGE_INSTALLEND = 0x1B000000, // sent when the installation is complete
        }

        public enum MsiTransactionAttributes : uint
        {
            /// <summary>
            /// Used when a transaction is closed current transaction(eUIMode MSITRANSACTION_CLOSE_EXISTING_EMBEDDEDUI) and the
            /// transaction was setup with no associated UI control(hwndParent=NULL) or the transaction is not setup with enough
            /// information to construct a valid UI control(szDialog, szIconm or szCaption is not specified).
            /// </summary>
            MSITRANSACTION_CLOSE_EXISTING_EMBEDDEDUI = 0x00000000,

            /// <summary>
            /// Used when a nested transaction is opened(eUIMode = MSITRANSACTION_CHAIN_EMBEDDEDUI) and the current
            /// Installer embedded UI control should not be shared with the nested transaction.
            /// </summary>
            MSITRANSACTION_CHAIN_EMBEDDEDUI = 0x00000001,

            /// <summary>
            /// Used when a new transaction join an exsting transaction(eUIMode = MSITRANSACTION_JOIN_EXISTING_EMBEDDEDUI) and the
            /// Installer embedded UI window handle and callback routine should be used for the lifetime of the new transaction.
            /// </summary>
            MSITRANSACTION_JOIN_EXISTING_EMBEDDEDUI = 0x00000002
        }

        public enum MsiTransactionState : uint
        {
            MSITRANSACTIONSTATE_ROLLBACK = 0,
            MSITRANSACTIONSTATE_COMMIT = 1
        }

        // Installed State values and descriptions
        public enum MsiInstallState : int
        {
            INSTALLSTATE_LOCAL = 3,  // feature is installed local
            INSTALLSTATE_ABSENT = 2,  // feature is uninstalled
            INSTALLSTATE_SOURCE = 4,   // run from source, CD or net
            INSTALLSTATE_DEFAULT = 5,   // use default, local or source
            // ADVERTISED is only known passed as parameter, never returned from INSTALLSTATE values
            INSTALLSTATE_ADVERTISED = 1,   // advertised feature
        };

        /// <summary>
        /// Bits combine, e.g. FileOlderVersion | MachineData | UserData | Shortcut = 0x4 + 0x80 +
        /// 0x100 + 0x200 = 0x384.
        /// </summary>
        [Flags]
        public enum Reinstallmode : int
        {
            Repair = 0x00000001,
            FileMissing = 0x00000002,   // reinstall if file is missing
            FileOlderVersion = 0x00000004,   // reinstall if file is an older version
            FileEqualVersion = 0x00000008,   // reinstall if file is equal or older version
            FileExact = 0x00000010,   // reinstall if file is not exact version
            FileVerify = 0x00000020,   // reinstall, verify each file
            FileReplace = 0x00000040,   // unconditional reinstall, ignore version
            MachineData = 0x00000080,   // rewrite system specific information
            UserData = 0x00000100,   // rewrite user specific information (per user reinstall: overrides the override flag)
            Shortcut = 0x00000200,   // recreate shortcuts and icons
            Package = 0x00000400,    // force re-cache of install package (path is to the local database copy)
        }

        // Log modes
        [Flags]
        public enum MsiEnableLogMode : uint
        {
            /// <summary>
            /// Each bit is 1 &lt;&lt; (message type &gt;&gt; 24): INSTALLMESSAGE_ACTIONSTART
            /// 0x08000000 gives 1 &lt;&lt; 8.
            /// </summary>
            INSTALLLOGMODE_FATALEXIT = 1 << 0, // Fatal exit information
            INSTALLLOGMODE_ERROR = 1 << 1, // Error messages
            INSTALLLOGMODE_WARNING = 1 << 2, // Warning messages
            INSTALLLOGMODE_USER = 1 << 3, // User requests
            INSTALLLOGMODE_INFO = 1 << 4, // Informative messages
            INSTALLLOGMODE_RESOLVESOURCE = 1 << 6, // Resolve source
            INSTALLLOGMODE_OUTOFDISKSPACE = 1 << 7, // Out of disk space
            INSTALLLOGMODE_ACTIONSTART = 1 << 8, // Action start
            INSTALLLOGMODE_ACTIONDATA = 1 << 9, // Action info
            INSTALLLOGMODE_COMMONDATA = 1 << 11, // UI info
            INSTALLLOGMODE_PROPERTYDUMP = 1 << 10, // Property logging
            INSTALLLOGMODE_VERBOSE = 1 << 12, // Verbose info
            INSTALLLOGMODE_EXTRADEBUG = 1 << 13, // Extra debugging info
            INSTALLLOGMODE_LOGONLYONERROR = 1 << 14, // Log on error

            /// <summary>
            /// These reuse bits 10 to 14 of the modes above (PROGRESS equals PROPERTYDUMP,
            /// INITIALIZE equals VERBOSE and so on), so setting one sets its twin and the names
            /// cannot be told apart in a mask.
            /// </summary>
            INSTALLLOGMODE_PROGRESS = 1 << 10, // Progress bar messages
            INSTALLLOGMODE_INITIALIZE = 1 << 12, // Logging of installer startup
            INSTALLLOGMODE_TERMINATE = 1 << 13, // Logging of installer shutdown
            INSTALLLOGMODE_SHOWDIALOG = 1 << 14, // Logging of dialog sequence

            INSTALLLOGMODE_FILESINUSE = 1 << 5, // Deprecated
            INSTALLLOGMODE_RMFILESINUSE = 1 << 25, // Support for restart manager
            INSTALLLOGMODE_INSTALLSTART = 1 << 26, // Logging of install start time
            INSTALLLOGMODE_INSTALLEND = 1 << 27, // Logging of install stop time
        }

        // Log attributes
        [Flags]
        public enum LogAttributes : uint
        {
            /// <summary>
            /// APPEND is zero: it is what you get with no bits set, and HasFlag(APPEND) is always
            /// true. FLUSHEACHLINE is the only real bit.
            /// </summary>
            INSTALLLOGATTRIBUTES_APPEND = 0x00000000, // Append to existing log file
            INSTALLLOGATTRIBUTES_FLUSHEACHLINE = 1 << 0, // Flush log buffer after each message
        }

        public static string INSTALLPROPERTY_INSTALLEDPRODUCTNAME = "InstalledProductName";
        public static string INSTALLPROPERTY_VERSIONSTRING = "VersionString";
        public static string INSTALLPROPERTY_HELPLINK = "HelpLink";
        public static string INSTALLPROPERTY_HELPTELEPHONE = "HelpTelephone";
        public static string INSTALLPROPERTY_INSTALLLOCATION = "InstallLocation";
        public static string INSTALLPROPERTY_INSTALLSOURCE = "InstallSource";
        public static string INSTALLPROPERTY_INSTALLDATE = "InstallDate";
        public static string INSTALLPROPERTY_PUBLISHER = "Publisher";
        public static string INSTALLPROPERTY_LOCALPACKAGE = "LocalPackage";
        public static string INSTALLPROPERTY_URLINFOABOUT = "URLInfoAbout";
        public static string INSTALLPROPERTY_URLUPDATEINFO = "URLUpdateInfo";
        public static string INSTALLPROPERTY_VERSIONMINOR = "VersionMinor";
        public static string INSTALLPROPERTY_VERSIONMAJOR = "VersionMajor";
        public static string INSTALLPROPERTY_PRODUCTID = "ProductID";
        public static string INSTALLPROPERTY_REGCOMPANY = "RegCompany";
        public static string INSTALLPROPERTY_REGOWNER = "RegOwner";
        public static string INSTALLPROPERTY_UNINSTALLABLE = "Uninstallable";
        /// <summary>
        /// Equal by value to INSTALLPROPERTY_PATCHSTATE.
        /// </summary>
        public static string INSTALLPROPERTY_PRODUCTSTATE = "State";
        public static string INSTALLPROPERTY_PATCHSTATE = "State";
        public static string INSTALLPROPERTY_PATCHTYPE = "PatchType";
        public static string INSTALLPROPERTY_LUAENABLED = "LUAEnabled";
        public static string INSTALLPROPERTY_DISPLAYNAME = "DisplayName";
        public static string INSTALLPROPERTY_MOREINFOURL = "MoreInfoURL";

        /// <summary>
        /// With ExactSpelling the Unicode W suffix must be part of EntryPoint; functions without
        /// string arguments, such as MsiEndTransaction, have none.
        /// </summary>
        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "MsiBeginTransactionW")]
        public static extern uint MsiBeginTransaction(
            String transactionName,
            MsiTransactionAttributes transactionAttributes,
            out uint transactionID,
            out IntPtr changeOfOwnerEvent
        );

        /// <summary>
        /// Commits or rolls back the transaction begun by MsiBeginTransaction.
        /// </summary>
        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "MsiEndTransaction")]
        public static extern uint MsiEndTransaction(MsiTransactionState transactionState);

        /// <summary>
        /// Returns 0 on success, otherwise a Windows Installer error code; 3010 means success with
        /// a reboot required, so a test for 0 alone counts it as failure.
        /// </summary>
        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "MsiInstallProductW")]
        public static extern uint MsiInstallProduct(String packagePath, string commandLine);

        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "MsiReinstallProductW")]
        public static extern uint MsiReinstallProduct(string productCode, Reinstallmode reinstallMode);

        /// <summary>
        /// installState applies to the whole product; INSTALLSTATE_ABSENT removes it.
        /// </summary>
        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "MsiConfigureProductW")]
        public static extern uint MsiConfigureProduct(string product, InstallLevel installLevel, MsiInstallState installState);

        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "MsiConfigureProductExW")]
        public static extern uint MsiConfigureProductEx(string product, InstallLevel installLevel, MsiInstallState installState, string commandLine);

        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "MsiConfigureFeatureW")]
        public static extern uint MsiConfigureFeature(string product, string feature, MsiInstallState installState);

        // UI handler stuff
        [DllImport("msi.dll", SetLastError = true, EntryPoint = "MsiSetInternalUI")]
        public static extern int MsiSetInternalUI(INSTALLUILEVEL dwUILevel, ref IntPtr phWnd);

        // Filename can be null or empty.
        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "MsiEnableLogW")]
        public static extern uint MsiEnableLog(MsiEnableLogMode logMode, string logFile, LogAttributes attributes);

        [DllImport("msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode, EntryPoint = "MsiGetProductInfoW")]
        private static extern uint __MsiGetProductInfo(string product, string property, StringBuilder value, ref uint valueCapacity);

        /// <summary>
        /// Reads one product property into value. The first try uses 512 characters; on
        /// ERROR_MORE_DATA the buffer grows and the call is repeated once. value is assigned
        /// whatever ret is, so ret (0 on success) must be checked before using it.
        /// </summary>
        public static uint MsiGetProductInfo(string product, string property, out string value)
        {
            uint ret = 0;
            StringBuilder sb = new StringBuilder(512);
            // valueCapacity counts characters, including the terminator on input.
            uint length = Convert.ToUInt32(sb.Capacity);
            ret = __MsiGetProductInfo(product, property, sb, ref length);
            if (ret == 234) //ERROR_MORE_DATA
            {
                // According to MSDN, when ERROR_MORE_DATA is returned the valueCapacity parameter will not include the terminating null character
                length = length + 1;
                // E.g. a 700-character value: the first call reports 700, capacity becomes 701 and
                // the second call fits it with its terminator.
                sb.Capacity = (int)length;
                ret = __MsiGetProductInfo(product, property, sb, ref length);
            }
            value = sb.ToString();
            return ret;
        }

        /// <summary>
        /// Closes every MSI handle this process holds and returns how many were still open; handles
        /// held elsewhere become invalid.
        /// </summary>
        [DllImport("msi.dll", ExactSpelling = true, EntryPoint = "MsiCloseAllHandles")]
        public static extern uint MsiCloseAllHandles();
    }// class MsInstallerComInterop
}// namespace torneTec.SetupGen.Helpers.MsInstallerInterface
