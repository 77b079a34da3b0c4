using System.Collections.Generic;

namespace torneTec.SetupGen.Helpers.IniFile
{
    /// <summary>
    /// This class holds one Section of an IniFile.
    /// </summary>
    public class Section
    {
        /// <summary>
        /// Name of the section.
        /// </summary>
        private string m_SectionName = string.Empty;
        /// <summary>
        /// Name of the exact setting.
        /// </summary>
        private Dictionary<string, IList<string>> m_Settings = new Dictionary<string, IList<string>>();

        /// <summary>
        /// Constructor for storing one section with its settings.
        /// </summary>
        /// <param name="name">Name of the section.</param>
        public Section(string name)
        {
            // The name is stored as given; no check is made for null or empty.
            m_SectionName = name;
        }

        /// <summary>
        /// The name of the section.
        /// </summary>
        public string Name
        {
            get { return m_SectionName; }
        }

        /// <summary>
        /// Adds a new setting to this section
        /// </summary>
        /// <param name="name">key</param>
        /// <param name="value">value</param>
        public void AddSetting(string name, string value)
        {
            // is there already a setting called name?
            if (ContainsSetting(name))
            { 
                // yes
                // add value to the already existing list
                IList<string> settings = m_Settings[name];
                // A repeated key keeps every value in file order, so Setting returns the first and
                // AllSettings returns all of them.
                settings.Add(value);            
                return;
            }
            
            // create new list
            IList<string> newSettingsList = new List<string>();

            // add value to new list
            newSettingsList.Add(value);

            // add new entry to dictionary
            m_Settings.Add(name, newSettingsList);
        }

        /// <summary>
        /// Is there a setting with the specified name in this section?
        /// </summary>
        /// <param name="name">Name of setting to search for.</param>
        /// <returns>Returns true if the requested setting was found. False otherwise.</returns>
        public bool ContainsSetting(string name)
        {
            // Key lookup uses the default comparer, so setting names are case sensitive.
            return m_Settings.ContainsKey(name);
        }


        /// <summary>
        /// All the settings.
        /// </summary>
        public Dictionary<string, IList<string>> Settings
        {
            // The live dictionary is returned, so callers can change the section's settings
            // through it.
            get { return m_Settings; }
        }

        /// <summary>
        /// Returns a specific setting.
        /// </summary>
        /// <param name="name">Name of requested setting.</param>
        /// <returns>Returns the setting with the specified name. If no setting is found, null will be returned.</returns>
        public string Setting(string name)
        {
            if (ContainsSetting(name))
            {
                // Every stored list holds at least one value, because AddSetting only creates a
                // list together with its first value.
                return m_Settings[name][0];
            }

            return null;
        }

        /// <summary>
        /// Returns settings with the given name, which are in the current section.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <returns>Returns a valid list, if not found, the list is empty, never null.</returns>
        public IList<string> AllSettings(string name)
        {
            if (ContainsSetting(name))
            {
                // The stored list itself is returned, so adding to it changes the section; the
                // empty list below is a new one each call and is not stored.
                return m_Settings[name];
            }
            return new List<string>();
        }

        /// <summary>
        /// Returns an enumerator, which enumerates through all settings in the current section.
        /// </summary>
        /// <returns>Returns an enumerator for all settings.</returns>
        public IEnumerator<string> GetKeyEnumerator()
        {
            // Keys come in dictionary order, which is not guaranteed to match the order in the
            // file.
            return m_Settings.Keys.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator, which enumerates through all settings in the current section.
        /// </summary>
        /// <returns>Returns an enumerator for all settings.</returns>
        public IEnumerator<IList<string>> GetAllSettingsEnumerator()
        {
            return m_Settings.Values.GetEnumerator();
        }
    }
}
