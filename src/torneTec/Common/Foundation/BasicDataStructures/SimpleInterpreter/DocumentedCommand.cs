/*
 * Describes the commands of a simple interpreter and writes those descriptions as XML. A
 * DocumentedCommand is filled in through its Add and Set methods, which append private argument
 * records, set a return record and add index words. The static writers then read those private
 * lists directly. The Stream and FileInfo overloads wrap the XmlWriter overload. That overload
 * writes one Command element for each requested name, using a lookup functor to fetch the command,
 * and then an Index that groups command names under each index word.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
  public class DocumentedCommand
  {
    /// <summary>
    /// Record for one argument or the return value. IsAttribute and IsRole together pick the XML
    /// element name: both true gives Argument, IsAttribute alone gives Attribute, and IsAttribute
    /// false gives Role whatever IsRole is.
    /// </summary>
    private class Argument
    {
      public string Name;
      public bool IsAttribute;
      public bool IsRole;
      public bool IsOrderDependent;
      public Type Type;
      public string ShortComment;
      public string LongComment;

      public static Argument Create<T>(string name, string shortComment, string longComment)
      {
        return Create(typeof(T), name, shortComment, longComment);
      }

      public static Argument Create(Type type, string name, string shortComment, string longComment)
      {
        return new Argument(name) { Type = type, ShortComment = shortComment, LongComment = longComment };
      }

      /// <summary>
      /// Starts as a plain Argument: IsAttribute and IsRole are true and IsOrderDependent keeps its
      /// default of false. The Add methods clear a flag to turn it into an Attribute or a Role.
      /// </summary>
      public Argument(string name)
      {
        Name = name;
        IsAttribute = true;
        IsRole = true;
      }
    }

    /// <summary>
    /// Writes an XML attribute, so it must run before the current element gets any content; null or
    /// empty text writes nothing.
    /// </summary>
    public static void WriteShortDescription(XmlWriter writer, string shortDescription)
    {
      if ( !string.IsNullOrEmpty(shortDescription) )
      {
        writer.WriteAttributeString("ShortDescription", shortDescription);
      }
    }

    /// <summary>
    /// Writes a child element only when the text is non-empty, so a null long description leaves
    /// nothing in the output.
    /// </summary>
    public static void WriteLongDescription(XmlWriter writer, string longDescription)
    {
      if ( !string.IsNullOrEmpty(longDescription) )
      {
        writer.WriteStartElement("LongDescription");
        writer.WriteString(longDescription);
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// The order of writes matters: XmlWriter accepts attributes only before an element's content,
    /// so Name and ShortDescription come before the Arguments, Return and Index children. A null dC
    /// still yields a Command element that carries only the Name.
    /// </summary>
    public static void WriteCommandDescription(XmlWriter writer, string name, DocumentedCommand dC)
    {
      writer.WriteStartElement("Command");
      writer.WriteAttributeString("Name", name);

      if ( dC != null )
      {
        WriteShortDescription(writer, dC.ShortDescription);
        List<Argument> supportedArgs = dC.m_SupportedArguments;
        if ( supportedArgs != null && supportedArgs.Count > 0 )
        {
          writer.WriteStartElement("Arguments");
          foreach ( Argument arg in supportedArgs )
          {
            string elementName = "Argument";
            if ( arg.IsAttribute )
            {
              if ( !arg.IsRole )
              {
                elementName = "Attribute";
              }
            }
            else
            {
              elementName = "Role";
            }

            // The Name attribute is skipped for positional arguments, which are created with a
            // null name.
            writer.WriteStartElement(elementName);
            if ( !string.IsNullOrEmpty(arg.Name) )
            {
              writer.WriteAttributeString("Name", arg.Name);
            }
            if ( arg.Type != null )
            {
              writer.WriteAttributeString("Type", arg.Type.ToString());
            }
            WriteShortDescription(writer, arg.ShortComment);
            WriteLongDescription(writer, arg.LongComment);
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
        }

        if ( dC.m_Return != null )
        {
          writer.WriteStartElement("Return");
          if ( dC.m_Return.Type != null )
          {
            writer.WriteAttributeString("Type", dC.m_Return.Type.ToString());
          }
          WriteShortDescription(writer, dC.m_Return.ShortComment);
          WriteLongDescription(writer, dC.m_Return.LongComment);
          writer.WriteEndElement();
        }

        // Index words are joined by a comma and a space inside one element, in the order they were
        // added: the words xml and io give the text "xml, io". WriteRaw emits each word exactly as
        // given.
        if ( dC.m_Index.Count > 0 )
        {
          writer.WriteStartElement("Index");
          bool first = true;
          foreach ( string index in dC.m_Index )
          {
            if ( first )
            {
              first = false;
            }
            else
            {
              writer.WriteRaw(", ");
            }
            writer.WriteRaw(index);
          }
          writer.WriteEndElement();
        }

        WriteLongDescription(writer, dC.LongDescription);
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Calls dCF once per name, in the order names yields them. It writes a Documentation element
    /// holding Commands and then, if any command had index words, an Index section.
    /// </summary>
    public static void WriteCommandDescriptions(
      XmlWriter writer,
      IEnumerable<string> names,
      Functor<string, DocumentedCommand> dCF)
    {
      writer.WriteStartElement("Documentation");

      // Maps each index word to the command names that listed it. The Add below uses a word as a
      // key without checking for it first, relying on this default function to supply a new list
      // and on that list being kept.
      ExtendedDictionary<string, IList<string>> topicMap = new ExtendedDictionary<string, IList<string>>();
      topicMap.SetDefaultFunction((name) => new List<string>());
      topicMap.CacheCaculatedValue = true;

      writer.WriteStartElement("Commands");
      foreach ( string name in names )
      {
        DocumentedCommand dC = dCF(name);
        WriteCommandDescription(writer, name, dC);
        if ( dC != null )
        {
          foreach ( string str in dC.m_Index )
          {
            // A word listed twice by one command adds that command's name twice under the word.
            topicMap[str].Add(name);
          }
        }
      }
      writer.WriteEndElement();

      if ( topicMap.Count > 0 )
      {
        writer.WriteStartElement("Index");
        // Topic words are sorted with the default string comparer. The command names under each
        // word keep the order in which names produced them.
        List<string> topicList = new List<string>(topicMap.Keys);
        topicList.Sort();
        foreach ( string str in topicList )
        {
          writer.WriteStartElement("Entry");
          writer.WriteAttributeString("Name", str);
          IList<string> commandList = topicMap[str];
          foreach ( string command in commandList )
          {
            writer.WriteStartElement("Command");
            writer.WriteAttributeString("Name", command);
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }

    /// <summary>
    /// Indents the output, and closing the writer flushes it. With default settings the writer does
    /// not close the underlying stream, so the caller still owns the stream.
    /// </summary>
    public static void WriteCommandDescriptions(Stream output, IEnumerable<string> names, Functor<string, DocumentedCommand> dCF)
    {
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Indent = true;
      XmlWriter writer = XmlWriter.Create(output, settings);

      WriteCommandDescriptions(writer, names, dCF);

      writer.Close();
    }

    /// <summary>
    /// Creates or overwrites the file, and disposes the stream when writing ends, even if the
    /// writer throws.
    /// </summary>
    public static void WriteCommandDescriptions(FileInfo outFile, IEnumerable<string> names, Functor<string, DocumentedCommand> dCF)
    {
      using ( Stream output = outFile.Create() )
      {
        WriteCommandDescriptions(output, names, dCF);
      }
    }

    public Functor<XmlNode, object> CommandFunctor
    {
      get { return m_CommandFunctor; }
      set { m_CommandFunctor = value; }
    }

    public string ShortDescription
    {
      get { return m_ShortDescription; }
      set { m_ShortDescription = value; }
    }

    public string LongDescription
    {
      get { return m_LongDescription; }
      set { m_LongDescription = value; }
    }
    public string Example
    {
      get { return m_Example; }
      set { m_Example = value; }
    }

    /// <summary>
    /// Sets all three flags directly. The other Add methods start from the default Argument and
    /// change at most one flag.
    /// </summary>
    public void AddGeneralArgument(Type type, string name, string shortDescription, string longDescription, bool isAttribute, bool isRole, bool isOrderDependent)
    {
      Argument arg = Argument.Create(type, name, shortDescription, longDescription);
      arg.IsAttribute = isAttribute;
      arg.IsRole = isRole;
      arg.IsOrderDependent = isOrderDependent;

      m_SupportedArguments.Add(arg);
    }

    public void AddAttribute<T>(string name, string shortDescription, string longDescription)
    {
      AddAttribute1(typeof(T), name, shortDescription, longDescription);
    }

    /// <summary>
    /// IsRole false with IsAttribute still true makes the writer emit an Attribute element.
    /// </summary>
    public void AddAttribute1(Type type, string name, string shortDescription, string longDescription)
    {
      Argument arg = Argument.Create(type, name, shortDescription, longDescription);
      arg.IsRole = false;
      m_SupportedArguments.Add(arg);
    }

    public void AddRole<T>(string name, string shortDescription, string longDescription)
    {
      AddRole1(typeof(T), name, shortDescription, longDescription);
    }

    /// <summary>
    /// IsAttribute false makes the writer emit a Role element.
    /// </summary>
    public void AddRole1(Type type, string name, string shortDescription, string longDescription)
    {
      Argument arg = Argument.Create(type, name, shortDescription, longDescription);
      arg.IsAttribute = false;
      m_SupportedArguments.Add(arg);
    }

    public void AddMultiRole<T>(string name, string shortDescription, string longDescription)
    {
      AddMultiRole1(typeof(T), name, shortDescription, longDescription);
    }

    /// <summary>
    /// Builds the same record as AddRole1, so this also writes a Role element.
    /// </summary>
    public void AddMultiRole1(Type type, string name, string shortDescription, string longDescription)
    {
      Argument arg = Argument.Create(type, name, shortDescription, longDescription);
      arg.IsAttribute = false;
      m_SupportedArguments.Add(arg);
    }

    public void AddArgument<T>(string name, string shortDescription, string longDescription)
    {
      AddArgument1(typeof(T), name, shortDescription, longDescription);
    }

    /// <summary>
    /// Keeps both default flags, which the writer emits as an Argument element.
    /// </summary>
    public void AddArgument1(Type type, string name, string shortDescription, string longDescription)
    {
      m_SupportedArguments.Add(Argument.Create(type, name, shortDescription, longDescription));
    }

    public void AddMultiArgument<T>(string name, string shortDescription, string longDescription)
    {
      AddMultiArgument1(typeof(T), name, shortDescription, longDescription);
    }

    /// <summary>
    /// Builds the same record as AddArgument1.
    /// </summary>
    public void AddMultiArgument1(Type type, string name, string shortDescription, string longDescription)
    {
      m_SupportedArguments.Add(Argument.Create(type, name, shortDescription, longDescription));
    }

    public void AddPositionalArgument<T>(string shortDescription, string longDescription)
    {
      AddPositionalArgument1(typeof(T), shortDescription, longDescription);
    }

    /// <summary>
    /// The null name means the written element has no Name attribute; IsOrderDependent is the only
    /// flag changed.
    /// </summary>
    public void AddPositionalArgument1(Type type, string shortDescription, string longDescription)
    {
      Argument arg = Argument.Create(type, null, shortDescription, longDescription);
      arg.IsOrderDependent = true;
      m_SupportedArguments.Add(arg);
    }

    public void SetReturn<T>(string shortDescription, string longDescription)
    {
      SetReturn1(typeof(T), shortDescription, longDescription);
    }

    /// <summary>
    /// Replaces any return set earlier, so at most one Return element is written.
    /// </summary>
    public void SetReturn1(Type type, string shortDescription, string longDescription)
    {
      Argument returnArg = new Argument("Return");
      returnArg.Type = type;
      returnArg.ShortComment = shortDescription;
      returnArg.LongComment = longDescription;
      m_Return = returnArg;
    }

    /// <summary>
    /// Appends the words to the index list. Duplicates are kept, and an explicit null array makes
    /// AddRange throw.
    /// </summary>
    public void AddIndex(params string[] words)
    {
      AddIndex1(words);
    }

    public void AddIndex1(IEnumerable<string> words)
    {
      m_Index.AddRange(words);
    }

    #region Data Members
    private Functor<XmlNode, object> m_CommandFunctor;
    private string m_ShortDescription;
    private string m_LongDescription;
    /// <summary>
    /// Both lists start empty and are read directly by the static writers, which expect m_Index
    /// never to be null.
    /// </summary>
    private List<Argument> m_SupportedArguments = new List<Argument>();
    private Argument m_Return;
    private List<string> m_Index = new List<string>();
    private string m_Example;

    #endregion

    /// <summary>
    /// Sets only the short description; every other part starts empty or null until the Add and Set
    /// methods fill it in.
    /// </summary>
    public DocumentedCommand(string shortDescription)
    {
      ShortDescription = shortDescription;
    }
  }

}
