/*
 * Pairs a value with a fixed display string; equality and hashing look only at the value, so
 * wrappers with different texts but equal values count as equal.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
	public sealed class ToStringWrapper<T>
	{
		private T m_Value;

		public T Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		private string m_ToStringValue;

		public string ToStringValue
		{
			get { return m_ToStringValue; }
			set { m_ToStringValue = value; }
		}

		public ToStringWrapper(T v, string s)
		{
			m_Value = v;
			m_ToStringValue = s;
		}
		#region object overrides

		public override int GetHashCode()
		{
			T tmp = m_Value;
			// A null value hashes to the constant 11, which matches Equals treating two null
			// values as equal.
			if (tmp != null)
				return tmp.GetHashCode();
			else
				return 11;
		}

		public override bool Equals(object obj)
		{
			ToStringWrapper<T> otherT = obj as ToStringWrapper<T>;
			if (otherT != null)
			{
				if (m_Value == null)
					return otherT.m_Value == null;
				else
					return m_Value.Equals(otherT.m_Value);
			}
			return false;
		}

		public override string ToString()
		{
			return ToStringValue;
		}
		#endregion

	}

}
