using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Linq;
using System.Text;
using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.Helpers.Arp.Exceptions;

namespace torneTec.SetupGen.Helpers.Arp
{    
    /// <summary>
    /// ARP entry of one patch: the registry key name is the main product key name followed by the
    /// normalized patch version, for example "PRODUCT" + "1.2.3".
    /// </summary>
    public class ArpPatchEntry : ArpEntry
    {
        private string m_MainKeyName;

        /// <summary>
        /// main ARP key name at which the patch version is appended
        /// </summary>
        public string MainKeyName
        {
            get { return m_MainKeyName; }
            private set { m_MainKeyName = value; }
        }

        /// <summary>
        /// MSI product codes and MSI patch codes of the patch
        /// </summary>
        public List<MsiProductCodePatchGuidPair> PatchedMsiProductCodes
        {
            get { return m_PatchedMsiProductCodes; }
            private set { m_PatchedMsiProductCodes = value; }
        }

        private List<MsiProductCodePatchGuidPair> m_PatchedMsiProductCodes = new List<MsiProductCodePatchGuidPair>();

        /// <summary>
        /// Creates a new ARP registry entry. 
        /// </summary>
        /// <param name="arpMainKeyName">main ARP key name. This is the name of the main product value branch at which the patches value branches are appended</param>
        /// <param name="patchVersion">The version of the new ARP registry entry. The given version string will be normalized.</param>
        /// <param name="values">Dictionary with all values</param>
        /// <param name="patchCodes">MSI product codes and MSI patch codes of the patch</param>
        public ArpPatchEntry(String arpMainKeyName, String patchVersion, IDictionary<string, string> values, IEnumerable<MsiProductCodePatchGuidPair> patchCodes)
            : base(arpMainKeyName + patchVersion, values)
        {
            // The base constructor has already run with the raw version by the time this check
            // happens.
            if (string.IsNullOrEmpty(patchVersion))
            {
                Log.Logger.Fatal("Parameter patchVersion must not be empty.");
                throw new ArgumentNullException("patchVersion", "Parameter patchVersion must not be empty.");
            }

            // The given version is compared with its MsiVersion string form. If they differ, the
            // normalized form is used for both the key name and the PatchVersion value.
            MsiVersion tmpversion = new MsiVersion(patchVersion);
            if (tmpversion.ToString() != patchVersion)
            {
                Log.Logger.Warn("Normalizing supplied version string \"{0}\" to \"{1}\".", patchVersion, tmpversion.ToString());
                patchVersion = tmpversion.ToString();

                // update also the registry key with normalized version
                this.ArpRegistryKeyName = arpMainKeyName.ToUpper() + patchVersion.ToUpper();
            }

            if (null == patchCodes)
            {
                Log.Logger.Fatal("Parameter patchCodes must not be null.");
                throw new ArgumentNullException("patchCodes", "Parameter patchCodes must not be null.");
            }

            Log.Logger.Trace("Creating patch ARP entry object. ARP registry key: \"{0}\", patch version: \"{1}\", {2} values.", arpMainKeyName, patchVersion, values.Count);

            this.MainKeyName = arpMainKeyName;

            // Set the patch version in a new value
            Values.Add("PatchVersion", new RegistryData(RegistryValueKind.String, patchVersion));

            // Add the patchcodes to the entry list of patches
            this.PatchedMsiProductCodes.Clear();
            this.PatchedMsiProductCodes.AddRange(patchCodes);
        }

        /// <summary>
        /// Create a new ARP entry object representing an existing on the system.
        /// </summary>
        /// <param name="arpMainKeyName">main ARP key name of the patch. The ARP key name of the patch is the main key name concatenated with the version string</param>
        /// <param name="patchVersion">patch version string</param>
        /// <exception cref="ArpAccessException">Thrown if no MSI product and patch code pair could be determined from the ARP entry.</exception>
        public ArpPatchEntry(String arpMainKeyName, String patchVersion)
            : base(arpMainKeyName + patchVersion)
        {
            // This constructor reads an existing entry, so the key name keeps the raw version even
            // if it is normalized later; that lets the existing key be found.
            if (string.IsNullOrEmpty(patchVersion))
            {
                Log.Logger.Fatal("Parameter patchVersion must not be empty.");
                throw new ArgumentNullException("patchVersion", "Parameter patchVersion must not be empty.");
            }

            MsiVersion tmpversion = new MsiVersion(patchVersion);
            if(!(tmpversion.ToString().Equals(patchVersion)))
            {
                Log.Logger.Warn("Normalizing supplied version string \"{0}\" to \"{1}\".", patchVersion, tmpversion.ToString());
                patchVersion = tmpversion.ToString();
            }

            this.MainKeyName = arpMainKeyName;

            // Set the patch version in the value
            Values["PatchVersion"] = new RegistryData(RegistryValueKind.String, patchVersion);

            // Add the patchcodes to the entry list of patches 
            try
            {
                // A missing or empty torneTecCreated value throws here, because without it the
                // product code and patch code pairs cannot be rebuilt.
                if (null == this.TornetecCreated || string.Empty == this.TornetecCreated)
                {
                    Log.Logger.Fatal("The registry value \"{0}\" with the MSI patch codes of the installed MSI patch files is missing.", "torneTecCreated");
                    throw new ArpAccessException(string.Format("The registry value \"{0}\" with the MSI patch codes of the installed MSI patch files is missing.", "torneTecCreated"));
                }

                IList<MsiProductCodePatchGuidPair> patchCodes = MsiProductCodePatchGuidPair.GetListFromString(this.TornetecCreated);

                this.PatchedMsiProductCodes.Clear();
                this.PatchedMsiProductCodes.AddRange(patchCodes);
            }
            catch (ArpAccessException)
            {
                // Rethrown as it is, so that the broad catch below does not wrap it a second time.
                throw;
            }
            catch (Exception ex)
            {
                Log.Logger.Error("Can't read the MSI product codes - patch guid pairs from the ARP key {0}, exception: \"{1}\".", this.ArpRegistryKeyName, ex.Message);
                throw new ArpAccessException(string.Format("Can't read the MSI product codes - patch guid pairs from the ARP key {0}.", this.ArpRegistryKeyName), ex);
            }
        }

        /// <summary>
        /// Parameterless constructor for derived types; MainKeyName stays null and no version is
        /// set.
        /// </summary>
        protected ArpPatchEntry() { }

        /// <summary>
        /// Write the given ARP entry object to the Registry
        /// </summary>
        /// <param name="patchInstallerPath">path of the patch installer that is used to uninstall this patch</param> 
        public string WriteArpEntryToRegistry(string patchInstallerPath)
        {
            FileInfo patchInstaller = null;
            // A null path and an empty path get different exception types: ArgumentNullException
            // and ArgumentException.
            if (null == patchInstallerPath)
            {
                Log.Logger.Fatal("Parameter patchInstallerPath must not be null.");
                throw new ArgumentNullException("patchInstallerPath", "Parameter patchInstallerPath must not be null.");
            }
            else if (string.Empty == patchInstallerPath)
            {
                Log.Logger.Fatal("Parameter patchInstallerPath must not be empty.");
                throw new ArgumentException("Parameter patchInstallerPath must not be empty.", "patchInstallerPath");
            }

            try
            {
                patchInstaller = new FileInfo(patchInstallerPath);
            }
            catch (Exception ex)
            {
                Log.Logger.Fatal("Can't get FileInfo object for file \"{0}\", exception: \"{1}\".", patchInstallerPath, ex.Message);
                throw new ArgumentException(string.Format("Can't get FileInfo object for file \"{0}\".", patchInstallerPath), "patchInstaller", ex);
            }

            if (!patchInstaller.Exists)
            {
                Log.Logger.Fatal("The patchInstaller \"{0}\" must be an existing file.", patchInstaller);
                throw new ArgumentException(string.Format("The torneTec Setup \"{0}\" must be an existing file.", patchInstaller), "patchInstaller");
            }

            Log.Logger.Trace("Writing update ARP registry key \"{0}\". Used torneTec Setup: \"{1}\"", this.ArpRegistryKeyName, patchInstaller.FullName);

            string oldWhenInstalled = null;

            try
            {
                DateTime installDate = DateTime.Now;
                // The value starts with the current local time as "yyyy-MM-dd HH:mm " (for example
                // "2020-01-31 14:05 "), followed by every code pair with no separator between
                // them.
                StringBuilder wb = new StringBuilder(installDate.ToString("yyyy-MM-dd HH:mm "));

                foreach (var entry in this.PatchedMsiProductCodes)
                {
                    wb.Append(entry.ToString());
                }

                Log.Logger.Trace("New value: \"{0}\" = \"{1}\".", "torneTecCreated", wb);
                Values["torneTecCreated"] = new RegistryData(RegistryValueKind.String, wb.ToString());

                {
                    // Update the uninstall string
                    String uninstStr = String.Format("\"{0}\" --uninstall \"{1}\" --version \"{2}\"", patchInstaller.FullName
                            , this.MainKeyName
                            , this.Version.ToString());

                    Log.Logger.Trace("Write new UninstallString value: \"UninstallString\": \"{0}\".", uninstStr);
                    Values["UninstallString"] = new RegistryData(RegistryValueKind.String, uninstStr);

                    //make sure PatchVersion is set (if it was not set by the constructor, e.g., because it was taken from this.MsiPatchedApplicationCode)
                    Values["PatchVersion"] = new RegistryData(RegistryValueKind.String, this.Version.ToString());

                    // actually write the ARP entry
                    oldWhenInstalled = this.WriteArpEntryToRegistry();
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Fatal("Error creating the registry values for ARP entry \"{0}\", exception: \"{1}\".", this.ArpRegistryKeyName, ex.Message);
                Log.Logger.Fatal("Stack trace: {0}", Log.FullStackTrace(ex));
                throw new ArpAccessException(string.Format("Error creating the registry values for ARP entry \"{0}\".", this.ArpRegistryKeyName), ex);
            }

            return oldWhenInstalled;
        }

        /// <summary>
        /// Version is computed again on every read, not cached.
        /// </summary>
        public override MsiVersion Version { get { return this.GetVersionInfo(); } }

        public override MsiVersion GetVersionInfo()
        { 
            Log.Logger.Trace("ArpPatchEntry: Get version info for patch \"{0}\".", this.ArpRegistryKeyName);

            // Returns null rather than throwing when there are no values, so callers must check
            // for null.
            if (this.Values == null || this.Values.Count == 0)
            {
                Log.Logger.Error("ArpPatchEntry: No values found. Object not initialized?");
                return null;
            }

            // first look for value containing version info
            MsiVersion version = null;
            RegistryData vdata;
            String  vstr;

            try
            {
                // First search for the version in teh PatchVersion Value
                if (this.Values.TryGetValue("PatchVersion", out vdata) && vdata.kind == RegistryValueKind.String && vdata.data != null && ((string)vdata.data).Length > 0)
                {
                    vstr = (string)vdata.data;
                    Log.Logger.Trace("ArpPatchEntry: Using version info from registry value \"{0}\": \"{1}\".", "PatchVersion", vstr);
                    version = new MsiVersion(vstr);
                }
                
                // Seach for the version in the 1st MSI_ProductCOde
                else 
                {
                    Log.Logger.Trace("ArpPatchEntry: Using (MSI Productcode) version info from registry value \"{0}\".", this.PatchedMsiProductCodes[0].ProductCode);
                    // An empty PatchedMsiProductCodes list throws here; the catch turns that into
                    // a null version.
                    var tempMainProduct = new ArpEntry(this.PatchedMsiProductCodes[0].ProductCode);
                    version = tempMainProduct.Version;
                }
            }
            catch (Exception e)
            {
                Log.Logger.Error("ArpPatchEntry: Neither value \"{0}\" nor msi porperty INSTALLPROPERTY_VERSIONSTRING could be retrieved or is valid. No version info available.", "PatchVersion");
                Log.Logger.Error("Reason: {0}", e.Message);
                version = null;
            }

            return version;
        }

        /// <summary>
        /// Get a list of all patches for a speciefed main product
        /// </summary>
        /// <param name="mainProductArpEntry">main product entry</param>
        /// <returns>list of entries</returns>
        public static List<ArpPatchEntry> GetAllPatches(ArpMainEntry mainProductArpEntry)
        {
            if (null == mainProductArpEntry)
            {
                Log.Logger.Fatal("Parameter mainProductArpEntry must not be null.");
                throw new ArgumentNullException("mainProductArpEntry", "mainProductArpEntry must not be null.");
            }

            Log.Logger.Trace("Collecting all patches for product \"{0}\".", mainProductArpEntry.ArpRegistryKeyName);

            List<ArpPatchEntry> ret = new List<ArpPatchEntry>();

            try
            {
                using (RegistryKey uninstallKeySet = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall", false))
                {
                    foreach (String entryKey in uninstallKeySet.GetSubKeyNames())
                    {
                        try
                        {
                            // A prefix match also catches keys of other products whose names start
                            // with this key name; the exact key itself is left out.
                            if (entryKey.ToUpper().StartsWith(mainProductArpEntry.ArpRegistryKeyName) && (entryKey.ToUpper() != mainProductArpEntry.ArpRegistryKeyName))
                            {
                                String s = entryKey.Substring(mainProductArpEntry.ArpRegistryKeyName.Length);
                                ArpPatchEntry patch = new ArpPatchEntry(mainProductArpEntry.ArpRegistryKeyName, s);
                                // Keys that do not parse as patch entries throw in the constructor
                                // and are logged and skipped below, so one bad key does not stop
                                // the scan.
                                if (null != patch && null!= patch.TornetecCreated && patch.Values.ContainsKey("PatchVersion"))
                                {
                                    // Version can be null here; ToString then throws, and that
                                    // entry is skipped by the catch.
                                    String version = patch.Version.ToString();
                                    Log.Logger.Trace("Found patch \"{0}\" with version \"{1}\".", patch.ArpRegistryKeyName, version);
                                    ret.Add(patch);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Logger.Error("Error accessing registry key \"{0}\\{1}\". Exception: \"{2}\".", uninstallKeySet.Name, entryKey, e.Message);
                            Log.Logger.Error("Stack trace: {0}", Log.FullStackTrace(e));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Logger.Error("Error collecting the installed patches for the product \"{0}\". Exception: \"{1}\".", mainProductArpEntry.ArpRegistryKeyName, e.Message);
                throw new ArpAccessException(string.Format("Error collecting the installed patches for the product \"{0}\".", mainProductArpEntry.ArpRegistryKeyName), e);
            }

            // Returns null, not an empty list, when no patches are found.
            if (0 != ret.Count)
            {
                Log.Logger.Trace("Found \"{0}\" patches.", ret.Count);
                return ret;
            }
            else
            {
                Log.Logger.Trace("Found no patches.");
                return null;
            }
        }
    }
}
