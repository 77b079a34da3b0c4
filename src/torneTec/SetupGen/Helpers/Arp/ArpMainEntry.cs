/*
 * Represents a main ARP entry under the HKLM Uninstall key, together with the MSI product codes
 * recorded in it. The key-name constructor reads the torneTecCreated value and extracts every
 * parenthesized, braced GUID into InstalledMsiProductCodes. WriteArpEntryToRegistry does the
 * reverse: it writes that value, plus ModifyPath and UninstallString values that point at a
 * bootstrapper, then has the base class write all Values. RemoveArpEntryFromRegistry deletes only
 * matching Uninstall subkeys that carry torneTecCreated. GetVersionInfo prefers the
 * MainProductVersion value and falls back to the entry of the first installed MSI code.
 * GetAllInstalledInstances probes every instance code derived from a main product code and keeps
 * those whose key exists.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Microsoft.Win32;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers.Arp
{
    /// <summary>
    /// Contains representation of the the source installation main ARP map entry.
    /// </summary>
    public class ArpMainEntry : ArpEntry
    {  
        /// <summary>
        /// Gets the installed product codes.
        /// </summary>
        /// <value>The installed product codes.</value>
        public List<string> InstalledMsiProductCodes { get { return m_InstalledMsiProductCodes; } }
        /// <summary>
        /// Backing list that InstalledMsiProductCodes exposes as-is, so callers can add or remove
        /// codes. WriteArpEntryToRegistry serializes whatever it holds at call time, and
        /// GetVersionInfo reads its first element.
        /// </summary>
        private List<string> m_InstalledMsiProductCodes = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ArpMainEntry"/> class.
        /// </summary>
        /// <param name="arpMainKeyName">Name of the arp registry key.</param>
        /// <param name="values">The values, the MSI product codes and . A dictionary object.</param>
        /// <param name="msiProductCodes">Enumerates the list of MSI product codes.</param>
        /// <exception cref="System.ArgumentNullException">If any parameter is null.</exception>
        public ArpMainEntry(string arpMainKeyName, IDictionary<string,string> values, IEnumerable<string> msiProductCodes)
            : base(arpMainKeyName,values)
        {
            // A null product-code sequence is rejected before anything is copied into
            // InstalledMsiProductCodes.
            if (msiProductCodes == null)
            {
                Log.Logger.Fatal("Parameter productCodes must not be null.");
                throw new ArgumentNullException("productCodes", "Parameter productCodes must not be null.");
            }
            Log.Logger.Trace("Creating new ArpMainEntry object. {0} values.", values.Count);
            // AddRange enumerates msiProductCodes once and copies its items, so later changes to
            // the passed sequence don't reach this object; order and duplicates are kept as given.
            this.InstalledMsiProductCodes.AddRange(msiProductCodes);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArpMainEntry"/> class.
        /// </summary>
        /// <param name="arpMainKeyName">The name of the arp registry key.</param>
        public ArpMainEntry(string arpMainKeyName)
            : base(arpMainKeyName)
        {
            // Null is rejected with ArgumentNullException and an empty string with
            // ArgumentException, each logged as fatal first.
            if (arpMainKeyName == null)
            {
                Log.Logger.Fatal("Parameter arpMainKeyName must not be null.");
                throw new ArgumentNullException("arpMainKeyName", "Parameter arpMainKeyName must not be null.");
            }
            if (string.Empty == arpMainKeyName)
            {
                Log.Logger.Fatal("Parameter arpMainKeyName must not be empty.");
                throw new ArgumentException("Parameter arpMainKeyName must not be empty.", "arpMainKeyName");
            }

            Log.Logger.Trace("Creating ArpMainEntry object.");
            // A missing key is not an error: the object is still created with an empty
            // InstalledMsiProductCodes, and GetAllInstalledInstances uses RegKeyExists to drop
            // such objects.
            if (!RegKeyExists)
            {
                Log.Logger.Info("Can't extract the product codes of the installed MSI files from the TornetecCreatedKey, because an ARP registry key for product id \"{0}\" does not exist.", arpMainKeyName);
                return;
            }

            try
            {
                // Used only in the messages below; it names the same registry value that
                // WriteArpEntryToRegistry writes and RemoveArpEntryFromRegistry looks for.
                const string uninstallKeyValueName = "torneTecCreated";
                // A missing (null) value and an empty value both throw ArpAccessException, while a
                // non-empty value with no matching code leaves the list empty without error.
                if (TornetecCreated != null)
                {
                    if (TornetecCreated.Length == 0)
                    {
                        Log.Logger.Fatal("ARP registry key \"{0}\" value \"{1}\" is empty: can't get the MSI product codes of the installed MSI files.", ArpRegistryKeyName, uninstallKeyValueName);
                        throw new Exceptions.ArpAccessException(string.Format("ARP registry key \"{0}\" value \"{1}\" is empty: can't get the MSI product codes of the installed MSI files.", ArpRegistryKeyName, uninstallKeyValueName));
                    }
     
                    // Matches a braced GUID in 8-4-4-4-12 hex groups wrapped in parentheses and
                    // captures the GUID with its braces but without the parentheses; the timestamp
                    // prefix doesn't match and is skipped. Example: "<time>
                    // ({11111111-2222-3333-4444-555555555555})({AAAAAAAA-BBBB-CCCC-DDDD-EEEEEEEEEEEE})"
                    // yields those two braced GUIDs in that order.
                    const string regexPattern = @"\((?<ProductCode>\{[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-[0-9a-fA-F]{12}\})\)";
                    foreach (Match productCodeM in Regex.Matches(TornetecCreated, regexPattern))
                    {
                        // Each match adds one entry in the order found, so a code that appears
                        // twice is added twice.
                        InstalledMsiProductCodes.Add(productCodeM.Groups["ProductCode"].Captures[0].ToString());
                    }
                }
                else
                {
                    Log.Logger.Error("ARP registry key \"{0}\" value \"{1}\" is missing: can't get the MSI product codes of the installed MSI files.", ArpRegistryKeyName, uninstallKeyValueName);
                    throw new Exceptions.ArpAccessException(string.Format("ARP registry key \"{0}\" value \"{1}\" is missing: can't get the MSI product codes of the installed MSI files.", ArpRegistryKeyName, uninstallKeyValueName));
                }
            }
            catch (Exceptions.ArpAccessException)
            {
                // Rethrown unchanged so that the ArpAccessExceptions raised above are not wrapped
                // again by the general handler that follows.
                throw;
            }
            catch (Exception e)
            {
                Log.Logger.Error("Can't get the MSI product codes of the installed MSI files from the ARP registry key {0}, exception: \"{1}\".", ArpRegistryKeyName, e.Message);
                Log.Logger.Error("Stack trace: {0}", Logging.Log.FullStackTrace(e));
                // Any other failure, such as reading the value, is logged with its stack trace and
                // wrapped, so this block lets only ArpAccessException escape.
                throw new Exceptions.ArpAccessException(string.Format("Can't get the MSI product codes of the installed MSI files from the ARP registry key {0}.", ArpRegistryKeyName), e);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArpMainEntry"/> class.
        /// </summary>
        protected ArpMainEntry() : base()
        {
        }


        /// <summary>
        /// Writes the ArpMainEntry object to registry.
        /// </summary>
        /// <param name="bootstrapperPath">The bootstrapper path.</param>
        /// <returns></returns>
        /// <seealso cref="ArpRegistryKeyName" />
        [SuppressMessage("Microsoft.Design", "CA1022:AvoidExcessiveComplexity")]
        public string WriteArpEntryToRegistry(string bootstrapperPath)
        {
            FileInfo bootstrapperFileInfo = null;
            if (bootstrapperPath == null)
            {
                Log.Logger.Fatal("Parameter bootstrapperPath must not be null.");
                throw new ArgumentNullException("bootstrapperPath", "Parameter bootstrapperPath must not be null.");
            }
            if (string.Empty == bootstrapperPath)
            {
                Log.Logger.Fatal("Parameter bootstrapperPath must not be empty.");
                throw new ArgumentException("Parameter bootstrapperPath must not be empty.", "bootstrapperPath");
            }
            try
            {
                // FileInfo throws for malformed paths, for example ones with invalid characters;
                // that exception becomes an ArgumentException for bootstrapperPath, with the
                // original as inner exception.
                bootstrapperFileInfo = new FileInfo(bootstrapperPath);
            }
            catch (Exception e)
            {
                Log.Logger.Fatal("Can't get FileInfo object for file \"{0}\", exception: \"{1}\".", bootstrapperPath, e.Message);
                throw new ArgumentException(string.Format("Can't get FileInfo object for file \"{0}\".", bootstrapperPath), "bootstrapperPath", e);
            }
            
            // A directory path fails here too, because FileInfo.Exists is true only for files.
            if (!bootstrapperFileInfo.Exists)
            {
                Log.Logger.Fatal("The bootstrapper \"{0}\" must be an existing file.", bootstrapperPath);
                throw new ArgumentException(string.Format("The bootstrapper \"{0}\" must be an existing file.", bootstrapperPath), "bootstrapperPath");
            }

            Log.Logger.Trace("Writing main ARP registry key \"{0}\". Used bootstrapper: \"{1}\"", ArpRegistryKeyName, bootstrapperPath);

            try
            {
                #region add values to the ARP areas

                // DateTime.Now gives local time. The stamp uses the yyyy-MM-dd HH:mm format plus a
                // trailing space, which the product-code regex in the key-name constructor
                // ignores.
                DateTime now = DateTime.Now;
                StringBuilder torneTecCreatedValueBuilder = new StringBuilder(now.ToString("yyyy-MM-dd HH:mm "));

                // This is needed for getting the installed product codes from this object
                foreach (string prodCode in InstalledMsiProductCodes)
                {
                    torneTecCreatedValueBuilder.Append("(");
                    torneTecCreatedValueBuilder.Append(prodCode);
                    torneTecCreatedValueBuilder.Append(")");
                }
                Log.Logger.Trace("New value: \"{0}\" = \"{1}\".", "torneTecCreated", torneTecCreatedValueBuilder);

                // The indexer replaces any torneTecCreated already in Values. With codes A and B,
                // the value is the timestamp followed by "(A)(B)", the exact shape the key-name
                // constructor parses back.
                Values["torneTecCreated"] = new RegistryData(RegistryValueKind.String, torneTecCreatedValueBuilder.ToString());
                // FullName makes the path absolute, so a relative bootstrapperPath is resolved
                // against the current directory. Example: bootstrapper C:\Setup\boot.exe and key K
                // give "C:\Setup\boot.exe" --modify "K", and UninstallString is the same with
                // --uninstall.
                string modifyPathValue = string.Format("\"{0}\" --modify \"{1}\"",
                    bootstrapperFileInfo.FullName,
                    ArpRegistryKeyName);

                string uninstallPathValue = string.Format("\"{0}\" --uninstall \"{1}\"",
                     bootstrapperFileInfo.FullName,
                     ArpRegistryKeyName);
                Log.Logger.Trace("Write new ModifyPath value: \"{0}\": \"{1}\".", "ModifyPath", modifyPathValue);
                Log.Logger.Trace("Write new UninstallString value: \"{0}\": \"{1}\".", "UninstallString", uninstallPathValue);
              
                // Both assignments replace existing entries in Values, and all three values reach
                // the registry only through the base write call below.
                Values["ModifyPath"] = new RegistryData(RegistryValueKind.String, modifyPathValue);
                Values["UninstallString"] = new RegistryData(RegistryValueKind.String, uninstallPathValue);
         
                // Write the values set above
                WriteArpEntryToRegistry();

                #endregion
            }
            catch (Exception e)
            {
                // Failures while building or writing the values, including failures in the base
                // write, are logged with the stack trace and rethrown as ArpAccessException.
                Log.Logger.Fatal("Error creating the registry values for ARP entry \"{0}\", exception: \"{1}\".", ArpRegistryKeyName, e.Message);
                Log.Logger.Fatal("Stack trace: {0}", Logging.Log.FullStackTrace(e));
                throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Error creating the registry values for ARP entry \"{0}\".", ArpRegistryKeyName),e);
            }

            // The key name is returned unchanged, so callers can use the result as the ARP key
            // that was written.
            return ArpRegistryKeyName;
        }

        #region IArpEntry methods

        /// <summary>
        /// Gets the version of the ARP Entry.
        /// </summary>
        /// <value>The version of the ARP Entry.</value>
        public override MsiVersion Version { get { return GetVersionInfo(); } }


        /// <summary>
        /// Removes the arp entry from registry.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown if this object does not yet have a defined
        /// value in the SubKeyName property.</exception>
        /// <exception cref="torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException">If the deleting of the any ARP registry key fails for 
        /// no apparent reason.</exception>
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "Have to catch the exceptions because an ARP registry key is deleted.")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification="It is as it is.")]
        public override void RemoveArpEntryFromRegistry()
        {
            Log.Logger.Trace("Removing ARP entry \"{0}\".", ArpRegistryKeyName);
            // An empty name would make the prefix test below match every Uninstall subkey, so both
            // null and empty names are refused up front.
            if (ArpRegistryKeyName == null || string.Empty == ArpRegistryKeyName)
            {
                Log.Logger.Fatal("Can't delete ARP entry, because no valid ArpRegistryKeyName is set.");
                throw new InvalidOperationException("Can't delete ARP entry, because no valid ArpRegistryKeyName is set.");
            }

            RegistryKey subKeyToDelete = null;
            try
            {
                // Opened writable because DeleteSubKeyTree needs write access on the parent; the
                // using block closes it on every exit. If the key can't be opened, the call on it
                // throws and the catch below reports ArpAccessException.
                using (RegistryKey hklm_ArpKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall",true))
                {
                    bool arpEntryFound = false;
                    foreach (string subKeyName in hklm_ArpKey.GetSubKeyNames())
                    {
                        Log.Logger.Trace("Search for part of Value {0} in key {1}", subKeyName, ArpRegistryKeyName);
                        // This is a case-insensitive prefix match: for the name {ABC} it also
                        // matches {abc}-2 or {ABC}X, so one call can delete several subkeys.
                        if (subKeyName.ToUpper().StartsWith(ArpRegistryKeyName.ToUpper()))
                        {
                            Log.Logger.Trace("arpEntryFound true");
                            // Opened read-only, only to list its value names.
                            subKeyToDelete = hklm_ArpKey.OpenSubKey(subKeyName);
                            arpEntryFound = true;
                            bool tornetecCreatedFound = false;
                            foreach (string valueName in subKeyToDelete.GetValueNames())
                            {
                                if(valueName == "torneTecCreated")
                                {
                                    Log.Logger.Trace("tornetecCreatedFound true");
                                    tornetecCreatedFound = true;
                                    break;
                                }
                            }
                            // Keys without the torneTecCreated value are left in place. They still
                            // count as found, so RegKeyExists is not reset for them.
                            if (!tornetecCreatedFound)
                            {
                                Log.Logger.Warn("Will not delete ARP registry key \"{0}\", because it is not created by the bootstrapper", ArpRegistryKeyName);
                                continue;
                            }
                            // The handle is closed and cleared before deleting, so the finally
                            // block does not close it a second time.
                            subKeyToDelete.Close();
                            subKeyToDelete = null;
                            Log.Logger.Trace("Delete registry SubKeyTree {0}\\{1}.", @"Software\Microsoft\Windows\CurrentVersion\Uninstall", ArpRegistryKeyName);
                            // DeleteSubKeyTree removes the subkey together with all its subkeys
                            // and values.
                            hklm_ArpKey.DeleteSubKeyTree(subKeyName);
                            // RegKeyExists is cleared only on an exact, case-sensitive name match;
                            // a key deleted through a prefix match alone leaves it unchanged.
                            if (subKeyName == ArpRegistryKeyName)
                            {
                                RegKeyExists = false;
                            }

                        }
                    }
                    //if there is no key at all to delete
                    if(!arpEntryFound)
                    {
                        RegKeyExists = false;
                        Log.Logger.Trace("No ARP entry for ArpMainKeyName \"{0}\" found. Nothing to do.", ArpRegistryKeyName);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure in the search or the delete becomes an ArpAccessException with the
                // original as inner exception.
                Log.Logger.Fatal("Can't delete ARP registry key \"{0}\", exception: \"{1}\".", ArpRegistryKeyName, e.Message);
                throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Can't delete ARP registry key \"{0}\".", ArpRegistryKeyName), e);
            }
            finally
            {
                // Closes the subkey handle still held when an exception leaves the loop, or when
                // the last matching key was skipped.
                if (subKeyToDelete != null)
                {
                    subKeyToDelete.Close();
                }
            }
            
        }
        /// <summary>
        /// Gets the version info for this object. Used for uninstallation.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException">If the ARP registry key can't be read
        /// or read value "MainProductVersion" is missing.</exception>
        [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "Multiple errors are handled differently.")]
        public override MsiVersion GetVersionInfo()
        {
            Log.Logger.Trace("ArpMainEntry: Get version info for main product \"{0}\".", ArpRegistryKeyName);

            // Without values there is nothing to read, so null is returned instead of an
            // exception; callers must handle a null version.
            if (Values == null || Values.Count == 0)
            {
                Log.Logger.Error("ArpMainEntry: No values found. Object not initialized?");
                return null;
            }

            RegistryData mainProductVersionValue;
            
            try
            {
                // MainProductVersion is used only when it is present, stored as
                // RegistryValueKind.String and non-empty. The kind check runs before the cast, so
                // a value of another kind falls through to the MSI fallback instead of throwing.
                if(Values.TryGetValue("MainProductVersion", out mainProductVersionValue)
                    && RegistryValueKind.String == mainProductVersionValue.kind 
                    && mainProductVersionValue.data != null 
                    && ((string)mainProductVersionValue.data).Length != 0)
                {
                    string mainProductVersion = (string)mainProductVersionValue.data;            
                    Log.Logger.Trace("ArpMainEntry: Using version info from registry value \"{0}\": \"{1}\".", "MainProductVersion", mainProductVersion);
                    // A string that MsiVersion can't parse throws, and the catch below turns that
                    // into a null result.
                    MsiVersion mainProductMsiVersion = new MsiVersion(mainProductVersion);
                    return mainProductMsiVersion;
                }

                // Fallback: the version comes from a new ArpEntry for the first installed MSI
                // product code. With no codes, the [0] access throws and the method returns null
                // through the catch.
                Log.Logger.Trace("ArpMainEntry: Using (MSI Productcode) version info from registry value \"{0}\".", this.InstalledMsiProductCodes[0]);
                ArpEntry msiEntry = new ArpEntry(this.InstalledMsiProductCodes[0]);
                return msiEntry.Version;
            }
            catch(Exception e)
            {
                // Every failure in this block, from parsing to the fallback lookup, ends as a
                // logged error and a null result, so missing or bad version data never throws from
                // here.
                Log.Logger.Error("ArpMainEntry: Neither value \"{0}\" nor msi porperty INSTALLPROPERTY_VERSIONSTRING could be retrieved or is valid. No version info available.", "MainProductVersion");
                Log.Logger.Error("Reason: {0}", e.Message);
                return null;
            }
        }

        #endregion

        #region Static methods
    
        /// <summary>
        /// Gets the versions info for all installed instances of the main product.
        /// </summary>
        /// <param name="mainProductCode">The main product code.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">When mainProductCode is null.</exception>
        /// <exception cref="System.ArgumentException">When mainProductCode is empty string or does not have a zero in the last hex digit.</exception>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "Default value is needed.")]
        public static List<ArpMainEntry> GetAllInstalledInstances(string mainProductCode)
        {
            if(mainProductCode == null)
            {
                Log.Logger.Fatal("Parameter mainProductCode must not be null.");
                throw new ArgumentNullException("mainProductCode","Parameter mainProductCode must not be null.");
            }
            if (string.Empty == mainProductCode)
            {
                Log.Logger.Fatal("Parameter mainProductCode must not be empty.");
                throw new ArgumentException("Parameter mainProductCode must not be empty.", "mainProductCode");
            }
            // Check for valid guid (just the last hex digit must be 0)
            if (!InstanceGuids.CheckLastDigitForZero(mainProductCode))
            {
                Log.Logger.Fatal("Parameter mainProductCode \"{0}\" does not have a zero in the last hex digit.", mainProductCode);
                throw new ArgumentException(string.Format("Parameter mainProductCode \"{0}\" does not have a zero in the last hex digit.",mainProductCode), "mainProductCode");
            }

            Log.Logger.Trace("Trying to create a arp main entry for all possible instances of product \"{0}\".",mainProductCode);
            // The codes returned by InstanceGuids.CreateInstanceProductCodes are probed in the
            // order returned, and each probe reads the registry through the key-name constructor.
            string[] allInstanceGuids = InstanceGuids.CreateInstanceProductCodes(mainProductCode);
            List<ArpMainEntry> foundEntries = new List<ArpMainEntry>();
            foreach(string instanceGuid in allInstanceGuids)
            {
                ArpMainEntry subEntry;
                try
                {
                    // An instance whose key is unreadable or lacks torneTecCreated throws here and
                    // is skipped, not reported.
                    subEntry = new ArpMainEntry(instanceGuid);
                }
                catch(Exception)
                {
                    subEntry = null;
                }
                // An instance with no key still yields an object, with RegKeyExists false, and is
                // dropped here; only entries whose key exists are kept.
                if (subEntry != null && subEntry.RegKeyExists)
                {
                    Log.Logger.Trace("Instance \"{0}\" exists.",subEntry.ArpRegistryKeyName);
                    foundEntries.Add(subEntry);
                }
            }
            // The list is never null; it is empty when no instance key was found or readable.
            return foundEntries;
        }

        #endregion
    }
}
