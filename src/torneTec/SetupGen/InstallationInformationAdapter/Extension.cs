/*
 * Copies one session-manager product extension into a plain object with public get/set properties;
 * Product builds one for each item of its ProductExtensions. The constructor reads every source
 * property once, so later changes to the source are not seen. The empty-string and zero defaults
 * are overwritten by whatever the interface returns, null strings included, and a null argument
 * throws NullReferenceException on the first read.
 */
using System;
using System.Xml.Serialization;
using torneTec.SessionManagerInterfaces;

namespace torneTec.SetupGen.InstallationInformationAdapter
{
    public class Extension
    {
        #region Members
        private string kind = string.Empty;
        public string Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        
        private string version = string.Empty;
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        private string issueId = string.Empty;
        public string IssueId
        {
            get { return issueId; }
            set { issueId = value; }
        }

        private int majorVersion;
        public int MajorVersion
        {
            get { return majorVersion; }
            set { majorVersion = value; }
        }

        private int minorVersion;
        public int MinorVersion
        {
            get { return minorVersion; }
            set { minorVersion = value; }
        }

        private int maintenanceVersion;
        public int MaintenanceVersion
        {
            get { return maintenanceVersion; }
            set { maintenanceVersion = value; }
        }

        private int buildVersion;
        public int BuildVersion
        {
            get { return buildVersion; }
            set { buildVersion = value; }
        }

        private int hotFixLevel;
        public int HotFixLevel
        {
            get { return hotFixLevel; }
            set { hotFixLevel = value; }
        }

        #endregion

        #region C'tor

        public Extension(IProductExtension sessionManagerExtension)
        {
            // Kind is kept as the text its ToString gives rather than in the interface's own type,
            // so comparisons on it are string comparisons.
            this.Kind = sessionManagerExtension.Kind.ToString();
            this.Version = sessionManagerExtension.Version;
            this.IssueId = sessionManagerExtension.IssueId;
            this.MajorVersion = sessionManagerExtension.MajorVersion;
            this.MinorVersion = sessionManagerExtension.MinorVersion;
            this.MaintenanceVersion = sessionManagerExtension.MaintenanceVersion;
            this.BuildVersion = sessionManagerExtension.BuildVersion;
            this.HotFixLevel = sessionManagerExtension.HotfixLevel;
        }

        #endregion
    }
}
