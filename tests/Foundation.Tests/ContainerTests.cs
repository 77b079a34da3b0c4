/*
 * Exercises four container types: a set that stores each element once and can undo changes made in
 * a transaction, a dictionary that computes values for missing keys and can cache them, a
 * dictionary that keeps insertion order, and a linked list written out as delimited text. Each
 * fact builds its own container, so the facts share no state.
 */
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using Xunit;

namespace Foundation.Tests
{
    // containers
    public class ContainerTests
    {
        [Fact]
        public void SetKeepsEachElementOnce()
        {
            Set<string> s = new Set<string>();
            // The duplicate "a" is stored once, so after "b" is removed the count is 1.
            s.Add(new[] { "a", "b", "a" });
            s.Remove("b");
            Assert.Equal(1, s.Count);
            Assert.True(s.IsIn("a"));
            Assert.True(s.IsNotIn("b"));
            s.BeginTransaction(true);
            s.ForceAdd("a");
            s.EndTransaction().Undo();
            Assert.True(s.IsIn("a"));   // adding an element already there leaves nothing to undo
        }

        [Fact]
        public void ExtendedDictionaryCachesComputedDefaults()
        {
            int calls = 0;
            ExtendedDictionary<string, int> d = new ExtendedDictionary<string, int>();
            // Any key not stored is passed to this function. With caching on, the first read of
            // "hello" stores 5, so the second read makes no call and Count becomes 2: "x" plus
            // "hello".
            d.SetDefaultFunction(k => { calls++; return k.Length; });
            d.CacheCaculatedValue = true;
            d["x"] = 3;
            Assert.Equal(5, d["hello"]);
            Assert.Equal(5, d["hello"]);
            Assert.Equal(1, calls);
            Assert.Equal(2, d.Count);
            Assert.Equal(0, d[null]);
        }

        [Fact]
        public void OrderedDictionaryKeepsInsertionOrder()
        {
            OrderedDictionary<string, int> d = new OrderedDictionary<string, int>();
            d.Add("c", 1);
            d["a"] = 2;
            d.Add("b", 3);
            // Assigning to a key that already exists replaces its value in place, so "c" keeps its
            // first position. After "a" is removed the order is c, b.
            d["c"] = 4;
            d.Remove("a");
            Assert.Equal(new[] { "c", "b" }, d.Keys.ToArray());
            Assert.Equal(new[] { 4, 3 }, d.Values.ToArray());
            var entries = new System.Collections.DictionaryEntry[2];
            ((System.Collections.ICollection)d).CopyTo(entries, 0);
            Assert.Equal(4, entries[0].Value);
        }

        [Fact]
        public void LinkedListTextSeparatesTheRootAsAsked()
        {
            var list = new LinkedList<string>("a", new LinkedList<string>("b"));
            // With the third argument true a separator also follows the last node. With the fourth
            // true the nodes come in reverse, b before a.
            Assert.Equal("a,b", list.ToString(null, ",", false, false));
            Assert.Equal("b,a", list.ToString(null, ",", false, true));
            Assert.Equal("a,b,", list.ToString(null, ",", true, false));
        }
    }
}
