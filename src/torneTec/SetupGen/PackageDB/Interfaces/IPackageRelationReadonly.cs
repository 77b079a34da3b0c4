/*
 * Read-only link to a destination package, marked as required, forbidden or optional, with a
 * dependency expression.
 */
namespace torneTec.SetupGen.PackageDB.Interfaces
{
  public interface IPackageRelationReadonly
  {
    PackageReadonly DestinationPackage { get; }
    bool IsRequired { get; }
    bool IsForbidden { get; }
    bool IsOptional { get; }
    string UseDependencyExpression { get; }
  }
}
