using System;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
	/// <summary>
	/// A property decorator. The decorator forwards all TProperty functionality, except for notifications to the decoratee.
	/// </summary>
	/// <typeparam name="T">The element to which the property refers.</typeparam>
	/// <typeparam name="R">The type of the property.</typeparam>
    public class DecoratorProperty<T, R> : PropertyBase<T, R>, IProperty<T, R>, ITransaction, IAdditionalInformation
    {
        /// <summary>
        /// All behaviour below goes to this object; when it is null every member returns null,
        /// false or does nothing.
        /// </summary>
        private IProperty<T, R> m_Decorated;

        /// <summary>
        /// Provides access to the property object being decorated.
        /// </summary>
        public IProperty<T, R> Decorated
        {
            get { return m_Decorated; }
            set
            {
                // Changes of the decorated property are passed on while someone listens.
                ChangedWrapper.ClearConnectionFunctors();
                m_Decorated = value;
                if (value != null)
                    ChangedWrapper.SetConnectFunctors(delegate(object o) { value.Changed += RaiseEvent; },
                                                      delegate(object o) { value.Changed -= RaiseEvent; });
            }
        }

        /// <summary>
        /// Constructs a PropertyDecorator around a given property.
        /// </summary>
        /// <param name="prop">Property to be decorated.</param>
        public DecoratorProperty(IProperty<T, R> prop)
		{
			Decorated = prop;
		}

        /// <summary>
        /// Returns additional information associated with the property.
        /// </summary>
        /// <param name="name">The name of the additional property.</param>
        /// <returns>A generic object.</returns>
        public override object AdditionalInformation(string name)
		{
			if (m_Decorated == null) return null;
			return m_Decorated.AdditionalInformation(name);
		}

		/// <summary>
		/// Sets additional information associated with this property.
		/// </summary>
		/// <param name="name">The name of the additional property.</param>
        /// <param name="v">The value of the additional property.</param>
		/// <returns>True is the property information could be set, false otherwise.</returns>
		public override bool SetAdditionalInformation(string name, object v)
		{
			if (m_Decorated == null) return false;
			return m_Decorated.SetAdditionalInformation(name, v);
		}

        /// <summary>
        /// A function that returns the types of values of the decorated property.
        /// </summary>
		public override IFunction<T, IType> ValueTypeFunction
		{
			get 
			{
				if (m_Decorated == null) return null; 
				return m_Decorated.ValueTypeFunction;
			}
		}

		/// <summary>
		/// A function that returns the value of a given element.
        /// </summary>
		public override IFunction<T, R> GetterFunction
        {
			get 
			{
				if (m_Decorated == null) return null;
				return m_Decorated.GetterFunction;
			}
		}

		/// <summary>
		/// A function to set the value of an element.
        /// </summary>
		public override IFunction<Pair<T,R>, bool> SetterFunction
        {
			get 
			{
				if (m_Decorated == null) return null;
				return m_Decorated.SetterFunction;
			}
		}

		/// <summary>
		/// A function that returns whether the value of an element can be set.
		/// </summary>
		public override IFunction<T,Bool3> SettableFunction
		{
			get 
			{
				if (m_Decorated == null) return null; 
				return m_Decorated.SettableFunction;
			}
		}

		/// <summary>
		/// A function that returns the string value of a given element.
		/// </summary>
		public override IFunction<T, string> StringGetterFunction
		{
			get 
			{
				if (m_Decorated == null) return null; 
				return m_Decorated.StringGetterFunction;
			}
		}

		/// <summary>
		/// A function to set the value of an element by parsing the property value string.
		/// </summary>
		public override IFunction<Pair<T, string>, bool> StringSetterFunction
		{
			get 
			{
				if (m_Decorated == null) return null; 
				return m_Decorated.StringSetterFunction;
			}
		}

		/// <summary>
		/// Called to begin an undoable transaction.
		/// </summary>
		/// <param name="undoRequested">True if undo information should be saved, false otherwise.</param>
		public override void BeginTransaction(bool undoRequested)
        {
			if (m_Decorated == null) return;
			m_Decorated.BeginTransaction(undoRequested);
        }

		/// <summary>
		/// Called after the undoable transaction has been completed.
		/// </summary>
		/// <returns>An undo object.</returns>
		public override IUndo EndTransaction()
        {
			if (m_Decorated == null) return null;
			return m_Decorated.EndTransaction();
        }

		/// <summary>
		/// Begins and returns a non-empty read transaction.
		/// Blocks until the transaction can be started.
		/// Return null if the read transaction is unsuccessful.
		/// </summary>
		public override ITransactionInstance BeginReadTransaction()
		{
			if (m_Decorated == null) return null; 
			// Cast needed because these overloads are reached through ITransaction; the decorated
			// property must implement it or this throws.
			return ((ITransaction)m_Decorated).BeginReadTransaction();
		}

		/// <summary>
		/// Begins a non-empty read transaction.
		/// Blocks for the time period specified in tS.
		/// Returns true if successful, false otherwise.
		/// 
		/// If successful, the transaction instance is put into tI.
		/// </summary>
		public override bool BeginReadTransaction(TimeSpan tS, out ITransactionInstance tI)
		{
			// The out parameter must be assigned on every path, including the early return when
			// nothing is decorated.
			tI = null;
			if (m_Decorated == null) return false; 
			// The blocking limit tS is passed on unchanged; success depends only on the decorated
			// property.
			return ((ITransaction)m_Decorated).BeginReadTransaction(tS, out tI);
		}

		/// <summary>
		/// Ends a read transaction.
		/// Null is a valid input.
		/// </summary>
		/// <param name="tI">The transaction instance that ends.</param>
		public override void EndReadTransaction(ITransactionInstance tI)
		{
			if (m_Decorated == null) return;
			m_Decorated.EndReadTransaction(tI);
		}

		/// <summary>
		/// Begins and returns a write transaction.
		/// Blocks until the transaction can be began, and may return null.
		/// </summary>
		public override ITransactionInstance BeginWriteTransaction()
		{
			if (m_Decorated == null) return null; 
			return ((ITransaction)m_Decorated).BeginWriteTransaction();
		}

		/// <summary>
		/// Begins a write transaction.
		/// Blocks for the time period specified in tS.
		/// Returns true if successful, false otherwise.
		/// 
		/// If successful, the transaction instance is put into tI.
		/// </summary>
		public override bool BeginWriteTransaction(TimeSpan tS, out ITransactionInstance tI)
		{
			// Same reason as the read variant: tI has to be set before the null check returns.
			tI = null;
			if (m_Decorated == null) return false; 
			return ((ITransaction)m_Decorated).BeginWriteTransaction(tS, out tI);
		}

		/// <summary>
		/// Ends a transaction.
		/// Null is a valid input.
		/// </summary>
		/// <param name="tI">The transaction instance that ends.</param>
		public override void EndWriteTransaction(ITransactionInstance tI)
		{
			if (m_Decorated == null) return;
			m_Decorated.EndWriteTransaction(tI);
		}

		/// <summary>
		/// Disposes an object and releases all resources referenced.
		/// </summary>
		public override void Dispose()
        {
			// Drops the reference before base disposal; the decorated property itself is not
			// disposed here.
			Decorated = null;
			base.Dispose();
        }
    }
}
