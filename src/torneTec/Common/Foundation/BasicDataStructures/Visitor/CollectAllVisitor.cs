/*
 * Visitor that appends every visited element to a list, in visit order, and tells the traversal to
 * continue until an optional element limit is reached.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Visitor
{
    using System;
    using System.Collections.Generic;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;
    using torneTec.Common.Foundation.BasicDataStructures.Misc;

    /// <exclude/>
    public class CollectAllVisitor<T> : DisposableBase, IVisitor<T>
    {
        private List<T> m_List;

        public List<T> Elements { get { return m_List; } }

        private int m_MaxElements;

        public int MaxElements
        {
            get
            {
                return m_MaxElements;
            }
            set
            {
                m_MaxElements = value;
            }
        }
        
        private bool WantMoreElements()
        {
            // A negative limit means no limit; with MaxElements 2, the second Visit brings the
            // count to 2 and returns false.
            return (MaxElements < 0) || 
                   (MaxElements > m_List.Count);
        }
        
        public CollectAllVisitor(List<T> l)
        {
            if (l == null)
            {
                l = new List<T>();
            }
            // The caller's list is filled in place, so elements already in it count toward
            // MaxElements.
            m_List = l;
            MaxElements = -1;
        }

        public CollectAllVisitor()
            : this(null)
        {
        }

        public bool StartVisitHierarchical(T t)
        {
            return WantMoreElements();
        }

        /// <exclude/>
        public bool StopVisitHierarchical(T t)
        {
            return WantMoreElements();
        }

        /// <exclude/>
        public bool Visit(T t)
        {
            // Visit adds even when the limit is already met; only its return value reports that.
            m_List.Add(t);
            return WantMoreElements();
        }

        /// <exclude/>
        public override void Dispose()
        {
            base.Dispose();
            // After disposal Elements returns null.
            m_List = null;
        }
    }
}
