// Stand-in for Quarimex.Pos.Contracts.Data.UnbindAllCouponsFromOrderRequest (card/loyalty POS server contract, not served by any registry): unbinds all coupons from an order.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class UnbindAllCouponsFromOrderRequest
    {
        public UnbindAllCouponsFromOrderRequest()
        {
        }

        public UnbindAllCouponsFromOrderRequest(Guid orderId)
        {
            OrderId = orderId;
        }

        public Guid OrderId { get; set; }
    }
}
