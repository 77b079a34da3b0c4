/*
 * Builds scheduler tasks through one registered creator delegate and adds extension overloads for
 * submitting plain callbacks. SetTaskCreator1 must run before any CreateTask or SubmitTask call,
 * because CreateTask invokes the stored creator directly and invoking a null delegate throws
 * NullReferenceException. Each SubmitTask overload wraps the callback into a task and supplies 0
 * or null for the priority, predecessors and completion callback it omits.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    using System.Collections.Generic;

    public static class ISchedulerServicePoint
    {
        static IEnumerable<IScheduledTask> emtpyScheduledTaskList = new IScheduledTask[0];

        static Functor<Functor<IScheduler, IScheduledTask, IProblemDesc>, ITask> s_TaskCreator1;

        public static void SetTaskCreator1(Functor<Functor<IScheduler, IScheduledTask, IProblemDesc>, ITask> creator)
        {
            s_TaskCreator1 = creator;
        }

        public static ITask CreateTask(Functor<IScheduler, IScheduledTask, IProblemDesc> localExecution)
        {
            return s_TaskCreator1(localExecution);
        }

        public static ITask CreateTask(VoidFunctor<IScheduler, IScheduledTask> localExecution)
        {
            // Adapts a callback that has no result to the creator's signature by always returning
            // null as the IProblemDesc result.
            Functor<IScheduler, IScheduledTask, IProblemDesc> functor =
                delegate(IScheduler scheduler, IScheduledTask scheduledTask)
                    {  // adapt localExecution
                        localExecution(scheduler, scheduledTask);
                        return null;
                    };
            return CreateTask(functor);
        }

        public static IScheduledTask SubmitTask(this IScheduler scheduler,
            VoidFunctor<IScheduler, IScheduledTask> f)
        {
            // Priority 0, with no predecessors and no completion callback.
            return scheduler.SubmitTask(CreateTask(f),
                0, null, null);
        }

        public static IScheduledTask SubmitTask(this IScheduler scheduler,
            VoidFunctor<IScheduler, IScheduledTask> f,
            int priority)
        {
            return scheduler.SubmitTask(CreateTask(f),
                priority, null, null);
        }

        public static IScheduledTask SubmitTask(this IScheduler scheduler,
            VoidFunctor<IScheduler, IScheduledTask> f,
            int priority,
            IEnumerable<IScheduledTask> predecessors)
        {
            return scheduler.SubmitTask(CreateTask(f),
                priority, predecessors, null);
        }

        public static IScheduledTask SubmitTask(this IScheduler scheduler,
            VoidFunctor<IScheduler, IScheduledTask> f,
            int priority,
            IEnumerable<IScheduledTask> predecessors,
            VoidFunctor<IScheduler, IScheduledTask> callback)
        {
            return scheduler.SubmitTask(CreateTask(f),
                priority, predecessors, callback);
        }

        public static void SubmitTaskAndWait(this IScheduler scheduler,
            VoidFunctor<IScheduler, IScheduledTask> f,
            int priority,
            IEnumerable<IScheduledTask> predecessors)
        {
            // Blocks the caller by polling every millisecond until the scheduler invokes the
            // completion callback, which sets cont, so this returns only after that callback has
            // run; priority and predecessors are passed through unchanged.
            bool cont = false;
            VoidFunctor<IScheduler, IScheduledTask> syncFunctor =
                delegate(IScheduler scher, IScheduledTask st)
                    {
                        cont = true;
                    };
            SubmitTask(scheduler, f, priority, predecessors, syncFunctor);
            while (!cont)
                System.Threading.Thread.Sleep(1);
        }
    }
}
