/*
 * Adapts an IExternalizedObjects<R> to ExternalizedObjectsBase<T> by casting each T argument to R
 * and forwarding the call with the same property or hierarchy name and extra arguments. Property
 * reads and writes work for any T whose runtime objects are R instances, while the children and
 * equality-comparer methods work only when T and R are the same type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.ExternalizedObjects
{
    public class ExternalizedObjectsDecorator<T, R> : ExternalizedObjectsBase<T>
    {

        private IExternalizedObjects<R> decorated;

        private R Convert(T t)
        {
            // Casting through object defers the check to run time: an object that is not an R
            // throws InvalidCastException, and a boxed value type must match R exactly, so an int
            // T cannot become a long R.
            return (R)((object)t);
        }

        public ExternalizedObjectsDecorator(IExternalizedObjects<R> decorated)
        {
            this.decorated = decorated;
        }

        #region ExternalizedObjectsBase<T> Members

        public override object GetPropertyValue1(T obj, string propName, IList addArgs)
        {
            return decorated.GetPropertyValue1(Convert(obj), propName, addArgs);
        }

        public override bool SetPropertyValue1(T obj, string propName, object value, IList addArgs)
        {
            return decorated.SetPropertyValue1(Convert(obj), propName, value, addArgs);
        }

        public override IType GetPropertyType1(T obj, string propName, IList addArgs)
        {
            return decorated.GetPropertyType1(Convert(obj), propName, addArgs);
        }

        public override bool SetPropertyType1(T obj, string propName, IType type, IList addArgs)
        {
            return decorated.SetPropertyType1(Convert(obj), propName, type, addArgs);
        }

        public override Bool3 GetPropertyIsSettable1(T obj, string propName, IList addArgs)
        {
            return decorated.GetPropertyIsSettable1(Convert(obj), propName, addArgs);
        }

        public override IEnumerable<T> GetChildren1(T obj, string hierName, IList addArgs)
        {
            // IEnumerable<R> cannot in general be cast to IEnumerable<T>; only when both type
            // arguments are identical is the cast certain to succeed, and otherwise the call
            // throws NotSupportedException.
            if (typeof(T) == typeof(R))
                return (IEnumerable<T>)decorated.GetChildren1(Convert(obj), hierName, addArgs);
            throw new NotSupportedException();
        }

        public override bool SetChildren1(T obj, string hierName, IEnumerable<T> children, IList addArgs)
        {
            if (typeof(T) == typeof(R))
                return decorated.SetChildren1(Convert(obj), hierName, (IEnumerable<R>)children, addArgs);
            throw new NotSupportedException();
        }

        public override IEqualityComparer<T> GetEqualityComparer1(string equalName, IList addArgs)
        {
            if (typeof(T) == typeof(R))
                return (IEqualityComparer<T>)decorated.GetEqualityComparer1(equalName, addArgs);
            throw new NotSupportedException();
        }

        #endregion
    }
}
