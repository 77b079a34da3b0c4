using System;
using System.Runtime.Serialization;

namespace torneTec.SetupGen.PackageDB
{
  /// <summary>
  /// This Exceptions occurs, if a package is to create, but there exists just one
  /// with the given data.
  /// </summary>
  [Serializable()]
  public class PackageAlreadyExistsException : ApplicationException
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PackageAlreadyExistsException() : base() { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">the message to add</param>
    public PackageAlreadyExistsException(string message) : base(message) { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">the message to add</param>
    /// <param name="ex">the inner exception</param>
    public PackageAlreadyExistsException(string message, Exception ex) : base(message, ex) { }

    /// <summary>
    /// Constructor for Serialization.
    /// </summary>
    /// <param name="info">The Serializationinfo</param>
    /// <param name="context">The Context</param>
    protected PackageAlreadyExistsException(SerializationInfo info, StreamingContext context)
      : base(info, context) { }
  }
}
