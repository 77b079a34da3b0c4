/*
 * Checks EnumerableBase from C5. A subclass that yields 1, 2 and 3 enumerates the same through the
 * typed and untyped interfaces. Its protected countItems counts by enumerating, except for an
 * ICollectionValue, whose own Count is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using C5;
using Xunit;

namespace Foundation.Tests
{
    // C5's EnumerableBase
    public class C5Tests
    {
        class Range : EnumerableBase<int>
        {
            public override IEnumerator<int> GetEnumerator() { yield return 1; yield return 2; yield return 3; }
            /// <summary>
            /// Exposes the protected static countItems.
            /// </summary>
            public static int Count(IEnumerable<int> items) => countItems(items);
        }

        class Sized : Range, ICollectionValue<int>
        {
            int ICollectionValue<int>.Count => 42;
            /// <summary>
            /// Enumerating this subclass throws, so a result of 42 shows that countItems took Count
            /// without enumerating.
            /// </summary>
            public override IEnumerator<int> GetEnumerator() => throw new InvalidOperationException("must not enumerate");
        }

        [Fact]
        public void EnumeratesTypedAndUntypedAndCountsItems()
        {
            var r = new Range();
            Assert.Equal(new[] { 1, 2, 3 }, r);
            Assert.Equal(new object[] { 1, 2, 3 }, ((IEnumerable)r).Cast<object>());
            Assert.Equal(3, Range.Count(r));
            // a C5 collection tells its own size
            Assert.Equal(42, Range.Count(new Sized()));
        }
    }
}
