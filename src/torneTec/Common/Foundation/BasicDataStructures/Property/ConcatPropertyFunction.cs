/*
 * A property of T whose values go through an inner property giving M and then a function from M to
 * R. Transactions and additional information are forwarded unchanged to the inner property. Each
 * of these answers null or false, or does nothing, when that property is null. The getter is
 * composed anew on every read.
 */
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
	public partial class ConcatPropertyFunction<T, M, R> : PropertyBase<T, R>
	{
		#region Members

		IProperty<T, M> m_Property;
		IFunction<M, R> m_Function;

		#endregion Members

		#region Factory

		static public IProperty<T, R> Create(IFunction<M, R> func, IProperty<T, M> prop)
		{
			return new ConcatPropertyFunction<T, M, R>(func, prop);
		}

		/// <summary>
		/// The plain functor is wrapped in SimpleFunction, so both factories produce the same kind
		/// of composition.
		/// </summary>
		static public IProperty<T, R> Create(Functor<M, R> func, IProperty<T, M> prop)
		{
			return new ConcatPropertyFunction<T, M, R>(new SimpleFunction<M, R>(func), prop);
		}

		#endregion Factory

		#region Transaction Methods

		override public void BeginTransaction(bool undoRequested)
		{
			if(m_Property == null)
				return;
			m_Property.BeginTransaction(undoRequested);
		}

		override public IUndo EndTransaction()
		{
			if(m_Property == null)
				return null;
			return m_Property.EndTransaction();
		}

		#endregion Transaction Methods

		#region Additional Information

		override public object AdditionalInformation(string name)
		{
			if(m_Property == null)
				return null;
			return m_Property.AdditionalInformation(name);
		}

		override public bool SetAdditionalInformation(string name, object v)
		{
			if(m_Property == null)
				return false;
			return m_Property.SetAdditionalInformation(name, v);
		}

		#endregion Additional Information

		#region Properties

		/// <summary>
		/// Every read builds a new ConcatFunctions, so callers get distinct instances. The result
		/// is null when either the inner property or its getter is missing.
		/// </summary>
		override public IFunction<T, R> GetterFunction
		{
			get
			{
				if(m_Property == null || m_Property.GetterFunction == null)
					return null;
				return new ConcatFunctions<T, M, R>(m_Function, m_Property.GetterFunction);
			}
		}

		#endregion Properties

		#region Events

		/// <summary>
		/// The inner M-typed args are dropped. Casting null to PropertyChangedEventArgs&lt;T, R&gt;
		/// selects the other RaiseEvent overload instead of calling this method again.
		/// </summary>
		void RaiseEvent(object sender, PropertyChangedEventArgs<T, M> eA)
		{
			RaiseEvent((PropertyChangedEventArgs<T, R>)null);
		}

		#endregion Events
	}
}
