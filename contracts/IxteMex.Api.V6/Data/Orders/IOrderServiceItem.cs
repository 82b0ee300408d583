using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderServiceItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IOrderServiceItem : IOrderRootItem
    {
        IProduct Service { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal RemainingLimitCost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        TimeSpan? TimeLimit { get; }
        bool IsStarted { get; }
        RateSchedule RateSchedule { get; }
        IReadOnlyList<IOrderServiceItemPeriod> Periods { get; }
    }
}
