using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.FutureOrderItem;
using IxteMex.Model.Deliveries;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// The kitchen's table of future delivery dishes: one row per dish, size and cooking place, counted by the
    /// hours of cooking start ahead (the same window as the informer's "Future deliveries" table).
    /// </summary>
    internal sealed class KitchenFutureOrdersItemsModel : DisposableModelBase<KitchenFutureOrdersItemsModel>, IKitchenFutureOrdersItemsModel
    {
        public KitchenFutureOrdersItemsModel()
        {
            ScreenSettings = KitchenScreenSettings.CreateWithResourcesParamenters();
            var items = ModelFactory.FutureDeliveries.FutureOrdersItems;
            // The window starts at the current whole hour, as the future deliveries list's does.
            DateTime now = DateTime.Now;
            DateTime firstHour = now.Date.AddHours(now.Hour);
            CookingIntervals = Enumerable.Range(0, FutureDeliveriesListModel.MaxCountCookingIntervals / FutureDeliveriesListModel.StepInterval)
                .Select(i => new DateInterval(firstHour.AddHours(i * FutureDeliveriesListModel.StepInterval),
                                              TimeSpan.FromHours(FutureDeliveriesListModel.StepInterval)))
                .ToArray();
            FutureItemsSummaryInfo = items
                .GroupBy(i => (dish: i.Dish, size: i.ProductSize, place: i.CookingPlace))
                .Select(g => new SummaryInfo(g.Key.size == null ? g.Key.dish.Name : g.Key.dish.Name + " " + g.Key.size.Name,
                                             g.Key.place,
                                             CookingIntervals.Select(interval => new IntervalInfo(interval,
                                                 g.Where(i => i.CookingStartTime >= interval.Begin && i.CookingStartTime < interval.End)
                                                  .Sum(i => i.Amount))).ToArray()))
                .OrderBy(s => s.Name)
                .ToArray();
        }

        public IReadOnlyCollection<IFutureOrderItemSummaryInfo> FutureItemsSummaryInfo { get; }

        public IReadOnlyCollection<DateInterval> CookingIntervals { get; }

        public KitchenScreenSettings ScreenSettings { get; }

        private sealed class IntervalInfo : IFutureOrderItemIntervalInfo
        {
            public IntervalInfo(DateInterval interval, decimal count)
            {
                Interval = interval;
                Count = count;
            }

            public DateInterval Interval { get; }
            public decimal Count { get; }
        }

        private sealed class SummaryInfo : IFutureOrderItemSummaryInfo
        {
            public SummaryInfo(string name, IRestaurantSection cookingPlace, IReadOnlyCollection<IFutureOrderItemIntervalInfo> intervals)
            {
                Name = name;
                CookingPlace = cookingPlace;
                FutureOrderItemIntervalInfos = intervals;
                // The row's total: every portion to cook within the window.
                IntervalsCount = intervals.Sum(i => i.Count);
            }

            public string Name { get; }
            public IReadOnlyCollection<IFutureOrderItemIntervalInfo> FutureOrderItemIntervalInfos { get; }
            public decimal IntervalsCount { get; }
            public IRestaurantSection CookingPlace { get; }
        }
    }
}
