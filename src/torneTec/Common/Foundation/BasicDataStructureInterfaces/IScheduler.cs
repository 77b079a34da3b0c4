/*
 * Submitting a task with a priority, predecessor tasks and a callback yields a handle that reports
 * whether the task has started and finished.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IScheduledTask
  {
    bool Started { get; }
    bool Finished { get; }
    ITask Task { get; }
  }

  public interface IScheduler
  {
    IScheduledTask SubmitTask(ITask task, int priority, IEnumerable<IScheduledTask> predecessors, VoidFunctor<IScheduler, IScheduledTask> callback);
  }
}
