// Stand-in for Quarimex.Pos.Contracts.Data.WalletRefill (card/loyalty POS server contract, not served by any registry): the sum a wallet is refilled with.
namespace Quarimex.Pos.Contracts.Data
{
    public class WalletRefill
    {
        public decimal Sum { get; set; }
    }
}
