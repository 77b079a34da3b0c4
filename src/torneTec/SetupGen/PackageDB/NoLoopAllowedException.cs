using System;
using System.Runtime.Serialization;

namespace torneTec.SetupGen.PackageDB
{
  /// <summary>
  /// This exception should occur, if a PackageRelation is been tried to create,
  /// but there was an error and several packages has been created (one was okay,
  /// the other not).
  /// </summary>
  [Serializable()]
  public class NoLoopAllowedException : ApplicationException
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public NoLoopAllowedException() : base() { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">the message to add</param>
    public NoLoopAllowedException(string message) : base(message) { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">the message to add</param>
    /// <param name="ex">the inner exception</param>
    public NoLoopAllowedException(string message, Exception ex) : base(message, ex) { }

    /// <summary>
    /// Constructor for Serialization.
    /// </summary>
    /// <param name="info">The Serializationinfo</param>
    /// <param name="context">The Context</param>
    protected NoLoopAllowedException(SerializationInfo info, StreamingContext context)
      : base(info, context) { }
  }
}
