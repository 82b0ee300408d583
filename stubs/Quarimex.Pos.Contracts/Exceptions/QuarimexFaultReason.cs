// Stand-in for Quarimex.Pos.Contracts.Exceptions.QuarimexFaultReason (card/loyalty POS server contract, not served by any registry): why a call failed.
namespace Quarimex.Pos.Contracts.Exceptions
{
    public enum QuarimexFaultReason
    {
        None,
        General,
        CouponIsNotValid,
        CouponExpired,
        CouponPurchaseIsProhibited,
        CouponIsNotAvailableForPurchase,
        COUPON_ALREADY_APPLIED,
        COUPON_NOT_FOUND,
        COUPON_USE_LIMIT_REACHED
    }
}
