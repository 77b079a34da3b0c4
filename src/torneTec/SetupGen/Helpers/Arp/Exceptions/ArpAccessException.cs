using System;
using System.Runtime.Serialization;

namespace torneTec.SetupGen.Helpers.Arp.Exceptions
{
    /// <summary>
    /// Thrown when an ARP (Add/Remove Programs) registry entry can't be read, written or removed.
    /// </summary>
    [Serializable]
    public class ArpAccessException : ApplicationException
    {
        public ArpAccessException(string message)
            : base(message)
        {
        }

        public ArpAccessException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ArpAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
