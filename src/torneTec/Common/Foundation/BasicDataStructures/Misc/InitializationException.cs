/*
 * A serializable exception offering the usual four constructors. The protected one rebuilds an
 * instance during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
  [Serializable]
  public class InitializationException : Exception
  {
    public InitializationException()
    {
    }
    public InitializationException(string message)
      : base(message)
    {
    }
    public InitializationException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
    protected InitializationException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
