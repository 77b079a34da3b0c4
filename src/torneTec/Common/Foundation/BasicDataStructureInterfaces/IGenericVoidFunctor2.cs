namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// Two-argument form of IGenericVoidFunctor1.
  /// </summary>
  public interface IGenericVoidFunctor2
  {
    void Apply<T1, T2>(T1 t1, T2 t2);
  }
}
