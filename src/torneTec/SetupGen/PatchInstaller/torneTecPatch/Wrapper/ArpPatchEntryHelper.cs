using System;
using System.Collections.Generic;
using torneTec.SetupGen.Helpers.Arp;

namespace torneTec.SetupGen.PatchInstaller.torneTecPatch.Wrapper
{
    /// <summary>
    ///     Wrapper class to create <see cref="ArpPatchEntry" />.
    /// </summary>
    public class ArpPatchEntryHelper
    {
        /// <summary>
        /// Only code inside this class can read this value. Any other caller of the public
        /// Mockable* methods passes a different tag and gets an exception, so the static wrappers
        /// stay the only entry points.
        /// </summary>
        private const int PrivateTag = 123435288;
        private static ArpPatchEntryHelper _mObj;

        /// <summary>
        /// Lazily created on first use. The internal setter lets a subclass that overrides the
        /// virtual Mockable* methods replace the real behavior, for example in tests. The lazy
        /// creation has no locking, so concurrent first access can create more than one instance.
        /// </summary>
        internal static ArpPatchEntryHelper Obj
        {
            get
            {
                // Setting Obj to null makes the next access create a fresh default instance again.
                if (_mObj == null)
                {
                    _mObj = new ArpPatchEntryHelper();
                }
                return _mObj;
            }
            set { _mObj = value; }
        }

        /// <summary>
        ///     ArpPatchEntry object that was created with most recent call to
        ///     <see cref="GetArpPatchEntry(string,string)" /> or
        ///     <see
        ///         cref="GetArpPatchEntry(string,string, System.Collections.Generic.IDictionary{string,string}, System.Collections.Generic.IEnumerable{MsiProductCodePatchGuidPair})" />
        ///     .
        /// </summary>
        public static ArpPatchEntry LastArpPatchEntry { get; private set; }

        /// <summary>
        ///     Returns <see cref="ArpPatchEntry" />.
        /// </summary>
        /// <param name="arpMainKeyName">The name under which the patch will be registered in registry under arp node.</param>
        /// <param name="patchVersion">The version of the patch.</param>
        /// <returns>Returns <see cref="ArpPatchEntry" />.</returns>
        public static ArpPatchEntry GetArpPatchEntry(string arpMainKeyName, string patchVersion)
        {
            return Obj.MockableGetArpPatchEntry(arpMainKeyName, patchVersion, PrivateTag);
        }

        /// <summary>
        ///     Mockable method to create <see cref="ArpPatchEntry" /> object.
        /// </summary>
        /// <param name="arpMainKeyName">The name under which the patch will be registered in registry under arp node.</param>
        /// <param name="patchVersion">The version of the patch.</param>
        /// <param name="tag"> Private tag to ensure that wrong method cannot be called.</param>
        /// <returns>Returns <see cref="ArpPatchEntry" />.</returns>
        public virtual ArpPatchEntry MockableGetArpPatchEntry(string arpMainKeyName, string patchVersion, int tag)
        {
            if (tag != PrivateTag)
            {
                throw new Exception("Wrong Method! Call GetArpPatchEntry() to get ArpPatchEnty-class.");
            }
            return new ArpPatchEntry(arpMainKeyName, patchVersion);
        }

        /// <summary>
        ///     Returns <see cref="ArpPatchEntry" />.
        /// </summary>
        /// <param name="arpMainKeyName">The name under which the patch will be registered in registry under arp node.</param>
        /// <param name="patchVersion">The version of the patch.</param>
        /// <param name="values">Some known values for the arp entry of patch that will be overwritten.</param>
        /// <param name="patchCodes">The <see cref="MsiProductCodePatchGuidPair">List of patch/product code pair.</see></param>
        /// <returns>Returns <see cref="ArpPatchEntry" />.</returns>
        public static ArpPatchEntry GetArpPatchEntry(string arpMainKeyName, string patchVersion,
            IDictionary<string, string> values, IEnumerable<MsiProductCodePatchGuidPair> patchCodes)
        {
            return Obj.MockableGetArpPatchEntry(arpMainKeyName, patchVersion, values, patchCodes, PrivateTag);
        }

        /// <summary>
        ///     Mockable method to create <see cref="ArpPatchEntry" /> object.
        /// </summary>
        /// <param name="arpMainKeyName">The name under which the patch will be registered in registry under arp node.</param>
        /// <param name="patchVersion">The version of the patch.</param>
        /// <param name="values">Some known values for the arp entry of patch that will be overwritten.</param>
        /// <param name="patchCodes">The <see cref="MsiProductCodePatchGuidPair">List of patch/product code pair.</see></param>
        /// <param name="tag">Private tag to ensure that wrong method cannot be called.</param>
        /// <returns>
        ///     Returns <see cref="ArpPatchEntry" />.
        /// </returns>
        public virtual ArpPatchEntry MockableGetArpPatchEntry(string arpMainKeyName, string patchVersion,
            IDictionary<string, string> values, IEnumerable<MsiProductCodePatchGuidPair> patchCodes, int tag)
        {
            if (tag != PrivateTag)
            {
                throw new Exception("Wrong Method! Call GetArpPatchEntry() to get ArpPatchEnty-class.");
            }
            return new ArpPatchEntry(arpMainKeyName, patchVersion, values, patchCodes);
        }

        /// <summary>
        ///     Writes the key/values pair specified in <see cref="ArpPatchEntry" /> to registry.
        /// </summary>
        /// <param name="arpPatchEntry">The <see cref="ArpPatchEntry" />.</param>
        /// <param name="patchInstallerPath">The patch installer path.</param>
        public static void WriteArpEntryToRegistry(ArpPatchEntry arpPatchEntry, string patchInstallerPath)
        {
            // Recorded before the write, so LastArpPatchEntry holds the entry even if writing to
            // the registry then throws or arpPatchEntry is null.
            LastArpPatchEntry = arpPatchEntry;
            // Goes through Obj, so a substituted instance receives the call and the real registry
            // write can be skipped.
            Obj.MockableWriteArpEntryToRegistry(arpPatchEntry, patchInstallerPath, PrivateTag);
        }

        /// <summary>
        ///     Mockable method to write <see cref="ArpPatchEntry" /> key value pairs to registry.
        /// </summary>
        /// <param name="arpPatchEntry">The <see cref="ArpPatchEntry" />.</param>
        /// <param name="patchInstallerPath">The patch installer path.</param>
        /// <param name="tag"> </param>
        public virtual void MockableWriteArpEntryToRegistry(ArpPatchEntry arpPatchEntry, string patchInstallerPath,
            int tag)
        {
            if (tag != PrivateTag)
            {
                throw new Exception("Wrong Method! Call WriteArpEntryToRegistry().");
            }
            // A null entry fails here with a plain Exception, only after the tag check, so a wrong
            // tag is always reported first.
            if (arpPatchEntry == null)
            {
                throw new Exception("ArpPatchEntry is null object.");
            }
            arpPatchEntry.WriteArpEntryToRegistry(patchInstallerPath);
        }
    }
}
