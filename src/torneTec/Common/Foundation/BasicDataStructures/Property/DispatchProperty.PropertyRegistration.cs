using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
  /// <summary>
  /// Registration of the dispatched properties.
  /// </summary>
  public partial class DispatchProperty<T, R>
  {
    /// <summary>
    /// A property is registered once: this property holds a reference on it and hears its
    /// changes.
    /// </summary>
    private void RegisterWithProperty(IProperty<T, R> prop)
    {
      lock (m_DispatchedProperties)
      {
        if (m_DispatchedProperties.IsIn(prop))
          return;
        m_DispatchedProperties.Add(prop);
      }
      DisposableBase.IncrementRefCounter(prop);
      prop.Changed += RaiseEvent;
    }

    private void ReleaseProperties()
    {
      List<IProperty<T, R>> props;
      lock (m_DispatchedProperties)
      {
        props = new List<IProperty<T, R>>(m_DispatchedProperties);
        m_DispatchedProperties.Clear();
      }
      foreach (IProperty<T, R> prop in props)
      {
        prop.Changed -= RaiseEvent;
        DisposableBase.DecrementRefCounter(prop);
      }
    }
  }
}
