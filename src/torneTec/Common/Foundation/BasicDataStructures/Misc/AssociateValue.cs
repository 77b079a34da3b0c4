namespace torneTec.Common.Foundation.BasicDataStructures.Misc {
	/// <summary>
	/// Pairs a value with extra data; equality and hashing use only Value, so Associated never
	/// affects set or dictionary membership.
	/// </summary>
	public sealed class AssociateValue<T, A> {
		private T m_Value;
		private A m_Associated;

		public T Value {
			get {
				return this.m_Value;
			}
			set {
				this.m_Value = value;
			}
		}

		public A Associated {
			get {
				return this.m_Associated;
			}
			set {
				this.m_Associated = value;
			}
		}

		#region System.Object methods 

		public override bool Equals(object obj) {
			// Null equals a wrapper whose value is null.
			if(obj is null) {
				return this.m_Value == null;
			}
			if(obj is AssociateValue<T, A> av) {
				// A wrapper whose value is null equals only another wrapper whose value is null.
				return object.Equals(this.m_Value, av.m_Value);
			}
			// A bare T compares equal only on an exact type match, so a subtype of T is never
			// equal.
			if(obj.GetType() == typeof(T)) {
				T val = (T)obj;
				return object.Equals(this.m_Value, val);
			}
			return (false);
		}

		public override int GetHashCode() {
			if(this.m_Value == null) {
				return 0;
			}
			return (this.m_Value.GetHashCode());
		}
		#endregion
	} // end of class AssociateValue
} // end of namespace 
