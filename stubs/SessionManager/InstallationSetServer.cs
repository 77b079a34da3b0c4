// Stands in for the SessionManager program (torneTec installation manager, not available here): the
// ISessionManager that InstallationInformationAdapter loads by name. It reports the installation sets
// described by the InstallationSetInfo.xml files found below the folder named by the environment
// variable SESSIONMANAGER_STANDIN_SETS (none when it is unset or missing). One file per set:
//   <InstallationSet GUID=".." DisplayName=".." Version=".." Release=".." SetupBuildNumber=".."
//                    MajorVersion=".." MinorVersion=".." MaintenanceVersion=".." BuildVersion=".." [RootDirectory=".."]>
//     <Product UniqueName=".." DisplayName=".." Version=".." MajorVersion=".." ... [RootDirectory=".."]>
//       <Extension Kind="Patch|Hotfix" Version=".." IssueId=".." MajorVersion=".." ... HotfixLevel=".." Date=".."/>
//     </Product>
//   </InstallationSet>
// A missing text attribute reads as empty, a missing number as -1; RootDirectory defaults to the file's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using torneTec.SessionManagerInterfaces;

namespace torneTec.SessionManager
{
    public class InstallationSetServer : ISessionManager
    {
        public const string SetsFolderVariable = "SESSIONMANAGER_STANDIN_SETS";
        public const string InstallationSetInfoFileName = "InstallationSetInfo.xml";

        private List<IInstallationSet> installationSets = new List<IInstallationSet>();
        public IEnumerable<IInstallationSet> InstallationSets
        {
            get { return installationSets; }
        }

        public void Initialize()
        {
            installationSets = new List<IInstallationSet>();
            string folder = Environment.GetEnvironmentVariable(SetsFolderVariable);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder, InstallationSetInfoFileName, SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                var doc = new XmlDocument();
                doc.Load(file);
                installationSets.Add(new InstallationSet(doc.DocumentElement, Path.GetDirectoryName(file)));
            }
        }

        internal static string Text(XmlElement element, string name)
        {
            return element.GetAttribute(name);
        }

        internal static int Number(XmlElement element, string name)
        {
            int value;
            return int.TryParse(element.GetAttribute(name), out value) ? value : -1;
        }
    }

    internal abstract class VersionedItem
    {
        protected VersionedItem(XmlElement element)
        {
            Version = InstallationSetServer.Text(element, "Version");
            MajorVersion = InstallationSetServer.Number(element, "MajorVersion");
            MinorVersion = InstallationSetServer.Number(element, "MinorVersion");
            MaintenanceVersion = InstallationSetServer.Number(element, "MaintenanceVersion");
            BuildVersion = InstallationSetServer.Number(element, "BuildVersion");
        }

        public string Version { get; private set; }
        public int MajorVersion { get; private set; }
        public int MinorVersion { get; private set; }
        public int MaintenanceVersion { get; private set; }
        public int BuildVersion { get; private set; }
    }

    internal class InstallationSet : VersionedItem, IInstallationSet
    {
        public InstallationSet(XmlElement element, string folder) : base(element)
        {
            RootDirectory = element.HasAttribute("RootDirectory") ? element.GetAttribute("RootDirectory") : folder;
            DisplayName = InstallationSetServer.Text(element, "DisplayName");
            GUID = InstallationSetServer.Text(element, "GUID");
            Release = InstallationSetServer.Text(element, "Release");
            SetupBuildNumber = InstallationSetServer.Text(element, "SetupBuildNumber");
            Products = element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Product")
                .Select(e => (IProduct)new Product(e, RootDirectory)).ToList();
        }

        public string RootDirectory { get; private set; }
        public string DisplayName { get; private set; }
        public string GUID { get; private set; }
        public string Release { get; private set; }
        public string SetupBuildNumber { get; private set; }
        public IEnumerable<IProduct> Products { get; private set; }
    }

    internal class Product : VersionedItem, IProduct
    {
        public Product(XmlElement element, string setRootDirectory) : base(element)
        {
            RootDirectory = element.HasAttribute("RootDirectory") ? element.GetAttribute("RootDirectory") : setRootDirectory;
            UniqueName = InstallationSetServer.Text(element, "UniqueName");
            DisplayName = InstallationSetServer.Text(element, "DisplayName");
            ProductExtensions = element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Extension")
                .Select(e => (IProductExtension)new ProductExtension(e)).ToList();
        }

        public string RootDirectory { get; private set; }
        public string UniqueName { get; private set; }
        public string DisplayName { get; private set; }
        public IEnumerable<IProductExtension> ProductExtensions { get; private set; }
    }

    internal class ProductExtension : VersionedItem, IProductExtension
    {
        public ProductExtension(XmlElement element) : base(element)
        {
            ProductExtensionKind kind;
            Kind = Enum.TryParse(element.GetAttribute("Kind"), true, out kind) ? kind : ProductExtensionKind.Patch;
            IssueId = InstallationSetServer.Text(element, "IssueId");
            HotfixLevel = InstallationSetServer.Number(element, "HotfixLevel");
        }

        public ProductExtensionKind Kind { get; private set; }
        public string IssueId { get; private set; }
        public int HotfixLevel { get; private set; }
    }
}
