/*
 * Presents an existing forest of T elements as a forest of handles of type H. A reversible
 * function turns elements into handles on the way out and handles back into elements on the way
 * in. Top nodes are translated once and cached, while children are looked up in the wrapped forest
 * on each call.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.Forest {
    public class HandleForest< H, T > : BasicForest< H > {

        private IRevertableFunction< T, H > m_Translator;
        public IRevertableFunction< T, H > Translator 
        {
            get
            {
                return m_Translator;
            }
        }


        private IForest< T > m_Forest;

        /// <summary>
        /// Children and IsLeaf reverse a handle before asking the wrapped forest, so the translator
        /// must map a handle produced here back to the same element.
        /// </summary>
        public H TranslateToHandle( T t ) 
        {
            return m_Translator.Apply(t);
        }

        public T TranslateFromHandle( H h ) 
        {
            return m_Translator.ReverseApply(h);
        }



        public HandleForest( IForest< T > forest, IRevertableFunction< T, H > translator ) 
        {
            m_Translator = translator;
            m_Forest = forest;
        }

        /// <summary>
        /// Filled on the first read of TopNodes and kept until Dispose, so top nodes added to the
        /// wrapped forest later are not seen.
        /// </summary>
        List< H > m_TopNodes;

        public override IEnumerable< H > TopNodes 
        {
            get 
            {
                if (m_TopNodes == null) 
                {
                    m_TopNodes = new List< H >();
                    foreach (T t in m_Forest.TopNodes) 
                    {
                        m_TopNodes.Add(TranslateToHandle(t));
                    }
                }
                return m_TopNodes;
            }
        }
        public override IEnumerable< H > Children( H h ) 
        {
            return new FunctorApplyEnumerable< T, H >(
                delegate( T t ) 
                {
                    return TranslateToHandle(t);
                },
                m_Forest.Children(TranslateFromHandle(h)));
        }

        public override bool IsLeaf( H h ) 
        {
            return m_Forest.IsLeaf(TranslateFromHandle(h));
        }

        /// <summary>
        /// Drops the translator, the wrapped forest and the cached list before the base class
        /// disposes; nothing here disposes the wrapped forest.
        /// </summary>
        public override void Dispose() 
        {
            m_Translator = null;
            m_Forest = null;
            m_TopNodes = null;
            base.Dispose();
        }
    }
}
