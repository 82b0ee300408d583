// Stand-in for Quarimex.Pos.Contracts.Data.ValidateCouponsResult (card/loyalty POS server contract, not served by any registry): the validity of each coupon, by number.
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class ValidateCouponsResult
    {
        public Dictionary<string, CouponValidationResult> Coupons { get; set; }
    }
}
