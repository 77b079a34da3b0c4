using System.Collections.Generic;

namespace torneTec.SetupGen.Helpers.IniFile
{
    /// <summary>
    /// The sections of an ini file in file order. Settings are added to the section added last.
    /// </summary>
    public class Sections
    {
        private readonly List<Section> m_Sections = new List<Section>();
        private Section m_CurrentSection;

        /// <summary>
        /// Number of sections.
        /// </summary>
        public int Count
        {
            get { return m_Sections.Count; }
        }

        /// <summary>
        /// Section by name (case sensitive), null if there is none.
        /// </summary>
        public Section GetSection(string name)
        {
            return m_Sections.Find(section => section.Name == name);
        }

        /// <summary>
        /// Section by index.
        /// </summary>
        public Section GetSection(int index)
        {
            return m_Sections[index];
        }

        /// <summary>
        /// Adds a section; a name already present continues that section.
        /// </summary>
        public void AddSection(string name)
        {
            m_CurrentSection = GetSection(name);
            if (null == m_CurrentSection)
            {
                m_CurrentSection = new Section(name);
                m_Sections.Add(m_CurrentSection);
            }
        }

        /// <summary>
        /// Adds a setting to the section added last.
        /// </summary>
        public void AddSetting(string name, string value)
        {
            m_CurrentSection.AddSetting(name, value);
        }
    }
}
