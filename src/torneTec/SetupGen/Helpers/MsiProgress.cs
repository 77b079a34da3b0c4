using torneTec.SetupGen.Helpers.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;


namespace torneTec.SetupGen.Helpers
{
    /// <summary>
    /// Provides helper functions for MSI
    /// </summary>
    public static class MsiInProgress
    {
        /// <summary>
        /// Checks if a windows installation is currently in progress
        /// </summary>
        /// <returns>true if MSI is in progress; otherwise false</returns>
        private static bool IsMsiInProgress()
        {
            // Only a key named exactly "InProgress" counts; the numbered "InProgressNNN" keys
            // under Rollback are not matched.
            bool isInProgress = false;

            Log.Logger.Trace("Searching registry");

            // Keepm in mind HKLM/SOFTWARE/Microsoft/Windows/CurrentVersion/Installer/Rollback
            // contains keys which are named InProgress### , where ### is is a number.
            // WE are searching for differently named folder containing "InProgress" only

            RegistryKey installerHive = Registry.LocalMachine.OpenSubKey(
                                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer", false);

            if (installerHive != null)
            {
                string[] allKeyNames = installerHive.GetSubKeyNames();

                foreach (string curSubKeyName in allKeyNames)
                {
                    if (curSubKeyName.Equals("InProgress", StringComparison.OrdinalIgnoreCase))
                    {
                        // dig into the key with the name "InProgress"
                        using (RegistryKey currentKey = installerHive.OpenSubKey(curSubKeyName, false))
                        {
                            // The key counts as an installation in progress even when it has no
                            // values.
                            if (currentKey != null)
                            {
                                string[] allValueNames = currentKey.GetValueNames();

                                if (allValueNames.Any())
                                {
                                    Dictionary<string, object> foundEntries = allValueNames.ToDictionary(name => name, currentKey.GetValue);

                                    foreach (KeyValuePair<string, object> curFoundEntry in foundEntries)
                                    {
                                        Log.Logger.Warn("Found: Key: \"{0}\" ValueName \"{1}\" ValueData \"{2}\"", currentKey.Name, curFoundEntry.Key, curFoundEntry.Value);
                                    }
                                }
                                else
                                {
                                    Log.Logger.Warn("No value Found, but key exists: \"{0}\"", currentKey.Name);
                                }

                                isInProgress = true;
                            }
                        }
                    }
                }
            }

            return isInProgress;
        }

        /// <summary>
        /// Polls the status of  MSI.
        /// </summary>
        /// <param name="checkIntervalInSeconds">Time between two checks.</param>
        /// <param name="iterationCount">Number of check-iterations"</param>
        /// <returns>Returns true if still in MSI transaction. False if no MSI is running.</returns>
        public static bool PollIsNoMsiInProgress(int checkIntervalInSeconds, int iterationCount)
        {
            bool isMsiRunning = true; // Assume there is currently a MSI running


            // Outside 1 to 1000 seconds only one check is made, so a bad interval can never cause
            // a long or endless wait.
            if ((1 > checkIntervalInSeconds) || (1000 < checkIntervalInSeconds))
            {
                iterationCount = 1;
            }

            for (int curIteration = 0; curIteration < iterationCount; curIteration++)
            {
                bool curIterationFoundIsMsiInProgress = IsMsiInProgress();

                if (!curIterationFoundIsMsiInProgress)
                {
                    // we are done, since there is no more msi transaction running.
                    curIteration = iterationCount; // break out of the loop
                    // Despite the documentation, the result is false when no installation is
                    // running and true when every check found one.
                    isMsiRunning = false;
                }
                else if (curIteration >= iterationCount)
                {
                    isMsiRunning = true;
                    curIteration = iterationCount;// break out of the loop
                }

                // Pumps pending window messages before each wait, so a calling Windows Forms UI
                // still handles input.
                Application.DoEvents();
                
                if (curIterationFoundIsMsiInProgress)
                {
                    // The wait also follows the last failed check, so the worst total wait is
                    // iterationCount times the interval.
                    Thread.Sleep(1000 * checkIntervalInSeconds); // sleep
                }
            }

            return isMsiRunning;
        }

    }

    /// <summary>
    /// This exception is thrown if errors occur when accessing information in MSI.
    /// </summary>
    public class MsiHelperException : Exception
    {
        /// <summary>
        /// Constructor of the MSI helper exception.
        /// </summary>
        public MsiHelperException()
        {
        }

        /// <summary>
        /// Constructor of the MSI helper exception.
        /// </summary>
        /// <param name="msg">Exception message.</param>
        public MsiHelperException(string msg)
            : base(msg)
        {
        }
    }
}
