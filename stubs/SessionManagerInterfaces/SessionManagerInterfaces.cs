// Stands in for the torneTec.SessionManagerInterfaces contract of the SessionManager program (not
// available here): the interfaces through which InstallationInformationAdapter reads the installed
// installation sets. Only the members the adapter reads.
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// Entry object of the session manager; InstallationSets is valid after Initialize.
    /// </summary>
    public interface ISessionManager
    {
        void Initialize();

        IEnumerable<IInstallationSet> InstallationSets { get; }
    }

    public interface IInstallationSet
    {
        string RootDirectory { get; }
        string Version { get; }
        string DisplayName { get; }
        string GUID { get; }
        string Release { get; }
        string SetupBuildNumber { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        int MaintenanceVersion { get; }
        int BuildVersion { get; }
        IEnumerable<IProduct> Products { get; }
    }

    public interface IProduct
    {
        string RootDirectory { get; }
        string UniqueName { get; }
        string DisplayName { get; }
        string Version { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        int MaintenanceVersion { get; }
        int BuildVersion { get; }
        IEnumerable<IProductExtension> ProductExtensions { get; }
    }

    /// <summary>
    /// Kind of a product extension; the adapter keeps only its name.
    /// </summary>
    public enum ProductExtensionKind
    {
        Patch,
        Hotfix
    }

    public interface IProductExtension
    {
        ProductExtensionKind Kind { get; }
        string Version { get; }
        string IssueId { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        int MaintenanceVersion { get; }
        int BuildVersion { get; }
        int HotfixLevel { get; }
    }
}
