// Stand-in for Quarimex.Pos.Contracts.Data.CancelPayRequest (card/loyalty POS server contract, not served by any registry): cancels a payment transaction.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class CancelPayRequest
    {
        public CancelPayRequest(Guid orderId, Guid transactionId)
        {
            OrderId = orderId;
            TransactionId = transactionId;
        }

        public Guid OrderId { get; set; }
        public Guid TransactionId { get; set; }
    }
}
