/*
 * Change notice for a generic object, carrying two functions over property names, one for property
 * changes and one for hierarchy changes. Each function stays null until its setter is called.
 */
#region using



using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;

#endregion using

namespace torneTec.Common.Foundation.BasicDataStructures.GenericObject {
  public class SimpleGenericObjectChangedEventArgs : GenericObjectChangedEventArgs {

    /// <summary>
    /// Null unless SetPropertyChanged assigned a function.
    /// </summary>
    private IFunction<string, bool> m_PropertyChanged = null;
    public override IFunction<string, bool> PropertyChanged {
      get { return m_PropertyChanged; }
    }
    public void SetPropertyChanged( IFunction<string, bool> f ) {
      m_PropertyChanged = f;
    }

    /// <summary>
    /// Null unless SetHierarchyChanged assigned a function.
    /// </summary>
    private IFunction<string, bool> m_HierarchyChanged = null;
    public override IFunction<string, bool> HierarchyChanged {
      get { return m_HierarchyChanged; }
    }
    public void SetHierarchyChanged( IFunction<string, bool> f ) {
      m_HierarchyChanged = f;
    }

  } // class SimpleGenericObjectChangedEventArgs

} // namespace torneTec.Common.Foundation.BasicDataStructures.GenericObject
