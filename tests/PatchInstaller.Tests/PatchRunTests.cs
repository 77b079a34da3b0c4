using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using torneTec.SetupGen.Helpers.Arp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PatchInstaller.Tests
{
    /// <summary>
    /// Runs a patch made by tests/tools/MakePatch as its own process (mono), on an instance registered in
    /// Mono's registry and products in the msi.dll stand-in's store of this test.
    /// </summary>
    public class PatchRunTests : IDisposable
    {
        /// <summary>
        /// MainCode is registered as the instance's MainProductCode and used as SetupGuid in locks;
        /// Instance names the ARP entry; MainProduct and AddonProduct are the instance's MSI
        /// products, and each is targeted by one patch file.
        /// </summary>
        const string MainCode = "{D71E17C0-D641-4A0F-9AA3-2DFD600CB150}", Instance = "{D71E17C0-D641-4A0F-9AA3-2DFD600CB153}";
        const string MainProduct = "{38628F62-555E-4DC3-9DEA-E79AB9BDF28B}", MainPatch = "{53641A38-0E74-4A3A-B902-2EA099C57778}";
        const string AddonProduct = "{401FD86D-8B50-472D-8AC1-1D479C0841CC}", AddonPatch = "{A757F541-74DB-4CF8-9514-AEDBC43BE26A}";
        /// <summary>
        /// Folder of the test assembly, holding PatchInstaller.exe, sfxArchive.exe,
        /// PatchDescription.xml and sets.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(typeof(PatchRunTests).Assembly.Location);
        /// <summary>
        /// Root is shared by all tests of the process and holds the registry; Dir is new for each
        /// test and holds its product store, payload and temp folder.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "patchinstaller-tests-" + Guid.NewGuid().ToString("N"));
        readonly string Dir = Path.Combine(Root, Guid.NewGuid().ToString("N"));
        readonly List<string> patches = new List<string>();

        static PatchRunTests()
        {
            // Set once for the process, so child processes inherit a registry under Root;
            // MONO_IOMAP=all makes Mono accept Windows-style paths and letter case.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            Environment.SetEnvironmentVariable("SESSIONMANAGER_STANDIN_SETS", Path.Combine(Bin, "sets")); // the sample's set of the instance
        }

        /// <summary>A fresh registry and msi store with one instance of version instanceVersion that has both products.</summary>
        public PatchRunTests() : this("1.2.0") { }

        PatchRunTests(string instanceVersion)
        {
            Directory.CreateDirectory(Path.Combine(Dir, "msi"));
            Environment.SetEnvironmentVariable("MSI_STANDIN_STORE", Path.Combine(Dir, "msi"));
            // The false argument keeps the call from throwing when Software is absent; clearing it
            // drops ARP entries and keys written by earlier tests.
            Registry.LocalMachine.DeleteSubKeyTree("Software", false);
            Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall").Close();
            foreach (string product in new[] { MainProduct, AddonProduct })
                File.WriteAllText(Path.Combine(Dir, "msi", product + ".product"), "VersionString=1.2.0.0\n");
            Register(instanceVersion);
        }

        public void Dispose() => patches.ForEach(File.Delete);

        /// <summary>
        /// Writes the ARP main entry of Instance with its two product codes and PatchInstaller.exe
        /// as the program; the range test calls it again with 2.0.0.
        /// </summary>
        static void Register(string version) =>
            new ArpMainEntry(Instance, new Dictionary<string, string> { { "DisplayName", "Sample Product" }, { "MainProductCode", MainCode },
                { "MainProductVersion", version }, { "InstallLocation", @"C:\Sample" } }, new[] { MainProduct, AddonProduct })
                .WriteArpEntryToRegistry(Path.Combine(Bin, "PatchInstaller.exe"));

        /// <summary>Writes the patch exe beside the program's libraries; extra files join the payload.</summary>
        string MakePatch(bool withDescription = true, string locks = "<Locks />", params string[] extraFiles)
        {
            // Each patch file targets one product; the description from Bin gets its empty Locks
            // element replaced by locks, and extra files such as RunningPrograms.ini are added
            // after it.
            var files = new List<string> { Write("Main.msp", "PatchCode=" + MainPatch + "\nTargetProductCodes=" + MainProduct + "\n"),
                                           Write("Addon.msp", "PatchCode=" + AddonPatch + "\nTargetProductCodes=" + AddonProduct + "\n") };
            if (withDescription)
                files.Add(Write("PatchDescription.xml", File.ReadAllText(Path.Combine(Bin, "PatchDescription.xml")).Replace("<Locks />", locks)));
            string exe = Path.Combine(Bin, "Patch-" + Guid.NewGuid().ToString("N") + ".exe");
            patches.Add(exe);
            // Builds the executable from PatchInstaller.exe and sfxArchive.exe with the payload
            // files.
            global::MakePatch.Program.Make(Path.Combine(Bin, "PatchInstaller.exe"), Path.Combine(Bin, "sfxArchive.exe"), exe, files.Concat(extraFiles).ToArray());
            return exe;
        }

        string Write(string name, string text)
        {
            // All payload files go to one folder per test, so writing the same name twice
            // overwrites the file.
            Directory.CreateDirectory(Path.Combine(Dir, "payload"));
            string path = Path.Combine(Dir, "payload", name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>Runs exe under Mono with its own temp folder; returns the exit code.</summary>
        int Run(string exe, params string[] args)
        {
            // Each argument is wrapped in double quotes so that paths with spaces reach the
            // program as one argument.
            var start = new ProcessStartInfo("mono", string.Join(" ", new[] { exe }.Concat(args).Select(a => "\"" + a + "\""))) { UseShellExecute = false };
            // Pointing TMPDIR at Dir puts the program's temp files, and the
            // torneTecInstallerUpdate logs that Log and the verbose test read, into this test's
            // folder.
            start.EnvironmentVariables["TMPDIR"] = Dir;
            using (Process process = Process.Start(start))
                try
                {
                    // After two minutes the assert fails and the finally block kills the process.
                    Assert.True(process.WaitForExit(120000), "the program did not end");
                    return process.ExitCode;
                }
                finally { if (!process.HasExited) process.Kill(); }
        }

        string Log => File.ReadAllText(Path.Combine(Dir, "torneTecInstallerUpdate", "torneTecInstaller.log"));

        string Store(string product) => File.ReadAllText(Path.Combine(Dir, "msi", product + ".product"));

        [Fact] // drives the windows with xdotool
        public void InstallThroughTheDialogs()
        {
            var start = new ProcessStartInfo("mono", "\"" + MakePatch() + "\"") { UseShellExecute = false };
            start.EnvironmentVariables["TMPDIR"] = Dir;
            using (Process installer = Process.Start(start))
                try
                {
                    var seen = new HashSet<string>();
                    // Both pages share title and size; seen makes the second call wait for a
                    // window id that was not returned before.
                    Press(Window("torneTec Update", "500x360", seen), "Tab Return"); // the information page: Next
                    Press(Window("torneTec Update", "500x360", seen), "Return");     // the selection: Next
                    Press(Window("Update finished", null, seen), "Return");
                    Assert.True(installer.WaitForExit(60000), "the program did not end");
                    Assert.Equal(0, installer.ExitCode);
                }
                finally { if (!installer.HasExited) installer.Kill(); }
            // The dialog run checks only the main product and that exactly one ARP patch entry
            // exists.
            Assert.Contains("Patch=" + MainPatch, Store(MainProduct));
            Assert.Single(ArpPatchEntry.GetAllPatches(new ArpMainEntry(Instance)));
        }

        static string XDoTool(string args)
        {
            var start = new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process tool = Process.Start(start))
            {
                // Reading all output before WaitForExit keeps a full output pipe from blocking the
                // tool.
                string output = tool.StandardOutput.ReadToEnd();
                tool.WaitForExit();
                return output;
            }
        }

        /// <summary>Waits for a new visible window of that name (and size) and returns its id.</summary>
        static string Window(string name, string size, ISet<string> seen)
        {
            // 600 tries 200 ms apart allow about two minutes. The name is an anchored pattern, so
            // only exact titles match, and a size is matched as text in the getwindowgeometry
            // output, with null accepting any size.
            for (int i = 0; i < 600; i++)
            {
                foreach (string id in XDoTool("search --onlyvisible --name \"^" + name + "$\"").Split('\n').Where(w => w.Length > 0 && !seen.Contains(w)))
                {
                    if (size == null || XDoTool("getwindowgeometry " + id).Contains(size))
                    {
                        seen.Add(id);
                        return id;
                    }
                }
                System.Threading.Thread.Sleep(200);
            }
            throw new TimeoutException("no window " + name);
        }

        static void Press(string window, string keys)
        {
            // Keys are sent up to ten times, two seconds apart, for as long as the window is still
            // among the visible ones, so a press made before the window is ready is repeated until
            // the window closes.
            System.Threading.Thread.Sleep(500);
            for (int i = 0; i < 10 && XDoTool("search --onlyvisible --name .").Split('\n').Contains(window); i++, System.Threading.Thread.Sleep(2000))
                XDoTool("key --window " + window + " " + keys);
        }

        [Fact]
        public void SilentInstallThenUninstallFromTheLocalCopy()
        {
            // Here --install gets the install location; the other tests give it the instance code.
            Assert.Equal(0, Run(MakePatch(), "--install", @"C:\Sample", "--nogui", "--noreboot"));
            Assert.Contains("Patch=" + MainPatch, Store(MainProduct));
            Assert.Contains("Patch=" + AddonPatch, Store(AddonProduct));
            ArpPatchEntry entry = Assert.Single(ArpPatchEntry.GetAllPatches(new ArpMainEntry(Instance)));
            Assert.Equal("1.0.1.0", entry.Version.ToString());
            Assert.Equal(2, entry.PatchedMsiProductCodes.Count);
            Assert.Contains("The update has been installed successfully.", Log);
            string copied = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec", "PatchInstaller.exe", "torneTecInstaller", "torneTecInstaller.log");
            Assert.Contains("Copy the log files from \"" + Dir, File.ReadAllText(copied)); // the final copy of the log

            string uninstall = (string)entry.Values["UninstallString"].data;
            // UninstallString begins with the quoted path of the local installer copy followed by
            // --uninstall; the text before that, with the quotes trimmed, is the path.
            string localInstaller = uninstall.Substring(0, uninstall.IndexOf(" --uninstall")).Trim('"');
            Assert.Equal(0, Run(localInstaller, "--uninstall", @"C:\Sample", "--version", "1.0.1.0", "--nogui"));
            Assert.DoesNotContain("Patch=", Store(MainProduct) + Store(AddonProduct));
            // With no patches left, GetAllPatches returns null rather than an empty list.
            Assert.Null(ArpPatchEntry.GetAllPatches(new ArpMainEntry(Instance)));
        }

        [Fact]
        public void PendingRebootStopsTheRunUnlessIgnored()
        {
            // This key alone makes the run stop with 2 and log the restart message.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\torneTec\_PendingReboot").Close();
            string patch = MakePatch();
            Assert.Equal(2, Run(patch, "--install", Instance, "--nogui"));
            Assert.Contains("A previous installation requires a restart", Log);
            Assert.DoesNotContain("Patch=", Store(MainProduct));
            Assert.Equal(0, Run(patch, "--install", Instance, "--nogui", "--ignorependingreboot"));
        }

        [Fact]
        public void OldOrBusyMsiStopsTheRun()
        {
            string patch = MakePatch();
            // The child process inherits this variable and so sees Windows Installer 4.0.0;
            // clearing it in finally keeps it from reaching later runs.
            Environment.SetEnvironmentVariable("MSI_STANDIN_VERSION", "4.0.0");
            try { Assert.Equal(2, Run(patch, "--install", Instance, "--nogui")); }
            finally { Environment.SetEnvironmentVariable("MSI_STANDIN_VERSION", null); }
            Assert.Contains("Windows Installer 4.5", Log);
            // An InProgress key under Installer makes the run stop with the another-installation
            // message.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\InProgress").Close();
            Assert.Equal(2, Run(patch, "--install", Instance, "--nogui"));
            Assert.Contains("Another installation is in progress.", Log);
            Assert.DoesNotContain("Patch=", Store(MainProduct));
        }

        [Fact]
        public void ListedRunningProgramIsEndedInASilentRun()
        {
            string exe = Path.Combine(Dir, "p5sleeper");
            // A copy of sleep named p5sleeper is the process that the ini lists as p5sleeper.exe;
            // the silent run must end it within ten seconds of returning.
            File.Copy("/bin/sleep", exe);
            using (Process sleep = Process.Start(exe, "300"))
                try
                {
                    string ini = Write("RunningPrograms.ini", "[RunningPrograms]\nProgram1=p5sleeper.exe\n");
                    Assert.Equal(0, Run(MakePatch(true, "<Locks />", ini), "--install", Instance, "--nogui"));
                    Assert.True(sleep.WaitForExit(10000), "p5sleeper still runs");
                }
                finally { if (!sleep.HasExited) sleep.Kill(); }
        }

        [Fact] // a lock on the instance's installed product Core blocks it; one on another product does not
        public void LockOfAnInstalledProductBlocksTheInstance()
        {
            File.WriteAllText(Path.Combine(Dir, "msi", "{D71E17C0-D641-4A0F-9AA3-2DFD600CB15D}.product"), "VersionString=3.3.1.0\n"); // the Session Manager that reports the sets
            // Builds a Locks element with one product lock, using MainCode without braces as
            // SetupGuid.
            Func<string, string> locks = product => "<Locks><Lock Level=\"Product\" Action=\"Installed\" UniqueName=\"" + product + "\" SetupGuid=\"" +
                MainCode.Trim('{', '}') + "\" Version=\"1.0\" Message=\"" + product + " is installed: remove it first.\" /></Locks>";
            Assert.Equal(2, Run(MakePatch(true, locks("Core")), "--install", Instance, "--nogui", "--noreboot"));
            Assert.Contains("Core is installed: remove it first.", Log);
            Assert.DoesNotContain("Patch=", Store(MainProduct));
            // A lock on a product the instance does not have lets the run patch.
            Assert.Equal(0, Run(MakePatch(true, locks("Other")), "--install", Instance, "--nogui", "--noreboot"));
            Assert.Contains("Patch=" + MainPatch, Store(MainProduct));
        }

        [Fact]
        public void PatchWithoutDescriptionFails()
        {
            // Without PatchDescription.xml in the payload the run stops with 2 and logs an
            // extraction failure.
            Assert.Equal(2, Run(MakePatch(false), "--install", Instance, "--nogui"));
            Assert.Contains("The update data could not be extracted.", Log);
        }

        [Fact]
        public void InstanceOutsideTheVersionRangeIsNotPatched()
        {
            // Re-registers the instance at 2.0.0, after which no instance qualifies for the patch.
            Register("2.0.0");
            Assert.Equal(2, Run(MakePatch(), "--install", Instance, "--nogui"));
            Assert.Contains("No torneTec installation to which this update applies was found", Log);
            Assert.DoesNotContain("Patch=", Store(MainProduct));
        }

        [Fact]
        public void VerboseWritesAVerboseMsiLog()
        {
            Assert.Equal(0, Run(MakePatch(), "--install", Instance, "--nogui", "--verbose"));
            // Single requires exactly one MSI log in the test's log folder.
            string msiLog = File.ReadAllText(Directory.GetFiles(Path.Combine(Dir, "torneTecInstallerUpdate"), "MSI_*.log").Single());
            Assert.Contains("Command line: ", msiLog);
        }
    }
}
