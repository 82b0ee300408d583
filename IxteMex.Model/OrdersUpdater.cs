/*
 * Keeps the shared all-orders model in step with order and document changes and, on the main cash
 * only, applies time-dependent changes to orders every five seconds. The constructor subscribes
 * three handlers and keeps the subscriptions in one composite, so Dispose detaches them all at
 * once. Order events move an order between the opened and closed lists according to its status,
 * document events are added, updated or removed as they come, and the timer handler locks each
 * order that needs a time-dependent change before changing it. Every handler checks the shared
 * disposed flag first and does nothing once Dispose has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Extensions.Rx;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Model.Deliveries;

namespace IxteMex.Model
{
    /// <summary>
    /// Модель обновляющая заказы в соответствии с их жизненным циклом
    /// и системными событиями
    /// </summary>
    internal sealed class OrdersUpdater : IDisposable
    {
        private static IServiceFactory Services { get { return ServiceFactory.Instance; } }
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();
        private readonly IAllOrdersModel allOrdersModel;
        private bool disposed;

        internal OrdersUpdater(IAllOrdersModel allOrdersModel)
        {
            if (allOrdersModel == null)
            {
                throw new ArgumentNullException(nameof(allOrdersModel));
            }
            this.allOrdersModel = allOrdersModel;
            subscriptions.Add(UiFrontEntityChanged<IBaseOrderEntity>.UiDispatcherObservable.Subscribe(e => this.ProcessOrderUpdated(e.Entity, e.EventType)));
            subscriptions.Add(UiFrontEntityChanged<IDocumentEntity>.UiDispatcherObservable.Subscribe(e => this.ProcessDocumentUpdated(e.Entity, e.EventType)));
            // The timer subscription exists only when this cash is the main cash, so on any other
            // cash DoTimeDependentChangesToOrders is never called from here.
            if (Services.MainCash.IsMainCash)
            {
                subscriptions.Add(ModelFactoryBase.Instance.CurrentTime.FiveSecondsNotifications.Subscribe(DoTimeDependentChangesToOrders));
            }
        }

        public void Dispose()
        {
            // The flag is set before the subscriptions are disposed, and each handler returns
            // early when it is set, so an event that arrives after Dispose changes nothing.
            disposed = true;
            subscriptions.Dispose();
        }

        private void ProcessOrderUpdated(IBaseOrderEntity order, EntityEventType eventType)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (disposed)
            {
                return;
            }

            if (order is IDeliveryOrderEntity)
            {
                // доставки обрабатываются всё-равно в Deliveries
                return;
            }

            if (!order.NeedTrackOrder())
            {
                return;
            }

            var orderId = order.Id;
            // On removal the closed list is checked before the opened list, and only one of them
            // is changed; an id found in neither list is ignored.
            if (eventType == EntityEventType.Removed)
            {
                if (allOrdersModel.ClosedOrdersContainsId(orderId))
                {
                    allOrdersModel.RemoveClosedOrder(orderId);
                }
                else if (allOrdersModel.OpenedOrdersContainsId(orderId))
                {
                    allOrdersModel.RemoveOpenedOrder(orderId);
                }
            }
            else
            {
                // The update is handled only if another terminal changed the order last, or if
                // this instance is the very object held in FrontEntities; with interface-typed
                // operands, == compares references.
                var needProccessUpsateOrder = order.IsLastChangedByOtherTerminal() || order == Services.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
                if (needProccessUpsateOrder)
                {
                    if (!order.Status.IsOpenStatus() && allOrdersModel.OpenedOrdersContainsId(orderId))
                    {
                        allOrdersModel.RemoveOpenedOrder(orderId);
                    }
                    if (!order.Status.IsClosedStatus() && allOrdersModel.ClosedOrdersContainsId(orderId))
                    {
                        allOrdersModel.RemoveClosedOrder(orderId);
                    }
                    if (order.Status.IsOpenStatus())
                    {
                        allOrdersModel.AddOrUpdateOrder(order);
                    }
                    else if (order.Status.IsClosedStatus())
                    {
                        allOrdersModel.AddOrUpdateClosedOrder(order);
                    }
                }
            }
        }

        private void ProcessDocumentUpdated(IDocumentEntity document, EntityEventType eventType)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (disposed)
            {
                return;
            }

            // Every event type other than Removed, whether an add or a change, goes to
            // AddOrUpdateDocument.
            if (eventType != EntityEventType.Removed)
            {
                allOrdersModel.AddOrUpdateDocument(document);
            }
            else
            {
                allOrdersModel.RemoveDocument(document);
            }
        }

        private void DoTimeDependentChangesToOrders(DateTime now)
        {
            if (disposed)
            {
                return;
            }

            // Collects delivery orders and opened orders not billed yet (new or cooking items: delayed
            // prints, cooking to complete, running time services). Deliveries without order info are
            // skipped.
            List<Guid> ordersIds = ((DeliveriesListModel)ModelFactoryBase.Instance.Deliveries).AllDeliveryInfos
                .Select(delivery => delivery.OrderInfo)
                .Where(order => order != null)
                .Concat(allOrdersModel.OpenedOrders)
                .Where(order => (order.State & (TableServiceState.New | TableServiceState.CookingStates)) > 0)
                .Select(order => order.Id)
                .ToList();

            // The orders are fetched again by id from FrontEntities, and only those that the
            // orders service says need a change at this moment are kept.
            List<IBaseOrderEntity> orders = Services.FrontEntities
                .TryGetByIds<IBaseOrderEntity>(ordersIds)
                .Where(order => Services.Orders.TimeDependentChangesToOrderRequired(order, now))
                .ToList();

            // The automatic-operations user is looked up once per tick and passed as the user for
            // every order changed in this pass.
            var automaticUser = ServiceFactory.Instance.ServerEntities.Get<Brarovo.CashServer.Services.Data.IUser>(PredefinedGuids.USER_AUTOMATIC_OPERATIONS.Id);
            foreach (var order in orders)
            {
                using (var lockHolder = order.GetNewLockSilent())
                {
                    // An order whose lock fails is skipped for this tick; the id list is rebuilt
                    // on every tick, so the order is checked again five seconds later.
                    if (!lockHolder.IsSuccessLock)
                    {
                        continue;
                    }

                    Services.Orders.DoTimeDependentChangesAndPrintDelayedItems(
                        order.CreateBuilder(),
                        now,
                        true,
                        lockHolder.LockedObjects,
                        automaticUser);
                }
            }
        }
    }
}
