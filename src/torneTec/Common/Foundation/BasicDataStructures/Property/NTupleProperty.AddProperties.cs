using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Property {
    /// <summary>
    /// Adding the element properties of the tuple.
    /// </summary>
    public partial class NTupleProperty<T, M, R> {
        /// <summary>
        /// Appends prop as the next tuple element; a null property is kept and yields default(M).
        /// </summary>
        public void AddProperty(IProperty<T, M> prop) {
            m_Properties.Add(prop);
            if (prop != null) {
                DisposableBase.IncrementRefCounter(prop);
                prop.Changed += PropertyEventHandler;
            }
            RaiseEvent(null);
        }

        /// <summary>
        /// Appends the properties in order; null adds none.
        /// </summary>
        public void AddProperties(IEnumerable<IProperty<T, M>> eN) {
            if (eN == null)
                return;
            foreach (IProperty<T, M> prop in eN)
                AddProperty(prop);
        }
    }
}
