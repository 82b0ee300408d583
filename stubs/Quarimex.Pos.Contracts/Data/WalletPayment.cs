// Stand-in for Quarimex.Pos.Contracts.Data.WalletPayment (card/loyalty POS server contract, not served by any registry): a sum paid from a wallet.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class WalletPayment
    {
        public WalletPayment(Guid walletId, decimal sum)
        {
            WalletId = walletId;
            Sum = sum;
        }

        public Guid WalletId { get; set; }
        public decimal Sum { get; set; }
    }
}
