/*
 * Read-only view of a package: its identity, UI texts, nullable visibility, shared and permanent
 * flags, license lines, and relations to child and parent packages.
 */
using System;
using System.Collections.ObjectModel;

namespace torneTec.SetupGen.PackageDB.Interfaces
{
  public interface IPackageReadonly
  {
    string Name { get; }

    string UIName { get; }

    string UIDescription { get; }

    bool? Visible { get; }

    Guid GUID { get; }

    bool? Shared { get; }

    bool? Permanent { get; }

    ReadOnlyCollection<string> LicenseInformation { get; }

    ReadOnlyCollection<PackageRelationReadonly> RelatedChilds { get; }

    ReadOnlyCollection<PackageRelationReadonly> RelatedParents { get; }
  }
}
