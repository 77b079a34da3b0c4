/*
 * Read-only named tree of packages that lists top-level packages and all packages, and finds one
 * package by name through a method or an indexer.
 */
using System.Collections.ObjectModel;

namespace torneTec.SetupGen.PackageDB.Interfaces
{
  public interface IPackageTreeReadonly
  {
    string Name { get; }

    ReadOnlyCollection<PackageReadonly> TopLevelPackages { get; }

    ReadOnlyCollection<PackageReadonly> Packages { get; }

    PackageReadonly GetPackageByName(string packageName);
    PackageReadonly this[string packageName] { get; }
  }
}
