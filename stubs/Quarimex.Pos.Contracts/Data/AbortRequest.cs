// Stand-in for Quarimex.Pos.Contracts.Data.AbortRequest (card/loyalty POS server contract, not served by any registry): aborts an order's operations on the server.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class AbortRequest
    {
        public AbortRequest(Guid orderId)
        {
            OrderId = orderId;
        }

        public Guid OrderId { get; set; }
    }
}
