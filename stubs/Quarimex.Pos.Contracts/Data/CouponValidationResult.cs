// Stand-in for Quarimex.Pos.Contracts.Data.CouponValidationResult (card/loyalty POS server contract, not served by any registry): whether a coupon is valid and why not.
using Quarimex.Pos.Contracts.Exceptions;

namespace Quarimex.Pos.Contracts.Data
{
    public class CouponValidationResult
    {
        public bool IsValid { get; set; }
        public QuarimexFaultReason? Reason { get; set; }
    }
}
