using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
  /// <summary>
  /// Setting the inner and outer property: the composed property holds a reference on each,
  /// listens to its changes and reports the replacement as a change.
  /// </summary>
  public partial class ConcatProperties<T, M, R>
  {
    public void SetInnerProperty(IProperty<T, M> prop)
    {
      if (m_InnerProperty != null)
        m_InnerProperty.Changed -= InnerPropertyEventHandler;
      DisposableBase.ReplaceAndReferenceCount(ref m_InnerProperty, prop);
      m_InnerFunction = prop == null ? null : prop.GetterFunction;
      if (m_InnerProperty != null)
        m_InnerProperty.Changed += InnerPropertyEventHandler;
      RaiseEvent(null);
    }

    public void SetOuterProperty(IProperty<M, R> prop)
    {
      if (m_OuterProperty != null)
        m_OuterProperty.Changed -= OuterPropertyEventHandler;
      DisposableBase.ReplaceAndReferenceCount(ref m_OuterProperty, prop);
      m_OuterFunction = prop == null ? null : prop.GetterFunction;
      if (m_OuterProperty != null)
        m_OuterProperty.Changed += OuterPropertyEventHandler;
      RaiseEvent(null);
    }
  }
}
