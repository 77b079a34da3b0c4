/*
 * Checks that ConnectToParentConsole logs the parent process id. It must attach only when the
 * parent has a console, and Console.Out must change exactly when the log reports a successful
 * attach.
 */
using System.IO;
using NLog;
using torneTec.SetupGen.Helpers.Logging;
using Xunit;

namespace HostStandIns.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void ConnectToParentConsoleFindsTheParentAndAttachesWhenItHasAConsole()
        {
            Host.Init();
            var log = Path.Combine(Host.Root, "console.log");
            Log.SetNewLoggingFile(log);
            var before = System.Console.Out;

            torneTec.SetupGen.Helpers.Console.ConnectToParentConsole();
            // Flushes NLog so the entries are in the file before it is read.
            LogManager.Flush();

            // /proc/self/stat: "pid (comm) state ppid ..."
            var stat = File.ReadAllText("/proc/self/stat");
            // Skipping past the last ')' avoids spaces in the command name; state then ppid
            // follow, so "12 (a b) S 7 ..." gives 7.
            var ppid = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1];
            var text = File.ReadAllText(log);
            Assert.Contains("ParentProcess.Id: " + ppid, text);
            var attached = text.Contains("Console output attached successfully");
            Assert.True(attached || text.Contains("does not have a console") || text.Contains("already attached"));
            Assert.Equal(attached, !ReferenceEquals(before, System.Console.Out));
        }
    }
}
