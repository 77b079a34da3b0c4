/*
 * Describes a vector type whose behaviour is assembled from replaceable delegates: each VectorType
 * operation of SimpleType is overridden to call a stored functor, and each functor has a setter
 * that installs the caller's delegate or, for null, SimpleType's own implementation. The
 * constructor calls every setter with null, so no functor field is left null and the overrides
 * invoke them without checks. Element counts are bounded only by the stored minimum and maximum,
 * which are reported through VectorTypeCountRange but not enforced here.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
    using System.Collections.Generic;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;

    /// <summary>
    /// Derived from simple type    
    /// </summary>
    public class SimpleVectorType : SimpleType
    {
        /// <exclude/>
        private int m_MinCount;

        /// <exclude/>
        private int m_MaxCount;

        /// <exclude/>
        private FunctorO<object, IEnumerable<object>, bool> m_CreateVectorFunctor;

        /// <exclude/>
        private Functor<object, int> m_GetCountFunctor;

        /// <exclude/>
        private Functor<int, IType> m_GetElemTypeFunctor;

        /// <exclude/>
        private Functor<object, int, IType> m_GetElemTypeFunctor1;

        /// <exclude/>
        private Functor<object, int, object> m_GetElemValueFunctor;

        /// <exclude/>
        private Functor<object, IEnumerable<object>> m_GetElemValuesFunctor;

        /// <exclude/>
        private FunctorR<object, object, int, bool> m_SetElemValueFunctor;

        /// <exclude/>
        private void SetInternalValue<T>(ref T v, T newValue, T defaultValue)
        {
            if (newValue != null)
            {
                // Passing null to a setter restores the default, so a setter also undoes an
                // earlier custom functor.
                v = newValue;
            }
            else
            {
                v = defaultValue;
            }
        }

        /// <exclude/>
        public void SetMinCount(int minCount)
        {
            // Stored as given, with no check against m_MaxCount or for negative values.
            m_MinCount = minCount;
        }
 
        /// <exclude/>
        public void SetMaxCount(int maxCount)
        {
            m_MaxCount = maxCount;
        }

        /// <exclude/>
        public void SetCreateVectorFunctor(FunctorO<object, IEnumerable<object>, bool> f)
        {
            // A delegate made from base.Method binds to SimpleType's implementation, not to the
            // override below, so the default does not call back into this class and loop.
            SetInternalValue(
                ref this.m_CreateVectorFunctor,
                f,
                base.VectorTypeCreateValue);
        }

        /// <exclude/>
        public void SetGetCountFunctor(Functor<object, int> f)
        {
            SetInternalValue(
               ref this.m_GetCountFunctor,
               f,
               base.VectorTypeGetCount);
        }
        
        /// <exclude/>
        public void SetGetElemTypeFunctor(Functor<int, IType> f)
        {
            // The method group base.VectorTypeGetElementType resolves by the delegate's signature:
            // here the (int) overload, in SetGetElemTypeFunctor1 the (object, int) overload.
            SetInternalValue(
               ref this.m_GetElemTypeFunctor,
               f,
               base.VectorTypeGetElementType);
        }
        
        /// <exclude/>
        public void SetGetElemTypeFunctor1(Functor<object, int, IType> f)
        {
            SetInternalValue(
               ref this.m_GetElemTypeFunctor1,
               f,
               base.VectorTypeGetElementType);
        }
        
        /// <exclude/>
        public void SetGetElemValueFunctor(Functor<object, int, object> f)
        {
            SetInternalValue(
               ref this.m_GetElemValueFunctor,
               f,
               base.VectorTypeGetElementValue);
        }
        
        /// <exclude/>
        public void SetGetElemValuesFunctor(Functor<object, IEnumerable<object>> f)
        {
            SetInternalValue(
               ref this.m_GetElemValuesFunctor,
               f,
               base.VectorTypeGetElementValues);
        }
        
        /// <exclude/>
        public void SetSetElemValueFunctor(FunctorR<object, object, int, bool> f)
        {
            SetInternalValue(
               ref this.m_SetElemValueFunctor,
               f,
               base.VectorTypeSetElementValue);
        }
        /// <exclude/>
        public SimpleVectorType()
        {
            m_MinCount = 0;
            // Defaults of 0 and int.MaxValue leave the element count effectively unbounded.
            m_MaxCount = int.MaxValue;
            // Each null installs the SimpleType default, so every functor is callable once
            // construction ends.
            SetCreateVectorFunctor(null);
            SetGetCountFunctor(null);
            SetGetElemTypeFunctor(null);
            SetGetElemTypeFunctor1(null);
            SetGetElemValueFunctor(null);
            SetGetElemValuesFunctor(null);
            SetSetElemValueFunctor(null);
        }

        /// <exclude/>
        public override bool IsVectorType { get { return true; } }

        /// <exclude/>
        public override void VectorTypeCountRange(out int minCount, out int maxCount)
        {
            minCount = m_MinCount;
            maxCount = m_MaxCount;
        }

        /// <exclude/>
        public override bool VectorTypeCreateValue(out object v, 
           IEnumerable<object> elems)
        {
            // The out value and the bool result come straight from the functor.
            return m_CreateVectorFunctor(out v, elems);
        }

        /// <exclude/>
        public override int VectorTypeGetCount(object v)
        {
            return m_GetCountFunctor(v);
        }

        /// <exclude/>
        public override IType VectorTypeGetElementType(int index)
        {
            return m_GetElemTypeFunctor(index);
        }

        /// <exclude/>
        public override IType VectorTypeGetElementType(object v, int index)
        {
            return m_GetElemTypeFunctor1(v, index);
        }

        /// <exclude/>
        public override object VectorTypeGetElementValue(object v, int index)
        {
            return m_GetElemValueFunctor(v, index);
        }

        /// <exclude/>
        public override IEnumerable<object> VectorTypeGetElementValues(object v)
        {
            return m_GetElemValuesFunctor(v);
        }

        /// <exclude/>
        public override bool VectorTypeSetElementValue(ref object v, object elem, int index)
        {
            // v is passed by reference, so the functor may replace the vector object itself, not
            // only change an element in it.
            return m_SetElemValueFunctor(ref v, elem, index);
        }
    }
}
