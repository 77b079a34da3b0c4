using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.SchedulerResource;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.Common.Foundation.BasicDataStructures.Scheduler
{
    /// <summary>
    /// A simple scheduler for SimpleScheduledTasks.
    /// For parallelism, specify free resources.
    /// </summary>
    public class SimpleScheduler: SchedulerBase
    {
        /// <summary>
        /// Maximum number of parallel tasks on all SimpleSchedulers in this application.
        /// </summary>
        public static int MaxParallelOnScheduler
        {
            // Read without taking the type lock, so a value being raised by another scheduler at
            // the same moment may not be seen yet.
            get
            {
                return s_MaxParallel;
            }
        }
        /// <summary>
        /// Task managemente
        /// </summary>
        private class TaskDescription
        {
            /// <summary>
            /// Set once when the task is queued and never changed afterwards.
            /// </summary>
            public SimpleScheduledTask scheduledTask;
            public int priority;
            /// <summary>
            /// Stays null until TryRunTask takes a resource for the task.
            /// </summary>
            public ISchedulerResource resource;

            public TaskDescription(SimpleScheduledTask scheduledTask, int priority)
            {
                this.scheduledTask = scheduledTask;
                this.priority = priority;
            }
        }

        /// <summary>
        /// Every method that touches the queue, the counters or the resource set locks on this one
        /// object, so they cannot interleave.
        /// </summary>
        private object lockObject; // just for Monitor-Sync

        // resources 

        /// <summary>
        /// too allow not to change the event-pointer space it is fixed to AddSet
        /// </summary>
        private IReadSet<ISchedulerResource> availableResources;
        private bool isRegisteredOnAvailableResourcesEvent;
        /// <summary>
        /// Takes the resources out while tasks run and puts them back when they finish; with the
        /// int constructor it is the same set as availableResources.
        /// </summary>
        private IChangeSet<ISchedulerResource> availableResourcesSetter; // should be idempotent.
        /// <summary>
        /// Picks one resource from the set offered for a task; it is only called while that set has
        /// at least one element.
        /// </summary>
        private Functor<IScheduledTask, IReadSet<ISchedulerResource>, ISchedulerResource> resourceChooser;

        // simple statistics
        private int currentParallel;

        private int maxParallel; // reached parallel tasks for this object.
        private static int s_MaxParallel; // reached parallel tasks for the whole process

        private long finishedTasks;


        /// <summary>
        /// Returns false with a null description when nothing is pending, so TryRunTask can stop
        /// its loop.
        /// </summary>
        private FunctorO<TaskDescription, bool> hasTaskFunctor; // fetches from queue or stack.
        private VoidFunctor<TaskDescription> addTaskFunctor;

        private bool HasTask(out TaskDescription tD)
        {
            return hasTaskFunctor(out tD);
        }

        private void AddTask(TaskDescription tD)
        {
            addTaskFunctor(tD);
        }

        /// <summary>
        /// Callers hold lockObject. The type lock is taken only when this scheduler reaches a new
        /// maximum, so the shared maximum can only grow. For example, if this scheduler reaches 3
        /// while another has set 5, the shared value stays 5.
        /// </summary>
        private void IncreaseCurrentParallel()
        {
            currentParallel++;
            if (currentParallel > maxParallel)
            {
                maxParallel = currentParallel;
                lock (typeof(SimpleScheduler))
                {
                    if (s_MaxParallel < maxParallel)
                    {
                        s_MaxParallel = maxParallel;
                    }
                }
            }
        }

        #region Construction

        /// <summary>
        /// Initializes functions and variables
        /// </summary>
        /// <param name="lifo"></param>
        /// <param name="availableResources"></param>
        /// <param name="availableResourcesSetter"></param>
        /// <param name="resourceChooser"></param>
        public void Init(bool lifo, IReadSet<ISchedulerResource> availableResources, IChangeSet<ISchedulerResource> availableResourcesSetter, Functor<IScheduledTask, IReadSet<ISchedulerResource>, ISchedulerResource> resourceChooser)
        {
            // The default chooser takes the resource at index 0 of the set.
            if (resourceChooser == null)
            {
                resourceChooser = (sT, rS) => rS.AccessIndex(0);
            }
            lockObject = new object();
            this.availableResources = availableResources;
            this.availableResourcesSetter = availableResourcesSetter;
            this.resourceChooser = resourceChooser;
            if (lifo)
            {
                // SimpleScheduledTask's are pushed and popped to/from a stack
                Stack<TaskDescription> stackedTasks = new Stack<TaskDescription>();
                // The stack is captured by both closures, so it is only reachable through them and
                // the choice of order is fixed for the object's lifetime.
                hasTaskFunctor = (out TaskDescription tD) =>
                {
                    if (stackedTasks.Count < 1)
                    {
                        tD = null;
                        return false;
                    }
                    tD = stackedTasks.Pop();
                    return true;
                };

                addTaskFunctor = (tD) =>
                {
                    stackedTasks.Push(tD);
                };

            }
            else
            {
                // SimpleScheduledTask's are pushed and popped to/from a queue
                Queue<TaskDescription> queuedTasks = new Queue<TaskDescription>();
                hasTaskFunctor = (out TaskDescription tD) =>
                {
                    if (queuedTasks.Count < 1)
                    {
                        tD = null;
                        return false;
                    }
                    tD = queuedTasks.Dequeue();
                    return true;
                };

                addTaskFunctor = (tD) =>
                {
                    queuedTasks.Enqueue(tD);
                };
            }
        }

        /// <summary>
        /// Maximum number of parallel tasks reached on this scheduler.
        /// </summary>
        public int MaxParallel
        {
            get
            {
                return maxParallel;
            }
        }

        /// <summary>
        /// Number of tasks currently running on this scheduler.
        /// </summary>
        public int CurrentlyRunning
        {
            get
            {
                return currentParallel;
            }
        }

        /// <summary>
        /// Number of tasks finished on this scheduler.
        /// </summary>
        public long FinishedTasks
        {
            get
            {
                return finishedTasks;
            }
        }

        /// <summary>
        /// Initializes this SimpleScheduler as spaecified.
        /// </summary>
        /// <param name="lifo">If SimpleScheduledTask's are polled first in last out. Otherwise in first out.</param>
        /// <param name="availableResources">Available resources for added task.</param>
        /// <param name="availableResourcesSetter">Needed to modify available resources.</param>
        /// <param name="resourceChooser">Chooses the resources for an added task.</param>
        public SimpleScheduler(bool lifo, IReadSet<ISchedulerResource> availableResources, IChangeSet<ISchedulerResource> availableResourcesSetter, Functor<IScheduledTask, IReadSet<ISchedulerResource>, ISchedulerResource> resourceChooser)
        {
            Init( lifo,  availableResources,  availableResourcesSetter,  resourceChooser);
        }
        /// <summary>
        /// Initializes this SimpleScheduler as spaecified. Uses ThreadSchedulerResource for including multiple threads.
        /// </summary>
        /// <param name="lifo">If SimpleScheduledTask's are polled first in last out. Otherwise in first out.</param>
        /// <param name="maxThreads">Number of usable threads.</param>
        public SimpleScheduler(bool lifo, int maxThreads)
        {
            // Builds one ThreadSchedulerResource for each thread, so at most maxThreads tasks run
            // at the same time. A value of zero or less leaves the set empty and no task is ever
            // started.
            Set<ISchedulerResource> forAvailable = new Set<ISchedulerResource>();
            for(int i = 0; i < maxThreads; i++)
            {
                forAvailable.Add(new ThreadSchedulerResource());
            }
            Functor<IScheduledTask, IReadSet<ISchedulerResource>, ISchedulerResource> resourceChooser = (sT, rS) => rS.AccessIndex(0);
            Init(lifo, forAvailable, forAvailable, resourceChooser);
        }

        #endregion

        #region Eventing
        private void AvailableResourcesChanged(IReadSet<ISchedulerResource> sender, ReadSetChangedEventArgs<ISchedulerResource> eA)
        {
            // Raised whenever the resource set changes, including when a finished task hands its
            // resource back, so a task that is waiting can start.
            lock (lockObject)
            {
                TryRunTask();
            }
        }
        private void EnsureListeningToEvent()
        {
            lock (lockObject)
            {
                if (isRegisteredOnAvailableResourcesEvent)
                {
                    return;
                }
                // The flag makes sure the handler is attached only once; without it one change
                // would call TryRunTask several times.
                availableResources.Changed += AvailableResourcesChanged;
                isRegisteredOnAvailableResourcesEvent = true;
            }
        }
        private void EnsureNotListeningToEvent()
        {
            lock (lockObject)
            {
                if (!isRegisteredOnAvailableResourcesEvent)
                {
                    return;
                }
                availableResources.Changed -= AvailableResourcesChanged;
                isRegisteredOnAvailableResourcesEvent = false;
            }
        }
        /// <summary>
        /// Called by the resource when the task ends. The task is marked finished before the
        /// resource goes back, so its callbacks run before the Changed event starts the next task.
        /// </summary>
        private void ResourceCompleted(IScheduler scheduler, ISchedulerResource schedulerResource, IScheduledTask sT)
        {

            SimpleScheduledTask sTc = (SimpleScheduledTask) sT;
            lock (lockObject)
            {
                sTc.SetFinished(this);
                currentParallel -= 1;
                finishedTasks += 1;
                // Adding the resource raises Changed, and that starts the next waiting task,
                // possibly on this same thread inside this lock.
                availableResourcesSetter.BeginTransaction(false);
                availableResourcesSetter.Add(schedulerResource); // returning free resource
                availableResourcesSetter.EndTransaction();
            }
        }

        #endregion
        private void TryRunTask()
        {
            lock (lockObject)
            {
                // The handler is detached first, so removing a resource below does not call
                // TryRunTask again while it is already running.
                EnsureNotListeningToEvent();
                TaskDescription tD;
                while (true)
                {
                    // When all resources are busy, the method listens for the set to change and
                    // resumes once a resource is returned. It does not listen when the queue is
                    // merely empty, because a new submission calls TryRunTask directly.
                    if (availableResources.Count == 0L)
                    {
                        EnsureListeningToEvent();
                        break;
                    }
                    if (!HasTask(out tD))
                    {
                        break;
                    }
                    ISchedulerResource cSRes = resourceChooser(tD.scheduledTask, availableResources);
                    tD.resource = cSRes;
                    availableResourcesSetter.BeginTransaction(false);
                    // The resource is removed before Apply, so it cannot be chosen again within
                    // this loop.
                    availableResourcesSetter.Remove(cSRes);
                    availableResourcesSetter.EndTransaction();
                    SimpleScheduledTask cSElem = tD.scheduledTask;
                    // The count is raised before Apply because the task may finish, and
                    // ResourceCompleted may lower the count, before Apply returns.
                    IncreaseCurrentParallel();
                    cSRes.Apply(this, cSElem, ResourceCompleted);
                    cSElem.SetStarted();
                }
            }
        }

        private void AddTaskAndTryRun(SimpleScheduledTask sT, ITask task, int priority)
        {
            lock (lockObject)
            {
                SimpleScheduledTask cST = (SimpleScheduledTask)sT;
                // Priority is stored with the task, but the order in which tasks are taken depends
                // only on the stack or queue.
                AddTask(new TaskDescription(cST, priority));
                TryRunTask();
            }
        }

        /// <summary>
        /// Submits a task to be executed.
        /// </summary>
        /// <param name="task">The task. Expedient execute function is expected.</param>
        /// <param name="priority">Task priority</param>
        /// <param name="predecessors">Predecessors, can be null.</param>
        /// <param name="callback">Called after execute function returned.</param>
        /// <returns></returns>
        public override IScheduledTask SubmitTask(ITask task, int priority, IEnumerable<IScheduledTask> predecessors, VoidFunctor<IScheduler, IScheduledTask> callback)
        {
            SimpleScheduledTask sT = new SimpleScheduledTask(task);
            if (callback != null)
            {
                sT.AddCallback(callback);
            }
            if (predecessors != null)
            {
                VoidFunctor<IScheduler, IScheduledTask> voidCB = null;
                // Counts only the predecessors that have not finished. This one shared callback is
                // registered on each of them.
                int waitCounter = 0; // number of predecessors, which are not finished
                object waitCounterLock = new object();
                // The counter lock is held for the whole loop, so a predecessor that finishes
                // during the loop blocks in the callback until counting is complete. This stops
                // the count from dropping to zero too early.
                lock (waitCounterLock)
                {
                    foreach (IScheduledTask eP in predecessors)
                    {
                        SimpleScheduledTask cEp = (SimpleScheduledTask)eP;
                        if (voidCB == null)
                        {
                            // Runs once per predecessor as each one finishes; when the last of
                            // them finishes, the count reaches zero and the task is queued.
                            voidCB = (param0, param1) =>
                            {
                                lock (waitCounterLock)
                                {
                                    waitCounter--;
                                    if (waitCounter <= 0)
                                    {
                                        AddTaskAndTryRun(sT, task, priority);
                                    }
                                }
                            };
                        }
                        if (!cEp.AddCallback(voidCB)) // returns true if already finished
                        {
                            waitCounter++;
                        }
                    }
                    // If every predecessor had already finished, or the sequence was empty, the
                    // task is queued right away below.
                    if (waitCounter > 0) // defer execution until all predecessors finished
                    {
                        return sT;
                    }
                }
            }
            AddTaskAndTryRun(sT, task, priority);
            return sT;
        }

    }
}
