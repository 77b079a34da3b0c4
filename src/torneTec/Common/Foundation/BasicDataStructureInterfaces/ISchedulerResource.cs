/*
 * A resource applied to a scheduled task that reports back through a completion callback.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface ISchedulerResource
  {
    void Apply(IScheduler scheduler, IScheduledTask scheduledTask, VoidFunctor<IScheduler, ISchedulerResource, IScheduledTask> completeFunctor);
  }
}
