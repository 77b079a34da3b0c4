/*
 * Registry that maps type names and .NET types to IType instances, plus pluggable delegates for
 * deriving a type from a converter and for wrapping a type with a transaction functor. The two
 * maps are separate, so a name registration alone does not make TypeForType find an entry. Only
 * the bool, string, int, long, float and double properties write both maps. Lookups return null
 * for unregistered keys, and a later registration replaces an earlier one. The delegate-based
 * methods invoke their delegate without a null check, so it must be assigned first.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public class ITypeServicePoint
    {
        static Dictionary<string, IType> m_TypeMap = new Dictionary<string,IType>();
        static Dictionary<Type, IType> m_TypeTypeMap = new Dictionary<Type, IType>();

        public static IType TypeForName(string name)
        {
            IType result;
            // Dictionary rejects a null key, so a null name throws ArgumentNullException here and
            // in SetTypeForName.
            if (m_TypeMap.TryGetValue(name, out result))
                return result;
            return null;
        }

        public static void SetTypeForName(string name, IType type)
        {
            m_TypeMap[name] = type;
        }

        /// <summary>
        /// Returns a type for the .Net type used to model the domain type.
        /// </summary>
        public static IType TypeForType(Type t)
        {
            IType result;
            if (m_TypeTypeMap.TryGetValue(t, out result))
                return result;
            return null;
        }

        /// <summary>
        /// Register a Type for a .Net type used to model the domain type.
        /// </summary>
        public static void SetTypeForType(Type t, IType type)
        {
            m_TypeTypeMap[t] = type;
        }

        private static Functor<TypeConverter, IType> s_TypeForTypeConverterFunctor;

        public static Functor<TypeConverter, IType> TypeForTypeConverterFunctor
        {
            get { return s_TypeForTypeConverterFunctor; }
            set { s_TypeForTypeConverterFunctor = value; }
        }

        public static IType TypeForTypeConverter(TypeConverter tC)
        {
            // Invokes TypeForTypeConverterFunctor with no fallback, so
            // TypeForTypeConverterAttribute also depends on it being set.
            return TypeForTypeConverterFunctor(tC);
        }

        /// <summary> 
        /// Returns a type for the type converter used for converting the type into to or from a string. 
        /// </summary> 
        public static IType TypeForTypeConverterAttribute(TypeConverterAttribute tCA)
        {
            // Type.GetType resolves a name that is not assembly-qualified only in the executing
            // assembly or the core library, and the converter type then needs a public
            // parameterless constructor for Activator.CreateInstance.
            Type tCT = Type.GetType(tCA.ConverterTypeName);
            TypeConverter tC = (TypeConverter)Activator.CreateInstance(tCT);
            return TypeForTypeConverter(tC);
        }

        private static Functor<IType, Functor<IDisposable>, IType>
            s_TransactionedTypeForTypeFunctor;

        public static Functor<IType, Functor<IDisposable>, IType>
            TransactionedTypeForTypeFunctor
        {
            get { return s_TransactionedTypeForTypeFunctor; }
            set { s_TransactionedTypeForTypeFunctor = value; }
        }

        public static IType TransactionedTypeForType(IType type, Functor<IDisposable>
            transactionFunctor)
        {
            return s_TransactionedTypeForTypeFunctor(type, transactionFunctor);
        }

        public static IType emptyType
        { get { return TypeForName("empty"); } set { SetTypeForName("empty", value); } }

        public static IType unchangeableType
        { get { return TypeForName("unchangeable"); } set { SetTypeForName("unchangeable", value); } }

        public static IType boolType
        { get { return TypeForName("bool"); } set { SetTypeForName("bool", value); SetTypeForType(typeof(bool), value); } }

        public static IType stringType
        { get { return TypeForName("string"); } set { SetTypeForName("string", value); SetTypeForType(typeof(string), value); } }

        /// <summary>
        /// Example: setting intType to X makes both TypeForName("int") and TypeForType(typeof(int))
        /// return X, whereas emptyType, unchangeableType and imageType register by name only.
        /// </summary>
        public static IType intType
        { get { return TypeForName("int"); } set { SetTypeForName("int", value); SetTypeForType(typeof(int), value); } }

        public static IType longType
        { get { return TypeForName("long"); } set { SetTypeForName("long", value); SetTypeForType(typeof(long), value); } }

        public static IType floatType
        { get { return TypeForName("float"); } set { SetTypeForName("float", value); SetTypeForType(typeof(float), value); } }

        public static IType doubleType
        { get { return TypeForName("double"); } set { SetTypeForName("double", value); SetTypeForType(typeof(double), value); } }

        public static IType imageType
        { get { return TypeForName("image"); } set { SetTypeForName("image", value); } }
    }
}
