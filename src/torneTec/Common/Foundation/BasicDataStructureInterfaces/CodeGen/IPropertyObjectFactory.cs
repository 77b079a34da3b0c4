/*
 * Hands out builders for named dynamic types, optionally deriving from a base class whose
 * constructor argument types are given, and looks up or instantiates built types by name from a
 * cache. Four flags tune the generated code.
 */
using System;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces.CodeGen
{
  public interface IPropertyObjectFactory
  {
    IPropertyBuilder CreateBuilder(string typeName);
    IPropertyBuilder CreateBuilder(string typeName, Type baseClass, params Type[] baseClassCtorArgs);
    bool TryGetTypeFromCache(string typeName, out Type type);
    IPropertyObject CreateInstanceFromCache(string typeName, params object[] args);

    bool SupportPropertyNotifyChanged { get; set; }
    bool CustomEventRaiser { get; set; }
    bool ThrowException { get; set; }
    bool SupportExceptionHandler { get; set; }
  }
}
