/*
 * Creates and combines ISteerer instances through replaceable factory delegates, one for each way
 * of building one: combining steerers, from elements, from named functors, from query functors, or
 * from functors that return NTuple results. Each factory is a settable property with a params
 * overload and a numbered overload that takes a sequence. Each returns null while its delegate is
 * unset, so callers must check the result. FunctorForSteerer turns an existing steerer into the
 * query-functor shape the functor-based factories accept, and SteererExtensions adds a typed Query
 * wrapper.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    using System.Collections;
    using System.Collections.Generic;
    using torneTec.Common.Foundation.FundamentalTypes;

    public static class ISteererServicePoint
    {
        private static Functor<ISteerer, IEnumerable<ISteerer>, ISteerer> s_CombineSteerersFunctor;

        public static Functor<ISteerer, IEnumerable<ISteerer>, ISteerer> CombineSteerersFunctor
        {
            get { return s_CombineSteerersFunctor; }
            set { s_CombineSteerersFunctor = value; }
        }

        public static ISteerer CombineSteerers(ISteerer baseSteerer, params ISteerer[] steerers)
        {
            // The params array is copied into a new List, so later changes to the caller's array
            // do not affect what the delegate receives.
            List<ISteerer> l = new List<ISteerer>();
            foreach (ISteerer s in steerers)
                l.Add(s);
            return CombineSteerers1(baseSteerer, l);
        }

        public static ISteerer CombineSteerers1(ISteerer baseSteerer, IEnumerable<ISteerer> steerers)
        {
            Functor<ISteerer, IEnumerable<ISteerer>, ISteerer> cSF = s_CombineSteerersFunctor;
            // With no combiner registered the result is null rather than the base steerer, even
            // when there is nothing to combine.
            if (s_CombineSteerersFunctor == null)
                return null;
            return cSF(baseSteerer, steerers);
        }

        private static Functor<ISteerer, IEnumerable, ISteerer>
            s_CreateFromElementsFunctor;

        public static Functor<ISteerer, IEnumerable, ISteerer> CreateFromElementsFunctor
        {
            get { return s_CreateFromElementsFunctor; }
            set { s_CreateFromElementsFunctor = value; }
        }

        public static ISteerer CreateFromElements(ISteerer baseSteerer, params object[] elems)
        {
            // Unlike CombineSteerers, the params array is forwarded as it is, without copying.
            return CreateFromElements1(baseSteerer, elems);
        }

        public static ISteerer CreateFromElements1(ISteerer baseSteerer, IEnumerable elems)
        {
            Functor<ISteerer, IEnumerable, ISteerer>
                cSEF = s_CreateFromElementsFunctor;
            if (cSEF == null)
                return null;
            return cSEF(baseSteerer, elems);
        }

        private static Functor<ISteerer, IEnumerable, ISteerer>
            s_CreateFromNamedFunctorsFunctor;

        public static Functor<ISteerer, IEnumerable, ISteerer> CreateFromNamedFunctorsFunctor
        {
            get { return s_CreateFromNamedFunctorsFunctor; }
            set { s_CreateFromNamedFunctorsFunctor = value; }
        }

        public static ISteerer CreateFromNamedFunctors(ISteerer baseSteerer, params object[] elems)
        {
            // Forwards the same way as CreateFromElements and differs only in the registered
            // delegate, so the delegate alone decides how elems is read.
            return CreateFromNamedFunctors1(baseSteerer, elems);
        }

        public static ISteerer CreateFromNamedFunctors1(ISteerer baseSteerer, IEnumerable elems)
        {
            Functor<ISteerer, IEnumerable, ISteerer>
                cSEF = s_CreateFromNamedFunctorsFunctor;
            if (cSEF == null)
                return null;
            return cSEF(baseSteerer, elems);
        }

        public static Functor<ISteerer, string, ICollection, object>
            FunctorForSteerer(ISteerer steerer)
        {
            // The returned functor ignores its own ISteerer argument and always queries the
            // captured steerer with the given name and collection, so a null steerer only throws
            // when the functor is called.
            return delegate(ISteerer s, string name, ICollection clct)
            {
                return steerer.QueryValue(name, clct);
            };
        }

        private static Functor<ISteerer, IEnumerable<Functor<ISteerer, string, ICollection, object>>, ISteerer> 
            s_CreateFromFunctorsFunctor;

        public static Functor<ISteerer, IEnumerable<Functor<ISteerer, string, ICollection, object>>, ISteerer> 
            CreateFromFunctorsFunctor
        {
            get { return s_CreateFromFunctorsFunctor; }
            set { s_CreateFromFunctorsFunctor = value; }
        }

        public static ISteerer CreateFromFunctors(ISteerer baseSteerer, params
            Functor<ISteerer, string, ICollection, object>[] functors)
        {
            // Copied into a List for the same reason as in CombineSteerers.
            List<Functor<ISteerer, string, ICollection, object>> l =
                new List<Functor<ISteerer, string, ICollection, object>>();
            foreach (Functor<ISteerer, string, ICollection, object> f in functors)
                l.Add(f);
            return CreateFromFunctors1(baseSteerer, l);
        }

        public static ISteerer CreateFromFunctors1(ISteerer baseSteerer, IEnumerable<Functor<ISteerer, string, ICollection, object>>
            functors)
        {
            Functor<ISteerer, IEnumerable<Functor<ISteerer, string, ICollection, object>>, ISteerer> funcs = 
                s_CreateFromFunctorsFunctor;
            // An unset delegate yields null, as with every factory here.
            if (funcs == null)
                return null;
            return funcs(baseSteerer, functors);
        }

        /// <summary>
        /// These functors return NTuple&lt;object&gt; instead of a single object, which is the only
        /// difference from the CreateFromFunctors family.
        /// </summary>
        private static Functor<ISteerer, IEnumerable<Functor<ISteerer, string, ICollection, NTuple<object>>>, ISteerer> 
            s_CreateFromComplexFunctorsFunctor;

        public static Functor<ISteerer, IEnumerable<Functor<ISteerer, string, ICollection, NTuple<object>>>, ISteerer>
            CreateFromComplexFunctorsFunctor
        {
            get { return s_CreateFromComplexFunctorsFunctor; }
            set { s_CreateFromComplexFunctorsFunctor = value; }
        }

        public static ISteerer CreateFromComplexFunctors(ISteerer baseSteerer, params
            Functor<ISteerer, string, ICollection, NTuple<object>>[] functors)
        {
            List<Functor<ISteerer, string, ICollection, NTuple<object>>> l =
                new List<Functor<ISteerer, string, ICollection, NTuple<object>>>();
            foreach (Functor<ISteerer, string, ICollection, NTuple<object>> f in functors)
                l.Add(f);
            return CreateFromComplexFunctors1(baseSteerer, l);
        }

        public static ISteerer CreateFromComplexFunctors1(ISteerer baseSteerer, IEnumerable<Functor<ISteerer, string, ICollection, NTuple<object>>>
            functors)
        {
            Functor<ISteerer, IEnumerable<Functor<ISteerer, string, ICollection, NTuple<object>>>, ISteerer> funcs =
                s_CreateFromComplexFunctorsFunctor;
            if (funcs == null)
                return null;
            return funcs(baseSteerer, functors);
        }
    }

    /// <summary>
    /// Query&lt;T&gt; only casts; how the arguments are handled is up to the steerer's own Query.
    /// </summary>
    public static class SteererExtensions
    {
        public static T Query<T>(this ISteerer steerer, string name, params object[] args)
        {
            // The cast is checked only at runtime: a result of another type throws
            // InvalidCastException, and a null result throws NullReferenceException when T is a
            // non-nullable value type.
            return (T)steerer.Query(name, args);
        }
    }
}
