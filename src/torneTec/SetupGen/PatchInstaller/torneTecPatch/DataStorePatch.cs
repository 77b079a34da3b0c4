using System.Collections.Generic;

namespace torneTec.SetupGen.PatchInstaller.torneTecPatch
{
    /// <summary>
    ///     Class to hold internal/file-private global values.
    /// </summary>
    public static class DataStorePatch
    {
        /// <summary>
        ///     Internal field to be used to check if some products are detected to be previous to this run.
        /// </summary>
        public static IList<string> PreReleasesList = new List<string>();
    }
}
