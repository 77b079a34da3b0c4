using torneTec.SetupGen.Helpers.Arp;
using System.Text;

namespace torneTec.SetupGen.PatchInstaller.torneTecPatch
{
   /// <summary>
   /// Class holds information about a special Target.
   /// Installed Sofware, Registry values, etc.
   /// 
   /// A Target can be a torneTec-Product like "torneTec Release 2010-A"
   /// </summary>
   internal class TargetInstallation
   {
      #region Local member

      /// <summary>
      /// This flag is set by the UI to indicate if this Targets should be patched.
      /// </summary>
      internal bool SelectedToUpdate
      {
         get { return this.selectedToUpdate; }
         set { this.selectedToUpdate = value; }
      }
      /// <summary>
      /// Every target starts out selected; the UI has to clear this flag to exclude an installation
      /// from the update.
      /// </summary>
      private bool selectedToUpdate = true;

      internal bool IsBlockedInstallation
      {
         get { return this.isBlockedInstallation; }
         set { this.isBlockedInstallation = value; }
      }
      private bool isBlockedInstallation;

      internal ArpMainEntry TargetArpEntry
      {
         get { return this.targetArpEntry; }
         set { this.targetArpEntry = value; }
      }
      private ArpMainEntry targetArpEntry;

      internal PatchDescriptionPatch TargetPatchDescription
      {
         get { return this.targetPatchDescription; }
         set { this.targetPatchDescription = value; }
      }
      private PatchDescriptionPatch targetPatchDescription;

      internal StringBuilder TargetProductsMessage
      {
         get { return this.targetProductsMessage; }
         set { this.targetProductsMessage = value; }
      }
      /// <summary>
      /// Created non-null with the object, so callers can append product messages without a null
      /// check.
      /// </summary>
      private StringBuilder targetProductsMessage = new StringBuilder();

      #endregion Local member
   }
}
