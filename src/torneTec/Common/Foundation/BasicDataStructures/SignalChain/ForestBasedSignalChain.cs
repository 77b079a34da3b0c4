/*
 * Models a signal chain as a set of separate forests: an ordered list of column forests, whose top
 * nodes are the blocks of each column; left and right pin forests, which map a block to its pins;
 * and two forests, which map pins to connections and connections to pins. A property gives the
 * direction of each pin. Queries read these forests when they are called. Each setter swaps in its
 * source together with a handler for it. When a source changes, its handler builds change
 * arguments that mark which aspect of the chain changed and raises them through the single Changed
 * wrapper. Dispose releases the wrapper, clears the columns and sets every source to null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;




namespace torneTec.Common.Foundation.BasicDataStructures.SignalChain
{
    public partial class ForestBasedSignalChain<T> : DisposableBase, ISignalChain<T>, ISignalChainManipulator<T>
    {
		#region Data

		/// <summary>
		/// Column forests in order; a forest's index in this list is the column number used by
		/// BlocksOfColumn and by the changed-column dictionary.
		/// </summary>
		private List<IForest<T>> m_Columns;

        private IForest<T> m_LeftPinForest;
        private IForest<T> m_RightPinForest;

        private IForest<T> m_ConnectionsOfPinForest;
        private IForest<T> m_PinsOfConnectionForest;

        private IProperty<T, IPinDirection> m_PinDirectionProperty;

        protected EventWrapper<ISignalChain<T>, SignalChainChangedEventArgs<T>> m_Changed;

        #endregion

        #region Manipulator members

        public void AddColumn(IForest<T> f)
        {
            AddColumn(f, false);
        }

        public virtual IForest<T> LeftPinForest
        {
            get { return m_LeftPinForest; }
            set { ReplaceForest(ref m_LeftPinForest, value, LeftPinForestEventHandler); }
        }


        /// <summary>
        /// Raises one further event after both replacements, with null arguments that name no
        /// particular aspect of the chain.
        /// </summary>
        public virtual void SetLeftRightPinForests(IForest<T> leftPinForest, IForest<T> rightPinForest)
        {
            LeftPinForest = leftPinForest;
            RightPinForest = rightPinForest;

            RaiseEvent(null);
        }

        public virtual IForest<T> RightPinForest
        {
            get { return m_RightPinForest; }
            set { ReplaceForest(ref m_RightPinForest, value, RightPinForestEventHandler); }
        }

        public IForest<T> ConnectionsOfPinForest
        {
            get { return m_ConnectionsOfPinForest; }
            set { ReplaceForest(ref m_ConnectionsOfPinForest, value, ConnectionsOfPinForestEventHandler); }
        }

        public IForest<T> PinsOfConnectionForest
        {
            get { return m_PinsOfConnectionForest; }
            set { ReplaceForest(ref m_PinsOfConnectionForest, value, PinsOfConnectionForestEventHandler); }
        }

        public IProperty<T, IPinDirection> PinDirectionProperty
        {
            get { return m_PinDirectionProperty; }
            set
            {
                // Detaches from the old property before the swap, so the handler is no longer
                // called for a property this chain has let go.
                if (m_PinDirectionProperty != null)
                {
                    m_PinDirectionProperty.Changed -= new VoidFunctor<object, PropertyChangedEventArgs<T, IPinDirection>>(PinDirectionPropertyEventHandler);
                }

                // The swap goes through the reference-counting helper of DisposableBase rather
                // than a plain assignment.
                DisposableBase.ReplaceAndReferenceCount(ref m_PinDirectionProperty, value);

                if (m_PinDirectionProperty != null)
                {
                    m_PinDirectionProperty.Changed += new VoidFunctor<object, PropertyChangedEventArgs<T, IPinDirection>>(PinDirectionPropertyEventHandler);
                }
            }
        }

        public IFunction<T, IPinDirection> PinDirectionFunction
        {
            get
            {
                // Without a property there is no function, so callers get null.
                if (PinDirectionProperty != null)
                    return PinDirectionProperty.GetterFunction;
                else
                    return null;
            }
            set
            {
                // Wraps the bare function in a new SimpleProperty so that it takes the same
                // subscription path as a full property; assigning null still installs a property,
                // only with a null getter.
                SimpleProperty<T, IPinDirection> p = new SimpleProperty<T, IPinDirection>();
                p.GetterFunction = value;

                PinDirectionProperty = p;
            }
        }

        public SimpleSignalChainChangedEventArgs<T> CreateEventArgs()
        {
            SimpleSignalChainChangedEventArgs<T> eA = new SimpleSignalChainChangedEventArgs<T>(true);

            return eA;
        }


        /// <summary>
        /// Collects every index at which the changed forest sits, so a forest added twice is
        /// reported at both places. For example, with columns [A, B, A] and a change in A, the
        /// dictionary holds {0: true, 2: true}. A forest not in the list gives an empty dictionary,
        /// but the event is still raised.
        /// </summary>
        void ColumnForestEventHandler(IForest<T> forest, ForestChangedEventArgs<T> eA)
        {
            SimpleSignalChainChangedEventArgs<T> cEA = CreateEventArgs();

            ExtendedDictionaryBiDir<int, bool> dict = new ExtendedDictionaryBiDir<int, bool>();

            int i = 0;
            foreach (IForest<T> col in m_Columns)
            {
                if (col == forest)
                    dict[i] = true;
                ++i;
            }

            cEA.SetBlocksOfColumnChanged(dict);

            RaiseEvent(cEA);
        }

        void LeftPinForestEventHandler(IForest<T> forest, ForestChangedEventArgs<T> eA)
        {
            SimpleSignalChainChangedEventArgs<T> cEA = CreateEventArgs();

            // Null is passed instead of a node set, so no specific pins or blocks are singled out.
            cEA.SetChildrenOfPinsChanged(null);
            cEA.SetPinsOfBlocksChanged(null);

            RaiseEvent(cEA);
        }

        void RightPinForestEventHandler(IForest<T> forest, ForestChangedEventArgs<T> eA)
        {
            // Produces the same arguments as the left-side handler, so listeners cannot tell which
            // side changed.
            LeftPinForestEventHandler(forest, eA);
        }

        void PinDirectionPropertyEventHandler(object sender, PropertyChangedEventArgs<T, IPinDirection> eA)
        {
            RaiseEvent(null);
        }
        void ConnectionsOfPinForestEventHandler(IForest<T> forest, ForestChangedEventArgs<T> eA)
        {
            SimpleSignalChainChangedEventArgs<T> cEA = CreateEventArgs();
            // Null is passed instead of a node set, so no specific pins are singled out.
            cEA.SetConnectionsOfPinsChanged(null);

            RaiseEvent(cEA);
        }

        void PinsOfConnectionForestEventHandler(IForest<T> forest, ForestChangedEventArgs<T> eA)
        {
            SimpleSignalChainChangedEventArgs<T> cEA = CreateEventArgs();
            cEA.SetPinsOfConnectionChanged(null);

            RaiseEvent(cEA);
        }
        #endregion

        #region ctor, dtor

        public ForestBasedSignalChain()
        {
            m_Columns = new List<IForest<T>>();
            m_Changed = new EventWrapper<ISignalChain<T>, SignalChainChangedEventArgs<T>>();
        }

        #endregion


        #region calculating functions

        public virtual int NumberOfColumns
        {
            get { return m_Columns.Count; }
        }

        /// <summary>
        /// The asserts run only in debug builds; in release builds a bad index throws from the List
        /// indexer instead.
        /// </summary>
        public virtual IEnumerable<T> BlocksOfColumn(int c)
        {
            Debug.Assert(0 <= c);
            Debug.Assert(c < m_Columns.Count);

            return m_Columns[c].TopNodes;
        }

        public virtual IEnumerable<IEnumerable<T>> BlocksOfColumn(IEnumerable<int> eN)
        {
            // Evaluated lazily, so each index is checked only when its element is enumerated.
            foreach (int c in eN)
            {
                yield return BlocksOfColumn(c);
            }
        }

        public virtual IForest<T> LeftPinsOfBlock(T b)
        {
            // The top-nodes delegate reads m_LeftPinForest on every enumeration, but the child and
            // leaf method groups are bound to the forest current at construction. LeftPinForest
            // must therefore be set before this is called, and a later replacement affects only
            // the top nodes of an existing view.
            return new FunctorBasedForest<T>(
                delegate { return m_LeftPinForest.Children(b); })
                {
                    ChildNodesFunctor = m_LeftPinForest.Children,
                    IsLeafFunctor = m_LeftPinForest.IsLeaf
                };
        }

        public virtual IEnumerable<IForest<T>> LeftPinsOfBlock(IEnumerable<T> eN)
        {
            foreach (T b in eN)
            {
                yield return LeftPinsOfBlock(b);
            }
        }

        public virtual IForest<T> RightPinsOfBlock(T b)
        {
            // Same binding as LeftPinsOfBlock: the top nodes follow the current right pin forest,
            // while the children and leaves stay with the forest present at construction.
            return new FunctorBasedForest<T>(
               delegate { return m_RightPinForest.Children(b); })
               {
                   ChildNodesFunctor = m_RightPinForest.Children,
                   IsLeafFunctor = m_RightPinForest.IsLeaf
               };
        }

        public virtual IEnumerable<IForest<T>> RightPinsOfBlock(IEnumerable<T> eN)
        {
            foreach (T b in eN)
            {
                yield return RightPinsOfBlock(b);
            }
        }

        public virtual IEnumerable<T> ConnectionsOfPin(T p)
        {
            // In debug builds a missing forest trips the assert; in release builds the caller gets
            // an empty sequence instead.
            Debug.Assert(m_ConnectionsOfPinForest != null);
            if (null == m_ConnectionsOfPinForest)
                return new EmptyEnumerable<T>();

            return m_ConnectionsOfPinForest.Children(p);
        }

        public virtual IEnumerable<IEnumerable<T>> ConnectionsOfPin(IEnumerable<T> eN)
        {
            foreach (T p in eN)
            {
                yield return ConnectionsOfPin(p);
            }
        }

        public virtual IEnumerable<T> PinsOfConnection(T p)
        {
            // In debug builds a missing forest trips the assert; in release builds the caller gets
            // an empty sequence instead.
            Debug.Assert(m_PinsOfConnectionForest != null);
            if (null == m_PinsOfConnectionForest)
                return new EmptyEnumerable<T>();

            return m_PinsOfConnectionForest.Children(p);
        }

        public virtual IEnumerable<IEnumerable<T>> PinsOfConnection(IEnumerable<T> eN)
        {
            foreach (T p in eN)
            {
                yield return PinsOfConnection(p);
            }
        }

        #endregion

        #region Event stuff

        public virtual void RaiseEvent(SignalChainChangedEventArgs<T> eA)
        {
            // Arguments are passed on unchanged, null included, with this chain as the sender.
            m_Changed.RaiseEvent(this, eA);
        }

        public override void Dispose()
        {
            // Base disposal runs first, then the event wrapper is released, so events raised by
            // the detaching setters below go through an already disposed wrapper.
            base.Dispose();
            m_Changed.Dispose();

            // The null check makes a second Dispose skip clearing the columns; ClearColumns still
            // runs while the list exists.
            if (null != m_Columns)
            {
                ClearColumns();
                m_Columns = null;
            }

            // Assigning through the setters rather than the fields detaches each handler and
            // releases each source through the same replacement path.
            ConnectionsOfPinForest = null;
            LeftPinForest = null;
            PinsOfConnectionForest = null;
            RightPinForest = null;
            PinDirectionProperty = null;
        }
        #endregion
    }
}
