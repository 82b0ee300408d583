/*
 * Declares mutable per-order data for ICard51OrderInfo. It holds authorization data, coupons,
 * applied manual conditions, split flags and dynamic discounts, and offers ToOrderInfo plus set
 * and clear methods for one coupon number or several.
 */
using Brarovo.CashServer.Services.Data.Orders;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.BraratroCard51;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    public interface ICard51OrderInfoBuilder : IEntityBuilder, ICard51OrderInfo {
        AuthorizationData AuthorizationData { get; set; }
        IList<ICard51CouponInfo> Coupons { get; }
        IList<Guid> AppliedManualConditions { get; }
        bool HasFixedDiscounts { get; set; }
        bool OrderSplit { get; set; }
        IList<Guid> SplitComboItems { get; }
        /// <summary>
        /// A concrete Dictionary keyed by Guid with a decimal value.
        /// </summary>
        Dictionary<Guid, decimal> DynamicDiscounts { get; }


        ICard51OrderInfo ToOrderInfo();

        void SetCouponNumber(string number);
        void ClearCoupon();

        /// <summary>
        /// The params array lets callers pass any number of coupon numbers, including none, as
        /// separate arguments or as one array.
        /// </summary>
        void SetCouponsNumbers(params string[] couponsNumbers);
        void ClearCoupons();
    }
}
