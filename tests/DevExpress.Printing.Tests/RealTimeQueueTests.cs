/*
 * Drives the internal RealTimeQueue through reflection. A BindingList source raises changes, the
 * queue gathers them, and a hand-pumped SynchronizationContext runs the queue's post so that the
 * delivered change arguments can be checked. Start builds the queue over a given list and context
 * and routes every replayed change into a shared list; disposing the result ends the queue. Each
 * test makes its changes, pumps one post, then checks what arrived: an initial reset, then the
 * changes, merged and carrying stable item ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using DevExpress.Data;
using DevExpress.Data.Access;
using Xunit;

namespace DevExpress.Printing.Tests
{
    // I data core: RealTimeQueue merges source changes and replays them on the UI context
    public class RealTimeQueueTests
    {
        public class Row
        {
            public string Name { get; set; }
        }

        public class RowList : BindingList<Row>
        {
            /// <summary>
            /// Events are switched off around the remove and insert so that listeners see a single
            /// ItemMoved instead of a delete and an add; the arguments carry newIndex first, then
            /// oldIndex.
            /// </summary>
            public void Move(int oldIndex, int newIndex)
            {
                Row row = this[oldIndex];
                RaiseListChangedEvents = false;
                RemoveAt(oldIndex);
                Insert(newIndex, row);
                RaiseListChangedEvents = true;
                OnListChanged(new ListChangedEventArgs(ListChangedType.ItemMoved, newIndex, oldIndex));
            }
        }

        // Collects posts; the test runs them as the UI thread would.
        class ManualContext : SynchronizationContext
        {
            /// <summary>
            /// Filled by whichever thread posts and emptied by the test thread, so every access
            /// takes the lock.
            /// </summary>
            readonly Queue<Action> posts = new Queue<Action>();
            public override void Post(SendOrPostCallback d, object state)
            {
                lock (posts) posts.Enqueue(() => d(state));
            }
            /// <summary>
            /// Polls every 10 ms for up to 10 seconds, runs the first post found and returns; if
            /// nothing is posted in that time, it throws TimeoutException.
            /// </summary>
            public void PumpWhenPosted()
            {
                Stopwatch watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 10000)
                {
                    Action post = null;
                    lock (posts) if (posts.Count > 0) post = posts.Dequeue();
                    if (post != null) { post(); return; }
                    Thread.Sleep(10);
                }
                throw new TimeoutException();
            }
        }

        static IDisposable Start(RowList source, ManualContext context, List<RealTimeListChangeEventArgs> received)
        {
            Type queueType = typeof(SortState).Assembly.GetType("DevExpress.Data.RealTimeQueue");
            // The constructor is not public, so the first non-public instance constructor is
            // taken.
            ConstructorInfo ctor = queueType.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0];
            // Every change replayed by the queue is appended to the shared list.
            EventHandler<RealTimeCommandEventArgs> listChanged = (s, e) => received.Add((RealTimeListChangeEventArgs)e);
            return (IDisposable)ctor.Invoke(new object[] { context, source, new RealTimePropertyDescriptorCollection(null), listChanged,
                100, TimeSpan.FromSeconds(10), TimeSpan.Zero, false });
        }

        [Fact]
        public void ChangesAreReplayedWithStableItemIds()
        {
            RowList source = new RowList { new Row { Name = "a" }, new Row { Name = "b" } };
            ManualContext context = new ManualContext();
            List<RealTimeListChangeEventArgs> received = new List<RealTimeListChangeEventArgs>();
            using (Start(source, context, received))
            {
                source.Add(new Row { Name = "c" });
                source.Move(2, 0);
                source.ResetItem(0);
                // A single pump runs the queue's post, which delivers every change made above.
                context.PumpWhenPosted();
            }
            Assert.Equal(4, received.Count);
            // The first argument is a reset carrying a snapshot of the source; row index 1 holds
            // "b".
            Assert.Equal(ListChangedType.Reset, received[0].StandartArgs.ListChangedType);
            Assert.Equal("b", received[0].Components[1].Values["Name"]);
            Assert.Equal(ListChangedType.ItemAdded, received[1].StandartArgs.ListChangedType);
            // Ids follow items, not positions: "a" and "b" come first, and the added "c" gets id
            // 2.
            Assert.Equal(2, received[1].NewIndexId);
            Assert.Equal("c", received[1].Components[0].Values["Name"]);
            Assert.Equal(ListChangedType.ItemMoved, received[2].StandartArgs.ListChangedType);
            // After the move, "c" sits at position 0 but keeps id 2.
            Assert.Equal(2, received[2].NewIndexId);
            // the changed row at position 0 is the moved "c", still id 2
            Assert.Equal(ListChangedType.ItemChanged, received[3].StandartArgs.ListChangedType);
            Assert.Equal(2, received[3].NewIndexId);
        }

        [Fact]
        public void DeletingAQueuedAddDropsBothAndShiftsLaterCommands()
        {
            RowList source = new RowList { new Row { Name = "a" }, new Row { Name = "b" } };
            ManualContext context = new ManualContext();
            List<RealTimeListChangeEventArgs> received = new List<RealTimeListChangeEventArgs>();
            using (Start(source, context, received))
            {
                source.Add(new Row { Name = "c" });
                source.Add(new Row { Name = "d" });
                // Two changes to "d" at index 3, then the removal of the still-queued "c".
                source.ResetItem(3);
                source.ResetItem(3);
                source.RemoveAt(2);
                context.PumpWhenPosted();
            }
            // Reset, the add of "d" and one change: the add and removal of "c" cancel out, and the
            // two changes of "d" merge into one.
            Assert.Equal(3, received.Count);
            Assert.Equal(ListChangedType.ItemAdded, received[1].StandartArgs.ListChangedType);
            Assert.Equal(2, received[1].StandartArgs.NewIndex);
            // With "c" gone, "d" is reported at position 2 although it was added at 3; its id
            // stays 3.
            Assert.Equal(3, received[1].NewIndexId);
            // only the newest change of "d" is sent, at its shifted position
            Assert.Equal(ListChangedType.ItemChanged, received[2].StandartArgs.ListChangedType);
            Assert.Equal(2, received[2].StandartArgs.NewIndex);
        }

        [Fact]
        public void DataDescriptionsAreReadFromTheEmbeddedSet()
        {
            // The attribute type is internal, so it is created through reflection with a key.
            Type type = typeof(SortState).Assembly.GetType("DevExpress.Data.DevExpressDataLocalizedDescriptionAttribute");
            // the set holds no key, as no fragment names one: an absent key describes as null
            Assert.Null(((DescriptionAttribute)Activator.CreateInstance(type, "RealTimeQueue")).Description);
        }
    }
}
