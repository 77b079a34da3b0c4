/*
 * Tests steerers, which answer named queries and pass on messages, falling back to a parent
 * steerer. The constructor fills the service point before each test so the factory methods used
 * here are available. The tests cover settings given as name-value elements, steerers combined in
 * order, a handler that throws, a null answer wrapped in a tuple, and handlers bound to one name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Steerer;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // steerer: settings, queries, messages
    public class SteererTests
    {
        public SteererTests() { SimpleSteerer.FillISteererServicePoint(); }

        [Fact]
        public void SettingsAnswerFirstThenTheBaseAndMessagesReachTheBase()
        {
            var said = new List<string>();
            // Records message name, first argument and whether a steerer was passed, so E with 5
            // gives E5True.
            var baseSteerer = new SimpleSteerer { ErrorFunctor = (p, n, a) => said.Add(n + a[0] + (p != null)) };
            baseSteerer.AddQueryFunctor(n => n == "a" || n == "c" ? "base-" + n : null);
            // Elements pair up as names and values: a is 1 and b is x. The trailing lone has no
            // value and queries to it give null, while c comes from the base.
            ISteerer s = ISteererServicePoint.CreateFromElements(baseSteerer, "a", 1, "b", "x", "lone");
            Assert.Equal(1, s.Query<int>("a"));
            Assert.Equal("base-c", s.Query("c"));
            Assert.Null(s.Query("lone"));
            // An error sent to the settings steerer reaches the base's ErrorFunctor.
            s.Error("E", 5);
            Assert.Equal(new[] { "E5True" }, said);
        }

        [Fact]
        public void HandlerOrderThrowingHandlersAndExplicitNull()
        {
            var first = new SimpleSteerer();
            // first throws for t and the combined steerer then asks second, which answers.
            first.AddQueryFunctor((Functor<string, object>)(n => { if (n == "t") throw new Exception(); return n == "x" ? "first" : null; }));
            var second = new SimpleSteerer();
            second.AddQueryFunctor((Functor<string, object>)(n => n == "dead" ? null : "second"));
            ISteerer both = ISteererServicePoint.CombineSteerers(null, first, second);
            Assert.Equal("first", both.Query("x"));
            Assert.Equal("second", both.Query("t"));
            // a tuple holding null ends the search with null
            ISteerer stop = ISteererServicePoint.CreateFromComplexFunctors(both, (p, n, a) => n == "x" ? NTuple<object>.Create(new object[] { null }) : null);
            Assert.Null(stop.Query("x"));
            Assert.Equal("second", stop.Query("y"));
            // The named functor answers only n, with the name and argument count giving n2; other
            // names go to both.
            ISteerer named = ISteererServicePoint.CreateFromNamedFunctors(both, "n", (Functor<ISteerer, string, ICollection, object>)((p, n, a) => n + a.Count));
            Assert.Equal("n2", named.Query("n", 7, 8));
            Assert.Equal("second", named.Query("other"));
            // With no named functors the parent itself is returned.
            Assert.Same(both, ISteererServicePoint.CreateFromNamedFunctors(both));
        }
    }
}
