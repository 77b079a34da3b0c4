using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.PriorityQueue {
    /// <summary>
    /// implements a priority queue of items that may be attributed as new with respect to a elevation predicate. 
    /// New Items reside on the top of the queue.
    /// Add and Remove top item are 0(1) if the added items are NOT new.
    /// If the items are new these operations are O(n) vwith n being the current number of items inside this priority queue.
    /// THe number of items however is bounded by the number of added items so far.
    /// </summary>
    public class StackedPriorityQueue<T> : DisposableBase, torneTec.Common.Foundation.BasicDataStructureInterfaces.IPriorityQueue<T> {
        #region Internal Data
        /// <summary>
        /// Count is tracked on its own because elements are spread over several queues.
        /// </summary>
        long m_Count = 0;        
        /// <summary>
        /// Each stacked queue holds one block of items; items in an upper queue come out before
        /// those below, and within a queue order is first in, first out.
        /// </summary>
        Stack<Queue<T>> m_QueueStack = new Stack<Queue<T>>();
        #endregion

        torneTec.Common.Foundation.BasicDataStructureInterfaces.Functor<T, bool> m_ElevateFunctor;

        public torneTec.Common.Foundation.BasicDataStructureInterfaces.Functor<T, bool> ElevateFunctor
        {
            get { return m_ElevateFunctor; }
            set { m_ElevateFunctor = value; }
        }

        public StackedPriorityQueue()
            : this(null)
        {

        }

        /// <summary>
        /// Construct the priority queue.
        /// </summary>
        /// <param name="elevateFunctor">predicate to find out if an item has to elevated.</param>
        public StackedPriorityQueue(BasicDataStructureInterfaces.Functor<T, bool> elevateFunctor)
        {
            this.ElevateFunctor = elevateFunctor;
        }

        public long Count
        {
            get { return this.m_Count; }
        }

        public T RemoveTop()
        {
            // No check for an empty queue: on empty the count still drops and Peek throws
            // InvalidOperationException.
            m_Count--;
            Queue<T> head = this.m_QueueStack.Peek(); ;
            // Drained queues above are popped lazily, which is why removal costs more after
            // elevated items.
            while (head.Count == 0)
            {
                this.m_QueueStack.Pop();
                head = this.m_QueueStack.Peek();
            }
            return head.Dequeue();
        }

        public void Add(T t)
        {
            m_Count++;
            BasicDataStructureInterfaces.Functor<T,bool> ef = this.ElevateFunctor;
            // An elevated item opens a new queue on top so it is served before everything added
            // earlier.
            if((ef != null && ef(t)) || this.m_QueueStack.Count == 0)
            {
                this.m_QueueStack.Push(new Queue<T>());
            }
            this.m_QueueStack.Peek().Enqueue(t);
        }

        public void Add(IEnumerable<T> eN)
        {
            BasicDataStructureInterfaces.Functor<T, bool> ef = this.ElevateFunctor;
            if (ef == null)
            {
                foreach (T t in eN)
                {
                    this.Add(t);
                }
            }
            else
            {
                // Batched form: all elevated items of one call share a single new top block, so
                // they keep their mutual order but none outranks another.
                if (this.m_QueueStack.Count == 0)
                {
                    this.m_QueueStack.Push(new Queue<T>());
                }
                Queue<T> head = this.m_QueueStack.Peek();
                Queue<T> blockQueue = null;
                foreach (T t in eN)
                {
                    m_Count++;
                    if (ef(t))
                    {
                        if (blockQueue == null)
                        {
                            blockQueue = new Queue<T>();
                        }
                        blockQueue.Enqueue(t);
                    }
                    else
                    {
                        // Non-elevated items join the queue that was on top before the call, so
                        // they stay below this call's elevated block.
                        head.Enqueue(t);
                    }
                }
                if (blockQueue != null)
                {
                    this.m_QueueStack.Push(blockQueue);
                }
            }

        }


        public void Clear()
        {
            this.m_Count = 0;
            this.m_QueueStack.Clear();
        }


        public IEnumerator<T> GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
