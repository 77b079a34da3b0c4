/*
 * Creates objects by reflection from a type name with optional assembly name, a COM class id or a
 * ProgID, and casts the result to the requested T. Name-based requests go through Create, which
 * trims and qualifies the name, consults a process-wide cache of names that failed to resolve,
 * loads the type and hands it to Instanciate. Each path takes a throwOnError flag: when true,
 * failures surface as exceptions; when false, they yield default(T).
 */
using System;

using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    internal sealed class RuntimeTypeFactory :
        IExtendedTypeFactory
    {
        public T CreateObjectFromAssembly<T>(string typeName, string assemblyName, bool throwOnError, params object[] constructorParams)
        {
            return Create<T>(typeName, assemblyName, throwOnError, constructorParams);
        }

        public T CreateObjectQualified<T>(string fullName, bool throwOnError, params object[] constructorParams)
        {
            return Create<T>(fullName, null, throwOnError, constructorParams);
        }

        public T CreateObjectFromCLSID<T>(Guid clsid, bool throwOnError)
        {
            Type type = Type.GetTypeFromCLSID(clsid, throwOnError);
            // No constructor arguments are passed, so the parameterless constructor is used.
            return Instanciate<T>(type, throwOnError);
        }

        public T CreateObjectFromProgID<T>(string progId, bool throwOnError)
        {
            Type type = Type.GetTypeFromProgID(progId, throwOnError);
            return Instanciate<T>(type, throwOnError);
        }

        public T CreateObjectEx<T>(string typeName, bool throwOnError, params object[] constructorParams)
        {
            if (throwOnError)
            {
                throw new NotImplementedException("CreateObjectEx NotImplemented by RuntimeTypeFactory. Use CreateObjectQualified or CreateObjectFromAssembly.");
            }
            return default(T);
        }

        #region private statics

        private static T Create<T>(
            string typeName, 
            string assemblyName, 
            bool throwEx, 
            params object[] constructorParams)
        {
            // Trimming before qualifying makes " A.B " and "A.B" share one cache entry.
            if (typeName != null) { typeName = typeName.Trim(); }
            if (assemblyName != null) { assemblyName = assemblyName.Trim(); }
            string qualifiedName = CreateQualifiedName(assemblyName, typeName);
            // A name already recorded as unresolved skips Type.GetType entirely and either throws
            // TypeLoadException or returns default(T) at once.
            if (QueryUnresolvedTypeCache(qualifiedName, throwEx))
            {
                return default(T);
            }
            Type type = Type.GetType(qualifiedName, throwEx);
            // GetType returns null only when throwEx is false, because with true it throws
            // instead, so the cache records only failures from non-throwing calls.
            if (type == null) { AddUnresolvedType(qualifiedName); }
            return Instanciate<T>(type, throwEx, constructorParams);
        }

        private static T Instanciate<T>(Type type, bool throwEx, params object[] constructorParams)
        {
            T result = default(T); // sets result = null for reference types and 0 for value types

            if (type != null)
            {
                bool cast = false;
                object o = null;
                try
                {
                    o = Activator.CreateInstance(type, constructorParams);
                    // Tests the runtime type of the instance: with T as IList, a created List<int>
                    // passes, while a created string sets cast and ends in default(T) or an
                    // InvalidCastException.
                    if (typeof(T).IsAssignableFrom(o.GetType()))
                    {
                        result = (T)o;
                    }
                    else
                    {
                        cast = true;
                    }
                }
                catch (Exception)
                {
                    // Creation errors, such as no matching constructor, are either rethrown
                    // unchanged or swallowed, leaving result at default(T).
                    if (throwEx)
                    {
                        throw;
                    }
                }

                if (cast)
                {
                    if (throwEx)
                    {
                        throw new InvalidCastException(string.Format("{0} is not assignable from {1}",
                            typeof(T), o.GetType()));
                    }
                }
            }
            return result;
        }

        private static string CreateQualifiedName(string assemblyName, string typeName)
        {
            if (assemblyName != null)
            {
                // Produces "typeName, assemblyName"; for example "A.B.Foo" with assembly "A.B"
                // becomes "A.B.Foo, A.B".
                return System.Reflection.Assembly.CreateQualifiedName(assemblyName, typeName);
            }
            return typeName;
        }

        #region typeCache

        private static readonly object syncRoot = new object();
        /// <summary>
        /// Names that failed to resolve, shared by all instances and guarded by syncRoot; only the
        /// key matters, and this class never removes entries.
        /// </summary>
        private static Dictionary<string, bool> unresolved = new Dictionary<string, bool>();

        private static bool QueryUnresolvedTypeCache(string qualifiedName, bool throwEx)
        {
            lock (syncRoot)
            {
                if (unresolved.ContainsKey(qualifiedName))
                {
                    if (throwEx)
                    {
                        throw new TypeLoadException(qualifiedName);
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static void AddUnresolvedType(string qualifiedName)
        {
            lock (syncRoot)
            {
                unresolved[qualifiedName] = true;
            }
        }

        #endregion

        #endregion

    }
}
