/*
 * Models one Add/Remove Programs entry under HKLM
 * Software\Microsoft\Windows\CurrentVersion\Uninstall as a dictionary of named registry values and
 * their kinds. An entry is built from a name/text dictionary, where known names are converted to
 * String, ExpandString or DWord data, or by reading every value of an existing uninstall key.
 * WriteArpEntryToRegistry replaces the key with the in-memory values and
 * RemoveArpEntryFromRegistry deletes it; both refuse keys lacking a "torneTecCreated" value.
 * ChangeStringValue updates one value in memory and, while RegKeyExists is true, in the registry.
 * The getters at the end return single String values, or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.SetupGen.Helpers.Logging;
using Microsoft.Win32;

namespace torneTec.SetupGen.Helpers.Arp
{
	/// <summary>
	/// Class to initialize with a Msi product code.
	/// </summary>
	public class ArpEntry
	{
			/// <summary>
			/// Dictionary of registry data for arp properties.
			/// </summary>
			private RegistryDataDictionary m_Values = new RegistryDataDictionary();
		
			/// <summary>
			/// Dictionary of registry data for arp properties.
			/// </summary>
			public RegistryDataDictionary Values { get { return m_Values; } }

			/// <summary>
			/// Name of the registry key beneath HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall, which identifies a certain installation.
			/// </summary>
			private string m_ArpRegistryKeyName = String.Empty;
		
			/// <summary>
			/// Name of the registry key beneath HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall, which identifies a certain installation.
			/// </summary>
			public string ArpRegistryKeyName 
            { 
                // The name is kept and returned upper-cased, so "My Product" is stored and
                // reported as "MY PRODUCT"; registry lookups by this name still find the key
                // because Windows registry key names are matched without regard to case.
                get { return m_ArpRegistryKeyName.ToUpper(); } 
                protected set { m_ArpRegistryKeyName = value.ToUpper();} 
            }
			/// <summary>
			/// Starts false. The registry constructor sets it when the key could be opened,
			/// WriteArpEntryToRegistry sets it true and RemoveArpEntryFromRegistry sets it false.
			/// An entry built from a dictionary keeps false, so ChangeStringValue edits memory only
			/// until the entry has been written.
			/// </summary>
			private bool m_RegKeyExists = false;
			/// <summary>
			/// Indicates if a registry key with the name ArpRegistryKeyName exists in the registry.
			/// </summary>
			public bool RegKeyExists { get{return m_RegKeyExists; } set { m_RegKeyExists = value; } }

			/// <summary>
			/// Returns the version of the application installed on the machime.
			/// </summary>
			/// <returns>The version of the installed software as a MsiVersion object.</returns>
			public virtual MsiVersion Version { get { return GetVersionInfo(); } }

			/// <summary>
			/// Initializes a new, empty instance of the ArpEntry class.
			/// </summary>
			protected ArpEntry() { }

			/// <summary>
			/// Initializes a new instance of the ArpEntry class for a main product (not a sub product, see also the InactiveInstance property).
			/// </summary>
			/// <param name="arpMainKeyName">Name of the registry key beneath HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall.</param>
			/// <param name="values">Dictionary of registry values (<name/value> pairs) and their value types.</param>
			public ArpEntry(string arpMainKeyName, IDictionary<string, string> values)
			{
				// A null or zero-length key name fails here before any value is read, and both
				// cases raise ArgumentNullException.
				if (arpMainKeyName == null || arpMainKeyName.Length == 0)
				{
					Log.Logger.Fatal("Parameter arpMainKeyName must not be empty.");
					throw new ArgumentNullException("arpMainKeyName", "Parameter arpMainKeyName must not be empty.");
				}
				if (values == null)
				{
					Log.Logger.Fatal("Parameter values must not be null.");
					throw new ArgumentNullException("values", "Parameter values must not be null.");
				}
				// An empty dictionary is rejected up front; a non-empty one can still fail later
				// if it lacks a usable DisplayName.
				if (values.Count == 0)
				{
					Log.Logger.Fatal("Parameter values must not be empty.");
					throw new ArgumentException("Parameter values must not be empty.", "values");
				}

				Log.Logger.Trace("Creating ArpEntry object from dictionary.");
                Log.Logger.Trace("Number of entries: {0}.", values.Count);

                // Works on a copy so the caller's dictionary is left intact while each
                // Read...Property call removes the names it consumes. The copy uses the default
                // case-sensitive string comparison, so a key "displayname" is not taken as
                // "DisplayName".
                var labels = new Dictionary<string, string>(values);

				try
				{
                    // The call for each known name fixes its value kind: names passed to
                    // ReadDWordProperty become DWord, HelpLink becomes ExpandString, the rest
                    // become String. A name already consumed is gone from the copy, so the
                    // repeated reads of INSTANCE, DisplayIcon and DisplayName below find nothing
                    // and add nothing.
                    ReadStringProperty(labels, "torneTecCreated");

                    ReadStringProperty(labels, "MainProductCode");
                    ReadStringProperty(labels, "MainProductVersion");
                    ReadStringProperty(labels, "DSTARGETDIR");

                    ReadStringProperty(labels, "DisplayName");
                    ReadStringProperty(labels, "InstallLocation");
                    ReadStringProperty(labels, "DisplayVersion");
                    ReadStringProperty(labels, "UninstallString");
                    ReadStringProperty(labels, "ModifyPath");
                    ReadStringProperty(labels, "ReleaseVersion");
                    ReadStringProperty(labels, "DisplayIcon");
                    ReadStringProperty(labels, "INSTANCE");
                    ReadStringProperty(labels, "InactiveInstance");
                    ReadStringProperty(labels, "INSTANCE");
                    ReadStringProperty(labels, "DisplayIcon");
                    ReadStringProperty(labels, "IconFileName");
                    ReadStringProperty(labels, "Publisher");
                    ReadStringProperty(labels, "Comments");
                    ReadStringProperty(labels, "Contact");
                    // HelpLink is the only name stored as ExpandString, so environment references
                    // in its text are written as REG_EXPAND_SZ data rather than plain string data.
                    ReadExpandStringProperty(labels, "HelpLink");
                    ReadStringProperty(labels, "HelpTelephone");
                    ReadStringProperty(labels, "UrlInfoAbout");
                    ReadStringProperty(labels, "UrlUpdateInfo");
                    ReadStringProperty(labels, "Readme");
                    ReadStringProperty(labels, "InstallDate");
                    ReadStringProperty(labels, "DisplayName");
                    // DWord names accept numeric text or the words yes/true/no/false in any letter
                    // case; see ReadDWordProperty.
                    ReadDWordProperty(labels, "NoModify");
                    ReadDWordProperty(labels, "NoRepair");
                    ReadStringProperty(labels, "ProductId");  
                    ReadStringProperty(labels, "AuthorizedCDFPrefix");
                    ReadStringProperty(labels, "InstallSource");
                    ReadStringProperty(labels, "RegOwner");
                    ReadStringProperty(labels, "RegCompany");
                    ReadStringProperty(labels, "LocalPackage");
                    ReadStringProperty(labels, "Size");
                    ReadDWordProperty(labels, "EstimatedSize");
                    ReadDWordProperty(labels, "SystemComponent");
                    ReadDWordProperty(labels, "Language");
                    ReadDWordProperty(labels, "Version");
                    ReadDWordProperty(labels, "VersionMajor");
                    ReadDWordProperty(labels, "VersionMinor");
                    ReadDWordProperty(labels, "WindowsInstaller");
                    ReadStringProperty(labels, "ParentDisplayName");
                    ReadStringProperty(labels, "ParentKeyName");

                    // Whatever is left, whether unknown names or DWord names whose text could not
                    // be converted, is stored as String. The keys are copied to a list first
                    // because ReadStringProperty removes entries, and a Dictionary can't be
                    // changed while its Keys are being enumerated.
                    if (labels.Count != 0)
					{
                        var remainingNames = new List<string>();
						foreach (string name in labels.Keys)
						{
							remainingNames.Add(name);
						}
						foreach (string name in remainingNames)
						{
                            ReadStringProperty(labels, name);
						}
					}
				}
				catch (Exception e)
				{
					// Any exception from the reads, such as a null data string reaching ToLower in
					// ReadDWordProperty, is logged and rethrown as ArpAccessException with the
					// original as inner exception.
					Log.Logger.Fatal ("Error reading values for ARP entry from the <name,data> dictionary, exception: \"{0}\".", e.Message);
					throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException ("Error reading values for ARP entry from the <name,data> dictionary.", e);
				}

				// DisplayName is mandatory: it must be present, of String kind and non-empty. An
				// input holding only "displayname" in lower case ends up as an unknown String
				// value under that name and fails here.
				if (! Values.ContainsKey("DisplayName")
				    || RegistryValueKind.String != Values ["DisplayName"].kind 
				    || (string)Values ["DisplayName"].data == null 
				    || ((string)Values["DisplayName"].data).Length == 0)
				{
					Log.Logger.Fatal ("Missing or wrong typed mandatory value \"{0}\" in the ARP values <name,data> dictionary.", "DisplayName");
					throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException (string.Format ("Missing mandatory value \"{0}\" in the ARP values <name,data> dictionary.", "DisplayName"));
				}

				// The key name is assigned only after every check has passed, and the setter
				// upper-cases it.
				ArpRegistryKeyName = arpMainKeyName;
			}

            /// <summary>
            /// Moves one name from the working copy into Values as String data; a missing name is
            /// skipped silently, which lets the constructor list optional names unconditionally.
            /// </summary>
            private void ReadStringProperty(IDictionary<string, string> values, string name)
            {
                if (values.ContainsKey(name))
                {
                    Values.Add(name, new RegistryData(RegistryValueKind.String, values[name]));
                    values.Remove(name);
                }
            }

            /// <summary>
            /// Works like ReadStringProperty but tags the data as ExpandString.
            /// </summary>
            private void ReadExpandStringProperty(IDictionary<string, string> values, string name)
            {
                if (values.ContainsKey(name))
                {
                    Values.Add(name, new RegistryData(RegistryValueKind.ExpandString, values[name]));
                    values.Remove(name);
                }
            }

            /// <summary>
            /// After lower-casing, yes/true become "1" and no/false become "0", so "YES" gives "1";
            /// any other text goes to RegistryData unchanged. If building the DWord RegistryData
            /// throws FormatException, the error is logged and the name stays in the working copy,
            /// so text such as "about 5 MB" for EstimatedSize is stored as a String by the
            /// constructor's leftover pass.
            /// </summary>
            private void ReadDWordProperty(IDictionary<string, string> values, string name)
            {
                if (values.ContainsKey(name))
                {
                    var str = values[name].ToLower();
                    if ("no" == str || "false" == str)
                    {
                        str = "0";
                    }
                    else if ("yes" == str || "true" == str)
                    {
                        str = "1";
                    }

                    try
                    {
                        Values.Add(name, new RegistryData(RegistryValueKind.DWord, str));
                        // Removal happens only after a successful Add, and that is what leaves an
                        // unconvertible name for the leftover pass.
                        values.Remove(name);
                    }
                    catch (FormatException)
                    {
                        Log.Logger.Error("Parse error adding a dword value to the ArpEntry object. Name: \"{0}\", data: \"{1}\".", name, str);
                    }
                }
            }

			/// <summary>
			/// Initializes a new instance of the ArpEntry class from an existing registry key (usually for a sub product).
			/// </summary>
			/// <param name="arpRegistryKeyName">Name of the registry key beneath HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall.</param>
			public ArpEntry(string arpRegistryKeyName)
			{
				// Null and empty are told apart here (ArgumentNullException vs.
				// ArgumentException), unlike in the dictionary constructor; the messages call the
				// parameter arpMainKeyName.
				if (arpRegistryKeyName == null)
				{
					Log.Logger.Fatal("Parameter arpMainKeyName must not be null.");
					throw new ArgumentNullException("arpMainKeyName", "arpMainKeyName must not be null.");
				}
				if (arpRegistryKeyName.Length == 0)
				{
					Log.Logger.Fatal("Parameter arpMainKeyName must not be empty.");
					throw new ArgumentException("arpMainKeyName must not be empty.", "arpMainKeyName");
				}

				Log.Logger.Trace("Reading ARP entry from registry key \"{0}\".", arpRegistryKeyName);

				// The name is set before the registry is touched, so when the key is not found the
				// object still carries the name, with RegKeyExists false and Values empty.
				ArpRegistryKeyName = arpRegistryKeyName;
				
				RegistryKey regKeyArpRoot = null;
				RegistryKey regKeyArpEntry = null;

				try
				{
					try
					{
						// Opened read-only, since this constructor never writes. A failure to open
						// the Uninstall root is fatal and throws, while a failure on the product's
						// own key below is treated as "not installed".
						regKeyArpRoot = Registry.LocalMachine.OpenSubKey (@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
					}
					catch (Exception e)
					{
						Log.Logger.Fatal ("Error accessing ARP registry while checking for existing product key \"{0}\", exception: \"{1}\".", arpRegistryKeyName, e.Message);
						Log.Logger.Fatal ("Stack trace: {0}", e.FullStackTrace());
						throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException (string.Format("Error accessing ARP registry while checking for existing product key \"{0}\".", arpRegistryKeyName), e);
					}
				
					if (regKeyArpRoot == null)
					{
						var msg = string.Format ("Can't open ARP root registry key \"{0}\"", @"Software\Microsoft\Windows\CurrentVersion\Uninstall");
						Log.Logger.Warn (msg);
						throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException (msg);
					}

					try
					{
						regKeyArpEntry = regKeyArpRoot.OpenSubKey (arpRegistryKeyName);
					}
					catch (Exception e)
					{
						// An exception while opening the product key ends construction quietly
						// with RegKeyExists false instead of throwing; the finally block still
						// closes the root key.
						Log.Logger.Info ("Error accessing ARP registry while accessing product key \"{0}\", exception: \"{1}\".", arpRegistryKeyName, e.Message);
						Log.Logger.Info ("Stack trace: {0}", e.FullStackTrace());
						Log.Logger.Info ("Product \"{0}\" is not installed.", arpRegistryKeyName);
						RegKeyExists = false;
						return;
					}

					if (regKeyArpEntry == null)
					{
						Log.Logger.Info ("Can't initialize ARP properties, because an ARP registry key for product id \"{0}\" does not exist.", arpRegistryKeyName);
						RegKeyExists = false;
						return;
					}

					RegKeyExists = true;

					// Every value of the key is copied with its registry kind. A value whose kind
					// or data can't be read is logged and skipped, and so is one whose data comes
					// back null.
					foreach (var valueName in regKeyArpEntry.GetValueNames())
					{
						RegistryValueKind valuekind = RegistryValueKind.Unknown;
						object valueData = null;
					
						try
						{
							valuekind = regKeyArpEntry.GetValueKind(valueName);
							// DoNotExpandEnvironmentNames keeps ExpandString data in its raw
							// %NAME% form, so writing Values back later stores the same text
							// rather than paths expanded for this machine.
							valueData = regKeyArpEntry.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
						}
						catch (Exception e)
						{
							Log.Logger.Error ("Error reading registry while accessing ARP key \"{0}\". Exception: \"{1}\".", arpRegistryKeyName, e.Message);
							Log.Logger.Error ("Stack trace: {0}", e.FullStackTrace());
							valuekind = RegistryValueKind.Unknown;
							valueData = null;
						}
					
						if (valueData != null)
						{
                            Values.Add(valueName, new RegistryData(valuekind, valueData));
						}
					}
				}
				catch (torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException)
				{
					// An ArpAccessException thrown above is passed on unchanged, so the generic
					// handler below doesn't wrap it a second time.
					throw;
				}
				catch (Exception e)
				{
					Log.Logger.Error ("Error reading ARP key for product id \"{0}\", exception: \"{1}\".", arpRegistryKeyName, e.Message);
					throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException (string.Format("Error reading ARP key for product id \"{0}\".", arpRegistryKeyName), e);
				}
				finally
				{
					// Both handles are closed here on every exit path, including the early returns
					// for a missing product key.
					if (regKeyArpEntry != null)
						regKeyArpEntry.Close();
					if (regKeyArpRoot != null)
						regKeyArpRoot.Close();
				}
			}


			/// <summary>
			/// Writes an ArpEntry object to the registry and performs some consistency checks.
			/// </summary>
			/// <returns>The name of the registry key under Software\Microsoft\Windows\CurrentVersion\Uninstall which has been created.</returns>
			public string WriteArpEntryToRegistry()
			{			
				Log.Logger.Trace("Write ARP entry to registry key \"{0}\".", ArpRegistryKeyName);

				// With the protected parameterless constructor the name is the empty string, so
				// this path returns String.Empty without touching the registry instead of
				// throwing.
				if (ArpRegistryKeyName == null || ArpRegistryKeyName.Length == 0)
				{
					Log.Logger.Error ("No valid ArpMainKeyName for the ARP entry found: can't create the ARP registry key!");
					return String.Empty;
				}
		
				// The DisplayName rule of the dictionary constructor is checked again against the
				// current Values. Here a violation raises InvalidOperationException rather than
				// ArpAccessException.
				if (! Values.ContainsKey("DisplayName")
				    || RegistryValueKind.String != Values ["DisplayName"].kind 
				    || (string)Values ["DisplayName"].data == null 
				    || ((string)Values["DisplayName"].data).Length == 0)
				{
					Log.Logger.Fatal ("Missing or wrong typed mandatory value \"{0}\" in the ARP values <name,data> dictionary.", "DisplayName");
					throw new InvalidOperationException ("Missing or wrong typed mandatory value in the <name,value> dictionary.");					
				}

				RegistryKey regKeyArpRoot = null;
				RegistryKey regKeyArpEntry = null;
				
				try
				{
					try
					{
						// The root is opened writable for the delete and create below, while the
						// existing entry is opened read-only because it is only inspected.
						regKeyArpRoot = Registry.LocalMachine.OpenSubKey (@"Software\Microsoft\Windows\CurrentVersion\Uninstall", true);
                        regKeyArpEntry = regKeyArpRoot.OpenSubKey(ArpRegistryKeyName);

						// If a sub key of the given name exists, check if it has been created by the bootstrapper.
						if (regKeyArpEntry != null)
						{
							bool createdByBootstrapper = false;
							// Only the presence of the "torneTecCreated" value name counts as the
							// marker; its data is never looked at.
							foreach (var subKeyValueName in regKeyArpEntry.GetValueNames())
							{
								if (subKeyValueName == "torneTecCreated")
								{
									createdByBootstrapper = true;
									break;
								}
							}

							// Delete the whole sub key if it was created by the bootstrapper.
							if (! createdByBootstrapper)
							{
								Log.Logger.Fatal ("Arp entry with ArpMainKeyName \"{0}\" already exists, but has no reg-key \"{1}\".", ArpRegistryKeyName, "torneTecCreated");
								Log.Logger.Fatal ("Will not overwrite this ARP entry for ArpMainKeyName \"{0}\", because it is not created by the bootstrapper.", ArpRegistryKeyName);
								throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Will not overwrite existing ARP entry for ArpMainKeyName \"{0}\", because it is not created by the bootstrapper.", ArpRegistryKeyName));
							}

							Log.Logger.Trace ("Delete existing ARP entry with ArpMainKeyName \"{0}\".", ArpRegistryKeyName);
							try 
							{
							    // The handle is closed and cleared so the finally block does not
							    // act on it; the variable is then reused for the newly created
							    // key.
							    regKeyArpEntry.Close();
							    regKeyArpEntry = null;
                                // The whole tree, subkeys included, is deleted, so the write below
                                // always starts from an empty key rather than merging with old
                                // values.
                                regKeyArpRoot.DeleteSubKeyTree(ArpRegistryKeyName);
							}
							catch (Exception e)
							{
								Log.Logger.Fatal ("Can't delete existing ARP registry key \"{0}\". Exception \"{1}\"", ArpRegistryKeyName, e.Message);
								throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Can't delete existing ARP registry key \"{0}\".", ArpRegistryKeyName), e);
							}
							
						}
					}
					catch (torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException)
					{
						throw;
					}
					catch (Exception e)
					{
						Log.Logger.Error ("Error accessing registry while checking for existing ARP entry \"{0}\", exception: \"{1}\".", ArpRegistryKeyName, e.Message);
						throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Error accessing registry while checking for existing ARP entry \"{0}\".", ArpRegistryKeyName), e);
					}


						try
						{
							Log.Logger.Trace ("Write new ARP registry key \"{0}\".", ArpRegistryKeyName);
							// CreateSubKey makes the key, absent or just deleted, and opens it
							// writable; each value is then written with its stored kind. The new
							// key carries the marker only if Values holds "torneTecCreated";
							// without it, later writes or removals of this entry are refused.
							regKeyArpEntry = regKeyArpRoot.CreateSubKey (ArpRegistryKeyName);

							foreach (var valueName in Values.Keys)
							{
								Log.Logger.Trace ("Write value: \"{0}\" = \"{1}\" (type: {2}).", valueName, Values[valueName].data.ToString(), Values[valueName].kind.ToString());
								regKeyArpEntry.SetValue (valueName, Values[valueName].data, Values[valueName].kind);
							}
						}
						catch (Exception e)
						{
							Log.Logger.Fatal ("Can't create registry values for ARP entry \"{0}\", exception: \"{1}\".", ArpRegistryKeyName, e.Message);
							Log.Logger.Fatal ("Stack trace: {0}", e.FullStackTrace());

							// After a partial write, the half-filled key is removed again; a
							// failure of that cleanup is only logged, so the original error is the
							// one thrown.
							try
							{
								if (regKeyArpRoot != null)
									regKeyArpRoot.DeleteSubKeyTree(ArpRegistryKeyName);
							}
							catch (Exception dE)
							{
								Log.Logger.Fatal ("Can't delete ARP registry key \"{0}\". Exception \"{1}\"", ArpRegistryKeyName, dE.Message);
							}

							throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Can't create registry values for ARP entry \"{0}\".", ArpRegistryKeyName), e);
						}

					RegKeyExists = true;
				}
				catch (torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException)
				{
					throw;
				}
				catch (Exception e)
				{
					Log.Logger.Fatal ("Can't create ARP registry key \"{0}\", exception: \"{1}\".", ArpRegistryKeyName, e.Message);
					Log.Logger.Fatal ("Stack trace: {0}", e.FullStackTrace());
					throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Can't create ARP registry key \"{0}\".", ArpRegistryKeyName), e);
				}
				finally
				{
					if (regKeyArpEntry != null)
						regKeyArpEntry.Close();
					if (regKeyArpRoot != null)
						regKeyArpRoot.Close();
				}

				// Returns the upper-cased name, which is the name the key was created under.
				return ArpRegistryKeyName;
			}

			/// <summary>
			/// Deletes the registry key of an ARP entry and performs some consitency checks.
			/// </summary>
			public virtual void RemoveArpEntryFromRegistry()
			{
				Log.Logger.Trace ("Removing ARP entry \"{0}\". V", ArpRegistryKeyName);

				// Unlike in WriteArpEntryToRegistry, an empty name here throws
				// InvalidOperationException; the check sits outside the try, so it is not wrapped
				// in ArpAccessException.
				if (this.ArpRegistryKeyName == null || String.Empty == this.ArpRegistryKeyName)
				{
					Log.Logger.Fatal ("Can't delete ARP entry, because no valid ArpRegistryKeyName is set.");
					throw new InvalidOperationException("Can't delete ARP entry, because no valid ArpRegistryKeyName is set.");			
				}
				RegistryKey regKeyArpEntry = null;
				try
				{		
					using (RegistryKey regKeyArpRoot = Registry.LocalMachine.OpenSubKey (@"Software\Microsoft\Windows\CurrentVersion\Uninstall", true))
					{
						// Check if sub key exists.
						bool subKeyExists = false;
						// Existence is found by scanning the subkey names with an upper-case
						// comparison, so a key stored as "My Product" matches the name "MY
						// PRODUCT". Only the first match is opened, and read-only.
						foreach (var subKeyName in regKeyArpRoot.GetSubKeyNames())
						{
							Log.Logger.Trace ("Compare subKeyName: {0} with ArpRegistryKeyName: {1}", this.ArpRegistryKeyName.ToString(), subKeyName);
							if (subKeyName.ToUpper().Equals (this.ArpRegistryKeyName.ToString().ToUpper()))
							{
								regKeyArpEntry = regKeyArpRoot.OpenSubKey (this.ArpRegistryKeyName);
								subKeyExists = true;
								break;
							}
						}
					
						// A missing entry is not an error: the method records RegKeyExists false
						// and returns.
						if (! subKeyExists)
						{
							RegKeyExists = false;
							Log.Logger.Trace ("No ARP entry for ArpMainKeyName \"{0}\" found. Nothing to do.", ArpRegistryKeyName);
							return;
						}


						// Check if it has been created by the bootstarpper.
						bool createdByBootstrapper = false;
						// As in WriteArpEntryToRegistry, only the presence of the
						// "torneTecCreated" value name counts, not its data.
						foreach (var subKeyValueName in regKeyArpEntry.GetValueNames())
						{
							if (subKeyValueName == "torneTecCreated")
							{
								createdByBootstrapper = true;
								break;
							}
						}

						// Do not delete the the sub key if it was not created by the bootstrapper.
						if (! createdByBootstrapper)
						{
							Log.Logger.Fatal ("Will not delete ARP registry key \"{0}\", because it is not created by the bootstrapper", ArpRegistryKeyName);
							// This refusal is raised inside the try, so the catch below wraps it:
							// callers see an outer ArpAccessException whose inner exception is
							// this one.
							throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Will not delete ARP registry key \"{0}\", because it is not created by the bootstrapper", ArpRegistryKeyName));
						}

                        // The entry handle is closed and cleared before the tree delete, leaving
                        // the finally block nothing to close on this path; the using block closes
                        // the root.
                        regKeyArpEntry.Close();
						regKeyArpEntry = null;

						Log.Logger.Trace ("Delete registry SubKeyTree {0}\\{1}.", @"Software\Microsoft\Windows\CurrentVersion\Uninstall", this.ArpRegistryKeyName);
						regKeyArpRoot.DeleteSubKeyTree (this.ArpRegistryKeyName);
						RegKeyExists = false;
					}
				}
				catch (Exception e)
				{
					// Every exception from the lookup and the delete is logged and rethrown as a
					// new ArpAccessException with the original inside.
					Log.Logger.Fatal ("Can't delete ARP registry key \"{0}\", exception: \"{1}\".", ArpRegistryKeyName, e.Message);
					throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Can't delete ARP registry key \"{0}\".", ArpRegistryKeyName), e);
				}
				finally
				{
					if (regKeyArpEntry != null)
						regKeyArpEntry.Close();
				}
			}

			/// <summary>
			/// Changes a string value in the registry and also in the ArpEntry object.
			/// </summary>
			/// <param name="valueName">The name of the regitry value to be changed.</param>
			/// <param name="valueData">The new string data to be written to the value.</param>
			public void ChangeStringValue(string valueName, string valueData)
			{
				Log.Logger.Trace ("Change ARP value \"{0}\" to \"{1}\".", valueName, valueData);
				// Both null and empty are rejected, each with ArgumentNullException, so an empty
				// string can't be written through this method.
				if (String.IsNullOrEmpty(valueName))
				{
					Log.Logger.Fatal ("Parameter valueName must not be null.");
					throw new ArgumentNullException ("valueName", "Parameter valueName must not be null.");
				}

				if (String.IsNullOrEmpty(valueData))
				{
					Log.Logger.Fatal ("Parameter valueData must not be null.");
					throw new ArgumentNullException ("valueData", "Parameter valueData must not be null.");
				}

                // The value is set in Values before the registry is touched, always with String
                // kind, even if the name held another kind before. If the registry update below
                // throws, this in-memory change remains.
                this.Values[valueName] = new RegistryData(RegistryValueKind.String, valueData);
				
				// Without RegKeyExists, for example on an entry built from a dictionary and not
				// yet written, only memory changes.
				if (RegKeyExists)
				{
					try
					{
						using (RegistryKey regKeyArpRoot = Registry.LocalMachine.OpenSubKey (@"Software\Microsoft\Windows\CurrentVersion\Uninstall", true))
						{
							// The entry is opened writable here. If it no longer exists, an
							// ArpAccessException is raised, and the first catch passes it on
							// unwrapped.
							using (RegistryKey regKeyArpEntry = regKeyArpRoot.OpenSubKey (ArpRegistryKeyName, true))
							{
								if (regKeyArpEntry != null)
									regKeyArpEntry.SetValue (valueName, valueData, RegistryValueKind.String);
								else
								{
									Log.Logger.Fatal ("Can't change string value in the registry: registry key \"{0}\" does not exist.", ArpRegistryKeyName);
									throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Can't change string value in the registry: registry key \"{0}\" does not exist.", ArpRegistryKeyName));							
								}
							}
						}
					}						
					catch (torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException)
					{
						throw;
					}
					catch (Exception e)
					{
						Log.Logger.Fatal ("Got exception setting registry value \"{0}\" to \"{1}\". Exception: \"{2}\"", valueName, valueData, e.Message);
						Log.Logger.Fatal ("Stack trace: {0}", e.FullStackTrace());
						throw new torneTec.SetupGen.Helpers.Arp.Exceptions.ArpAccessException(string.Format("Got exception setting registry value \"{0}\" to \"{1}\".", valueName, valueData) ,e);
					}
				}
			}



			/// <summary>
			/// Give the version info for the msi product code.
			/// </summary>
			/// <returns>MSIVersion type containing version information. Returns null on errors.</returns>
			public virtual MsiVersion GetVersionInfo()
			{
				Log.Logger.Trace ("Get version info for product \"{0}\".", this.ArpRegistryKeyName);
				
				if (Values == null || Values.Count == 0)
				{
					Log.Logger.Error ("No values found. Object not initialized?");
					return null;
				}

                // The upper-cased key name is used as the Windows Installer product code, so a
                // version is only found for entries whose key name is such a code; DisplayVersion
                // in Values is not consulted.
                var msiProductCode = this.ArpRegistryKeyName;

				// Stage I: Checking version info of msi-versionstring
				Log.Logger.Trace ("MsiArpEntry: Checking version info of installed msi-productcode: \"{0}\".", msiProductCode);

                var msiProductVersionString = Msi.GetInstalledProductVersion(msiProductCode);

				try 
				{
					// A null or empty version string gives null with a warning; a non-empty one is
					// parsed into MsiVersion, and a parse exception is logged and also gives null.
					// The Version property calls this method on every read, repeating the lookup
					// each time.
					if (! String.IsNullOrEmpty(msiProductVersionString))
					{
						Log.Logger.Trace ("MsiArpEntry:  Verionstring is: <{0}>", msiProductVersionString);
						var msiProductVersionInfoMsi = new MsiVersion (msiProductVersionString);
						Log.Logger.Trace ("MsiArpEntry: Found INSTALLPROPERTY_VERSIONSTRING from MSI <{0}>: {1}", msiProductCode, msiProductVersionInfoMsi.ToString());
						return new MsiVersion (msiProductVersionString);
					}
					else
					{
						Log.Logger.Warn ("MsiArpEntry: Could not find installed INSTALLPROPERTY_VERSIONSTRING.");
					}
					
					return null;
				} 
				catch (Exception e) 
				{
					Log.Logger.Error ("MsiArpEntry: Msi porperty INSTALLPROPERTY_VERSIONSTRING could be retrieved or is valid. No version info available.");
					Log.Logger.Error ("Reason: {0}", e.Message);
					return null;
				}
			}

			/// <summary>
			/// Flag, if our inactive instance exists in ARP.
			/// </summary>
			public virtual bool IsActiveInstance
			{
				get
				{
					// Only the presence of an "InactiveInstance" value matters, so an entry
					// holding that name with any data, even "0", is reported as inactive.
					return ! Values.ContainsKey("InactiveInstance");
				}
			}


			/// <summary>
			/// Provides the InstallLocation value of the ARP entry.
			/// </summary>
			public virtual string InstallLocation
			{
				get
				{
					
					// Null is returned for a missing value, null data or any kind other than
					// String; an InstallLocation read from the registry as ExpandString therefore
					// also gives null. The getters below follow the same rule.
					if (! Values.ContainsKey("InstallLocation") || RegistryValueKind.String != Values["InstallLocation"].kind || Values["InstallLocation"].data == null)
						return null;
					else
						return (string) Values["InstallLocation"].data;	
				}
			}

            /// <summary>
            /// Provides the UninstallString value of the ARP entry.
            /// </summary>
            public virtual string UninstallString
            {
                get
                {
                    if (!Values.ContainsKey("UninstallString") || RegistryValueKind.String != Values["UninstallString"].kind || Values["UninstallString"].data == null)
                        return null;
                    else
                        return (string)Values["UninstallString"].data;
                }
            }

            /// <summary>
            /// Provides the MainProductCode value of the ARP entry.
            /// </summary>
            public virtual string MainProductCode
            {
                get
                {
                    if (!Values.ContainsKey("MainProductCode") || RegistryValueKind.String != Values["MainProductCode"].kind || Values["MainProductCode"].data == null)
                        return null;
                    else
                        return (string)Values["MainProductCode"].data;
                }
            }

            /// <summary>
            /// Provides the torneTecCreated value of the ARP entry.
            /// </summary>
            public virtual string TornetecCreated
            {
                get
                {
                    // Returns the marker's data; the write and delete checks look only at whether
                    // the value name exists in the registry, not at this data.
                    if (!Values.ContainsKey("torneTecCreated") || RegistryValueKind.String != Values["torneTecCreated"].kind || Values["torneTecCreated"].data == null)
                        return null;
                    else
                        return (string)Values["torneTecCreated"].data;
                }
            }
	}
}
