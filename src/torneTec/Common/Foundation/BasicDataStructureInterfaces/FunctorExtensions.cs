using System;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{

    /// <summary>
    /// Converts custom delegates to standard Action and Func types by binding the same target and
    /// method. Only the first entry of a multicast delegate is used, and a null functor throws.
    /// </summary>
    public static class FunctorExtensions
    {
        /// <summary>
        /// Renders a VoidFunctor into an Action.
        /// </summary>
        /// 
        /// <returns>An Action.</returns>
        /// <param name="voidFunctor">The VoidFunctor to be rendered into an Action.</param>
        public static Action ToAction(this VoidFunctor voidFunctor)
        {
            // Open instance or static methods with an unusual signature may fail to bind here and
            // throw.
            return (Action)Delegate.CreateDelegate(typeof(Action), voidFunctor.Target, voidFunctor.Method);
        }

        /// <summary>
        /// Renders a Functor into a Func.
        /// </summary>
        /// 
        /// <returns>A Func.</returns>
        /// <param name="functor">The Functor to be rendered into a Func.</param>
        public static Func<R> ToFunc<R>(this Functor<R> functor)
        {
            return (Func<R>)Delegate.CreateDelegate(typeof(Func<R>), functor.Target, functor.Method);
        }

        /// <summary>
        /// Renders a VoidFunctor into an Action.
        /// </summary>
        /// 
        /// <returns>An Action.</returns>
        /// <param name="voidFunctor">The VoidFunctor to be rendered into an Action.</param>
        public static Action<T> ToAction<T>(this VoidFunctor<T> voidFunctor)
        {
            return (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), voidFunctor.Target, voidFunctor.Method);
        }

        /// <summary>
        /// Renders a Functor into a Func.
        /// </summary>
        /// 
        /// <returns>A Func.</returns>
        /// <param name="functor">The Functor to be rendered into a Func.</param>
        public static Func<T, R> ToFunc<T, R>(this Functor<T, R> functor)
        {
            return (Func<T, R>)Delegate.CreateDelegate(typeof(Func<T, R>), functor.Target, functor.Method);
        }

        /// <summary>
        /// Renders a VoidFunctor into an Action.
        /// </summary>
        /// 
        /// <returns>An Action.</returns>
        /// <param name="voidFunctor">The VoidFunctor to be rendered into an Action.</param>
        public static Action<T1, T2> ToAction<T1, T2>(this VoidFunctor<T1, T2> voidFunctor)
        {
            return (Action<T1, T2>)Delegate.CreateDelegate(typeof(Action<T1, T2>), voidFunctor.Target, voidFunctor.Method);
        }

        /// <summary>
        /// Renders a Functor into a Func.
        /// </summary>
        /// 
        /// <returns>A Func.</returns>
        /// <param name="functor">The Functor to be rendered into a Func.</param>
        public static Func<T1, T2, R> ToFunc<T1, T2, R>(this Functor<T1, T2, R> functor)
        {
            return (Func<T1, T2, R>)Delegate.CreateDelegate(typeof(Func<T1, T2, R>), functor.Target, functor.Method);
        }

        /// <summary>
        /// Renders a VoidFunctor into an Action.
        /// </summary>
        /// 
        /// <returns>An Action.</returns>
        /// <param name="voidFunctor">The VoidFunctor to be rendered into an Action.</param>
        public static Action<T1, T2, T3> ToAction<T1, T2, T3>(this VoidFunctor<T1, T2, T3> voidFunctor)
        {
            return (Action<T1, T2, T3>)Delegate.CreateDelegate(typeof(Action<T1, T2, T3>), voidFunctor.Target, voidFunctor.Method);
        }

        /// <summary>
        /// Renders a Functor into a Func.
        /// </summary>
        /// 
        /// <returns>A Func.</returns>
        /// <param name="functor">The Functor to be rendered into a Func.</param>
        public static Func<T1, T2, T3, R> ToFunc<T1, T2, T3, R>(this Functor<T1, T2, T3, R> functor)
        {
            return (Func<T1, T2, T3, R>)Delegate.CreateDelegate(typeof(Func<T1, T2, T3, R>), functor.Target, functor.Method);
        }

        /// <summary>
        /// Renders a VoidFunctor into an Action.
        /// </summary>
        /// 
        /// <returns>An Action.</returns>
        /// <param name="voidFunctor">The VoidFunctor to be rendered into an Action.</param>
        public static Action<T1, T2, T3, T4> ToAction<T1, T2, T3, T4>(this VoidFunctor<T1, T2, T3, T4> voidFunctor)
        {
            return (Action<T1, T2, T3, T4>)Delegate.CreateDelegate(typeof(Action<T1, T2, T3, T4>), voidFunctor.Target, voidFunctor.Method);
        }

        /// <summary>
        /// Renders a Functor into a Func.
        /// </summary>
        /// 
        /// <returns>A Func.</returns>
        /// <param name="functor">The Functor to be rendered into a Func.</param>
        public static Func<T1, T2, T3, T4, R> ToFunc<T1, T2, T3, T4, R>(this Functor<T1, T2, T3, T4, R> functor)
        {
            return (Func<T1, T2, T3, T4, R>)Delegate.CreateDelegate(typeof(Func<T1, T2, T3, T4, R>), functor.Target, functor.Method);
        }

    }

}
