/*
 * Runs a scheduled task's local execution on a worker thread by starting the task's ExecuteLocally
 * delegate with BeginInvoke, then calls the caller's completion functor once that delegate
 * finishes. Apply returns without waiting, so control comes back before the task runs.
 */
using System;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.SchedulerResource
{
  public class ThreadSchedulerResource : ISchedulerResource
  {

    public ThreadSchedulerResource()
    {

    }

    public void Apply(IScheduler scheduler, IScheduledTask scheduledTask, 
      VoidFunctor<IScheduler, ISchedulerResource, IScheduledTask> completeFunctor)
    {
      Functor<IScheduler, IScheduledTask, IProblemDesc> algorithm = scheduledTask.Task.ExecuteLocally;
      VoidFunctor<IAsyncResult> taskComplete = GetTaskFinishedFunctor(scheduler, scheduledTask, algorithm, completeFunctor);
      // The returned IAsyncResult is not kept, because the callback receives it and ends the call
      // there.
      IAsyncResult result = algorithm.BeginInvoke(scheduler, scheduledTask, taskComplete.Invoke, null);
    }

    private VoidFunctor<IAsyncResult> GetTaskFinishedFunctor(IScheduler scheduler, IScheduledTask sT, Functor<IScheduler, IScheduledTask, IProblemDesc> algorithm, 
      VoidFunctor<IScheduler, ISchedulerResource, IScheduledTask> completeFunctor)
    {
      VoidFunctor<IAsyncResult> taskComplete = new VoidFunctor<IAsyncResult>(
        (aR) =>
        {
          // EndInvoke rethrows any exception from the task here; it is caught so the completion
          // functor still runs when the task fails.
          try
          {
            algorithm.EndInvoke(aR);
          }
          catch (Exception)
          {
          }
          // Passes this resource along with the scheduler and task.
          completeFunctor(scheduler, this, sT);
        });

      return taskComplete;
    }
  }
}
