using System;
using System.Collections.Generic;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IBraratroCard51OrderInfo of plug-in API V5 (implemented by BraratroCard51OrderInfo).
    /// </summary>
    public interface IBraratroCard51OrderInfo
    {
        string Coupon { get; }
        List<Guid> AppliedManualConditions { get; }
    }
}
