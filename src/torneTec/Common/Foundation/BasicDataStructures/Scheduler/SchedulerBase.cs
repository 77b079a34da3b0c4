using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Scheduler
{
    /// <summary>
    /// This class is the base class for the schedulers.
    /// </summary>
    public abstract class SchedulerBase : IScheduler
    {
        #region Scheduler members to implement by derived classes

        /// <summary>
        /// Submits a task to the scheduler. It is saved there together with its associated data.
        /// </summary>
        /// <param name="task">The task to be submitted</param>
        /// <param name="priority">The priority of the submitted task</param>
        /// <param name="predecessors">The collection of the preceding tasks necessary to 
        /// execute the submitted task</param>
        /// <param name="callback">The callback function to be invoked after tasks completion</param>
        /// <returns>The scheduled task</returns>
        public abstract IScheduledTask SubmitTask(ITask task, int priority, 
            IEnumerable<IScheduledTask> predecessors, VoidFunctor<IScheduler, IScheduledTask> callback);

        #endregion
    }
}
