/*
 * Computes a value for each element from a base property and a forest. An element whose base value
 * passes the validity predicate gets its value from NewValueFunctor. Otherwise the first child
 * subtree that yields a valid value supplies it, and failing that NewInvalidFunctor gives a
 * fallback. Apply is installed as the getter, and every result, valid or not, is kept in a
 * dictionary keyed with the supplied equality comparer. Changes of the base property or of the
 * forest clear that whole dictionary and raise Changed with null arguments, so later reads
 * recompute.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
	/// <summary>
	/// A class that inherits properties from a base property.
	/// </summary>
	/// <typeparam name="T">A type.</typeparam>
	/// <typeparam name="M">A type.</typeparam>
	/// <typeparam name="R">A type.</typeparam>
	public class InheritProperty<T, M, R> : SimpleProperty<T, R>
		{
			private IProperty<T, M> m_BaseProperty;
			private IFunction<T, M> m_BasePropertyFunction;
			private Functor<T, M, bool> m_IsValidFunctor;
			private IForest<T> m_Forest;
			private Functor<T, M, R> m_NewValueFunctor;
			private Functor<T, M, R> m_NewInvalidFunctor;
			/// <summary>
			/// Maps each computed element to whether its value came from a valid source, together
			/// with the value itself; every access locks on this dictionary.
			/// </summary>
			private ExtendedDictionary<T, Pair<bool, R>> m_FinalCache;

			private bool InFinalCache(ref bool isValid, ref R r, T t)
			{
				lock (m_FinalCache)
				{
					if (m_FinalCache.ContainsKey(t))
					{
						Pair<bool, R> p = m_FinalCache[t];
						isValid = p.First;
						r = p.Second;
						return true;
					}
					else
						return false;
				}
			}

			private void InsertInFinalCache(T t, bool isValid, R r)
			{
				// Null elements are never cached, so they are recomputed on every read.
				if (t == null) return;
				lock (m_FinalCache)
				{
					m_FinalCache[t] = new Pair<bool, R>(isValid, r);
				}
			}

			/// <summary>
			/// The base property from which we want to inherit.
			/// </summary>
			public IProperty<T, M> BaseProperty
			{
				get { return m_BaseProperty; }
				set
				{
					if (m_BaseProperty != null)
						m_BaseProperty.Changed -= PropertyEventHandler;
					ReplaceAndReferenceCount(ref m_BaseProperty, value);
					// The getter function is captured once here; the calculation reads through
					// this field rather than asking the property again.
					m_BasePropertyFunction = value == null ? null : value.GetterFunction;
					if (m_BaseProperty != null)
						m_BaseProperty.Changed += PropertyEventHandler;
				}
			}

			/// <summary>
			/// A predicate used to determine if the properties of an element can be inherited.
			/// </summary>
			public Functor<T, M, bool> IsValidFunctor
			{
				get { return m_IsValidFunctor; }
				set
				{
					ReplaceAndReferenceCount(ref m_IsValidFunctor, value);
				}
			}

			/// <summary>
			/// The structure of the inheritance.
			/// </summary>
			public IForest<T> Forest
			{
				get { return m_Forest; }
				set
				{
					if (m_Forest != null)
						m_Forest.Changed -= ForestEventHandler;
					ReplaceAndReferenceCount(ref m_Forest, value);
					if (m_Forest != null)
						m_Forest.Changed += ForestEventHandler;
				}
			}

			/// <summary>
			/// A functor to determine the property value of a given element.
			/// </summary>
			public Functor<T, M, R> NewValueFunctor
			{
				get { return m_NewValueFunctor; }
				set { m_NewValueFunctor = value; }
			}

			/// <summary>
			/// A default property value to be used when all other sources fail.
			/// </summary>
			public Functor<T, M, R> NewInvalidFunctor
			{
				get { return m_NewInvalidFunctor; }
				set { m_NewInvalidFunctor = value; }
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			public InheritProperty(IProperty<T, M> baseProperty, Functor<T, M, bool> IsValid, IForest<T> forest,
				Functor<T, M, R> newValue, Functor<T, M, R> newInvalid, IEqualityComparer<T> eqComparer)
			{
				BaseProperty = baseProperty;
				IsValidFunctor = IsValid;
				Forest = forest;
				NewValueFunctor = newValue;
				NewInvalidFunctor = newInvalid;
				m_FinalCache = new ExtendedDictionary<T, Pair<bool, R>>(eqComparer);
				// Installed last, after the cache exists, since Apply locks on m_FinalCache.
				SetGetterFunction(Apply);
			}

			private void PropertyEventHandler(object prop, PropertyChangedEventArgs<T, M> eA)
			{
				lock (m_FinalCache)
				{
					m_FinalCache.Clear();
				}
				RaiseEvent(null);
			}

			private void ForestEventHandler(IForest<T> f, ForestChangedEventArgs<T> eA)
			{
				lock (m_FinalCache)
				{
					m_FinalCache.Clear();
				}
				RaiseEvent(null);
			}

			private bool IsElementCalculated(ref bool isValid, ref R r, ref M m, T t)
			{
				// A cache hit returns true even for an element cached as invalid, so the caller
				// reports its stored validity without searching the children again.
				if (InFinalCache(ref isValid, ref r, t)) return true;

				m = m_BasePropertyFunction.Apply(t);

				if (m_IsValidFunctor.Invoke(t, m))
				{
					r = NewValueFunctor.Invoke(t, m);
					InsertInFinalCache(t, true, r);
					isValid = true;
					return true;
				}

				return false;
			}

			/// <summary>
			/// Example: root A has children B and C; A's base value fails the predicate, B fails
			/// and has no children, C passes. B is cached as invalid with NewInvalidFunctor's
			/// result, then C's NewValueFunctor result is cached for both C and A, and A reports
			/// true. Because r is passed by reference, a failing child's fallback value is
			/// overwritten by a later child's result.
			/// </summary>
			private bool CalculateValueRec(ref R r, T t)
			{
				M m = default(M);
				bool isValid = false;
				if (IsElementCalculated(ref isValid, ref r, ref m, t))
					return isValid;

				foreach (T child in m_Forest.Children(t))
				{
					if (CalculateValueRec(ref r, child))
					{
						InsertInFinalCache(t, true, r);
						return true;
					}
				}

				// No source was valid: the fallback uses this element's own base value m, and the
				// result is cached as invalid.
				r = NewInvalidFunctor.Invoke(t, m);
				InsertInFinalCache(t, false, r);
				return false;
			}

			private R Apply(T t)
			{
				R r = default(R);
				CalculateValueRec(ref r, t);
				return r;
			}
		}
}
