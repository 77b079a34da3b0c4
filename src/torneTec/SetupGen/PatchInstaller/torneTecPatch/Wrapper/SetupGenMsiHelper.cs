/*
 * A static facade over Msi and MsiInProgress calls used for patching: begin and end a transaction,
 * install or uninstall a patch, poll MsiInProgress, and read the installer version. As in
 * ArpMainEntryHelper, each static method forwards to a lazily created singleton's virtual Mockable
 * method along with a private tag, and each of those methods throws unless it receives that tag.
 * Install, uninstall and end-transaction report through rebootNeeded, and the uint status codes
 * from Msi are passed back unchanged.
 */
using System.IO;
using torneTec.SetupGen.Helpers;

namespace torneTec.SetupGen.PatchInstaller.torneTecPatch.Wrapper
{
  public class SetupGenMsiHelper
  {
    #region SINGLETON

    private static SetupGenMsiHelper _mObj;

    private static SetupGenMsiHelper Obj
    {
      get
      {
        // Created on first use; replacing _mObj redirects every static call.
        if (_mObj == null)
          _mObj = new SetupGenMsiHelper();
        return _mObj;
      }
      set { _mObj = value; }
    }

    #endregion

    #region static Methods

    public static uint BeginTransaction(string transactionName)
    {
      return Obj.MockableBeginTransaction(transactionName, PrivateTag);
    }

    public static uint InstallPatch(FileInfo patchFile, string productCode, string installProperties, out bool rebootNeeded)
    {
      // rebootNeeded is only passed along; it is filled in by the Mockable method that is called.
      return Obj.MockableInstallPatch(patchFile, productCode, installProperties, PrivateTag, out rebootNeeded);
    }

    public static uint UninstallPatch(string patchGuid, string productCode, string installProperties, out bool rebootNeeded)
    {
      return Obj.MockableUninstallPatch(patchGuid, productCode, installProperties, PrivateTag, out rebootNeeded);
    }

    public static uint EndTransaction(bool installSuccessful, out bool rebootNeeded)
    {
      // installSuccessful goes to Msi.EndTransaction, and that call's rebootNeeded output is
      // handed back to the caller.
      return Obj.MockableEndTransaction(installSuccessful, PrivateTag, out rebootNeeded);
    }

    public static bool PollIsNoMsiInProgress(int checkIntervalInSeconds, int iterationCount)
    {
      // Both arguments pass through unchanged; their meaning and the returned bool come from
      // MsiInProgress.PollIsNoMsiInProgress.
      return Obj.MockablePollIsNoMsiInProgress(checkIntervalInSeconds, iterationCount, PrivateTag);
    }

    public static MsiVersion GetMsiVersion()
    {
      return Obj.MockableGetMsiVersion(PrivateTag);
    }

    #endregion

    #region methods which are mockable

    public virtual uint MockableBeginTransaction(string transactionName, int tag)
    {
      if (tag != PrivateTag)
        throw new System.Exception("Wrong Method! Call BeginTransaction().");

      // The transaction handle from Msi.BeginTransaction is discarded; only the status code is
      // returned.
      uint hTx;
      return Msi.BeginTransaction(transactionName, out hTx);
    }

    public virtual uint MockableInstallPatch(FileInfo patchFile, string productCode, string installProperties, int tag, out bool rebootNeeded)
    {
      if (tag != PrivateTag)
        throw new System.Exception("Wrong Method! Call InstallPatch().");

      // Returns the status code from Msi.InstallPatch, which also sets rebootNeeded.
      return Msi.InstallPatch(patchFile, productCode, installProperties, out rebootNeeded);
    }

    public virtual uint MockableUninstallPatch(string patchGuid, string productCode, string installProperties, int tag, out bool rebootNeeded)
    {
      if (tag != PrivateTag)
        throw new System.Exception("Wrong Method! Call UninstallPatch().");

      // Here the patch is identified by its GUID string rather than by a file.
      return Msi.UninstallPatch(patchGuid, productCode, installProperties, out rebootNeeded);
    }

    public virtual uint MockableEndTransaction(bool installSuccessful, int tag, out bool rebootNeeded)
    {
      if (tag != PrivateTag)
        throw new System.Exception("Wrong Method! Call GetArpPatchEntry() to get ArpPatchEnty-class.");

      return Msi.EndTransaction(installSuccessful, out rebootNeeded);
    }

    public virtual bool MockablePollIsNoMsiInProgress(int checkIntervalInSeconds, int iterationCount, int tag)
    {
      if (tag != PrivateTag)
        throw new System.Exception("Wrong Method! Call PollIsNoMsiInProgress().");

      return MsiInProgress.PollIsNoMsiInProgress(checkIntervalInSeconds, iterationCount);
    }

    public virtual MsiVersion MockableGetMsiVersion(int tag)
    {
      if (tag != PrivateTag)
        throw new System.Exception("Wrong Method! Call GetMsiVersion().");

      // Returns the MsiVersion value from Msi.GetMsiVersion unchanged.
      return Msi.GetMsiVersion();
    }

    #endregion
    
    /// <summary>
    /// Checked by every Mockable method before it does any work.
    /// </summary>
    private const int PrivateTag = unchecked((int)0x225D66C2);
  }
}
