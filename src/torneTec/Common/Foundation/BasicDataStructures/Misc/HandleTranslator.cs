/*
 * Hands out a handle for each item the first time it is asked for and then remembers it. Apply
 * returns the handle already stored for a known item; otherwise it calls the generator functor,
 * stores the result in an injective two-way map and returns it. ReverseApply looks a handle up in
 * that same map, so it can only resolve handles that Apply has produced. The enumerable overloads
 * are lazy iterators, so nothing is translated or generated until the caller enumerates them.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc {
    public class HandleTranslator<T,H>:BasicDataStructureInterfaces.IRevertableFunction<T,H> {
       /// <summary>
       /// Called only for items not yet in the map; its result becomes that item's handle from then
       /// on.
       /// </summary>
       BasicDataStructureInterfaces.Functor< T,H> m_HandleGenerator;
       ExtendedDictionaryInjective<T, H>  m_Map;

       public HandleTranslator(BasicDataStructureInterfaces.Functor<T, H> handleGenerator) {
            this.m_HandleGenerator = handleGenerator;
            this.m_Map = new ExtendedDictionaryInjective<T, H>();
        }

        /// <summary>
        /// Gives the map one comparer for items and one for handles, so they decide which items
        /// count as already known and how handles are matched on reverse lookup.
        /// </summary>
        public HandleTranslator(BasicDataStructureInterfaces.Functor<T, H> handleGenerator, IEqualityComparer<T> eq1, IEqualityComparer<H> eq2) {
            this.m_HandleGenerator = handleGenerator;
            this.m_Map = new ExtendedDictionaryInjective<T,H>(eq1, eq2);
        }


        #region IRevertableFunction<T,H> Members

        public T ReverseApply(H h)
        {
            return this.m_Map.ReverseApply(h);
        }

        public IEnumerable<T> ReverseApply(IEnumerable<H> eN)
        {
            foreach (H h in eN)
            {
                yield return this.ReverseApply(h);
            }
        }

        #endregion

        #region IFunction<T,H> Members

        public H Apply(T t)
        {
            // Items equal under the map's comparer share one handle: calling Apply(a) twice runs
            // the generator once and returns the stored handle the second time.
            if (this.m_Map.ContainsKey(t))
            {
                return this.m_Map[t];
            }
            else
            { 
              H h =   this.m_HandleGenerator(t);
              this.m_Map[t] = h;
              return h;
            }

        }

        public IEnumerable<H> Apply(IEnumerable<T> eN)
        {
            foreach (T t in eN)
            { 
              yield return this.Apply(t);
            }
        }
        #endregion

        #region IRelation<T,H> Members

        public FundamentalTypes.Bool3 IsIn(T t1, H t2)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public FundamentalTypes.Bool3 IsIn(torneTec.Common.Foundation.FundamentalTypes.Pair<T, H> v)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IEnumerable<Bool3> IsIn(IEnumerable<Pair<T, H>> eN)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IEnumerable<T> PreSet
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public IEnumerable<H> PostSet
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public IEnumerable<H> GetRelatedForward(T t)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IEnumerable<T> GetRelatedBackward(H t)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
