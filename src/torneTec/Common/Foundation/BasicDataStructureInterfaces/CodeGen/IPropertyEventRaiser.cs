/*
 * Lets a caller announce that a named property changed.
 */
using System.Runtime.Remoting.Messaging;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces.CodeGen
{
  public interface IPropertyEventRaiser
  {
    void RaisePropertyChanged(string propertyName);
  }
}
