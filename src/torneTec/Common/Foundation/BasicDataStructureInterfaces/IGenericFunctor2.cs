/*
 * Applies one generic operation to two arguments of any two types and returns an R.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IGenericFunctor2<R>
  {
    R Apply<T1, T2>(T1 t1, T2 t2);
  }
}
