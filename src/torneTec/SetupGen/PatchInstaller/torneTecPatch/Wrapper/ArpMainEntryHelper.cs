/*
 * Static entry points create ArpMainEntry objects and query an installed product's version. Each
 * forwards to a lazily created instance whose virtual methods do the work. Because those methods
 * are virtual, a subclass instance stored in _mObj changes what the static calls return. Each
 * virtual method requires the private tag, so calling it directly without that value throws.
 */
using System;
using torneTec.SetupGen.Helpers;
using torneTec.SetupGen.Helpers.Arp;
using torneTec.SetupGen.PatchInstaller.torneTecPatch.Exceptions;

namespace torneTec.SetupGen.PatchInstaller.torneTecPatch.Wrapper
{
  public class ArpMainEntryHelper
  {
    #region SINGLETON

    private static ArpMainEntryHelper _mObj;

    private static ArpMainEntryHelper Obj
    {
      get
      {
        // The instance is created on first use and reused afterwards.
        if (_mObj == null)
          _mObj = new ArpMainEntryHelper();
        return _mObj;
      }
      set { _mObj = value; }
    }

    #endregion

    #region static Methods

    public static ArpMainEntry GetArpMainEntry(string arpMainKeyName)
    {
      // PrivateTag is passed to satisfy the check in the instance method.
      return Obj.MockableGetArpMainEntry(arpMainKeyName, PrivateTag);
    }

    public static ArpMainEntry GetArpMainEntry(string arpMainKeyName, System.Collections.Generic.IDictionary<string, string> values, System.Collections.Generic.IEnumerable<string> msiProductCodes)
    {
      return Obj.MockableGetArpMainEntry(arpMainKeyName, values, msiProductCodes, PrivateTag);
    }

    public static string GetInstalledProductVersion(string productCode)
    {
      return Obj.MockableGetInstalledProductVersion(productCode, PrivateTag);
    }

    #endregion

    #region methods which are mockable

    public virtual ArpMainEntry MockableGetArpMainEntry(string arpMainKeyName, int tag)
    {
      if (tag != PrivateTag)
        throw new System.Exception("Wrong Method! Call GetArpMainEntry() to get ArpMainEnty-class.");
      
      // Reached only with the right tag; builds the entry from the key name alone.
      return new ArpMainEntry(arpMainKeyName);
    }

    public virtual ArpMainEntry MockableGetArpMainEntry(string arpMainKeyName, System.Collections.Generic.IDictionary<string, string> values, System.Collections.Generic.IEnumerable<string> msiProductCodes, int tag)
    {
      if (tag != PrivateTag)
        throw new System.Exception("Wrong Method! Call GetArpMainEntry() to get ArpMainEnty-class.");

      // This overload also hands the given values and MSI product codes to the ArpMainEntry
      // constructor.
      return new ArpMainEntry(arpMainKeyName, values, msiProductCodes);
    }

    public virtual string MockableGetInstalledProductVersion(string productCode, int tag)
    {
      if (tag != PrivateTag)
        throw new System.Exception("Wrong Method! Call GetInstalledProductVersion() to get product version.");

      // Delegates to Msi.GetInstalledProductVersion with the product code unchanged.
      return Msi.GetInstalledProductVersion(productCode);
    }
    #endregion

    /// <summary>
    /// Compared by every Mockable method; because it is private, code outside this class has no
    /// name for it.
    /// </summary>
    private const int PrivateTag = unchecked((int)0x075B7918);
  }
}
