/*
 * A named operation, checked by OpMakesSense and CanDoOp and run by DoOp, which returns an
 * IProblemDesc.
 */
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public interface IAction
    {
        string Name { get; }
        string StaticEnv { get; }
        IProblemDesc DoOp(string dynEnv);

        bool OpMakesSense(string dynEnv);
        bool CanDoOp(string dynEnv);

    }
}
