/*
 * Visitor that captures the element at a zero-based position: Counter counts the visits still to
 * skip, and Found and Element report the result.
 */
#region Using directives

using System;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

#endregion

namespace torneTec.Common.Foundation.BasicDataStructures.Visitor
{
    public class GetNthVisitor<T> : DisposableBase, IVisitor<T>
    {
        private bool m_Found;
        private T m_Element;
        private int m_Counter;

        // members

        public bool Found
        {
            get { return m_Found; }
        }
        public T Element
        {
            get { return m_Element; }
        }

        public int Counter
        {
            get { return m_Counter; }
            set { m_Counter = value; }
        }

        /// <summary>
        /// Count 2 skips two visits and captures the third; the parameterless constructor leaves
        /// Counter at 0 and captures the first.
        /// </summary>
        public GetNthVisitor(int count)
        {
            m_Counter = count;
        }

        public GetNthVisitor()
        {
        }

        #region IVisitor<T> Members

        /// <summary>
        /// Both hierarchical hooks return false once the element is found, so descent stops.
        /// </summary>
        public bool StartVisitHierarchical(T t)
        {
            return !Found;
        }

        public bool StopVisitHierarchical(T t)
        {
            return !Found;
        }

        /// <summary>
        /// Returns true while still counting down; the capturing visit leaves Counter at -1 and
        /// returns false, as do all later visits, e.g. count 1 over a, b gives true for a and false
        /// for b, with b captured.
        /// </summary>
        public bool Visit(T t)
        {
            if (Counter == 0)
            {
                m_Element = t;
                m_Found = true;
            }
            Counter--;
            return Counter >= 0;
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            base.Dispose();
            // Clears the captured element so the visitor no longer references it.
            m_Element = default(T);
        }

        #endregion
    }
}
