// Stand-in for Quarimex.Pos.Contracts.Data.ValidateCouponsRequest (card/loyalty POS server contract, not served by any registry): the coupons of an order to validate.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class ValidateCouponsRequest
    {
        public ValidateCouponsRequest()
        {
        }

        public ValidateCouponsRequest(Guid orderId, string[] coupons)
        {
            OrderId = orderId;
            Coupons = coupons;
        }

        public Guid OrderId { get; set; }
        public string[] Coupons { get; set; }
    }
}
