/*
 * Tracks when menu prices may need to be recomputed and resolves item prices from a price list.
 * PeriodNotifications builds one sorted set of weekly time bounds, made of price document interval
 * edges and business day starts, and merges three sources into PricesChanged: minute ticks that
 * cross a bound, price list replacements passed to OnPriceListChanged, and changes of the
 * NDS-in-price setting. PriceList groups menu change documents with their items, puts timed
 * documents before untimed ones, indexes documents by item key, and turns a key and a time into a
 * signed price. The current bounds and item keys live in fields that the methods write and the
 * observables read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Data.PriceList;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using Brarovo.Framework.Common;
using static Brarovo.Framework.Common.Tuples;
using Wintellect.PowerCollections;
using PriceListItem = Brarovo.CashServer.Services.Data.PriceList.PriceListItem;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class PriceListService : ServiceBase, IPriceListService, IInitable, IDisposable
    {
        #region PeriodNotifications
        
        private sealed partial class PeriodNotifications : IDisposable
        {
            /// <summary>
            /// One offset for each DayOfWeek value; adding a time of day to one of them places that
            /// time on a single weekly timeline.
            /// </summary>
            private static readonly IReadOnlyCollection<TimeSpan> DayOfWeekOffsets =
                ((IEnumerable<DayOfWeek>)Enum.GetValues(typeof(DayOfWeek))).Select(dayOfWeek => Extensions.DayOfWeekExtensions.CalculateDayOfWeekOffset(dayOfWeek)).ToList();

            /// <summary>
            /// Carries the whole combined bounds set each time either source changes; unchanged
            /// sets are dropped in the constructor pipeline.
            /// </summary>
            private readonly Subject<OrderedSet<TimeSpan>> periodsChanged = new Subject<OrderedSet<TimeSpan>>();
            private readonly Subject<IReadOnlyCollection<PriceListItemKey>> priceListChanged = new Subject<IReadOnlyCollection<PriceListItemKey>>();
            private IReadOnlyCollection<TimeSpan> currentPriceListDocumentBounds = Array.Empty<TimeSpan>();
            /// <summary>
            /// Both start empty, so until the first price list arrives the bounds are only the
            /// business day starts.
            /// </summary>
            private IReadOnlyCollection<PriceListItemKey> currentPriceListItemKeys = Array.Empty<PriceListItemKey>();

            public PeriodNotifications()
            {
                // Defer reads the bounds when a subscription is made, not when this line runs, so
                // the bounds assigned later in this constructor are seen. Publish().RefCount()
                // means the TakeUntil below joins the already running stream and waits for the
                // next set, instead of getting a fresh initial value that would end the inner
                // sequence at once. Each set is paired with the current week offset, which becomes
                // the first "previous" time.
                var periodBoundsChangedObservable = Observable.Defer(() => Observable.Return(GetPriceListDocumentPeriods()))
                    .Concat(periodsChanged)
                    .DistinctUntilChanged(PriceListDocumentPeriodBoundsEqualityComparer.Instance)
                    .Select(periodBounds => new { PeriodBounds = periodBounds, PeriodsChangeTime = DateTime.Now.GetDayOfWeekOffset() }).Publish().RefCount();

                // Shared so that both sides of the Zip below are fed by the same ticks.
                var minuteNotifications = Ticker.Instance.CreateAlignedMinuteElapsedObservable()
                    .Select(now => now.GetDayOfWeekOffset()).Publish().RefCount();

                // Empty bound sets start nothing; each new set starts its own tick pipeline, which
                // the next set ends.
                var productsChanged = periodBoundsChangedObservable
                    .Where(t => t.PeriodBounds.Count > 0)
                    .SelectMany(t =>
                        minuteNotifications
                            .Select(time => (TimeSpan?)time)
                            .StartWith((TimeSpan?)null)
                            .Zip(minuteNotifications, (previousTime, newOffsetTime) =>
                                // Добавляет пару (переменная до, текущая переменная), которая проверяется далее, на каком-то периоде
                                // граница смены дня случилась, в таком случае нужно пересчитать меню.
                                new { Previous = previousTime ?? t.PeriodsChangeTime, Now = newOffsetTime })
                            .Where(ticks => ticks.Previous > ticks.Now || t.PeriodBounds.Range(ticks.Previous, true, ticks.Now, false).Any())
                            .Select(_ => ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IProduct>(p => !p.IsOuter())
                                .Select(p => ServiceFactory.Instance.PriceList.GetPriceListItemKey(p)).ToArray())
                            .TakeUntil(periodBoundsChangedObservable)
                    );

                // DistinctUntilChanged ignores setup edits that leave the flag as it was, and the
                // first value always passes. Each change re-emits the keys of the last price list.
                var includeNdsValueChanged = ServerEntityChanged<ICafeSetup>.Observable
                    .Select(x => x.Entity.IncludeNdsInDishPrice)
                    .DistinctUntilChanged()
                    .Select(_ => currentPriceListItemKeys);

                PricesChanged = productsChanged.Merge(priceListChanged).Merge(includeNdsValueChanged);

                // The first business day start bounds come from the configured department. Later
                // updates arrive through the subscription below.
                currentBusinessDayStartBounds = DayOfWeekOffsets.Select(day => day.Add(Services.Config.RestarauntDepartment.GetBusinessDateStart())).ToList();

                // Only changes to the configured department that alter its business date start
                // rebuild the bounds. The subscription is kept for Dispose.
                subscription = ServerEntityChanged<IDepartment>.Observable
                    .Where(args => args.Entity.Id == Services.Config.RestarauntDepartment.Id)
                    .Select(args => args.Entity.GetBusinessDateStart())
                    .DistinctUntilChanged()
                    .Subscribe(CollectBusinessDayStartBounds);
            }

            public IObservable<IReadOnlyCollection<PriceListItemKey>> PricesChanged { get; }

            public void Dispose()
            {
                subscription.Dispose();
            }

            private void CollectBusinessDayStartBounds(TimeSpan businessDateStart)
            {
                // Rebuilds the seven day bounds and then pushes the combined set, so the tick
                // pipeline restarts with the new set.
                currentBusinessDayStartBounds = DayOfWeekOffsets.Select(day => day.Add(businessDateStart)).ToList();
                periodsChanged.OnNext(GetPriceListDocumentPeriods());
            }

            private OrderedSet<TimeSpan> GetPriceListDocumentPeriods()
            {
                // OrderedSet keeps its elements sorted, which the Range query on tick pairs relies
                // on. Distinct merges a document edge that falls exactly on a business day start.
                return new OrderedSet<TimeSpan>(currentPriceListDocumentBounds.Concat(currentBusinessDayStartBounds).Distinct());
            }

            public void OnPriceListChanged(PriceList prices)
            {
                // Each interval adds its From and To to the offset of each of its days. Example:
                // 10:00–14:00 on Monday and Tuesday gives four bounds. Documents without intervals
                // add none.
                var newTimeBounds = prices.Documents
                    .Where(document => document.Intervals != null)
                    .SelectMany(document =>
                        document.Intervals.Select(interval => new
                        {
                            DayOffsets = interval.Value.Select(dayOfWeek => Extensions.DayOfWeekExtensions.CalculateDayOfWeekOffset(dayOfWeek)),
                            Periods = new[] { interval.Key.From, interval.Key.To }
                        }))
                    .SelectMany(periodsOfDay => periodsOfDay.DayOffsets.SelectMany(day => periodsOfDay.Periods.Select(day.Add))).Distinct().ToList();

                // Assigned before pushing, because GetPriceListDocumentPeriods reads this field.
                currentPriceListDocumentBounds = newTimeBounds;
                periodsChanged.OnNext(GetPriceListDocumentPeriods());

                var newPriceListItemKeys = prices.Documents.SelectMany(doc => doc.Items.Keys).ToList();
                // The union of the new and previous keys is sent, so items dropped from the price
                // list are recalculated too. It must be taken before the field is overwritten on
                // the next line.
                priceListChanged.OnNext(newPriceListItemKeys.Concat(currentPriceListItemKeys).Distinct().ToList());
                currentPriceListItemKeys = newPriceListItemKeys;
            }
            
            private sealed class PriceListDocumentPeriodBoundsEqualityComparer : IEqualityComparer<OrderedSet<TimeSpan>>
            {
                public static readonly IEqualityComparer<OrderedSet<TimeSpan>> Instance = new PriceListDocumentPeriodBoundsEqualityComparer();

                private PriceListDocumentPeriodBoundsEqualityComparer() { }

                public bool Equals(OrderedSet<TimeSpan> x, OrderedSet<TimeSpan> y)
                {
                    return x.IsEqualTo(y);
                }

                public int GetHashCode(OrderedSet<TimeSpan> x)
                {
                    // Sets that compare equal have the same count, so this hash stays consistent
                    // with Equals, although it separates sets only by size.
                    return x.Count;
                }
            }
        }

        #endregion
        
        #region PriceList

        internal sealed partial class PriceList
        {
            private readonly List<PriceListDocument> documents;
            /// <summary>
            /// For each item key, its documents in the same order as the documents list, so timed
            /// documents come first.
            /// </summary>
            private readonly Dictionary<PriceListItemKey, List<PriceListDocument>> priceListItemWithDocuments;
            private bool? isTaxCategoryFromPriceListLicensed;

            internal PriceList()
            {
                // Revision -1 with no target day marks the empty price list.
                RevisionToTargetDay = Tuples.Pair(-1, (DateTime?)null);
                documents = new List<PriceListDocument>();
                priceListItemWithDocuments = new Dictionary<PriceListItemKey, List<PriceListDocument>>();
                isTaxCategoryFromPriceListLicensed = null;
            }

            internal PriceList(
                IReadOnlyList<MenuChangeDocument> documents,
                IReadOnlyList<MenuChangeDocumentItem> items,
                int revision,
                DateTime? targetDay)
            {
                if (documents == null)
                {
                    throw new ArgumentNullException(nameof(documents));
                }

                if (items == null)
                {
                    throw new ArgumentNullException(nameof(items));
                }

                RevisionToTargetDay = Tuples.Pair(revision, targetDay);

                // GroupJoin keeps documents that have no items, giving them an empty item list.
                // OrderBy is stable, so documents keep their input order within the timed and
                // untimed groups.
                this.documents = documents
                    .GroupJoin(items, doc => doc.Id, item => item.DocumentId, (doc, its) => new PriceListDocument(doc, its.ToList()), GuidComparer.Default)
                    .OrderBy(doc => doc.Intervals == null) // этот ключ обеспечивает то, что документы со временем будут "выше" более приоритетных документов без времен,
                                                           //чтобы при поиске цены мы могли бы их получить сразу, проверяя только нулевой индекс
                    .ToList();
                this.priceListItemWithDocuments = new Dictionary<PriceListItemKey, List<PriceListDocument>>();
                // A key present in several documents gets every one of them in its list, and
                // repeats are appended in order.
                foreach (PriceListDocument doc in this.documents)
                {
                    foreach (PriceListItemKey priceListItemKey in doc.Items.Keys)
                    {
                        if (this.priceListItemWithDocuments.TryGetValue(priceListItemKey, out List<PriceListDocument> value))
                        {
                            value.Add(doc);
                        }
                        else
                        {
                            this.priceListItemWithDocuments.Add(priceListItemKey, new List<PriceListDocument> { doc });
                        }
                    }
                }

                // The license check is left until the first read of
                // IsTaxCategoryFromPriceListLicensed.
                isTaxCategoryFromPriceListLicensed = null;
            }
            
            /// <summary>
            /// Reuses the source's document list and index as the same instances; only the
            /// revision, the target day and the license cache are new.
            /// </summary>
            internal PriceList(PriceList source, int revision, DateTime? targetDay)
            {
                if (source == null)
                {
                    throw new ArgumentNullException(nameof(source));
                }

                RevisionToTargetDay = Tuples.Pair(revision, targetDay);

                documents = source.documents;
                priceListItemWithDocuments = source.priceListItemWithDocuments;
                isTaxCategoryFromPriceListLicensed = null;
            }

            internal Pair<int, DateTime?> RevisionToTargetDay { get; }

            internal IReadOnlyCollection<IPriceListDocument> Documents => documents;

            private bool IsTaxCategoryFromPriceListLicensed
            {
                get
                {
                    // The first read asks the license service and caches the answer, whether it is
                    // true or false, so later reads skip the call.
                    bool result = isTaxCategoryFromPriceListLicensed ?? false;
                    if (isTaxCategoryFromPriceListLicensed == null)
                    {
                        result = ServiceBase.Services.License.IsModulePresent(21052802);
                        isTaxCategoryFromPriceListLicensed = result;
                        return result;
                    }

                    return result;
                }
            }

            /// <summary>
            /// Finds the document that applies and the item in it. If the item is excluded from the
            /// menu, GetLastActivePriceListItem supplies an earlier active item. With no item or no
            /// price the result is null; for IsForPurchase products the sign is flipped, so a price
            /// of 150 gives -150.
            /// </summary>
            internal decimal? GetPrice(DateTime pricingTime, PriceListItemKey priceListItemKey, Guid? priceListDocumentId)
            {
                PriceListDocument priceListDocument = GetPriceListDocument(pricingTime, priceListItemKey, priceListDocumentId);
                PriceListItem priceListItemSource = null;
                if (priceListDocument != null)
                {
                    priceListItemSource = GetPriceListItem(priceListItemKey, priceListDocument);
                }

                if (priceListItemSource != null && priceListItemSource.IsIncludedInMenu == false)
                {
                    priceListItemSource =
                        GetLastActivePriceListItem(pricingTime, priceListItemKey, priceListDocument);
                }
                
                return priceListItemSource?.Price == null
                    ? null
                    : priceListItemKey.Product.IsForPurchase
                        ? -priceListItemSource.Price
                        : priceListItemSource.Price;
            }
        }

        #endregion
    }
}
