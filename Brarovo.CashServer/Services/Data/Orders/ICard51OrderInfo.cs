using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;


#nullable enable

namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Coupon data for the BraratroCard 5.1 calculation. Series and Number are nullable, so
    /// consumers must accept a coupon that has either part missing.
    /// </summary>
    public interface ICard51CouponInfo
    {
        string? Series { get; }
        string? Number { get; }
        bool Applied { get; }
    }
    
    /// <summary>
    /// Per-order BraratroCard 5.1 state that is fed back into the order calculation.
    /// </summary>
    public interface ICard51OrderInfo
    {
        AuthorizationData AuthorizationData { get; }

        IReadOnlyList<ICard51CouponInfo> Coupons { get; }

        IReadOnlyList<Guid> AppliedManualConditions { get; }

        bool HasFixedDiscounts { get; }
        
        bool OrderSplit { get; }
        
        IReadOnlyList<Guid> SplitComboItems { get; }

        /// <summary>
        /// Dynamic discount sums keyed by Guid; a missing key means no dynamic discount for that
        /// entry.
        /// </summary>
        Dictionary<Guid, decimal> DynamicDiscounts { get; }
    }
}
