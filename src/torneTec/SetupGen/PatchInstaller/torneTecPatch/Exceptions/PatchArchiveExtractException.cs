using System;
using System.Runtime.Serialization;

namespace torneTec.SetupGen.PatchInstaller.torneTecPatch.Exceptions
{
    /// <summary>
    /// Exception thrown if a compress patch's content cannot be extracted as is.
    /// </summary>
    [Serializable]
    public class PatchArchiveExtractException : Exception
    {
        /// <summary>
        /// Initializes new instance of <see cref="PatchArchiveExtractException"/> class with an empty reason
        /// for the exception.
        /// </summary>
        public PatchArchiveExtractException()
        {
        }

        /// <summary>
        /// Initializes new instance of <see cref="PatchArchiveExtractException"/> class with an custom reason
        /// for the exception.
        /// </summary>
        /// <param name="message">The reason of this exception.</param>
        public PatchArchiveExtractException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes new instance of <see cref="PatchArchiveExtractException"/> class with an custom reason
        /// and the inner exception for the exception.
        /// </summary>
        /// <param name="message">The reason of this exception.</param>
        /// <param name="inner">The inner exception.</param>
        public PatchArchiveExtractException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes new instance of <see cref="PatchArchiveExtractException"/> class with an custom reason
        /// and the inner exception for the exception.
        /// </summary>
        /// <param name="info">serialized object data about the exception being thrown</param>
        /// <param name="context">contextual information about the source or destination</param>
        protected PatchArchiveExtractException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
