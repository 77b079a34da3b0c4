#region Using Directives

using torneTec.SetupGen.Helpers.MsInstallerInterface;

#endregion

namespace torneTec.SetupGen.Helpers.MsiFileAccess
{
    /// <summary>
    /// Static class with constants to access the torneTec MSI files.
    /// </summary>
    public static class MsiContainerConstants
    {
        /// <summary>
        /// Name of the BS actions custom table in MSI file.
        /// </summary>
        public const string BSActionsCustomTableName = @"CT_BS_Action";

        /// <summary>
        /// Number of columns in the BS actions custom table in MSI file.
        /// </summary>
        public const uint BSActionsCustomTableNumColumns = 11;

        /// <summary>
        /// SQL statement which selects all rows in the CT_BS_Action table.
        /// </summary>
        public const string BSActionsCustomTableSqlSelectAll = @"SELECT * FROM `CT_BS_Action`";

        /// <summary>
        /// Feature ID which contains the reg tool.
        /// </summary>
        public const string PrivateRegToolsFeatureId = @"REGTOOLS";

        /// <summary>
        /// Name of the Feature table in MSI file.
        /// </summary>
		public const string FeatureTableName = @"Feature";

        /// <summary>
        /// Number of columns in the Feature table in MSI file.
        /// </summary>
        public const int FeatureTableNumColumns = 8;

        /// <summary>
        /// SQL statement which selects all rows in the "Feature" table.
        /// </summary>
        public const string FeaturesTableSqlSelectAll = @"SELECT * FROM `Feature`";

        /// <summary>
        /// Regular expression which extracts the GUID from a feature ID.
        /// </summary>
        public const string FeatureIDToGuidRegex = @"^_([0-9a-fA-F]{32})[0-9]{4}$";

        /// <summary>
        /// Name of the Product information custom table in MSI file.
        /// </summary>
        public const string BSInfoCustomTableName = @"CT_BS_Info";

        /// <summary>
        /// Number of columns in the Product information custom table in MSI file.
        /// </summary>
        public const uint BSInfoCustomTableNumColumns = 2;

        /// <summary>
        /// SQL statement which selects all rows in the Product information custom table (CT_BS_Info) in MSI file.
        /// </summary>
        public const string BSInfoCustomTableSqlSelectAll = @"SELECT * FROM `CT_BS_Info`";

        /// <summary>
        /// Name of the Property table in MSI file.
        /// </summary>
        public const string PropertyTableName = @"Property";

        /// <summary>
        /// Number of columns in the Property table in MSI file.
        /// </summary>
        public const uint PropertyTableNumColumns = 2;

        /// <summary>
        /// Name of the custom properties table in MSI file.
        /// </summary>
        public const string CustomPropertyTableName = @"CT_Custom_Properties";

        /// <summary>
        /// Number of columns of the custom properties table in MSI file.
        /// </summary>
        public const uint CustomPropertyTableNumColumns = 2;

        /// <summary>
        /// SQL statement which selects all rows in the custom properties table.
        /// </summary>
        public const string CustomPropertyTableSqlSelectAll = @"SELECT * FROM `CT_Custom_Properties`";

        /// <summary>
        /// Name of the "CustomAction" table in the MSI file.
        /// </summary>
        public const string CustomActionTableName = @"CustomAction";

        /// <summary>
        /// Number of columns in the "CustomAction" table in the MSI file.
        /// </summary>
        public const uint CustomActionTableNumColumns = 5;

        /// <summary>
        /// SQL statement which selects all rows in the "Property" table.
        /// </summary>
        public const string PropertyTableSqlSelectAll = @"SELECT * FROM `Property`";

        /// <summary>
        /// SQL statement which selects all rows in the "CustomAction" table.
        /// </summary>
        public const string CustomActionTableSqlSelectAll = @"SELECT * FROM `CustomAction`";

        /// <summary>
        /// Regular expression to identify custom action names which contain dir properties.
        /// </summary>
        public const string CustomActionNameToSetDirPropertyNameRegex = @"^SetDir([A-Z0-9_]+)$";

        /// <summary>
        /// Regular expression to identify custom action names which contain gui prop properties.
        /// </summary>
        public const string CustomActionNameToSetGuiPropPropertyNameRegex = @"^SetGuiProp([A-Z0-9_]+)$";

        /// <summary>
        /// Name of the Binaries custom table in MSI file.
        /// </summary>
        public const string BSBinariesTableName = @"CT_BS_Binaries";

        ///<summary>
        /// Number of columns in the Binaries custom table in MSI file.
        ///</summary>
        public const int BSBinariesTableNumColumns = 3;

        /// <summary>
        /// SQL statement that selects a specific row from the selected column from the Binaries custom table in MSI file.
        /// </summary>
        public const string BSBinariesTableSqlSelectRow = @"SELECT * FROM `{0}` WHERE `Name` = '{1}'";

        /// <summary>
        /// Binaries table: Entry name of reduced package.
        /// </summary>
        public const string ReducedPackageDBBinaryTableRowName = @"ReducedPackageDB";

        /// <summary>
        /// Binaries table: Entry name of complete package.
        /// </summary>
        public const string CumulativePackageDBBinaryTableRowName = @"CumulativePackageDB";

        /// <summary>
        /// Binaries table: Entry name of the dialogs.
        /// </summary>
        public const string ActionBinaryTableRowName = @"Dialogs";

        ///<summary>
        /// Name of the restored PATH variable for tools etc. during installation.
        ///</summary>
        public const string PathExtensionInfoStoreName = @"DspInstExecSearchPath";

        /// <summary>
        /// Name of the info store information holding the name of the "hidden" MSI install sequence.
        /// </summary>
        public const string MsiInstallSequenceInfoStoreName = @"MsiInstallSequence";

        /// <summary>
        /// Name of the property in the restored MSI package to get the product code of the main MSI (main package).
        /// </summary>
        public const string MainProductCodePropertyName = @"MAINPRODUCTCODE";

        /// <summary>
        /// Name of the property in the restored MSI package to check if transformations are enabled.
        /// </summary>
        public const string InfoStoreTransformsEnabledPropertyName = @"Transformations";

        /// <summary>
        /// Name of the property in the restored MSI package to get the transformation name prefix.
        /// </summary>
        public const string InfoStoreTransformationNamePrefixPropertyName = @"TransformationsNamePrefix";

        /// <summary>
        /// If the property InfoStoreTransformationNamePrefixPropertyName does not exist, we use this instead.
        /// </summary>
        public const string InfoStoreDefaultTransformationNamePrefix = @"_Set ";

        /// <summary>
        /// Can be used to build the default transformation display name.
        /// </summary>
        public const string InfoStoreDefaultTransformationDisplayNameTemplate = @"({0})";

        /// <summary>
        /// Name of the property in the restored MSI package which specifies the instance.
        /// </summary>
        public const string InfoStoreInstanceName = @"INSTANCE";

        /// <summary>
        /// Name of the property in the restored MSI package which specifies the ui instance.
        /// </summary>
        public const string InfoStoreUIInstanceName = @"UIINSTANCE";

        /// <summary>
        /// Name of the Shorcut table in MSI file.
        /// </summary>
        public const string ShortcutTableName = @"Shortcut";

        ///<summary>
        /// Number of columns in the ShortCut table in MSI file.
        ///</summary>
        public const int ShortcutTableNumColumns = 16;

        /// <summary>
        /// SQL statement which selects all rows in the "Shortcut" table.
        /// </summary>
        public const string ShortcutTableSqlSelectAll = @"SELECT * FROM `Shortcut`";

        /// <summary>
        /// MSI BS Actions Custom Table Format.
        ///               Name Identifier( Type:S255, Key)
        ///               QueryValue S255
        ///               IsUI    I2
        ///            Executable S255
        ///   TrueActionArguments S255
        ///  FalseActionArguments S255
        ///       UiErrorMessage  S255
        ///             IsVital   I2
        ///  ExecutePostMsiInstall I2   
        ///        SequenceNumber I4
        ///          IsInternal   I2
        /// </summary>
        public static MsInstallerDbTableDefinition BSActionsCustomTableFormat = new MsInstallerDbTableDefinition(
                                                                                    BSActionsCustomTableName,
                                                                                    BSActionsCustomTableNumColumns,
                                                                                    new[]
                                                                                        {
                                                                                            "Name", 
                                                                                            "QueryValue", 
                                                                                            "IsUI", 
                                                                                            "Executable", 
                                                                                            "TrueActionArguments", 
                                                                                            "FalseActionArguments",
                                                                                            "UiErrorMessage", 
                                                                                            "IsVital",
                                                                                            "ExecutePostMsiInstall", 
                                                                                            "SequenceNumber", 
                                                                                            "IsInternal"
                                                                                        },
                                                                                    new[]
                                                                                        {
                                                                                            "S255",
                                                                                            "S255",
                                                                                            "i2",
                                                                                            "S255",
                                                                                            "S255",
                                                                                            "S255",
                                                                                            "S255",
                                                                                            "i2",
                                                                                            "i2",
                                                                                            "i4",
                                                                                            "i2"
                                                                                        }
                                                                                );

        /// <summary>
        /// MSI Feature Table Format.
        ///                    Feature Identifier(Type:S38, Key)
        ///             Feture_Parent Idetifier(type: S38)
        ///                      Title L64
        ///                Description L255
        ///                    Display I2
        ///                      Level i2
        ///                  Directory_ S72
        ///                 Attributes I2
        /// </summary>
        public static MsInstallerDbTableDefinition FeatureTableFormat = new MsInstallerDbTableDefinition(
                                                                                    FeatureTableName,
                                                                                    FeatureTableNumColumns,
                                                                                    new[]
                                                                                        {
                                                                                            FeatureTableName, 
                                                                                            "Feature_Parent", 
                                                                                            "Title", 
                                                                                            "Description", 
                                                                                            "Display",
                                                                                            "Level", 
                                                                                            "Directory_", 
                                                                                            "Attributes" 
                                                                                        },
                                                                                    new[]
                                                                                        {
                                                                                            "s38",
                                                                                            "S38",
                                                                                            "L64",
                                                                                            "L255",
                                                                                            "I2",
                                                                                            "i2",
                                                                                            "S72",
                                                                                            "i2"
                                                                                        }
                                                                                );

        /// <summary>
        /// MSI BS Product information custom table format.
        ///               Key (Type:S); Value (Type:S)
        /// </summary>
        public static MsInstallerDbTableDefinition BSInfoCustomTableFormat = new MsInstallerDbTableDefinition(
                                                                                    BSInfoCustomTableName,
                                                                                    BSInfoCustomTableNumColumns,
                                                                                    new[] { @"Property", @"Value" },
                                                                                    new[] { @"S0", @"S0" }
                                                                                );

        /// <summary>
        /// MSI Property Table Format.
        ///               Property column; Value(Type:S)
        /// </summary>
        public static MsInstallerDbTableDefinition PropertyTableFormat = new MsInstallerDbTableDefinition(
                                                                                    PropertyTableName,
                                                                                    PropertyTableNumColumns,
                                                                                    new[] { "Property", "Value" },
                                                                                    new[] { "s72", "l0" }
                                                                                );

        /// <summary>
        /// MSI BS Properties Custom Table Format.
        ///               Key (Type:S); Value (Type:S)
        /// </summary>
        public static MsInstallerDbTableDefinition CustomPropertyTableFormat = new MsInstallerDbTableDefinition(
                                                                                    CustomPropertyTableName,
                                                                                    CustomPropertyTableNumColumns,
                                                                                    new[] { "Property", "Value" },
                                                                                    new[] { "S0", "S0" }
                                                                                );

        /// <summary>
        /// MSI CustomAction Table Format.
        ///               Action S72
        ///               Type I2
        ///               Source S72
        ///               Target S255
        ///               ExtendedType I4
        /// </summary>
        public static MsInstallerDbTableDefinition CustomActionTableFormat = new MsInstallerDbTableDefinition(
                                                                                    CustomActionTableName,
                                                                                    CustomActionTableNumColumns,
                                                                                    new[] { "Action", "Type", "Source", "Target", "ExtendedType" },
                                                                                    new[] { "s72", "i2", "S72", "S255", "I4" }
                                                                                );

        /// <summary>
        /// The format of the BS Binaries table in an MSI file.
        /// </summary>
        public static MsInstallerDbTableDefinition BSBinariesTableFormat = new MsInstallerDbTableDefinition(
                                                                                    BSBinariesTableName,
                                                                                    BSBinariesTableNumColumns,
                                                                                    new[] { "Name", "Value", "Length" },
                                                                                    new[] { "S255", "v0", "i4" }
                                                                                );

        /// <summary>
        /// The format of the ShortCut table in an MSI file.
        ///         Key column - Shortcut (Type: s72)
        ///       Foreign key - Directory_      (Type: s72)
        ///                   - Name            (Type: l128)
        ///       Foreign key - Component_      (Type: s72)
        ///                   - Target          (Type: s72)
        ///                   - Arguments       (Type: S255)
        ///                   - Description     (Type: L255)
        ///                   - Hotkey          (Type: I2)
        ///       Foreign key - Icon_           (Type: S72)
        ///                   - IconIndex       (Type: I2)
        ///                   - ShowCmd         (Type: I2)
        ///                   - WkDir           (Type: S72)
        ///                   - DisplayResourceDLL (Type: S255)
        ///                   - DisplayResourceId  (Type: I2)
        ///                   - DescriptionReourceDLL (Type: S255)
        ///                   - DescriptionResourceId (Type: I2)
        /// </summary>
        public static MsInstallerDbTableDefinition ShortcutTableFormat = new MsInstallerDbTableDefinition(
                                                                                    ShortcutTableName,
                                                                                    ShortcutTableNumColumns,
                                                                                    new[]
                                                                                        {
                                                                                            ShortcutTableName,
                                                                                            "Directory_",
                                                                                            "Name", 
                                                                                            "Component_", 
                                                                                            "Target",
                                                                                            "Arguments", 
                                                                                            "Description", 
                                                                                            "Hotkey", 
                                                                                            "Icon_",
                                                                                            "IconIndex", 
                                                                                            "ShowCmd", 
                                                                                            "WkDir", 
                                                                                            "DisplayResourceDLL", 
                                                                                            "DisplayResourceId",
                                                                                            "DescriptionResourceDLL", 
                                                                                            "DescriptionResourceId"
                                                                                        },
                                                                                    new[]
                                                                                        {
                                                                                            "s72",     
                                                                                            "s72",  
                                                                                            "l128",
                                                                                            "s72",
                                                                                            "s72", 
                                                                                            "S255",                                                                               
                                                                                            "L255",
                                                                                            "I2",    
                                                                                            "S72",
                                                                                            "I2",
                                                                                            "I2",
                                                                                            "S72",
                                                                                            "S255",
                                                                                            "I2",
                                                                                            "S255",
                                                                                            "I2"                                                                           
                                                                                        }
                                                                                );
    }
}
