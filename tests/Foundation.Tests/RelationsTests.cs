/*
 * Tests functions and read sets as relations. It covers a dispatching function over square and
 * negation with forward application, pair membership and backward lookup. It also covers a read
 * set of even numbers with a conversion read set that halves it, a read set defined by a
 * property's value, and a decorator forwarding set changes. Changed events from a source are
 * expected to reach the read sets built on it.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.ChangeSet;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.ReadSet;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // relations, functions, read/change sets
    public class RelationsTests
    {
        [Fact]
        public void FunctionsAndReadSetsAnswerAsRelations()
        {
            // Backward lookup for square only tries 2 and -2, so 4 maps back to both and any other
            // result maps back to nothing.
            var square = new SimpleFunction<int, int>(i => i * i) { GetRelatedBackwardFunctor = r => new[] { 2, -2 }.Where(i => i * i == r) };
            var neg = new SimpleFunction<int, int>(i => -i);
            // Non-negative inputs go to square and negative ones to neg: 3 gives 9, -3 gives 3.
            var f = new DispatchingFunction<int, int>(i => i >= 0 ? square : (IFunction<int, int>)neg);
            Assert.Equal(new[] { 9, 3 }, f.Apply(new[] { 3, -3 }).ToArray());
            // -4 goes to neg and yields 4, so that pair is in; 4 squared is 16, so (4, 4) is out.
            Assert.True(f.IsIn(new Pair<int, int>(-4, 4)).IsTrue);
            Assert.True(f.IsIn(4, 4).IsFalse);
            Assert.Equal(new[] { 2, -2 }, square.GetRelatedBackward(4).ToArray());
            // No PreSet was given, so it stays null.
            Assert.Null(square.PreSet);

            // Count and elements are fixed at 2 and {2, 4}, while membership is tested by
            // evenness, so 8 counts as a member though it is never enumerated.
            var even = new FunctorBasedReadSet<int>(() => 2, () => ((IEnumerable<int>)new[] { 2, 4 }).GetEnumerator(), i => i % 2 == 0);
            // The forward converter halves each element. The backward one doubles, then refuses
            // any result of 100 or more: 7 becomes 14, which is even, so it is in, while 100 is
            // refused.
            var halves = new ConversionReadSet<int, int>(even, (out int t, int r) => { t = r / 2; return true; },
                (out int r, int t) => { r = 2 * t; return t < 100; });
            Assert.Equal(new[] { 1, 2 }, halves.ToArray());
            Assert.True(halves.IsIn(7));
            Assert.False(halves.IsIn(100));   // the converter refuses it
            // Applying the set as a function gives each element's membership.
            Assert.Equal(new bool[] { true, false }, even.Apply(new[] { 8, 9 }).ToArray());
            // IsIn(3, false) is true because 3 is indeed not in the set.
            Assert.True(even.IsIn(3, false).IsTrue);
            // Backward lookup of false gives null rather than a list of odd numbers.
            Assert.Null(even.GetRelatedBackward(false));
            int changes = 0;
            halves.Changed += (s, e) => changes++;
            // A change on even is passed on to halves.
            even.RaiseEvent(null);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void PropertyBasedReadSetFollowsItsProperty()
        {
            var colour = new Dictionary<string, string> { { "a", "red" }, { "b", "blue" }, { "c", "red" } };
            var p = new SimpleProperty<string, string>();
            // The backward functor lists the keys having a given colour, and the read set below is
            // answered through it.
            p.GetterFunction = new SimpleFunction<string, string>(k => colour[k])
            { GetRelatedBackwardFunctor = v => colour.Keys.Where(k => colour[k] == v).ToList() };
            // reds holds the keys whose value is red: a and c.
            var reds = new PropertyBasedReadSet<string, string>(p, "red");
            Assert.Equal(2, reds.Count);
            Assert.Equal(new[] { "a", "c" }, reds.ToArray());
            Assert.False(reds.IsIn("b"));
            int changes = 0;
            reds.Changed += (s, e) => changes++;
            p.RaiseEvent(null);
            Assert.Equal(1, changes);
            // Without a backward relation, Count throws and enumeration returns null.
            p.GetterFunction = new SimpleFunction<string, string>(k => "red");   // no backward relation
            reds.Property = p;
            Assert.Throws<System.Exception>(() => reds.Count);
            Assert.Null(reds.GetEnumerator());
        }

        [Fact]
        public void ChangeSetDecoratorForwardsToTheDecoratedSet()
        {
            var s = new Set<int>();
            // Add, Remove and Clear on the decorator go straight through to s.
            var d = new IChangeSetDecorator<int>(s);
            d.Add(new[] { 1, 2, 3 });
            d.Remove(2);
            Assert.Equal(new[] { 1, 3 }, s.OrderBy(i => i).ToArray());
            d.Clear();
            Assert.Equal(0, s.Count);
        }
    }
}
