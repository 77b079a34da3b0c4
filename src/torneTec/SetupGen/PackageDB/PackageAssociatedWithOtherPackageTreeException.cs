using System;
using System.Runtime.Serialization;

namespace torneTec.SetupGen.PackageDB
{
  /// <summary>
  /// This exception should occur, if a PackageRelation is been tried to create,
  /// but at least one of the packages are associated with another package tree.
  /// This means, that it has already a parent.
  /// </summary>
  [Serializable()]
  public class PackageAssociatedWithOtherPackageTreeException : ApplicationException
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PackageAssociatedWithOtherPackageTreeException() : base() { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">the message to add</param>
    public PackageAssociatedWithOtherPackageTreeException(string message) : base(message) { }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="message">the message to add</param>
    /// <param name="ex">the inner exception</param>
    public PackageAssociatedWithOtherPackageTreeException(string message, Exception ex) : base(message, ex) { }

    /// <summary>
    /// Constructor for Serialization.
    /// </summary>
    /// <param name="info">The Serializationinfo</param>
    /// <param name="context">The Context</param>
    protected PackageAssociatedWithOtherPackageTreeException(SerializationInfo info, StreamingContext context)
      : base(info, context) { }
  }
}
