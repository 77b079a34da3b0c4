namespace torneTec.Common.Foundation.BasicDataStructures.Function
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;
    using torneTec.Common.Foundation.FundamentalTypes;
    using torneTec.Common.Foundation.BasicDataStructures.Function;
    using torneTec.Common.Foundation.BasicDataStructures.Misc;
    using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

    /// <summary>
    /// With constant functions there is a value mapped to nothing. The post set is only the forwarded value. 
    /// Everything is mapped to the given value. The domain is infinite, backward inf.
    /// </summary>
    public class ConstantFunction<T, R> : FunctionBase<T, R> {
        private R m_Value;

        public ConstantFunction(R v) {
            this.m_Value = v;
        }

        public override R Apply(T t) {
            return m_Value;
        }

        /// <summary>
        /// Only the constant value is related to any input.
        /// </summary>
        public override Bool3 IsIn(T t1, R t2) {
            return new Bool3(Comparer.AreEqual(m_Value, t2));
        }

        public override IEnumerable<R> PostSet {
            get {
                return new OneValueEnumerable<R>(m_Value);
            }
        }

        public override IEnumerable<R> GetRelatedForward(T t) {
            return PostSet;
        }

        /// <summary>
        /// Any other value has no preimage, so an empty sequence is returned.
        /// </summary>
        public override IEnumerable<T> GetRelatedBackward(R t) {
            if (!Comparer.AreEqual(t, m_Value)) {
                return new EmptyEnumerable<T>();
            }

            // Null stands for the whole, unbounded domain, since every input maps to the constant;
            // callers such as the gatherer read null as "everything".
            return null;
        }
    }
}
