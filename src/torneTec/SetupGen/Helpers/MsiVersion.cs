using System;
using System.Globalization;

namespace torneTec.SetupGen.Helpers
{
    /// <summary>
    /// A Windows Installer version "major.minor.build[.revision]". ToString always gives the
    /// normalised four-part form, e.g. "03.2.1" gives "3.2.1.0", so a version written into a key
    /// name parses back to an equal version.
    /// </summary>
    public class MsiVersion : IComparable<MsiVersion>, IComparable
    {
        private readonly int[] m_Parts = new int[4];

        public int Major { get { return m_Parts[0]; } }
        public int Minor { get { return m_Parts[1]; } }
        public int Build { get { return m_Parts[2]; } }
        public int Revision { get { return m_Parts[3]; } }

        /// <summary>
        /// No version: 0.0.0.0, which sorts lowest.
        /// </summary>
        public MsiVersion()
        {
        }

        /// <summary>
        /// Parses "a.b.c[.d]" (at least major.minor; missing parts are 0).
        /// </summary>
        /// <exception cref="ArgumentNullException">If version is null.</exception>
        /// <exception cref="FormatException">If version is no dotted number of two to four parts.</exception>
        public MsiVersion(string version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            string[] parts = version.Trim().Split('.');
            if (parts.Length < 2 || parts.Length > 4)
            {
                throw new FormatException(string.Format("\"{0}\" is not a valid MSI version.", version));
            }

            for (int i = 0; i < parts.Length; i++)
            {
                m_Parts[i] = int.Parse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture);
            }
        }

        public MsiVersion(int major, int minor, int build, int revision)
        {
            m_Parts[0] = major;
            m_Parts[1] = minor;
            m_Parts[2] = build;
            m_Parts[3] = revision;
        }

        public int CompareTo(MsiVersion other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }

            for (int i = 0; i < m_Parts.Length; i++)
            {
                int result = m_Parts[i].CompareTo(other.m_Parts[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj as MsiVersion);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
        }
    }
}
