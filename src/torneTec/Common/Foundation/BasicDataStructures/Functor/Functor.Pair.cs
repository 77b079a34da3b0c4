/*
 * Function adapters built from delegates. PairComponentFunctor maps a pair by applying a separate
 * delegate to each component. ConcatEnumerableResult1 calls every registered delegate with the
 * same input and joins their sequence results. Both drop their delegate references on Dispose.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.Functor
{
    public class PairComponentFunctor<T1, R1, T2, R2>
        : DisposableBase, IFunctor<Pair<T1, T2>, Pair<R1, R2>>
    {
        private Functor<T1, R1> m_F1;
        private Functor<T2, R2> m_F2;

        public PairComponentFunctor(Functor<T1, R1> f1, Functor<T2, R2> f2)
        {
            m_F1 = f1;
            m_F2 = f2;
        }

        /// <summary>
        /// m_F1 runs before m_F2; the two components never see each other's values.
        /// </summary>
        public Pair<R1, R2> Apply(Pair<T1, T2> p)
        {
            R1 v1 = m_F1(p.First);
            R2 v2 = m_F2(p.Second);

            return new Pair<R1, R2>(v1, v2);
        }

        public override void Dispose()
        {
            base.Dispose();

            m_F1 = null;
            m_F2 = null;
        }
    }

    public class ConcatEnumerableResult1<T, R>
        : DisposableBase,
        IFunctor<T, IEnumerable<R>>
    {
        private List<Functor<T, IEnumerable<R>>> m_FctList;

        /// <summary>
        /// Delegates are called in the order they were added.
        /// </summary>
        public void AddFunctor(Functor<T, IEnumerable<R>> fct)
        {
            m_FctList.Add(fct);
        }

        public ConcatEnumerableResult1()
        {
            m_FctList = new List<Functor<T, IEnumerable<R>>>();
        }

        /// <summary>
        /// Each delegate is called right away. A delegate that throws or returns null adds nothing.
        /// The try block covers only the call, not the later enumeration of a returned sequence.
        /// </summary>
        public IEnumerable<R> Apply(T v)
        {
            List<IEnumerable<R>> lst = new List<IEnumerable<R>>();
            foreach (Functor<T,IEnumerable<R>> f in m_FctList)
            {
                try
                {
                    IEnumerable<R> r = f(v);
                    if (r != null) { lst.Add(r); }
                }
                catch { }
            }
            return new JoinEnumerables<R>(lst);
        }



        public override void Dispose()
        {
            base.Dispose();

            m_FctList = null;
        }
    }
}
