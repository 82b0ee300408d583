/*
 * Keeps a dictionary of kitchen order models, built at construction from every IKitchenOrder
 * entity, and turns three sources into change containers pushed into one subject: order entity
 * events from the UI dispatcher, settings or recall-mode filter changes, and one-second timer
 * ticks. Consumers read that subject through productsFilter for the product list or
 * notificationsFilter for notifications, and only non-empty change info reaches them. The cook's
 * status edits go through the same subject, while amount edits only update the order models. Every
 * timer pass also recomputes the average serve-time deviation over the last 15 minutes and
 * publishes it on a separate subject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using ItemsChanges = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// Order subscriptions, settings subscriptions and the order models themselves are registered
    /// with the base class so they are released when this model is disposed.
    /// </summary>
    internal sealed class AllKitchenProductsModel : DisposableModelBase<AllKitchenProductsModel>, IAllKitchenProductsModel
    {
        /// <summary>
        /// Окно, за которое высчитываем среднее
        /// </summary>
        private static readonly TimeSpan AverageDeviationTimeWindow = TimeSpan.FromMinutes(15);

        /// <summary>
        /// Each change of this property pushes into recallModeChangeSubject, and
        /// SubscribeToFilterChanges then flips the recall flag of the current productsFilter rather
        /// than reading the new property value.
        /// </summary>
        public static readonly DependencyProperty IsRecallModeProperty = Register<bool>(o => o.IsRecallMode, IsRecallModeChanged_UpdateCache);

        /// <summary>
        /// Only the private setter can write this key, and it is driven by the
        /// CookingTimeDisplayModeChanged subscription in the constructor.
        /// </summary>
        private static readonly DependencyPropertyKey CookingTimeDisplayModePropertyKey = RegisterReadOnly<CookingTimeDisplayMode>(o => o.CookingTimeDisplayMode);
        public static readonly DependencyProperty CookingTimeDisplayModeProperty = CookingTimeDisplayModePropertyKey.DependencyProperty;

        public static readonly DependencyProperty DisableLatenessIndicationProperty = Register<bool>(o => o.DisableLatenessIndication);

        public static readonly DependencyProperty IsTimePeakNowProperty = Register<bool>(o => o.IsTimePeakNow);
        public static readonly DependencyProperty UseTimePeakScheduleNowProperty = Register<bool>(o => o.UseTimePeakScheduleNow);

        /// <summary>
        /// Decides which items appear in the product list; ProcessKitchenSettingsChanged diffs this
        /// old filter against the new one before it is replaced.
        /// </summary>
        private KitchenFilter productsFilter;
        /// <summary>
        /// Starts as the same instance as productsFilter and is only re-derived on settings
        /// changes, so recall-mode toggles do not change it.
        /// </summary>
        private KitchenFilter notificationsFilter;

        /// <summary>
        /// Keyed by order Id; entries are added in ProcessOrderCreated and removed and disposed in
        /// ProcessOrderRemoved.
        /// </summary>
        private readonly Dictionary<Guid, KitchenOrderModel> orders;

        public IObservable<Unit> RecallModeChangedObservable => recallModeChangeSubject;

        private readonly System.Reactive.Subjects.ISubject<Unit> recallModeChangeSubject = new System.Reactive.Subjects.Subject<Unit>();
        /// <summary>
        /// Receives the merged order, filter and timer containers plus the cook's status previews;
        /// both public change streams read from it.
        /// </summary>
        private readonly System.Reactive.Subjects.ISubject<IKitchenOrderItemsChangesContainer>
            itemsStatusChangeSubject = new System.Reactive.Subjects.Subject<IKitchenOrderItemsChangesContainer>();

        private readonly System.Reactive.Subjects.ISubject<TimeSpan>
            serveTimeAverageDeviationSubject = new System.Reactive.Subjects.Subject<TimeSpan>();

        /// <summary>
        /// Evaluated lazily on each enumeration, so it always reflects the dictionary's current
        /// contents.
        /// </summary>
        public IEnumerable<IKitchenOrderItemCookingModel> AllProducts => orders.Values.SelectMany(order => order.Products);

        public bool IsShowDeletedProducts { get; }

        public AllKitchenProductsModel()
        {
            // One set of timestamps and one time-peak check are shared by all orders in the
            // initial load, so they are updated against the same moment.
            var now = DateTime.Now;
            var nowForMonoTime = TimeStamp.Now();
            var isTimePeakNow = Services.CookingTime.IsTimePeakNow();
            orders = Services.FrontEntities.GetAll<IKitchenOrder>()
                .Select(x =>
                {
                    var result = new KitchenOrderModel(x);
                    // The ignoring collector means this initial fill records no changes; the
                    // current state is obtained through
                    // GetCurrentStateOfFilteredProductsObservable instead.
                    result.Update(KitchenOrderItemChangeInfo.GetIgnoringCollector(), x, now, nowForMonoTime, isTimePeakNow);
                    return result;
                })
                .ToDictionary(order => order.Id);
            // Both filters begin as one object with recall mode off; they diverge after the first
            // settings change.
            productsFilter = notificationsFilter = new KitchenFilter(
                                                    Services.Config.KitchenSettings.Sections.Select(s => ModelFactory.GetSection(s)),
                                                    Services.Config.KitchenSettings.ProductRegularStatusesFilter,
                                                    Services.Config.KitchenSettings.ProductRecallStatusesFilter,
                                                    isRecallMode: false,
                                                    serviceTypesFilter: Services.Config.KitchenSettings.ServiceTypesFilter,
                                                    recallModeFilterIsActive: false,
                                                    recallModeFilterForOrdersIsActive: false);

            IsShowDeletedProducts = ServiceFactory.Instance.Config.KitchenSettings.ShowDeletedProductsInKitchenScreen;
            
            // Orders are loaded before this subscription, so an entity event for an order that
            // already exists is classified as Updated rather than Created.
            AddDisposable(Observable.Merge(SubscribeToOrders(), SubscribeToFilterChanges(), SubscribeToTimer()).Subscribe(itemsStatusChangeSubject));
            AddCollectionWithDisposableItems(orders.Values);
            this.AddDisposable(Services.Config.KitchenSettings.CookingTimeDisplayModeChanged.Subscribe(displayMode => CookingTimeDisplayMode = displayMode));
            this.AddDisposable(Services.Config.KitchenSettings.LatenessIndicationChanged.Subscribe(latenessIndication => DisableLatenessIndication = latenessIndication));
        }

        private IObservable<IKitchenOrderItemsChangesContainer> SubscribeToOrders()
        {
            // Publish with RefCount shares one upstream subscription among the three branches, so
            // each entity event is classified once against the dictionary, before any branch has
            // added or removed the order.
            var publishedSource = UiFrontEntityChanged<IKitchenOrder>.UiDispatcherObservable
                .SelectMany(e => OrderUpdatesToKitchenOrderUpdates(e.Entity, e.EventType))
                .Publish()
                .RefCount();

            var createdSubscription = publishedSource
                .Where(pair => pair.Second == OrderUpdateType.Created)
                .Select(pair => ProcessOrderCreated(pair.First));

            var updatedSubscription = publishedSource
                .Where(pair => pair.Second == OrderUpdateType.Updated)
                .SelectMany(pair => ProcessOrderUpdated(pair.First));

            var removedSubscription = publishedSource
                .Where(pair => pair.Second == OrderUpdateType.Removed)
                .Select(pair => ProcessOrderRemoved(pair.First));
            // Created, updated and removed containers flow into one stream in arrival order.
            return createdSubscription.Merge(updatedSubscription).Merge(removedSubscription);
        }

        /// <summary>
        /// Classifies against the local dictionary, not the event type alone: Created or Updated
        /// for a known Id becomes Updated, for an unknown Id becomes Created, and Removed for an
        /// unknown Id produces no pair at all, so the handlers can index the dictionary without a
        /// miss; any other event type throws.
        /// </summary>
        private IEnumerable<Pair<IKitchenOrder, OrderUpdateType>> OrderUpdatesToKitchenOrderUpdates(IKitchenOrder order, EntityEventType eventType)
        {
            IEnumerable<Pair<IKitchenOrder, OrderUpdateType>> Update(OrderUpdateType updateType) =>
                new Pair<IKitchenOrder, OrderUpdateType>(order, updateType).AsSequence();

            var orderExists = orders.ContainsKey(order.Id);
            switch (eventType)
            {
                case EntityEventType.Created:
                case EntityEventType.Updated:
                    return Update(orderExists ? OrderUpdateType.Updated : OrderUpdateType.Created);
                case EntityEventType.Removed:
                    if (!orderExists)
                        return Enumerable.Empty<Pair<IKitchenOrder, OrderUpdateType>>();
                    return Update(OrderUpdateType.Removed);
                default:
                    throw new ArgumentOutOfRangeException(nameof(eventType), eventType, null);
            }
        }

        /// <summary>
        /// A settings change derives the new products filter from the current one and immediately
        /// replaces notificationsFilter; a recall toggle inverts the recall mode of the current
        /// products filter. In both cases the diff is computed before productsFilter is reassigned,
        /// because ProcessKitchenSettingsChanged needs the old filter to compare against.
        /// </summary>
        private IObservable<IKitchenOrderItemsChangesContainer> SubscribeToFilterChanges()
        {
            var filterUpdatesNotifications =
                Services.Config.KitchenSettings.SettingsChanged
                    .Select(settings => productsFilter.GetFilterWithChanges(settings))
                    .Do(newFilter => notificationsFilter = newFilter.GetFilterForNotifications());

            var recallModeChangedFilterUpdatesNotifications =
                recallModeChangeSubject
                    .Select(_ => productsFilter.GetFilterWithInvertedRecallMode());

            return filterUpdatesNotifications
                .Merge(recallModeChangedFilterUpdatesNotifications)
                .Select(newFilter =>
                    {
                        var container = ProcessKitchenSettingsChanged(newFilter);
                        productsFilter = newFilter;
                        return container;
                    });
        }

        /// <summary>
        /// Time peak is re-evaluated on every one-second tick, so a schedule boundary is picked up
        /// within a second.
        /// </summary>
        private IObservable<IKitchenOrderItemsChangesContainer> SubscribeToTimer()
            => ModelFactory.CurrentTime.OneSecondNotifications
                .Select(now => ProcessTimerTicks(now, Services.CookingTime.IsTimePeakNow()));

        private void RecallModeChanged()
        {
            recallModeChangeSubject.OnNext(Unit.Default);
        }

        private static void IsRecallModeChanged_UpdateCache(AllKitchenProductsModel self, DpChangedEventArgs<bool> e)
        {
            self.RecallModeChanged();
        }

        public bool IsRecallMode
        {
            get { return (bool)GetValue(IsRecallModeProperty); }
            set { SetValue(IsRecallModeProperty, value); }
        }

        /// <summary>
        /// The filter is read when each container arrives, so a filter swap applies to later
        /// containers; containers with no matching changes are dropped.
        /// </summary>
        public IObservable<ItemsChanges.KitchenOrderItemsChangesInfo> FilteredProductsSetChanged
            => itemsStatusChangeSubject
                .Select(changesCollector => changesCollector.GetChangesInfo(productsFilter))
                .Where(changesInfo => changesInfo.HasChanges);

        public IObservable<KitchenOrderItemsChangesInfo> NotificationProductsChanged
            => itemsStatusChangeSubject
                .Select(changesCollector => changesCollector.GetChangesInfo(notificationsFilter))
                .Where(changesInfo => changesInfo.HasChanges);

        public CookingTimeDisplayMode CookingTimeDisplayMode
        {
            get { return (CookingTimeDisplayMode)GetValue(CookingTimeDisplayModeProperty); }
            private set { SetValue(CookingTimeDisplayModePropertyKey, value); }
        }

        public bool DisableLatenessIndication
        {
            get { return (bool)GetValue(DisableLatenessIndicationProperty); }
            set { SetValue(DisableLatenessIndicationProperty, value); }
        }

        public bool IsTimePeakNow
        {
            get { return (bool)GetValue(IsTimePeakNowProperty); }
            set { SetValue(IsTimePeakNowProperty, value); }
        }

        public bool UseTimePeakScheduleNow
        {
            get { return (bool)GetValue(UseTimePeakScheduleNowProperty); }
            set { SetValue(UseTimePeakScheduleNowProperty, value); }
        }

        /// <summary>
        /// The starting value is computed when this method is called; because the timer republishes
        /// every second, DistinctUntilChanged lets subscribers see a value only when the rounded
        /// deviation actually changes.
        /// </summary>
        public IObservable<TimeSpan> GetServeTimeAverageDeviationChangedWithInitialValue()
            => serveTimeAverageDeviationSubject
                .StartWith(CalculateServeTimeAverageDeviation(DateTime.Now))
                .DistinctUntilChanged();

        /// <summary>
        /// Items already in the requested status are skipped, and the rest are grouped by order so
        /// each order updates its own items under one StatusChangedByCook collector. Timer changes
        /// are emitted first and the cook's changes second, in the same order that
        /// ProcessOrderUpdated uses.
        /// </summary>
        public void UpdateItemsStatusesPreview(
            IEnumerable<(IKitchenOrderItemModel item, int? revision, ProductProcessingStatus status)> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            var now = DateTime.Now;
            var nowForMonoTime = TimeStamp.Now();
            var isTimePeakNow = Services.CookingTime.IsTimePeakNow();
            var changesCollector = KitchenOrderItemChangeInfo.GetCollector(KitchenOrderItemsChangeReason.StatusChangedByCook);
            items.Where(itemAndRevision => itemAndRevision.item.ProcessingStatus != itemAndRevision.status)
                 .GroupBy(itemAndRevision => itemAndRevision.item.Order)
                 .ForEach(group => group.Key.UpdateItemsStatusPreview(changesCollector, group, now, nowForMonoTime, isTimePeakNow));
            itemsStatusChangeSubject.OnNext(ProcessTimerTicks(now, isTimePeakNow));
            itemsStatusChangeSubject.OnNext(changesCollector);
        }

        /// <summary>
        /// Skips items whose amount already equals the new value; nothing is pushed into the change
        /// subjects here.
        /// </summary>
        public void UpdateItemsAmountsPreview(IEnumerable<Pair<IKitchenOrderItemModel, Decimal>> itemsWithNewAmount)
        {
            if (itemsWithNewAmount == null)
                throw new ArgumentNullException(nameof(itemsWithNewAmount));

            itemsWithNewAmount
                .Where(itemAndRevision => itemAndRevision.First.GetAmount() != itemAndRevision.Second)
                .GroupBy(itemAndRevision => itemAndRevision.First.Order)
                .ForEach(group => group.Key.UpdateItemsAmountsPreview(group));
        }

        /// <summary>
        /// Snapshot of all items, separates included, that match productsFilter, tagged
        /// Initialization; with no matches the observable completes without a value.
        /// </summary>
        public IObservable<ItemsChanges.KitchenOrderItemsChangesInfo> GetCurrentStateOfFilteredProductsObservable()
        {
            var current = new ItemsChanges.KitchenOrderItemsChangesInfo(AllProducts
                 .SelectMany(p => p.WithSeparates())
                 .Where(item => productsFilter.IsMatch(item, IsShowDeletedProducts, showOnlyNotifications: false))
                 .ToList(),
                 KitchenOrderItemsChangeReason.Initialization);

            return current.HasChanges ? Observable.Return(current) : Observable.Empty<ItemsChanges.KitchenOrderItemsChangesInfo>();
        }

        /// <summary>
        /// Dictionary.Add would throw on a duplicate Id, but only Ids absent from the dictionary
        /// are routed here. All matching items of the new order are reported as a single
        /// OrderChanged change.
        /// </summary>
        private IKitchenOrderItemsChangesContainer ProcessOrderCreated(IKitchenOrder order)
        {
            var model = new KitchenOrderModel(order);
            model.Update(KitchenOrderItemChangeInfo.GetIgnoringCollector(), order, DateTime.Now, TimeStamp.Now(), Services.CookingTime.IsTimePeakNow());
            orders.Add(model.Id, model);
            return KitchenOrderItemChangeInfo.GetChangeContainer(new ItemsChanges.KitchenOrderItemsChangesInfo(
                model.Products
                    .SelectMany(p => p.WithSeparates())
                    .Where(item => productsFilter.IsMatch(item, IsShowDeletedProducts, showOnlyNotifications: false)),
                KitchenOrderItemsChangeReason.OrderChanged));
        }

        /// <summary>
        /// The change info is built from the model, pairing each matching item with its current
        /// cooking status, before the order is removed from the dictionary and disposed.
        /// </summary>
        private IKitchenOrderItemsChangesContainer ProcessOrderRemoved(IKitchenOrder order)
        {
            var model = orders[order.Id];
            var changeInfo = KitchenOrderItemChangeInfo.GetChangeContainer(new ItemsChanges.KitchenOrderItemsChangesInfo(
                model.Products
                     .SelectMany(x => x.WithSeparates())
                     .Where(item => productsFilter.IsMatch(item, IsShowDeletedProducts, showOnlyNotifications: false))
                     .Select(item => new Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>(item.Status.CookingStatus, item)),
                KitchenOrderItemsChangeReason.OrderChanged));
            orders.Remove(model.Id);
            model.Dispose();
            return changeInfo;
        }

        /// <summary>
        /// An iterator: the dictionary lookup and the update run only when the SelectMany in
        /// SubscribeToOrders enumerates it. Cancelled products are captured before the update, and
        /// only when deleted products are shown.
        /// </summary>
        private IEnumerable<IKitchenOrderItemsChangesContainer> ProcessOrderUpdated(IKitchenOrder order)
        {
            var now = DateTime.Now;
            var isTimePeakNow = Services.CookingTime.IsTimePeakNow();
            var orderModel = orders[order.Id];
            var deletedProducts = new List<IKitchenOrderItemModel>();
            if (IsShowDeletedProducts)
                deletedProducts.AddRange(orders[order.Id].Products.Where(p => productsFilter.IsCancelled(p)));
            var changesCollector = KitchenOrderItemChangeInfo.GetCollector(KitchenOrderItemsChangeReason.OrderChanged);
            orderModel.Update(changesCollector, order, now, TimeStamp.Now(), isTimePeakNow);
            // Сначала изменения по таймеру
            yield return ProcessTimerTicks(now, isTimePeakNow);
            // Затем всё остальное
            yield return changesCollector;
            // На ресторане весь чек помечают как анулированный и блюда сначала пропадают с главного экрана, а потом появляются в режиме отзыва
            // Если показывать удаленные блюда, то в режиме отзыва они не должны появиться
            if (!deletedProducts.IsEmpty() && !changesCollector.GetChangesInfo(productsFilter).AddedIndependentItems.IsEmpty())
            {
                var removedProducts = new ItemsChanges.KitchenOrderItemsChangesInfo(deletedProducts.WithSeparates(), KitchenOrderItemsChangeReason.OrderChanged);
                yield return KitchenOrderItemChangeInfo.GetChangeContainer(removedProducts);
            }
        }

        /// <summary>
        /// The first list holds items that the old filter, with includeRecall false, did not match
        /// but the new filter does; the second holds items the old filter matched but the new one
        /// does not, each paired with its cooking status. Both are passed to the change info in
        /// that order.
        /// </summary>
        private IKitchenOrderItemsChangesContainer ProcessKitchenSettingsChanged(KitchenFilter newFilter)
        {
            var deletedOrCompleteProducts = AllProducts
                                            .SelectMany(p => p.WithSeparates())
                                            .Where(item => !productsFilter.IsMatch(item, includeRecall: false, showOnlyNotifications: false))
                                            .Where(item => newFilter.IsMatch(item, IsShowDeletedProducts, showOnlyNotifications: false))
                                            .ToList();
            var addedProducts = AllProducts
                                .SelectMany(p => p.WithSeparates())
                                .Where(item => productsFilter.IsMatch(item, includeRecall: false, showOnlyNotifications: false))
                                .Where(item => !newFilter.IsMatch(item, IsShowDeletedProducts, showOnlyNotifications: false));
            // When deleted products are shown, this collects every item, separates included, of
            // orders whose products are all cancelled under the old filter.
            var deleteChangesInfo = IsShowDeletedProducts
                                        ? orders.Values
                                            .Where(o => o.Products.All(p => productsFilter.IsCancelled(p)))
                                            .SelectMany(i => i.Products)
                                            .SelectMany(p => p.WithSeparates())
                                            .ToList()
                                        : new List<IKitchenOrderItemModel>();

            // Если ветка режима отзыва включили, показываем старые отменённые блюда
            if (newFilter.IsRecall && !productsFilter.IsRecall)
                deletedOrCompleteProducts = deletedOrCompleteProducts.Concat(deleteChangesInfo).ToList();
            // Если ветка режима отзыва выключили, скрываем старые отменённые блюда
            if (!newFilter.IsRecall && productsFilter.IsRecall)
                addedProducts = addedProducts.Concat(deleteChangesInfo);

            var changedProductsToStatus = addedProducts.Select(item => new Pair<KitchenProductCookingStatus, IKitchenOrderItemModel>(item.Status.CookingStatus, item));
            // Passed on together with the new filter's order-data and sort-mode flags so consumers
            // can tell which parts of the settings changed.
            var isRecallModeSettingsChanged = productsFilter.IsRecallModeSettingsChanged(newFilter);
            return KitchenOrderItemChangeInfo.GetChangeContainer(new ItemsChanges.KitchenOrderItemsChangesInfo(
                deletedOrCompleteProducts,
                changedProductsToStatus,
                KitchenOrderItemsChangeReason.FilterChanged,
                isRecallModeSettingsChanged,
                newFilter.HasOrderDataFilterChanges,
                newFilter.HasProductSortModeChanges));
        }

        /// <summary>
        /// One StatusChanged collector is filled by every order in turn. This runs from the timer,
        /// from order updates and from status previews, and each call republishes the average
        /// deviation.
        /// </summary>
        private IKitchenOrderItemsChangesContainer ProcessTimerTicks(DateTime now, bool isTimePeak)
        {
            var changesCollector = KitchenOrderItemChangeInfo.GetCollector(KitchenOrderItemsChangeReason.StatusChanged);
            orders.Values.ForEach(order => order.ProcessTimerTicks(changesCollector, now, isTimePeak));
            serveTimeAverageDeviationSubject.OnNext(CalculateServeTimeAverageDeviation(now));
            return changesCollector;
        }

        /// <summary>
        /// Only serve groups whose dishes are all Served and where at least one dish has a
        /// serve time in the last 15 minutes count. Each group adds the smallest TimeLeft of its
        /// dishes, and the mean is rounded to whole seconds away from zero: values of 10 s, -3 s
        /// and 4 s average to 3.67 s, giving 4 s. With no group the default from AverageOrDefault
        /// is used.
        /// </summary>
        private TimeSpan CalculateServeTimeAverageDeviation(DateTime now)
        {
            // Высчитываем среднее за окно
            var begin = now - AverageDeviationTimeWindow;
            var end = now;
            var serveTimeAverageDeviation =
                orders.Values
                    .SelectMany(order => order.Products.Where(p => !p.PrintedOnly && !p.Deleted).GroupBy(p => p.ServeGroupNumber))
                    .Select(group => group.SelectMany(p => p.WithSeparates().Where(item => !item.Deleted)))
                    .Where(serve => serve.All(item => item.ProcessingStatus == ProductProcessingStatus.Served))
                    .Where(serve => serve.Any(item => item.ServeTime >= begin && item.ServeTime <= end))
                    .Select(serve => serve.Min(item => item.TimeLeft).TotalSeconds)
                    .AverageOrDefault();
            var serveTimeAverageDeviationRounded = TimeSpan.FromSeconds(Math.Round(serveTimeAverageDeviation, MidpointRounding.AwayFromZero));
            return serveTimeAverageDeviationRounded;
        }

        /// <summary>
        /// Differs from EntityEventType in that Created versus Updated is decided by whether the Id
        /// is already in the dictionary.
        /// </summary>
        private enum OrderUpdateType
        {
            Created,
            Updated,
            Removed
        }
    }
}
