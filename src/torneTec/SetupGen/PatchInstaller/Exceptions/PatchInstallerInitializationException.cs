/*
 * Declares a serializable exception with the four usual constructors, so callers can throw it
 * bare, with a message, or wrapping an inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace torneTec.SetupGen.PatchInstaller.Exceptions
{
    [Serializable]
    public class PatchInstallerInitializationException : Exception
    {
        #region Constructor

        public PatchInstallerInitializationException()
        {
        }

        public PatchInstallerInitializationException(string message)
            : base(message)
        { }

        public PatchInstallerInitializationException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Rebuilds the exception from serialized data during deserialization.
        /// </summary>
        protected PatchInstallerInitializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        #endregion
    }
}
