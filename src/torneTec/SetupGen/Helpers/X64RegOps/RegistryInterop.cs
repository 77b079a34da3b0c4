/*
 * Declares P/Invoke signatures for advapi32 registry functions, together with the predefined
 * root-key handles and the access-mask flags those functions take. Each function returns a Win32
 * error code as uint, with 0 meaning success, and nothing here checks it. X64RegistryKey in the
 * same namespace wraps these calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace torneTec.SetupGen.Helpers.X64RegOps
{
    public class RegistryInterop
    {
        /// <summary>
        /// Predefined root handles, passed as hKey to RegOpenKeyEx and the other calls, so that a
        /// subkey path can be opened relative to a registry hive.
        /// </summary>
        public static readonly UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static readonly UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
        public static readonly UIntPtr HKEY_CLASSES_ROOT = new UIntPtr(0x80000000u);
        public static readonly UIntPtr HKEY_USERS = new UIntPtr(0x80000003u);
        public static readonly UIntPtr HKEY_CURRENT_CONFIG = new UIntPtr(0x80000005u);

        /// <summary>
        /// Access mask bits passed as samDesired; the low values are single rights, while Read,
        /// Write, Execute and AllAccess are combined masks that also carry standard rights.
        /// </summary>
        public enum REGSAM
        {
            QueryValue = 0x0001,
            SetValue = 0x0002,
            CreateSubKey = 0x0004,
            EnumerateSubKeys = 0x0008,
            Notify = 0x0010,
            CreateLink = 0x0020,
            /// <summary>
            /// These two bits choose the 32-bit or 64-bit registry view regardless of the calling
            /// process's bitness; WOW64_Res holds both, which is useful for masking the view bits
            /// out.
            /// </summary>
            KEY_WOW64_32KEY = 0x0200,
            KEY_WOW64_64KEY = 0x0100,
            WOW64_Res = KEY_WOW64_32KEY | KEY_WOW64_64KEY,
            /// <summary>
            /// Read and Execute share one value, as KEY_READ and KEY_EXECUTE do in Win32.
            /// </summary>
            Read = 0x00020019,
            Write = 0x00020006,
            Execute = 0x00020019,
            AllAccess = 0x000f003f
        }

        /// <summary>
        /// samDesired is an int, so REGSAM values must be cast and OR'd before the call; the handle
        /// returned in phkResult must be released with RegCloseKey.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegOpenKeyEx", CharSet = CharSet.Unicode)]
        public static extern uint RegOpenKeyEx(UIntPtr hKey, string lpSubKey, uint ulOptions,
            int samDesired, out UIntPtr phkResult);

        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegCloseKey", CharSet = CharSet.Unicode)]
        public static extern uint RegCloseKey(UIntPtr hKey);

        /// <summary>
        /// lpData is a raw pointer: passing IntPtr.Zero first makes lpcbData report the byte size
        /// the caller must allocate, and lpType receives the value kind.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegQueryValueEx", CharSet = CharSet.Unicode)]
        public static extern uint RegQueryValueEx(UIntPtr hKey, string lpValueName,
            IntPtr lpReserved, ref uint lpType, IntPtr lpData, ref int lpcbData);

        /// <summary>
        /// lpcbName is in and out: on entry the buffer capacity in characters, on return the
        /// characters written without the terminating null; a buffer that is too small yields 234
        /// (ERROR_MORE_DATA).
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegEnumKeyExW", CharSet = CharSet.Unicode)]
        public static extern uint RegEnumKeyEx(UIntPtr hkey, uint index, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpName, ref uint lpcbName, IntPtr reserved, IntPtr lpClass, IntPtr lpcbClass, out long lpftLastWriteTime);

        /// <summary>
        /// samDesired here carries only the view flag, which selects the 32-bit or 64-bit view the
        /// subkey is deleted from.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegDeleteKeyEx", CharSet = CharSet.Unicode)]
        public static extern uint RegDeleteKeyEx(UIntPtr hKey, [MarshalAs(UnmanagedType.LPWStr)] string lpSubKey, UInt32 samDesired, IntPtr reserved);

        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegDeleteTree", CharSet = CharSet.Unicode)]
        public static extern uint RegDeleteTree(UIntPtr hKey, [MarshalAs(UnmanagedType.LPWStr)] string lpSubKey);

        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegDeleteValue", CharSet = CharSet.Unicode)]
        public static extern uint RegDeleteValue(UIntPtr keyHandle, string valueName);

        /// <summary>
        /// Reports the subkey and value counts and their maximum name lengths for an open key.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegQueryInfoKey", CharSet = CharSet.Unicode)]
        public static extern uint RegQueryInfoKey(UIntPtr hkey, out StringBuilder lpClass, ref uint lpcbClass,
            IntPtr lpReserved, out uint lpcSubKeys, out uint lpcbMaxSubKeyLen, out uint lpcbMaxClassLen,
            out uint lpcValues, out uint lpcbMaxValueNameLen, out uint lpcbMaxValueLen,
            out uint lpcbSecurityDescriptor, IntPtr lpftLastWriteTime);

        /// <summary>
        /// Reflection is switched per key handle, so each RegDisableReflectionKey needs a matching
        /// RegEnableReflectionKey on the same handle.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegEnableReflectionKey", CharSet = CharSet.Unicode)]
        public static extern uint RegEnableReflectionKey(UIntPtr hBase);

        [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegDisableReflectionKey", CharSet = CharSet.Unicode)]
        public static extern uint RegDisableReflectionKey(UIntPtr hBase);
    }
}
