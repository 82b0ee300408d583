/*
 * Keeps the order items that have a ready-order-item record, from opened orders and delivery
 * orders, split into two collections by whether the item has a cooking start time. The constructor
 * builds both collections once, then keeps them current from ready-item created and removed
 * events, cooking-state changes and updates to NEW orders, handling most of these on the UI
 * dispatcher. Only the collection with a start time feeds a filtered view for the current user or
 * terminal. Two observables built on that view's changes report when it becomes empty and when an
 * unseen item enters it. A dependency tracker keeps the dead-products flag in step with the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Model.Deliveries;
using IxteMex.Model.Orders;
using System.Windows;

namespace IxteMex.Model
{
    internal sealed class CookedProductsModel : DisposableModelBase<CookedProductsModel>, ICookedProductsModel
    {
        /// <summary>
        /// Items whose CookingStartTime is set; the only source of the visible view.
        /// </summary>
        private readonly ObservableCollectionEx<ICookedProductModel> cookedProducts;
        /// <summary>
        /// Items with a null CookingStartTime; they stay out of the view until
        /// MoveProductToVisibleCollection transfers them.
        /// </summary>
        private readonly ObservableCollectionEx<ICookedProductModel> cookedByMistakeProducts;
        private readonly ReadOnlyFilterCollection<ICookedProductModel> visibleCookedProducts;
        /// <summary>
        /// Read by ProductFilter when no user is logged in; changed in place by the section-change
        /// stream so the filter sees the new set.
        /// </summary>
        private readonly HashSet<IRestaurantSection> terminalSections;

        private readonly IObservable<Unit> cookedProductsCountBecomeZero;
        private readonly IObservable<Unit> newCookedProductAppeared;
        private readonly EntityObservableSet<IDeliveryInfoModel> deliveries;
        public static readonly DependencyProperty ShowCookedProductsNotificationProperty =
           Register<bool>(o => o.ShowCookedProductsNotification, false);

        private static readonly DependencyPropertyKey CookedProductsContainsDeadProductsPropertyKey =
            RegisterReadOnly<bool>(o => o.CookedProductsContainsDeadProducts, false);

        public static readonly DependencyProperty CookedProductsContainsDeadProductsProperty =
            CookedProductsContainsDeadProductsPropertyKey.DependencyProperty;

        /// <summary>
        /// Recomputes CookedProductsContainsDeadProducts when the visible collection changes or
        /// when IsDead changes on any item in it; it is started at the end of the constructor,
        /// after the view exists.
        /// </summary>
        private static readonly DependenciesTracker<CookedProductsModel> Tracker =
            new DependenciesTracker<CookedProductsModel>()
                .AddDependency(
                    CookedProductsContainsDeadProductsPropertyKey,
                    m => m.visibleCookedProducts.Any(p => p.IsDead),
                    ObjectPath.Create<CookedProductsModel>(m => m.visibleCookedProducts)
                          .Combine(CookedProductModel.IsDeadProperty));

        public CookedProductsModel()
        {
            deliveries = ((DeliveriesListModel)ModelFactoryBase.Instance.Deliveries).AllDeliveryInfos;

            // Delivery orders (null ones skipped) and opened orders can yield the same item, so
            // items are made distinct by entity; the join keeps only items with a matching
            // ready-order-item record and wraps each in a model.
            var cookedItemModels = deliveries
                .Select(delivery => delivery.OrderInfo)
                .Where(order => order != null)
                .Concat(ModelFactory.AllOrders.OpenedOrders)
                .SelectMany(o => o.NotDeletedProductsWithCompounds)
                .Where(p => p.State < OrderProductState.Deleted)
                .Distinct<IOrderInfoItem>(EntityEqualityComparer.Default)
                .Join(
                    Services.FrontEntities.GetAll<IReadyOrderItem>(),
                    orderItem => orderItem.Id,
                    readyOrderItem => readyOrderItem.OrderItemId,
                    (orderItem, _) => new CookedProductModel(orderItem))
                .ToList();

            // Both collections start from the same list; the RemoveRange below takes the
            // null-start items out of cookedProducts, so each model sits in one collection.
            cookedProducts = AddCollectionWithDisposableItems(new ObservableCollectionEx<ICookedProductModel>(cookedItemModels));
            cookedByMistakeProducts = AddCollectionWithDisposableItems(
                new ObservableCollectionEx<ICookedProductModel>(cookedItemModels.Where(p => p.CookingStartTime == null)));
            cookedProducts.RemoveRange(cookedByMistakeProducts);

            var readyItems = Services.FrontEntities.GetObserverableFor<IReadyOrderItem>();

            // On a new ready item, the order item is looked up on the UI thread in opened orders,
            // then deliveries; unknown items and ids already in cookedProducts are dropped, and
            // AddOrderItem picks the collection.
            AddDisposable(
                readyItems
                    .Where(e => e.EventType == EntityEventType.Created)
                    .Select(e => e.Entity)
                    .ObserveOn(UiDispatcher.DispatcherScheduler)
                    .Select(i => TryGetOrderInfoItem(i.OrderItemId, i.OrderId))
                    .Where(orderItem => orderItem != null && cookedProducts.All(x => x.OrderItemId != orderItem.Id))
                    .Subscribe(AddOrderItem));

            // Reaching PrintedNotCooking is treated as the move from cookedByMistakeProducts into
            // cookedProducts, which makes the item eligible for the view.
            ModelFactory.AllOrders.CookingItemStateChanges
                    .Where(p => p.Value == OrderProductState.PrintedNotCooking) //статус при переходе из cookedByMistakeProducts в cookedProducts
                    .Subscribe(p => MoveProductToVisibleCollection(p.Sender));

            // Removals are handled by two subscriptions, one per collection; the removed model is
            // disposed after it leaves the collection.
            AddDisposable(
                readyItems
                    .Where(e => e.EventType == EntityEventType.Removed)
                    .Select(e => e.Entity)
                    .ObserveOn(UiDispatcher.DispatcherScheduler)
                    .Select(TryGetCookedProductToRemove)
                    .Where(cookedProduct => cookedProduct != null)
                    .Subscribe(cookedProduct =>
                    {
                        cookedProducts.Remove(cookedProduct);
                        cookedProduct.Dispose();
                    }));

            AddDisposable(
                readyItems
                    .Where(e => e.EventType == EntityEventType.Removed)
                    .Select(e => e.Entity)
                    .ObserveOn(UiDispatcher.DispatcherScheduler)
                    .Select(TryGetCookedByMistakeProductToRemove)
                    .Where(cookedProduct => cookedProduct != null)
                    .Subscribe(cookedProduct =>
                    {
                        cookedByMistakeProducts.Remove(cookedProduct);
                        cookedProduct.Dispose();
                    }));

            terminalSections = new HashSet<IRestaurantSection>(Services.LocalDevices.GetSectionsForLocalTerminal());

            // Re-reads the terminal's sections on batched section or group changes and passes on
            // only a set that differs; Do overwrites terminalSections before the reset reaches the
            // filter.
            var terminalSectionsChanged = UiBatchServerEntityChanged.GetUiDispatcherObservable<IRestaurantSection, IGroup>()
                .Select(_ => Services.LocalDevices.GetSectionsForLocalTerminal())
                .Where(newTerminalSectionsSet => !terminalSections.SetEquals(newTerminalSectionsSet))
                .Do(newTerminalSectionsSet => terminalSections.Set(newTerminalSectionsSet));

            // These paths make the filter re-check an item when its order's waiter IsCurrentUser
            // or first table's section changes.
            var orderPath = ObjectPath.CreatePath(CookedProductModel.OrderProperty);
            var waiterPath = orderPath.Combine(OpenedOrderInfoModel.WaiterProperty).Combine(WaiterModel.IsCurrentUserProperty);
            var sectionPath = orderPath.Combine(OpenedOrderInfoModel.FirstTableProperty).Combine(TableModel.SectionProperty);

            // Sections, current user and notifications-enabled are filter inputs that are not item
            // properties, so any of them forces a full re-filter.
            var resetVisibleOrders = terminalSectionsChanged.Select(_ => Unit.Default)
                .Merge(ModelFactory.ActiveSession.CurrentUserChanged.Select(_ => Unit.Default))
                .Merge(ModelFactory.NewMessages.NotificationsEnabledChanged);

            visibleCookedProducts = AddDisposable(ReadOnlyFilterCollection<ICookedProductModel>.Create(cookedProducts, ProductFilter, resetVisibleOrders,
                waiterPath, sectionPath));

            // Published so every derived stream shares one collection-changed handler.
            IObservable<NotifyCollectionChangedEventArgs> visibleCollectionChange =
                visibleCookedProducts.CreateObservableForCollectionChanged().Publish().RefCount();

            // Emits once per drop to zero: counts 2,1,0,0,3,0 map to
            // false,false,true,true,false,true, DistinctUntilChanged leaves false,true,false,true,
            // and two events come out.
            cookedProductsCountBecomeZero = visibleCollectionChange
                .Select(_ => visibleCookedProducts.Count == 0)
                .DistinctUntilChanged()
                .Where(zeroAmount => zeroAmount)
                .Select(_ => Unit.Default)
                .Publish()
                .RefCount();

            // Snapshot of visible ids after every change to the view.
            var visibleIds = visibleCollectionChange
                .Select(_ => visibleCookedProducts.Select(p => p.OrderItemId).ToHashSet())
                .Publish().RefCount();

            // The id set taken at subscription, followed by every snapshot, lags the snapshots by
            // one, so Zip pairs each set with the one before. Example: {A} then {A,B} emits
            // because B is new; {A,B} then {B} emits nothing.
            newCookedProductAppeared = Observable.Defer(() => Observable.Return(visibleCookedProducts.Select(p => p.OrderItemId).ToHashSet()))
                .Concat(visibleIds)
                .Zip(visibleIds, (oldIds, newIds) => newIds.Any(id => !oldIds.Contains(id)))
                .Where(a => a)
                .Select(_ => Unit.Default)
                .Publish()
                .RefCount();


            // For NEW orders, only items that are not deleted, still below Deleted and already
            // tracked are refreshed; the same filter picks the ids passed to Update.
            AddDisposable(
                Services.FrontEntities.GetObserverableFor<IBaseOrderEntity>()
                    .Where(e => e.Entity.Status == OrderStatus.NEW)
                    .ObserveOn(UiDispatcher.DispatcherScheduler)
                    .Where(e => e.Entity.Items.Any(i => FilterItemsUpdate(i, e.Entity)))
                    .Subscribe(e =>
                    {
                        Update(e.Entity, e.Entity.Items.Where(i => FilterItemsUpdate(i, e.Entity)).Select(i => i.Id).Distinct().ToHashSet());
                    }));
            StartTracking(Tracker);
        }

        private bool FilterItemsUpdate(IRootOrderItem orderItem, IBaseOrder baseOrder) =>
            !orderItem.IsDeleted() && orderItem.CalculateItemState(baseOrder.Status) < OrderProductState.Deleted &&
            (cookedProducts.Any(p => p.OrderItemId == orderItem.Id) || cookedByMistakeProducts.Any(p => p.OrderItemId == orderItem.Id));

        /// <summary>
        /// Refreshes tracked models from the current order item found via TryGetOrderInfoItem,
        /// skipping items whose order id, cooking start time and state are unchanged. It does not
        /// move models between the two collections.
        /// </summary>
        private void Update(IBaseOrder baseOrder, IEnumerable<Guid> itemIds)
        {
            foreach (var itemId in itemIds)
            {
                var item = cookedProducts.SingleOrDefault(p => p.OrderItemId == itemId) ??
                           cookedByMistakeProducts.SingleOrDefault(p => p.OrderItemId == itemId);

                if (item == null) continue;

                var orderItem = TryGetOrderInfoItem(item.OrderItemId, baseOrder.Id);
                if (orderItem == null) continue;

                if (item.Order.Id == baseOrder.Id && item.CookingStartTime == orderItem.CookingStartTime && item.State == orderItem.State)
                    continue;

                item.UpdateFields(orderItem);
            }
        }

        public IReadOnlyObservableCollection<ICookedProductModel> VisibleCookedProducts
        {
            get
            {
                return visibleCookedProducts;
            }
        }
        
        public IObservable<Unit> CookedProductsCountBecomeZero
        {
            get
            {
                return cookedProductsCountBecomeZero;
            }
        }
        
        public IObservable<Unit> NewCookedProductAppeared
        {
            get
            {
                return newCookedProductAppeared;
            }
        }

        /// <summary>
        /// Checks run in order: notifications off hides everything, a missing order hides the item,
        /// an order with NullWaiter shows on the main cash, a logged-in user sees only their own
        /// orders, and otherwise the first table's section must belong to this terminal.
        /// </summary>
        private bool ProductFilter(ICookedProductModel product)
        {
            if (!ModelFactory.NewMessages.NotificationsEnabled)
                return false;
            var order = product.Order;
            if (order == null)
                return false;
            if (order.Waiter == ModelFactory.NullWaiter && Services.MainCash.IsMainCash)
                return true;
            if (CurrentUser != null) return order.Waiter.IsCurrentUser;
            return terminalSections.Contains(order.FirstTable.Section.RestaurantSection);
        }

        private IOrderInfoItem TryGetOrderInfoItem(Guid orderItemId, Guid orderId)
        {
            IOpenedOrderInfoModel order = TryGetOrder(orderId);
            if (order == null) return null;

            return order.NotDeletedProductsWithCompounds.SingleOrDefault(p => p.Id == orderItemId);
        }

        /// <summary>
        /// Opened orders are searched first; delivery orders are used only when no opened order has
        /// this id.
        /// </summary>
        private IOpenedOrderInfoModel TryGetOrder(Guid orderId)
        {
            var order = ModelFactory.AllOrders.TryGetOpenedOrderInfoById(orderId);
            if (order == null)
            {
                var delivery = deliveries.TryGetById(orderId);
                if (delivery == null) return null;

                order = delivery.OrderInfo;
            }

            return order;
        }

        /// <summary>
        /// SingleOrDefault throws if two models share an order item id, so each collection must
        /// hold at most one model per id.
        /// </summary>
        private ICookedProductModel TryGetCookedProductToRemove(IReadyOrderItem readyOrderItem) =>
            cookedProducts.SingleOrDefault(product => product.OrderItemId == readyOrderItem.OrderItemId);

        private ICookedProductModel TryGetCookedByMistakeProductToRemove(IReadyOrderItem readyOrderItem) =>
            cookedByMistakeProducts.SingleOrDefault(product => product.OrderItemId == readyOrderItem.OrderItemId);

        /// <summary>
        /// Does nothing when the item is not in cookedByMistakeProducts, for example when it was
        /// added to cookedProducts directly.
        /// </summary>
        private void MoveProductToVisibleCollection(Guid orderItemId)
        {
            var cookedProduct = cookedByMistakeProducts.SingleOrDefault(x => x.OrderItemId == orderItemId);

            if (cookedProduct == null)
                return;

            cookedProducts.Add(cookedProduct);
            cookedByMistakeProducts.Remove(cookedProduct);
        }

        /// <summary>
        /// Uses the same split as the constructor: a set CookingStartTime goes to cookedProducts, a
        /// null one to cookedByMistakeProducts.
        /// </summary>
        private void AddOrderItem(IOrderInfoItem orderItemModel)
        {
            if (orderItemModel.CookingStartTime != null)
                cookedProducts.Add(new CookedProductModel(orderItemModel));
            else
                cookedByMistakeProducts.Add(new CookedProductModel(orderItemModel));
        }
        /// <summary>
        /// Plain settable dependency property with default false; nothing in this class sets it.
        /// </summary>
        public bool ShowCookedProductsNotification
        {
            get
            {
                return (bool)GetValue(ShowCookedProductsNotificationProperty);
            }
            set
            {
                SetValue(ShowCookedProductsNotificationProperty, value);
            }
        }

        /// <summary>
        /// Read-only to callers; only the Tracker writes it, through the private key.
        /// </summary>
        public bool CookedProductsContainsDeadProducts
        {
            get
            {
                return (bool)GetValue(CookedProductsContainsDeadProductsProperty);
            }
            private set
            {
                SetValue(CookedProductsContainsDeadProductsPropertyKey, value);
            }
        }
    }
}
