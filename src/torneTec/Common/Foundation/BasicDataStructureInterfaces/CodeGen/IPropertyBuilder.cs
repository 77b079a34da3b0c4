using System;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces.CodeGen
{
  /// <summary>
  /// Runs for each attribute of a property; attrInfo is passed by ref so the filter can change it,
  /// and the result decides whether the attribute is kept.
  /// </summary>
  public delegate bool AttributeFilter(string propertyName, Type type, ref AttributeInfo attrInfo);
  /// <summary>
  /// Builds one dynamic type step by step; all definitions must come before CreateType, which may
  /// be called only once.
  /// </summary>
  public interface IPropertyBuilder
  {
    /// <summary>
    /// Defines a read-only property with the name and type specified in name
    /// and type and the specified custom attributes.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <param name="type">The type of the property.</param>
    /// <param name="attributes">An array of custom attribute infos to be applied to the property.</param>
    /// <returns>The name for the (hidden) notify property that is created on-the-fly.</returns>
    /// <remarks>
    /// <para>Note: This method is not final. If used in combination with the assembly
    /// BasicDataStructures.EntityClasses and its external dependencies, IPropertyObjects will
    /// support INotifyPropertyChanged. Caution when you export your dynamic type to serialisation;
    /// programs must not know about this assembly then.</para>
    /// <para>Once CreateType has been called, it is no longer possible to define the property.</para>
    /// </remarks>
    string AddGetterProperty(string name, Type type, params AttributeInfo[] attributes);

    /// <summary>
    /// Defines a read-write property with the name and type specified in name
    /// and type and the specified custom attributes.
    /// </summary>
    /// <param name="name">The name of the property.</param>
    /// <param name="type">The type of the property.</param>
    /// <param name="attributes">An array of custom attribute infos to be applied to the property</param>
    /// <returns>The name for the (hidden) notify property that is created on-the-fly.</returns>
    /// <remarks>
    /// <para>Note: This method is not final. If used in combination with the assembly
    /// BasicDataStructures.EntityClasses and its external dependencies, IPropertyObjects will
    /// support INotifyPropertyChanged. Caution when you export your dynamic type to serialisation;
    /// programs must not know about this assembly then.</para>
    /// <para>Once CreateType has been called, it is no longer possible to define the property.</para>
    /// </remarks>
    string AddGetterSetterProperty(string name, Type type, params AttributeInfo[] attributes);
    /// <summary>
    /// Defines a write-only property in the same way as the getter and getter-setter forms.
    /// </summary>
    string AddSetterProperty(string name, Type type, params AttributeInfo[] attributes);

    /// <summary>
    /// Add additional class-level attributes to the type under construction.
    /// 
    /// Adds to list of existing custom attributes.
    /// </summary>
    /// <param name="attributes">Custom attributes.</param>
    void AddAttributes(params AttributeInfo[] attributes);

    /// <summary>
    /// Implement any interface on-the-fly.
    /// </summary>
    /// <param name="interfaces">Return a description of which properties were (not) implemented.</param>
    /// <returns>Interfaces and their implemented properties.</returns>
    /// <remarks>Due to implementation limitations, events are abstracted (compiler error)
    /// and any properties defined for this interface afterwards WILL be converted to events
    /// by the C# compiler we use. Hence, do not declare properties and events for the same
    /// interface. To work around this problem, create separate builders.</remarks>
    IEnumerable<KeyValuePair<string, Type>> ImplementInterfaces(params Type[] interfaces);

    /// <summary>
    /// Creates an instance of the property object.
    /// </summary>
    /// <returns>An instance of the property object.</returns>
    /// <exception cref="InvalidOperationException">Is thrown when <see cref="IPropertyBuilder.CreateType" />
    /// was not yet called.</exception>
    IPropertyObject CreateInstance(params object[] args);

    /// <summary>
    /// Creates the type.
    /// </summary>
    /// <returns>The dynamic type.</returns>
    /// <exception cref="InvalidOperationException">Is thrown when you call this method two times.</exception>
    Type CreateType();

    /// <summary>
    /// Type name
    /// </summary>
    string TypeName { get; }

    /// <summary>
    /// The properties dictionary.
    /// </summary>
    /// <remarks>This property is only valid for property objects that were generated using this
    /// builder or fetched from the associated IPropertyObjectFactory cache. If such an
    /// object was derived from another class, you must provide an instance member or
    /// property 'Properties' that returns this dictionary. Likewise, each property object
    /// should provide this member, so that you can clone objects (with default constructor).</remarks>
    IDictionary<string, IPropertyValue> Properties { get; }

    /// <summary>
    /// Interface attribute resolver
    /// </summary>
    Functor<Type, IList<string>> InterfaceAttributeResolver { get; set; }
    /// <summary>
    /// Each attribute of a generated property is passed through this filter before it is applied.
    /// </summary>
    AttributeFilter AttributeFilter { get; set; }
    /// <summary>
    /// Returns extra attributes to add to the property with the given name.
    /// </summary>
    Functor<string, IEnumerable<AttributeInfo>> AttributeExtender { get; set; }
  }
}
