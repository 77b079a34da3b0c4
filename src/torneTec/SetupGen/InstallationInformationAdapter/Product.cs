/*
 * Copies one session-manager product into a plain object: its directory, unique and display names,
 * version string and four version numbers, followed by one Extension for each of its
 * ProductExtensions. Unlike InstallationSet, every property here has a public setter, so callers
 * can replace any value, even the Extensions list, after construction. The copy is taken once in
 * the constructor, and a null product throws NullReferenceException on the first read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace torneTec.SetupGen.InstallationInformationAdapter
{
    public class Product
    {
        #region Members

        private string rootDirectory = string.Empty; 
        public string RootDirectory
        {
            get { return rootDirectory; }
            set { rootDirectory = value; }
        }

        private string uniqueName = string.Empty;
        public string UniqueName
        {
            get { return uniqueName; }
            set { uniqueName = value; }
        }

        private string displayName = string.Empty;
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private string version = string.Empty;
        public string Version
        {
            get { return version; }
            set { version = value; }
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

        /// <summary>
        /// Starts as an empty list that the constructor fills; because the setter is public, it may
        /// later be swapped for another list or for null.
        /// </summary>
        private IList<Extension> extensions = new List<Extension>();
        public IList<Extension> Extensions
        {
            get { return extensions; }
            set { extensions = value; }
        }

        #endregion

        #region C'tor

        public Product(torneTec.SessionManagerInterfaces.IProduct sessionManagerProd)
        {
            RootDirectory = sessionManagerProd.RootDirectory;
            UniqueName = sessionManagerProd.UniqueName;
            DisplayName = sessionManagerProd.DisplayName;
            Version = sessionManagerProd.Version;
            MajorVersion = sessionManagerProd.MajorVersion;
            MinorVersion = sessionManagerProd.MinorVersion;
            MaintenanceVersion = sessionManagerProd.MaintenanceVersion;
            BuildVersion = sessionManagerProd.BuildVersion;
            // Extensions keep the order in which ProductExtensions enumerates them.
            foreach(var sessionManagerExtension in sessionManagerProd.ProductExtensions)
            {
                Extension ext = new Extension(sessionManagerExtension);
                Extensions.Add(ext);
            }
        }

        #endregion
    }
}
