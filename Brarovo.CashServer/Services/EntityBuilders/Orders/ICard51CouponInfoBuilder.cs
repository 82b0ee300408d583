/*
 * Declares a mutable coupon record with series, number and applied flag, converted by
 * ToCard51CouponInfo.
 */
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    public interface ICard51CouponInfoBuilder : IEntityBuilder, ICard51CouponInfo {
        string Series { get; set; }
        string Number { get; set; }
        bool Applied { get; set; }
        ICard51CouponInfo ToCard51CouponInfo();
    }
}
