/*
 * A key made from a non-empty list of values, equal to another key only if both have the same
 * length and equal values at every position.
 */
using System;
using DevExpress.Utils;
namespace DevExpress.XtraPrinting.Native {
	class BrickGroupInfo {
		object[] values;
		protected object this[int index] {
			get { return values[index]; }
			set { values[index] = value; }
		}
		public BrickGroupInfo(params object[] values) {
			// Null or empty input throws, so every instance holds at least one value.
			if(values == null || values.Length == 0)
				throw new ArgumentException("values");
			// The caller's array is stored, not copied, so later changes to it change Equals and
			// the hash code.
			this.values = values;
		}
		public override bool Equals(object obj) {
			BrickGroupInfo other = obj as BrickGroupInfo;
			if(other == null || this.values.Length != other.values.Length)
				return false;
			for(int i = 0; i < this.values.Length; i++) {
				// Object.Equals counts two nulls as equal.
				if(!Object.Equals(this.values[i], other.values[i]))
					return false;
			}
			return true;
		}
		public override int GetHashCode() {
			return HashCodeHelper.CalcHashCode(values);
		}
	}
}
