using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public interface IBraratroCard51OrderInfo
    {
        IReadOnlyList<IBraratroCard51CouponInfo> Coupons { get; }
        IReadOnlyList<Guid> AppliedManualConditions { get; }
        bool HasFixedDiscounts { get; }
        Dictionary<Guid, decimal> DynamicDiscounts { get; }
    }
}
