namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    /// <summary>
    /// Token of one message context: PeekContext hands it out, and PushContext puts it back on the
    /// stack of a label.
    /// </summary>
    public interface IMessageContext
    {
    }
}
