/*
 * Tests small value types: pairs that compare equal by content, so a set holds one copy; a
 * dictionary that answers with the value of the longest stored key prefix; n-tuples cut to a
 * length; and three-valued Bool3 logic with parsing.
 */
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // tuples and three-valued logic
    public class FundamentalTypeTests
    {
        [Fact]
        public void EqualPairsAreOneSetElement()
        {
            Set<Pair<string, string>> s = new Set<Pair<string, string>>();
            s.Add(new Pair<string, string>("a", "b"));
            s.Add(new Pair<string, string>("a", "b"));
            Assert.Equal(1, s.Count);
            Assert.True(s.IsIn(new Pair<string, string>("a", "b")));
            Assert.False(s.IsIn(new Pair<string, string>("b", "a")));
        }

        [Fact]
        public void InheritDictionaryFindsLongestPrefixThroughNTupleKeys()
        {
            InheritDictionary<string, int> d = new InheritDictionary<string, int>();
            // The empty key is the fallback. The key a,b,c matches the prefix a,b and gives 2,
            // while a,c matches only the empty prefix and gives 1.
            d.Add(new string[0], 1);
            d.Add(new[] { "a", "b" }, 2);
            Assert.Equal(2, d.Apply(new[] { "a", "b", "c" }));
            Assert.Equal(1, d.Apply(new[] { "a", "c" }));
            // An NTuple built with length 2 keeps only the first two elements, so it equals the
            // tuple of "a" and 1.
            Assert.Equal(NTuple<object>.Create("a", 1), new NTuple<object>(new object[] { "a", 1, 2 }, 2));
        }

        [Fact]
        public void Bool3AndAndNotAreThreeValued()
        {
            // Unknown behaves as in Kleene logic: true and unknown is unknown, unknown and false
            // is false, and not unknown is unknown. ToString output parses back to the same value.
            Bool3 t = Bool3.True, f = Bool3.False, u = Bool3.Parse("unknown");
            Assert.True(u.IsUnknown);
            Assert.True((t & t).IsTrue);
            Assert.True((t & u).IsUnknown);
            Assert.True((u & f).IsFalse);
            Assert.True((!u).IsUnknown);
            Assert.True((!t).IsFalse);
            Assert.True(Bool3.Parse(Bool3.False.ToString()).IsFalse);
        }
    }
}
