using System.Collections;
using System.Collections.Generic;

using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    /// <summary>
    /// The IExternalizedObjects interface defines the means to access objects of type T
    /// as to be used as strategy objects in other classes.
    /// The interface defines the means to access (alter) properties and hierarchical informations
    /// in these objects.
    /// Further, it allows to construct equality comparer and to signal all changes in the respective objects.
    /// </summary>
    /// <remarks>
    /// The interface distincts the following situations
    ///- property type known (via <see cref="GetPropertyType"/> or <see cref="SetPropertyType"/>)
    ///  unknown, distinct depiction by torneTec.Common.Foundation.FundamentalTypes.Bool3:
    ///   - Error in accessing the type of the property
    ///   - property type known
    ///   - property type unknown, yet
    ///- Get/SetPropertyValue (the values are described with respect to a known property type (unknown cases currently state exceptions)
    ///   - reading property
    ///     - error: Thrown exception (unknown property)
    ///     - null value
    ///     - value of correct type (value can be cast to the respective property type)
    ///   - changing a property
    ///     - false: during set, new value not accepted (different types)
    ///     - true: during set, new value accepted (ok)
    /// </remarks>
    public interface IExternalizedObjects<T>
    {
        /// <summary>
        /// Each member has two forms: a "1" form that takes the extra arguments as an IList, and a
        /// params form.
        /// </summary>
        object GetPropertyValue1(T obj, string propName, IList addArgs);

        object GetPropertyValue(T obj, string propName, params object[] addArgs);

        /// <summary>
        /// Returns false when the new value is not accepted, for example because its type differs.
        /// </summary>
        bool SetPropertyValue1(T obj, string propName, object value, IList addArgs);

        bool SetPropertyValue(T obj, string propName, object value, params object[] addArgs);


        IType GetPropertyType1(T obj, string propName, IList addArgs);

        IType GetPropertyType(T obj, string propName, params object[] addArgs);

        bool SetPropertyType1(T obj, string propName, IType type, IList addArgs);
        bool SetPropertyType(T obj, string propName, IType type, params object[] addArgs);


        /// <summary>
        /// Bool3 separates three outcomes: an error while checking, settable or not, and not known
        /// yet.
        /// </summary>
        Bool3 GetPropertyIsSettable1(T obj, string propName, IList addArgs);
        Bool3 GetPropertyIsSettable(T obj, string propName, params object[] addArgs);

        IEnumerable<T> GetChildren1(T obj, string hierName, IList addArgs);
        IEnumerable<T> GetChildren(T obj, string hierName, params object[] addArgs);
        bool SetChildren1(T obj, string hierName, IEnumerable<T> children, IList addArgs);
        bool SetChildren(T obj, string hierName, IEnumerable<T> children, params object[] addArgs);

        IEqualityComparer<T> GetEqualityComparer1(string equalName, IList addArgs);
        IEqualityComparer<T> GetEqualityComparer(string equalName, params object[] addArgs);

        /// <summary>
        /// Reports changes to the externalized objects; RaiseEvent fires it.
        /// </summary>
        event VoidFunctor<object, ExternalizedObjectsChangedEventArgs<T>> Changed;
        void RaiseEvent(ExternalizedObjectsChangedEventArgs<T> eA);

        // we do not allow to change an equality comparer
    }
}
