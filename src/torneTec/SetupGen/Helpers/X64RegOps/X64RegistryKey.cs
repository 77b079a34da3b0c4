/*
 * Wraps one open registry key handle and runs opens, deletions, value reads and subkey enumeration
 * on it through the RegistryInterop calls, passing the 64-bit view flag wherever it opens or
 * deletes keys. The instance owns the handle given to its constructor. Close, which Dispose also
 * reaches, first re-enables reflection if DisableReflection was called, then closes the handle and
 * zeroes it. Failures are reported through console messages and return codes, false or empty
 * strings, not rethrown.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace torneTec.SetupGen.Helpers.X64RegOps
{
    public class X64RegistryKey : IDisposable
    {
        /// <summary>
        /// Mirrors Win32 ERROR_SUCCESS; the methods below compare against the literal 0.
        /// </summary>
        public const Int32 SUCCESS = 0;
        public UIntPtr BaseKey
        {
            get { return _BaseKey; }
            private set { _BaseKey = value; }
        }
        public bool RedirectionDisabled { get; private set; }
        /// <summary>
        /// Zero means no key. Close sets it, the read and enumerate methods return early on it, and
        /// the open and delete methods only log a message before calling the API anyway.
        /// </summary>
        private UIntPtr _BaseKey = UIntPtr.Zero;

        /// <summary>
        /// The handle becomes owned by this instance: Close will pass it to RegCloseKey.
        /// </summary>
        public X64RegistryKey(UIntPtr basekey)
        {
            BaseKey = basekey;
        }

        ~X64RegistryKey()
        {
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The flag is set before the API call, so a second call returns 0 without calling again
        /// even if the first failed, and Close will try to re-enable reflection whenever the flag
        /// is set.
        /// </summary>
        public UInt32 DisableReflection()
        {
            UInt32 result = 0;
            if (RedirectionDisabled == false)
            {
                RedirectionDisabled = true;
                result = RegistryInterop.RegDisableReflectionKey(BaseKey);
            }
            if (result != 0)
            {
                System.Console.WriteLine("RegDisableReflectionKey API failed with return value - {0}", result);
            }
            return result;
        }

        /// <summary>
        /// Opens subkey under BaseKey with full access in the 64-bit view. hkey is a separate raw
        /// handle that this instance does not track, so the caller must close it with RegCloseKey.
        /// </summary>
        public UInt32 Open(string subkey, out UIntPtr hkey)
        {
            if (UIntPtr.Zero == BaseKey)
            {
                System.Console.WriteLine("OpenX64Regkey: Basekey value is null!!!!");
            }
            UInt32 result = RegistryInterop.RegOpenKeyEx(BaseKey, subkey, 0,
                     ((int)RegistryInterop.REGSAM.AllAccess | (int)RegistryInterop.REGSAM.KEY_WOW64_64KEY), out hkey);
            if (result != 0)
            {
                System.Console.WriteLine("RegOpenKeyEx API call failed. Return - {0}", result);
            }
            return result;
        }

        // Delete a subkey with all child elements
        public bool RegDeleteTree(string subkey)
        {
            // RegDeleteTree with an empty or null subkey would clear every subkey and value of the
            // base key itself, so that case is refused here.
            if (string.IsNullOrEmpty(subkey))
            {
                return false;
            }
            if (UIntPtr.Zero == BaseKey)
            {
                System.Console.WriteLine("DeleteRegkeyEx: Basekey value is null!!!!");
            }
            bool result = false;
            UIntPtr hkey = UIntPtr.Zero;
            try
            {
                // Reopens BaseKey itself, using an empty subkey, with full access in the 64-bit
                // view so the delete runs through a handle in that view; finally closes this
                // temporary handle on every path, including the early return.
                UInt32 status =
                    RegistryInterop.RegOpenKeyEx(BaseKey, String.Empty, 0,
                        ((int)RegistryInterop.REGSAM.AllAccess | (int)RegistryInterop.REGSAM.KEY_WOW64_64KEY), out hkey);
                if (status != 0)
                {
                    return result;
                }
                status = RegistryInterop.RegDeleteTree(hkey, subkey);
                if (status != 0)
                {
                    System.Console.WriteLine("RegDeleteTree API call failed. Return - {0}", status);
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception exp)
            {
                System.Console.WriteLine("DeleteRegkeyEx threw exception: {0}", exp.Message);
            }
            finally
            {
                if (UIntPtr.Zero != hkey)
                {
                    RegistryInterop.RegCloseKey(hkey);
                    hkey = UIntPtr.Zero;
                }
            }
            return result;
        }

        public bool RegDeleteKeyEx(string subkey)
        {
            if (UIntPtr.Zero == BaseKey)
            {
                System.Console.WriteLine("DeleteRegkey: Basekey value is null!!!!");
            }
            bool result = true;
            // Unlike RegDeleteTree, this fails when the subkey still has subkeys of its own; any
            // nonzero status becomes false.
            uint status = RegistryInterop.RegDeleteKeyEx(BaseKey, subkey, (uint)RegistryInterop.REGSAM.KEY_WOW64_64KEY, IntPtr.Zero);
            if (status != 0)
            {
                result = false;
            }
            return result;
        }

        public bool RegDeleteValue(string value)
        {
            if (UIntPtr.Zero == BaseKey)
            {
                System.Console.WriteLine("RegDeleteValue: Basekey value is null!!!!");
            }
            bool result = true;
            // Deletes the named value directly under BaseKey, in whatever view BaseKey was opened;
            // a missing value also gives false.
            uint status = RegistryInterop.RegDeleteValue(BaseKey, value);
            if (status != 0)
            {
                result = false;
            }
            return result;
        }

        public string GetRegkeyValue(string name)
        {
            if (UIntPtr.Zero == BaseKey)
            {
                return String.Empty;
            }
            int size = 0;
            uint type = 0;
            string value = String.Empty;
            IntPtr ptr = IntPtr.Zero;
            try
            {
                // The first call passes a null buffer with size 0, so the API only reports the
                // type and the needed byte size; an error or a zero-length value gives an empty
                // string.
                uint status = RegistryInterop.RegQueryValueEx(BaseKey, name, IntPtr.Zero, ref type, ptr, ref size);
                if ((0 != status) || (0 == size))
                {
                    return String.Empty;
                }
                // The buffer is allocated at exactly the reported size, and the second call fills
                // it.
                ptr = Marshal.AllocHGlobal(size);
                status = RegistryInterop.RegQueryValueEx(BaseKey, name, IntPtr.Zero, ref type, ptr, ref size);
                if (0 != status)
                {
                    return String.Empty;
                }
                // Only String and DWord are decoded; every other kind leaves value empty.
                var regType = (RegistryValueKind)type;
                switch (regType)
                {
                    case RegistryValueKind.Unknown:
                        break;
                    case RegistryValueKind.String:
                        {
                            // Reads UTF-16 characters up to the first null character in the
                            // buffer.
                            value = Marshal.PtrToStringUni(ptr);
                        }
                        break;
                    case RegistryValueKind.ExpandString:
                        break;
                    case RegistryValueKind.Binary:
                        break;
                    case RegistryValueKind.DWord:
                        {
                            // The DWORD is rendered as hex without a prefix, so 255 becomes "FF",
                            // not "255".
                            value = Marshal.ReadInt32(ptr).ToString("X");
                        }
                        break;
                    case RegistryValueKind.MultiString:
                        break;
                    case RegistryValueKind.QWord:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exp)
            {
                System.Console.WriteLine("Exception message: {0}, Stack: {1}", exp.Message, exp.StackTrace);
            }
            finally
            {
                // This also runs on the early returns inside try; FreeHGlobal on IntPtr.Zero does
                // nothing, so it is harmless when no buffer was allocated.
                Marshal.FreeHGlobal(ptr);
            }
            return value;
        }

        public string[] GetSubKeyNames()
        {
            if (UIntPtr.Zero == BaseKey)
            {
                return null;
            }
            uint keycount = 0, valuecount = 0, datacount = 0, maxkeylength = 0, maxclassnamelength = 0,
                maxvaluenamelength = 0, maxvaluelength = 0, securitylength = 0;
            StringBuilder lpclass;
            // Of all these outputs, only keycount is used, to size the result array and bound the
            // loop.
            RegistryInterop.RegQueryInfoKey(BaseKey, out lpclass, ref datacount, IntPtr.Zero,
                out keycount, out maxkeylength, out maxclassnamelength, out valuecount, out maxvaluenamelength,
                out maxvaluelength, out securitylength, IntPtr.Zero);
            var subkeynames = new string[keycount];
            // maxsize is in and out: after each success it holds the length of the name just read,
            // so the next call offers a smaller buffer.
            var maxsize = 1024u;
            var subkeycount = 0u;
            while (subkeycount < keycount)
            {
                var sb = new StringBuilder(1024);
                long lpftLastWriteTime;
                uint status = RegistryInterop.RegEnumKeyEx(BaseKey, subkeycount, sb,
                             ref maxsize, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, out lpftLastWriteTime);
                // A buffer that was too small: the capacity is reset to 1024 and the same index is
                // retried because subkeycount did not advance. For example, after "Alpha" maxsize
                // is 5, so "Software" returns 234 and then succeeds on the retry.
                if (status == 234)
                {
                    maxsize = 1024;
                }
                else
                {
                    if (status != 0)
                    {
                        // Any other failure stops the enumeration, leaving the remaining array
                        // entries null.
                        break;
                    }
                    subkeynames[subkeycount++] = sb.ToString();
                }
            }
            return subkeynames;
        }

        public void Close()
        {
            // Zeroing BaseKey afterwards makes repeated Close or Dispose calls do nothing.
            if (UIntPtr.Zero != BaseKey)
            {
                if (RedirectionDisabled)
                {
                    // Reflection is tied to this handle, so it must be re-enabled before the
                    // handle is closed.
                    RegistryInterop.RegEnableReflectionKey(BaseKey);
                    RedirectionDisabled = false;
                }
                RegistryInterop.RegCloseKey(BaseKey);
                BaseKey = UIntPtr.Zero;
            }
        }
    }// class X64RegistryKey
}
