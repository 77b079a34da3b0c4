/*
 * Compares objects with their own Equals and GetHashCode, shared as one instance because the
 * constructor is private.
 */
using System.Collections.Generic;
using DevExpress.Utils;
namespace DevExpress.XtraPrinting.Native
{
	public class DefaultEqualityComparer : IEqualityComparer<object> {
		public static readonly IEqualityComparer<object> Instance = new DefaultEqualityComparer();
		private DefaultEqualityComparer() {
		}
		#region IEqualityComparer<object> Members
		int IEqualityComparer<object>.GetHashCode(object obj) {
			// Null keys are rejected here, while Equals below accepts null for either argument
			// through object.Equals.
			if(obj == null) throw new System.ArgumentNullException("obj");
			return obj.GetHashCode();
		}
		bool IEqualityComparer<object>.Equals(object x, object y) {
			return object.Equals(x, y);
		}
		#endregion
	}
}
