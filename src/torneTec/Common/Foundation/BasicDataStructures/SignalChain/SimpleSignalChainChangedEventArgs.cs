/*
 * Event data telling which parts of a signal chain changed. Each overridden property reads a
 * private field that is set through a matching public setter. The constructor fills every
 * function-valued field with a constant false and the column flag starts false, so a new instance
 * reports no change until a caller sets what did change.
 */
#region Imports
using System;
using torneTec.Common.Foundation.BasicDataStructures.UnboundExtendedDictionary;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;
#endregion

namespace torneTec.Common.Foundation.BasicDataStructures.SignalChain {
    /// <summary>
    /// Marked Serializable, so the function objects it holds are serialized along with it.
    /// </summary>
    [Serializable]
    public class SimpleSignalChainChangedEventArgs<T>
        : torneTec.Common.Foundation.BasicDataStructureInterfaces.SignalChainChangedEventArgs<T> {

#region Constructors
        public SimpleSignalChainChangedEventArgs(bool init)
        {
            // Returns false for every column index, meaning no column's blocks changed.
            IFunction<int, bool> allFalseFunction = new ConstantFunction<int, bool>(false);
            this.SetBlocksOfColumnChanged(allFalseFunction);
            
            // One constant-false function is shared by all four element-level fields; a setter
            // replaces only its own field.
            IFunction<T, bool> allFalseTFunction = new ConstantFunction<T, bool>(false);
            this.SetChildrenOfPinsChanged(allFalseTFunction);
            this.SetConnectionsOfPinsChanged(allFalseTFunction);
            this.SetPinsOfBlocksChanged(allFalseTFunction);
            this.SetPinsOfConnectionChanged(allFalseTFunction);
        }

        /// <summary>
        /// Same defaults as the other constructor.
        /// </summary>
        public SimpleSignalChainChangedEventArgs()
            : this(false)
        { 
            
        }
#endregion
#region Properties
        /// <summary>
        /// Set to true only through SetNumberOfColumnsChanged.
        /// </summary>
        private bool m_NumberOfColumnsChanged = false;
        public override bool NumberOfColumnsChanged
        {
            get { return this.m_NumberOfColumnsChanged; }
        }
        public void SetNumberOfColumnsChanged(bool b)
        {
            this.m_NumberOfColumnsChanged = b;
        }
        
        /// <summary>
        /// Maps a column index to whether that column's blocks changed; starts null but the
        /// constructor replaces it, and passing null to the setter makes the getter return null.
        /// </summary>
        private IFunction<int, bool> m_BlocksOfColumnChanged = null;
        public override IFunction<int, bool> BlocksOfColumnChanged
        {
            get { return this.m_BlocksOfColumnChanged; }
        }
        public void SetBlocksOfColumnChanged(IFunction<int, bool> f)
        {
            this.m_BlocksOfColumnChanged = f;
        }

        /// <summary>
        /// Maps an element of type T to whether it changed; the three fields below follow the same
        /// pattern.
        /// </summary>
        private IFunction<T, bool> m_PinsOfBlocksChanged = null;
        public override IFunction<T, bool> PinsOfBlocksChanged
        {
            get { return this.m_PinsOfBlocksChanged; }
        }
        public void SetPinsOfBlocksChanged(IFunction<T, bool> f)
        {
            this.m_PinsOfBlocksChanged = f;
        }

        private IFunction<T,bool> m_ChildrenOfPinsChanged = null;
        public override IFunction<T, bool> ChildrenOfPinsChanged
        {
            get { return this.m_ChildrenOfPinsChanged; }
        }
        public void SetChildrenOfPinsChanged(IFunction<T, bool> f)
        {
            this.m_ChildrenOfPinsChanged = f;
        }

        private IFunction<T, bool> m_ConnectionsOfPinsChanged = null;
        public override IFunction<T, bool> ConnectionsOfPinsChanged
        {
            get { return this.m_ConnectionsOfPinsChanged; }
        }
        public void SetConnectionsOfPinsChanged(IFunction<T, bool> f)
        {
            this.m_ConnectionsOfPinsChanged = f;
        }

        private IFunction<T, bool> m_PinsOfConnectionChanged = null;
        public override IFunction<T, bool> PinsOfConnectionChanged
        {
            get { return this.m_PinsOfConnectionChanged; }
        }
        public void SetPinsOfConnectionChanged(IFunction<T, bool> f)
        {
            this.m_PinsOfConnectionChanged = f;
        }
#endregion
#region Methods
#endregion
#region Events
#endregion

    
    }
    
}
