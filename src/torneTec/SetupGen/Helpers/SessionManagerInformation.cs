/*
 * Checks the lock conditions of a patch description against the installation sets that the
 * SessionManager adaption reports. CheckLockConditions is the entry point. On first use it calls
 * InitializeSessionmanagerInfo, which validates the SessionManager version, loads the sets through
 * InstallationInformation, logs them and clamps negative product version parts to zero. Only then
 * does it store the list and raise the initialized flag. Both static fields are shared by every
 * caller, so one successful load serves all later checks. A failed version check leaves the flag
 * false, so the next call tries again. Each check walks sets, then products, and the lock level
 * and action pick a branch that either returns at once or updates a pending result.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;

using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.InstallationInformationAdapter;
using torneTec.SetupGen.Helpers.Arp;
using torneTec.SetupGen.Helpers.SessionManagerConnector;

namespace torneTec.SetupGen.Helpers
{
  public static class SessionManagerInformation
  {
    private static MsiVersion sessionManagerVersion;
    public static MsiVersion SessionManagerVersion
    {
      get { return sessionManagerVersion; }
      private set { sessionManagerVersion = value; }
    }

    /// <summary>
    /// Stays false until InitializeSessionmanagerInfo has read and logged every set without an
    /// exception. A failed version check does not raise it.
    /// </summary>
    private static bool isInitialized = false;
    private static bool IsInitialized
    {
      get { return isInitialized; }
      set { isInitialized = value; }
    }

    /// <summary>
    /// Null before the first load. It becomes an empty list after a failed version check and the
    /// InstallationInformation list after a successful load.
    /// </summary>
    private static IList<InstallationSet> installedSets;
    public static IList<InstallationSet> InstalledSets
    {
      get { return installedSets; }
      private set { installedSets = value; }
    }
    #region "Public functions"
    /// <summary>
    /// Returns true when the installed state satisfies the lock and false when it does not, when
    /// the level or action is unknown, or when SessionManager data is missing. Loading errors are
    /// rethrown rather than turned into false. The lock version is expanded with
    /// Text.ShortVersionStringToFullVersionString and parsed with System.Version before anything
    /// else, so a malformed lockXmlVersion throws even when nothing is installed.
    /// </summary>
    public static bool CheckLockConditions(ArpMainEntry arpMainEntry, string lockEnumAction, string lockEnumLevel, string lockUniqueName, string lockSetupGuid, string lockXmlVersion)
    {
      //translate version from xml descr to full version according to "HowToDetermineImInstVarsF.pdf"
      var lockFullVersion = new Version(Text.ShortVersionStringToFullVersionString(lockXmlVersion));
      var reason = string.Empty;
      var curInstShortGuid = "00000000-0000-0000-0000-00000000000";
      // Later set to lockSetupGuid minus its last character, and each set's GUID is cut the same
      // way. For example "ABCD1" gives "ABCD", so set GUIDs that differ only in their final
      // character count as the same setup.
      var lockShortGuid = "00000000-0000-0000-0000-00000000000";
      // The result returned when no branch returns early. It starts false, so with no installed
      // sets, or no set that has products, the method returns false whatever the action. Otherwise
      // the last branch that assigned it decides.
      var checkResult = false;
      // Braces are stripped from both ends of the ARP key name and the main product code before
      // they are compared below.
      char[] charsToTrim = { '{', '}' };

      //if necessary: get information about installed torneTec products, out of adaption.dll provided by SessionManager
      if (!IsInitialized)
        InitializeSessionmanagerInfo();

      //get list of installed InstallationSets
      var installedSets = InstalledSets;

      //setup short guid is the same for all instances for a setup
      if (!string.IsNullOrEmpty(lockSetupGuid))
        lockShortGuid = lockSetupGuid.Substring(0, lockSetupGuid.Length - 1);

      // Checked after the lazy load above: if the load stopped at the version check, the set list
      // is empty and every lock is reported as not satisfied.
      if (!IsInitialized)
      {
        Log.Logger.Error("SessionmanagerInfo could not be initialized.");
        return false;
      }
      Log.Logger.Trace("Checking Locks: Level: {0}, Action: {1}", lockEnumLevel, lockEnumAction);

      foreach (var curInstSet in installedSets)
      {
        // A null entry from SessionManager is skipped instead of failing the whole check.
        if (curInstSet == null)
        {
          Log.Logger.Trace("Ingoring invalid installation set from SessionManager.");
          continue;
        }

        if (!string.IsNullOrEmpty(curInstSet.Guid))
          curInstShortGuid = curInstSet.Guid.Substring(0, curInstSet.Guid.Length - 1);

        Log.Logger.Trace("curInstShortGuid: {0}", curInstShortGuid);

        var productUniqueName = string.Empty;
        var mainProductCode = string.Empty;

        // Both values are filled only when the ARP entry has a main product code. Otherwise they
        // stay empty and the skip test below is false.
        if (!string.IsNullOrEmpty(arpMainEntry.MainProductCode))
        {
          productUniqueName = arpMainEntry.ArpRegistryKeyName.Trim(charsToTrim);
          mainProductCode = arpMainEntry.MainProductCode.Trim(charsToTrim);
        }

        // Skips sibling instances of the setup being patched. These are sets whose short GUID
        // prefixes the main product code but whose GUID is not the ARP registry key name, so only
        // the matching instance is checked.
        if (!string.IsNullOrEmpty(arpMainEntry.MainProductCode) &&
          (mainProductCode.StartsWith(curInstShortGuid, StringComparison.OrdinalIgnoreCase) && !curInstSet.Guid.Equals(productUniqueName, StringComparison.OrdinalIgnoreCase)))
        {
          Log.Logger.Trace("Ingore checking this instance: {0}", curInstSet.Guid);
          continue;
        }

        // Inside the switch below, continue moves to the next product of this set and break only
        // leaves the switch. A set with no products is never checked at any level.
        foreach (var curInstProduct in curInstSet.Products)
        {
          string producdFullVersion;
          if (curInstProduct.MajorVersion == 0)
            producdFullVersion = Text.ShortVersionStringToFullVersionString(curInstProduct.Version);
          else
            producdFullVersion = string.Format("{0}.{1}.{2}.{3}", curInstProduct.MajorVersion.ToString(), curInstProduct.MinorVersion.ToString(), curInstProduct.MaintenanceVersion.ToString(), curInstProduct.BuildVersion.ToString());

          var sb = new StringBuilder();

          //get action to be checked
          switch (lockEnumLevel)
          {
            // Setup level looks only at short GUIDs, so each product of a set gives the same
            // answer. The lock's unique name and version play no part here.
            case "Setup":
              switch (lockEnumAction)
              {
                case "Installed":
                  // Installed returns true for the first set whose short GUID matches.
                  // Non-matching sets leave checkResult untouched, so with no match the method
                  // ends with false.
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase))
                  {
                    Log.Logger.Trace("Found Level: {0}, Action: {1}", lockSetupGuid, lockEnumAction);
                    return true;
                  }
                  else
                  {
                    continue;
                  }
                case "NotInstalled":
                  // NotInstalled fails at once when any set belongs to the locked setup. Otherwise
                  // it records true and keeps scanning.
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase))
                  {
                    Log.Logger.Warn("Found Level: {0}, Action: {1}", lockSetupGuid, lockEnumAction);
                    return false;
                  }
                  else
                  {
                    // another setup is installed, this cannot lock us
                    checkResult = true;
                    continue;
                  }
                // An action that is unknown for this level stops the whole check with false. The
                // reason is only logged.
                default:
                  reason = string.Format("Error in PatchDescription.xml: Action: {0} not allowed in Level: {1}", lockEnumAction, lockEnumLevel);
                  sb.Append(reason);
                  Log.Logger.Error(reason);
                  return false;
              }

            // Product level needs both unique names. An empty one on either side ends the check
            // with false, not just for this product. Unique names are compared ordinally and
            // case-sensitively, unlike the GUIDs.
            case "Product":
              if (string.IsNullOrEmpty(curInstProduct.UniqueName))
              {
                Log.Logger.Error("Missing SessionManager information: UniqueName in {0}", curInstProduct);
                return false;
              }
              if (string.IsNullOrEmpty(lockUniqueName))
              {
                Log.Logger.Error("Missing Lock information: UniqueName in {0}", curInstProduct);
                return false;
              }

              switch (lockEnumAction)
              {
                // Lock version is the expanded lockFullVersion, compared with each extension's
                // full version.
                case "ExactVersion":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase) && curInstProduct.UniqueName.Equals(lockUniqueName))
                  {
                    foreach (var extension in curInstProduct.Extensions)
                    {
                      string instProdExtFullVersion;
                      if (extension.MajorVersion == 0)
                        instProdExtFullVersion = Text.ShortVersionStringToFullVersionString(extension.Version);
                      else
                        instProdExtFullVersion = string.Format("{0}.{1}.{2}.{3}", extension.MajorVersion, extension.MinorVersion, extension.MaintenanceVersion, extension.BuildVersion);

                      var instProdExtFullVersionStr = new Version(instProdExtFullVersion);

                      if (instProdExtFullVersionStr.CompareTo(lockFullVersion) == 0)
                      {
                        Log.Logger.Trace("Found Level: {0}, Action: {1}", lockEnumLevel, lockEnumAction);
                        return true;
                      }

                      // Being reached means the product matched but this extension did not, so a
                      // pending true from an earlier product is overwritten.
                      checkResult = false;
                    }
                  }
                  else
                    continue;
                  break;

                case "LSVersion":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase) && curInstProduct.UniqueName.Equals(lockUniqueName))
                  {
                    foreach (var extension in curInstProduct.Extensions)
                    {
                      string curCompFullVersion;
                      if (extension.MajorVersion == 0)
                        curCompFullVersion = Text.ShortVersionStringToFullVersionString(extension.Version);
                      else
                        curCompFullVersion = string.Format("{0}.{1}.{2}.{3}", extension.MajorVersion, extension.MinorVersion, extension.MaintenanceVersion, extension.BuildVersion);

                      var curCompFullVersionStr = new Version(curCompFullVersion);

                      if (curCompFullVersionStr.CompareTo(lockFullVersion) >= 0)
                      {
                        Log.Logger.Trace("Found: {0}, Action: {1}", lockEnumLevel, lockEnumAction);
                        return true;
                      }

                      checkResult = false;
                    }
                  }
                  else
                    continue;
                  break;

                case "MSVersion":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase))
                  {
                    if (curInstProduct.UniqueName.Equals(lockUniqueName))
                    {
                      foreach (var extension in curInstProduct.Extensions)
                      {
                        string curCompFullVersion;
                        if (extension.MajorVersion == 0)
                          curCompFullVersion = Text.ShortVersionStringToFullVersionString(extension.Version);
                        else
                          curCompFullVersion = string.Format("{0}.{1}.{2}.{3}", extension.MajorVersion, extension.MinorVersion, extension.MaintenanceVersion, extension.BuildVersion);

                        var curCompFullVersionStr = new Version(curCompFullVersion);

                        if (curCompFullVersionStr.CompareTo(lockFullVersion) > 0)
                        {
                          Log.Logger.Warn("Found Level: {0}, Action: {1}", lockEnumLevel, lockEnumAction);
                          return false;
                        }

                        checkResult = true;
                      }
                    }
                    else
                      checkResult = true;
                  }
                  else
                    checkResult = true;
                  break;

                // Fails as soon as the named product exists in the locked setup, whatever its
                // version. Any other product records true.
                case "NotInstalled":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase))
                  {
                    if (curInstProduct.UniqueName.Equals(lockUniqueName))
                    {
                      Log.Logger.Warn("Found Level: {0}, Action: {1}", lockEnumLevel, lockEnumAction);
                      return false;
                    }
                    else
                    {
                      checkResult = true;
                    }
                  }
                  else
                  {
                    checkResult = true;
                  }
                  break;

                // Returns true for the first matching product. Others leave checkResult unchanged,
                // so the method ends false if none matches.
                case "Installed":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase) && curInstProduct.UniqueName.Equals(lockUniqueName))
                  {
                    Log.Logger.Trace("Found Level: {0}, LevelAction {1}", lockEnumLevel, lockEnumAction);
                    return true;
                  }
                  else
                    continue;

                default:
                  reason = string.Format("Error in PatchDescription.xml: Action: {0} not allowed in Level: {1}", lockEnumAction,
                                         lockEnumLevel);
                  sb.Append(reason);
                  Log.Logger.Error(reason);
                  return false;
              }
              break;

            // Patch level compares extension versions of every product in the locked setup. The
            // lock's unique name is not checked here. Products without extensions are skipped.
            case "Patch":
              switch (lockEnumAction)
              {
                case "Installed":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase))
                  {
                    // A null or empty extension list skips the product before the loop, so
                    // Installed cannot succeed through it.
                    if (curInstProduct.Extensions == null || curInstProduct.Extensions.Count < 1)
                    {
                      Log.Logger.Trace("Product: <{0}> has no extensions .", curInstProduct.UniqueName);
                      continue;
                    }

                    foreach (var extension in curInstProduct.Extensions)
                    {
                      string extVersion;
                      if (extension.MajorVersion == 0)
                        extVersion = Text.ShortVersionStringToFullVersionString(extension.Version);
                      else
                        extVersion = string.Format("{0}.{1}.{2}.{3}", extension.MajorVersion, extension.MinorVersion, extension.MaintenanceVersion, extension.BuildVersion);

                      var extensionVersionStr = new Version(extVersion);

                      // An exact match on any extension means the patch is installed. Otherwise
                      // the loop ends without changing checkResult.
                      if (extensionVersionStr.CompareTo(lockFullVersion) == 0)
                      {
                        Log.Logger.Trace("Found Level: {0}, Action: {1}", lockEnumLevel, lockEnumAction);
                        return true;
                      }
                    }
                  }
                  else
                  {
                    continue;
                  }
                  break;

                case "NotInstalled":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase))
                  {
                    // A product with no extensions counts as having no patch and records true.
                    if (curInstProduct.Extensions == null || curInstProduct.Extensions.Count < 1)
                    {
                      Log.Logger.Trace("OK: No extension installed for Product: {0}.", curInstProduct.UniqueName);

                      checkResult = true;
                      continue;
                    }
                    foreach (var extension in curInstProduct.Extensions)
                    {
                      string curCompFullVersion;
                      if (extension.MajorVersion == 0)
                        curCompFullVersion = Text.ShortVersionStringToFullVersionString(extension.Version);
                      else
                        curCompFullVersion = string.Format("{0}.{1}.{2}.{3}", extension.MajorVersion, extension.MinorVersion, extension.MaintenanceVersion, extension.BuildVersion);

                      var curCompFullVersionStr = new Version(curCompFullVersion);

                      if (curCompFullVersionStr.CompareTo(lockFullVersion) == 0)
                      {
                        Log.Logger.Warn("Found Level: {0}, Action: {1}", lockEnumLevel, lockEnumAction);

                        return false;
                      }

                      checkResult = true;
                    }
                  }
                  else
                    checkResult = true;

                  break; ;

                // Uses the same test as NotInstalled above: any extension exactly at the lock
                // version fails the check.
                case "NotExactVersion":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase))
                  {
                    if (curInstProduct.Extensions == null || curInstProduct.Extensions.Count < 1)
                    {
                      Log.Logger.Trace("OK: No extension installed for Product: {0}.", curInstProduct.UniqueName);

                      checkResult = true;
                      continue;
                    }

                    foreach (var extension in curInstProduct.Extensions)
                    {
                      string curCompFullVersion;
                      if (extension.MajorVersion == 0)
                        curCompFullVersion = Text.ShortVersionStringToFullVersionString(extension.Version);
                      else
                        curCompFullVersion = string.Format("{0}.{1}.{2}.{3}", extension.MajorVersion, extension.MinorVersion, extension.MaintenanceVersion, extension.BuildVersion);

                      var curCompFullVersionStr = new Version(curCompFullVersion);

                      if (curCompFullVersionStr.CompareTo(lockFullVersion) == 0)
                      {
                        Log.Logger.Warn("Found Level: {0}, Action: {1}", lockEnumLevel, lockEnumAction);

                        return false;
                      }

                      checkResult = true;
                    }
                  }
                  else
                  {
                    checkResult = true;
                  }

                  break;

                // Fails if any extension is newer than the lock version. Equal or older versions
                // record true.
                case "MSVersion":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase))
                  {
                    if (curInstProduct.Extensions == null || curInstProduct.Extensions.Count < 1)
                    {
                      Log.Logger.Trace("OK: No extension installed for Product: {0}.", curInstProduct.UniqueName);

                      checkResult = true;
                      continue;
                    }
                    foreach (var extension in curInstProduct.Extensions)
                    {
                      string curCompFullVersion;
                      if (extension.MajorVersion == 0)
                        curCompFullVersion = Text.ShortVersionStringToFullVersionString(extension.Version);
                      else
                        curCompFullVersion = string.Format("{0}.{1}.{2}.{3}", extension.MajorVersion, extension.MinorVersion, extension.MaintenanceVersion, extension.BuildVersion);

                      var curCompFullVersionStr = new Version(curCompFullVersion);

                      if (curCompFullVersionStr.CompareTo(lockFullVersion) > 0)
                      {
                        Log.Logger.Warn("Found Level: {0}, Action: {1}", lockEnumLevel, lockEnumAction);

                        return false;
                      }

                      checkResult = true;
                    }
                  }
                  else
                    checkResult = true;

                  break;

                case "LSVersion":
                  if (curInstShortGuid.Equals(lockShortGuid, StringComparison.OrdinalIgnoreCase))
                  {
                    if (curInstProduct.Extensions == null || curInstProduct.Extensions.Count < 1)
                    {
                      Log.Logger.Trace("OK: No extension installed for Product: {0}.", curInstProduct.UniqueName);
                      checkResult = true;
                      continue;
                    }
                    foreach (var extension in curInstProduct.Extensions)
                    {
                      string curCompFullVersion;
                      if (extension.MajorVersion == 0)
                        curCompFullVersion = Text.ShortVersionStringToFullVersionString(extension.Version);
                      else
                        curCompFullVersion = string.Format("{0}.{1}.{2}.{3}", extension.MajorVersion, extension.MinorVersion, extension.MaintenanceVersion, extension.BuildVersion);

                      var curCompFullVersionStr = new Version(curCompFullVersion);

                      if (curCompFullVersionStr.CompareTo(lockFullVersion) < 0)
                      {
                        Log.Logger.Warn("Found Level: {0}, Action: {1}", lockEnumLevel, lockEnumAction);

                        return false;
                      }

                      checkResult = true;
                    }
                  }
                  else
                    checkResult = true;

                  break;

                default:
                  reason = string.Format("Error in PatchDescription.xml: Action: {0} not allowed in Level: {1}", lockEnumAction,
                                         lockEnumLevel);
                  sb.Append(reason);
                  Log.Logger.Error(reason);
                  return false;
              }
              break;

            // An unknown level ends the check with false even before any action is looked at.
            default:
              reason = string.Format("Error in PatchDescription.xml: Action: {0} not allowed with Level: {1}", lockEnumAction,
                                     lockEnumLevel);
              sb.Append(reason);
              Log.Logger.Error(reason);
              return false;
          }
        }
      }

      // Reached only when no branch returned early, so the value comes from the last branch that
      // assigned checkResult.
      return checkResult;
    }


    /// <summary>
    /// Fills InstalledSets and IsInitialized, which CheckLockConditions relies on. If the version
    /// check fails it stores an empty list and leaves the flag false. After a successful load it
    /// logs every set, product and extension and clamps negative product version parts to zero. Any
    /// exception is logged and rethrown, leaving the previous state in place.
    /// </summary>
    private static void InitializeSessionmanagerInfo()
    {
      // When the version check fails an empty list is set and loading stops.
      if (!SessionManagerVersionInformation.CheckValidSessionManagerVersion(""))
      {
        Log.Logger.Warn("CheckValidSessionManagerVersion returned false.");
        InstalledSets = new List<InstallationSet>();
        return;
      }
      Log.Logger.Trace("CheckValidSessionManagerVersion returned true.");

      try
      {
        // Creating InstallationInformation yields the set list that is logged, clamped and later
        // stored.
        var instInfos = new InstallationInformation();

        Log.Logger.Trace("Found {0} Sets.", instInfos.InstallationSetsList.Count);

        foreach (var instSet in instInfos.InstallationSetsList)
        {
          var sValue = string.Empty;

          Log.Logger.Trace("Found torneTec Installations.");

          sValue = instSet.Guid;
          Log.Logger.Trace("- Installations GUID: {0}", sValue);

          sValue = instSet.Version;
          Log.Logger.Trace("- Setup Version: {0}", sValue);

          sValue = instSet.SetupBuildNumber;
          Log.Logger.Trace("- Setup Build Nr: {0}", sValue);

          foreach (var instSetProduct in instSet.Products)
          {
            sValue = instSetProduct.UniqueName;
            Log.Logger.Trace("-- Product Unique Name: {0}", sValue);

            // Negative parts are set to zero on the product objects themselves, so
            // CheckLockConditions sees the clamped values. Extension versions are only logged, not
            // clamped.
            if (instSetProduct.MajorVersion < 0) instSetProduct.MajorVersion = 0;
            if (instSetProduct.MinorVersion < 0) instSetProduct.MinorVersion = 0;
            if (instSetProduct.MaintenanceVersion < 0) instSetProduct.MaintenanceVersion = 0;
            if (instSetProduct.BuildVersion < 0) instSetProduct.BuildVersion = 0;


            var sMajor = instSetProduct.MajorVersion.ToString();
            var sMinor = instSetProduct.MinorVersion.ToString();
            var sMaint = instSetProduct.MaintenanceVersion.ToString();
            var sBuild = instSetProduct.BuildVersion.ToString();

            Log.Logger.Trace("-- Product Version: {0}.{1}.{2}.{3}", sMajor, sMinor, sMaint, sBuild);

            foreach (var instProductExtensions in instSetProduct.Extensions)
            {
              Log.Logger.Trace("--- {0}", instProductExtensions.Kind);
              Log.Logger.Trace("--- {0}", instProductExtensions.HotFixLevel);
              Log.Logger.Trace("--- {0}.{1}.{2}.{3}", instProductExtensions.MajorVersion, instProductExtensions.MinorVersion, instProductExtensions.MaintenanceVersion, instProductExtensions.BuildVersion);
            }
          }
        }
        // Set only after every set has been read without an exception, so a partial load never
        // counts as initialized.
        IsInitialized = true;
        InstalledSets = instInfos.InstallationSetsList;
      }
      catch (Exception ex)
      {
        Log.Logger.Fatal("Exception: \"{0}\".", ex.Message);
        Log.Logger.Trace(Log.FullStackTrace(ex));
        // throw without an argument keeps the original stack trace for the caller of
        // CheckLockConditions.
        throw;
      }
    }
    #endregion

  }
}
