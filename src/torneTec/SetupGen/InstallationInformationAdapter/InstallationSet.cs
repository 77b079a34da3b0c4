/*
 * Takes a snapshot of one session-manager installation set. The constructor copies its directory,
 * naming, release and version fields, then creates a Product for each entry of its Products, and
 * each Product copies that product's extensions. The string properties and the Products reference
 * have private setters and are set only here, while the four version numbers have public setters;
 * the Products list itself can still be changed through IList. Products keeps the order of the
 * source enumeration, and a null source throws NullReferenceException on its first property read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace torneTec.SetupGen.InstallationInformationAdapter
{
    public class InstallationSet
    {
        #region Members

        private string rootDirectory = string.Empty;
        public string RootDirectory
        {
            get { return rootDirectory; }
            private set { rootDirectory = value; }
        }

        private string version = string.Empty;
        public string Version
        {
            get { return version; }
            private set { version = value; }
        }

        private string displayName = string.Empty;
        public string DisplayName
        {
            get { return displayName; }
            private set { displayName = value; }
        }

        private string guid = string.Empty;
        public string Guid
        {
            get { return guid; }
            private set { guid = value; }
        }

        private string release = string.Empty;
        public string Release
        {
            get { return release; }
            private set { release = value; }
        }
        private string setupBuildNumber = string.Empty;
        public string SetupBuildNumber
        {
            get { return setupBuildNumber; }
            private set { setupBuildNumber = value; }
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

        private IList<Product> products = new List<Product>();
        public IList<Product> Products
        {
            get { return products; }
            private set { products = value; }
        }
        #endregion

        #region C'tor

        public InstallationSet(torneTec.SessionManagerInterfaces.IInstallationSet sessionManagerInstallationSet)
        {
            RootDirectory = sessionManagerInstallationSet.RootDirectory;
            Version = sessionManagerInstallationSet.Version;
            DisplayName = sessionManagerInstallationSet.DisplayName;
            // The interface's GUID text is copied as-is into Guid, with no parsing or format
            // check.
            Guid = sessionManagerInstallationSet.GUID;
            Release = sessionManagerInstallationSet.Release;
            SetupBuildNumber = sessionManagerInstallationSet.SetupBuildNumber;
            MajorVersion = sessionManagerInstallationSet.MajorVersion;
            MinorVersion = sessionManagerInstallationSet.MinorVersion;
            MaintenanceVersion = sessionManagerInstallationSet.MaintenanceVersion;
            BuildVersion = sessionManagerInstallationSet.BuildVersion;
            // Each Product constructor copies its own extensions, so by the end of this loop the
            // whole set, product and extension tree has been read. An exception in any nested copy
            // aborts construction of this set.
            foreach(var sessionManagerProd in sessionManagerInstallationSet.Products)
            {
                Product prod = new Product(sessionManagerProd);
                Products.Add(prod);
            }
        }

        #endregion
    }
}
