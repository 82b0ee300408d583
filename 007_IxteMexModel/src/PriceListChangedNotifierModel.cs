/*
 * Produces a shared stream of price-list item keys, delivered on the UI dispatcher, whenever
 * prices may have changed. This happens either when the price-list service reports changed
 * products or when a minute tick crosses one of the time bounds at which price-list periods
 * switch. Each new set of bounds replaces the previous one. Every crossing reports the keys of all
 * non-deleted products that are not outer.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Wintellect.PowerCollections;

namespace IxteMex.Model
{
    internal sealed class PriceListChangedNotifierModel : IPriceListChangedNotifierModel
    {
        /// <summary>
        /// Two bound sets are equal when they hold the same times. Hashing by Count keeps equal
        /// sets on equal hashes.
        /// </summary>
        private sealed class PriceListDocumentPeriodBoundsEqualityComparer : IEqualityComparer<OrderedSet<TimeSpan>>
        {
            private PriceListDocumentPeriodBoundsEqualityComparer()
            {
            }

            public bool Equals(OrderedSet<TimeSpan> x, OrderedSet<TimeSpan> y)
            {
                return x.IsEqualTo(y);
            }

            public int GetHashCode(OrderedSet<TimeSpan> x)
            {
                return x.Count;
            }

            public static readonly IEqualityComparer<OrderedSet<TimeSpan>> Instance =
                new PriceListDocumentPeriodBoundsEqualityComparer();
        }

        public PriceListChangedNotifierModel()
        {
            var periodBoundsChangedObservable =
                ServiceFactory.Instance.PriceList.PriceListDocumentPeriodsChanged
                    .DistinctUntilChanged(PriceListDocumentPeriodBoundsEqualityComparer.Instance)
                    .Publish()
                    .RefCount();

            // Each aligned minute tick becomes a position: the time of day plus an offset computed
            // from the weekday.
            var minuteNotifications = from now in Ticker.Instance.CreateAlignedMinuteElapsedObservable()
                                      select now.TimeOfDay + now.DayOfWeek.CalculateDayOfWeekOffset();
            minuteNotifications = minuteNotifications.Publish().RefCount();

            // Each tick is compared with the one before it, and the first tick is compared with
            // zero. A crossing happens when a bound lies in the range from previous (inclusive) to
            // now (exclusive), or when the position went backwards. TakeUntil ends the inner
            // stream when the bounds change, so only the newest bounds are watched.
            var priceListChangedOnMinuteElapsed = periodBoundsChangedObservable
                .Where(periodBounds => periodBounds.Count > 0)
                .SelectMany(periodBounds =>
                    (from ticks in minuteNotifications.StartWith(TimeSpan.Zero).Zip(minuteNotifications, (x, y) => new { Previous = x, Now = y })
                     where ticks.Previous > ticks.Now || periodBounds.Range(ticks.Previous, true, ticks.Now, false).Any()
                     select ServiceFactory.Instance.ServerEntities
                         .GetAllNotDeleted<IProduct>(p => !p.IsOuter())
                         .Select(p => ServiceFactory.Instance.PriceList.GetPriceListItemKey(p, null))
                         .ToArray())
                    .TakeUntil(periodBoundsChangedObservable));

            PriceListChanged =
                priceListChangedOnMinuteElapsed.Merge(ServiceFactory.Instance.PriceList.ProductsChanged)
                    .ObserveOn(UiDispatcher.DispatcherScheduler)
                    .Publish()
                    .RefCount();
        }

        public IObservable<IReadOnlyCollection<PriceListItemKey>> PriceListChanged { get; }
    }
}
