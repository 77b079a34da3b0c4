/*
 * Turns plain delegates into a function object. Apply and IsIn evaluate the forward functor, while
 * PreSet, PostSet and GetRelatedBackward call optional functors and return null when those are not
 * set. The forward and backward functors are stored through
 * DisposableBase.ReplaceAndReferenceCount and cleared in Dispose, while the set functors are plain
 * assignments.
 */
using System;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Function
{
	/// <summary>
	/// General Purpose Function class for own created <see cref="Functor"/> implementations.
	/// 
	/// The element is set via passing over a <see cref="Functor"/> to the constructor
	/// * public SimpleFunction(Functor f)
	/// </summary>
	/// <typeparam name="T">Type for a domain element of this <see cref="IRelation"/>.</typeparam>
	/// <typeparam name="R">Type for the image element of this <see cref="IRelation"/>.</typeparam>
	public class SimpleFunction<T, R> : FunctionBase<T, R>
	{
		#region Members

		Functor<T, R> m_Functor;
		Functor<R, IEnumerable<T>> m_GetRelatedBackwardFunctor;
		Functor<IEnumerable<T>> m_PreSetFunctor;
		Functor<IEnumerable<R>> m_PostSetFunctor;

		#endregion Members

		#region Properties

		public Functor<T, R> Functor
		{
			get
			{
				return m_Functor;
			}
			set
			{
				// Unlike PreSetFunctor and PostSetFunctor, replacement goes through
				// DisposableBase.ReplaceAndReferenceCount instead of a bare assignment, and the
				// constructor uses this setter too.
				DisposableBase.ReplaceAndReferenceCount(ref m_Functor, value);
			}
		}

		public Functor<R, IEnumerable<T>> GetRelatedBackwardFunctor
		{
			get
			{
				return m_GetRelatedBackwardFunctor;
			}
			set
			{
				DisposableBase.ReplaceAndReferenceCount(ref m_GetRelatedBackwardFunctor, value);
			}
		}

		public Functor<IEnumerable<T>> PreSetFunctor
		{
			get
			{
				return m_PreSetFunctor;
			}
			set
			{
				m_PreSetFunctor = value;
			}
		}

		public Functor<IEnumerable<R>> PostSetFunctor
		{
			get
			{
				return m_PostSetFunctor;
			}
			set
			{
				m_PostSetFunctor = value;
			}
		}
		#endregion Properties

		public SimpleFunction(Functor<T, R> f)
		{
			Functor = f;
		}

		override public R Apply(T t)
		{
			return m_Functor(t);
		}

		#region IRelation Methods

		/// <summary>
		/// Membership means the functor maps t to r. With a functor that doubles its input, IsIn(2,
		/// 4) is true and IsIn(2, 5) is false; a null image matches only a null r.
		/// </summary>
		override public Bool3 IsIn(T t, R r)
		{
			R valR = m_Functor(t);
			if(ReferenceEquals(valR, null))
				return new Bool3(ReferenceEquals(r, null));

			return new Bool3(valR.Equals(r));
		}

		#endregion IRelation Methods

		#region IFunction Methods

		override public IEnumerable<T> PreSet
		{
			get
			{
				// Copying into a local keeps the null check and the call on the same delegate,
				// even if the property is reassigned in between.
				Functor<IEnumerable<T>> tmpFunc = m_PreSetFunctor;
				if(tmpFunc == null)
					return null;
				return tmpFunc();
			}
		}

		override public IEnumerable<R> PostSet
		{
			get
			{
				Functor<IEnumerable<R>> tmpFunc = m_PostSetFunctor;
				if(tmpFunc == null)
					return null;
				return tmpFunc();
			}
		}

		override public IEnumerable<T> GetRelatedBackward(R r)
		{
			if(GetRelatedBackwardFunctor != null)
				return GetRelatedBackwardFunctor(r);
			return null;
		}

		#endregion IFunction Methods
		/// <summary>
		/// Clearing goes through the property setters, so both functors pass through the same
		/// replacement call as when they were set.
		/// </summary>
		override public void Dispose()
		{
			base.Dispose();

			Functor = null;
			GetRelatedBackwardFunctor = null;
		}
	}
}
