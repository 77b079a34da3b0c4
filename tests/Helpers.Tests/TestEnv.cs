using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Helpers.Tests
{
    /// <summary>
    /// Base of all test classes: a temp folder per run, Mono's registry (HKLM) in it, set before any
    /// registry use (the static constructor runs before the first test object is made).
    /// </summary>
    public abstract class TestEnv
    {
        public const string Uninstall = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "helpers-tests-" + Guid.NewGuid().ToString("N"));

        static TestEnv()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Dir, "registry"));
            Registry.LocalMachine.CreateSubKey(Uninstall).Close();
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce").Close();
        }

        public static string WriteFile(string name, string content)
        {
            string path = Path.Combine(Dir, name);
            System.IO.File.WriteAllText(path, content);
            return path;
        }
    }
}
