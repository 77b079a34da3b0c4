/*
 * Abstract change arguments exposing two predicates, one over T values and one over
 * additional-information names, that report what changed.
 */
using System;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public abstract class PropertyChangedEventArgs<T, R> : EventArgs
    {
        protected PropertyChangedEventArgs() {}

        public abstract IFunction<string, bool> AdditionalInformationChanged { get; }
        public abstract IFunction<T, bool> Changed { get; }
    }
}
