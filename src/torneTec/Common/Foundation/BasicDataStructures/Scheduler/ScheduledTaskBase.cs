namespace torneTec.Common.Foundation.BasicDataStructures.Scheduler
{
    using System.Linq;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;

    /// <summary>
    /// Derived from scheduled task
    /// </summary>
    public abstract class ScheduledTaskBase : IScheduledTask
    {
        /// <exclude/>
        public abstract bool Started { get; }

        /// <exclude/>
        public abstract bool Finished { get; }

        /// <exclude/>
        public abstract ITask Task { get; }
    }
}
