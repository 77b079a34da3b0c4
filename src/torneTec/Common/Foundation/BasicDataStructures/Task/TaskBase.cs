/*
 * Abstract task type; each subclass supplies ExecuteLocally, which gets a scheduler and scheduled
 * task and returns a problem description.
 */
using System.Windows.Forms;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Task 
{
	public abstract class TaskBase : ITask
    {

        public abstract IProblemDesc ExecuteLocally(IScheduler scheduler, IScheduledTask scheduledTask);
	}
}
