/*
 * Accumulates a series of LevelledSignalChainChangedEventArgs into one combined result. Add ORs
 * the column-count flag and unions the changed items of each category. A category set turns null
 * once some argument cannot list its items, and a null argument marks everything as possibly
 * changed. Reading CombinedEventArgs or CombinedLevelledEventArgs builds the combined arguments,
 * returns null in the everything case, and resets the state for the next batch.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.LevelledSignalChain
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;
    using torneTec.Common.Foundation.BasicDataStructures.Containers;
    using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
    using torneTec.Common.Foundation.BasicDataStructures.SignalChain;

    /// <summary>
    /// All in one class to help to gather collection changed events with given information.
    /// </summary>
    public class LevelledSignalChainChangedEventArgsGatherer<T> {
        /// <summary>
        /// Counts every Add; Reset leaves it untouched.
        /// </summary>
        private int m_TotalNumberOfGatheredEventArgs;
        /// <summary>
        /// Per-batch count, cleared by Reset and so by reading either combined property.
        /// </summary>
        private int m_NumberOfGatheredEventArgs;
        private void Init() {
            m_AllChangesPossible = false;
            m_NumberOfColumnsChanged = false;
            m_BlocksOfColumnChanged = new Set<int>();
            m_PinsOfBlocksChanged = new Set<T>();
            m_ChildrenOfPinsChanged = new Set<T>();
            m_ConnectionsOfPinsChanged = new Set<T>();
            m_PinsOfConnectionChanged = new Set<T>();
        }
        /// <summary>
        /// Once true, later arguments are only counted, not merged.
        /// </summary>
        private bool m_AllChangesPossible;
        private bool m_NumberOfColumnsChanged;
        /// <summary>
        /// In each set, null means the changed items could not be listed, so any of them may have
        /// changed.
        /// </summary>
        private Set<int> m_BlocksOfColumnChanged;
        private Set<T> m_PinsOfBlocksChanged;
        private Set<T> m_ChildrenOfPinsChanged;
        private Set<T> m_ConnectionsOfPinsChanged;
        private Set<T> m_PinsOfConnectionChanged;

        /// <summary>
        /// Unions into set the items that f maps to true. A null set stays null, and a null f or a
        /// null backward result sets it to null. ConstantFunction, for example, returns null
        /// backward for its own value. Example: {1} with f true for 2 and 3 becomes {1, 2, 3}.
        /// </summary>
        private void CombineChangeInfo<R>(IFunction<R, bool> f, ref Set<R> set) {
            if (set == null) {
                return;
            }

            if (f == null) {
                set = null;
                return;
            }

            IEnumerable<R> col = f.GetRelatedBackward(true);
            if (col == null) {
                set = null;
                return;
            }

            Set<R> pReadSet = set;
            pReadSet.Add(col);
        }

        /// <summary>
        /// Resets all data including the number of gathered event args.
        /// </summary>
        public void Reset() {
            // Clears only the per-batch count; the total stays.
            NumberOfGatheredEventArgs = 0;
            Init();
        }
        public Int32 NumberOfGatheredEventArgs {
            get {
                return m_NumberOfGatheredEventArgs;
            }
            set {
                m_NumberOfGatheredEventArgs = value;
            }
        }

        /// <summary>
        /// Add a new arg.
        /// </summary>
        public void Add(LevelledSignalChainChangedEventArgs<T> eA) {

            m_NumberOfGatheredEventArgs++;
            m_TotalNumberOfGatheredEventArgs++;

            if (m_AllChangesPossible) {
                return;
            }

            // A null argument carries no detail, so everything is assumed changed.
            if (eA == null) {
                m_AllChangesPossible = true;
                return;
            }

            // The flag is sticky: once any argument reports it, the combined result does too.
            m_NumberOfColumnsChanged |= eA.NumberOfColumnsChanged;
            CombineChangeInfo(eA.BlocksOfColumnChanged, ref m_BlocksOfColumnChanged);
            CombineChangeInfo(eA.PinsOfBlocksChanged, ref m_PinsOfBlocksChanged);
            CombineChangeInfo(eA.ChildrenOfPinsChanged, ref m_ChildrenOfPinsChanged);
            CombineChangeInfo(eA.ConnectionsOfPinsChanged, ref m_ConnectionsOfPinsChanged);
            CombineChangeInfo(eA.PinsOfConnectionChanged, ref m_PinsOfConnectionChanged);

        }

        /// <summary>
        /// Takes the accumulated data and provides a corresponding argument object. 
        /// All accumulated data is reseted.
        /// </summary>
        public LevelledSignalChainChangedEventArgs<T> CombinedLevelledEventArgs {
            get {
                LevelledSignalChainChangedEventArgs<T> res = null;
                if (!m_AllChangesPossible) {
                    // CombinedEventArgs resets as it is read, so it must be read before the Reset
                    // below; that second Reset finds nothing left.
                    SignalChainLevelledSignalChainChangedEventArgs<T> tmpSignalChainLevelledSignalChainChangedEventArgs = new SignalChainLevelledSignalChainChangedEventArgs<T>(CombinedEventArgs);
                    res = tmpSignalChainLevelledSignalChainChangedEventArgs;
                }
                Reset();
                return res;
            }
        }

        /// <summary>
        /// Takes the accumulated data and provides a corresponding signal chain event argument object. 
        /// All accumulated data is reseted.
        /// </summary>
        public SignalChainChangedEventArgs<T> CombinedEventArgs {
            get {
                // A null result stands for all changes possible.
                SignalChainChangedEventArgs<T> res = null;
                if (!m_AllChangesPossible) {
                    SimpleSignalChainChangedEventArgs<T> tmpSimpleSignalChainChangedEventArgs = new SimpleSignalChainChangedEventArgs<T>(false);
                    // Sets are handed over as they are, null ones included; Reset then replaces
                    // them with new sets rather than clearing them.
                    tmpSimpleSignalChainChangedEventArgs.SetBlocksOfColumnChanged(m_BlocksOfColumnChanged);
                    tmpSimpleSignalChainChangedEventArgs.SetChildrenOfPinsChanged(m_ChildrenOfPinsChanged);
                    tmpSimpleSignalChainChangedEventArgs.SetConnectionsOfPinsChanged(m_ConnectionsOfPinsChanged);
                    tmpSimpleSignalChainChangedEventArgs.SetNumberOfColumnsChanged(m_NumberOfColumnsChanged);
                    tmpSimpleSignalChainChangedEventArgs.SetPinsOfBlocksChanged(m_PinsOfBlocksChanged);
                    tmpSimpleSignalChainChangedEventArgs.SetPinsOfConnectionChanged(m_PinsOfConnectionChanged);
                    res = tmpSimpleSignalChainChangedEventArgs;
                }
                // Reading the property consumes the batch, so a second read with no Add in between
                // returns empty changes.
                Reset();
                return res;
            }
        }
    }
}
