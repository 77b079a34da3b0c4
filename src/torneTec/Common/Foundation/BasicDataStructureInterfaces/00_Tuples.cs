/*
 * Declares delegate families: Functor with zero to six arguments, FunctorR whose first argument is
 * passed by ref, and FunctorO whose first argument is out. It also declares IFunctor interfaces
 * that give objects the same shapes as an Apply method.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public delegate R Functor<R>();

    public delegate R Functor<T, R>(T t);

    public delegate R Functor<T1, T2, R>(T1 t1, T2 t2);

    public delegate R Functor<T1, T2, T3, R>(T1 t1, T2 t2, T3 t3);

    public delegate R Functor<T1, T2, T3, T4, R>(T1 t1, T2 t2, T3 t3, T4 t4);

    public delegate R Functor<T1, T2, T3, T4, T5, R>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5);

    public delegate R Functor<T1, T2, T3, T4, T5, T6, R>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6);

    /// <summary>
    /// The callee may replace the caller's variable passed as the first argument, besides returning
    /// R.
    /// </summary>
    public delegate R FunctorR<T, R>(ref T t);

    public delegate R FunctorR<T1, T2, R>(ref T1 t1, T2 t2);

    public delegate R FunctorR<T1, T2, T3, R>(ref T1 t1, T2 t2, T3 t3);

    public delegate R FunctorR<T1, T2, T3, T4, R>(ref T1 t1, T2 t2, T3 t3, T4 t4);

    /// <summary>
    /// The callee must assign the first argument before returning, so one call yields two results.
    /// </summary>
    public delegate R FunctorO<T, R>(out T t);

    public delegate R FunctorO<T1, T2, R>(out T1 t1, T2 t2);

    public delegate R FunctorO<T1, T2, T3, T4, R>(out T1 t1, T2 t2, T3 t3, T4 t4);

    /// <summary>
    /// Object counterpart of Functor&lt;R&gt;, for implementations that carry state.
    /// </summary>
    public interface IFunctor<R>
    {
        R Apply();
    }

    public interface IFunctor<T, R>
    {
        R Apply(T t);
    }

    public interface IFunctor<T1, T2, R>
    {
        R Apply(T1 t1, T2 t2);
    }

    public interface IFunctor<T1, T2, T3, R>
    {
        R Apply(T1 t1, T2 t2, T3 t3);
    }

    public interface IFunctor<T1, T2, T3, T4, R>
    {
        R Apply(T1 t1, T2 t2, T3 t3, T4 t4);
    }

    public interface IFunctor<T1, T2, T3, T4, T5, R>
    {
        R Apply(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5);
    }

    public interface IFunctor<T1, T2, T3, T4, T5, T6, R>
    {
        R Apply(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6);
    }
}
