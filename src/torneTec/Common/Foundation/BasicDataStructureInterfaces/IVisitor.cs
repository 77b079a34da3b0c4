using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// StartVisitHierarchical and StopVisitHierarchical enclose a subtree; false from Start skips it.
  /// </summary>
  public interface IVisitor<T>
  {
    /// <summary>
    /// Visits a hierarchy.
    /// </summary>
    /// <param name="t">The hierarchy root.</param>
    /// <returns>False if skip is requested.</returns>
    bool StartVisitHierarchical(T t);
    /// <summary>
    /// Called when the visit of t's subtree ends.
    /// </summary>
    bool StopVisitHierarchical(T t);
    /// <summary>
    /// Visits a single node.
    /// </summary>
    bool Visit(T t);
  }
}
