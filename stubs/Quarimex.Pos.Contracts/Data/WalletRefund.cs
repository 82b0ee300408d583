// Stand-in for Quarimex.Pos.Contracts.Data.WalletRefund (card/loyalty POS server contract, not served by any registry): a sum returned to a wallet.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class WalletRefund
    {
        public Guid WalletId { get; set; }
        public decimal Sum { get; set; }
    }
}
