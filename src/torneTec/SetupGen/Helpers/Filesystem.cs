using System.IO;

namespace torneTec.SetupGen.Helpers
{
    /// <summary>
    /// File system helpers.
    /// </summary>
    public static class Filesystem
    {
        /// <summary>
        /// Returns the path with a trailing path separator, so a file name can be appended.
        /// </summary>
        public static string EndWithPathSeperator(string path)
        {
            if (path.EndsWith("\\") || path.EndsWith("/"))
            {
                return path;
            }
            return path + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Deletes the directory with all its files and subdirectories, read-only ones included.
        /// </summary>
        public static void DeleteDirectoryRecursive(DirectoryInfo directory)
        {
            foreach (FileInfo file in directory.GetFiles())
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                DeleteDirectoryRecursive(subDirectory);
            }
            directory.Attributes = FileAttributes.Directory;
            directory.Delete();
        }
    }
}
