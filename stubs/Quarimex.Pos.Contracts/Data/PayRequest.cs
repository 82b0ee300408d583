// Stand-in for Quarimex.Pos.Contracts.Data.PayRequest (card/loyalty POS server contract, not served by any registry): pays an order from wallets.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class PayRequest
    {
        public PayRequest(Guid orderId, Guid transactionId, WalletPayment[] walletPayments)
        {
            OrderId = orderId;
            TransactionId = transactionId;
            WalletPayments = walletPayments;
        }

        public Guid OrderId { get; set; }
        public Guid TransactionId { get; set; }
        public WalletPayment[] WalletPayments { get; set; }
    }
}
