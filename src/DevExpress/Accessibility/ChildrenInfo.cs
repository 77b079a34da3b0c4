/*
 * Keeps a non-negative count for each child kind, plus their cached total. A kind set to zero is
 * removed, and the Hashtable is released when the last kind goes, so an empty instance holds no
 * table.
 */
using System;
using System.Collections;
namespace DevExpress.Accessibility {
	public class ChildrenInfo {
		Hashtable hash;
		public ChildrenInfo() { }
		public ChildrenInfo(object kind, int count) { this[kind] = count; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Totals are compared first, then each kind's count must match. For example, {A:2,B:1} and
		/// {A:1,B:2} both total 3 but are not equal.
		/// </summary>
		public override bool Equals(object obj) {
			ChildrenInfo info = obj as ChildrenInfo;
			if(info == null) return false;
			if(info.Count != Count) return false;
			if(Count == 0) return true;
			if(hash.Count != info.hash.Count) return false;
			foreach(DictionaryEntry pair in hash) {
				if((int)pair.Value != info[pair.Key])
					return false;
			}
			return true;
		}
		public void Clear() { hash = null; }
		public int this[object kind] {
			get { 
				if(hash == null) return 0;
				object val = hash[kind];
				if(val == null) return 0;
				return (int)val;
			}
			set { 
				// A negative value clamps to zero, which removes the kind.
				value = Math.Max(0, value);
				precalculated = -1;
				if(value == 0) {
					if(hash == null) return;
					if(hash.Contains(kind)) {
						hash.Remove(kind);
						if(hash.Count == 0) hash = null;
					}
					return;
				}
				if(hash == null) hash = new Hashtable();
				hash[kind] = value; 
			}
		}
		int precalculated = -1;
		public int Count {
			get { 
				if(hash == null) return 0;
				// A value of -1 means the sum must be recomputed, and every setter call resets it
				// to -1.
				if(precalculated != -1) return precalculated;
				CalculateChildren();
				return precalculated;
			}
		}
		protected void CalculateChildren () {
			precalculated = 0;
			if(hash == null) return;
			IDictionaryEnumerator a = (IDictionaryEnumerator)hash.Values.GetEnumerator();
			while(a.MoveNext()) {
				precalculated += (int)a.Value;
			}
		}
	}
}
