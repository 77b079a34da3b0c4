/*
 * Keeps the set of objects currently exposed and runs a callback on each transition: Expose adds
 * an object not yet in the set and then calls ExposeFunctor, and UnExpose removes one that is
 * present and then calls UnExposeFunctor. Null objects, and objects IsRelevantFunctor rejects, are
 * ignored by both. The membership check and change happen together under a lock on the set, so
 * concurrent calls for the same object fire one callback. Dispose drops the set and both
 * callbacks, so the manager cannot be used after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

#pragma warning disable 1591

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    public class ExposedObjectsManager<T>:IDisposable
    {
        private Set<T> m_ExposedObjects;

        /// <summary>
        /// When null, every non-null object counts as relevant.
        /// </summary>
        Functor<T,bool> m_IsRelevantFunctor;
        VoidFunctor<T> m_ExposeFunctor;
        VoidFunctor<T> m_UnExposeFunctor;

        public ExposedObjectsManager()
        {
            m_ExposedObjects=new Set<T>();
        }

        #region PROPERTIES

        public Functor<T,bool> IsRelevantFunctor
        {
            get { return m_IsRelevantFunctor; }
            set { m_IsRelevantFunctor = value; }
        }

        public VoidFunctor<T> ExposeFunctor
        {
            get { return m_ExposeFunctor; }
            set { m_ExposeFunctor = value; }
        }

        public VoidFunctor<T> UnExposeFunctor
        {
            get { return m_UnExposeFunctor; }
            set { m_UnExposeFunctor = value; }
        }


        #endregion

        #region METHODS

        public void Expose(T t)
        {
            if(null==t)
            {
                return;
            }
            // Read into a local once, so a concurrent change of the property cannot make it null
            // between the check and the call.
            Functor<T,bool> iRF = IsRelevantFunctor;

            if(null!=iRF && !(iRF(t)) )
            {
                return;
            }

            bool changed;

            lock(m_ExposedObjects)
            {
                changed=!(m_ExposedObjects.IsIn(t));
                if(changed)
                {
                    m_ExposedObjects.Add(t);
                }
            }
            // The callback runs after the lock is released, so it may call back into this manager
            // without holding the set locked.
            if(changed)
            {
                VoidFunctor<T> fF = ExposeFunctor;
                if(null!=fF)
                {
                    fF(t);
                }
            }
        }

        public void UnExpose(System.Collections.Generic.IEnumerable<T> eN)
        {
            // The cast selects the non-generic overload; without it the call would resolve to this
            // same method and recurse.
            UnExpose((System.Collections.IEnumerable)eN);
        }

        public void UnExpose( System.Collections.IEnumerable eN)
        {
            foreach(object o in eN)
            {
                // An element that is not a T throws InvalidCastException partway, leaving the
                // earlier elements already unexposed.
                UnExpose((T)o);
            }
        }

        public void UnExpose(T t)
        {
            if(null==t)
            {
                return;
            }
            Functor<T,bool> iRF = IsRelevantFunctor;

            if(null!=iRF && !(iRF(t)) )
            {
                return;
            }

            bool changed;

            lock(m_ExposedObjects)
            {
                changed=m_ExposedObjects.IsIn(t);
                if(changed)
                {
                    m_ExposedObjects.Remove(t);
                }
            }
            if(changed)
            {
                VoidFunctor<T> fF = UnExposeFunctor;
                if(null!=fF)
                {
                    fF(t);
                }
            }
        }

        public void UnExposeAll()
        {
            // Unlike the single-object paths, callbacks here run while the lock is held, and
            // IsRelevantFunctor is not consulted, since only relevant objects ever entered the
            // set.
            lock(m_ExposedObjects)
            {
                VoidFunctor<T> fF = UnExposeFunctor;

                if(null!=fF)
                {
                    foreach(T t in m_ExposedObjects)
                    {
                        fF(t);
                    }
                }
                // The set is cleared even when no callback is set.
                m_ExposedObjects.Clear();
            }

        }


        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            m_ExposedObjects=null;
            m_ExposeFunctor=null;
            m_UnExposeFunctor=null;
        }

        #endregion

    }
}
