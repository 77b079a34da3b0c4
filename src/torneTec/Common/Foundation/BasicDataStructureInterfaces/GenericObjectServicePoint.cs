/*
 * Builds equality comparers that compare IGenericObject instances by the equality object each
 * returns for a given equality name and extra arguments, so collections can match objects by a
 * chosen notion of equality.
 */
using System.Collections;
using System.Collections.Generic;



namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public static class GenericObjectServicePoint
    {
        public static IEqualityComparer<T> GetEqualityComparer<T>(string equalName, IList addArgs)
        {
            return new MyEqualityComparer<T>(equalName, addArgs);
        }

        class MyEqualityComparer<T> : EqualityComparer<T>
        {
            string m_EqualName;
            IList m_AddArgs;
            public MyEqualityComparer(string equalName, IList addArgs)
            {
                m_EqualName = equalName;
                m_AddArgs = addArgs;
            }

            public override bool Equals(T x, T y)
            {
                IGenericObject paramX = x as IGenericObject;
                IGenericObject paramY = y as IGenericObject;
                // Any argument that is not an IGenericObject, null included, makes the pair
                // unequal, even when both are null.
                if (paramX == null || paramY == null) return false;
                // Uses object.Equals on the returned equality objects, so values that are equal
                // but distinct, or boxed, compare equal.
                return object.Equals(paramX.GetEqualityObject1(m_EqualName, m_AddArgs), paramY.GetEqualityObject1(m_EqualName, m_AddArgs));
            }

            public override int GetHashCode(T obj)
            {
                // Null hashes to a fixed 11 and other non-generic objects use their own hash,
                // while generic objects hash their equality object so the hash agrees with Equals.
                if (obj == null) return 11;
                IGenericObject g = obj as IGenericObject;
                if (g == null) return obj.GetHashCode();
                return g.GetEqualityObject1(m_EqualName, m_AddArgs).GetHashCode();
            }
        }
    }
}
