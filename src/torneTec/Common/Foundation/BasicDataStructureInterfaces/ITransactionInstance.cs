namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    /// <summary>
    /// Token of one running read or write transaction: Begin*Transaction hands it out, and the
    /// matching End*Transaction takes it back.
    /// </summary>
    public interface ITransactionInstance
    {
    }
}
