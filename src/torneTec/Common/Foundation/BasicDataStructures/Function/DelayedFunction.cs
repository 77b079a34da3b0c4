using System;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructures.Misc;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Function
{
	/// <summary>
	/// Function implementation which wraps another <see cref="IFunction"/>  object and add some 
	/// delays for experimental reasons in time critical environment.
	/// 
	/// Delays are added for:
	/// * Access to an <see cref="IProperty"/> or <see cref="ISet"/> Elements of the <see cref="IFunction"/>
	///   * <see cref="Apply(T)"/>
	///   * <see cref="PreSet"/>
	///   * <see cref="PostSet"/>
	/// * Access to an <see cref="IProperty"/> or <see cref="ISet"/> Elements via a <see cref="IEnumerable"/>
	///   of these, i.e. <see cref="Apply(IEnumerable{T})"/>
	/// * For any implementation of <see cref="IRelation"/> interface:
	///    * <see cref="IRelation.IsIn(T, R)"/>
	///    * <see cref="IRelation.IsIn(Pair{T, R})"/>
	///    * <see cref="IRelation.IsIn(IEnumerable{Pair{T, R}})"/>
	/// * Alternative Access to ISets via IFunctions:
	///   * <see cref="IFunction.PreSet"/>
	///   * <see cref="IFunction.PostSet"/>
	///   * <see cref="IFunction.GetRelatedForward(T)"/>
	///   * <see cref="IFunction.GetRelatedBackward(R)"/>
	///   
	///   
	/// <para>
	/// So there are two ways to define a delay:</para>
	/// * With a call specific delay, that is a <see cref="TimeSpan"/>
	/// * With a data related delay, which has to be implemented by a <see cref="Functor"/>, which gets an object as 
	/// argument and has to return a <see cref="TimeSpan"/>.
	/// 
	/// <para>
	/// Additionally some statistic information is gathered:</para>
	/// <para>
	/// <strong>For all DelayedFunction instances</strong>, there are some Class-wide counters to count the number
	/// of all calls, that are delayed, access this with the help of <see cref="NumCallDelaysAll"/> and reset
	/// it via <see cref="ResetNumCallDelaysAll()"/>.
	/// </para>
	/// <para>
	/// Independend of those, each instance has a counter for calls, which are delayed, access with the help
	/// of <see cref="NumCallDelays"/> and reset via <see cref="ResetNumCallDelays()"/>. 
	/// </para>
	/// </summary>
	/// <typeparam name="T">Type for a domain element of the wrapped function.</typeparam>
	/// <typeparam name="R">Type for the image element of the wrapped function.</typeparam>
	public class DelayedFunction<T, R> : DisposableBase, IFunction<T, R>
	{
		#region Number of Call Statistic Methods

		/// <summary>
		/// Shared by every closed generic type with the same T and R, not by all DelayedFunction
		/// instances. The counters are incremented without synchronisation, so concurrent calls can
		/// lose counts.
		/// </summary>
		static long m_NumCallDelaysAll = 0;
		long m_NumCallDelays = 0;

		/// <summary>
		/// Every delegating member calls this once before forwarding, so each counter rises by one
		/// per outer call. A zero CallDelay still counts the call but does not sleep.
		/// </summary>
		void WaitCallDelay()
		{
			m_NumCallDelaysAll++;
			m_NumCallDelays++;

			TimeSpan waitTimeSp = m_CallDelay;
			// Sleep throws for negative spans other than an exact minus one millisecond, which
			// waits forever.
			System.Threading.Thread.Sleep(waitTimeSp);
		}

		public static long NumCallDelaysAll
		{
			get
			{
				return m_NumCallDelaysAll;
			}
		}

		public static void ResetNumCallDelaysAll()
		{
			m_NumCallDelaysAll = 0;
		}

		public long NumCallDelays
		{
			get
			{
				return m_NumCallDelays;
			}
		}

		public void ResetNumCallDelays()
		{
			m_NumCallDelays = 0;
		}

		#endregion Number of Call Statistic Methods

		#region Number of Data Statistic Methods

		static long m_NumDataDelaysAll = 0;
		long m_NumDataDelays = 0;

		/// <summary>
		/// The data counters rise even when no delay functor is set. Calls that pass a sequence
		/// count twice, once for the input and once for the result.
		/// </summary>
		void WaitDataDelay(object obj)
		{
			m_NumDataDelaysAll++;
			m_NumDataDelays++;

			Functor<object, TimeSpan> dataDelayFunctor = m_DataDelayFunctor;
			if(dataDelayFunctor != null)
			{
				// The functor receives the sequence object itself; if it enumerates the sequence,
				// that may force deferred work or run it a second time.
				TimeSpan waitTimeSp = dataDelayFunctor(obj);
				System.Threading.Thread.Sleep(waitTimeSp);
			}
		}

		#endregion Number of Data Statistic Methods

		#region Members

		IFunction<T, R> m_Function;

		TimeSpan m_CallDelay;

		Functor<object, TimeSpan> m_DataDelayFunctor;
		#endregion Members

		#region Properties
		public TimeSpan CallDelay
		{
			get
			{
				return m_CallDelay;
			}
			set
			{
				m_CallDelay = value;
			}
		}

		public Functor<object, TimeSpan> DataDelayFunctor
		{
			get
			{
				return m_DataDelayFunctor;
			}
			set
			{
				m_DataDelayFunctor = value;
			}
		}
		#endregion Properties

		/// <summary>
		/// The wrapped function is not null-checked and is never disposed by this wrapper.
		/// </summary>
		public DelayedFunction(IFunction<T, R> f)
		{
			m_Function = f;
		}

		#region IFunction<T, R> Members

		public R Apply(T t)
		{
			WaitCallDelay();

			return m_Function.Apply(t);
		}

		public IEnumerable<R> Apply(IEnumerable<T> eN)
		{
			WaitCallDelay();
			WaitDataDelay(eN);

			// Delays come in order: call delay, input data delay, the wrapped call, then the
			// output data delay.
			IEnumerable<R> tmp = m_Function.Apply(eN);

			WaitDataDelay(tmp);

			return tmp;
		}
		#endregion

		#region IRelation<T, R> Members

		public Bool3 IsIn(T t1, R t2)
		{
			WaitCallDelay();

			return m_Function.IsIn(t1, t2);
		}

		public Bool3 IsIn(Pair<T, R> v)
		{
			WaitCallDelay();

			return m_Function.IsIn(v);
		}

		public IEnumerable<Bool3> IsIn(IEnumerable<Pair<T, R>> eN)
		{
			WaitCallDelay();
			WaitDataDelay(eN);

			IEnumerable<Bool3> tmp = m_Function.IsIn(eN);

			WaitDataDelay(tmp);

			return tmp;
		}
		#endregion

		#region IFunctionBase<T, R> Members

		/// <summary>
		/// PreSet and PostSet add only the call delay, never a data delay, even though they return
		/// sequences.
		/// </summary>
		public IEnumerable<T> PreSet
		{
			get 
			{
				WaitCallDelay();

				return m_Function.PreSet;
			}
		}

		public IEnumerable<R> PostSet
		{
			get 
			{
				WaitCallDelay();

				return m_Function.PostSet;
			}
		}

		public IEnumerable<R> GetRelatedForward(T t)
		{
			WaitCallDelay();

			IEnumerable<R> tmp = m_Function.GetRelatedForward(t);

			WaitDataDelay(tmp);

			return tmp;
		}

		public IEnumerable<T> GetRelatedBackward(R t)
		{
			WaitCallDelay();

			IEnumerable<T> tmp = m_Function.GetRelatedBackward(t);

			WaitDataDelay(tmp);

			return tmp;
		}

		#endregion
	}
}
