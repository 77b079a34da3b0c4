/*
 * Returned by ITask.ExecuteLocally; Success tells whether the run succeeded.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IProblemDesc
  {
    bool Success { get; }
  }
}
