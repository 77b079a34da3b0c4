/*
 * Holds setup-wide names for the patch install and uninstall transactions, plus a service timeout
 * value.
 */
namespace torneTec.SetupGen.Helpers
{
  public static class Constants
  {
    public const string ApplyPatchTransactionName = "torneTec Setup install patch";
    public const string RemovePatchTransactionName = "torneTec Setup uninstall patch";

    public const int ServiceTimeout = 5000;
  }
}
