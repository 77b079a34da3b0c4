/*
 * Buffers change notifications from a bound list on a background worker and replays them on a
 * SynchronizationContext in time-boxed batches. SourceListChanged turns each ListChanged event
 * into a typed command and queues it through EnqueueOutputItem. That command's double-dispatched
 * Add handler snapshots the item, keeps indexCache of stable item ids up to date, and cancels or
 * re-indexes queued commands that the new one supersedes. The worker thread in Run executes input
 * commands and, throttled by OutputRepostTimeout, posts ExecuteOutputItem, which drains the output
 * queue for up to OutputTimeout and schedules a repost if items remain. Past MaxQueueLength a
 * StopSendingCommand is inserted, and a StartSendingCommand follows once the queue empties.
 */
namespace DevExpress.Data {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Threading;
	using DevExpress.Data.Access;
	using DevExpress.Data.Utils;

	class RealTimeQueue : IRealTimeCommandProcessor, IDisposable {
		/// <summary>
		/// Volatile so the worker, the UI post and the repost work item see a stop without taking a
		/// lock; it is set only inside the outputQuery lock.
		/// </summary>
		volatile bool isStopped;
		readonly SynchronizationContext syncContext;
		readonly Queue<RealTimeCommand> inputQuery = new Queue<RealTimeCommand>();
		/// <summary>
		/// Replaced with a new instance on each WorkingThreadStart, so a HardReset drops every
		/// pending output command; guarded by locking the instance itself.
		/// </summary>
		QueueWithIndexing<RealTimeCommand> outputQuery;
		AutoResetEvent hasItemEvent;
		/// <summary>
		/// Threshold checked in CheckQueueLength before each output enqueue; once the count exceeds
		/// it, sending is paused until the queue drains to zero.
		/// </summary>
		public volatile int MaxQueueLength;
		readonly EventHandler<RealTimeCommandEventArgs> listChanged;

		/// <summary>
		/// Upper bound on how long one ExecuteOutputItem call keeps dequeuing on the
		/// synchronization context before yielding.
		/// </summary>
		public TimeSpan OutputTimeout;
		/// <summary>
		/// Minimum gap between UI posts in TryToUpdateUI, and the delay before a repost when
		/// ExecuteOutputItem leaves items behind.
		/// </summary>
		public TimeSpan OutputRepostTimeout;

		/// <summary>
		/// Maps each current source position to a stable id taken from itemIndex, so queued
		/// commands can refer to the same item after inserts, deletes and moves shift positions.
		/// </summary>
		List<long> indexCache;

		IBindingList source;
		readonly RealTimePropertyDescriptorCollection sourcePropertyDescriptorCollection;

		/// <summary>
		/// Next id to hand out; reset to zero only by a ResetCommand, so ids grow monotonically
		/// between resets.
		/// </summary>
		long itemIndex;
		/// <summary>
		/// True while an ExecuteOutputItem post is pending, so at most one post is outstanding at a
		/// time.
		/// </summary>
		bool hasPostedOutCommand;
		/// <summary>
		/// Tracks whether a StopSendingCommand has been queued without its matching
		/// StartSendingCommand.
		/// </summary>
		bool isStopSending;
		Stopwatch updateUIWatch = Stopwatch.StartNew();
		Thread workThread;
		bool useWeakEventHandler;
		ListChangedWeakEventHandler<RealTimeQueue> listChangedHandler;
		/// <summary>
		/// Created lazily once and cached so that the unsubscribe in WorkingThreadStop removes the
		/// very same delegate instance that was subscribed.
		/// </summary>
		ListChangedWeakEventHandler<RealTimeQueue> ListChangedHandler {
			get {
				if(listChangedHandler == null)
					listChangedHandler = new ListChangedWeakEventHandler<RealTimeQueue>(this, (owner, o, e) => owner.SourceListChanged(o, e));
				return listChangedHandler;
			}
		}

		internal RealTimeQueue(
			SynchronizationContext syncContext,
			IBindingList source,
			RealTimePropertyDescriptorCollection propertyDescriptorCollection,
			EventHandler<RealTimeCommandEventArgs> listChanged, int maxQueueLength,
			TimeSpan outputTimeout, TimeSpan outputRepostTimeout,
			bool useWeakEventHandler) {
			if(syncContext == null)
				throw new ArgumentNullException("syncContext");
			this.syncContext = syncContext;
			this.source = source;
			this.listChanged = listChanged;
			this.sourcePropertyDescriptorCollection = propertyDescriptorCollection;
			this.MaxQueueLength = maxQueueLength;
			this.OutputRepostTimeout = outputRepostTimeout;
			this.OutputTimeout = outputTimeout;
			this.useWeakEventHandler = useWeakEventHandler;
			// Starting the worker from the constructor also subscribes to the source and queues
			// the initial ResetCommand, so indexCache is populated before any change event
			// arrives.
			WorkingThreadStart();
		}

		/// <summary>
		/// Worker loop: wakes on hasItemEvent or after one second, drains the input queue by
		/// executing each command here on the worker thread, and gives TryToUpdateUI a chance after
		/// each command or after an idle wake.
		/// </summary>
		void Run() {
			try {
				// Without a source there is nothing to watch, so the thread ends at once.
				if(source == null) return;
				while(!isStopped) {
					hasItemEvent.WaitOne(1000);
					if(isStopped)
						return;
					bool hasNotUiChanges = false;
					RealTimeCommand command;
					while((command = DequeueInputItem()) != null) {
						hasNotUiChanges = true;
						if(!command.IsCanceled) {
							try {
								command.Accept(this);
							} catch(Exception ex) {
								// A failing command does not stop the loop; its exception is
								// stored on its event args instead.
								command.RealTimeCommandEventArgs.Error = ex;
							}
						}
						TryToUpdateUI();
					}
					// The idle path still calls TryToUpdateUI so output queued by
					// SourceListChanged, which only signals the event, gets posted.
					if(!hasNotUiChanges)
						TryToUpdateUI();
				}
			} catch { }
			// Any exception escaping the loop ends the thread; the event handle is closed once the
			// loop exits either way.
			hasItemEvent.Close();
		}
		public int InputCount() {
			lock(inputQuery)
				return inputQuery.Count;
		}
		int OutputCount() {
			lock(outputQuery)
				return outputQuery.Count;
		}
		/// <summary>
		/// Sums both queues under the outputQuery lock only; inputQuery.Count is read without its
		/// own lock.
		/// </summary>
		internal int GetQueueLength() {
			lock(outputQuery) {
				return outputQuery.Count + inputQuery.Count;
			}
		}
		RealTimeCommand DequeueInputItem() {
			lock(inputQuery) {
				if(inputQuery.Count == 0)
					return null;
				return inputQuery.Dequeue();
			}
		}
		/// <summary>
		/// Signals the worker after releasing the lock so it can dequeue right away.
		/// </summary>
		public void EnqueueInputItem(RealTimeCommand command) {
			lock(inputQuery)
				inputQuery.Enqueue(command);
			hasItemEvent.Set(); ;
		}
		/// <summary>
		/// Skips canceled commands so they never reach the UI; a null from Dequeue is treated as an
		/// empty queue and ends the loop.
		/// </summary>
		RealTimeCommand DequeueOutputItem() {
			lock(outputQuery) {
				RealTimeCommand command;
				do {
					command = outputQuery.Dequeue();
				} while(command != null && command.IsCanceled);
				return command;
			}
		}
		/// <summary>
		/// Runs under the outputQuery lock so CheckQueueLength and the typed Add handler see a
		/// stable queue; if the Add handler throws, the whole queue is rebuilt by HardReset instead
		/// of continuing with a possibly inconsistent indexCache.
		/// </summary>
		void EnqueueOutputItem(RealTimeCommand command) {
			lock(outputQuery) {
				if(isStopped)
					return;
				CheckQueueLength();
				try {
					command.Add(this);
				} catch {
					HardReset();
					return;
				}
			}
			hasItemEvent.Set();
		}
		/// <summary>
		/// Runs before the new command is added. Example: with MaxQueueLength 100 and 101 queued
		/// items, a StopSendingCommand is inserted and the flag set; later, when an enqueue finds
		/// the queue empty, a StartSendingCommand is queued ahead of the new command.
		/// </summary>
		void CheckQueueLength() {
			RealTimeCommand checkCommand = null;
			if(isStopSending) {
				if(outputQuery.Count == 0) {
					checkCommand = new StartSendingCommand();
					isStopSending = false;
				}
			} else if(outputQuery.Count > MaxQueueLength && !isStopSending) {
				checkCommand = new StopSendingCommand();
				isStopSending = true;
			}
			if(checkCommand != null)
				checkCommand.Add(this);
		}
		/// <summary>
		/// Throttle: the stopwatch restarts whenever the interval has passed, even if nothing ends
		/// up being posted; a post also needs no pending post and a non-empty output queue.
		/// </summary>
		void TryToUpdateUI() {
			if(updateUIWatch.Elapsed < OutputRepostTimeout)
				return;
			updateUIWatch.Reset();
			updateUIWatch.Start();
			if(hasPostedOutCommand)
				return;
			if(OutputCount() == 0)
				return;
			hasPostedOutCommand = true;
			syncContext.Post(ExecuteOutputItem, null);
		}
		/// <summary>
		/// Runs on the synchronization context; the do-while always handles at least one item, then
		/// stops on an empty queue or once OutputTimeout has elapsed.
		/// </summary>
		void ExecuteOutputItem(object obj) {
			Stopwatch watch = Stopwatch.StartNew();
			do {
				RealTimeCommand outputItem = DequeueOutputItem();
				if(outputItem == null) break;
				if(isStopped) return;
				outputItem.Accept(this);
			} while(watch.Elapsed < OutputTimeout);
			hasPostedOutCommand = false;
			if(OutputCount() > 0) {
				// The repost sleeps on a pool thread rather than reposting directly, which yields
				// the context for OutputRepostTimeout; it only wakes the worker, which then goes
				// through TryToUpdateUI.
				WaitCallback repost = (o) => {
					Thread.Sleep(OutputRepostTimeout);
					if(OutputCount() > 0 && !isStopped)
						hasItemEvent.Set();
				};
				ThreadPool.QueueUserWorkItem(repost);
			}
		}
		/// <summary>
		/// Handler for the source's ListChanged, run on whichever thread raised it; isStopped is
		/// checked again after taking SyncRoot because a stop may complete while this waits for the
		/// lock.
		/// </summary>
		void SourceListChanged(object sender, ListChangedEventArgs e) {
			if(isStopped) return;
			lock(source.SyncRoot) {
				if(isStopped) return;
				var args = new RealTimeListChangeEventArgs(sender, e);
				// The source's sort state is captured at event time and travels with the command
				// to the UI.
				args.SortState = new SortState(source);
				if(source == null) return;
				RealTimeListChangedCommand command;
				switch(e.ListChangedType) {
					case ListChangedType.Reset:
						command = new ResetCommand(args);
						break;
					case ListChangedType.ItemAdded:
						command = new ItemAddedCommand(args);
						break;
					case ListChangedType.ItemDeleted:
						command = new ItemDeletedCommand(args);
						break;
					case ListChangedType.ItemMoved:
						command = new ItemMovedCommand(args);
						break;
					case ListChangedType.ItemChanged:
						command = new ItemChangedCommand(args);
						break;
					case ListChangedType.PropertyDescriptorAdded:
						command = new PropertyDescriptorAddedCommand(args);
						break;
					case ListChangedType.PropertyDescriptorDeleted:
						command = new PropertyDescriptorDeletedCommand(args);
						break;
					case ListChangedType.PropertyDescriptorChanged:
						command = new PropertyDescriptorChangedCommand(args);
						break;
					default:
						// Any ListChangedType outside the eight handled ones is rejected with an
						// exception.
						throw new InvalidOperationException("ListChangedType");
				}
				EnqueueOutputItem(command);
			}
		}

		#region IRealTimeCommandProcessor Members
		/// <summary>
		/// NopCommand resolves to this overload, so it reaches the UI as nothing.
		/// </summary>
		void IRealTimeCommandProcessor.Accept(NopCommand command) { }
		/// <summary>
		/// Shared target for every list-changed command without a more specific Accept overload,
		/// such as ItemAdded or Reset; it forwards the snapshot args to the listChanged callback.
		/// </summary>
		void IRealTimeCommandProcessor.Accept(RealTimeListChangedCommand command) {
			if(listChanged == null) return;
			listChanged(this, command.Args);
		}
		/// <summary>
		/// AddIndexCommand has no Add override, so it only takes effect when it goes through the
		/// input queue, where Run calls this on the worker thread; the same holds for the sort and
		/// index commands below.
		/// </summary>
		void IRealTimeCommandProcessor.Accept(AddIndexCommand command) {
			if(source == null) return;
			source.AddIndex(command.Args.Property);
			listChanged(this, command.Args);
		}
		void IRealTimeCommandProcessor.Accept(ApplySortCommand command) {
			if(source == null) return;
			source.ApplySort(command.Args.Property, command.Args.Direction);
			listChanged(this, command.Args);
		}
		void IRealTimeCommandProcessor.Accept(RemoveIndexCommand command) {
			if(source == null) return;
			source.RemoveIndex(command.Args.Property);
		   listChanged(this, command.Args);
		}
		void IRealTimeCommandProcessor.Accept(RemoveSortCommand command) {
			if(source == null) return;
			source.RemoveSort();
		   listChanged(this, command.Args);
		}
		void IRealTimeCommandProcessor.Accept(StopSendingCommand command) {
			listChanged(this, command.Args);
		}
		void IRealTimeCommandProcessor.Accept(StartSendingCommand command) {
			listChanged(this, command.Args);
		}
		/// <summary>
		/// Snapshots every source item into proxies and rebuilds indexCache with fresh ids.
		/// Example: three items give ids 0, 1, 2 and leave itemIndex at 3. Queued list-changed
		/// commands are canceled with index -1, so ItemAdded cancellation skips its re-indexing
		/// pass.
		/// </summary>
		void IRealTimeCommandProcessor.Add(ResetCommand command) {
			var list = new List<RealTimeProxyForObject>();
			foreach(var component in source)
				list.Add(new RealTimeProxyForObject(component, sourcePropertyDescriptorCollection.GetPropertyDescriptorCollection(component)));
			command.Args.Components = list.ToArray();
			command.Args.NewIndexId = -1;
			indexCache.Clear();
			itemIndex = 0;
			for(int i = 0; i < list.Count; i++)
				indexCache.Add(itemIndex++);
			for(int i = 0; i < outputQuery.Count; i++)
				if(outputQuery[i] is RealTimeListChangedCommand)
					outputQuery[i].Cancel(this, -1);
			outputQuery.Enqueue(command);
		}
		/// <summary>
		/// Reads the added item from the source right away, under the SyncRoot held by
		/// SourceListChanged. Example: with three cached ids and NewIndex 5, the else branch pads
		/// positions 3, 4 and 5 with new ids, and the command takes the id at position 5.
		/// </summary>
		void IRealTimeCommandProcessor.Add(ItemAddedCommand command) {
			object component = source[command.Args.StandartArgs.NewIndex];
			command.Args.Components = new RealTimeProxyForObject[] { new RealTimeProxyForObject(component, sourcePropertyDescriptorCollection.GetPropertyDescriptorCollection(component)) };
			if(command.Args.StandartArgs.NewIndex < indexCache.Count) {
				indexCache.Insert(command.Args.StandartArgs.NewIndex, itemIndex++);
			} else {
				for(int i = indexCache.Count; i <= command.Args.StandartArgs.NewIndex; i++)
					indexCache.Add(itemIndex++);
			}
			command.Args.NewIndexId = indexCache[command.Args.StandartArgs.NewIndex];
			command.Args.OldIndexId = -1;
			outputQuery.Enqueue(command);
		}
		/// <summary>
		/// The id of the deleted position is read before the cache shifts left; the shift followed
		/// by removing the last entry drops exactly that position.
		/// </summary>
		void IRealTimeCommandProcessor.Add(ItemDeletedCommand command) {
			command.Args.NewIndexId = indexCache[command.Args.StandartArgs.NewIndex];
			command.Args.OldIndexId = -1;
			int i;
			for(i = command.Args.StandartArgs.NewIndex + 1; i < indexCache.Count; i++)
				indexCache[i - 1] = indexCache[i];
			indexCache.RemoveAt(indexCache.Count - 1);
			bool skip = false;
			bool continueRecanceling = true;
			// Scans newest to oldest for commands about the same id. Example: with [Added id7,
			// Changed id7] queued, Changed is canceled, then Added is canceled and the deletion is
			// not queued; a Moved of id7 found first stops this and the deletion is queued.
			for(int j = outputQuery.Count - 1; j >= 0; j--) {
				var queuedCommand = outputQuery[j] as RealTimeListChangedCommand;
				if(queuedCommand == null || queuedCommand.IsCanceled) continue;
				if(queuedCommand.Args.OldIndexId == command.Args.NewIndexId) {
					if(queuedCommand is ItemMovedCommand) {
						continueRecanceling = false;
						continue;
					}
				}
				if(queuedCommand.Args.NewIndexId == command.Args.NewIndexId) {
					if(queuedCommand is ItemMovedCommand) continue;
					if(queuedCommand is ItemAddedCommand) {
						if(!continueRecanceling) break;
						else skip = true;
					}
					outputQuery[j].Cancel(this, j);
					if(skip) break;
				}
			}
			if(!skip)
				outputQuery.Enqueue(command);
		}
		/// <summary>
		/// A move to the same position is dropped without being queued; both ids are set to the
		/// moving item's id, and the cache slice is rotated. Example: ids [10,11,12,13], move 3 to
		/// 1, gives [10,13,11,12].
		/// </summary>
		void IRealTimeCommandProcessor.Add(ItemMovedCommand command) {
			if(command.Args.StandartArgs.OldIndex == command.Args.StandartArgs.NewIndex)
				return;
			command.Args.NewIndexId = indexCache[command.Args.StandartArgs.OldIndex];
			command.Args.OldIndexId = indexCache[command.Args.StandartArgs.OldIndex];
			if(command.Args.StandartArgs.OldIndex > command.Args.StandartArgs.NewIndex) {
				long oldIndex = indexCache[command.Args.StandartArgs.OldIndex];
				for(int i = command.Args.StandartArgs.OldIndex - 1; i >= command.Args.StandartArgs.NewIndex; i--)
					indexCache[i + 1] = indexCache[i];
				indexCache[command.Args.StandartArgs.NewIndex] = oldIndex;
			} else {
				long oldIndex = indexCache[command.Args.StandartArgs.OldIndex];
				for(int i = command.Args.StandartArgs.OldIndex + 1; i <= command.Args.StandartArgs.NewIndex; i++)
					indexCache[i - 1] = indexCache[i];
				indexCache[command.Args.StandartArgs.NewIndex] = oldIndex;
			}
		   outputQuery.Enqueue(command);
		}
		/// <summary>
		/// The snapshot covers the whole item, or only the changed property when a descriptor is
		/// given. Queued changes for the same id are canceled: all of them for a whole-item change,
		/// or only those with the same descriptor otherwise.
		/// </summary>
		void IRealTimeCommandProcessor.Add(ItemChangedCommand command) {
			object component = source[command.Args.StandartArgs.NewIndex];
			if(command.Args.StandartArgs.PropertyDescriptor == null) {
				command.Args.Components = new RealTimeProxyForObject[] { new RealTimeProxyForObject(component, sourcePropertyDescriptorCollection.GetPropertyDescriptorCollection(component)) };
			} else {
				command.Args.Components = new RealTimeProxyForObject[] { new RealTimeProxyForObject(component, sourcePropertyDescriptorCollection.GetPropertyDescriptorCollection(component), command.Args.StandartArgs.PropertyDescriptor) };
			}
			command.Args.NewIndexId = indexCache[command.Args.StandartArgs.NewIndex];
			command.Args.OldIndexId = -1;
			if(command.Args.StandartArgs.PropertyDescriptor == null) {
				for(int i = 0; i < outputQuery.Count; i++) {
					var lastCommand = outputQuery[i] as ItemChangedCommand;
					if(lastCommand != null && lastCommand.Args.NewIndexId == command.Args.NewIndexId) {
						outputQuery[i].Cancel(this, i);
					}
				}
			} else {
				for(int i = 0; i < outputQuery.Count; i++) {
					var lastCommand = outputQuery[i] as ItemChangedCommand;
					if(lastCommand != null && lastCommand.Args.NewIndexId == command.Args.NewIndexId && lastCommand.Args.StandartArgs.PropertyDescriptor == command.Args.StandartArgs.PropertyDescriptor) {
						outputQuery[i].Cancel(this, i);
					}
				}
			}
			outputQuery.Enqueue(command);
		}
		void IRealTimeCommandProcessor.Add(PropertyDescriptorAddedCommand command) {
			outputQuery.Enqueue(command);
		}
		void IRealTimeCommandProcessor.Add(PropertyDescriptorDeletedCommand command) {
			outputQuery.Enqueue(command);
		}
		void IRealTimeCommandProcessor.Add(PropertyDescriptorChangedCommand command) {
			outputQuery.Enqueue(command);
		}
		/// <summary>
		/// Inserts the stop marker ahead of the first live queued list change that has a sender, or
		/// at the end if there is none, so the UI gets it before pending source changes.
		/// </summary>
		void IRealTimeCommandProcessor.Add(StopSendingCommand command) {
			int i = 0;
			for(; i < outputQuery.Count; i++) {
				var queuedCommand = outputQuery[i] as RealTimeListChangedCommand;
				if(queuedCommand != null && !queuedCommand.IsCanceled && queuedCommand.Args.Sender != null)
					break;
			}
			outputQuery.InsertAt(i, command);
		}
		void IRealTimeCommandProcessor.Add(StartSendingCommand command) {
			outputQuery.Enqueue(command);
		}
		/// <summary>
		/// Replays the later queued commands as if the canceled insert never happened, tracking in
		/// newIndex where the removed item would sit. Example: canceled add at 2, then Added at 5
		/// and Deleted at 1: the add moves to 4, then the delete below makes newIndex 1.
		/// </summary>
		void IRealTimeCommandProcessor.Cancel(ItemAddedCommand command, int indexOfCommand) {
			int newIndex = command.Args.StandartArgs.NewIndex;
			if(indexOfCommand < 0) return;
			for(int i = indexOfCommand + 1; i < outputQuery.Count; i++) {
				if(outputQuery[i].IsCanceled) continue;
				var checkedCommand = outputQuery[i] as RealTimeListChangedCommand;
				if(checkedCommand == null) continue;
				int oldIndex = checkedCommand.Args.StandartArgs.OldIndex;
				int checkedNewIndex = checkedCommand.Args.StandartArgs.NewIndex;
				switch(checkedCommand.Args.StandartArgs.ListChangedType) {
					case ListChangedType.ItemAdded: {
							if(checkedNewIndex <= newIndex)
								newIndex++;
							else
								checkedNewIndex--;
							break;
						}
					case ListChangedType.ItemDeleted: {
							if(checkedNewIndex < newIndex)
								newIndex--;
							else
								checkedNewIndex--;
							break;
						}
					// A change at the tracked position must belong to the canceled item's id, or
					// an exception is thrown; that change is canceled together with the add.
					case ListChangedType.ItemChanged: {
							if(checkedNewIndex == newIndex) {
								if(checkedCommand.Args.NewIndexId != command.Args.NewIndexId)
									throw new InvalidOperationException();
								outputQuery[i].Cancel(this, i);
							}
							if(checkedNewIndex > newIndex)
								checkedNewIndex--;
							break;
						}
					case ListChangedType.ItemMoved: {
							int sign = Math.Sign(oldIndex - checkedNewIndex);
							if(Extents.BetweenInner(newIndex, oldIndex, checkedNewIndex)) {
								if(newIndex < oldIndex)
									oldIndex--;
								if(newIndex < checkedNewIndex)
									checkedNewIndex--;
								newIndex += sign;
							} else {
								if(newIndex == oldIndex)
									throw new InvalidOperationException();
								if(oldIndex > newIndex)
									oldIndex--;
								if(checkedNewIndex > newIndex)
									checkedNewIndex--;
								else if(checkedNewIndex == newIndex) {
									newIndex += sign;
									checkedNewIndex += sign < 0 ? sign : 0;
								}
							}
							break;
						}
				}
				// Rewrites the later command's args only when one of its positions actually moved.
				if(oldIndex != checkedCommand.Args.StandartArgs.OldIndex || checkedNewIndex != checkedCommand.Args.StandartArgs.NewIndex)
					checkedCommand.Change(this, checkedNewIndex, oldIndex);
			}
		}
		#endregion

		/// <summary>
		/// Resets all queue state, subscribes before queuing the initial ResetCommand, and takes
		/// SyncRoot so no SourceListChanged call can run while the snapshot is taken, since it
		/// locks SyncRoot too.
		/// </summary>
		void WorkingThreadStart() {
			isStopSending = false;
			isStopped = false;
			hasItemEvent = new AutoResetEvent(false);
			indexCache = new List<long>();
			outputQuery = new QueueWithIndexing<RealTimeCommand>(20000);

			if(source != null) {
				if(useWeakEventHandler)
					source.ListChanged += this.ListChangedHandler.Handler;
				else
					source.ListChanged += this.SourceListChanged;
			}

			if(source != null)
			lock(source.SyncRoot) {
				EnqueueOutputItem(new ResetCommand(new SortState(source)));
			}
			workThread = new Thread(Run);
			workThread.IsBackground = true;
			workThread.Start();
		}
		/// <summary>
		/// Runs under the outputQuery lock, the same lock EnqueueOutputItem takes before checking
		/// isStopped, so no output enqueue can run concurrently. It also unsubscribes, clears
		/// source and joins the worker only when the worker's state reads Running.
		/// </summary>
		void WorkingThreadStop() {
			lock(outputQuery) {
				if(isStopped) return;
				isStopped = true;
				hasItemEvent.Set();
				if(useWeakEventHandler)
					source.ListChanged -= this.ListChangedHandler.Handler;
				else
					source.ListChanged -= this.SourceListChanged;
				source = null;
				if(workThread != null && workThread.ThreadState == System.Threading.ThreadState.Running)
					workThread.Join();
			}
		}
		/// <summary>
		/// Takes SyncRoot before WorkingThreadStop takes outputQuery, the same order
		/// SourceListChanged and HardReset use.
		/// </summary>
		internal void Stop() {
			lock(source.SyncRoot) {
				WorkingThreadStop();
			}
		}
		void IDisposable.Dispose() {
			Stop();
		}
		/// <summary>
		/// Setting the flag makes CheckQueueLength queue a StartSendingCommand once the output
		/// queue is next found empty.
		/// </summary>
		internal void ForceReset() {
			EnqueueOutputItem(new StopSendingCommand());
			isStopSending = true;
		}
		/// <summary>
		/// The source is saved across WorkingThreadStop because that method clears it; the restart
		/// builds a new output queue, cache and worker and queues a fresh ResetCommand, while
		/// inputQuery keeps its contents.
		/// </summary>
		internal void HardReset() {
			if(source == null) return;
			lock(source.SyncRoot) {
				var temp = source;
				WorkingThreadStop();
				source = temp;
				WorkingThreadStart();
			}
		}
	}

	/// <summary>
	/// Double dispatch base: Accept executes a command against the processor, Add registers it in
	/// the processor's output queue, and the base Add does nothing.
	/// </summary>
	abstract class RealTimeCommand {
		readonly bool cancelAble;
		protected readonly RealTimeCommandEventArgs args;
		bool isCanceled;

		internal abstract void Accept(IRealTimeCommandProcessor processor);
		internal RealTimeCommandEventArgs RealTimeCommandEventArgs { get { return args; } }

		internal bool IsCanceled {
			get { return isCanceled; }
		}
		internal virtual void Add(IRealTimeCommandProcessor processor) { }
		/// <summary>
		/// Canceling is refused for commands built as non-cancelable, for those with a null sender,
		/// such as the initial reset or stop marker, and for those whose sender is an
		/// AutoResetEvent.
		/// </summary>
		internal virtual void Cancel(IRealTimeCommandProcessor processor, int indexOfCommand) {
			if(!cancelAble || RealTimeCommandEventArgs.Sender == null || RealTimeCommandEventArgs.Sender is AutoResetEvent) return;
			isCanceled = true;
		}
		internal RealTimeCommand(RealTimeCommandEventArgs args, bool cancelAble) {
			this.args = args;
			this.cancelAble = cancelAble;
		}
	}
	class RealTimeListChangedCommand : RealTimeCommand {
		internal RealTimeListChangeEventArgs Args { get { return args as RealTimeListChangeEventArgs; } }
		internal RealTimeListChangedCommand(RealTimeListChangeEventArgs args, bool cancelAble) : base(args, cancelAble) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		/// <summary>
		/// With a property descriptor the rebuilt args keep the descriptor and drop oldIndex;
		/// otherwise both indices are carried.
		/// </summary>
		internal virtual void Change(IRealTimeCommandProcessor processor, int newIndex, int oldIndex) {
			if(Args.StandartArgs.PropertyDescriptor != null)
				Args.StandartArgs = new ListChangedEventArgs(Args.StandartArgs.ListChangedType, newIndex, Args.StandartArgs.PropertyDescriptor);
			else
				Args.StandartArgs = new ListChangedEventArgs(Args.StandartArgs.ListChangedType, newIndex, oldIndex);
		}
	}
	class AddIndexCommand : RealTimeCommand {
		internal AddIndexEventArgs Args { get { return args as AddIndexEventArgs; } }

		internal AddIndexCommand(AddIndexEventArgs args) : base(args, true) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
	}
	class ApplySortCommand : RealTimeCommand {
		internal ApplySortEventArgs Args { get { return args as ApplySortEventArgs; } }

		internal ApplySortCommand(ApplySortEventArgs args) : base(args, true) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
	}
	class RemoveIndexCommand : RealTimeCommand {
		internal RemoveIndexEventArgs Args { get { return args as RemoveIndexEventArgs; } }

		internal RemoveIndexCommand(RemoveIndexEventArgs args) : base(args, true) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
	}
	class RemoveSortCommand : RealTimeCommand {
		internal RemoveSortEventArgs Args { get { return args as RemoveSortEventArgs; } }

		internal RemoveSortCommand(object sender) : base(new RemoveSortEventArgs(sender), true) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
	}
	class ResetCommand : RealTimeListChangedCommand {
		internal ResetCommand(RealTimeListChangeEventArgs args) : base(args, true) { }
		/// <summary>
		/// A null sender makes this reset immune to Cancel, and -1 stands for no item index.
		/// </summary>
		internal ResetCommand(SortState sortState) : this(new RealTimeListChangeEventArgs(null, new ListChangedEventArgs(ListChangedType.Reset, -1))) { Args.SortState = sortState; }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
	}
	class ItemAddedCommand : RealTimeListChangedCommand {
		internal ItemAddedCommand(RealTimeListChangeEventArgs args) : base(args, true) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
		/// <summary>
		/// The IsCanceled guard keeps the re-indexing pass in the processor from running twice for
		/// one command.
		/// </summary>
		internal override void Cancel(IRealTimeCommandProcessor processor, int indexOfCommand) {
			if(IsCanceled) return;
			base.Cancel(processor, indexOfCommand);
			processor.Cancel(this, indexOfCommand);
		}
	}
	class ItemDeletedCommand : RealTimeListChangedCommand {
		internal ItemDeletedCommand(RealTimeListChangeEventArgs args) : base(args, true) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
	}
	class ItemMovedCommand : RealTimeListChangedCommand {
		internal ItemMovedCommand(RealTimeListChangeEventArgs args) : base(args, true) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
	}
	class ItemChangedCommand : RealTimeListChangedCommand {
		internal ItemChangedCommand(RealTimeListChangeEventArgs args) : base(args, true) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
	}
	class PropertyDescriptorAddedCommand : RealTimeListChangedCommand {
		/// <summary>
		/// Built with cancelAble false, so later commands never cancel or fold these descriptor
		/// changes.
		/// </summary>
		internal PropertyDescriptorAddedCommand(RealTimeListChangeEventArgs args) : base(args, false) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
	}
	class PropertyDescriptorDeletedCommand : RealTimeListChangedCommand {
		internal PropertyDescriptorDeletedCommand(RealTimeListChangeEventArgs args) : base(args, false) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
	}
	class PropertyDescriptorChangedCommand : RealTimeListChangedCommand {
		internal PropertyDescriptorChangedCommand()
			: base(new RealTimeListChangeEventArgs(null, new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, -1)), false) { }
		internal PropertyDescriptorChangedCommand(RealTimeListChangeEventArgs args) : base(args, false) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
	}
	class NopCommand : RealTimeListChangedCommand {
		/// <summary>
		/// An ItemChanged-typed placeholder at index -1 whose Accept does nothing.
		/// </summary>
		internal NopCommand(object sender) : base(new RealTimeListChangeEventArgs(sender, new ListChangedEventArgs(ListChangedType.ItemChanged, -1)), true) { }
		internal NopCommand(RealTimeListChangeEventArgs args) : base(args, true) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
	}
	class StopSendingCommand : RealTimeCommand {
		internal StopSendingEventArgs Args { get { return args as StopSendingEventArgs; } }

		/// <summary>
		/// A null sender and cancelAble false keep this marker from ever being canceled.
		/// </summary>
		internal StopSendingCommand() : base(new StopSendingEventArgs(null), false) { }

		internal override void Accept(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Accept(this);
		}
		internal override void Add(IRealTimeCommandProcessor processor) {
			if(processor == null) return;
			processor.Add(this);
		}
	}
}
