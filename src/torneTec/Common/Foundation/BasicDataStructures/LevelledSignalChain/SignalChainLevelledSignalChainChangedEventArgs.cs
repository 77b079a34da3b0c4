using System;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledSignalChain
{
    /// <summary>
    /// Event args for a levelled signal chain that simply forward every change query to the signal
    /// chain event that triggered it.
    /// </summary>
    [Serializable()]
    public class SignalChainLevelledSignalChainChangedEventArgs<T>:LevelledSignalChainChangedEventArgs<T>
    {

        // Signal-Chain which has triggered this LevelledSignalChainChangedEvent
        private SignalChainChangedEventArgs<T> m_SignalChainChangedEventArgs;

        public SignalChainLevelledSignalChainChangedEventArgs(SignalChainChangedEventArgs<T> sC)
        {
            // Every property reads through this reference, so it must not be null.
            m_SignalChainChangedEventArgs = sC;
        }

        /// <summary>
        /// Number of Columns have changed.
        /// </summary>
        public override bool NumberOfColumnsChanged
        {
            get
            {
                // Delegates to the wrapped signal chain event args.
                return m_SignalChainChangedEventArgs.NumberOfColumnsChanged;
            }
        }

        /// <summary>
        /// Blocks of a specified column have changed.
        /// The separation in columns which the blocks are in where
        /// formulated by the "levels functor".
        /// Simpliefied Example: In a Levelled Graph are some Nodes with the Level (or Column) '2',
        ///                      some Nodes in Column '3' and so on.
        ///                      The "LevelChangedEvent" would tell you which Nodes were changing from Level '2' to Level '4'.
        /// </summary>
        public override IFunction<int, bool> BlocksOfColumnChanged
        {
            get
            {
                // Delegates to the wrapped signal chain event args.
                return m_SignalChainChangedEventArgs.BlocksOfColumnChanged;
            }
        }

        /// <summary>
        /// Pins of Blocks have been changed.
        /// means: if some pins of a block have changed.
        /// Caution: This function must not check if the structure
        /// behind the pins are changed !
        /// (Children of PINs Children) !
        /// </summary>
        public override IFunction<T, bool> PinsOfBlocksChanged
        {
            get
            {
                // Delegates to the wrapped signal chain event args.
                return m_SignalChainChangedEventArgs.PinsOfBlocksChanged;
            }
        }

        /// <summary>
        /// Children (= nested Pins) of Pins have changed.
        /// </summary>
        public override IFunction<T, bool> ChildrenOfPinsChanged
        {
            get
            {
                // Delegates to the wrapped signal chain event args.
                return m_SignalChainChangedEventArgs.ChildrenOfPinsChanged;
            }
        }

        /// <summary>
        /// Connections of Pins have changed.
        /// </summary>
        public override IFunction<T, bool> ConnectionsOfPinsChanged
        {
            get
            {
                // Delegates to the wrapped signal chain event args.
                return m_SignalChainChangedEventArgs.ConnectionsOfPinsChanged;
            }
        }

        /// <summary>
        /// (Source &amp; Target of)  Connections have changed.
        /// </summary>
        public override IFunction<T, bool> PinsOfConnectionChanged
        {
            get
            {
                // Delegates to the wrapped signal chain event args.
                return m_SignalChainChangedEventArgs.PinsOfConnectionChanged;
            }
        }

    }
}
