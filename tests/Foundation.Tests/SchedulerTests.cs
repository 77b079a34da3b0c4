/*
 * Checks the simple scheduler: tasks share a fixed number of threads, a task with predecessors
 * runs after them, and with LIFO order the last queued task is taken first. Logs are locked
 * because tasks append to them from worker threads.
 */
using System.Collections.Generic;
using System.Threading;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Scheduler;
using torneTec.Common.Foundation.BasicDataStructures.Task;
using Xunit;

namespace Foundation.Tests
{
    // scheduler and tasks
    public class SchedulerTests
    {
        [Fact]
        public void TasksRunOnThreadResourcesAfterTheirPredecessors()
        {
            FunctorBasedTask.Initialize();
            // false asks for FIFO order and 2 for the thread count, which MaxParallel reports
            // back.
            var s = new SimpleScheduler(false, 2);
            var log = new List<string>();
            VoidFunctor<IScheduler, IScheduledTask> step(string n) => (sch, t) => { Thread.Sleep(30); lock (log) log.Add(n); };
            IScheduledTask a = s.SubmitTask(step("a")), b = s.SubmitTask(step("b")), c = s.SubmitTask(step("c"));
            // last depends on a, b and c, so it logs fourth, and this call returns only after it
            // has run.
            s.SubmitTaskAndWait(step("last"), 0, new[] { a, b, c });
            Assert.Equal("last", log[3]);
            Assert.True(a.Started && a.Finished && c.Finished);
            Assert.Equal(2, s.MaxParallel);
            // The finished count may lag the wait, so the test spins before checking that nothing
            // is running.
            SpinWait.SpinUntil(() => s.FinishedTasks == 4, 1000);
            Assert.Equal(0, s.CurrentlyRunning);
        }

        [Fact]
        public void LifoTakesTheLastQueuedTaskFirstAndFinishedPredecessorsDoNotHold()
        {
            FunctorBasedTask.Initialize();
            var s = new SimpleScheduler(true, 1);
            var log = new List<int>();
            // first holds the only thread for 100 ms while the three others queue up.
            var first = s.SubmitTask((x, t) => Thread.Sleep(100));
            for (int i = 1; i <= 3; i++) { int n = i; s.SubmitTask((x, t) => { lock (log) log.Add(n); }); }
            // queued when 'first' finishes, so it lies on top of the stack
            s.SubmitTaskAndWait((x, t) => { lock (log) log.Add(9); }, 0, new[] { first });
            s.SubmitTaskAndWait((x, t) => { }, 0, new[] { first });
            Assert.True(SpinWait.SpinUntil(() => s.FinishedTasks == 6, 1000));
            // 9 runs first, then the queued tasks from the top of the stack; the empty task adds
            // nothing to the log.
            Assert.Equal(new[] { 9, 3, 2, 1 }, log);
        }
    }
}
