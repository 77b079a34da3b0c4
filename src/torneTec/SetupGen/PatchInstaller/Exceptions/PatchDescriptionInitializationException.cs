/*
 * Exception type for failures while initializing a patch description. It offers the empty,
 * message, and message-with-inner constructors, and, together with [Serializable], a protected
 * serialization constructor that restores its state through the base class.
 */
using System;

namespace torneTec.SetupGen.PatchInstaller.Exceptions
{
   /// <summary>
   /// Class provides the exceptions for PatchDescription
   /// </summary>
   [Serializable]
   public class PatchDescriptionInitializationException : System.Exception
   {
      #region Constructors

      public PatchDescriptionInitializationException()
      {
      }

      public PatchDescriptionInitializationException(System.String message):
         base(message)
      {
      }

      public PatchDescriptionInitializationException(System.String message, System.Exception inner):
         base(message, inner)
      {
      }

      protected PatchDescriptionInitializationException(System.Runtime.Serialization.SerializationInfo info,
                                         System.Runtime.Serialization.StreamingContext context):
         base(info, context)
      {
      }
      #endregion Constructors
   }
}
