/*
 * Hands out IMessageHandling instances for a label namespace through one installed creation
 * delegate.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    /// <summary>
    /// Provides factory method to create an IMessageHandling object.
    /// </summary>
    public static class MessageHandlingFactory
    {
        private static Functor<string, IMessageHandling> messageHandlingFunctor;

        /// <summary>
        /// Only the first non-null delegate is kept and later calls are ignored;
        /// GetMessageHandlingInstance needs it set first.
        /// </summary>
        public static void SetMessageHandlingFunctor(Functor<string, IMessageHandling> f) { if(messageHandlingFunctor == null) { messageHandlingFunctor = f; } }
        public static IMessageHandling GetMessageHandlingInstance(string labelNamespace) { return messageHandlingFunctor(labelNamespace); }
    }
}
