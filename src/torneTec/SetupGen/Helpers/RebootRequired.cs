/*
 * Detects and records whether a restart of Windows is pending, using the HKEY_LOCAL_MACHINE
 * registry. SetIsPrevRebootRequired creates a volatile marker key through the Win32 registry API.
 * CheckIsPreviousRebootRequired reports true while that key exists, and since volatile keys live
 * only in memory, the marker is gone after the next restart.
 * FindPendingFileRenameOperationsKeyValue looks for the PendingFileRenameOperations value under
 * Session Manager. CanIgnorePendingFileRenameOperationsKeyValue compares that value with a backup
 * copy under the product's Install key. Each public method catches its exceptions and returns the
 * value it had reached.
 */
using torneTec.SetupGen.Helpers.Logging;
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace torneTec.SetupGen.Helpers
{
   /// <summary>
   /// Has only static members and keeps no state of its own; the registry keys carry the state
   /// between calls.
   /// </summary>
   public class RebootRequired
    {

       const int KEY_WOW64_64KEY = 0x0100; // 64-bit registry view, for 32-bit apps on 64-bit windows
       const int KEY_READ = 0x00020019; //  read-access registry

       [Flags]
       public enum RegOption
       {
           NonVolatile = 0x0,
           /// <summary>
           /// Volatile is what SetIsPrevRebootRequired passes: the created key is held in memory
           /// only and does not survive a system restart.
           /// </summary>
           Volatile = 0x1,
           CreateLink = 0x2,
           BackupRestore = 0x4,
           OpenLink = 0x8
       }

       [Flags]
       public enum RegSAM
       {
           QueryValue = 0x0001,
           SetValue = 0x0002,
           CreateSubKey = 0x0004,
           EnumerateSubKeys = 0x0008,
           Notify = 0x0010,
           CreateLink = 0x0020,
           WOW64_32Key = 0x0200,
           WOW64_64Key = 0x0100,
           WOW64_Res = 0x0300,
           /// <summary>
           /// Read and Execute share one value, matching the Windows access-right definitions.
           /// </summary>
           Read = 0x00020019,
           Write = 0x00020006,
           Execute = 0x00020019,
           AllAccess = 0x000f003f
       }

       public enum RegResult
       {
           /// <summary>
           /// Filled in by RegCreateKeyEx; SetIsPrevRebootRequired receives it but does not inspect
           /// it.
           /// </summary>
           CreatedNewKey = 0x00000001,
           OpenedExistingKey = 0x00000002
       }

       [StructLayout(LayoutKind.Sequential)]
       public class SECURITY_ATTRIBUTES
       {
           public int nLength;                 // DWORD
           public IntPtr lpSecurityDescriptor; // LPVOID
           public int bInheritHandle;          // BOOL
       }


       /// <summary>
       /// RegistryHive values equal the predefined Windows root handles, so
       /// RegistryHive.LocalMachine can be passed where an HKEY is expected.
       /// </summary>
       [DllImport("advapi32.dll", SetLastError = true)]
       static extern int RegCreateKeyEx(
          RegistryHive hKey,
          string lpSubKey,
          int Reserved,
          string lpClass,
          RegOption dwOptions,
          RegSAM samDesired,
          SECURITY_ATTRIBUTES lpSecurityAttributes,
          out UIntPtr phkResult,
          out RegResult lpdwDisposition);

       [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
       static extern int RegOpenKeyEx(RegistryHive hKey, string subKey, uint options, int sam, out UIntPtr phkResult);

       [DllImport("advapi32.dll", SetLastError = true)]
       static extern int RegCloseKey(UIntPtr hKey);

       public static bool CheckIsPreviousRebootRequired()
        {
            bool isRebootRequired = false;
            try
            {
                // Opened read-only, and only the key's presence matters; its values are not read.
                // A missing key, or an exception such as denied access, gives false.
                RegistryKey sessionManager = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\torneTec\_PendingReboot", false);
                if (sessionManager != null) // Session Manager key exists
                {
                    isRebootRequired = true;
                    sessionManager.Close();
                }
            }
            catch (Exception)
            {
                return isRebootRequired;
            }
            return isRebootRequired;
        }

        public static int SetIsPrevRebootRequired()
       {
           int intReturnValue = 0;
           try
           {
               SECURITY_ATTRIBUTES sa = new SECURITY_ATTRIBUTES();
               string subKey1 = @"SOFTWARE\torneTec\_PendingReboot";
               UIntPtr regKeyHandle;
               RegOpenKeyEx(RegistryHive.LocalMachine, "Software", 0, KEY_READ, out regKeyHandle);
               RegResult res;
               // Returns the Win32 error code, 0 on success. RegCreateKeyEx opens a key that
               // already exists instead of failing, so calling this again while the marker exists
               // also returns 0.
               intReturnValue = RegCreateKeyEx(RegistryHive.LocalMachine, subKey1, 0, string.Empty, RegOption.Volatile, RegSAM.AllAccess, sa, out regKeyHandle, out res);
               // Closes the handle from RegCreateKeyEx; the volatile key itself remains until the
               // next restart.
               RegCloseKey(regKeyHandle);
           }
           catch (Exception ex)
           {
               Log.Logger.Warn("Failed to create key: {0}", ex.Message);
           }

           return intReturnValue;
       }

       public static bool FindPendingFileRenameOperationsKeyValue()
       {
           bool rebootRequired = false;
           // Look in the registry for PendingFileRenameOperations
           try
           {
               // Only the value names are scanned, case-insensitively; the value's content is
               // never read, so any value by that name, even an empty one, means true.
               RegistryKey sessionManager = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Session Manager", false);
               if (sessionManager != null) // Session Manager key exists
               {
                   string[] valueNames = sessionManager.GetValueNames();
                   foreach (string valueName in valueNames)
                   {
                       if (valueName.Equals("PendingFileRenameOperations", StringComparison.OrdinalIgnoreCase))
                       {
                           rebootRequired = true;
                           Log.Logger.Warn("PendingFileRenameOperations found!");
                       }
                   }

                   sessionManager.Close();
               }
           }
           catch (Exception)
           {
               return rebootRequired;
           }
           return rebootRequired;
       }

        public static bool CanIgnorePendingFileRenameOperationsKeyValue()
        {
            bool rebootRequired = false;
            string[] pendingFileRenameOperationsOriginal = null;
            string[] pendingFileRenameOperationsBackup = null;
            RegistryKey hklm;
            RegistryKey backupKeyAccess;
            try
            {
                // The multi-string value arrives as a string array, one element per entry. If the
                // value has another type, the cast throws and the catch returns false.
                hklm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Session Manager", false);

                if (hklm != null) // Session Manager key exists
                {
                    string[] valueNames = hklm.GetValueNames();
                    foreach (string valueName in valueNames)
                    {
                        if (valueName.Equals("PendingFileRenameOperations", StringComparison.OrdinalIgnoreCase))
                        {
                            Log.Logger.Trace("PendingFileRenameOperations found.");
                            pendingFileRenameOperationsOriginal = (string[])hklm.GetValue("PendingFileRenameOperations");
                        }
                    }

                    hklm.Close();
                }

                // The backup copy is read from the product's own key in the same way.
                backupKeyAccess = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\torneTec\Tools\Install", false);

                if (backupKeyAccess != null) // BackupKey key exists
                {
                    string[] valueNames = backupKeyAccess.GetValueNames();
                    foreach (string valueName in valueNames)
                    {
                        if (valueName.Equals("PendingFileRenameOperationsBackup", StringComparison.OrdinalIgnoreCase))
                        {
                            Log.Logger.Trace("PendingFileRenameOperations backup found.");
                            pendingFileRenameOperationsBackup = (string[])backupKeyAccess.GetValue("PendingFileRenameOperationsBackup");
                        }
                    }

                    backupKeyAccess.Close();
                }

                // Outcomes: neither value gives true. Only the backup deletes the backup and gives
                // true. Only the current value gives false. Both with different element counts
                // give false. Both with the same count give true only if every pair matches
                // ignoring case.
                if ((pendingFileRenameOperationsOriginal == null)
                    && (pendingFileRenameOperationsBackup == null))
                {
                    Log.Logger.Trace("No key exists.");

                    // remove required key
                    return true;
                }

                if (pendingFileRenameOperationsOriginal == null)
                {
                    Log.Logger.Trace("PendingFileRenameOperations key not exists.");

                    // remove required key
                    if (backupKeyAccess != null)
                    {
                        // Reopened writable just for the delete; passing false means no exception
                        // if the value is already gone.
                        using (RegistryKey writableKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\torneTec\Tools\Install", true))
                        {
                            if (writableKey != null)
                            {
                                writableKey.DeleteValue("PendingFileRenameOperationsBackup", false);
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    if (pendingFileRenameOperationsBackup == null)
                    {
                        Log.Logger.Trace("PendingFileRenameOperations backup key not exists.");
                        return false;
                    }
                    else
                    {
                        if (pendingFileRenameOperationsOriginal.Length != pendingFileRenameOperationsBackup.Length)
                        {
                            Log.Logger.Trace("Keys have different count of sub-strings.");
                            return false;
                        }
                        else
                        {
                            Log.Logger.Trace("Comparing keys.");
                            int count = 0;
                            foreach (string valueName in pendingFileRenameOperationsOriginal)
                            {
                                // Set only inside the loop, so two empty arrays never reach it and
                                // the method returns false for that case.
                                rebootRequired = true;
                                // Compared position by position. For example, [a,b] against [A,B]
                                // matches, while [a,b] against [b,a] does not.
                                if (!valueName.Equals(pendingFileRenameOperationsBackup[count], StringComparison.OrdinalIgnoreCase))
                                {
                                    Log.Logger.Trace("Keys are different.");

                                    return false;
                                }
                                count++;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Returns the value held at the point of failure: false before the comparison loop
                // starts, true once it has begun.
                return rebootRequired;
            }


            return rebootRequired;
        }
    }
}
