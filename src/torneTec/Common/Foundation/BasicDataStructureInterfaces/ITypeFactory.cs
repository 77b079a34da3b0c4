/*
 * Creates objects typed as T by type and assembly name, by qualified name, or by COM CLSID or
 * ProgID, with a throwOnError switch on each call.
 */
using System;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface ITypeFactory
  {
    T CreateObjectFromAssembly<T>(string typeName, string assemblyName, bool throwOnError, params object[] constructorParams);
    T CreateObjectQualified<T>(string qualifiedName, bool throwOnError, params object[] constructorParams);
    T CreateObjectFromCLSID<T>(Guid clsid, bool throwOnError);
    T CreateObjectFromProgID<T>(string progId, bool throwOnError);
  }
}
