// Stand-in for Quarimex.Pos.Contracts.Data.RefundRequest (card/loyalty POS server contract, not served by any registry): refunds an order's payment transaction.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class RefundRequest
    {
        public RefundRequest(Guid orderId, Guid transactionId)
        {
            OrderId = orderId;
            TransactionId = transactionId;
        }

        public Guid OrderId { get; set; }
        public Guid TransactionId { get; set; }
    }
}
