/*
 * Exercises process helpers on a Unix host, using the Mono registry from TestEnv. It covers
 * writing a RunOnce entry, finding and killing programs listed in an INI section, and running a
 * command that returns its combined output.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using torneTec.SetupGen.Helpers;
using Xunit;

namespace Helpers.Tests
{
    public class ProcessTests : TestEnv
    {
        [Fact]
        public void RunOnceEntryIsWritten()
        {
            // The value is stored under the RunOnce key; an empty command is refused with false.
            Assert.True(torneTec.SetupGen.Helpers.RunOnce.RunOnce.MakeOneRunceEntry("RunOnceTest", "/bin/true --x"));
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce"))
                Assert.Equal("/bin/true --x", key.GetValue("RunOnceTest"));
            Assert.False(torneTec.SetupGen.Helpers.RunOnce.RunOnce.MakeOneRunceEntry("RunOnceTest", ""));
        }

        [Fact]
        public void RunningProgramListedInIniIsFoundAndKilled()
        {
            string exe = Path.Combine(Dir, "sleeper");
            // The copy runs as a process named sleeper, which the INI entry sleeper.exe is
            // expected to match; absent.exe and ab must not be reported.
            File.Copy("/bin/sleep", exe);
            string ini = WriteFile("programs.ini", "[Programs]\r\np1=sleeper.exe\r\np2=absent.exe\r\np3=ab\r\n");
            using (var process = Process.Start(exe, "60"))
                try
                {
                    // Waits up to 5 s, 50 tries of 100 ms, for the process to appear before
                    // checking.
                    for (int i = 0; i < 50 && Process.GetProcessesByName("sleeper").Length == 0; i++)
                        System.Threading.Thread.Sleep(100);
                    Assert.True(RunningPrograms.CheckRunningPrograms(ini, "Programs", out IList<string> running));
                    Assert.Equal(new[] { "sleeper.exe" }, running);

                    RunningPrograms.KillProceses(running);
                    Assert.True(process.WaitForExit(5000));
                }
                finally { if (!process.HasExited) process.Kill(); }
        }

        [Fact]
        public void ExecuteRunsCommandAndReturnsItsOutput()
        {
            // Output holds stdout, then a separator line, then stderr. Carriage returns are
            // removed so the comparison does not depend on line endings.
            Assert.Equal(3, Execute.ExecuteCommand(new FileInfo("/bin/sh"), "-c \"echo hello; echo oops >&2; exit 3\"", out string output));
            Assert.Equal("hello\n---- error output ----\noops\n", output.Replace("\r", ""));
            // A missing executable gives -1, and an unknown service name yields an empty list.
            Assert.Equal(-1, Execute.ExecuteCommand(new FileInfo(Path.Combine(Dir, "missing")), "", out output));
            Assert.Empty(Execute.StopServices(new List<string> { "h9NoSuchService" }));
        }
    }
}
