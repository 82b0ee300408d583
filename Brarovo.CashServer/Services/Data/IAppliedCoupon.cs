/*
 * Coupon applied to an order, by number and series, convertible to payment-event info.
 */
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface IAppliedCoupon
    {
        string Number { get; }
        string Series { get; }
        OrderCouponInfo GetInfoForOrderPaymentEvent();
    }
}
