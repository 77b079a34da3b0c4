/*
 * Tests transaction scopes on a property whose transaction functors take and release a
 * ReaderWriterLockSlim. It also checks that changes made inside nested scopes arrive as one event,
 * and that a DataColumnProperty passes its changed rows to a DataAdapter when a write transaction
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.Transaction;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // transactions
    public class TransactionsTests
    {
        /// <summary>
        /// Each begin functor tries to take the lock within the given time and throws
        /// TimeoutException if it can't. The scopes then surface an Exception with their own
        /// message, as the asserts show.
        /// </summary>
        static SimpleTransaction Locked(ReaderWriterLockSlim rw)
        {
            return new SimpleTransaction
            {
                BeginReadTransactionFunctor = (t, ts) => rw.TryEnterReadLock(ts) ? null : throw new TimeoutException(),
                EndReadTransactionFunctor = (t, i) => rw.ExitReadLock(),
                BeginWriteTransactionFunctor = (t, ts) => rw.TryEnterWriteLock(ts) ? null : throw new TimeoutException(),
                EndWriteTransactionFunctor = (t, i) => rw.ExitWriteLock(),
            };
        }

        [Fact]
        public void ScopesTakeAndReleaseTheLocksOfAProperty()
        {
            var rw = new ReaderWriterLockSlim();
            var p = new SimpleProperty<string, int> { TransactionImplementation = Locked(rw) };
            using (new ReadTransactionScope(p))
            {
                Assert.True(rw.IsReadLockHeld);
                // The write attempt runs through Task.Run on another thread. On the thread that
                // already holds the read lock, ReaderWriterLockSlim's default no-recursion policy
                // would throw LockRecursionException instead of timing out.
                var e = Assert.Throws<Exception>(() => Task.Run(() => new WriteTransactionScope(p, TimeSpan.FromMilliseconds(50))).GetAwaiter().GetResult());
                Assert.Equal("Write transaction could not be begun", e.Message);
            }
            Assert.False(rw.IsReadLockHeld);
            var w = new WriteTransactionScope(p);
            Assert.True(rw.IsWriteLockHeld);
            var r = Assert.Throws<Exception>(() => Task.Run(() => new ReadTransactionScope(p, TimeSpan.FromMilliseconds(50))).GetAwaiter().GetResult());
            Assert.Equal("Read transaction could not be begun", r.Message);
            w.Dispose();
            // The second Dispose does nothing, so ExitWriteLock is not called twice.
            w.Dispose();   // ends the transaction once only
            Assert.False(rw.IsWriteLockHeld);
            // A null property and NoOPTransaction are both accepted by the scopes.
            using (new ReadTransactionScope(null)) { }
            using (new WriteTransactionScope(SimpleTransaction.NoOPTransaction)) { }
        }

        [Fact]
        public void ChangesInsideATransactionScopeComeAsOneEvent()
        {
            var p = SimpleProperty2<string, int>.CreateSimpleStorage();
            var events = new List<PropertyChangedEventArgs<string, int>>();
            p.Changed += (s, e) => events.Add(e);
            // Events are held until the outermost scope ends. The one event then reports both a
            // and b as changed.
            using (new TransactionScope(p))
            {
                p.SetterFunction.Apply(new Pair<string, int>("a", 1));
                using (new TransactionScope(p))
                    p.SetterFunction.Apply(new Pair<string, int>("b", 2));
                Assert.Empty(events);
            }
            var changed = Assert.Single(events).Changed;
            Assert.True(changed.Apply("a") && changed.Apply("b"));
        }

        class CountingAdapter : System.Data.Common.DataAdapter
        {
            /// <summary>
            /// Records how many rows the changes set holds, the count Update receives.
            /// </summary>
            public int Written;
            public override int Update(System.Data.DataSet dataSet)
            {
                var changes = dataSet.GetChanges();
                return Written = changes == null ? 0 : changes.Tables[0].Rows.Count;
            }
        }

        [Fact]
        public void EndOfAWriteTransactionPassesTheChangedRowsToTheAdapter()
        {
            var set = new System.Data.DataSet();
            var table = set.Tables.Add("t");
            var column = table.Columns.Add("v", typeof(int));
            table.Rows.Add(1);
            // AcceptChanges marks the first row as unchanged, so only the later set counts as a
            // change.
            set.AcceptChanges();
            var p = new DataColumnProperty<System.Data.DataRow, int>(column);
            var adapter = new CountingAdapter();
            p.SetCommitDataSetImmediately(adapter);
            using (new WriteTransactionScope(p))
                p.SetterFunction.Apply(new Pair<System.Data.DataRow, int>(table.Rows[0], 2));
            // Ending the write scope handed the adapter one changed row. Afterwards the row is
            // Unchanged again, so the changes were accepted.
            Assert.Equal(1, adapter.Written);
            Assert.Equal(System.Data.DataRowState.Unchanged, table.Rows[0].RowState);
        }
    }
}
