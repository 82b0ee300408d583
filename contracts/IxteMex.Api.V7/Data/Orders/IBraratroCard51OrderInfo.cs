using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public interface IBraratroCard51OrderInfo
    {
        IReadOnlyList<Guid> AppliedManualConditions { get; }
        String Coupon { get; }
        Dictionary<Guid, decimal> DynamicDiscounts { get; }
        Boolean HasFixedDiscounts { get; }
    }
}
