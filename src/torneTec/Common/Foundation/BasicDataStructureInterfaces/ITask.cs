/*
 * A unit of work run locally, given its scheduler and its scheduled-task handle.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface ITask
  {
    IProblemDesc ExecuteLocally(IScheduler scheduler, IScheduledTask scheduledTask);
  }
}
