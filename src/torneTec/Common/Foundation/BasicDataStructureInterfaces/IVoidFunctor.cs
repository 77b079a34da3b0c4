/*
 * Declares void callbacks as delegates with up to five arguments and as interfaces with an Apply
 * method taking up to six. A caller can therefore pass either a lambda or an object. The O and R
 * variants pass their first argument by out or by ref, which lets the callee hand a value back.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public delegate void VoidFunctor();
  public interface IVoidFunctor
  {
    void Apply();
  }

  /// <summary>
  /// Every target must assign the out parameter, so this delegate acts as a value producer that has
  /// no return type.
  /// </summary>
  public delegate void VoidFunctorO<T>(out T t);

  public delegate void VoidFunctorR<T>(ref T t);

  public delegate void VoidFunctor<T>(T t);

  public interface IVoidFunctor<T>
  {
    void Apply(T t);
  }

  /////////
  public delegate void VoidFunctorO<T1, T2>(out T1 t1, T2 t2);

  public delegate void VoidFunctorR<T1, T2>(ref T1 t1, T2 t2);

  public delegate void VoidFunctor<T1, T2>(T1 t1, T2 t2);

  public interface IVoidFunctor<T1, T2>
  {
    void Apply(T1 t1, T2 t2);
  }

  /////////
  public delegate void VoidFunctorR<T1, T2, T3>(ref T1 t1, T2 t2, T3 t3);

  public delegate void VoidFunctor<T1, T2, T3>(T1 t1, T2 t2, T3 t3);

  public interface IVoidFunctor<T1, T2, T3>
  {
    void Apply(T1 t1, T2 t2, T3 t3);
  }

  /////////
  public delegate void VoidFunctor<T1, T2, T3, T4>(T1 t1, T2 t2, T3 t3, T4 t4);

  public interface IVoidFunctor<T1, T2, T3, T4>
  {
    void Apply(T1 t1, T2 t2, T3 t3, T4 t4);
  }

  /////////
  public delegate void VoidFunctor<T1, T2, T3, T4, T5>(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5);

  public interface IVoidFunctor<T1, T2, T3, T4, T5>
  {
    void Apply(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5);
  }

  /////////
  public interface IVoidFunctor<T1, T2, T3, T4, T5, T6>
  {
    void Apply(T1 t1, T2 t2, T3 t3, T4 t4, T5 t5, T6 t6);
  }

}
