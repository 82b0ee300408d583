using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public interface IBraratroCard51OrderInfo
    {
        IReadOnlyList<Guid> AppliedManualConditions { get; }
        IBraratroCard51CouponInfo Coupon { get; }
        Dictionary<Guid, decimal> DynamicDiscounts { get; }
        bool HasFixedDiscounts { get; }
    }
}
