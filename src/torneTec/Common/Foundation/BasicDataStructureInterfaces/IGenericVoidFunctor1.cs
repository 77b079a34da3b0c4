namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// Generic action applied per call to a value of any type, with no result.
  /// </summary>
  public interface IGenericVoidFunctor1
  {
    void Apply<T>(T t);
  }
}
