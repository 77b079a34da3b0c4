using System;
using System.Runtime.Serialization;

namespace torneTec.SetupGen.Helpers.MsInstallerInterface
{
    /// <summary>
    /// Base exception for errors concerning MSI files.
    /// </summary>
    [Serializable]
    public class MsiException : ApplicationException
    {
        /// <summary>
        /// All exceptions about installer files come from this one, so one catch on MsiException
        /// handles access, missing table and install errors.
        /// </summary>
        public MsiException()
        {
        }

        public MsiException(string message)
            : base(message)
        {
        }

        public MsiException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Needed by [Serializable], so the exception can be rebuilt when it crosses an application
        /// domain boundary.
        /// </summary>
        protected MsiException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// This exception is thrown if an MSI file could not be accessed.
    /// </summary>
    [Serializable]
    public class MsiAccessException : MsiException
    {
        public MsiAccessException()
        {
        }

        public MsiAccessException(string message)
            : base(message)
        {
        }

        public MsiAccessException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected MsiAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// This exception is thrown if a table could not be found in an MSI file.
    /// </summary>
    [Serializable]
    public class MsiTableNotFoundException : MsiAccessException
    {
        /// <summary>
        /// This derives from MsiAccessException, so handlers for access errors also catch missing
        /// tables.
        /// </summary>
        public MsiTableNotFoundException()
        {
        }

        public MsiTableNotFoundException(string message)
            : base(message)
        {
        }

        public MsiTableNotFoundException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected MsiTableNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// This exception is thrown if an MSI installation fails.
    /// </summary>
    [Serializable]
    public class MsiInstallException : MsiException
    {
        public MsiInstallException()
        {
        }

        public MsiInstallException(string message)
            : base(message)
        {
        }

        public MsiInstallException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected MsiInstallException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
