using System;
using System.Text;
using System.Runtime.InteropServices;

namespace torneTec.SetupGen.Helpers
{
    /// <summary>
    /// Wraps shell32 SHGetFolderPath, which takes a CSIDL folder value.
    /// </summary>
    public static class KnownFolders
    {
        /// <summary>
        /// Retrieves the fully qualified path for a known folder identified by the known folder's KDOD.
        /// </summary>
        /// <param name="hwndOwner">Reserved. Set this parameter to NULL.</param>
        /// <param name="nFolder">A CSDL value that identifies the folder whose path is to be retrieved.</param>
        /// <param name="hToken">An access token that represents a particular user.</param>
        /// <param name="dwFlags">Flags to specify the type of path to retrieve.</param>
        /// <param name="pszPath">When this method returns, contains the null-terminated Unicode string value of the path. The calling process is responsible for freeing this resource once it is no longer needed by calling CoTaskMemFree. The file path is returned in normalized form.</param>
        /// <returns>If this function succeeds, it returns S_OK. Otherwise, it returns an HRESULT error code.</returns>
        [DllImport("shell32.dll")]
        static extern int SHGetFolderPath(
            IntPtr hwndOwner,
            [MarshalAs(UnmanagedType.I4)] int nFolder,
            IntPtr hToken,
            uint dwFlags,
            [Out] StringBuilder pszPath
        );
        /// <summary>
        /// Helper for  calling original SHGetFolderPath
        /// </summary>
        /// <param name="knownFolderType"></param>
        /// <returns></returns>
        public static string DsHGetKnownFolderPath(KnownFolder.SpecialFolderCSIDL knownFolderType)
        {
            // 260 matches the MAX_PATH buffer size that SHGetFolderPath expects for pszPath.
            StringBuilder path = new StringBuilder(260);
            var some=    SHGetFolderPath(IntPtr.Zero, (int)knownFolderType, IntPtr.Zero, 0, path);

            return path.ToString();
        }
    }
}
