// Stand-in for Quarimex.Pos.Contracts.Data.Coupon (card/loyalty POS server contract, not served by any registry): a coupon bound to an order (an empty Id when the coupon is unknown).
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class Coupon
    {
        public Guid Id { get; set; }
        public string Number { get; set; }
        public string SeriesName { get; set; }
    }
}
