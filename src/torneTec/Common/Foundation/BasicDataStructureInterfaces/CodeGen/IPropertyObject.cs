/*
 * Exposes a settable dictionary from property names to their property values.
 */
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces.CodeGen
{
  public interface IPropertyObject
  {
    IDictionary<string, IPropertyValue> Properties { get; set; }
  }
}
