/*
 * Builds an in-memory index of an MSI file's Feature table and attaches byte sizes to the
 * features. The constructor runs in a fixed order: it first deserializes a package tree from the
 * "ReducedPackageDB" entry of the binary table, then reads every Feature row through the
 * connector's ReadTable callback into the ID dictionary, then sets sizes with
 * GetFeatureSizesBySql, and finally indexes features whose ID converts to a Guid and checks them
 * against the package tree. The static size methods open the MSI file a second time, read-only,
 * through a separately created installer COM object. For each feature they sum the FileSize of all
 * files in its components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;  // needed for: getFeatureSizesBySql
using WindowsInstaller;
using torneTec.SetupGen.PackageDB;
using torneTec.SetupGen.Helpers.MsInstallerInterface;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers.MsiFileAccess
{
    /// <summary>
    /// Class representing the MsiFeatureStore
    /// </summary>
    public class MsiFeatureStore
    {
        /// <summary>
        /// This is the primary index, keyed by the Feature table's key column. It is filled only by
        /// the constructor's row delegate, which skips repeated IDs, so the first row for an ID is
        /// kept.
        /// </summary>
        Dictionary<string, MsiFeature> m_FeaturesById = new Dictionary<string, MsiFeature>();
        /// <summary>
        /// This is the secondary index. It holds only features whose ID MsiFeature.FeatureIdToGuid
        /// accepts, and it keeps the first feature seen for each Guid.
        /// </summary>
        Dictionary<Guid, MsiFeature> m_FeaturesByGuid = new Dictionary<Guid, MsiFeature>();
        /// <summary>
        /// Auto propertry of private members m_FeaturesById
        /// </summary>
        /// <value>
        /// The m_FeaturesById member.
        /// </value>
        private Dictionary<string, MsiFeature> FeaturesById
        {
            get { return m_FeaturesById; }
        }

        private Dictionary<Guid, MsiFeature> FeaturesByGuid
        {
            get { return m_FeaturesByGuid; }
        }

        /// <summary>
        /// Returns the live value collection of the ID dictionary, not a copy.
        /// </summary>
        public ICollection<MsiFeature> Features
        {
            get { return m_FeaturesById.Values; }
        }

        public ICollection<Guid> FeatureGuids
        {
            get { return FeaturesByGuid.Keys; }
        }

        /// <summary>
        /// Returns null when no feature has this ID. A null featureID makes Dictionary.TryGetValue
        /// throw ArgumentNullException.
        /// </summary>
        public MsiFeature GetFeatureByID(string featureID)
        {
            MsiFeature feature;
            FeaturesById.TryGetValue(featureID, out feature);
            return feature;
        }

        /// <summary>
        /// Returns null when no feature was indexed under this Guid, including features whose ID
        /// did not convert to a Guid.
        /// </summary>
        public MsiFeature GetFeatureByGuid(Guid featureGuid)
        {
            MsiFeature feature;
            FeaturesByGuid.TryGetValue(featureGuid, out feature);
            return feature;
        }


        /// <summary>
        /// This is the package tree defined by the 'package database', stored in the binary table of the MSI file.
        /// </summary>
        private PackageTree m_PackageTree;
        /// <summary>
        /// Set once in the constructor, before any feature is read.
        /// </summary>
        public PackageTree PackageTree
        {
            get { return m_PackageTree; }
            private set { m_PackageTree = value; }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="MsiFeatureStore" /> class from being created.
        /// </summary>
        private MsiFeatureStore()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MsiFeatureStore" /> class.
        /// </summary>
        /// <param name="cnMsiDB">The MSI database.</param>
        /// <exception cref="System.ArgumentNullException"><code>cnMsiDB</code> must not be null!</exception>
        public MsiFeatureStore(MsInstallerConnector cnMsiDB)
        {
            if (cnMsiDB == null)
                throw new ArgumentNullException("cnMsiDB", "msiDB must not be empty.");

            // Read in the package data base which is stored in the binary table of the MSI in the binary column.
            try
            {
                // Failures in reading the blob, deserializing it or naming the tree are all
                // wrapped into MsiAccessException, so the Feature table is never read without a
                // package tree. The name becomes, for example, "FeatureStore_setup.msi".
                byte[] deflatedPackageDbByteArray = BinariesTableAccess.GetBinaryData(cnMsiDB, "ReducedPackageDB");
                PackageTree = PackageTree.DeSerializePackageTree(deflatedPackageDbByteArray);
                PackageTree.Name = "FeatureStore_" + cnMsiDB.MsiFile.Name;
            }
            catch (Exception ex)
            {
                Log.Logger.Error("Could not get the package DB from MSI file \"{0}\", exception: \"{1}\".", cnMsiDB.MsiFile.FullName, ex.Message);
                throw new MsiAccessException(string.Format("Could not get the package DB from MSI file \"{0}\".", cnMsiDB.MsiFile.FullName), ex);
            }


            // Called once per Feature row, with 1-based column indices: 1 Feature, 2
            // Feature_Parent, 3 Title, 4 Description, 5 Display, 6 Level, 7 Directory_, 8
            // Attributes. It returns true both for a skipped duplicate and for an added row.
            MsInstallerConnector.ReadRow readFeatureTableDelegate = delegate(Record featureRecord)
            {
                string featureID = featureRecord.get_StringData(1);
                string title = featureRecord.get_StringData(3);
                if (this.FeaturesById.ContainsKey(featureID) == true)
                {
                    Log.Logger.Error("new MsiFeatureStore: ignoring duplicate feature ID:\"{0}\", title:\"{1}\" in MSI file \"{2}\"", featureID, title, cnMsiDB.MsiFile.FullName);
                    return true;
                }
                MsiFeature newMsiFeature = new MsiFeature();
                newMsiFeature.FeatureID = featureID;
                newMsiFeature.Feature_Parent = featureRecord.get_StringData(2);
                newMsiFeature.Title = title;
                newMsiFeature.Description = featureRecord.get_StringData(4);
                newMsiFeature.Display = featureRecord.get_IntegerData(5);
                newMsiFeature.Level = featureRecord.get_IntegerData(6);
                newMsiFeature.Directory_ = featureRecord.get_StringData(7);
                try
                {
                    // The integer column is narrowed to Int16 and then cast to the flags enum. An
                    // ArgumentException at this step is logged with the value in hex and rethrown
                    // as MsiAccessException.
                    newMsiFeature.Attributes = (MsiFeature.MsiFeatureAttributes)(Int16)featureRecord.get_IntegerData(8);
                }
                catch (ArgumentException ex)
                {
                    Log.Logger.Error("Features table \"{0}\" in MSI file \"{1}\": unknown attribute 0x{2:x4} for msiFeature.Attributes, exception: \"{3}\".", FeatureTableName, cnMsiDB.MsiFile.FullName, featureRecord.get_IntegerData(8), ex.Message);
                    throw new MsiAccessException(
                        string.Format("Features table \"{0}\" in MSI file \"{1}\": unknown attribute 0x{2:x4} for msiFeature.Attributes.", FeatureTableName, cnMsiDB.MsiFile.FullName, featureRecord.get_IntegerData(8)), ex);
                }

                // The ContainsKey check above guarantees that this Add never sees a duplicate key.
                this.FeaturesById.Add(newMsiFeature.FeatureID, newMsiFeature);
                Log.Logger.Trace("    FeatureId; \"{0}\", Title: \"{1}\"", featureID, title);
                return true;
            };

            Log.Logger.Trace("Reading features from Msi file {0}:", cnMsiDB.MsiFile.FullName);
            try
            {
                // Every exception escaping ReadTable, including one raised inside the row
                // delegate, reaches this catch and is rethrown as MsiAccessException with the
                // original as inner exception.
                cnMsiDB.ReadTable(FeatureTableFormat, "SELECT * FROM `Feature`", null, readFeatureTableDelegate);
            }
            catch (Exception ex)
            {
                Log.Logger.Error("Could not get the list of features from MSI file \"{0}\", exception: \"{1}\".", cnMsiDB.MsiFile.FullName, ex.Message);
                throw new MsiAccessException(string.Format("Could not get the list of features from MSI file \"{0}\".", cnMsiDB.MsiFile.FullName), ex);
            }
            Log.Logger.Trace("Finished reading features from Msi file.");




            //Find FeatureSizes
            GetFeatureSizesBySql(cnMsiDB.MsiFile.FullName,FeaturesById);

            // Find corresponding package for each feature
            Log.Logger.Trace("Adding package information to the features:");
            // This loop runs after sizes are set and only reads features. A feature whose ID does
            // not convert to a Guid is logged and never enters FeaturesByGuid.
            foreach (MsiFeature msiFeature in this.Features)
            {
                Guid featureGuid;
                if (MsiFeature.FeatureIdToGuid(msiFeature.FeatureID, out featureGuid) == true)
                {
                    // On a repeated Guid the first feature keeps the slot, and the later one is
                    // only logged.
                    if (FeaturesByGuid.ContainsKey(featureGuid) == false)
                        FeaturesByGuid.Add(featureGuid, msiFeature);
                    else
                        Log.Logger.Info("'Guid'-feature \"{0}\" with this guid already added (MSI file \"{1}\")", msiFeature.FeatureID, cnMsiDB.MsiFile.FullName);

                    // The package lookup only produces log output. The feature is neither changed
                    // nor linked to the package, and a missing package does not stop construction.
                    Package correspondingPackage = this.PackageTree.GetPackageByGuid(featureGuid);
                    if (correspondingPackage == null)
                        Log.Logger.Error("Found 'Guid'-feature without corresponding package: \"{0}\" in MSI file \"{1}\"", msiFeature.FeatureID, cnMsiDB.MsiFile.FullName);
                    else
                        Log.Logger.Trace("    feature: \"{0}\" package name: \"{1}\"", msiFeature.FeatureID, correspondingPackage.Name);
                }
                else
                {
                    Log.Logger.Trace("Found feature without corresponding package: \"{0}\" in MSI file \"{1}\"", msiFeature.FeatureID, cnMsiDB.MsiFile.FullName);
                }
            }
            Log.Logger.Trace("Finished adding package information to the features.");
        }

        private const string FeatureTableName = "Feature";
        /// <summary>
        /// The shared table format is handed to ReadTable along with the Feature query.
        /// </summary>
        static private readonly MsInstallerDbTableDefinition FeatureTableFormat = MsiContainerConstants.FeatureTableFormat;
        private const int FeatureTableNumColumns = 8;

        /// <summary>
        /// Gets the feature sizes.
        /// </summary>
        /// <param name="msiFile">filename of the msi file with full path</param>
        /// <param name="featuresById">The features by id.</param>
        public static void GetFeatureSizesBySql(string msiFile, Dictionary<string, MsiFeature> featuresById)
        {
            // Sizing is skipped when the path is empty, when the file does not exist, or when any
            // command-line argument contains "nofeaturesize" as a substring, so "--nofeaturesize"
            // and "/nofeaturesize" both match.
            bool dontCheckFeatureSizes = false;
            if (string.IsNullOrEmpty(msiFile))
            {
                Log.Logger.Warn("No msi file defined, skipping feature size!");
                dontCheckFeatureSizes = true;
            }
            else if (!System.IO.File.Exists(msiFile))
            {
                Log.Logger.Warn("Msi file not found: {0}, skipping feature size!", msiFile);
                dontCheckFeatureSizes = true;
            }
            else
            {
                Log.Logger.Trace("Reading feature size from {0}", msiFile);
                string[] args_str = System.Environment.GetCommandLineArgs();
                foreach (string arg in args_str)
                {
                    if (arg.Contains("nofeaturesize"))
                    {
                        dontCheckFeatureSizes = true;
                        Log.Logger.Trace("Dont check feature size for each feature: CommandLine argument --nofeaturesize was set.");
                        break;
                    }
                }
            }
            if (dontCheckFeatureSizes == true)
            {
                Log.Logger.Trace("Dont check feature size for each feature: CommandLine argument --nofeaturesize was set.");
                // Skipped sizing sets every feature to 0, the same value a feature with no files
                // receives.
                foreach (var msiFeature in featuresById.Values)
                    msiFeature.Size = 0;
                return;
            }

            System.Type installerType;
            object installerObject;
            Installer installer;

            // The installer is created from the automation class, not through the connector, and the
            // database is opened a second time, read-only, just for this query.
            installerType = typeof(MsInstallerAutomationComInterop);
            // The installer comes from the interop type rather than the connector. If the object
            // is not a WindowsInstaller.Installer, the method returns without touching any Size.
            installerObject = System.Activator.CreateInstance(installerType);
            installer = installerObject as WindowsInstaller.Installer;
            if (installer != null)
            {
                Database database = installer.OpenDatabase(msiFile, MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly);
                foreach (MsiFeature msiFeature in featuresById.Values)
                {
                    long cost = 0;
                    try
                    {
                        // Joins File to FeatureComponents on the component and filters by one
                        // feature. A component linked to two features counts for both: a component
                        // with files of 100 and 250 bytes, linked to F1 and F2, gives each feature
                        // 350.
                        string sql = "SELECT FileSize FROM File, FeatureComponents WHERE FeatureComponents.Component_= File.Component_ AND FeatureComponents.Feature_=?";
                        // A one-field record is bound to the single ? placeholder.
                        Record parameters = installer.CreateRecord(1);
                        parameters.set_StringData(1, msiFeature.FeatureID);
                        View view = database.OpenView(sql); view.Execute(parameters);
                        Record record = view.Fetch();
                        while (record != null)
                        {
                            string size_str = record.get_StringData(1);
                            long size = 0;
                            // A FileSize text that does not parse as Int64 throws FormatException.
                            // The catch then sets the whole feature to 0, discarding any partial
                            // sum.
                            size = Convert.ToInt64(size_str);
                            cost += size;
                            // Each record is released before the next Fetch, so COM references do
                            // not pile up until garbage collection.
                            if (System.Runtime.InteropServices.Marshal.IsComObject(record)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(record);
                            record = view.Fetch();
                        }
                        view.Close();
                        if (System.Runtime.InteropServices.Marshal.IsComObject(view)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(view);
                        if (System.Runtime.InteropServices.Marshal.IsComObject(parameters)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(parameters);
                    }
                    catch (Exception ex)
                    {
                        Log.Logger.Error("Can't get feature cost of feature \"{0}\". Exception: \"{1}\".", msiFeature.FeatureID, ex.Message);
                        Log.Logger.Error("Stack trace: {0}", Log.FullStackTrace(ex));
                        Log.Logger.Error("Setting size to 0.");
                        cost = 0;
                    }
                    // Assigned after the try block, so every feature gets a Size even if its query
                    // failed.
                    msiFeature.Size = cost;
                }
                // The database is released once, after all features have been queried.
                if (System.Runtime.InteropServices.Marshal.IsComObject(database)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(database);
                return;
            }
        }

        /// <summary>
        /// Gets the feature sizes by sql.
        /// </summary>
        /// <param name="msiFile">The MSI file.</param>
        /// <param name="featuresById">The features by id.</param>
        /// <returns>Returns a Dictionary with <code>MsiFeature</code> keys and long values containing the size of the features in Bytes.</returns>
        public static Dictionary<string, long> GetFeatureSizesBySql(string msiFile, IList<string> featuresById)
        {
            // This overload sizes a list of names and returns them with their byte counts instead
            // of setting Size on features. A name repeated in the list makes Dictionary.Add throw
            // ArgumentException.
            Dictionary<string, long> featureSizesDictionary = new Dictionary<string, long>();
            bool dontCheckFeatureSizes = false;
            if (string.IsNullOrEmpty(msiFile))
            {
                Log.Logger.Warn("No msi file defined, skipping feature size!");
                dontCheckFeatureSizes = true;
            }
            else if (!System.IO.File.Exists(msiFile))
            {
                Log.Logger.Warn("Msi file not found: {0}, skipping feature size!", msiFile);
                dontCheckFeatureSizes = true;
            }
            else
            {
                Log.Logger.Trace("Reading feature size from {0}", msiFile);
                string[] args_str = System.Environment.GetCommandLineArgs();
                foreach (string arg in args_str)
                {
                    if (arg.Contains("nofeaturesize"))
                    {
                        dontCheckFeatureSizes = true;
                        Log.Logger.Trace("Dont check feature size for each feature: CommandLine argument --nofeaturesize was set.");
                        break;
                    }
                }
            }
            // Skipped sizing returns every requested name mapped to 0.
            if (dontCheckFeatureSizes == true)
            {
                Log.Logger.Trace("Dont check feature size for each feature.");
                foreach (string msiFeature in featuresById)
                    featureSizesDictionary.Add(msiFeature, 0);
                return featureSizesDictionary;
            }

            System.Type installerType;
            object installerObject;
            Installer installer;

            installerType = typeof(MsInstallerAutomationComInterop);
            installerObject = System.Activator.CreateInstance(installerType);
            installer = installerObject as WindowsInstaller.Installer;
            if (installer != null)
            {
                Database database = installer.OpenDatabase(msiFile, MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly);
                foreach (string msiFeature in featuresById)
                {
                    string featureId = msiFeature;
                    // Names starting with "_" are queried as given. Others are passed through
                    // Text.ConvertGuidToFeatureId first, while the dictionary still uses the
                    // original name as key.
                    if (!msiFeature.StartsWith("_", StringComparison.OrdinalIgnoreCase))
                        featureId = Text.ConvertGuidToFeatureId(msiFeature);
                    
                    long cost = 0;
                    try
                    {
                        string sql = "SELECT FileSize FROM File, FeatureComponents WHERE FeatureComponents.Component_= File.Component_ AND FeatureComponents.Feature_=?";
                        Record parameters = installer.CreateRecord(1);
                        parameters.set_StringData(1, featureId);
                        View view = database.OpenView(sql); view.Execute(parameters);
                        Record record = view.Fetch();
                        while (record != null)
                        {
                            string size_str = record.get_StringData(1);
                            long size = 0;
                            size = Convert.ToInt64(size_str);
                            cost += size;
                            if (System.Runtime.InteropServices.Marshal.IsComObject(record)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(record);
                            record = view.Fetch();
                        }
                        view.Close();
                        if (System.Runtime.InteropServices.Marshal.IsComObject(view)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(view);
                        if (System.Runtime.InteropServices.Marshal.IsComObject(parameters)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(parameters);
                    }
                    catch (Exception ex)
                    {
                        Log.Logger.Error("Can't get feature cost of feature \"{0}\". Exception: \"{1}\".", msiFeature, ex.Message);
                        Log.Logger.Error("Stack trace: {0}", Log.FullStackTrace(ex));
                        Log.Logger.Error("Setting size to 0.");
                        cost = 0;
                    }
                    Log.Logger.Trace("Feature \"{0}\" size: {1} bytes.", msiFeature, cost);
                    // Failed queries are still added with size 0, so when the installer exists
                    // every input name appears in the result.
                    featureSizesDictionary.Add(msiFeature, cost);
                }
                if (System.Runtime.InteropServices.Marshal.IsComObject(database)) System.Runtime.InteropServices.Marshal.FinalReleaseComObject(database);
                return featureSizesDictionary;
            }
            else
            {
                // When the installer object cannot be obtained, an empty dictionary is returned,
                // unlike the skip path, which returns zeros for all names.
                return featureSizesDictionary;
            }
        }
    }
}
