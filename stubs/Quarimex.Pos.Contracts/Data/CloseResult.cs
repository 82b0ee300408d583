// Stand-in for Quarimex.Pos.Contracts.Data.CloseResult (card/loyalty POS server contract, not served by any registry): the answer to a close.
namespace Quarimex.Pos.Contracts.Data
{
    public class CloseResult
    {
    }
}
