/*
 * Keeps one process-wide list of TargetInstallation items and counts the ones whose
 * SelectedToUpdate flag is set.
 */
using System.Collections.Generic;
using torneTec.SetupGen.Helpers;
using torneTec.SetupGen.Helpers.Arp;
using torneTec.SetupGen.Helpers.Logging;
using torneTec.SetupGen.PatchInstaller.torneTecPatch.Wrapper;

namespace torneTec.SetupGen.PatchInstaller.torneTecPatch
{
  internal static class TargetInstallationsSets
  {
    internal static IList<TargetInstallation> InstSetsList
    {
      get { return instSetsList; }
      // The setter replaces the whole list; a null value makes SelectedCount throw when it
      // enumerates the list.
      set { instSetsList = value; }
    }

    private static IList<TargetInstallation> instSetsList = new List<TargetInstallation>();

    internal static int SelectedCount
    {
      get
      {
        // The count is rebuilt on every read, so it follows flag changes; an empty list gives 0.
        selectedCount = 0;
        foreach (var ts in InstSetsList)
        {
          if (ts.SelectedToUpdate)
            selectedCount++;
        }
        return selectedCount;
      }
    }

    private static int selectedCount = 0;
  }
}
