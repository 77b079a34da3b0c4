using System;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces.CodeGen
{
  // Side Note: None of the exceptions are thrown, if one is thrown, its deactivating the dynamic type to work properly.
  public interface IPropertyExceptionHandler
  {
    /// <summary>
    /// Get and set errors are passed to these handlers instead of being thrown, since an exception
    /// would stop the dynamic type from working.
    /// </summary>
    VoidFunctor<object, string, Exception> GetterExceptionHandler { get; set; }
    VoidFunctor<object, string, object, Exception> SetterExceptionHandler { get; set; }
  }
}
