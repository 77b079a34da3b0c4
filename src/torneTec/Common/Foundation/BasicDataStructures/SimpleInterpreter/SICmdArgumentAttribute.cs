/*
 * Method attributes that describe a command's arguments, return value and index words through
 * reflection. The base attribute stores a name, a type and two descriptions. Each subclass only
 * overrides one or more of three flags, IsAttribute, IsRole and IsOrderDependent, which are the
 * same flags DocumentedCommand keeps for each argument.
 */
using System;
using System.Collections.Generic;

namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
  /// <summary>
  /// Describes an argument they the command can offer through reflection.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
  public class SICmdArgumentAttribute: System.Attribute
  {
    private string m_Name;
    private Type m_Type;
    private string m_ShortDescription;
    private string m_LongDescription;

    public string Name
    {
      get { return m_Name; }
    }

    /// <summary>
    /// What type of argument is associated with the command
    /// </summary>
    public Type Type
    {
      get { return m_Type; }
    }

    public string ShortDescription
    {
      get { return m_ShortDescription; }
    }

    public string LongDescription
    {
      get { return m_LongDescription; }
    }

    /// <summary>
    /// The defaults are true, true and false, which describe a plain argument. Subclasses override
    /// these getters rather than storing flags.
    /// </summary>
    public virtual bool IsAttribute
    {
      get { return true; }
    }

    public virtual bool IsRole
    {
      get { return true; }
    }

    public virtual bool IsOrderDependent
    {
      get { return false; }
    }


    public SICmdArgumentAttribute(string name, Type type, string shortDesc, string longDesc)
    {
      m_Name = name;
      m_Type = type;
      m_ShortDescription = shortDesc;
      m_LongDescription = longDesc;
    }

    /// <summary>
    /// The shorter constructor passes a null long description.
    /// </summary>
    public SICmdArgumentAttribute(string name, Type type, string shortDesc) : this(name, type, shortDesc, null) { }
  }

  /// <summary>
  /// Keeps IsAttribute and IsRole true and sets order dependence to true. AttributeUsage is itself
  /// declared inheritable, so this subclass and the others may also be placed on a method, and more
  /// than once.
  /// </summary>
  public class SICmdMultiArgumentAttribute : SICmdArgumentAttribute
  {
    public override bool IsOrderDependent
    {
      get { return true; }
    }

    public SICmdMultiArgumentAttribute(string name, Type type, string shortDesc, string longDesc)
      : base(name, type, shortDesc, longDesc)
    {
    }

    public SICmdMultiArgumentAttribute(string name, Type type, string shortDesc)
      : base(name, type, shortDesc, null)
    {
    }  
  }

  /// <summary>
  /// Only IsRole is false, which matches an Attribute element in DocumentedCommand's output.
  /// </summary>
  public class SICmdAttributeAttribute : SICmdArgumentAttribute
  {
    public override bool IsRole
    {
      get { return false; }
    }

    public SICmdAttributeAttribute(string name, Type type, string shortDesc, string longDesc)
      : base(name, type, shortDesc, longDesc)
    {
    }

    public SICmdAttributeAttribute(string name, Type type, string shortDesc)
      : base(name, type, shortDesc, null)
    {
    }
  }

  /// <summary>
  /// Only IsAttribute is false, which matches a Role element.
  /// </summary>
  public class SICmdRoleAttribute : SICmdArgumentAttribute
  {
    public override bool IsAttribute
    {
      get { return false; }
    }

    public SICmdRoleAttribute(string name, Type type, string shortDesc, string longDesc)
      : base(name, type, shortDesc, longDesc)
    {
    }

    public SICmdRoleAttribute(string name, Type type, string shortDesc)
      : base(name, type, shortDesc, null)
    {
    }
  }


  /// <summary>
  /// IsAttribute is false and IsOrderDependent is true.
  /// </summary>
  public class SICmdMultiRoleAttribute : SICmdArgumentAttribute
  {
    public override bool IsAttribute
    {
      get { return false; }
    }

    public override bool IsOrderDependent
    {
      get { return true; }
    }


    public SICmdMultiRoleAttribute(string name, Type type, string shortDesc, string longDesc)
      : base(name, type, shortDesc, longDesc)
    {
    }

    public SICmdMultiRoleAttribute(string name, Type type, string shortDesc)
      : base(name, type, shortDesc, null)
    {
    }
  }


  /// <summary>
  /// Uses the fixed name Return, and all three flags keep their base values.
  /// </summary>
  public class SICmdReturnAttribute : SICmdArgumentAttribute
  {
    public SICmdReturnAttribute(Type type, string shortDesc, string longDesc)
      : base("Return", type, shortDesc, longDesc)
    {
    }

    public SICmdReturnAttribute(Type type, string shortDesc)
      : base("Return", type, shortDesc, null)
    {
    }
  }

  /// <summary>
  /// Stores the params array itself as the IList, so the list has a fixed size. No AttributeUsage
  /// is declared, so the defaults apply and the attribute may appear only once per target.
  /// </summary>
  public class SICmdIndexAttribute : System.Attribute
  {
    private IList<string> m_Index;

    public IList<string> Index
    {
      get { return m_Index; }
    }

    public SICmdIndexAttribute(params string[] index)
    {
      m_Index = index;
    }
  }
}
