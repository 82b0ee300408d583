using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// AppliedDiscountItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IAppliedDiscountItem
    {
        IDiscountItem Discount { get; }
        decimal DiscountSum { get; }
        IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId { get; }
    }
}
