/*
 * Reads process names from one section of an INI file, keeps only those with a running process,
 * and can stop them. CheckRunningPrograms gathers every value under the section's keys into its
 * out list, then removes names that match no running process. KillProceses kills every process
 * matching each name in a list of the same form. Both strip a trailing ".exe" before looking
 * processes up by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using torneTec.SetupGen.Helpers.IniFile;
using torneTec.SetupGen.Helpers.Logging;

namespace torneTec.SetupGen.Helpers
{
    public static class RunningPrograms
    {
        public static bool CheckRunningPrograms(string programsFile, string iniSectionName, out IList<string> listProcesses)
        {
            listProcesses = new List<string>();
            listProcesses.Clear();

            // An empty or null section name returns false with an empty list, before any file is
            // read.
            if (string.IsNullOrEmpty(iniSectionName))
            {
                Log.Logger.Fatal("Invalid parameter: iniSectionName must not be NULL or empty!");
                return false;
            }

            var result = true;
            Log.Logger.Info("Loading process list file \"{0}\".", programsFile);

            var iniFileHandler = new IniFileHandler();

            try
            {
                iniFileHandler.ReadFile(programsFile);
            }
            catch (Exception ex)
            {
                Log.Logger.Fatal("Can't read process list file \"{0}\", reason: \"{1}\".", programsFile, ex.Message);
                Log.Logger.Fatal(Log.FullStackTrace(ex));
                // A read failure is logged and makes the result false, but the section lookup
                // below still runs.
                result = false;
            }

            var requiredProcesses = iniFileHandler.GetSection(iniSectionName);

            // Each key may hold several names, and all of them are collected; duplicates across
            // keys are kept.
            foreach (var sKey in requiredProcesses.Settings.Keys)
            {
                var procNames = requiredProcesses.Settings[sKey];

                foreach (var procName in procNames)
                {
                    listProcesses.Add(procName);
                }
            }

            // Loops over a copy because removing from listProcesses while enumerating it would
            // throw.
            foreach (var proc in new List<string>(listProcesses))
            {
                // Drops a trailing ".exe" when present; "app.exe" becomes "app", while other
                // names are used as they are.
                var procExeName = proc.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? proc.Substring(0, proc.Length - 4) : proc;
                var foundProc = Process.GetProcessesByName(procExeName);

                if (foundProc.Length != 0)
                {
                    Log.Logger.Trace("   [" + iniSectionName + "] process: \"{0}\" is still running.", procExeName);
                }
                else
                {
                    listProcesses.Remove(proc);
                }
            }

            return result;
        }

        public static void KillProceses(IList<string> listProcessesToKill)
        {
            foreach (var proc in listProcessesToKill)
            {
                string procExeName;

                if (proc.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                {
                    procExeName = proc.Substring(0, proc.Length - 4);
                }
                else
                {
                    procExeName = proc;
                }
                
                // As above, "tool.exe" and "tool" both look up "tool".
                var allProcs = Process.GetProcessesByName(procExeName);
                foreach (var process in allProcs)
                {
                    // Only processes whose name equals the stripped name by exact, case-sensitive
                    // comparison are killed.
                    if (process.ProcessName == procExeName)
                    {
                        Log.Logger.Info("Stopping process: {0}", procExeName);
                        process.Kill();
                        // Waits up to 4000 ms for each killed process to exit, then moves on
                        // whether or not it has.
                        process.WaitForExit(4000);
                        continue;
                    }
                }
            }
        }
    }
}
