/*
 * Maps each key to one value and keeps a reverse index from each value to the set of keys that
 * hold it, so lookups work in both directions. Set and Remove update both dictionaries together.
 * RemoveReverse must run before the forward entry changes, because it reads the old value to find
 * the right reverse set. Reads of a missing key fall back to DefaultFunction, or to default(R),
 * and store nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers
{
	public class ExtendedDictionaryBiDir<T, R> : DisposableBase, IFunction<T, R>, IRelation<T, R>
	{
		#region Data members
		private Dictionary<T, R> m_Map;
		/// <summary>
		/// Sets here are never left empty: when the last key leaves a set, its entry is dropped, so
		/// Reverse of an unused value yields an EmptyEnumerable.
		/// </summary>
		private Dictionary<R, Set<T>> m_Reverse;
		private IFunction<T, R> m_DefaultFct;
		private IEqualityComparer<T> m_TComparer;
		#endregion

		
		/// <summary>
		/// Takes t out of the reverse set of its current value and ignores a key that is not in
		/// m_Map. It throws if the set did not shrink by exactly one, because that means the two
		/// dictionaries disagree.
		/// </summary>
		private void RemoveReverse(T t)
		{
			R r;
			if (m_Map.TryGetValue(t, out r))
			{
				Set<T> s = m_Reverse[r];
				long lBefore = s.Count;
				s.Remove(t);
				long lAfter = s.Count;
				if (lAfter + 1 != lBefore)
				{
					throw new Exception("Reverse direction could not be found");
				}
				if (lAfter == 0)
				{
					m_Reverse.Remove(r);
				}
			}
		}

		public IFunction<T, R> DefaultFunction
		{
			get { return m_DefaultFct; }
			set { m_DefaultFct = value; }
		}
		#region Construction

		public ExtendedDictionaryBiDir()
			: this(null, null)
		{

		}

		public ExtendedDictionaryBiDir(IEqualityComparer<T> comparer1, IEqualityComparer<R> comparer2)
		{
			// Kept so that the reverse sets created in Set compare keys the same way m_Map does.
			m_TComparer = comparer1;
			m_Map = new Dictionary<T,R>(comparer1);
			m_Reverse = new Dictionary<R,Set<T>>(comparer2);
		}

		#endregion

		#region Dictionary Interface

		public void Clear()
		{
			m_Map.Clear();
			m_Reverse.Clear();
		}

		public R item(T t)
		{
			R r;
			if (m_Map.TryGetValue(t, out r))
			{
				return r;
			}
			else
			{
				if (DefaultFunction != null)
				{
					return DefaultFunction.Apply(t);
				}
				else
				{
					return default(R);
				}
			}
		}

		public R this[T t]
		{
			get
			{
				return item(t);
			}
			set
			{
				Set(t, value);
			}
		}

		public IEnumerable<T> Reverse(R r)
		{
			Set<T> s;
			if (m_Reverse.TryGetValue(r, out s))
			{
				return s;
			}
			else
			{
				return new EmptyEnumerable<T>();
			}
		}

		public IEnumerable<T> Keys
		{
			get
			{
				return m_Map.Keys;
			}
		}

		public bool ContainsKey(T t)
		{
			return m_Map.ContainsKey(t);
		}

		/// <summary>
		/// Example: after Set(a,1) and Set(b,1), the reverse entry for 1 is {a,b}. Set(a,2) first
		/// drops a from it, leaving {b}, then creates the entry 2 -&gt; {a}. Returns true in every
		/// case.
		/// </summary>
		public bool Set(T t, R r)
		{
			RemoveReverse(t);
			m_Map[t] = r;
			Set<T> s;
			if (!m_Reverse.TryGetValue(r, out s))
			{
				s = new Set<T>(m_TComparer);
				m_Reverse[r] = s;
			}
			s.Add(t);
			return true;
		}

		public bool Set(Pair<T,R> p)
		{
			return Set(p.First, p.Second);
		}

		public bool Remove(T t)
		{
			RemoveReverse(t);
			return m_Map.Remove(t);
		}


		public bool ReverseRemove(R r)
		{
			Set<T> s;
			if (!m_Reverse.TryGetValue(r, out s))
			{
				return false;
			}
			// The keys are copied first because Remove changes this set while it would be
			// enumerated, and takes it out of m_Reverse once it empties.
			List<T> lst = new List<T>();
			foreach (T t in s)
			{
				lst.Add(t);
			}
			foreach (T t in lst)
			{
				Remove(t);
			}
			return true;
		}
		#endregion

		#region IFunction<T,R> Members

		public R Apply(T t)
		{
			return item(t);
		}

		public IEnumerable<R> Apply(IEnumerable<T> eN)
		{
			foreach (T t in eN)
			{
				yield return Apply(t);
			}
		}

		#endregion

		#region IRelation<T,R> Members
		public Bool3 IsIn(T t, R r)
		{
			// Uses Apply, so a missing key is compared through DefaultFunction or default(R) and
			// is not treated as absent.
			R r1 = Apply(t);
			if (r1 == null)
			{
				return new Bool3(r == null);
			}
			return new Bool3(Apply(t).Equals(r));
		}

		public Bool3 IsIn(Pair<T, R> v)
		{
			return IsIn(v.First, v.Second);
		}

		public IEnumerable<Bool3> IsIn(IEnumerable<Pair<T, R>> eN)
		{
			foreach (Pair<T, R> p in eN)
			{
				yield return IsIn(p);
			}
		}

		public IEnumerable<T> PreSet
		{
			get { return Keys; }
		}

		public IEnumerable<R> PostSet
		{
			get { return null; }
		}

		public IEnumerable<R> GetRelatedForward(T t)
		{
			yield return Apply(t);
		}

		public IEnumerable<T> GetRelatedBackward(R r)
		{
			return Reverse(r);
		}
		#endregion

		public override void Dispose()
		{
			base.Dispose();
			m_DefaultFct = null;
			m_Map = null;
			m_Reverse = null;
		}
	}
}
