using System;
using torneTec.SetupGen.Helpers.Logging;
using Microsoft.Win32;

namespace torneTec.SetupGen.Helpers.RunOnce
{
    /// <summary>
    /// Helper class to register commands which are executed once at the next system start.
    /// </summary>
    public static class RunOnce
    {
        /// <summary>
        /// Writes a RunOnce entry to the registry.
        /// </summary>
        /// <param name="runOnceValueName">Name of the registry value.</param>
        /// <param name="runOnceComamnd">Command to execute.</param>
        /// <returns>Returns true if the entry was written. False otherwise.</returns>
        public static bool MakeOneRunceEntry(string runOnceValueName, string runOnceComamnd)
        {
            bool success = true;

            // Empty arguments are only logged and reported by the return value; registry failures
            // below are rethrown instead.
            if (string.IsNullOrEmpty(runOnceValueName) || string.IsNullOrEmpty(runOnceComamnd))
            {
                Log.Logger.Error("Failed to write RunOnce value to the registry:");
                Log.Logger.Error("The parameters runOnceValueName and runOnceComamnd must not be empty");
                success = false;
            }
            else
            {
                try
                {
                    // The key is opened for writing under HKLM, which needs administrator rights;
                    // a lack of rights throws and is rethrown after logging.
                    RegistryKey runOnceKey = Registry.LocalMachine.OpenSubKey(
                                @"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", true);

                    if (runOnceKey != null)
                    {
                        // An existing value with the same name is overwritten, so each name holds
                        // only one pending command.
                        runOnceKey.SetValue(runOnceValueName, runOnceComamnd, RegistryValueKind.String);
                    }
                    else
                    {
                        Log.Logger.Error("Failed to write RunOnce value to the registry:");
                        success = false;
                    }
                }
                catch (Exception ex)
                {
                    Log.Logger.Fatal("Failed to write RunOnce value to the registry:");
                    Log.Logger.Fatal("{0}", ex.Message);
                    throw;
                }
            }

            return success;
        }
    }
}
