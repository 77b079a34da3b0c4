using System.Collections;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest {
	#region class TieredLevelledForest<T>
	/// <summary>
	/// A levelled forest is defined as a sequence of forests.
	/// </summary>
	/// <remarks>
	/// other names which have been used for this:
	/// - Tiered, which fits to the view, and the implementation.
	/// </remarks>
	public class TieredLevelledForest<T> : DisposableBase, ILevelledForest<T> {
		/// <summary>
		/// The forests of the levels.
		/// </summary>
		private List<IForest<T>> m_Forests;

		private EventWrapper<ILevelledForest<T>, LevelledForestChangedEventArgs<T>> m_Changed;
		public event VoidFunctor<ILevelledForest<T>, LevelledForestChangedEventArgs<T>> Changed {
			add { this.m_Changed.Event += value; }
			remove { this.m_Changed.Event -= value; }
		}

		/// <summary>
		/// Each level takes a reference on its forest; Dispose releases them all.
		/// </summary>
		public void AddLevel(IForest<T> f) {
			DisposableBase.IncrementRefCounter(f);
			this.m_Forests.Add(f);
			f.Changed += this.LevelChanged;
		}

		/// <summary>
		/// A change of any level's forest is passed on as a change on every level.
		/// </summary>
		private void LevelChanged(IForest<T> f, ForestChangedEventArgs<T> eA) {
			this.RaiseEvent(new ForestLevelledForestChangedEventArgs<T>(eA));
		}
		#region ILevelledForest<T> Members

		public TieredLevelledForest() {
			this.m_Forests = new List<IForest<T>>();
			this.m_Changed = new EventWrapper<ILevelledForest<T>, LevelledForestChangedEventArgs<T>>();
		}

		/// <implements>
		/// <see cref="ILevelledForest{T}.TopNodes">
		/// ILevelledForest&lt;T&gt;.TopNodes
		/// </see>
		/// property
		/// </implements>
		/// <remarks>
		/// This is dangerous because the caller cannot Dispose the IEnumerable.
		/// </remarks>
		public IEnumerable<T> TopNodes {
			get {
				if(this.m_Forests.Count == 0) {
					return new EmptyEnumerable<T>();
				}
				return this.m_Forests[0].TopNodes;
			}
		}

		/// <implements>
		/// <see cref="ILevelledForest{T}.Children(int, T)">
		/// ILevelledForest&lt;T&gt;.Children
		/// </see>
		/// method
		/// </implements>
		/// <remarks>
		/// This is dangerous because the caller cannot dispose the returned object.
		/// </remarks>
		public IEnumerable<T> Children(int level, T t) {
			// Children of a node on a level live in the next level's forest; past the last level
			// the result is empty.
			if(level + 1 >= this.m_Forests.Count) {
				return new EmptyEnumerable<T>();
			}
			return this.m_Forests[level + 1].Children(t);
		}

		/// <param name="eN">
		/// enumeration of level - node pairs
		/// </param>
		/// <returns>
		/// enumeration of children of the nodes
		/// </returns>
		/// <implements>
		/// Implements <see cref="ILevelledForest{T}.Children(IEnumerable{Pair{int, T}})">ILevelledForest&lt;T&gt;.Children()</see>
		/// </implements>
		/// <remarks>
		/// This is dangerous because the caller cannot dispose the iteratee.
		/// </remarks>
		public IEnumerable<IEnumerable<T>> Children(IEnumerable<Pair<int, T>> eN) {
			List<IEnumerable<T>> tL = new List<IEnumerable<T>>();

			foreach(Pair<int, T> np in eN) {
				tL.Add(this.Children(np.First, np.Second));
			}

			return tL;
		}

		/// <implements>
		/// <see cref="ILevelledForest{T}.IsLeaf(int, T)">
		/// ILevelledForest&lt;T&gt;.IsLeaf
		/// </see>
		/// method
		/// </implements>
		public bool IsLeaf(int level, T t) {
			// Nodes on the last level are always leaves.
			if(level + 1 >= this.m_Forests.Count) {
				return true;
			}
			return this.m_Forests[level + 1].IsLeaf(t);
		}


		/// <param name="eN">
		/// enumeration of <c>(levelOfNode,nodeValue)</c>
		/// </param>
		/// <returns>
		/// enumerates for each of the nodes if it is a leaf
		/// </returns>
		/// <implements>
		/// Implements <see cref="ILevelledForest{T}.IsLeaf(IEnumerable{Pair{int, T}})">ILevelledForest&lt;T&gt;.IsLeaf()</see>
		/// </implements>
		/// <remarks>
		/// This is dangerous because the caller cannot dispose the iteratee.
		/// </remarks>
		public IEnumerable<bool> IsLeaf(IEnumerable<Pair<int, T>> eN) {
			List<bool> tL = new List<bool>();

			foreach(Pair<int, T> np in eN) {
				tL.Add(this.IsLeaf(np.First, np.Second));
			}

			return tL;
		}

		public void RaiseEvent(LevelledForestChangedEventArgs<T> eA) {
			this.m_Changed.RaiseEvent(this, eA);
		}

		#endregion

		/// <summary>
		/// m_Changed is disposed even after m_Forests has been released, so calling Dispose twice
		/// disposes it again.
		/// </summary>
		public override void Dispose() {
			base.Dispose();
			if(this.m_Forests != null) {
				foreach(IForest<T> f in this.m_Forests) {
					f.Changed -= this.LevelChanged;
				}
				DisposableBase.DecrementRefCounterList(this.m_Forests);
				this.m_Forests = null;
			}
			this.m_Changed.Dispose();
		}
	}
	#endregion // class TieredLevelledForest<T>

	#region class LevelledForestChangedEventArgsGatherer
	/// <summary>
	/// Merges several change notifications into one; a null event means anything may have changed,
	/// and then the combined result is null.
	/// </summary>
	public class LevelledForestChangedEventArgsGatherer<T> {
		private int m_TotalNumberOfGatheredEventArgs;
		private int m_NumberOfGatheredEventArgs;
		private bool m_AllChangesPossible;
		private bool m_TopNodesChanged;
		private Set<T> m_ChildrenChanged;

		// raw state information    
		private void Init() {
			// m_TopNodesChanged is cleared here, so once set it stays set until the next
			// combined result.
			this.m_AllChangesPossible = false;
			this.m_TopNodesChanged = false;
			this.m_ChildrenChanged = new Set<T>();
		}

		/// <summary>
		/// Set being null means the children are unknown. A null function or a null relation turns
		/// the set into null for good, until the next Init.
		/// </summary>
		private void CombineChangeInfo<R>(IFunction<R, bool> f, ref Set<R> set) {
			if(set == null) {
				return;
			}
			if(f == null) {
				set = null;
				return;
			}
			IEnumerable<R> tL = f.GetRelatedBackward(true); // all nodes with existing relation
			if(tL == null) {
				set = null;
				return;
			}
			set.Add(tL);
		}
		//
		// state control

		public void Reset() {
			this.NumberOfGatheredEventArgs = 0;
			this.Init();
		}
		//
		// Properties

		/// <summary>
		/// Number of event args gathered since the last reset
		/// </summary>
		public int NumberOfGatheredEventArgs {
			get {
				return this.m_NumberOfGatheredEventArgs;
			}
			set {
				this.m_NumberOfGatheredEventArgs = value;
			}
		}
		//
		// using

		public void Add(LevelledForestChangedEventArgs<T> eA) {
			this.m_NumberOfGatheredEventArgs += 1;
			this.m_TotalNumberOfGatheredEventArgs += 1;
			// Once all changes are possible, later events only raise the counters.
			if(this.m_AllChangesPossible) {
				return;
			}
			if(eA == null) {
				this.m_AllChangesPossible = true;
				return;
			}
			this.m_TopNodesChanged |= eA.TopNodesChanged;
			this.CombineChangeInfo(eA.ChildrenChanged, ref m_ChildrenChanged);
		}

		/// <summary>
		/// Reading this resets the gatherer, because CombinedEventArgs resets as well, so a second
		/// read sees an empty state.
		/// </summary>
		public LevelledForestChangedEventArgs<T> CombinedLevelledEventArgs {
			get {
				LevelledForestChangedEventArgs<T> eA = null;
				if(!this.m_AllChangesPossible) {
					ForestLevelledForestChangedEventArgs<T> result = new ForestLevelledForestChangedEventArgs<T>(this.CombinedEventArgs);
					eA = result;
				}
				this.Reset();
				return eA;
			}
		}

		public ForestChangedEventArgs<T> CombinedEventArgs {
			get {
				ForestChangedEventArgs<T> eA = null;
				if(!this.m_AllChangesPossible) {
					torneTec.Common.Foundation.BasicDataStructures.Forest.SimpleForestChangedEventArgs<T> result = new torneTec.Common.Foundation.BasicDataStructures.Forest.SimpleForestChangedEventArgs<T>();
					result.SetTopNodesChanged(this.m_TopNodesChanged);
					result.SetChildrenChanged(this.m_ChildrenChanged);
					eA = result;
				}
				this.Reset();
				return eA;
			}
		}
	}
	#endregion // class LevelledForestChangedEventArgsGatherer

	#region class BasicLevelledForest<T>
	public abstract class BasicLevelledForest<T> : DisposableBase, ILevelledForest<T> {
		/// <summary>
		/// A preinitialized event caller.
		/// </summary>
		public EventWrapper<ILevelledForest<T>, LevelledForestChangedEventArgs<T>> ChangedWrapper;
		public event VoidFunctor<ILevelledForest<T>, LevelledForestChangedEventArgs<T>> Changed {
			add { this.ChangedWrapper.Event += value; }
			remove { this.ChangedWrapper.Event -= value; }
		}

		/// <summary>
		/// The result  <paramref name="IEnumerable{T}"/> shall not be Disposed.
		/// </summary>
		public abstract IEnumerable<T> TopNodes {
			get;
			set;
		}

		/// <remarks>
		/// The result  <paramref name="IEnumerable{T}"/> shall not be Disposed.
		/// </remarks>
		public abstract IEnumerable<T> Children(int level, T t);

		public virtual IEnumerable<IEnumerable<T>> Children(IEnumerable<Pair<int, T>> eN) {
			foreach(Pair<int, T> np in eN) {
				yield return this.Children(np.First, np.Second);
			}
		}

		public virtual bool IsLeaf(int level, T t) {
			IEnumerable<T> children = this.Children(level, t);

			// Only checks whether there is a first child; the enumerator is not disposed.
			IEnumerator<T> ie = children.GetEnumerator();
			return !ie.MoveNext();
		}


		public virtual IEnumerable<bool> IsLeaf(IEnumerable<Pair<int, T>> eN) {
			foreach(Pair<int, T> np in eN) {
				yield return this.IsLeaf(np.First, np.Second);
			}
		}
		//
		// event connection and event invoker

		public virtual void RaiseEvent(LevelledForestChangedEventArgs<T> eA) {
			this.ChangedWrapper.RaiseEvent(this, eA);
		}

		public virtual void RaiseEvent(object sender, System.EventArgs e) {
			// A null argument signals that anything may have changed.
			this.RaiseEvent((LevelledForestChangedEventArgs<T>) null);
		}

		protected BasicLevelledForest() {
		}
	}
	#endregion // class BasicLevelledForest<T>
}
