/*
 * Wraps another forest and answers every forest query from it, falling back to an empty forest
 * while none is set: no top nodes, no children, and every node a leaf. ManipulateChildrenForest
 * builds on it, passing the top nodes and single-node child sequences through an optional sequence
 * functor and letting an optional predicate decide leaves. The Decorated setter is the one place
 * that rewires change notifications, so the constructor and Dispose both go through it.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
    using System.Collections.Generic;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;
    using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

    /// <summary>
    /// Derived from BasicForest
    /// </summary>
    public class DecoratorForest<T> : BasicForest<T>
    {
        private IForest<T> m_Decorated;

        public IForest<T> Decorated
        {
            get
            {
                return m_Decorated;
            }
            set
            {
                // Changes of the decorated forest are passed on while someone listens.
                ChangedWrapper.ClearConnectionFunctors();
                // The old hookup is cleared before the field changes, so a replaced forest no
                // longer feeds this forest's Changed event.
                m_Decorated = value;
                // The add and remove delegates capture value, so a later unsubscribe targets the
                // same forest that was subscribed to, even after m_Decorated has been replaced.
                if (value != null)
                    ChangedWrapper.SetConnectFunctors(delegate(object o) { value.Changed += RaiseEvent; },
                                                      delegate(object o) { value.Changed -= RaiseEvent; });
            }
        }

        /// <summary>
        /// Creates a forest that decorates the given forest.
        /// </summary>
        /// <exclude/>
        public DecoratorForest(IForest<T> f)
        {
            // Assigning through the property rather than the field installs the change hookup for
            // f.
            this.Decorated = f;
        }

        /// <exclude/>
        public override IEnumerable<T> TopNodes
        {
            get
            {
                if (m_Decorated == null)
                {
                    return new EmptyEnumerable<T>();
                }
                return m_Decorated.TopNodes;
            }
        }

        /// <exclude/>
        override public IEnumerable<T> Children(T t)
        {
            if (m_Decorated == null)
            {
                return new EmptyEnumerable<T>();                
            }
            return m_Decorated.Children(t);
        }

        /// <exclude/>
        override public IEnumerable<IEnumerable<T>> Children(IEnumerable<T> eN)
        {
            if (m_Decorated == null)
            {
                // Maps each node of eN through a lambda that yields an empty sequence, so the
                // result still has one entry per input node.
                return new FunctorApplyEnumerable<T, IEnumerable<T>>(
                    t =>
                    {
                        return
                            new EmptyEnumerable<T>();
                    },
                    eN);
            }
            return m_Decorated.Children(eN);
        }

        /// <exclude/>
        override public bool IsLeaf(T t)
        {
            if (m_Decorated == null)
            {
                return true;
            }
            return m_Decorated.IsLeaf(t);
        }

        /// <exclude/>
        override public IEnumerable<bool> IsLeaf(IEnumerable<T> eN)
        {
            if (m_Decorated == null)
            {
                return new FunctorApplyEnumerable<T, bool>(
                    t => { return true; },
                    eN);
            }
            return m_Decorated.IsLeaf(eN);
        }

        /// <exclude/>
        public override void Dispose()
        {
            // Clearing Decorated first drops the connection to the wrapped forest before the base
            // disposal runs.
            this.Decorated = null;
            base.Dispose();
        }
    }

    /// <summary>
    /// Derived from DecoratorForest
    /// </summary>
    public class ManipulateChildrenForest<T> : DecoratorForest<T>, IForest<T>
    {
        public ManipulateChildrenForest(IForest<T> decorated)
            : base(decorated)
        {
        }

        /// <exclude/>
        private Functor<IEnumerable<T>, IEnumerable<T>> m_EnumerableFunctor;

        public Functor<IEnumerable<T>, IEnumerable<T>> EnumerableFunctor
        {
            get
            {
                return m_EnumerableFunctor;
            }
            set
            {
                m_EnumerableFunctor = value;
            }
        }

        /// <exclude/>
        private IEnumerable<T> TransformEnumerable(IEnumerable<T> eN)
        {
            // A null functor leaves the sequence from the decorated forest untouched.
            if (EnumerableFunctor == null)
            {
                return eN;
            }
            return EnumerableFunctor(eN);
        }

        /// <exclude/>
        private Functor<T, bool> m_IsLeafFunctor;

        public Functor<T, bool> IsLeafFunctor
        {
            get
            {
                return m_IsLeafFunctor;
            }
            set
            {
                m_IsLeafFunctor = value;
            }
        }

        /// <summary>
        /// Use the EnumerableFunctor to set the IsLeafFunctor.
        /// </summary>
        public void SetIsLeafFunctorForEnumerableFunctor()
        {
            // Children here is the overridden one, so a node counts as a leaf when its transformed
            // child sequence is empty; for example, children a and b both filtered away by
            // EnumerableFunctor make MoveNext return false and IsLeaf true. The lambda reads
            // EnumerableFunctor on each call, so later changes to it still apply.
            IsLeafFunctor = t => !Children(t).GetEnumerator().MoveNext();
        }

        /// <exclude/>
        public override IEnumerable<T> TopNodes
        {
            get
            {
                // Only TopNodes and the single-node Children are transformed; the overloads taking
                // a sequence of nodes come from DecoratorForest unchanged.
                IEnumerable<T> tops = base.TopNodes;
                return TransformEnumerable(tops);
            }
        }

        /// <exclude/>
        public override IEnumerable<T> Children(T t)
        {
            IEnumerable<T> kids = base.Children(t);
            return TransformEnumerable(kids);
        }

        /// <exclude/>
        public override bool IsLeaf(T t)
        {
            if (IsLeafFunctor == null)
            {
                // Without a predicate the decorated forest decides, or true when no forest is set.
                return base.IsLeaf(t);
            }
            return IsLeafFunctor(t);
        }
    }
}
