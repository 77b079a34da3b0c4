using System;
using System.Runtime.Serialization;

namespace torneTec.SetupGen.PackageDB
{
  /// <summary>
  /// This Exceptions occurs, if a relation should create, but there already exists one
  /// with the given data.
  /// </summary>
  [Serializable()]
  public class RelationAlreadyExistsException : ApplicationException
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public RelationAlreadyExistsException() : base() { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">the message to add</param>
    public RelationAlreadyExistsException(string message) : base(message) { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">the message to add</param>
    /// <param name="ex">the inner exception</param>
    public RelationAlreadyExistsException(string message, Exception ex) : base(message, ex) { }

    /// <summary>
    /// Constructor for Serialization.
    /// </summary>
    /// <param name="info">The Serializationinfo</param>
    /// <param name="context">The Context</param>
    protected RelationAlreadyExistsException(SerializationInfo info, StreamingContext context)
      : base(info, context) { }
  }
}
