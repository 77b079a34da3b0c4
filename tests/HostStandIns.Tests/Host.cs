using System;
using System.IO;
using Xunit;

// The registry, MSI and session manager stores are process-wide: tests touching them run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HostStandIns.Tests
{
    /// <summary>Points the registry, MSI and session manager stand-ins at a fresh temp folder before first use.</summary>
    internal static class Host
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "HostStandIns.Tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string SetsFolder = Path.Combine(Root, "sets");
        public static readonly string MsiStore = Path.Combine(Root, "msi");

        static Host()
        {
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
            Directory.CreateDirectory(SetsFolder);
            Directory.CreateDirectory(MsiStore);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            Environment.SetEnvironmentVariable("MSI_STANDIN_STORE", MsiStore);
            Environment.SetEnvironmentVariable("SESSIONMANAGER_STANDIN_SETS", SetsFolder);
        }

        public static void Init() { }
    }
}
