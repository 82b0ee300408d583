// Stand-in for Quarimex.Pos.Contracts.Data.ResetRequest (card/loyalty POS server contract, not served by any registry): resets an empty order on the server.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class ResetRequest
    {
        public ResetRequest(Guid orderId)
        {
            OrderId = orderId;
        }

        public Guid OrderId { get; set; }
    }
}
