// Stand-in for Quarimex.Pos.Contracts.Data.RefundResult (card/loyalty POS server contract, not served by any registry): the answer to a refund.
namespace Quarimex.Pos.Contracts.Data
{
    public class RefundResult
    {
    }
}
