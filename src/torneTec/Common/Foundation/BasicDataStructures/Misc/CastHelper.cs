/*
 * Decides whether a boxed value can be treated as exactly a given type, optionally rewriting it
 * through the ref parameter. Initialize must run first: it builds two two-level dictionaries,
 * indexed by target type and then by source type, that hold registered conversion functors for up
 * casts and down casts. Both Try methods accept null for class types and accept identical runtime
 * types, then defer to a functor for the pair. Down casts also accept integers that match a
 * defined enum value.
 */
using System;

using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    public static class CastHelper
    {
        private static ExtendedDictionary<Type,
        ExtendedDictionary<Type, FunctorR<object, Type, bool>>> s_ExactUpCastFunctorDictionary;
        private static ExtendedDictionary<Type,
        ExtendedDictionary<Type, FunctorR<object, Type, bool>>> s_ExactDownCastFunctorDictionary;

        private static Functor<Type, ExtendedDictionary<Type, FunctorR<object, Type, bool>>> als;
        private static ExtendedDictionary<Type,
        ExtendedDictionary<Type, FunctorR<object, Type, bool>>> CreateCastFunctorDictionary2()
        {

            ExtendedDictionary<Type,
                    ExtendedDictionary<Type, FunctorR<object, Type, bool>>> als;
            als = new ExtendedDictionary<Type,
                    ExtendedDictionary<Type, FunctorR<object, Type, bool>>>();
            // A target type not yet present gets an empty inner dictionary from this default
            // function, so the outer lookup needs no prior registration.
            als.SetDefaultFunction(type =>
                {
                    return new ExtendedDictionary<Type, FunctorR<object, Type, bool>>();
                }
            );
            als.CacheCaculatedValue = true;
            return als;
        }

        public static void Initialize()
        {
            s_ExactUpCastFunctorDictionary
                    = CreateCastFunctorDictionary2();
            s_ExactDownCastFunctorDictionary
                    = CreateCastFunctorDictionary2();
        }

        private static bool TryExactUpCastToArray(ref object v, Type toType)
        {
            return false;
        }

        public static bool TryExactUpCast(ref object v, Type toType)
        {
            // Type.IsClass is false for interfaces and value types, so null passes for a string or
            // object target but fails for an interface or Nullable<int>.
            if (v == null)
                return toType.IsClass;

            Type fromType = v.GetType();
            // Only the exact runtime type matches here; a string tested against object goes on to
            // the functor lookup.
            if (fromType == toType)
                return true;

            FunctorR<object, Type, bool> x;
            x = s_ExactUpCastFunctorDictionary[toType][fromType];
            if (x != null)
                return x.Invoke(ref v, toType);

            if (toType.IsArray && TryExactUpCastToArray(ref v, toType))
                return true;

            return false;
        }

        private static bool TryExactDownCastToArray(ref object v, Type toType)
        {
            if (!toType.IsArray)
                return false;

            if (v == null)
                return false;

            return false;
        }

        public static bool TryExactDownCast(ref object v, Type toType)
        {
            if (v == null)
                return toType.IsClass;

            Type fromType = v.GetType();
            if (fromType == toType)
                return true;

            FunctorR<object, Type, bool> x;
            x = s_ExactDownCastFunctorDictionary[toType][fromType];
            if (x != null)
                return x.Invoke(ref v, toType);

            if (toType.IsArray)
            {
                if (TryExactDownCastToArray(ref v, toType))
                    return true;
            }

            // Example: for an enum with members 0 and 1 over int, a boxed int 1 returns true and 5
            // returns false. v stays an int and is not converted, and combined flag values not
            // declared as members are rejected.
            if (toType.BaseType == typeof(Enum))
            {
                Type ut = Enum.GetUnderlyingType(toType);
                if (fromType == ut)
                    return Enum.IsDefined(toType, v);
            }

            return false;
        }

    }

}
