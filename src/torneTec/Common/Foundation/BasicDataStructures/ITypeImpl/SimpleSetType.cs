/*
 * Describes a set-valued type whose element operations (membership, adding, removing, listing,
 * creating) are supplied as functors, with fallbacks among them when some are missing. Create1
 * builds an unordered, duplicate-free variant over Set<object>. In that variant, values are
 * converted to a set first, strings are parsed into elements split by commas, and sets print as
 * elements joined by ", ".
 */
namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;
	using torneTec.Common.Foundation.BasicDataStructures.Containers;
	using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
	using System.Text;

	public class SimpleSetType : SimpleType
	{
		private IType m_ElementType;
		private bool m_IsOrderDependent;
		private bool m_SupportsMultipleOccurrences;
		private Functor<object, object, bool> m_IsInSetFunctor;
		private Functor<object, IList, object> m_AddElemsFunctor;
		private Functor<object, IList, object> m_RemoveElemsFunctor;
		private Functor<object, IEnumerable<object>> m_ElemsFunctor;

		private FunctorR<object, IList, bool> m_CreateFunctor;
		private Functor<object, IList, IList, object> m_AddRemoveElemsFunctor;

		/// <summary>
		/// The delegates capture convertFunctor as a variable, so they use the converter assigned
		/// at the end, which exists before the returned type can be used. A value that converts to
		/// no set is not a value and contains nothing, and add and remove return it as it is.
		/// </summary>
		public static SimpleSetType Create1(IType elemType)
		{
			Functor<object, Set<object>> convertFunctor = null;
			SimpleSetType s = new SimpleSetType(elemType, 
				delegate(object v, object elem) // is in Functor
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						return false;
					}
					return set.IsIn(elem);
				},
				delegate(object v, IList elems)
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						return v;
					}
					// Additions are made inside one transaction on the converted set, which is
					// changed in place and returned.
					set.BeginTransaction(false);
					foreach (object elem in elems)
					{
						set.Add(elem);
					}
					set.EndTransaction();
					return set;
				},
				delegate(object v, IList elems)
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						return v;
					}
					set.BeginTransaction(false);
					foreach (object elem in elems)
					{
						set.Remove(elem);
					}
					set.EndTransaction();
					return set;
				},
				delegate (object v)
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						return (IEnumerable<object>) new EmptyEnumerable<object>();
					}
					return set;
				});

			s.SetSetTypeIsOrderDependent(false);
			s.SetSetTypeSupportsMultipleOccurrences(false);

			// A value counts as a value of this type exactly when it converts to a Set<object>.
			s.IsValueFunctor = delegate(object v)
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						return false;
					}
					return true;
				};

			s.StringToValueFunctor = s.GetDefaultStringToValue(
				delegate()
				{
					return new Set<object>();
				},
				delegate(object set, object v)
				{
					Set<object> theSet = (Set<object>)set;
					theSet.Add(v);
				},
				new string[] { "," });

			s.ValueToStringFunctor = s.GetDefaultValueToString(", ");

			convertFunctor = s.GetDefaultConverter<Set<object>>();

			return s;
		}

		public FunctorR<object, IList, bool> CreateFunctor
		{
			get { return m_CreateFunctor; }
			set { m_CreateFunctor = value; }
		}

		public Functor<object, IList, IList, object> AddRemoveElemsFunctor
		{
			get { return m_AddRemoveElemsFunctor; }
			set { m_AddRemoveElemsFunctor = value; }
		}

		public void SetSetTypeIsOrderDependent(bool b)
		{
			m_IsOrderDependent = b;
		}

		public void SetSetTypeSupportsMultipleOccurrences(bool b)
		{
			m_SupportsMultipleOccurrences = b;
		}

		public SimpleSetType() : this(null, null, null, null, null)
		{
		}

		public SimpleSetType(IType elemType
			, Functor<object, object, bool> inSetFunctor
			, Functor<object, IList, object> addFunctor
			, Functor<object, IList, object> removeFunctor
			, Functor<object, IEnumerable<object>> elemsFunctor)
		{
			m_ElementType = elemType;
			m_IsInSetFunctor = inSetFunctor;
			m_AddElemsFunctor = addFunctor;
			m_RemoveElemsFunctor = removeFunctor;
			m_ElemsFunctor = elemsFunctor;
		}
		public override bool IsSetType
		{
			get { return true; }
		}

		public override IType SetTypeElementType
		{
			get { return m_ElementType; }
		}

		public override bool SetTypeElementIsInSet(object v, object elem)
		{
			return m_IsInSetFunctor(v, elem);
		}

		/// <summary>
		/// Without an add functor, adding goes through SetTypeAddRemoveElements with no elements to
		/// remove.
		/// </summary>
		public override object SetTypeAddElements(object v, IList elems)
		{
			Functor<object, IList, object> addFunctor = m_AddElemsFunctor;
			if (addFunctor == null)
			{
				return SetTypeAddRemoveElements(v, elems, null);
			}
			return m_AddElemsFunctor(v, elems);
		}

		public override object SetTypeRemoveElements(object v, IList elems)
		{
			Functor<object, IList, object> removeFunctor = m_RemoveElemsFunctor;
			if (removeFunctor == null)
			{
				return SetTypeAddRemoveElements(v, null, elems);
			}
			return m_RemoveElemsFunctor(v, elems);
		}

		public override IEnumerable<object> SetTypeElements(object v)
		{
			return m_ElemsFunctor(v);
		}

		/// <summary>
		/// A combined functor wins. Otherwise removal runs before addition, so removing [b] and
		/// adding [b] on {a, b} leaves b in the set. If either single functor is missing, the base
		/// class decides.
		/// </summary>
		public override object SetTypeAddRemoveElements(object v, IList addElems, IList removeElems)
		{
			Functor<object, IList, IList, object> f = this.AddRemoveElemsFunctor;
			if (f == null)
			{
				if (m_AddElemsFunctor != null && m_RemoveElemsFunctor != null)
				{
					return m_AddElemsFunctor(m_RemoveElemsFunctor(v, removeElems), addElems);
				}
				return base.SetTypeAddRemoveElements(v, addElems, removeElems);
			}
			return f(v, addElems, removeElems);
		}

		/// <summary>
		/// Returns false and leaves v as it was when no create functor is set.
		/// </summary>
		public override bool SetTypeCreate(ref object v, IList elems)
		{
			FunctorR<object, IList, bool> f = this.CreateFunctor;
			if (f == null)
			{
				return false;
			}
			return f(ref v, elems);
		}

		/// <summary>
		/// creator makes the empty result and adder puts each parsed element into it; the returned
		/// functor reads the element type each time it is called.
		/// </summary>
		public Functor<string, object> GetDefaultStringToValue(Functor<object> creator, VoidFunctor<object, object> adder, params string[] separators)
		{
			return delegate(string s)
				{
					IType et = this.SetTypeElementType;
					
					// this may be not efficient, but for complicated things ok
					object result = creator();
					// An empty string is an empty set. Otherwise Split keeps empty entries, so a
					// trailing comma yields an empty element that is still passed to the element
					// type's StringToValue. For example, "a, b," produces three elements: "a", "b" and "".
					if (s.Length == 0)
					{
						return result;
					}
					string[] elems = s.Split(separators, StringSplitOptions.None);
					foreach (string elem in elems)
					{
						// Each piece is trimmed, so "a , b" gives the elements "a" and "b".
						object elemValue = et.StringToValue(elem.Trim());
						adder(result, elemValue);
					}
					return result;
				};
		}
		

		/// <summary>
		/// Elements are formatted by the element type, or, when there is none, by ToString with
		/// "NULL" for null. With separator ", ", elements 1 and 2 give "1, 2", and an empty set
		/// gives an empty string.
		/// </summary>
		public Functor<object, string> GetDefaultValueToString(string separator)
		{
			return delegate(object v)
				{
					// Values that FromArbitraryValue rejects print as a fixed marker instead of
					// being formatted.
					if (!FromArbitraryValue(ref v))
					{
						return "Not a value";
					}
					IType et = this.SetTypeElementType;
					Functor<object, string> elemToStringFunctor;
					if (et != null)
					{
						elemToStringFunctor = et.ValueToString;
					}
					else
					{
						elemToStringFunctor = delegate(object v1)
							{
								return (v1 != null) ? v1.ToString() : "NULL";
							};
					}
					StringBuilder sb = new StringBuilder();
					bool first = true;
					foreach (object item in this.SetTypeElements(v))
					{
						if (first)
						{
							first = false;
						}
						else
						{
							sb.Append(separator);
						}
						sb.Append(elemToStringFunctor(item));
					}
					return sb.ToString();
				};
		}

		public Functor<object, T> GetDefaultConverter<T>() where T : class
		{
			return Convert<T>;
		}

		/// <summary>
		/// null stays null, and a value already of type T is returned unchanged. Anything else is
		/// parsed from its ToString text with this type's StringToValue, and a parse result of
		/// another type becomes null.
		/// </summary>
		private T Convert<T>(object v) where T : class
		{
			if (v == null)
			{
				return null;
			}
			T tVal = v as T;
			if (tVal != null)
			{
				return tVal;
			}
			return StringToValue(v.ToString()) as T;
		}
	}
}
