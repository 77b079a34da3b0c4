using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;

namespace torneTec.SetupGen.Helpers.Arp
{
    /// <summary>
    /// The values of an ARP entry by value name.
    /// </summary>
    public class RegistryDataDictionary : Dictionary<string, RegistryData>
    {
        /// <summary>
        /// Adds a value. DWord data given as text is stored as its number, so text that is no
        /// number throws FormatException and nothing is added.
        /// </summary>
        public new void Add(string name, RegistryData value)
        {
            if (value.kind == RegistryValueKind.DWord && value.data is string)
            {
                value = new RegistryData(value.kind, int.Parse((string)value.data, NumberStyles.Integer, CultureInfo.InvariantCulture));
            }
            base.Add(name, value);
        }
    }
}
