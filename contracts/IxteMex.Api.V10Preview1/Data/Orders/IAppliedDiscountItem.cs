using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public interface IAppliedDiscountItem
    {
        IDiscountItem Discount { get; }
        Decimal DiscountSum { get; }
        IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId { get; }
        bool IsRounding { get; }
    }
}
