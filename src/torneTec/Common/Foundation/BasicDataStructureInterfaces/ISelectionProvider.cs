/*
 * Exposes one selection both as a read set and as a change set.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface ISelectionProvider<T>
  {
    IReadSet<T> SelectionReadSet { get; }
    IChangeSet<T> SelectionChangeSet { get; }
  }
}
