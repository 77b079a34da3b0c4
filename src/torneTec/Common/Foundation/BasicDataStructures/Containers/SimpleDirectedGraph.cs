namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
    using System;
    using System.Collections.Generic;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;
    using torneTec.Common.Foundation.BasicDataStructures.Misc;

    /// <summary>
    /// Simple directed graph
    /// </summary>
    public class SimpleDirectedGraph<T> : ITransaction, ISimpleDirectedGraph<T>
    {
        #region describe data structures

        /// <summary>
        /// Maps a node to the set of direct predecessors of this node.
        /// </summary>
        private ExtendedDictionary<T, Set<T>> m_Predecessors;

        /// <summary>
        /// Maps a node to the set of direct successors of this node.
        /// </summary>
        private ExtendedDictionary<T, Set<T>> m_Successors;

        /// <summary>
        /// All nodes in the graph
        /// </summary>
        private Set<T> m_NodeSet;

        /// <summary>
        /// All nodes without predecessors
        /// </summary>
        private Set<T> m_NoPredecessorSet;

        /// <summary>
        /// All nodes without successors
        /// </summary>
        private Set<T> m_NoSuccessorSet;

        /// <summary>
        /// The changes recorded during the current transaction
        /// </summary>
        private RecordChangesImpl m_RecordChanges;
        #endregion

        /// <summary>
        /// Records graph changes made during one transaction so they can be undone in reverse order
        /// or redone in original order.
        /// </summary>
        protected class RecordChangesImpl : DisposableBase, IUndo
        {
            #region Define Undo Operations
            /// <summary>
            /// One recorded step. Each step calls back into the public graph methods, so replaying
            /// it while recording is active would record it again.
            /// </summary>
            public interface IGraphUndo
            {
                bool Undo(SimpleDirectedGraph<T> graph);

                bool Redo(SimpleDirectedGraph<T> graph);
            }
            #region Describe change to node set
            /// <summary>
            /// encapsulate a change to the set of unconnected nodes
            /// </summary>
            public class ChangeAddNode : IGraphUndo
            {
                private T m_Value;

                public ChangeAddNode(T t)
                {
                    this.m_Value = t;
                }

                public bool Undo(SimpleDirectedGraph<T> graph)
                {
                    graph.RemoveNode(m_Value);
                    return true;
                }

                public bool Redo(SimpleDirectedGraph<T> graph)
                {
                    graph.AddNode(m_Value);
                    return true;
                }
            }

            public class ChangeRemoveNode : IGraphUndo
            {
                private T m_Value;

                public ChangeRemoveNode(T t)
                {
                    this.m_Value = t;
                }

                public bool Undo(SimpleDirectedGraph<T> graph)
                {
                    graph.AddNode(m_Value);
                    return true;
                }

                public bool Redo(SimpleDirectedGraph<T> graph)
                {
                    graph.RemoveNode(m_Value);
                    return true;
                }
            }
            #endregion
            #region Describe change to arcs
            public class ChangeAddArc : IGraphUndo
            {
                private T m_Successor; 

                private T m_Predecessor;

                /// <summary>
                /// Note the parameter order is (succ, pred), but AddArc passes (pred, succ), so
                /// m_Successor holds the predecessor and the arc is replayed in the same direction
                /// it was added.
                /// </summary>
                public ChangeAddArc(T succ, T pred)
                {
                    this.m_Successor = succ;
                    this.m_Predecessor = pred;
                }

                public bool Undo(SimpleDirectedGraph<T> graph)
                {
                    graph.RemoveArc(m_Successor, m_Predecessor);
                    return true;
                }

                public bool Redo(SimpleDirectedGraph<T> graph)
                {
                    graph.AddArc(m_Successor, m_Predecessor);
                    return true;
                }
            }

            public class ChangeRemoveArc: IGraphUndo
            {
                private T m_Successor;

                private T m_Predecessor;

                /// <summary>
                /// Takes (pred, succ), matching RemoveArc, so Undo re-adds the arc in its original
                /// direction.
                /// </summary>
                public ChangeRemoveArc(T pred, T succ)
                {
                    this.m_Successor = succ;
                    this.m_Predecessor = pred;
                }

                public bool Undo(SimpleDirectedGraph<T> graph)
                {
                    graph.AddArc(m_Predecessor, m_Successor);
                    return true;
                }

                public bool Redo(SimpleDirectedGraph<T> graph)
                {
                    graph.RemoveArc(m_Predecessor, m_Successor);
                    return true;
                }
            }
            #endregion
            #region describe change to no pred or no succ set
            /// <summary>
            /// Records a membership change in the no-predecessor or no-successor set. When add is
            /// false the node left the set, so Undo puts it back.
            /// </summary>
            public class ChangeSetMembers : IGraphUndo
            {
                private IChangeSet<T> m_Set;

                private T m_Node;

                private bool m_Add;

                public ChangeSetMembers(IChangeSet<T> set, T node, bool add)
                {
                    this.m_Set = set;
                    m_Node = node;
                    m_Add = add;
                }

                /// <summary>
                /// This acts on the set directly rather than on the graph, so the arc steps
                /// recorded next to it must restore the arcs themselves.
                /// </summary>
                public bool Undo(SimpleDirectedGraph<T> graph)
                {
                    if (this.m_Add)
                    {
                        this.m_Set.Remove(this.m_Node);
                    }
                    else
                    {
                        this.m_Set.Add(this.m_Node);
                    }
                    return true;
                }

                public bool Redo(SimpleDirectedGraph<T> graph)
                {
                    if (this.m_Add)
                    {
                        this.m_Set.Add(this.m_Node);
                    }
                    else
                    {
                        this.m_Set.Remove(this.m_Node);
                    }
                    return true;
                }
            }
            #endregion
            #endregion

            #region Implement undo component

            private SimpleDirectedGraph<T> m_Graph;

            private List<IGraphUndo> m_Operations; 

            public RecordChangesImpl(SimpleDirectedGraph<T> graph)
            {
                this.m_Graph = graph;
                this.m_Operations = new List<IGraphUndo>();
            }

            public void Add(IGraphUndo sU)
            {
                m_Operations.Add(sU);
            }

            /// <summary>
            /// Steps are undone from last to first, so an arc is removed before the node it
            /// implicitly added is removed.
            /// </summary>
            public bool Undo()
            {
                for (int i = m_Operations.Count - 1 ; i >= 0 ; i-- )
                {
                    m_Operations[i].Undo(m_Graph);
                }
                return true;
            }

            /// <summary>
            /// Redo replays the steps in the order they were recorded.
            /// </summary>
            public bool Redo()
            {
                foreach (var op in m_Operations)
                {
                    op.Redo(m_Graph);
                }
                return true;
            }
            #endregion
        }

        #region undo-support
        /// <summary>
        /// Store changes to the m_NoPredecessorSet and the m_NoSuccessorSet as well as the node set
        /// </summary>
        protected RecordChangesImpl RecordChanges
        {
            // This is null outside a transaction started with undo, and then nothing is recorded.
            get { return m_RecordChanges; }
            set { m_RecordChanges = value; }
        }

        /// <summary>
        /// Add a node to the graph without any connections to/from it.
        /// </summary>
        /// <param name="node">The new node to add</param>
        public void AddNode(T node)
        {
            // A change is recorded only when the helper actually changed the graph, so repeated
            // adds leave no extra undo steps.
            if (this.AddNodeHelper(node))
            {
                if ((RecordChanges != null))
                {
                    RecordChanges.Add(new RecordChangesImpl.ChangeAddNode(node));
                }
            }
        }

        /// <summary>
        /// Remove node from the graph. This will remove ALL arcs relating to this node.
        /// </summary>
        /// <param name="node">The node to remove</param>
        public void RemoveNode(T node)
        {
            if (this.RemoveNodeHelper(node))
            {
                if (RecordChanges != null)
                {
                    this.RecordChanges.Add( new RecordChangesImpl.ChangeRemoveNode(node));
                }
            }
        }

        /// <summary>
        /// Add a directed arc between two nodes.
        /// If either node is NOT in the graph then they will be added first.
        /// </summary>
        /// <param name="pred">The direct predecessor</param>
        /// <param name="succ">The direct successor</param>
        public void AddArc(T pred, T succ)
        {
            if (this.AddArcHelper(pred, succ))
            {
                if (this.RecordChanges != null)
                {
                    this.RecordChanges.Add(new RecordChangesImpl.ChangeAddArc(pred, succ));
                }
            }
        }

        /// <summary>
        /// Remove a directed arc between two nodes.
        /// If the nodes are not connected OR do not exsit then this will
        /// exit without affecting anything.
        /// </summary>
        /// <param name="pred">The direct predecessor</param>
        /// <param name="succ">The direct successor</param>
        public void RemoveArc(T pred, T succ)
        {
            if (this.RemoveArcHelper(pred, succ))
            {
                if (RecordChanges != null)
                {
                    this.RecordChanges.Add(new RecordChangesImpl.ChangeRemoveArc(pred, succ));
                }
            }
        }
        #endregion
        #region graph construction and disposal

        /// <exclude/>
        public SimpleDirectedGraph()
        {
            this.m_NodeSet = new Set<T>();
            this.m_NoPredecessorSet = new Set<T>();
            this.m_NoSuccessorSet = new Set<T>();
            this.m_Predecessors = new ExtendedDictionary<T, Set<T>>();
            // Looking up a missing key yields a fresh empty set, so GetPredecessors and
            // GetSuccessors on an unknown node return an empty set rather than failing.
            this.m_Predecessors.SetDefaultFunction(t=> new Set<T>());
            this.m_Successors = new ExtendedDictionary<T, Set<T>>();
            this.m_Successors.SetDefaultFunction(t=> new Set<T>());
        }
        #endregion
        #region common helpers - provide mechanism for undo

        /// <summary>
        /// Returns false if the node is already present. A new node starts in both the
        /// no-predecessor and no-successor sets because it has no arcs yet.
        /// </summary>
        private bool AddNodeHelper(T node)
        {
            if (this.m_NodeSet.IsIn(node))
            {
                return false;
            }
            // add to node set
            this.m_NodeSet.Add(node);
            // initialize the predecessors and successors
            this.m_Predecessors[node] = new Set<T>();
            this.m_Successors[node] = new Set<T>();
            // add to both the NoPred and NoSucc sets
            this.m_NoPredecessorSet.Add(node);
            this.m_NoSuccessorSet.Add(node);
            return true;
        }

        /// <summary>
        /// Returns false if the node is absent. Arcs are removed through the public RemoveArc so
        /// each removal is recorded before the node itself.
        /// </summary>
        private bool RemoveNodeHelper(T node)
        {
            // test to see if node is not in the node set
            if (!m_NodeSet.IsIn(node))
            {
                return false;
            }
            // remove all arcs from and to this node (copies, as RemoveArc changes the sets)
            foreach (T v in new List<T>(m_Successors[node]))
            {
                this.RemoveArc(node, v);
            }
            foreach (T v in new List<T>(m_Predecessors[node]))
            {
                this.RemoveArc(v, node);
            }
            // remove from the predecessors & successors lists
            m_Predecessors.Remove(node);
            m_Successors.Remove(node);
            // remove from the no-Pred and no-Succ sets
            m_NoPredecessorSet.Remove(node);
            m_NoSuccessorSet.Remove(node);
            // remove from the node set
            m_NodeSet.Remove(node);
            return true;
        }

        /// <summary>
        /// Missing endpoints are added through the public AddNode so the node additions are
        /// recorded before the arc. For example, AddArc(a, b) on an empty graph records AddNode(b),
        /// AddNode(a), the changes to the two sets, and then the arc.
        /// </summary>
        private bool AddArcHelper(T pred, T succ)
        {
            // if successor not in the graph then add it
            if (!this.m_NodeSet.IsIn(succ))
            {
                this.AddNode(succ);
            }
            // if predecessor not in the graph then add it
            if (!this.m_NodeSet.IsIn(pred))
            {
                this.AddNode(pred);
            }

            // if the arc is already there then nothing to do
            if (m_Predecessors[succ].IsIn(pred))
            {
                return false;
            }

            // add pred to the predecessor set
            m_Predecessors[succ].Add(pred);
            // now handle the unconnected predecessors list
            if (m_NoPredecessorSet.RemoveHelper(succ))
            {
                if (m_RecordChanges != null)
                {
                    m_RecordChanges.Add(new RecordChangesImpl.ChangeSetMembers(
                        m_NoPredecessorSet, succ, false));
                }
            }
            // add succ to the successor set
            m_Successors[pred].Add(succ);
            // now handle the unconnected successors list
            if (m_NoSuccessorSet.RemoveHelper(pred))
            {
                if (m_RecordChanges != null)
                {
                    m_RecordChanges.Add(new RecordChangesImpl.ChangeSetMembers(
                        m_NoSuccessorSet, pred, false));
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false, and records nothing, if either node or the arc is missing.
        /// </summary>
        private bool RemoveArcHelper(T pred, T succ)
        {
            // if node not in graph then do nothing
            if ((!this.m_NodeSet.IsIn(succ)) || (!this.m_NodeSet.IsIn(pred)))
            {
                return false;
            }
            // if the arc is not there then do nothing
            if (!m_Predecessors[succ].IsIn(pred))
            {
                return false;
            }

            // handle predecessors
            Set<T> preds = m_Predecessors[succ];
            preds.Remove(pred);
            // When the last predecessor goes, succ joins the no-predecessor set and the change is
            // recorded.
            if ((preds.Count == 0) && m_NoPredecessorSet.AddHelper(succ) && (m_RecordChanges != null))
            {
                m_RecordChanges.Add(new RecordChangesImpl.ChangeSetMembers(
                    m_NoPredecessorSet, succ, true));
            }
            // handle successors
            Set<T> succs = m_Successors[pred];
            succs.Remove(succ);
            // Same for pred when its last successor goes, with the no-successor set.
            if ((succs.Count == 0) && m_NoSuccessorSet.AddHelper(pred) && (m_RecordChanges != null))
            {
                m_RecordChanges.Add(new RecordChangesImpl.ChangeSetMembers(
                    m_NoSuccessorSet, pred, true));
            }
            return true;
        }
        #endregion
        #region Support for Transactions (ITransaction and ISimpleDirectedGraph<T>) interface

        #region for ITransaction

        /// <summary>
        /// Force an Event
        /// </summary>
        /// <param name="eA">the event wrapper</param>
        public void RaiseEvent(SimpleDirectedGraphChangedEventArgs<T> eA)
        {
            ChangedWrapper.RaiseEvent(this, eA);
        }

        /// <summary>
        /// BeginTransaction - optionally store artifacts to support Undo
        /// </summary>
        /// <param name="undoRequested">Do we need to support Undo</param>
        public void BeginTransaction(bool undoRequested)
        {
            // Without undo, m_RecordChanges keeps its previous value, which is null after
            // EndTransaction.
            if (undoRequested)
            {
                m_RecordChanges = new RecordChangesImpl(this);
            }
        }

        /// <summary>
        /// EndTransaction
        /// </summary>
        /// <returns>An IUndo implementation to support Undo/Redo</returns>
        public IUndo EndTransaction()
        {
            RaiseEvent(null);
            // Returns null when the transaction was begun without undo. Recording stops after this
            // call.
            IUndo u = m_RecordChanges;
            this.m_RecordChanges = null;
            return u;
        }

        /// <exclude/>
        public ITransactionInstance BeginReadTransaction()
        {
            // Only BeginTransaction and EndTransaction are supported. All read and write
            // transaction calls throw.
            throw new NotSupportedException();
        }

        /// <exclude/>
        public bool BeginReadTransaction(TimeSpan tS, out ITransactionInstance tI)
        {
            throw new NotSupportedException();
        }

        /// <exclude/>
        public void EndReadTransaction(ITransactionInstance tI)
        {
            throw new NotSupportedException();
        }

        /// <exclude/>
        public ITransactionInstance BeginWriteTransaction()
        {
            throw new NotSupportedException();
        }

        /// <exclude/>
        public bool BeginWriteTransaction(TimeSpan tS, out ITransactionInstance tI)
        {
            throw new NotSupportedException();
        }

        /// <exclude/>
        public void EndWriteTransaction(ITransactionInstance tI)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region for ISimpleDirectedGraph<T>

        /// <summary>
        /// Find the direct predecessors of a node.
        /// </summary>
        /// <param name="node">The node in question</param>
        /// <returns>A possibly empty enumerable of direct predecessors</returns>
        public IReadSet<T> GetPredecessors(T node)
        {
            return m_Predecessors[node];
        }

        /// <summary>
        /// Find the direct successors of a node.
        /// </summary>
        /// <param name="node">The node in question</param>
        /// <returns>A possibly empty enumerable of direct successors</returns>
        public IReadSet<T> GetSuccessors(T node)
        {
            return m_Successors[node];
        }

        /// <summary>
        /// Retrieve the set of all nodes in the graph
        /// </summary>
        public IReadSet<T> NodeSet { get { return m_NodeSet; } }

        /// <summary>
        /// Retrieve the set of all nodes in the graph with no predecessors
        /// </summary>
        public IReadSet<T> NoPredecessorSet { get { return m_NoPredecessorSet; } }

        /// <summary>
        /// Retrieve the set of all nodes in the graph with no successors
        /// </summary>
        public IReadSet<T> NoSuccessorSet { get { return m_NoSuccessorSet; } }
        #endregion

        /// <exclude/>
        public EventWrapper<ISimpleDirectedGraph<T>, SimpleDirectedGraphChangedEventArgs<T>> 
           ChangedWrapper;

        /// <exclude/>
        public event VoidFunctor<ISimpleDirectedGraph<T>, SimpleDirectedGraphChangedEventArgs<T>> Changed
        {
            add { ChangedWrapper.Event += value; }
            remove { ChangedWrapper.Event -= value; }
        }
        #endregion
    }
}
