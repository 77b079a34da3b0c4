/*
 * Adds to ITypeFactory a generic creation method by type name with constructor arguments.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public interface IExtendedTypeFactory : ITypeFactory
    {
        T CreateObjectEx<T>(string typeName, bool throwOnError, params object[] constructorParams);
    }
}
