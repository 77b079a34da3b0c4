/*
 * Turns a reflected method into functors that call it on the object passed to Apply, with one
 * argument array stored per functor. MethodInfoFunctor casts the call's result to R, and
 * MethodInfoVoidFunctor discards it.
 */
using System.Reflection;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Functor
{
    public class MethodInfoFunctor<T, R> :
                DisposableBase,
                IFunctor<T, R>
    {
        private MethodInfo m_Method;
        /// <summary>
        /// Passed unchanged to every call; null suits a parameterless method, and the getter hands
        /// out the same array, so edits to it affect later calls.
        /// </summary>
        private object[] m_Arguments;

        public MethodInfo Method
        {
            get
            {
                return m_Method;
            }
            set
            {
                m_Method = value;
            }
        }

        public object[] Arguments
        {
            get
            {
                return m_Arguments;
            }
            set
            {
                m_Arguments = value;
            }
        }

        public MethodInfoFunctor(MethodInfo mI)
        {
            m_Method = mI;
            m_Arguments = null;
        }

        #region IFunctor<T,R> Members

        public R Apply(T obj)
        {
            // obj is the instance target. Exceptions thrown inside the method arrive wrapped in
            // TargetInvocationException, and a mismatched argument count throws
            // TargetParameterCountException.
            object retValue = m_Method.Invoke(obj, m_Arguments);
            // A void method returns null here, which works for a reference R but throws when R is
            // a value type.
            return (R)retValue;
        }

        #endregion
    }

    public class MethodInfoVoidFunctor<T> :
                DisposableBase,
                IVoidFunctor<T>
    {
        private MethodInfo m_Method;
        private object[] m_Arguments;

        public MethodInfo Method
        {
            get
            {
                return m_Method;
            }
            set
            {
                m_Method = value;
            }
        }

        public object[] Arguments
        {
            get
            {
                return m_Arguments;
            }
            set
            {
                m_Arguments = value;
            }
        }

        public MethodInfoVoidFunctor(MethodInfo mI)
        {
            m_Method = mI;
            m_Arguments = null;
        }

        #region IVoidFunctor<T> Members

        public void Apply(T obj)
        {
            m_Method.Invoke(obj, m_Arguments);
        }

        #endregion
    }
}
