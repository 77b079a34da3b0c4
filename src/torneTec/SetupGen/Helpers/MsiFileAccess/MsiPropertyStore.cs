using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.Helpers.MsInstallerInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using WindowsInstaller;

namespace torneTec.SetupGen.Helpers.MsiFileAccess
{
    public class MsiPropertyStore
    {
        /// <summary>
        /// Later values overwrite earlier ones, so a key holds the value of the last row or call
        /// that set it.
        /// </summary>
        Dictionary<string, string> m_Properties = new Dictionary<string, string>();
        /// <summary>
        /// Get the property dictionary.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public IDictionary<string, string> Properties { get { return m_Properties; } }

        /// <summary>
        /// Add new properties from a dictionary.
        /// </summary>
        /// <param name="newProperties">The new properties.</param>
        public void AddProperties(IDictionary<string, string> newProperties)
        {
            foreach (KeyValuePair<string, string> newProperty in newProperties)
                this.AddProperty(newProperty.Key, newProperty.Value);
        }

        /// <summary>
        /// Add a new property dictionary member consisting of key/value.
        /// </summary>
        /// <param name="name">The key.</param>
        /// <param name="value">The value.</param>
        public void AddProperty(string name, string value)
        {
            if (Properties.ContainsKey(name) == true)
            {
                Properties[name] = value;
                Log.Logger.Trace("Overwrite property: \"{0}\"=\"{1}\"", name, value);
            }
            else
            {
                Properties.Add(name, value);
                Log.Logger.Trace("New property: \"{0}\"=\"{1}\"", name, value);
            }
        }


        /// <summary>
        /// This dictionary contains the property strings of the types SetDirProperty and SetGuiProperty,
        /// taken from the custom action table.
        /// The key is the part of the custom action name following "SetDir" or "SetGuiProp".
        /// </summary>
        /// <value>
        /// The m_SpecialProperties dictionary.
        /// </value>
        Dictionary<string, string> m_SpecialProperties = new Dictionary<string, string>();
        public IDictionary<string, string> SpecialProperties { get { return m_SpecialProperties; } }

        /// <summary>
        /// Adds to the in a new member to the SpecialProperties dictionary consisting of key/value pair.
        /// </summary>
        /// <param name="name">The key.</param>
        /// <param name="value">The value.</param>
        public void AddSpecialProperty(string name, string value)
        {
            if (SpecialProperties.ContainsKey(name) == true)
            {
                SpecialProperties[name] = value;
                Log.Logger.Trace("Overwrite special property: \"{0}\"=\"{1}\"", name, value);
            }
            else
            {
                SpecialProperties.Add(name, value);
                Log.Logger.Trace("New special property: \"{0}\"=\"{1}\"", name, value);
            }
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="MsiPropertyStore"/> class from being created.
        /// </summary>
        private MsiPropertyStore()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MsiPropertyStore"/> class based on the information in the MSI file's property table.
        /// </summary>
        /// <param name="cnMsiDB">The MSI database.</param>
        /// <exception cref="System.Exception"></exception>
        public MsiPropertyStore(MsInstallerConnector cnMsiDB)
        {
            if (cnMsiDB == null)
                throw new ArgumentNullException("msiDB", "msiDB must not be null.");

            // Column 1 is the property name and column 2 its value; a repeated name overwrites the
            // earlier entry.
            MsInstallerConnector.ReadRow readPropertyTableRow = delegate(Record rowRecord)
            {
                string propertyName = rowRecord.get_StringData(1);
                string propertyValue = rowRecord.get_StringData(2);
                this.AddProperty(propertyName, propertyValue);
                return true;
            };

            Log.Logger.Trace("Reading properties from the property table of Msi file {0}:", cnMsiDB.MsiFile.FullName);
            try
            {
                cnMsiDB.ReadTable(MsiContainerConstants.PropertyTableFormat, "SELECT * FROM `Property`", null, readPropertyTableRow);
            }
            catch (Exception ex)
            {
                Log.Logger.Error("Could not get the Property list from the MSI file \"{0}\", exception: \"{1}\".", cnMsiDB.MsiFile.FullName, ex.Message);
                throw new MsiAccessException(string.Format("Could not get the Property list from the MSI file \"{0}\".", cnMsiDB.MsiFile.FullName), ex);
            }
            Log.Logger.Trace("Finished reading property table.");



            // Column 1 is the action name and column 4 the target used as the value. Only names
            // made of uppercase letters, digits and '_' after the prefix match. For example,
            // SetDirINSTALLDIR is stored under INSTALLDIR.
            MsInstallerConnector.ReadRow readCustomActionTableRow = delegate(Record rowRecord)
            {
                string propertyName = rowRecord.get_StringData(1);
                string propertyValue = rowRecord.get_StringData(4);
                Match m;
                m = Regex.Match(propertyName, @"^SetDir([A-Z0-9_]+)$");
                if (m.Success == true)
                {
                    string convertedPropertyName = m.Groups[1].ToString();
                    string convertedPropertyValue = propertyValue;

                    Log.Logger.Trace("Found \"SetDirProperty\": \"{0}\"=\"{1}\".", convertedPropertyName, convertedPropertyValue);
                    this.AddSpecialProperty(convertedPropertyName, convertedPropertyValue);
                }
                // Both prefixes write into the same dictionary, so a SetGuiProp entry and a SetDir
                // entry with the same suffix overwrite each other, and the one read last wins.
                m = Regex.Match(propertyName, @"^SetGuiProp([A-Z0-9_]+)$");
                if (m.Success == true)
                {
                    string convertedPropertyName = m.Groups[1].ToString();
                    string convertedPropertyValue = propertyValue;

                    Log.Logger.Trace("Found \"SetGuiProperty\": \"{0}\"=\"{1}\".", convertedPropertyName, convertedPropertyValue);
                    this.AddSpecialProperty(convertedPropertyName, convertedPropertyValue);
                }
                return true;
            };


            Log.Logger.Trace("Extracting properties from the custom action table of Msi file {0}:", cnMsiDB.MsiFile.FullName);
            try
            {
                cnMsiDB.ReadTable(MsiContainerConstants.CustomActionTableFormat, "SELECT * FROM `CustomAction`", null, readCustomActionTableRow);
            }
            catch (Exception ex)
            {
                Log.Logger.Error("Error reading custom action table from MSI file \"{0}\", exception: \"{1}\".", cnMsiDB.MsiFile.FullName, ex.Message);
                throw new MsiAccessException(string.Format("Error reading custom action table from MSI file \"{0}\".", cnMsiDB.MsiFile.FullName), ex);
            }
            Log.Logger.Trace("Finished reading directory properties from the custom action table.");
        }
    }
}
