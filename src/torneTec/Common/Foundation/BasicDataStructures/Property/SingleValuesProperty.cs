/*
 * Implements a property whose value for each key comes from callbacks registered with Add: a
 * getter, a setter that returns success, and a type getter, stored together as a triple per key.
 * The inherited getter, setter and value-type functions are wired to private methods that look up
 * the key's triple and call the matching callback.
 */
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
    public class SingleValuesProperty<T,R>:SimpleProperty<T,R>
    {

        private ExtendedDictionary<T, Triple<Functor<R>, Functor<R, bool>, Functor<IType>>> m_SingleValueDict;

        public void Add(T t, Functor<R> getValue, Functor<R, bool> setValue, Functor<IType> getType)
        { 
          // Registering the same key again replaces all three callbacks, and a null callback makes
          // that operation unavailable for the key.
          m_SingleValueDict[t] = new Triple<Functor<R>, Functor<R, bool>, Functor<IType>>(getValue, setValue,getType);
        }

        public SingleValuesProperty(IEqualityComparer<T> equalityComparer)
        {
            m_SingleValueDict = new ExtendedDictionary<T, Triple<Functor<R>, Functor<R, bool>, Functor<IType>>>(equalityComparer);

            SimpleFunction<T, R> getterFunction = new SimpleFunction<T, R>(GetValue);
            // The lambda reads the registered keys each time it runs rather than taking a snapshot
            // here.
            getterFunction.PreSetFunctor = () => m_SingleValueDict.Keys;
            GetterFunction = getterFunction;
            SetSetterFunction(SetValue);
            SetValueTypeFunction(GetValueType);

        }


        private R GetValue(T t)
        {
            Triple<Functor<R>, Functor<R, bool>, Functor<IType>> triple;
            triple = m_SingleValueDict[t];
            if (triple == null)
                return default(R);
            Functor<R> get = triple.First;
            if (get == null)
                return default(R);
            return get();
        }

        private bool SetValue(Pair<T,R> p)
        {
            Triple<Functor<R>, Functor<R, bool>, Functor<IType>> triple;
            triple = m_SingleValueDict[p.First];
            // An unknown key or a missing setter reports false instead of throwing; otherwise the
            // result is whatever the setter returns.
            if (triple == null)
                return false;
            Functor<R, bool> set = triple.Second;
            if (set == null)
                return false;
            return set(p.Second);
        }

        private IType GetValueType(T t)
        {
            Triple<Functor<R>, Functor<R, bool>, Functor<IType>> triple;
            triple = m_SingleValueDict[t];
            if (triple == null)
                return null;
            Functor<IType> type = triple.Third;
            if (type == null)
                return null;
            return type();
        
        }
    }
}
