/*
 * Turns a sequence of command-line tokens into an ISetting. Each argument name is first registered
 * either as a flag that carries a fixed value or as an option whose following token goes through a
 * creator function. Parse walks the tokens, fills a dictionary and wraps it in a SimpleSetting.
 * The dictionary lookup is added before the optional base functor. CommandHelp prints each
 * registered argument, and for value options it shows the current value taken from a given
 * setting.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.Common.Foundation.BasicDataStructures.Setting
{
/// <summary>
/// CmdLineArgsInterpreter knows the commmand line arguments and interprets them.
/// </summary>
  [Obsolete("Use ISteerer and the adequate cmd line interpreter instead")]
  public class CmdLineArgsInterpreter
  {
    /// <summary>
    /// A non-null AutomaticValue marks a flag that consumes no value token; otherwise Creator
    /// converts the token after the name.
    /// </summary>
    private class ArgumentDescription
    {
      public object AutomaticValue;
      public Functor<string, object> Creator;
      public string Description;
    }

    public string CommandDescription;
    private Functor<string, object> m_BaseFunctor;
    private ExtendedDictionary<string, ArgumentDescription> m_ArgDescs;

    public CmdLineArgsInterpreter(Functor<string, object> baseFunctor)
    {
      m_BaseFunctor = baseFunctor;
      m_ArgDescs = new ExtendedDictionary<string, ArgumentDescription>();
    }

    /// <summary>
    /// Registering a name again replaces the earlier description.
    /// </summary>
    public void AddSimpleOptionalArgument(string name, object automaticValue, string desc)
    {
      ArgumentDescription argDesc = new ArgumentDescription();
      argDesc.AutomaticValue = automaticValue;
      argDesc.Description = desc;
      m_ArgDescs[name] = argDesc;
    }

    public void AddOptionalArgument(string name, Functor<string, object> creator, string desc)
    {
      if (creator == null)
      {
        // With no creator, the raw string token is stored unchanged.
        creator = v => v;
      }

      ArgumentDescription argDesc = new ArgumentDescription();
      argDesc.Creator = creator;
      argDesc.Description = desc;
      m_ArgDescs[name] = argDesc;
    }

    public ISetting Parse(IEnumerable<string> eN)
    {
      ExtendedDictionary<string, object> argValues = new ExtendedDictionary<string, object>();

      IEnumerator<string> e = eN.GetEnumerator();
      while (e.MoveNext())
      {
        string current = e.Current;
        if (current[0] != '-' && current[0] != '\\')
        {
          throw new System.Exception(current + " should start with - or \\");
        }
        // Either prefix is stripped the same way, so "-out" and "\out" both give the name "out".
        string name = current.Substring(1);
        ArgumentDescription descr = m_ArgDescs[name];
        if (descr == null)
        {
          throw new System.Exception(current + " is not supported");
        }

        // Example: for "-v -out a.txt", a flag v stores its automatic value, and out stores
        // Creator("a.txt") after consuming the next token.
        if (descr.AutomaticValue != null)
        {
          argValues[name] = descr.AutomaticValue;
        }
        else
        {
          // A value option given as the last token has no value left to read.
          if (e.MoveNext() == false)
          {
            throw new System.Exception("Option " + current + " requires a value");
          }
          // If an option is repeated, the later value overwrites the earlier one.
          argValues[name] = descr.Creator(e.Current);
        }
      }

      SimpleSetting setting = new SimpleSetting();
      setting.AddFunctor(argValues.Apply);
      if (m_BaseFunctor != null)
      {
        setting.AddFunctor(m_BaseFunctor);
      }
      return setting;
    }

    public string CommandHelp(ISetting values)
    {
      string help = CommandDescription + "\n";
      foreach (string kvStr in m_ArgDescs.Keys)
      {
        ArgumentDescription kvValue = m_ArgDescs[kvStr];
        string helpStr = "  ";
        if (kvValue.AutomaticValue != null)
        {
          helpStr += "-" + kvStr + "    " + m_ArgDescs[kvStr].Description;
        }
        else
        {
          // The value shown comes from the supplied setting, so the help text reflects parsed or
          // base values.
          helpStr += "-" + kvStr + " (" + values.Get(kvStr) + ")   " + m_ArgDescs[kvStr].Description;
        }
        help += helpStr + "\n";
      }
      return help;
    }
  }
}
