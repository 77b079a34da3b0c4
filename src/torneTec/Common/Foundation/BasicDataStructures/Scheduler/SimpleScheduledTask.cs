/*
 * Records whether a wrapped task has started and finished, and collects callbacks that run once
 * when it finishes. AddCallback and SetFinished share the lock on the instance, so a callback is
 * either stored before the finish or refused afterwards. In the second case AddCallback returns
 * true and the caller has to react itself, because the callback is never stored.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Scheduler
{
	public class SimpleScheduledTask : ScheduledTaskBase
	{
		private bool started = false;
		private bool finished = false;
		private ITask task = null;
		private IList<VoidFunctor<IScheduler, IScheduledTask>> callbacks = null;

		public void SetStarted()
		{
			this.started = true;
		}

		public void SetFinished(IScheduler scheduler)
		{
			IList<VoidFunctor<IScheduler, IScheduledTask>> toCache;
			// Takes the list and clears it under the lock, so each stored callback runs only once
			// and any later AddCallback sees finished set.
			lock (this)
			{
				this.finished = true;
				toCache = callbacks;
				this.callbacks = null; // clear
			}

			// The callbacks run outside the lock, so long callback work does not keep other
			// threads out of AddCallback.
			if (toCache != null) {
				foreach (VoidFunctor<IScheduler, IScheduledTask>
					functor in toCache) {
					try {
						functor(scheduler, this);
					} catch
						// if exception is thrown, we just ignore it ...
					{
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the task has already finished; the callback is then not stored and
		/// will never run from here.
		/// </summary>
		public bool AddCallback(VoidFunctor<IScheduler,
			IScheduledTask> f)
		{
			lock (this) {
				if (finished)
					return true;
				if (callbacks == null)
					callbacks =
						new List<VoidFunctor<IScheduler,
						IScheduledTask>>();
				callbacks.Add(f);
			}
			return false;
		}

		public SimpleScheduledTask(ITask task)
		{
			this.task = task;
		}

		public override bool Started
		{
			get { return this.started; }
		}

		public override bool Finished
		{
			get { return this.finished; }
		}

		public override ITask Task
		{
			get { return this.task; }
		}
	}
}
