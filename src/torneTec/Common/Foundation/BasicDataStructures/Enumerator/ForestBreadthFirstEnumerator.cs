/*
 * Walks a forest level by level, starting from the given nodes or else the forest's top nodes,
 * with a list used as a FIFO queue whose head is the current element.
 */
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerator;

namespace torneTec.Common.Foundation.BasicDataStructures.Enumerator
{
	public class ForestBreadthFirstEnumerator<T> : Misc.DisposableBase, IEnumerator<T>
	{
		public ForestBreadthFirstEnumerator(IForest<T> forest)
			: this(forest, null)
		{
		}

		public ForestBreadthFirstEnumerator(IForest<T> forest, IEnumerable<T> startNodes)
		{
			m_Forest = forest;
			m_StartNodes = startNodes;
			if (startNodes == null && forest != null)
			{
				m_StartNodes = forest.TopNodes;
			}
			m_Queue = new List<T>();
		}

		#region IEnumerator<T> Members

		/// <summary>
		/// Gibt das aktuelle Element zurück.
		/// </summary>
		public T Current
		{
			get { return m_Queue[0]; }
		}

		#endregion

		#region IEnumerator Members

		object IEnumerator.Current
		{
			get { return m_Queue[0]; }
		}

		public bool MoveNext()
		{
			// An empty queue means the walk has not started or was Reset, so the queue is seeded
			// with the start nodes; if both the forest and the start nodes were null, this foreach
			// throws.
			if (m_Queue.Count == 0)
			{
				foreach (T curChild in m_StartNodes)
				{
					m_Queue.Add(curChild);
				}
				return m_Queue.Count > 0;
			}
			else
			{
				// The head is expanded before it is dropped: with start nodes A and B, where A has
				// child C, the queue goes [A,B], [B,C], [C], then empty, which returns false.
				T current = m_Queue[0];
				IEnumerable<T> children = m_Forest.Children(current);
				foreach (T curChild in children)
				{
					m_Queue.Add(curChild);
				}
				m_Queue.RemoveAt(0);
				return m_Queue.Count > 0;
			}
		}

		#endregion

		public void Reset()
		{
			m_Queue.Clear();
		}

		public override void Dispose()
		{
			base.Dispose();
			Reset();
			m_Forest = null;
		}

		private IForest<T> m_Forest;
		private IEnumerable<T> m_StartNodes;

		/// <summary>
		/// Warteschlange der noch zu durchlaufenden Knoten
		/// </summary>
		private List<T> m_Queue;
	}
}
