/*
 * Retrieves a setting by name; the type is marked obsolete in favour of ISteerer.
 */
using System;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  [Obsolete("Use ISteerer instead")]
  public interface ISetting
  {
    object Get(String name);
  }
}
