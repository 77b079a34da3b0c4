namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
	using System;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;
	using torneTec.Common.Foundation.BasicDataStructures.Containers;

	public class CacheForest<T> : BasicForest<T>
	{
		private long m_TimeStamp;
		/// <summary>
		/// The forest the nodes are taken from
		/// </summary>
		private IForest<T> m_Cached;
		private List<T> m_TopNodes;
		private ExtendedDictionary<T, List<T>> m_Children;

		public IForest<T> Cached
		{
			get
			{
				return m_Cached;
			}
		}

		public CacheForest(IForest<T> cached)
			: this(cached, null)
		{
		}

		public CacheForest(IForest<T> cached, IEqualityComparer<T> eC)
		{
			m_Cached = cached;
			m_Children = new ExtendedDictionary<T, List<T>>(eC);
			// While someone listens, the changes of the cached forest clear the cache and are
			// passed on. Connecting or disconnecting clears it too, as it could have gone stale
			// while nobody was listening for changes.
			this.ChangedWrapper.ConnectFunctor = delegate { this.EventHandler(null, null); m_Cached.Changed += EventHandler; };
			this.ChangedWrapper.UnConnectFunctor = delegate { m_Cached.Changed -= EventHandler; this.EventHandler(null, null); };
		}

		public override IEnumerable<T> TopNodes
		{
	
			get
			{
				// The top nodes are read into a local first, so that a concurrent clear cannot
				// null the cache between the check and the return.
				IEnumerable<T> tn = m_TopNodes;
				if (tn != null)
				{
					return tn;
				}
				tn = Cached.TopNodes;
				List<T> tnl = new List<T>(tn);
				
				m_TopNodes = tnl;
				return tnl;
			}
		}

		public override IEnumerable<T> Children(T t)
		{
			
			lock (m_Children)
			{
				if (m_Children.ContainsKey(t))
				{
					return m_Children[t];
				}
			}
			// The source forest is queried outside the lock. Two threads may fill the same key at
			// once; the later one wins, and both results come from the same source.
			IEnumerable<T> tn = Cached.Children(t);
			List<T> tnl = new List<T>(tn);
			 
			lock (m_Children)
			{
				m_Children[t] = tnl;
			}
			return tnl;
		}

		public override IEnumerable<bool> IsLeaf(IEnumerable<T> eN)
		{
			IEnumerable<IEnumerable<T>> eEN = Children(eN);
			List<bool> result = new List<bool>();
			foreach (IEnumerable<T> eN1 in eEN)
			{
				IEnumerator<T> s1 = eN1.GetEnumerator();
				// A node counts as a leaf when its cached child list is empty, so the source
				// forest's IsLeaf is never consulted.
				result.Add(!s1.MoveNext());
			}
			return result;
		}

		private void EventHandler(IForest<T> f, ForestChangedEventArgs<T> eA)
		{
			// The caches are cleared before listeners are notified, so handlers that query this
			// forest see fresh data.
			m_TopNodes = null;
			lock (m_Children)
			{
				m_TimeStamp++;
				m_Children.Clear();
			}
			RaiseEvent(eA);
		}
	} 
}
