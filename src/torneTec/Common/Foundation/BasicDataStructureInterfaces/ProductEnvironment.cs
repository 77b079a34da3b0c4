/*
 * Exposes process-wide product settings, namely an installation identifier, a product name and
 * three base directories, which start unset and are filled in through the nested Setter class.
 * Directory lookups append subdirectory names to one of the base directories by calling a delegate
 * installed with SetSubDirectoryFunctor. The outer class only reads Setter's internal fields and
 * never writes them.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public static class ProductEnvironment
    {
        public static Guid InstallationGuid { get { return Setter.s_InstallationGuid; } }
        public static string ProductName { get { return Setter.s_ProductName; } }

        /// <summary>
        /// The params overloads forward to the IEnumerable ones, so GetProductDirectory("a", "b")
        /// and GetProductDirectory1(new[] { "a", "b" }) resolve alike.
        /// </summary>
        public static DirectoryInfo GetInstallationSetDirectory(params string[] subDirectories)
        {
            return GetInstallationSetDirectory1(subDirectories);
        }
        public static DirectoryInfo GetInstallationSetDirectory1(IEnumerable<string> subDirectories)
        {
            return Setter.GetSubDirectory(Setter.s_InstallationSetDirectory, subDirectories);
        }

        public static DirectoryInfo GetProductRootDirectory(params string[] subDirectories)
        {
            return GetProductRootDirectory1(subDirectories);
        }
        public static DirectoryInfo GetProductRootDirectory1(IEnumerable<string> subDirectories)
        {
            return Setter.GetSubDirectory(Setter.s_ProductRootDirectory, subDirectories);
        }

        public static DirectoryInfo GetProductDirectory(params string[] subDirectories)
        {
            return GetProductDirectory1(subDirectories);
        }
        public static DirectoryInfo GetProductDirectory1(IEnumerable<string> subDirectories)
        {
            return Setter.GetSubDirectory(Setter.s_ProductDirectory, subDirectories);
        }


        public static class Setter
        {
            static Functor<DirectoryInfo, IEnumerable<string>, DirectoryInfo> s_SubDirectoryFunctor;

            /// <summary>
            /// Internal so this assembly reads them directly, while outside code changes them only
            /// through the setters below.
            /// </summary>
            internal static Guid s_InstallationGuid;
            internal static string s_ProductName;
            internal static DirectoryInfo s_InstallationSetDirectory;
            internal static DirectoryInfo s_ProductRootDirectory;
            internal static DirectoryInfo s_ProductDirectory;

            public static void SetSubDirectoryFunctor(Functor<DirectoryInfo, IEnumerable<string>, DirectoryInfo> f) { s_SubDirectoryFunctor = f; }
            internal static DirectoryInfo GetSubDirectory(DirectoryInfo dI, IEnumerable<string> subDirectories)
            {
                // With no delegate installed every lookup returns null; a base directory that was
                // never set reaches the delegate as null.
                return s_SubDirectoryFunctor == null ? null : s_SubDirectoryFunctor(dI, subDirectories);
            }

            /// <summary>
            /// Plain assignments: repeated calls overwrite, and readers see whatever was set last.
            /// </summary>
            public static void SetInstallationGuid(Guid installationGuid) { s_InstallationGuid = installationGuid; }
            public static void SetProductName(string productName) { s_ProductName = productName; }
            public static void SetInstallationSetDirectory(DirectoryInfo dI) { s_InstallationSetDirectory = dI; }
            public static void SetProductRootDirectory(DirectoryInfo dI) { s_ProductRootDirectory = dI; }
            public static void SetProductDirectory(DirectoryInfo dI) { s_ProductDirectory = dI; }
        }
    }
}
