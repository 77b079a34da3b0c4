/*
 * Adapts a delegate into a TaskBase: ExecuteLocally hands the scheduler and scheduled task to the
 * functor given at construction and returns the problem description it produces.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Task
{
    public class FunctorBasedTask
        : TaskBase
    {
        Functor<IScheduler, IScheduledTask, IProblemDesc> m_ExecuteLocallyFunctor;

        /// <summary>
        /// Registers with ISchedulerServicePoint a factory that wraps a functor in a new
        /// FunctorBasedTask.
        /// </summary>
        public static void Initialize()
        {
            ISchedulerServicePoint.SetTaskCreator1(((Functor<IScheduler, IScheduledTask, IProblemDesc> f) => new FunctorBasedTask(f)));
        }

        public FunctorBasedTask(Functor<IScheduler, IScheduledTask, IProblemDesc> executeLocallyFunctor)
        {
            m_ExecuteLocallyFunctor = executeLocallyFunctor;
        }

        public override IProblemDesc ExecuteLocally(IScheduler scheduler, IScheduledTask scheduledTask)
        {
            return m_ExecuteLocallyFunctor(scheduler, scheduledTask);
        }
    }
}
