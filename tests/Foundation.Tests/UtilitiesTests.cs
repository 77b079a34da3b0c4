/*
 * Exercises the foundation helpers through xUnit facts: file copy and delete, external commands
 * with a timeout, stopwatch sections, argument splitting, generic arithmetic, comparers,
 * asynchronous delegate calls, priority queues, visitors and a bounded history. The file and
 * command facts pass a SimpleSteerer whose ErrorFunctor appends each reported message to a list.
 * Their assertions can then check both the results and the exact order of reported errors. The
 * command facts start /bin/sh and /bin/sleep, so they need a Unix-like host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructures.Generator;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.PriorityQueue;
using torneTec.Common.Foundation.BasicDataStructures.Steerer;
using torneTec.Common.Foundation.BasicDataStructures.Visitor;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.GraphAlgorithms;
using torneTec.Common.Foundation.Misc;
using Xunit;

namespace Foundation.Tests
{
    // utilities
    public class UtilitiesTests
    {
        /// <summary>
        /// Builds root/src/sub/b.txt under a GUID-named folder beside the test binaries and copies
        /// src into dst, expecting the nested file to arrive. Copying a missing file must return
        /// null and report exactly one error. Deleting root must remove the whole tree.
        /// </summary>
        [Fact]
        public void FileHelperCopiesATreeAndDeletesIt()
        {
            // FileHelper joins paths with '\\': run with MONO_IOMAP=all (as the README's command does).
            var errors = new List<string>();
            // The functor gets three arguments; only the second, which carries the message text
            // checked below, is recorded.
            var s = new SimpleSteerer { ErrorFunctor = (p, n, a) => errors.Add(n) };
            var root = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Guid.NewGuid().ToString()));
            DirectoryInfo src = FileHelper.CreateDirectoryInfo(s, root, "src");
            File.WriteAllText(FileHelper.CreateFileInfo(s, FileHelper.CreateDirectoryInfo(s, src, "sub"), "b.txt").FullName, "b");
            DirectoryInfo dst = FileHelper.CreateDirectoryInfo(s, false, root, "dst");
            FileHelper.CopyDirectory(s, src, dst);
            Assert.Equal("b", File.ReadAllText(Path.Combine(root.FullName, "dst", "sub", "b.txt")));
            // "none" was never created, so CopyFile reports through the steerer and returns null
            // instead of throwing.
            Assert.Null(FileHelper.CopyFile(s, new FileInfo(Path.Combine(root.FullName, "none")), dst));
            Assert.Equal(new[] { "File to copy does not exist" }, errors);
            Assert.True(FileHelper.DeleteDirectory(s, root));
            Assert.False(Directory.Exists(root.FullName));
        }

        /// <summary>
        /// ExecuteCommand returns exit code, stdout and stderr in a Triple. With a 200 ms limit, a
        /// ten-second sleep must end with a nonzero code. A command that cannot be started throws
        /// rather than reporting.
        /// </summary>
        [Fact]
        public void ExecuteCommandGivesExitCodeAndOutputAndEndsAHungCommand()
        {
            var errors = new List<string>();
            var s = new SimpleSteerer { ErrorFunctor = (p, n, a) => errors.Add(n) };
            // The shell prints "out" to stdout and "err" to stderr, then exits with 3; Trim drops
            // the newline echo appends.
            Triple<int, string, string> r = ProcessHelper.ExecuteCommand(s, "/bin/sh", "-c \"echo out; echo err >&2; exit 3\"");
            Assert.Equal(3, r.First);
            Assert.Equal("out", r.Second.Trim());
            Assert.Equal("err", r.Third.Trim());
            var timed = WithTimeout(s, 200);
            Assert.NotEqual(0, ProcessHelper.ExecuteCommand(timed, "/bin/sleep", "10").First);
            // Both steerers share one ErrorFunctor, so this list holds the messages of both runs
            // in call order.
            Assert.Equal(new[] { "Command encountered a problem", "Terminating", "Command encountered a problem" }, errors);
            // Assert.Throws matches the exact type, so here and below the helpers must throw
            // System.Exception itself, not a subclass.
            Assert.Throws<Exception>(() => ProcessHelper.ExecuteCommand(s, "/no/such/command", ""));
        }

        /// <summary>
        /// Returns a new steerer that shares the caller's ErrorFunctor and answers the query
        /// waitForProcessMilliseconds with ms; any other query gets null.
        /// </summary>
        static ISteerer WithTimeout(SimpleSteerer s, int ms)
        {
            var t = new SimpleSteerer { ErrorFunctor = s.ErrorFunctor };
            t.AddQueryFunctor(n => n == "waitForProcessMilliseconds" ? (object)ms : null);
            return t;
        }

        /// <summary>
        /// Section a opens and closes inside top, and the shared stopwatch is used in two using
        /// blocks. Those two blocks are what give the count of 2. The XML written after Close must
        /// nest a under top.
        /// </summary>
        [Fact]
        public void StopwatchesMeasureSectionsAndRefuseWrongOrder()
        {
            var m = new StopwatchManager("top");
            m.StartSection("a");
            m.EndSection();
            for (int i = 0; i < 2; i++) using (m.StartSharedStopwatch("shared")) { }
            m.Close();
            Assert.Equal(2, m.GetSharedStopwatches().Single().NumberOfMeasurements);
            var sb = new StringBuilder();
            // The XmlWriter must be disposed before the StringBuilder is read, or buffered output
            // may be missing.
            using (var w = XmlWriter.Create(sb)) StopwatchManager.WriteInformationDefault(w, m);
            var doc = new XmlDocument();
            doc.LoadXml(sb.ToString());
            Assert.Equal("a", doc.SelectSingleNode("/Section[@Name='top']/Section/@Name").Value);
            // A standalone stopwatch refuses Stop before Start and a second Start while running.
            // After one Start/Stop pair, Measure adds a second measurement. The 15 ms bound on the
            // 20 ms sleep leaves slack for timer granularity.
            var sw = new StopwatchExtended(null);
            Assert.Throws<Exception>(() => sw.Stop());
            sw.Start();
            Assert.Throws<Exception>(() => sw.Start());
            sw.Stop();
            sw.Measure(() => Thread.Sleep(20));
            Assert.Equal(2, sw.NumberOfMeasurements);
            Assert.True(sw.Elapsed.TotalMilliseconds >= 15);
        }

        /// <summary>
        /// Test generator that returns n consecutive integers from args[0]; for example, n = 2 with
        /// args[0] = 5 gives 5, 6, which GenerateMultiple(2, 5) is expected to return.
        /// </summary>
        class Numbers : GeneratorBase<int>
        {
            public override IEnumerable<int> GenerateMultiple1(int n, IList args) => Enumerable.Range((int)args[0], n);
        }

        [Fact]
        public void ValueHelpers()
        {
            var est = new ObjectSizeEstimater();
            // The expected 8, and 21 once ComplexityFunctor returns a constant 10, fix the
            // estimater's counting; any change to its rules shows up here.
            Assert.Equal(8, est.Apply(new object[] { 1, new[] { 2, 3 }, "ab" }));
            est.ComplexityFunctor = o => 10;
            Assert.Equal(21, est.Apply(new[] { 1, 2 }));

            // The list holds an int, a string and a null. Separate<int, string> is expected to
            // succeed on it, <string, string> fails on the leading int, and the three-type form
            // fails on the null. Only SeparateAllowNull accepts the null. A one-entry list cannot
            // fill two outs.
            var args = new ArrayList { 1, "a", null };
            Assert.True(ArgSplitter.Separate<int, string>(args).First);
            Assert.False(ArgSplitter.Separate<string, string>(args).First);
            Assert.False(ArgSplitter.Separate<int, string, string>(args).First);
            Assert.True(ArgSplitter.SeparateAllowNull(args, out int i, out string a, out string n) && i == 1 && a == "a" && n == null);
            Assert.False(ArgSplitter.Separate(new ArrayList { 1 }, out int x, out int y));

            // Called before any Arithmetic<T> use. Expected results: 3 + 2 * 2 = 7; the double
            // inverse of 4 is 0.25; Parse fails on non-numeric text; and the int inverse of 0
            // throws DivideByZeroException.
            Initialization.InitializeBasicArithmetic();
            Assert.Equal(7, Arithmetic<int>.Add(3, Arithmetic<int>.Mult(2, 2)));
            Assert.Equal(0.25, Arithmetic<double>.Inverse(4));
            Assert.True(Arithmetic<long>.IsSmaller(-1, 0));
            Assert.Equal(12, Arithmetic<int>.Parse("12"));
            Assert.Throws<Exception>(() => Arithmetic<int>.Parse("x"));
            Assert.Throws<DivideByZeroException>(() => Arithmetic<int>.Inverse(0));

            // Each new value gets the next handle from 1 and a repeat reuses its handle, so a, b,
            // a becomes 1, 2, 1 and ReverseApply(2) gives b.
            var h = new IntHandleTranslator<string>();
            Assert.Equal(new[] { 1, 2, 1 }, h.Apply(new[] { "a", "b", "a" }).ToArray());
            Assert.Equal("b", h.ReverseApply(2));

            var g = new Numbers();
            Assert.Equal(5, g.Generate(5));
            Assert.Equal(new[] { 5, 6 }, g.GenerateMultiple(2, 5));
            Assert.Throws<Exception>(() => new EmptyGen().Generate());
        }

        /// <summary>
        /// Generator yielding nothing, so Generate has no value to return and must throw.
        /// </summary>
        class EmptyGen : GeneratorBase<int>
        {
            public override IEnumerable<int> GenerateMultiple1(int n, IList args) => new int[0];
        }

        [Fact]
        public void Comparers()
        {
            // new string builds a separate instance equal in value to the literal, so value
            // comparers accept the pair while ReferenceEqualityComparer rejects it.
            string a = "x", b = new string('x', 1);
            Assert.True(new DefaultEqualityComparer<string>().Equals(a, b));
            Assert.False(new DefaultEqualityComparer<string>().Equals(a, null));
            Assert.True(new DefaultEqualityComparer<string>().Equals(null, null));
            Assert.False(new ReferenceEqualityComparer<string>().Equals(a, b));
            Assert.True(torneTec.Common.Foundation.BasicDataStructures.Misc.Comparer.AreEqual<string>(null, null) && !torneTec.Common.Foundation.BasicDataStructures.Misc.Comparer.AreEqual(null, "x"));
            // Equal lengths count as equal and length is the hash. "ab" and "cd" therefore
            // collapse, leaving 2 items: one of length 2, plus "e".
            var byLength = new Set<string>(new FunctorBasedEqualityComparer<string>((s1, s2) => s1.Length == s2.Length, s => s.Length));
            byLength.Add(new[] { "ab", "cd", "e" });
            Assert.Equal(2, byLength.Count);
            // One Equals call is expected to take at least CallDelay; 45 ms instead of 50 allows
            // for timer rounding.
            var slow = new DelayedEqualityComparer<string>(EqualityComparer<string>.Default) { CallDelay = TimeSpan.FromMilliseconds(50) };
            var watch = Stopwatch.StartNew();
            Assert.True(slow.Equals(a, b));
            Assert.True(watch.ElapsedMilliseconds >= 45);
        }

        [Fact]
        public void DelegatesRunAsynchronouslyAndFailuresReachTheHandler()
        {
            // Needs two signals: one from ok and one from the failure callback.
            var done = new CountdownEvent(2);
            int got = 0;
            InvokeExceptionInfo<Action<int>> failed = null;
            Action<int> ok = v => { got = v; done.Signal(); };
            Action<int> bad = v => throw new InvalidOperationException("bad");
            // The multicast ok + bad is invoked with 5. ok must still run, while bad's exception
            // reaches the callback with bad as Source. The five-second wait keeps a hang from
            // blocking the run.
            DynamicDelegateInvoker.BeginInvoke<Action<int>, InvalidOperationException>(ok + bad, e => { failed = e; done.Signal(); }, 5);
            Assert.True(done.Wait(5000));
            Assert.Equal(5, got);
            Assert.Same(bad, failed.Source);
            Assert.Equal("bad", failed.Exception.Message);
            int calls = 0;
            // A null sender is allowed, and the handler must run exactly once.
            DynamicDelegateInvoker.InvokeEvent<EventArgs>((o, e) => calls++, null, EventArgs.Empty);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void QueuesVisitorsAndHistory()
        {
            // First added is removed first.
            var q = new QueuePriorityQueue<int>();
            q.Add(new[] { 1, 2 });
            Assert.Equal(1, q.RemoveTop());
            // The expected 40, 20, 30, 1, 2, 3 shows values over 10 leaving first. The separately
            // added 40 comes ahead of 20 and 30 from the earlier batch, and the rest leave in
            // insertion order.
            var sq = new StackedPriorityQueue<int>(v => v > 10);
            sq.Add(new[] { 1, 2, 20, 3, 30 });
            sq.Add(40);
            Assert.Equal(new[] { 40, 20, 30, 1, 2, 3 }, Enumerable.Range(0, 6).Select(_ => sq.RemoveTop()));
            Assert.Equal(0, sq.Count);

            // Below 4, node v has children 2v and 2v + 1, giving nodes 1 to 7. Collecting odd
            // values stops at MaxElements = 3. The result 1, 3, 5 matches level-by-level order;
            // depth-first would give 1, 5, 3.
            var forest = new FunctorBasedForest<int>(() => new[] { 1 }) { ChildNodesFunctor = v => v < 4 ? new[] { 2 * v, 2 * v + 1 } : new int[0] };
            var all = new CollectAllVisitor<int> { MaxElements = 3 };
            Assert.False(FindNodes.Find(forest, forest.TopNodes, all, v => v % 2 == 1));
            Assert.Equal(new[] { 1, 3, 5 }, all.Elements);
            var dict = new ExtendedDictionary<string, int>();
            dict["a"] = 1; dict["b"] = 2; dict["c"] = 3;
            // Index 1 is the second key. ApplyVisitorOnKeys returns false here, while Found and
            // Element carry the hit, which is checked against the dictionary's own key order.
            var second = new GetNthVisitor<string>(1);
            Assert.False(dict.ApplyVisitorOnKeys(second));
            Assert.True(second.Found);
            Assert.Equal(dict.Keys.ElementAt(1), second.Element);

            // Keeps at most 3 entries. After a to d, a is dropped, h[-1] is d and h[-3] is b.
            // Move(-2) leaves c and d ahead, as h[1] and ForwardCount 2, and adding e discards
            // them. Index 0 and moving past the end throw. Six events follow from four Adds, one
            // Move and one more Add.
            var h = new ForwardBackward<string>(3);
            int changes = 0;
            h.Changed += (o, e) => changes++;
            foreach (var v in new[] { "a", "b", "c", "d" }) h.Add(v);
            Assert.Equal("d", h[-1]);
            Assert.Equal("b", h[-3]);
            h.Move(-2);
            Assert.Equal("c", h[1]);
            Assert.Equal(2, h.ForwardCount);
            h.Add("e");
            Assert.Equal(0, h.ForwardCount);
            Assert.Equal("e", h[-1]);
            Assert.Throws<Exception>(() => h.Move(1));
            Assert.Throws<Exception>(() => h[0]);
            Assert.Equal(6, changes);
        }
    }
}
