/*
 * Exposes another property through a pair-keyed property. Reading Pair(key, fallback) returns the
 * base property's value for key, cast to R. It returns the fallback instead when there is no base
 * property, no base getter, or the base value equals default(R1). The value type comes from the
 * base property's type function, and each Changed event of the base is re-raised here with null
 * arguments.
 */
using System;
using System.Linq;

namespace torneTec.Common.Foundation.BasicDataStructures.Property {
    public class BypassProperty<T, R,T1,R1> : SimpleProperty<FundamentalTypes.Pair<T,R>,R> {

        BasicDataStructureInterfaces.IProperty<T1,R1> m_BaseProperty;
        public void SetBaseProperty(BasicDataStructureInterfaces.IProperty<T1,R1> baseProp)
        {
            // Holds this instance's lock across unsubscribe, replace and subscribe, so two calls
            // of this method cannot interleave those steps.
            lock (this)
            {
                if (this.m_BaseProperty != null)
                {
                    this.m_BaseProperty.Changed -= new BasicDataStructureInterfaces.VoidFunctor<object, BasicDataStructureInterfaces.PropertyChangedEventArgs<T1, R1>>(this.BasePropertyEventHandler);
                }
                Misc.DisposableBase.ReplaceAndReferenceCount(ref this.m_BaseProperty, baseProp);
                if (this.m_BaseProperty != null)
                {
                    this.m_BaseProperty.Changed += new BasicDataStructureInterfaces.VoidFunctor<object, BasicDataStructureInterfaces.PropertyChangedEventArgs<T1, R1>>(this.BasePropertyEventHandler);
                }
            }
        }



        public BypassProperty(BasicDataStructureInterfaces.IProperty<T1,R1> baseProperty)
        {
            
            SetBaseProperty(baseProperty);

            SetGetterFunction(this.Apply);
            
                 
            SetValueTypeFunction(this.GetType);
             
        }



        /// <summary>
        /// Casts through object, so it throws at run time if the key's actual type is not T1;
        /// Convert2 behaves the same way for R.
        /// </summary>
        T1 Convert1(T t)
        {
            return (T1)((object)t);
        }

        R Convert2(R1 r1)
        {
            return (R)((object)r1);
        }

        bool AreEqual(R1 r1, R1 r2)
        {
            return object.Equals(r1, r2);
        }

        private R Apply(torneTec.Common.Foundation.FundamentalTypes.Pair<T, R> p)
        {
            if (p == null)
            {
                return default(R);
            }

            // Read once into a local, so a SetBaseProperty call that runs at the same time cannot
            // swap the base between the null check and its use.
            BasicDataStructureInterfaces.IProperty<T1, R1> baseProp = m_BaseProperty;

            if (baseProp == null)
            {
                return p.Second;
            }


            BasicDataStructureInterfaces.IFunction<T1, R1> getter = baseProp.GetterFunction;

            if (getter == null)
            {
                return p.Second;
            }

            T1 t1 =this.Convert1(p.First);

            R1 r1 = getter.Apply(t1);

            
            
            // A base value equal to default(R1) counts as no value: with Pair(key, 5) and an int
            // R1, a base result of 0 yields 5, while a base result of 7 yields 7.
            if (AreEqual(r1, default(R1)))
            {
                return p.Second;
            }

            R rV = Convert2(r1);
            return rV;
        }

        private torneTec.Common.Foundation.BasicDataStructureInterfaces.IType GetType(torneTec.Common.Foundation.FundamentalTypes.Pair<T, R> p)
        {
            if (p == null)
            {
                return null;
            }

            BasicDataStructureInterfaces.IProperty<T1, R1> baseProp = m_BaseProperty;

            if (baseProp == null)
            {
                return null;
            }


            BasicDataStructureInterfaces.IFunction<T1, BasicDataStructureInterfaces.IType>  tF = baseProp.ValueTypeFunction;

            if (tF == null)
            {
                return null;
            }


            var rV =  tF.Apply(this.Convert1(p.First));
            return rV;
        }

        void BasePropertyEventHandler(object sender, BasicDataStructureInterfaces.PropertyChangedEventArgs<T1,R1> e)
        {
            RaiseEvent(null);
        }
    }
}
