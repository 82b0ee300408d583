/*
 * Keeps a kitchen-display model of one order in step with server snapshots and with locally
 * predicted status and amount changes. Update copies the order's header fields into read-only
 * dependency properties. UpdateProducts then matches snapshot items to BaseOrderItemModel entries
 * by (Id, ServeGroupNumber), and the sub-items of all entries are flattened into the Products
 * collection. Status previews walk the status chain one step at a time, setting or clearing each
 * stage's timestamp. ServeTimeCalculator caches a serve time per serve group, built from those
 * sub-items and the kitchen settings; it is cleared before a rebuild and whenever the settings
 * change. The status preview, Update and ProcessTimerTicks paths all end in RaiseItemsUpdateEvent,
 * which fires ItemsUpdateEvent only when the set of affected serve group numbers is not empty.
 */
namespace IxteMex.Model.Kitchen
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Windows;

    using JetBrains.Annotations;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Kitchen;
    using Brarovo.CashServer.Services.Extensions;
    using IxteMex.Common.Ui.Core.Collections;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.ObjectPaths;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Src;
    using Brarovo.Telemetry;

    /// <summary>
    /// Header fields are read-only dependency properties that only Update writes; priority and the
    /// delivery flag are plain properties that raise no change notification.
    /// </summary>
    internal sealed class KitchenOrderModel : DisposableModelBase<KitchenOrderModel>, IActionLogDisplayable, IKitchenOrderModel
    {
        /// <summary>
        /// Created last in the constructor because it reads virtualItemsInternal through this
        /// instance; registered with AddDisposable so its settings subscription is released
        /// together with the model.
        /// </summary>
        private readonly ServeTimeCalculator serveTimeCalculator;
        /// <summary>
        /// Flattened sub-items of every base item, in baseItemsInternal order. UpdateProducts
        /// rebuilds it, and it feeds both Products and the serve-time grouping.
        /// </summary>
        [NotNull]
        private readonly ObservableCollection<KitchenOrderItemCookingModel> virtualItemsInternal = new ObservableCollection<KitchenOrderItemCookingModel>();
        /// <summary>
        /// One entry per (Id, ServeGroupNumber) pair from the last snapshot; these entries hold the
        /// sub-item models that virtualItemsInternal lists.
        /// </summary>
        [NotNull]
        private readonly List<BaseOrderItemModel> baseItemsInternal = new List<BaseOrderItemModel>();

        /// <summary>
        /// Only Id comes from the order here; every other property keeps its default until the
        /// first Update call.
        /// </summary>
        public KitchenOrderModel([NotNull] IKitchenOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            AddCollectionWithDisposableItems(virtualItemsInternal);
            // The Products property has no setter, so this wrapper over virtualItemsInternal is
            // the only one it ever returns.
            Products = ReadOnlyUpCastingObservableCollection<IKitchenOrderItemCookingModel, KitchenOrderItemCookingModel>.Create(virtualItemsInternal);
            Id = order.Id;
            serveTimeCalculator = AddDisposable(new ServeTimeCalculator(this));
        }

        public Guid Id { get; }

        /// <summary>
        /// Each header property follows one pattern: a private setter writes through a private
        /// DependencyPropertyKey registered read-only, and bindings read the public
        /// DependencyProperty taken from that key.
        /// </summary>
        public IOrderType OrderType
        {
            get { return (IOrderType)GetValue(OrderTypeProperty); }
            private set { SetValue(OrderTypePropertyKey, value); }
        }

        /// <summary>
        /// Keeping the key private means only this class can set the value, even though the
        /// property is public.
        /// </summary>
        [NotNull]
        private static readonly DependencyPropertyKey OrderTypePropertyKey = RegisterReadOnly<IOrderType>(o => o.OrderType);

        [UsedImplicitly]
        public static readonly DependencyProperty OrderTypeProperty = OrderTypePropertyKey.DependencyProperty;

        public ITableModel Table
        {
            get { return (ITableModel)GetValue(TableProperty); }
            private set { SetValue(TablePropertyKey, value); }
        }

        [NotNull]
        private static readonly DependencyPropertyKey TablePropertyKey = RegisterReadOnly<ITableModel>(o => o.Table);

        [UsedImplicitly]
        public static readonly DependencyProperty TableProperty = TablePropertyKey.DependencyProperty;

        public IWaiterModel Waiter
        {
            get { return (IWaiterModel)GetValue(WaiterProperty); }
            private set { SetValue(WaiterPropertyKey, value); }
        }

        [NotNull]
        private static readonly DependencyPropertyKey WaiterPropertyKey = RegisterReadOnly<IWaiterModel>(o => o.Waiter);

        [UsedImplicitly]
        public static readonly DependencyProperty WaiterProperty = WaiterPropertyKey.DependencyProperty;

        public int Number
        {
            get { return (int)GetValue(NumberProperty); }
            private set { SetValue(NumberPropertyKey, value); }
        }

        [NotNull]
        private static readonly DependencyPropertyKey NumberPropertyKey = RegisterReadOnly<int>(o => o.Number);

        [UsedImplicitly]
        public static readonly DependencyProperty NumberProperty = NumberPropertyKey.DependencyProperty;

        public string ExternalNumber
        {
            get { return (string)GetValue(ExternalNumberProperty); }
            private set { SetValue(ExternalNumberPropertyKey, value); }
        }

        [NotNull]
        private static readonly DependencyPropertyKey ExternalNumberPropertyKey = RegisterReadOnly<string>(o => o.ExternalNumber);

        [UsedImplicitly]
        public static readonly DependencyProperty ExternalNumberProperty = ExternalNumberPropertyKey.DependencyProperty;

        public string TabName
        {
            get { return (string)GetValue(TabNameProperty); }
            private set { SetValue(TabNamePropertyKey, value); }
        }

        [NotNull]
        private static readonly DependencyPropertyKey TabNamePropertyKey = RegisterReadOnly<string>(o => o.TabName);

        [UsedImplicitly]
        public static readonly DependencyProperty TabNameProperty = TabNamePropertyKey.DependencyProperty;

        public DateTime OrderOpenTime
        {
            get { return (DateTime)GetValue(OrderOpenTimeProperty); }
            private set { SetValue(OrderOpenTimePropertyKey, value); }
        }

        [NotNull]
        private static readonly DependencyPropertyKey OrderOpenTimePropertyKey = RegisterReadOnly<DateTime>(o => o.OrderOpenTime);

        [UsedImplicitly]
        public static readonly DependencyProperty OrderOpenTimeProperty = OrderOpenTimePropertyKey.DependencyProperty;

        public int InitialGuestsCount
        {
            get { return (int)GetValue(InitialGuestsCountProperty); }
            private set { SetValue(InitialGuestsCountPropertyKey, value); }
        }

        [NotNull]
        private static readonly DependencyPropertyKey InitialGuestsCountPropertyKey = RegisterReadOnly<int>(o => o.InitialGuestsCount);

        [UsedImplicitly]
        public static readonly DependencyProperty InitialGuestsCountProperty = InitialGuestsCountPropertyKey.DependencyProperty;

        public string OriginName
        {
            get { return (string)GetValue(OriginNameProperty); }
            private set { SetValue(OriginNamePropertyKey, value); }
        }

        [NotNull]
        private static readonly DependencyPropertyKey OriginNamePropertyKey = RegisterReadOnly<string>(o => o.OriginName);

        [UsedImplicitly]
        public static readonly DependencyProperty OriginNameProperty = OriginNamePropertyKey.DependencyProperty;

        public string DeliveryComment
        {
            get { return (string)GetValue(DeliveryCommentProperty); }
            private set { SetValue(DeliveryCommentPropertyKey, value); }
        }

        /// <summary>
        /// Unlike the other registrations, this one omits the type argument and leaves it to
        /// inference from the selector.
        /// </summary>
        [NotNull]
        private static readonly DependencyPropertyKey DeliveryCommentPropertyKey = RegisterReadOnly(o => o.DeliveryComment);

        [UsedImplicitly]
        public static readonly DependencyProperty DeliveryCommentProperty = DeliveryCommentPropertyKey.DependencyProperty;

        public DateTime? DeliveryTime
        {
            get { return (DateTime?)GetValue(DeliveryTimeProperty); }
            private set { SetValue(DeliveryTimePropertyKey, value); }
        }

        [NotNull]
        private static readonly DependencyPropertyKey DeliveryTimePropertyKey = RegisterReadOnly<DateTime?>(o => o.DeliveryTime);

        [UsedImplicitly]
        public static readonly DependencyProperty DeliveryTimeProperty = DeliveryTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Overwritten on every Update, with no change check.
        /// </summary>
        public bool IsDeliveryOrder { get; private set; }

        public bool IsTopCookingPriority { get; private set; }

        /// <summary>
        /// Compared together with IsTopCookingPriority in Update, so a change to either one or to
        /// both registers a single priority change.
        /// </summary>
        public int CookingPriority { get; private set; }

        internal IEnumerable<IKitchenOrderItemCookingModel> Products { get; }

        /// <summary>
        /// Applies predicted status changes before the server confirms them. Entries are reduced to
        /// one per item Id, and each remaining entry goes through UpdateItemStatusPreview. The
        /// serve groups touched are collected so that a single event covers all of them. An entry
        /// whose status already equals the item's current status throws, so callers must pass only
        /// real changes.
        /// </summary>
        public void UpdateItemsStatusPreview(
            IKitchenOrderItemsChangesCollector changesCollector,
            IEnumerable<(IKitchenOrderItemModel item, int? revision, ProductProcessingStatus status)> items,
            DateTime dateTimeNow,
            TimeStamp timeStampNow,
            bool isTimePeak)
        {
            if (changesCollector == null)
            {
                throw new ArgumentNullException(nameof(changesCollector));
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // Clearing the cache makes the first GetServeTimeFor call in the loop rebuild the
            // per-group times; later items in the same batch reuse that rebuilt dictionary.
            serveTimeCalculator.Invalidate();

            var serveGroupNumbersToUpdate = new HashSet<int>();

            // Without the Distinct call, a second entry for the same item would reach
            // UpdateItemStatusPreview after the first had already set the status, and the
            // equal-status check would throw.
            foreach (var (item, newRevision, newStatus) in items.Distinct(i => i.item.Id))
            {
                UpdateItemStatusPreview(changesCollector, item, newRevision, newStatus, dateTimeNow, timeStampNow, isTimePeak);

                // The set collapses repeats: items in groups 1, 1 and 2 yield {1, 2} and one
                // event.
                serveGroupNumbersToUpdate.Add(item.ServeGroupNumber);
            }

            RaiseItemsUpdateEvent(serveGroupNumbersToUpdate);
        }

        /// <summary>
        /// The two type tests are independent. An item that implements both interfaces gets both
        /// updates, and an item that implements neither is skipped without error. No event is
        /// raised, and serve times are not invalidated.
        /// </summary>
        public void UpdateItemsAmountsPreview(IEnumerable<Pair<IKitchenOrderItemModel, decimal>> itemsWithNewAmount)
        {
            if (itemsWithNewAmount == null)
            {
                throw new ArgumentNullException(nameof(itemsWithNewAmount));
            }

            foreach (var itemWithNewAmount in itemsWithNewAmount)
            {
                if (itemWithNewAmount.First is IKitchenOrderItemProductModel product)
                {
                    product.UpdateItemAmountPreview(itemWithNewAmount.Second);
                }

                if (itemWithNewAmount.First is IKitchenOrderItemModifierModel modifier)
                {
                    modifier.UpdateModifierAmountPreview(itemWithNewAmount.Second);
                }
            }
        }

        /// <summary>
        /// Checks that the item belongs to this order and that its status really changes. It then
        /// recomputes the six stage timestamps from the item's current ones and hands them to the
        /// item, followed by the serve time of the item's group.
        /// </summary>
        private void UpdateItemStatusPreview(
            IKitchenOrderItemsChangesCollector changesCollector,
            [NotNull] IKitchenOrderItemModel item,
            int? newRevision,
            ProductProcessingStatus newStatus,
            DateTime dateTimeNow,
            TimeStamp timeStampNow,
            bool isTimePeak)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (!ReferenceEquals(item.Order, this))
            {
                throw new ArgumentException("Invalid item", nameof(item));
            }

            // Rejecting an equal status also guarantees that SetGreaterStatus and SetLowerStatus
            // take at least one step, which their recursion relies on.
            if (item.ProcessingStatus == newStatus)
            {
                throw new ArgumentException("Invalid new status", nameof(newStatus));
            }

            // Local copies let the helpers change the timestamps by ref while the item stays
            // untouched until UpdateStatusPreview applies all of them at once.
            var processing1BeginTime = item.Processing1BeginTime;
            var processing2BeginTime = item.Processing2BeginTime;
            var processing3BeginTime = item.Processing3BeginTime;
            var processing4BeginTime = item.Processing4BeginTime;
            var processingCompletedTime = item.ProcessingCompletedTime;
            var serveTime = item.ServeTime;

            // The direction selects the walk: forward stamps dateTimeNow on each stage entered,
            // and backward clears each stage left.
            if (newStatus > item.ProcessingStatus)
            {
                SetGreaterStatus(item.ProcessingStatus, newStatus, dateTimeNow, ref processing1BeginTime, ref processing2BeginTime, ref processing3BeginTime, ref processing4BeginTime, ref processingCompletedTime, ref serveTime);
            }
            else
            {
                SetLowerStatus(item.ProcessingStatus, newStatus, ref processing1BeginTime, ref processing2BeginTime, ref processing3BeginTime, ref processing4BeginTime, ref processingCompletedTime, ref serveTime);
            }

            // The item receives the new timestamps first, so the serve time it gets next is read
            // through the calculator with that status already applied.
            item.UpdateStatusPreview(newStatus, newRevision, processing1BeginTime, processing2BeginTime, processing3BeginTime, processing4BeginTime, processingCompletedTime, serveTime, timeStampNow);
            ((KitchenOrderItemModel)item).UpdateStatusAndTimeLeft(changesCollector, serveTimeCalculator.GetServeTimeFor(item.ServeGroupNumber, isTimePeak), dateTimeNow, isTimePeak);
        }

        /// <summary>
        /// Periodic refresh that recomputes the time left for every sub-item against the cached
        /// serve times without invalidating them. A cache built earlier stays in use until an
        /// update or a settings change clears it. With no items the group set is empty and no event
        /// fires.
        /// </summary>
        internal void ProcessTimerTicks(
            IKitchenOrderItemsChangesCollector changesCollector,
            DateTime now,
            bool isTimePeak)
        {
            if (changesCollector == null)
            {
                throw new ArgumentNullException(nameof(changesCollector));
            }

            virtualItemsInternal.ForEach(p => p.UpdateStatusAndTimeLeft(changesCollector, serveTimeCalculator.GetServeTimeFor(p.ServeGroupNumber, isTimePeak), now, isTimePeak));

            RaiseItemsUpdateEvent(virtualItemsInternal.Select(p => p.ServeGroupNumber).ToHashSet());
        }

        /// <summary>
        /// Full refresh from a server snapshot of this same order. Header fields are overwritten,
        /// the item set is reconciled, and an event is raised for every serve group still present.
        /// </summary>
        internal void Update(
            [NotNull] IKitchenOrderItemsChangesCollector changesCollector,
            [NotNull] IKitchenOrder order,
            DateTime dateTimeNow,
            TimeStamp timeStampNow,
            bool isTimePeak)
        {
            if (changesCollector == null)
            {
                throw new ArgumentNullException(nameof(changesCollector));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // A snapshot of another order would merge foreign data into this model, so it is
            // rejected before any field changes.
            if (order.Id != Id)
            {
                throw new ArgumentOutOfRangeException(nameof(order), $"Expected id: {Id}, actual id: {order.Id}");
            }

            // Only a real change is registered, so repeated identical snapshots report no priority
            // change.
            if (IsTopCookingPriority != order.IsTopCookingPriority || CookingPriority != order.CookingPriority)
            {
                IsTopCookingPriority = order.IsTopCookingPriority;
                CookingPriority = order.CookingPriority;

                changesCollector.RegisterPriorityChange();
            }

            IsDeliveryOrder = order.IsDeliveryOrder;

            DeliveryTime = order.DeliveryTime;

            Number = order.Number;

            OrderType = order.OrderType;

            // Table and waiter are mapped to model objects through ModelFactory rather than stored
            // as received.
            Table = ModelFactory.GetTable(order.Table);

            Waiter = ModelFactory.GetWaiterById(order.Waiter.IdOrDefault());

            ExternalNumber = order.ExternalNumber;

            TabName = order.TabName;

            OriginName = order.OriginName;

            OrderOpenTime = order.OrderOpenTime;

            InitialGuestsCount = order.InitialGuestsCount;

            DeliveryComment = order.DeliveryComment;

            // Items are reconciled after the header fields, and the event that follows lists the
            // serve groups of the rebuilt collection.
            UpdateProducts(changesCollector, order, dateTimeNow, timeStampNow, isTimePeak);

            RaiseItemsUpdateEvent(virtualItemsInternal.Select(p => p.ServeGroupNumber).ToHashSet());
        }

        public event EventHandler<HashSet<int>> ItemsUpdateEvent;

        /// <summary>
        /// Empty sets are dropped, so handlers never receive an event with nothing to refresh.
        /// Handlers get the same HashSet instance the caller built.
        /// </summary>
        private void RaiseItemsUpdateEvent(HashSet<int> serveGroupNumbers)
        {
            if (serveGroupNumbers.Count > 0)
            {
                ItemsUpdateEvent?.Invoke(this, serveGroupNumbers);
            }
        }

        /// <summary>
        /// A full outer join on (Id, ServeGroupNumber) puts each key into one of three cases: local
        /// only, snapshot only, or both. The same Id in another serve group counts as a different
        /// key, so an item that moves between groups has its old base item removed and a new one
        /// created. Serve times are recomputed only after the flattened collection is rebuilt.
        /// </summary>
        private void UpdateProducts(
            IKitchenOrderItemsChangesCollector changesCollector,
            IKitchenOrder order,
            DateTime dateTimeNow,
            TimeStamp timeStampNow,
            bool isTimePeak)
        {
            foreach (var (orderItem, baseItem) in order.Items.FullOuterJoin(baseItemsInternal, i => (i.Id, i.ServeGroupNumber), i => (i.Id, i.ServeGroupNumber)).Select(x => (x.First, x.Second)))
            {
                // The key now exists only locally, so the base item is taken out of the list. Each
                // sub-item and all of its children are reported as removed, and then the base item
                // is disposed.
                if (orderItem.IsEmpty)
                {
                    baseItemsInternal.Remove(baseItem.Value);
                    baseItem.Value.SubItems.SelectMany(subItem => subItem.WithAllChildren()).ForEach(changesCollector.RegisterRemove);
                    baseItem.Value.Dispose();
                }
                else if (baseItem.IsEmpty)
                {
                    // The key exists only in the snapshot, so a new base item is created; its
                    // constructor builds the sub-items and reports them to the collector.
                    baseItemsInternal.Add(new BaseOrderItemModel(orderItem.Value, changesCollector, timeStampNow, this));
                }
                else
                {
                    // The key exists on both sides, so the existing sub-items are updated in place
                    // by position.
                    baseItem.Value.Update(orderItem.Value, changesCollector, timeStampNow, this);
                }
            }

            // Runs after every base item has changed, so virtualItemsInternal matches the finished
            // reconciliation in base-item order.
            CollectionHelper.Set(virtualItemsInternal, baseItemsInternal.SelectMany(baseItem => baseItem.SubItems));

            // The cached times were grouped from the previous sub-items, so the cache must be
            // dropped before the loop below reads it.
            serveTimeCalculator.Invalidate();
            virtualItemsInternal.ForEach(p => p.UpdateStatusAndTimeLeft(changesCollector, serveTimeCalculator.GetServeTimeFor(p.ServeGroupNumber, isTimePeak), dateTimeNow, isTimePeak));
        }

        /// <summary>
        /// Identifies the order by id and number in action log entries.
        /// </summary>
        public string ToActionLogString()
        {
            return $"KitchenOrder: (id={Id}, number={Number})";
        }

        /// <summary>
        /// One snapshot item split into sub-items by processing status. Index 0 holds the amount
        /// not yet processed early, and index 1 onward holds one sub-item per
        /// EarlyProcessingAmounts entry, in enumeration order.
        /// </summary>
        private sealed class BaseOrderItemModel : DisposableModelBase<BaseOrderItemModel>
        {
            public BaseOrderItemModel(IKitchenOrderCookingItem item, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now, KitchenOrderModel order)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }

                // Fixed for the object's lifetime because together they form the join key in
                // UpdateProducts.
                Id = item.Id;
                ServeGroupNumber = item.ServeGroupNumber;

                // SubItems is the owning collection; the parent's virtualItemsInternal only lists
                // these same objects.
                SubItems = AddCollectionWithDisposableItems(new ObservableCollection<KitchenOrderItemCookingModel>());

                Update(item, changesCollector, now, order);
            }

            public ObservableCollection<KitchenOrderItemCookingModel> SubItems { get; }

            public Guid Id { get; }

            public int ServeGroupNumber { get; }

            /// <summary>
            /// Rewrites the sub-items by position: an existing sub-item at an index is updated, a
            /// missing one is created, and any sub-items beyond the new count are removed.
            /// </summary>
            public void Update(IKitchenOrderCookingItem item, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now, KitchenOrderModel order)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }

                var index = 0;

                // For example, amount 5 with early amounts {Processed: 2} gives sub-item 0 with 5
                // - 2 = 3 at the item's own status and sub-item 1 with 2 at Processed. If
                // EarlyProcessingAmounts is null the sum is 0, and sub-item 0 holds the whole
                // amount.
                var earlyProcessingAmount = item.EarlyProcessingAmounts?.Values.Sum() ?? 0;
                AddOrUpdate(item, index++, item.GetAmount() - earlyProcessingAmount, item.ProcessingStatus, changesCollector, now, order);
                if (item.EarlyProcessingAmounts != null && item.EarlyProcessingAmounts.Count > 0)
                {
                    foreach (var processingStatusToAmount in item.EarlyProcessingAmounts)
                    {
                        AddOrUpdate(item, index++, processingStatusToAmount.Value, processingStatusToAmount.Key, changesCollector, now, order);
                    }
                }

                // Equals the number of AddOrUpdate calls just made. For example, 3 sub-items
                // before and 1 early entry now gives a count of 2, so index 2 is removed.
                var count = 1 + (item.EarlyProcessingAmounts?.Count ?? 0);
                // Removing from the end keeps lower indexes stable during RemoveAt. Separate
                // modifiers are reported as removed before the sub-item that holds them.
                for (var i = SubItems.Count - 1; i >= count; i--)
                {
                    SubItems[i].Modifiers.Where(m => m.IsSeparate).ForEach(changesCollector.RegisterRemove);
                    changesCollector.RegisterRemove(SubItems[i]);
                    SubItems.RemoveAt(i);
                }
            }

            /// <summary>
            /// Chooses the concrete model by item type. An existing sub-item at the index is cast
            /// to that same type, so a different item type at the same key would throw
            /// InvalidCastException. Any other item type throws ArgumentException. New sub-items
            /// are both registered as disposables of this base item and added to SubItems.
            /// </summary>
            private void AddOrUpdate(IKitchenOrderCookingItem item, int index, decimal amount, ProductProcessingStatus processingStatus, IKitchenOrderItemsChangesCollector changesCollector, TimeStamp now, KitchenOrderModel order)
            {
                switch (item)
                {
                    case IKitchenOrderProductItem product:
                        if (index < SubItems.Count)
                        {
                            ((KitchenOrderItemProductModel)SubItems[index]).Update(product, amount, processingStatus, changesCollector, now);
                        }
                        else
                        {
                            SubItems.Add(AddDisposable(new KitchenOrderItemProductModel(product, amount, processingStatus, changesCollector, now, order)));
                        }

                        break;
                    case IKitchenOrderCompoundItem compoundItem:
                        if (index < SubItems.Count)
                        {
                            ((KitchenOrderItemCompoundModel)SubItems[index]).Update(compoundItem, amount, processingStatus, changesCollector, now);
                        }
                        else
                        {
                            SubItems.Add(AddDisposable(new KitchenOrderItemCompoundModel(compoundItem, amount, processingStatus, changesCollector, now, order)));
                        }

                        break;
                    default:
                        throw new ArgumentException(
                            $"Items of type {item.GetType()} are not supported",
                            nameof(item));
                }
            }
        }

        /// <summary>
        /// Steps forward with NextStatus one status at a time and stamps the same timestamp on each
        /// stage it enters; stages already passed keep their times. If the chain runs Processing2,
        /// Processing3, Processing4, a move from Processing2 to Processing4 sets
        /// processing3BeginTime and processing4BeginTime. The recursion stops when the stepped
        /// status equals newStatus.
        /// </summary>
        private static void SetGreaterStatus(ProductProcessingStatus oldStatus, ProductProcessingStatus newStatus, DateTime newStatusTimestamp, ref DateTime? processing1BeginTime, ref DateTime? processing2BeginTime, ref DateTime? processing3BeginTime, ref DateTime? processing4BeginTime, ref DateTime? processingCompletedTime, ref DateTime? serveTime)
        {
            var statusToSet = oldStatus.NextStatus();
            switch (statusToSet)
            {
                case ProductProcessingStatus.Processing1:
                    processing1BeginTime = newStatusTimestamp;
                    break;
                case ProductProcessingStatus.Processing2:
                    processing2BeginTime = newStatusTimestamp;
                    break;
                case ProductProcessingStatus.Processing3:
                    processing3BeginTime = newStatusTimestamp;
                    break;
                case ProductProcessingStatus.Processing4:
                    processing4BeginTime = newStatusTimestamp;
                    break;
                case ProductProcessingStatus.Processed:
                    processingCompletedTime = newStatusTimestamp;
                    break;
                case ProductProcessingStatus.Served:
                    serveTime = newStatusTimestamp;
                    break;
            }

            if (statusToSet == newStatus)
            {
                return;
            }

            SetGreaterStatus(statusToSet, newStatus, newStatusTimestamp, ref processing1BeginTime, ref processing2BeginTime, ref processing3BeginTime, ref processing4BeginTime, ref processingCompletedTime, ref serveTime);
        }

        /// <summary>
        /// Mirrors the forward walk. It clears the timestamp of the status being left, then steps
        /// back with PreviousStatus until it reaches newStatus, whose own timestamp is kept. A move
        /// from Served to Processed therefore clears only serveTime.
        /// </summary>
        private static void SetLowerStatus(ProductProcessingStatus oldStatus, ProductProcessingStatus newStatus, ref DateTime? processing1BeginTime, ref DateTime? processing2BeginTime, ref DateTime? processing3BeginTime, ref DateTime? processing4BeginTime, ref DateTime? processingCompletedTime, ref DateTime? serveTime)
        {
            switch (oldStatus)
            {
                case ProductProcessingStatus.Served:
                    serveTime = null;
                    break;
                case ProductProcessingStatus.Processed:
                    processingCompletedTime = null;
                    break;
                case ProductProcessingStatus.Processing4:
                    processing4BeginTime = null;
                    break;
                case ProductProcessingStatus.Processing3:
                    processing3BeginTime = null;
                    break;
                case ProductProcessingStatus.Processing2:
                    processing2BeginTime = null;
                    break;
                case ProductProcessingStatus.Processing1:
                    processing1BeginTime = null;
                    break;
            }

            var statusToSet = oldStatus.PreviousStatus();
            if (statusToSet == newStatus)
            {
                return;
            }

            SetLowerStatus(statusToSet, newStatus, ref processing1BeginTime, ref processing2BeginTime, ref processing3BeginTime, ref processing4BeginTime, ref processingCompletedTime, ref serveTime);
        }

        /// <summary>
        /// Computes a serve time per serve group on first request and reuses it until Invalidate is
        /// called, either by the owning order's update paths or by a settings change.
        /// </summary>
        private sealed class ServeTimeCalculator : IDisposable
        {
            [NotNull]
            private readonly KitchenOrderModel order;

            [CanBeNull]
            private Dictionary<int, DateTime> serveGroupToServeTime;

            [NotNull]
            private readonly IDisposable settingsChangedSubscription;

            internal ServeTimeCalculator(KitchenOrderModel order)
            {
                this.order = order;
                // Watches RestaurantKitchenSettings on the cafe setup model and clears the cache
                // when the value changes. DistinctUntilChanged suppresses repeats of the same
                // value, and the next GetServeTimeFor then rebuilds with the new settings.
                settingsChangedSubscription = ObjectPath
                    .CreateObservableFor(ObjectPath.CreatePath(CafeSetupModel.RestaurantKitchenSettingsProperty), ModelFactory.CafeSetup)
                    .Select(cafeSetup => cafeSetup.RestaurantKitchenSettings)
                    .DistinctUntilChanged()
                    .Subscribe(_ => Invalidate());
            }

            public void Dispose()
            {
                settingsChangedSubscription.Dispose();
            }

            /// <summary>
            /// Only drops the dictionary; the recomputation happens on the next lookup.
            /// </summary>
            internal void Invalidate()
            {
                serveGroupToServeTime = null;
            }

            [NotNull]
            internal DateTime GetServeTimeFor(int serveGroupNumber, bool isTimePeak)
            {
                if (serveGroupToServeTime == null)
                {
                    serveGroupToServeTime = GetServeGroupsServeTimes(isTimePeak);
                }

                return serveGroupToServeTime[serveGroupNumber];
            }

            [NotNull]
            private Dictionary<int, DateTime> GetServeGroupsServeTimes(bool isTimePeak)
            {
                var settings = ModelFactory.CafeSetup.RestaurantKitchenSettings;

                return order.virtualItemsInternal
                    .GroupBy(p => p.ServeGroupNumber)
                    .ToDictionary(group => group.Key, group => GetServeGroupServeTime(group, settings, isTimePeak));
            }

            [NotNull]
            private static DateTime GetServeGroupServeTime(IEnumerable<KitchenOrderItemCookingModel> serveProducts, IRestaurantKitchenSettings settings, bool isTimePeak)
            {
                var products = serveProducts.Where(p => !p.Deleted).ToList();
                var items = products.SelectMany(p => p.WithSeparates().Where(item => !item.Deleted)).ToList();
                if (items.Count == 0)
                {
                    // UI показывает дату-время приготовления / выдачи группы позиций.
                    // Вычислить его - сложно: для разных позиций зачастую настроены разные
                    // временные задержки, которые стартуют не одновременно а, например,
                    // в связи с отправкой на печать.
                    // Обратите внимание на то, что в этом месте мы работаем только с подпозициями
                    // и модификаторами. Когда все подпозиции будут удалены, скрыть элемент UI будет "нечем",
                    // потому что модификатор группируется внутри своего компаунда, например,
                    // продукт, у которого есть модификаторы, сгруппированы в один ряд: и сам продукт
                    // и его модификаторы.
                    // Невозможность вычислить дату-время приготовления/выдачи группы
                    // означает, что группа должна быть удалена.
                    return DateTime.MaxValue;
                }

                // Only items[0] is checked, and its course and print time stand for the whole
                // group. If the configured mode matches none of the three cases, control falls
                // through to the checks below.
                if (items[0].PrintedOnly)
                {
                    // В зависимости от настроек (курса и режима подачи), группа позиций либо будет
                    // не готовится вовсе, либо задержка приготовления зависит сугубо от курса и
                    // времени его печати.
                    var course = items[0].Course;
                    var printTime = items[0].PrintTime;
                    switch (ServiceFactory.Instance.Config.CourseDishesCookingMode)
                    {
                        case CourseDishesCookingMode.ByServeCheque:
                            return DateTime.MaxValue;
                        case CourseDishesCookingMode.StartCookingAfterDelay:
                            var delayForCourse = settings.GetPrintToCookingDelayFor(course);
                            // For example, printed at 12:00 with a 5-minute course delay and a
                            // longest cooking time of 10 minutes gives 12:15.
                            return printTime + delayForCourse + items.Max(item => item.GetCookingTime(isTimePeak)); // это даёт минимальное значение, когда все подпозиции будут готовы.
                        case CourseDishesCookingMode.FinishCookingAfterDelay:
                            var delayForCourseItems = settings.GetPrintToCookingDelayFor(course);
                            var maxCookingTimePrintedItemsIncluded = items.Max(item => item.GetCookingTime(isTimePeak));
                            // Adds whichever is larger, the delay or the longest cooking time: a
                            // 15-minute delay with 10 minutes of cooking gives print time plus 15,
                            // and a 5-minute delay with 10 minutes of cooking gives print time
                            // plus 10.
                            return delayForCourseItems > maxCookingTimePrintedItemsIncluded ? printTime + delayForCourseItems : printTime + maxCookingTimePrintedItemsIncluded; // это даёт минимальное значение, когда все подпозиции будут готовы.
                    }
                }

                // If any item has an estimated begin time, the longest-cooking item among those
                // sets the group time as its begin time plus its cooking time. Otherwise the first
                // product's CookingCompleteTimeByCourse is used, and its Value is read directly.
                if (items.Any(item => item.EstimatedCookingBeginTime.HasValue))
                {
                    // Случай, когда в ордере обнаружены позиции без желаемого времени начала приготовления.
                    // Мы им присвоим время окончания приготовления более "долгой" позиции.
                    var maxCookingTimeStartedItem = items
                        .Where(item => item.EstimatedCookingBeginTime.HasValue)
                        .MaxBy(i => i.GetCookingTime(isTimePeak))
                        .First();
                    // Items with no begin time that cook at least as long and are not yet
                    // Processed could finish after the computed time. They are reported below but
                    // do not change the result.
                    var itemsWithoutCookingTimeStarted = items
                        .Where(
                            item =>
                                    !item.EstimatedCookingBeginTime.HasValue &&
                                    item.GetCookingTime(isTimePeak) >= maxCookingTimeStartedItem.GetCookingTime(isTimePeak) &&
                                    item.ProcessingStatus < ProductProcessingStatus.Processed)
                        .ToList();
                    if (itemsWithoutCookingTimeStarted.Any())
                    {
                        var wrongItem = itemsWithoutCookingTimeStarted[0];
                        var message =
                            "The serving group contains items with the longest cooking time, where the cooking start time is not set, and the processing status is neither processed nor served. " +
                            $"Order: {wrongItem.Order.Number} ({wrongItem.Order.Id}), " +
                            $"serve group: {wrongItem.ServeGroupNumber}, items : " +
                            string.Join(", ", itemsWithoutCookingTimeStarted.Select(item => GetCookingTimeLogString(item, isTimePeak))) +
                            ". Longest item with a cooking start time set: " + GetCookingTimeLogString(maxCookingTimeStartedItem, isTimePeak) + ".";
                        // TryStartActivity can return null, hence the null-conditional calls; the
                        // activity records the message with error status and ends when the using
                        // block exits.
                        using (var activity = BrarovoActivity.TryStartActivity("brarovo.calculate_serve_time", true)
                                   ?.SetTag("code.function", nameof(GetServeGroupServeTime))
                                   .SetTag("brarovo.component", "kitchen"))
                        {
                            activity?.SetStatus(ActivityStatusCode.Error, message);
                        }
                    }

                    // maxCookingTimeStartedItem was selected only from items that have a begin
                    // time, so Value is present.
                    return maxCookingTimeStartedItem.EstimatedCookingBeginTime.Value + maxCookingTimeStartedItem.GetCookingTime(isTimePeak);
                }
                else
                {
                    // Случай, когда все позиции в групе обслуживания имеют установленные времена финиша
                    // приготовлений по курсам.
                    return products[0].CookingCompleteTimeByCourse.Value;
                }
            }

            [NotNull]
            private static string GetCookingTimeLogString(IKitchenOrderItemModel item, bool isTimePeak)
            {
                return $"{item.ToLogString()} (" +
                       $"ProcessingStatus: {item.ProcessingStatus}, " +
                       $"EstimatedCookingBeginTime: {item.EstimatedCookingBeginTime:yyyy-MM-dd HH:mm:ss}, " +
                       $"CookingTime: {item.GetCookingTime(isTimePeak)})";
            }
        }
    }
}
