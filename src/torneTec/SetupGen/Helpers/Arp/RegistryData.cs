using System;
using torneTec.SetupGen.Helpers.Logging;


namespace torneTec.SetupGen.Helpers.Arp
{
    /// <summary>
    /// Store registry key data together with <see cref="Microsoft.Win32.RegistryValueKind"/>
    /// </summary>
    public class RegistryData
    {
        /// <summary>
        /// Kind and data are stored together so that a value can be written back with the same
        /// registry type.
        /// </summary>
        public Microsoft.Win32.RegistryValueKind kind;
        public Object data;
        public RegistryData(Microsoft.Win32.RegistryValueKind kind, Object data)
        {
            this.kind = kind;
            this.data = data;
        }
    }


}
