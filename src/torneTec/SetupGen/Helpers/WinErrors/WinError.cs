namespace torneTec.SetupGen.Helpers.WinErrors
{
  /// <summary>
  /// Windows and Windows Installer error codes plus setup-specific ones.
  /// </summary>
  public static class WinError
  {
    // Setup specific errors, base number 0xA0000000 plus index
    public const uint ERROR_MsiBeginTransaction_FAILED = 0xA0000000u + 1;
    /// <summary>
    /// Setup codes start at 0xA0000000 so they cannot collide with system codes; the index gives
    /// each MSI call's failure its own code, for example 0xA0000002 for the end-transaction
    /// failure.
    /// </summary>
    public const uint ERROR_MsiEndTransaction_FAILED = 0xA0000000u + 2;
    /// <summary>
    /// Kept as uint because 0xA0000000 and above do not fit in a signed int.
    /// </summary>
    public const uint ERROR_MsiInstallProduct_FAILED = 0xA0000000u + 3;
    public const uint ERROR_MsiRepair_FAILED = 0xA0000000u + 4;
    public const uint ERROR_MsiUninstallProduct_FAILED = 0xA0000000u + 5;
    public const uint ERROR_MsiApplyPatch_FAILED = 0xA0000000u + 6;
    /// <summary>
    /// Add new setup codes with the next index, 8.
    /// </summary>
    public const uint ERROR_MsiRemovePatch_FAILED = 0xA0000000u + 7;

    // Win errors
    /// <summary>
    /// The operation completed successfully.
    /// </summary>
    public const uint ERROR_SUCCESS = 0;

    /// <summary>
    /// The system cannot find the file specified.
    /// </summary>
    public const uint ERROR_FILE_NOT_FOUND = 2;

    /// <summary>
    /// Access is denied.
    /// </summary>
    public const uint ERROR_ACCESS_DENIED = 5;

    /// <summary>
    /// The handle is invalid.
    /// </summary>
    public const uint ERROR_INVALID_HANDLE = 6;

    /// <summary>
    /// A device attached to the system is not functioning.
    /// </summary>
    public const uint ERROR_GEN_FAILURE = 31;

    /// <summary>
    /// The parameter is incorrect.
    /// </summary>
    public const uint ERROR_INVALID_PARAMETER = 87;

    /// <summary>
    /// More data is available returend after call
    /// </summary>
    public const uint ERROR_MORE_DATA = 234;

    // MSI Install errors, see also http://msdn2.microsoft.com/en-gb/library/aa376931.aspx

    // Installer service could not be accessed.
    public const uint ERROR_INSTALL_SERVICE_FAILURE = 1601;

    // Cancelled by user.
    public const uint ERROR_INSTALL_USEREXIT = 1602;

    // Fatal error during installation.
    public const uint ERROR_INSTALL_FAILURE = 1603;

    // Installation suspended, incomplete.
    public const uint ERROR_INSTALL_SUSPEND = 1604;

    // Unknown product.
    public const uint ERROR_UNKNOWN_PRODUCT = 1605;
    
    // Unknown property.
    public const uint ERROR_UNKNOWN_PROPERTY  = 1608;
    
    // Installer has not been initialized.
    public const uint ERROR_BAD_CONFIGURATION  = 1610;
    
    // Another installation is already in progress. Complete that installation before proceeding with this install.
    public const uint ERROR_INSTALL_ALREADY_RUNNING  = 1618;
    
    // Installation failed. Check log.
    public const uint ERROR_FUNCTION_FAILED = 1627;
    
    // Could not open patch file.
    public const uint ERROR_PATCH_PACKAGE_OPEN_FAILED = 1635;
    
    // Patch invalid.
    public const uint ERROR_PATCH_PACKAGE_INVALID = 1636;
    
    // Patch package not supported.
    public const uint ERROR_PATCH_PACKAGE_UNSUPPORTED = 1637;

    // The system will now be restarted
    public const uint ERROR_SUCCESS_REBOOT_INITIATED = 1641;

    // A restart is required for the complete installation to run.
    public const uint ERROR_SUCCESS_REBOOT_REQUIRED = 3010;
    
    // No reboot is required.
    public const uint ERROR_SUCCESS_RESTART_REQUIRED = 3011;

    // The installer has initiated a restart. This error indicates that a reboot of the system was initiated.
    public const uint ERROR_FAIL_REBOOT_REQUIRED = 3017;

    // The required restart has been initiated. The restart must complete before installation can proceed.
    public const uint ERROR_FAIL_REBOOT_INITIATED = 3018;

    // Product patch not applied.
    public const uint ERROR_PATCH_REMOVAL_UNSUPPORTED = 1646;
    
    // This patch is not applied to this product.
    public const uint ERROR_UNKNOWN_PATCH = 1647;
    
    // No valid sequence information could be determined.
    public const uint ERROR_PATCH_NO_SEQUENCE = 1648;

    //Patch removal was disallowed by policy.
    public const uint ERROR_PATCH_REMOVAL_DISALLOWED = 1649;

    //The XML patch data is invalid.
    public const uint ERROR_INVALID_PATCH_XML = 1650;

    // Patching a managed advertised product is not supported.
    public const uint ERROR_PATCH_MANAGED_ADVERTISED_PRODUCT = 1651;

    // Windows Installer is not accessible when the computer is in Safe Mode. Exit Safe Mode and try again or try repairing Windows Installer.
    public const uint ERROR_INSTALL_SERVICE_SAFEBOOT = 1652;

    // An error occurred that caused rollback to be turned off during this transaction. Complete this installation or patch to repair problems related to this error.
    public const uint ERROR_ROLLBACK_DISABLED = 1653;
  }
}
