/*
 * Writes a key with two values and two subkeys through Registry, reads and deletes them through
 * handle-based X64RegistryKey calls, then checks through Registry that only Count is left and no
 * subkeys remain.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using torneTec.SetupGen.Helpers.X64RegOps;
using Xunit;

namespace HostStandIns.Tests
{
    public class X64RegistryKeyTests
    {
        private const string Path = @"SOFTWARE\HostStandIns\X64";

        /// <summary>
        /// xUnit builds a new instance for each test, so Host.Init runs before every test.
        /// </summary>
        public X64RegistryKeyTests() { Host.Init(); }

        [Fact]
        public void OpensEnumeratesQueriesAndDeletesKeysWrittenThroughRegistry()
        {
            using (var k = Registry.LocalMachine.CreateSubKey(Path))
            {
                k.SetValue("Name", "Wert ä");
                k.SetValue("Count", 255);
                k.CreateSubKey(@"Alpha\Inner").Close();
                k.CreateSubKey("Beta").Close();
            }

            UIntPtr handle;
            // Open returns 0 on success and hands back the handle that the second X64RegistryKey
            // wraps and disposes.
            Assert.Equal(0u, new X64RegistryKey(RegistryInterop.HKEY_LOCAL_MACHINE).Open(Path, out handle));
            using (var key = new X64RegistryKey(handle))
            {
                Assert.Equal(0u, key.DisableReflection());
                // Subkey names come back lowercased, and sorting keeps the check independent of
                // enumeration order.
                Assert.Equal(new[] { "alpha", "beta" }, key.GetSubKeyNames().OrderBy(n => n));
                // Value names match regardless of case, since the value was written as Name.
                Assert.Equal("Wert ä", key.GetRegkeyValue("name"));
                // A DWORD comes back as hex text, so 255 gives FF; a missing value gives an empty
                // string.
                Assert.Equal("FF", key.GetRegkeyValue("Count"));
                Assert.Equal(string.Empty, key.GetRegkeyValue("Missing"));

                Assert.True(key.RegDeleteValue("Name"));
                Assert.False(key.RegDeleteValue("Name"));
                // RegDeleteKeyEx fails while Alpha still holds Inner; RegDeleteTree removes Alpha
                // with its subkeys and fails once it is gone.
                Assert.False(key.RegDeleteKeyEx("Alpha"));
                Assert.True(key.RegDeleteKeyEx("Beta"));
                Assert.True(key.RegDeleteTree("Alpha"));
                Assert.False(key.RegDeleteTree("Alpha"));
            }

            using (var k = Registry.LocalMachine.OpenSubKey(Path))
            {
                Assert.Equal(new[] { "Count" }, k.GetValueNames());
                Assert.Empty(k.GetSubKeyNames());
            }
            UIntPtr missing;
            // Beta was deleted above, so opening it must return a nonzero code.
            Assert.NotEqual(0u, new X64RegistryKey(RegistryInterop.HKEY_LOCAL_MACHINE).Open(Path + @"\Beta", out missing));
        }
    }
}
