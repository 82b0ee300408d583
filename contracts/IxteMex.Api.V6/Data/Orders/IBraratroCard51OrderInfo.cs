using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IBraratroCard51OrderInfo of plug-in API V6 (implemented by BraratroCard51OrderInfo).
    /// </summary>
    public interface IBraratroCard51OrderInfo
    {
        string Coupon { get; }
        IReadOnlyList<Guid> AppliedManualConditions { get; }
    }
}
