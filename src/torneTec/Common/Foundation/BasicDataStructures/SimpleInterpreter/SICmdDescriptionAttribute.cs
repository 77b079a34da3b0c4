/*
 * Two attributes, each carrying one description string for a command. Neither declares
 * AttributeUsage, so each may be applied only once to any target.
 */
using System;

namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
  public class SICmdShortDescriptionAttribute: System.Attribute
  {
    private string m_Description;

    public string Description
    {
      get { return m_Description; }
    }

    public SICmdShortDescriptionAttribute(string desc)
    {
      m_Description = desc;
    }
  }

  public class SICmdLongDescriptionAttribute: System.Attribute
  {
    private string m_Description;

    public string Description
    {
      get { return m_Description; }
    }

    public SICmdLongDescriptionAttribute(string desc)
    {
      m_Description = desc;
    }
  }

}
