using System.Collections.Generic;
using System.Linq;
using System.Collections;

using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.Steerer
{
	/// <summary>
	/// SimpleSteerer provides a simple implementation of ISteerer. The interface can be used to call
	/// functions registered in the steerer. The steerer would be the place holder for additional messaging, e.g. based on an event system.
	/// </summary>
	public class SimpleSteerer
		: DisposableBase,
		ISteerer
	{
        #region static methods

        /// <summary>
        /// this function fills the static ISteererServicePoint fields so that the static functions of SimpleSteerer work with steerers
        /// </summary>
        public static void FillISteererServicePoint()
		{
            // Must run before the static steerer helpers of ISteererServicePoint are used, since
            // they call whatever functors are stored here. Calling it again simply assigns the
            // same methods again.
            ISteererServicePoint.CombineSteerersFunctor = CombineSteerers;
			ISteererServicePoint.CreateFromElementsFunctor = CreateFromElements;
			ISteererServicePoint.CreateFromNamedFunctorsFunctor = CreateFromNamedFunctors;
			ISteererServicePoint.CreateFromFunctorsFunctor = CreateFromFunctors;
			ISteererServicePoint.CreateFromComplexFunctorsFunctor = CreateFromComplexFunctors;
		}
		
		/// <summary>
		/// Creates a new SimpleSteerer from the registered functors of a serie of steerers.
		/// </summary>
		/// <param name="baseSteerer">This steerer will be used for trace operations and as fallback for query operations.</param>
		/// <param name="steerers">Defines the steerers to use the functors from.</param>
		/// <returns>Returns the new created SimpleSteerer.</returns>
		public static ISteerer CombineSteerers(ISteerer baseSteerer, IEnumerable<ISteerer> steerers)
		{
			SimpleSteerer steerer = new SimpleSteerer();
			// A null list still yields an empty steerer with no handlers and no message functors.
			// Its queries return null, and its messages do nothing.
			if (null == steerers)
				return steerer;
			foreach (ISteerer s in steerers)
				if (s != null)
				{
					// Each delegate keeps its own steerer reference, so every registered handler
					// queries a different steerer in the order given. Null entries are skipped and
					// add no handler.
					ISteerer steererLocal = s;
					// The incoming parent steerer is passed through unchanged, so nested steerers
					// see the outermost caller and not this combined steerer.
					steerer.AddQueryFunctor(delegate(ISteerer parentSteerer, string name, ICollection args) {return steererLocal.QueryValue(parentSteerer, name, args);});
				}
			// Only the four message functors come from the base steerer here. Queries are answered
			// by the listed steerers alone, in list order.
			if (baseSteerer != null)
			{
                // Binding to the base steerer's methods forwards every message along with the
                // original parent steerer argument, so the base steerer sees who sent it.
                steerer.TraceFunctor = baseSteerer.Trace;
                steerer.InfoFunctor = baseSteerer.Info;
                steerer.WarningFunctor = baseSteerer.Warning;
                steerer.ErrorFunctor = baseSteerer.Error;
			}
			return steerer;
		}

        /// <summary>
        /// Creates a new SimpleSteerer with one qeury functor. This functor returns elements from the given enumerator. Each two consecutive elements
        /// build a key value pair. The first element is thereby the key and the second one the value. 
        /// </summary>
        /// <param name="baseSteerer">This steerer will be used for trace operations and as fallback for query operations.</param>
        /// <param name="elems">Defines the element pairs to use the functor for.</param>
        /// <returns>Returns the new created SimpleSteerer.</returns>
        public static ISteerer CreateFromElements(ISteerer baseSteerer, IEnumerable elems)
        {
            Functor<ISteerer, string, ICollection, object> entityFunctor = null;
            SimpleSteerer steerer = new SimpleSteerer();
            if (elems.HasAtLeastCountValues(1))
            {
                ExtendedDictionary<object, object> elemsHashed = new ExtendedDictionary<object,object>();
                IEnumerator enumerator = elems.GetEnumerator();
                // Reads the elements as key, value, key, value. A lone trailing key with no value
                // is dropped by the break. A repeated key keeps its last value, so (a, 1, a, 2)
                // answers 2 for a.
                while (enumerator.MoveNext())
                {
                    object name = enumerator.Current;
                    if (false == enumerator.MoveNext())
                        break;
                    elemsHashed[name] = enumerator.Current;
                }
                // Every query goes to the pair table first. The base fallback added further down
                // only runs when this lookup yields null or throws, so a listed key overrides the
                // base steerer's value for the same name.
                steerer.AddQueryFunctor(delegate(ISteerer parentSteerer, string name, ICollection args) { return elemsHashed[name]; });
            }
            if (baseSteerer != null)
            {
                steerer.TraceFunctor = baseSteerer.Trace;
                steerer.InfoFunctor = baseSteerer.Info;
                steerer.WarningFunctor = baseSteerer.Warning;
                steerer.ErrorFunctor = baseSteerer.Error;
                if (null == entityFunctor)
                    entityFunctor = delegate(ISteerer parentSteerer, string name, ICollection args) { return baseSteerer.QueryValue(parentSteerer, name, args); };
                // Added after the pair handler on purpose, so the base steerer acts only as a
                // fallback and never shadows the given pairs.
                steerer.AddQueryFunctor(entityFunctor);
            }
            return steerer;
        }

        /// <summary>
        /// Creates a new SimpleSteerer from a serie of key/functor pairs.
        /// </summary>
        /// <param name="baseSteerer">This steerer will be used for trace operations and as fallback for query operations.</param>
        /// <param name="elems">Defines the key/functor pairs to use.</param>
        /// <returns>Returns the new created SimpleSteerer.</returns>
        public static ISteerer CreateFromNamedFunctors(ISteerer baseSteerer, IEnumerable elems)
        {
            Functor<ISteerer, string, ICollection, object> entityFunctor = null;
            // With no pairs, this returns the base steerer itself rather than a new wrapper, and
            // that value is null when no base steerer is given. Callers must not count on getting
            // a fresh SimpleSteerer.
            if (null == elems || false == elems.HasAtLeastCountValues(1))
                return baseSteerer;
            SimpleSteerer steerer = new SimpleSteerer();
            ExtendedDictionary<object, Functor<ISteerer, string, ICollection, object>> functors = new ExtendedDictionary<object, Functor<ISteerer, string, ICollection, object>>();
            IEnumerator enumerator = elems.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object name = enumerator.Current;
                if (false == enumerator.MoveNext())
                    break;
                // Every second element must be a Functor of exactly this signature. Any other
                // value throws InvalidCastException here, while the steerer is being built rather
                // than when it is queried. A repeated key keeps its last functor.
                functors[name] = (Functor<ISteerer, string, ICollection, object>)enumerator.Current;
            }
            steerer.AddQueryFunctor(delegate(ISteerer parentSteerer, string name, ICollection args)
            {
                // The registered functor receives the same name and args, so one functor can serve
                // several names or look at the arguments.
                Functor<ISteerer, string, ICollection, object> localFunctor = functors[name];
                if (localFunctor != null)
                    return localFunctor(parentSteerer, name, args);
                return null;
            });
            if (baseSteerer != null)
            {
                steerer.TraceFunctor = baseSteerer.Trace;
                steerer.InfoFunctor = baseSteerer.Info;
                steerer.WarningFunctor = baseSteerer.Warning;
                steerer.ErrorFunctor = baseSteerer.Error;
                if (null == entityFunctor)
                    entityFunctor = delegate(ISteerer parentSteerer, string name, ICollection args) { return baseSteerer.QueryValue(parentSteerer, name, args); };
                // Registered last so that named functors take precedence and the base steerer
                // answers only names they leave unresolved.
                steerer.AddQueryFunctor(entityFunctor);
            }
            return steerer;
        }

		/// <summary>
		/// Creates a new SimpleSteerer from a serie of functors
		/// </summary>
		/// <param name="baseSteerer">This steerer will be used for trace operations and as fallback for query operations.</param>
		/// <param name="functors">Defines the function to use.</param>
		/// <returns>Returns the new created SimpleSteerer.</returns>
		public static ISteerer CreateFromFunctors(ISteerer baseSteerer, IEnumerable<Functor<ISteerer, string, ICollection, object>> functors)
		{
			Functor<ISteerer, string, ICollection, object> entityFunctor = null;
			SimpleSteerer steerer = new SimpleSteerer();
			if (functors != null)
				foreach (Functor<ISteerer, string, ICollection, object> functor in functors)
					steerer.AddQueryFunctor(functor);
			if (baseSteerer != null)
			{
                steerer.TraceFunctor = baseSteerer.Trace;
                steerer.InfoFunctor = baseSteerer.Info;
                steerer.WarningFunctor = baseSteerer.Warning;
                steerer.ErrorFunctor = baseSteerer.Error;
                if (null == entityFunctor)
                    entityFunctor = delegate(ISteerer parentSteerer, string name, ICollection args) { return baseSteerer.QueryValue(parentSteerer, name, args); };
				// The base fallback goes after all the given functors, so it only answers when
				// every one of them yields null.
				steerer.AddQueryFunctor(entityFunctor);
			}
			return steerer;
		}

        /// <summary>
        /// Creates a new SimpleSteerer from a serie of functors
        /// </summary>
        /// <param name="baseSteerer">This steerer will be used for trace operations and as fallback for query operations.</param>
        /// <param name="functors">Defines the function to use.</param>
        /// <returns>Returns the new created SimpleSteerer.</returns>
        public static ISteerer CreateFromComplexFunctors(ISteerer baseSteerer, IEnumerable<Functor<ISteerer, string, ICollection, NTuple<object>>> functors)
        {
            Functor<ISteerer, string, ICollection, object> entityFunctor = null;
            SimpleSteerer steerer = new SimpleSteerer();
            if (functors != null)
                foreach (Functor<ISteerer, string, ICollection, NTuple<object>> functor in functors)
                    steerer.AddQueryFunctor1(functor);
            if (baseSteerer != null)
            {
                steerer.TraceFunctor = baseSteerer.Trace;
                steerer.InfoFunctor = baseSteerer.Info;
                steerer.WarningFunctor = baseSteerer.Warning;
                steerer.ErrorFunctor = baseSteerer.Error;
                if (null == entityFunctor)
                    entityFunctor = delegate(ISteerer parentSteerer, string name, ICollection args) { return baseSteerer.QueryValue(parentSteerer, name, args); };
                // Complex functors are registered as tuples without rewrapping, so they keep the
                // ability to end the search with an explicit null. The base fallback still comes
                // last.
                steerer.AddQueryFunctor(entityFunctor);
            }
            return steerer;
        }

        #endregion

		#region member functions

		/// <summary>
		/// Initializes a new instance of the <see cref="SimpleSteerer"/> class.
		/// </summary>
		public SimpleSteerer()
		{
			// The list is created here and never replaced, so QueryValue can iterate it without a
			// null check.
			m_QueryFunctors = new List<Functor<ISteerer, string, ICollection, NTuple<object>>>();
		}

		#endregion
		
		#region public properties

		/// <summary>
		/// Gets or sets the trace functor, which is called by the trace function of ISteerer.
		/// </summary>
		public VoidFunctor<ISteerer, string, object[]> TraceFunctor
        {
            get { return m_TraceFunctor; }
            set { m_TraceFunctor = value; }
        }

        /// <summary>
        /// Gets or sets the info functor, which is called by the info function of ISteerer.
        /// </summary>
        public VoidFunctor<ISteerer, string, object[]> InfoFunctor
        {
            get { return m_InfoFunctor; }
            set { m_InfoFunctor = value; }
        }

        /// <summary>
        /// Gets or sets the warning functor, which is called by the warning function of ISteerer.
        /// </summary>
        public VoidFunctor<ISteerer, string, object[]> WarningFunctor
        {
            get { return m_WarningFunctor; }
            set { m_WarningFunctor = value; }
        }

        /// <summary>
        /// Gets or sets the Error functor, which is called by the Error function of ISteerer.
        /// </summary>
        public VoidFunctor<ISteerer, string, object[]> ErrorFunctor
        {
            get { return m_ErrorFunctor; }
            set { m_ErrorFunctor = value; }
        }

		#endregion

		#region other member functions

        /// <summary>
        /// Adds a functor for calls of the Query function.
        /// </summary>
        /// <param name="f">Specifies the functor, which is called on each Query call.</param>
        public void AddQueryFunctor1(Functor<ISteerer, string, ICollection, NTuple<object>> f)
        {
            // The handler is called as given, so it can return a tuple holding null to stop the
            // search with a null result. Handlers registered after it are then never asked.
            m_QueryFunctors.Add(f);
        }

		/// <summary>
		/// Adds a functor for calls of the Query function.
		/// </summary>
		/// <param name="f">Specifies the functor, which is called on each Query call.</param>
		public void AddQueryFunctor(Functor<ISteerer, string, ICollection, object> f)
		{
            // Turns a null result into a null tuple so QueryValue treats it as "no answer" and
            // asks the next handler. Any non-null value is wrapped as a one-element tuple and ends
            // the search. A handler added here therefore cannot answer with an explicit null.
            AddQueryFunctor1(delegate(ISteerer parentSteerer, string name, ICollection args)
            {
                object val = f(parentSteerer, name, args);
                if (null == val)
                    return null;
                else
                    return NTuple<object>.Create(val);
            });
		}

		/// <summary>
		/// Adds a functor for calls of the Query function.
		/// </summary>
		/// <param name="f">Specifies the functor, which is called on each Query call.</param>
		public void AddQueryFunctor(Functor<ISteerer, string, object> f)
		{
			// The args are dropped, so this handler answers the same way for every argument set of
			// a given name.
			Functor<ISteerer, string, ICollection, object> functor = delegate(ISteerer steerer, string name, ICollection args) {
				return f(steerer, name);
			};
			AddQueryFunctor(functor);
		}

		/// <summary>
		/// Adds a functor for calls of the Query function.
		/// </summary>
		/// <param name="f">Specifies the functor, which is called on each Query call.</param>
		public void AddQueryFunctor(Functor<string, ICollection, object> f)
		{
			// The parent steerer is dropped, so this handler cannot query back through the calling
			// steerer.
			Functor<ISteerer, string, ICollection, object> functor = delegate(ISteerer steerer, string name, ICollection args) {
				return f(name, args);
			};
			AddQueryFunctor(functor);
		}

		/// <summary>
		/// Adds a functor for calls of the Query function.
		/// </summary>
		/// <param name="f">Specifies the functor, which is called on each Query call.</param>
		public void AddQueryFunctor(Functor<string, object> f)
		{
			// Only the name is used, which suits fixed name-to-value tables.
			Functor<ISteerer, string, ICollection, object> functor = delegate(ISteerer steerer, string name, ICollection args) {
				return f(name);
			};
			AddQueryFunctor(functor);
		}

		#endregion

		#region ISteerer Members

		/// <summary>
		/// Calls the Trace functor. If no Trace functor is set, this function does nothing.
        /// The calling ISteerer is the object itself.
		/// </summary>
		/// <param name="name">Specifies the trace partner name.</param>
		/// <param name="args">Specifies additional arguments for the partner.</param>
		public void Trace(string name, params object[] args)
		{
            // Passes this steerer as the parent, so forwarded handlers and base steerers receive
            // the outermost steerer as the origin.
            Trace(this, name, args);
		}

        /// <summary>
        /// Calls the Trace functor. If no Trace functor is set, this function does nothing.
        /// </summary>
        /// <param name="parentSteerer">The parent steerer, who calls this function.</param>
        /// <param name="name">Specifies the trace partner name.</param>
        /// <param name="args">Specifies additional arguments for the partner.</param>
        public void Trace(ISteerer parentSteerer, string name, params object[] args)
		{
            // The field is read once into a local, so a concurrent reset to null between the check
            // and the call cannot cause a null dereference.
            VoidFunctor<ISteerer, string, object[]> traceFunctor = TraceFunctor;
			if (traceFunctor != null)
                traceFunctor(parentSteerer, name, args);
		}

        /// <summary>
        /// Calls the Info functor. If no Info functor is set, this function does nothing.
        /// The calling ISteerer is the object itself.
        /// </summary>
        /// <param name="name">Specifies the trace partner name.</param>
        /// <param name="args">Specifies additional arguments for the partner.</param>
        public void Info(string name, params object[] args)
        {
            Info(this, name, args);
        }

        /// <summary>
        /// Calls the Info functor. If no Info functor is set, this function does nothing.
        /// </summary>
        /// <param name="parentSteerer">The parent steerer, who calls this function.</param>
        /// <param name="name">Specifies the trace partner name.</param>
        /// <param name="args">Specifies additional arguments for the partner.</param>
        public void Info(ISteerer parentSteerer, string name, params object[] args)
        {
            VoidFunctor<ISteerer, string, object[]> infoFunctor = InfoFunctor;
            if (infoFunctor != null)
                infoFunctor(parentSteerer, name, args);
        }

        /// <summary>
        /// Calls the Warning functor. If no Warning functor is set, this function does nothing.
        /// The calling ISteerer is the object itself.
        /// </summary>
        /// <param name="name">Specifies the trace partner name.</param>
        /// <param name="args">Specifies additional arguments for the partner.</param>
        public void Warning(string name, params object[] args)
        {
            Warning(this, name, args);
        }

        /// <summary>
        /// Calls the Warning functor. If no  Warning functor is set, this function does nothing.
        /// </summary>
        /// <param name="parentSteerer">The parent steerer, who calls this function.</param>
        /// <param name="name">Specifies the trace partner name.</param>
        /// <param name="args">Specifies additional arguments for the partner.</param>
        public void Warning(ISteerer parentSteerer, string name, params object[] args)
        {
            VoidFunctor<ISteerer, string, object[]> warningFunctor = WarningFunctor;
            if (warningFunctor != null)
                warningFunctor(parentSteerer, name, args);
        }

        /// <summary>
        /// Calls the Error functor. If no Error functor is set, this function does nothing.
        /// The calling ISteerer is the object itself.
        /// </summary>
        /// <param name="name">Specifies the trace partner name.</param>
        /// <param name="args">Specifies additional arguments for the partner.</param>
        public void Error(string name, params object[] args)
        {
            Error(this, name, args);
        }

        /// <summary>
        /// Calls the Error functor. If no Error functor is set, this function does nothing.
        /// </summary>
        /// <param name="parentSteerer">The parent steerer, who calls this function.</param>
        /// <param name="name">Specifies the trace partner name.</param>
        /// <param name="args">Specifies additional arguments for the partner.</param>
        public void Error(ISteerer parentSteerer, string name, params object[] args)
        {
            VoidFunctor<ISteerer, string, object[]> errorFunctor = ErrorFunctor;
            if (errorFunctor != null)
                errorFunctor(parentSteerer, name, args);
        }

        /// <summary>
        /// Calls the functors for Queries. The functors are called in the order, they are registered until one of them returns a value 
        /// different from null. Then this value is returned.
        /// </summary>
        /// <param name="name">Specifies the references name.</param>
        /// <returns>Returns the result of the first query functor, which returned != null or null if no functor returned an value.</returns>
        public object Query(string name, params object[] args)
        {
            return QueryValue(name, args);
        }

        /// <summary>
        /// Calls the functors for Queries. The functors are called in the order, they are registered until one of them returns a value 
        /// different from null. Then this value is returned.
        /// </summary>
        /// <param name="name">Specifies the references name.</param>
        /// <param name="args">Specifies additional args for the query.</param>
        /// <returns>Returns the result of the first query functor, which returned != null or null if no functor returned an value.</returns>
        public object QueryValue(string name, ICollection args)
        {
            // Queries started on this steerer name it as the parent, so handlers can query back
            // through the whole chain.
            return QueryValue(this, name, args);
        }

        /// <summary>
        /// Calls the functors for Queries. The functors are called in the order, they are registered until one of them returns a value 
        /// different from null. Then this value is returned.
        /// </summary>
        /// <param name="parentSteerer">The parent steerer, who calls this function.</param>
        /// <param name="name">Specifies the references name.</param>
        /// <param name="args">Specifies additional args for the query.</param>
        /// <returns>Returns the result of the first query functor, which returned != null or null if no functor returned an value.</returns>
        public object QueryValue(ISteerer parentSteerer, string name, ICollection args)
        {
            // Handlers run in the order they were added, and the first one that returns a tuple
            // with at least one element wins. A handler that throws is skipped, so a missing
            // dictionary key or a bad cast inside a handler lets the next one answer. A null tuple
            // or an empty tuple also passes the query on. A tuple whose first element is null
            // still ends the search and returns null, which only a handler added through
            // AddQueryFunctor1 can produce.
            List<Functor<ISteerer, string, ICollection, NTuple<object>>> queryFunctors = m_QueryFunctors;
            foreach (Functor<ISteerer, string, ICollection, NTuple<object>> f in queryFunctors)
            {
                try
                {
                    NTuple<object> val = f(parentSteerer, name, args);
                    if (null != val && val.Count > 0)
                        return val.Value(0);
                }
                catch
                {
                }
            }
            return null;
        }
		#endregion

        /// <summary>
        /// Stores the trace functor. 
        /// </summary>
        private VoidFunctor<ISteerer, string, object[]> m_TraceFunctor;

        /// <summary>
        /// Stores the info functor. 
        /// </summary>
        private VoidFunctor<ISteerer, string, object[]> m_InfoFunctor;

        /// <summary>
        /// Stores the warning functor. 
        /// </summary>
        private VoidFunctor<ISteerer, string, object[]> m_WarningFunctor;

        /// <summary>
        /// Stores the  error functor. 
        /// </summary>
        private VoidFunctor<ISteerer, string, object[]> m_ErrorFunctor;

		/// <summary>
		/// Stores the query functors.
		/// </summary>
		private List<Functor<ISteerer, string, ICollection, NTuple<object>>> m_QueryFunctors;
	}
}
