// Stand-in for the parts of the C5 collection library that src/C5/EnumerableBase.cs uses (C5 is not served here):
// the [Tested] marker attribute and the ICollectionValue<T> contract with its Count.
using System;
using System.Collections.Generic;

namespace C5
{
    /// <summary>Marks a member as covered by C5's own tests; carries no behaviour.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class TestedAttribute : Attribute
    {
    }

    /// <summary>A collection that knows its own size.</summary>
    public interface ICollectionValue<T> : IEnumerable<T>
    {
        int Count { get; }
    }
}
