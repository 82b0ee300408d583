/*
 * Read-only contracts for dishes whose cooking starts later: one item gives its dish, size, start
 * time, cooking place and amount. The summary type groups per-interval counts under a name and a
 * cooking place.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.FutureOrderItem
{
    public interface IFutureOrderItem
    {
        Guid Id { get; }

        IProduct Dish { get; }

        IProductSize ProductSize { get; }

        DateTime CookingStartTime { get; }

        IRestaurantSection CookingPlace { get; }

        decimal Amount { get; }
    }

    public interface IFutureOrderItemIntervalInfo
    {
        DateInterval Interval { get; }
        /// <summary>
        /// Count is a decimal, so fractional amounts can be totalled within one interval.
        /// </summary>
        decimal Count { get; }
    }

    public interface IFutureOrderItemSummaryInfo
    {
        string Name { get; }
        IReadOnlyCollection<IFutureOrderItemIntervalInfo> FutureOrderItemIntervalInfos { get; }
        decimal IntervalsCount { get; }
        IRestaurantSection CookingPlace { get; }
    }
}
