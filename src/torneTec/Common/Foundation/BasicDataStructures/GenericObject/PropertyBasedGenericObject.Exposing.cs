using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.GenericObject
{
  /// <summary>
  /// Exposing a property means listening to its changes until it is un-exposed again.
  /// </summary>
  public partial class PropertyBasedGenericObject<T, R>
  {
    void DoExpose(IProperty<T, R> prop)
    {
      prop.Changed += PropertyChangedEventHandler;
    }

    void DoUnExpose(IProperty<T, R> prop)
    {
      prop.Changed -= PropertyChangedEventHandler;
    }
  }
}
