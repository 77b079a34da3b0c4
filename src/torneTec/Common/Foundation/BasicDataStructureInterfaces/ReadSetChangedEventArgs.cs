/*
 * Abstract set change arguments whose predicate reports which T elements changed.
 */
using System;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public abstract class ReadSetChangedEventArgs<T> : EventArgs
    {
        protected ReadSetChangedEventArgs() {}
        public abstract IFunction<T, bool> Changed { get; }
    }
}
