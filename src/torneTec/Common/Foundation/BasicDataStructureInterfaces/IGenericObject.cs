/*
 * Gives name-based access to an object's properties, the types and settability of those
 * properties, its named child hierarchies and its named equality objects, and raises a change
 * event. Each operation has a params form and a "1" twin that takes a non-generic IList of extra
 * arguments. PropName is only an alias for String.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  using PropName = String;

  public interface IGenericObject
  {
    //////////////////////////////////////////////////
    // IGenericProperty
    // Properties
    object GetPropertyValue1(PropName propName, System.Collections.IList addArgs);
    object GetPropertyValue(PropName propName, params Object[] addArgs);
    Boolean SetPropertyValue1(PropName propName, Object value, System.Collections.IList addArgs);
    /// <summary>
    /// The Boolean result lets an implementation report whether the value was actually set.
    /// </summary>
    Boolean SetPropertyValue(PropName propName, Object value, params Object[] addArgs);

    IType GetPropertyType1(PropName propName, System.Collections.IList addArgs);
    IType GetPropertyType(PropName propName, params Object[] addArgs);
    Boolean SetPropertyType1(PropName propName, IType type, System.Collections.IList addArgs);
    Boolean SetPropertyType(PropName propName, IType type, params Object[] addArgs);

    // Properties
    ///////////////////
    // Getter
    Bool3 GetPropertyIsSettable1(PropName propName, System.Collections.IList addArgs);
    Bool3 GetPropertyIsSettable(PropName propName, params Object[] addArgs);


    ///////////////////////////////////////////////////
    // IGenericApplication
    // Child hierarchy
    IEnumerable<Object> GetChildren1(String hierName, System.Collections.IList addArgs);
    /// <summary>
    /// hierName selects which named hierarchy to read, so one object can expose several child
    /// lists.
    /// </summary>
    IEnumerable<Object> GetChildren(String hierName, params Object[] addArgs);
    Boolean SetChildren1(String hierName, IEnumerable<Object> children, System.Collections.IList addArgs);
    Boolean SetChildren(String hierName, IEnumerable<Object> children, params Object[] addArgs);

    /// <summary>
    /// equalName selects which of possibly several equality objects is returned.
    /// </summary>
    object GetEqualityObject1(String equalName, System.Collections.IList addArgs);
    object GetEqualityObject(String equalName, params Object[] addArgs);

    ///////////////////////////////////////////////////
    // Event broadcast
    event VoidFunctor<object, GenericObjectChangedEventArgs> Changed;
  }
}
