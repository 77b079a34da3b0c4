/*
 * Applies one generic operation to an argument of any type and returns an R.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IGenericFunctor1<R>
  {
    R Apply<T>(T t);
  }
}
