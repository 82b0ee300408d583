/*
 * Relays cash-server events to plugins written against the V6 API. Plugins register callbacks
 * through the Subscribe methods, which store each callback with its plugin host in a per-event
 * concurrent collection. The host then calls the On and Notify methods, which project host
 * entities into V6 objects with Projector and run every stored callback through the generic
 * CallListeners funnel. That funnel logs each call, keeps the results that pass a filter, and
 * removes any subscription whose handler lets an exception escape. Screen changes and bill
 * cancellations are pushed through Rx subjects instead, and host events with no V6 subscription
 * answer with fixed empty or false results.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Customers;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using IxteMex.Api.Common;
using IxteMexApiV6::IxteMex.Api.Data.Cheques;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Screens;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV6::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using Brarovo.Framework.Common;
using IOrder = IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder;
using IDeletionMethod = IxteMexApiV6::IxteMex.Api.Data.Orders.IDeletionMethod;
using IOrderCookingItem = IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCookingItem;
using IOrderRootItem = IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderRootItem;
using IOrderModifierItem = IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderModifierItem;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using IApiPointOfSale = IxteMexApiV6::IxteMex.Api.Data.Organization.IPointOfSale;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using Projector = IxteMex.Api.V6.Data.Projector;
using IViewManager = IxteMexApiV6::IxteMex.Api.UI.IViewManager;
using BillCheque = IxteMexApiV6::IxteMex.Api.Data.Cheques.BillCheque;

namespace IxteMex.Api.V6
{
    // V6's contract types whose names V10's global contract also declares in the enclosing IxteMex.Api.
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService;
    using IReceiptPrinter = IxteMexApiV6::IxteMex.Api.V6.IReceiptPrinter;

    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// Screen notifications call OnNext only while HasObservers is true, so the Projector work
        /// behind an edit or pay screen is skipped when nobody is listening.
        /// </summary>
        private readonly Subject<IScreen> screenChanged;
        /// <summary>
        /// Unlike screenChanged, this subject is pushed unconditionally; a Subject with no
        /// observers simply drops the value.
        /// </summary>
        private readonly Subject<IOrder> orderBillCancelled;
        /// <summary>
        /// Each collection below holds the callbacks for one event, each paired with the plugin
        /// that registered it. An entry leaves its collection when the disposable returned by
        /// Subscribe is disposed, or when CallListeners catches an exception from its handler.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IViewManager>>> cafeSessionOpeningSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IViewManager>>> cafeSessionClosingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IApiPointOfSale, IOperationService, IViewManager>>> navigatingToPaymentScreenSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager>>> beforeServiceChequeSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IOperationService, IViewManager>>> serviceChequePrintedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IViewManager>>> beforeOrderBillSubscriptions;
        /// <summary>
        /// Funcs rather than actions: each plugin returns cheque text for an order id, and
        /// OnBillChequePrinting drops null returns before mapping the rest.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, BillCheque>>> billChequePrintingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, CashCheque>>> cashChequePrintingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder>>> orderStorningSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<Guid, Guid[]>>> orderSplitByCashRegistersSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IViewManager>>> beforeDeletePrintedItemSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IViewManager>>> beforeDeleteOrderSubscriptions;

        /// <summary>
        /// Every collection starts empty, so every Has*Handlers property backed by a Count reports
        /// false until a plugin subscribes.
        /// </summary>
        public NotificationsProvider()
        {
            screenChanged = new Subject<IScreen>();
            orderBillCancelled = new Subject<IOrder>();
            cafeSessionOpeningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IViewManager>>>();
            cafeSessionClosingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IReceiptPrinter, IViewManager>>>();
            navigatingToPaymentScreenSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IApiPointOfSale, IOperationService, IViewManager>>>();
            beforeServiceChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager>>>();
            serviceChequePrintedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IOperationService, IViewManager>>>();
            beforeOrderBillSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IViewManager>>>();
            billChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, BillCheque>>>();
            cashChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableFunc<Guid, CashCheque>>>();
            orderStorningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder>>>();
            orderSplitByCashRegistersSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<Guid, Guid[]>>>();
            beforeDeletePrintedItemSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IViewManager>>>();
            beforeDeleteOrderSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<RemotableAction<IOrder, IViewManager>>>();
        }

        /// <summary>
        /// The subject is exposed only as IObservable, so outside code can subscribe but cannot
        /// push screens.
        /// </summary>
        public IObservable<IScreen> ScreenChanged => screenChanged;

        /// <summary>
        /// This is the catch-all notification; most screen notifications below delegate here and
        /// send a fresh UnknownScreen carrying no data.
        /// </summary>
        public void NotifyOnUnknownScreenChanged()
        {
            if (screenChanged.HasObservers)
            {
                screenChanged.OnNext(new IxteMexApiV6::IxteMex.Api.Data.Screens.UnknownScreen());
            }
        }

        public void NotifyOnOrderEditScreenChanged(ICommonOrderEntity order)
        {
            if (screenChanged.HasObservers)
            {
                // A new Projector is built per notification, and only when there is an observer,
                // so the order is projected at most once per call.
                screenChanged.OnNext(new IxteMexApiV6::IxteMex.Api.Data.Screens.OrderEditScreen { Order = new Projector().CreateFrom(order) });
            }
        }

        public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity order, PaymentSplitMode paymentSplitMode)
        {
            if (screenChanged.HasObservers)
            {
                screenChanged.OnNext(new IxteMexApiV6::IxteMex.Api.Data.Screens.OrderPayScreen { Order = new Projector().CreateFrom(order) });
            }
        }

        /// <summary>
        /// Subscribers see this screen, like every other screen routed to
        /// NotifyOnUnknownScreenChanged, as a plain UnknownScreen and cannot tell these screens
        /// apart.
        /// </summary>
        public void NotifyOnAdditionalOperationsScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnClosedOrderScreenChanged(ICommonOrderEntity order)
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnDeliveryOrderEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnDeliveryClientEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer)
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnOpenCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnCloseCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnLockScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnOpenOrdersScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnClosedOrdersScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnPreliminaryOrdersScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnDocumentsScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnSectionSchemaScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnOrdersByTablesScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnOrdersByWaiterScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnTabsByWaiterScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnDeliveriesScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public void NotifyOnReservesScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        public IObservable<IOrder> OrderBillCancelled => orderBillCancelled;

        /// <summary>
        /// The null check runs before projection, so a null order throws even when no observer is
        /// attached; user is not part of the pushed IOrder.
        /// </summary>
        public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder, IUser user)
        {
            if (baseOrder == null)
            {
                throw new ArgumentNullException(nameof(baseOrder));
            }

            orderBillCancelled.OnNext(new Projector().CreateFrom(baseOrder));
        }

        /// <summary>
        /// Every listener shares one PluginPrinter and one view manager. Both are disposed once all
        /// listeners have returned, so anything a plugin keeps from them refers to disposed objects
        /// afterwards.
        /// </summary>
        public void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The action overload of CallListeners discards results; a throwing handler is
                // logged and unsubscribed, and the remaining handlers still run.
                CallListeners(cafeSessionOpeningSubscriptions, "CafeSessionOpening", s => s.Listener.Invoke(printer, viewManager));
            }
        }

        /// <summary>
        /// Each call adds a separate entry, so the same callback subscribed twice is invoked twice;
        /// disposing the returned handle removes only its own entry.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionOpening(RemotableAction<IReceiptPrinter, IViewManager> callback, IPluginHost plugin)
        {
            return Subscribe(cafeSessionOpeningSubscriptions, callback, plugin);
        }

        public IDisposable SubscribeOnCafeSessionClosing(RemotableAction<IReceiptPrinter, IViewManager> callback, IPluginHost plugin)
        {
            return Subscribe(cafeSessionClosingSubscriptions, callback, plugin);
        }

        public void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallListeners(cafeSessionClosingSubscriptions, "CafeSessionClosing", s => s.Listener.Invoke(printer, viewManager));
            }
        }

        public IDisposable SubscribeOnNavigatingToPaymentScreen(RemotableAction<IOrder, IApiPointOfSale, IOperationService, IViewManager> callback, IPluginHost plugin)
        {
            return Subscribe(navigatingToPaymentScreenSubscriptions, callback, plugin);
        }

        /// <summary>
        /// Always returns true, whatever the listeners do. The view manager here is built directly,
        /// not through GetViewManagerOrNull, and only the order id is passed on, so each listener
        /// gets the order fetched and projected again at its turn.
        /// </summary>
        public bool OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, IPointOfSale pointOfSale, ILockedObjectsToken token, Action<string> changeProgressBarMessage, PaymentScreenContext context)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                CallListeners(navigatingToPaymentScreenSubscriptions, "NavigatingToPaymentScreen", ExtensionPoints.NavigatingToPaymentScreen, baseOrder.Id, pointOfSale, token, (s, order, apiPointOfSale, operationService) => s.Listener.Invoke(order, apiPointOfSale, operationService, viewManager));
            }

            return true;
        }

        /// <summary>
        /// Lets the caller skip the whole notification, including building the view manager, when
        /// no plugin has subscribed.
        /// </summary>
        public bool HasNavigatingToPaymentScreenHandlers => navigatingToPaymentScreenSubscriptions.Count > 0;

        /// <summary>
        /// Returns cancellation messages from the plugins; an empty result means none objected. The
        /// early exit avoids projecting items when nobody listens.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (beforeServiceChequeSubscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }

            var projector = new Projector();
            // Only top-level entries of baseOrder.Items are matched against orderItemsId, and
            // projections that are not IOrderCookingItem are dropped by OfType. For example, if
            // four ids are given and two match top-level items but one of those projects to
            // another type, listeners get a one-element array.
            IOrderCookingItem[] rootItems = baseOrder.Items.Where(i => orderItemsId.Contains(i.Id)).Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder])).OfType<IOrderCookingItem>().ToArray();
            using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The same projector goes to the order overload, so the order and its items come
                // from one Projector instance and share its OrdersPrices and OrdersDiscounts
                // lookups.
                return CallListeners(beforeServiceChequeSubscriptions, "BeforeServiceCheque", baseOrder, (subscription, order) => subscription.Listener.Invoke(order, rootItems, viewManager), projector);
            }
        }

        public IDisposable SubscribeOnBeforeServiceCheque(RemotableAction<IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager> callback, IPluginHost plugin)
        {
            return Subscribe(beforeServiceChequeSubscriptions, callback, plugin);
        }

        public IDisposable SubscribeOnServiceChequePrinted(RemotableAction<IOrder, IOperationService, IViewManager> callback, IPluginHost plugin)
        {
            return Subscribe(serviceChequePrintedSubscriptions, callback, plugin);
        }

        /// <summary>
        /// Each listener gets the order re-read by id and its own OperationService for
        /// ServiceChequePrinted, disposed as soon as that listener returns.
        /// </summary>
        public void OnServiceChequePrinted(IBaseOrderEntity baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallListeners(serviceChequePrintedSubscriptions, "ServiceChequePrinted", ExtensionPoints.ServiceChequePrinted, baseOrder.Id, token, (s, order, operationService) => s.Listener.Invoke(order, operationService, viewManager));
            }
        }

        public bool HasServiceChequePrintedHandlers => serviceChequePrintedSubscriptions.Count > 0;

        /// <summary>
        /// Only orders in status NEW are offered to plugins; any other status returns an empty list
        /// without projecting anything or calling any listener.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity baseOrder, IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (baseOrder.Status != OrderStatus.NEW)
            {
                return Array.Empty<string>();
            }

            using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // With no subscribers, the order overload returns an empty list before any
                // projection is done.
                return CallListeners(beforeOrderBillSubscriptions, "BeforeOrderBill", baseOrder, (subscription, order) => subscription.Listener.Invoke(order, viewManager));
            }
        }

        public IDisposable SubscribeOnBeforeOrderBill(RemotableAction<IOrder, IViewManager> callback, IPluginHost plugin)
        {
            return Subscribe(beforeOrderBillSubscriptions, callback, plugin);
        }

        public bool HasBeforeOrderBillHandlers => beforeOrderBillSubscriptions.Count > 0;

        public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, BillCheque> callback, IPluginHost plugin)
        {
            return Subscribe(billChequePrintingSubscriptions, callback, plugin);
        }

        /// <summary>
        /// Each plugin may return a BillCheque or null. For example, with three plugins where one
        /// returns null and one throws, the result holds one ChequeExtensions, and the throwing
        /// plugin is unsubscribed.
        /// </summary>
        public IReadOnlyCollection<ChequeExtensions> OnBillChequePrinting(Guid orderId)
        {
            return CallListeners(billChequePrintingSubscriptions, "BillChequePrinting", s => s.Listener.Invoke(orderId),
                cheque => cheque != null).Select(x => new ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter)).ToList();
        }

        public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, CashCheque> callback, IPluginHost plugin)
        {
            return Subscribe(cashChequePrintingSubscriptions, callback, plugin);
        }

        /// <summary>
        /// The non-null CashCheque results are split into two parallel sequences, before and after
        /// parts, both in the order the listeners were called.
        /// </summary>
        public CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId)
        {
            var before = CallListeners(cashChequePrintingSubscriptions, "CashChequePrinting",
                s => s.Listener.Invoke(orderId), cheque => cheque != null);

            return new CashRegisterChequeExtensions(before.Select(x => x.BeforeCheque), before.Select(x => x.AfterCheque));
        }

        public bool HasCashChequePrintingHandlers => cashChequePrintingSubscriptions.Count > 0;

        public IDisposable SubscribeOnOrderStorning(RemotableAction<IOrder> callback, IPluginHost plugin)
        {
            return Subscribe(orderStorningSubscriptions, callback, plugin);
        }

        /// <summary>
        /// baseOrder is checked before the subscriber count, so a null order throws even when no
        /// plugin listens; newOrderId and user are not passed to plugins.
        /// </summary>
        public void OnOrderStorned(IBaseOrderEntity baseOrder, Guid newOrderId, IUser user)
        {
            if (baseOrder == null)
            {
                throw new ArgumentNullException(nameof(baseOrder));
            }

            if (orderStorningSubscriptions.Count == 0)
            {
                return;
            }

            // Projected once and shared by every listener, unlike the id-based overloads, which
            // project afresh per listener.
            var order = new Projector().CreateFrom(baseOrder);
            CallListeners(orderStorningSubscriptions, "OrderStorning", s => s.Listener.Invoke(order));
        }

        public IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback, IPluginHost plugin)
        {
            return Subscribe(orderSplitByCashRegistersSubscriptions, callback, plugin);
        }

        /// <summary>
        /// newOrderIds is validated up front, even when no plugin has subscribed.
        /// </summary>
        public void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] newOrderIds, IUser user)
        {
            if (newOrderIds == null)
            {
                throw new ArgumentNullException(nameof(newOrderIds));
            }

            // Listeners receive only ids: the source order id and the same newOrderIds array
            // reference for every listener.
            CallListeners(orderSplitByCashRegistersSubscriptions, "OrderSplitByCashRegisters", s => s.Listener.Invoke(baseOrder.Id, newOrderIds));
        }

        public bool HasBeforeDeletePrintedItemsHandlers => beforeDeletePrintedItemSubscriptions.Count > 0;

        /// <summary>
        /// Returns cancellation messages; an empty list means the deletion may proceed. Both item
        /// arrays are built only after confirming that a handler exists.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeletePrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IOrderDeletionMethod deletionMethod, IUser user, Action<string> changeProgressBarMessage)
        {
            if (!HasBeforeDeletePrintedItemsHandlers)
            {
                return Array.Empty<string>();
            }

            var projector = new Projector();
            IDeletionMethod apiDeletionMethod = projector.CreateFrom(deletionMethod);
            // Root items are searched only among top-level entries of baseOrder.Items and are not
            // type-filtered, unlike OnBeforeServiceCheque.
            IOrderRootItem[] deletingRootItems = baseOrder.Items.Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder])).ToArray();
            // Modifiers are searched across the whole item tree, including children, and filtered
            // to IChoiceBindingEntry. One id set feeds both arrays, so a selection of one dish id
            // plus one modifier id gives one root item and one modifier item.
            IOrderModifierItem[] deletingModifierItems = baseOrder.Items.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                .Where(i => orderItemsId.Contains(i.Id)).Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder])).ToArray();
            using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The projector that built the items is reused, so the order and its items share
                // one Projector instance.
                return CallListeners(beforeDeletePrintedItemSubscriptions, "BeforeDeletePrintedItem", baseOrder,
                    (subscription, order) => subscription.Listener.Invoke(order, deletingRootItems, deletingModifierItems, apiDeletionMethod, viewManager), projector);
            }
        }

        public IDisposable SubscribeOnBeforeDeletePrintedItems(RemotableAction<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IViewManager> callback, IPluginHost plugin)
        {
            return Subscribe(beforeDeletePrintedItemSubscriptions, callback, plugin);
        }

        /// <summary>
        /// Unlike OnBeforeOrderBill, there is no status filter: any order is offered to the
        /// listeners, and a listener's OperationCanceledException message becomes a returned
        /// message.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeleteOrder(IBaseOrderEntity baseOrder, IUser user, Action<string> changeProgressBarMessage)
        {
            using (PluginViewManager viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallListeners(beforeDeleteOrderSubscriptions, "BeforeDeleteOrder", baseOrder, (subscription, order) => subscription.Listener.Invoke(order, viewManager));
            }
        }

        public IDisposable SubscribeOnBeforeDeleteOrder(RemotableAction<IOrder, IViewManager> callback, IPluginHost plugin)
        {
            return Subscribe(beforeDeleteOrderSubscriptions, callback, plugin);
        }

        /// <summary>
        /// There is no subscription list for this event: the method does nothing, and
        /// HasPaymentScreenUpdatedHandlers is fixed at false, so callers that check it first never
        /// call it.
        /// </summary>
        public void OnPaymentScreenUpdated(IBaseOrderEntity baseOrder, PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
        {
        }

        public bool HasPaymentScreenUpdatedHandlers => false;

        /// <summary>
        /// Reports false, meaning no plugin handled the scan, and the matching Has property stays
        /// false; the card-slide hook below behaves the same way.
        /// </summary>
        public bool OnOrderEditBarcodeScanned(string barcode, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return false;
        }

        public bool HasOrderEditBarcodeScannedHandlers => false;

        public bool OnOrderEditCardSlided(CardInputResult card, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return false;
        }

        public bool HasOrderEditCardSlidedHandlers => false;

        /// <summary>
        /// No point of sale is ever supplied for a bill cheque here; callers get an empty
        /// collection.
        /// </summary>
        public IReadOnlyCollection<IPointOfSale> OnBillChequePosResolving(IBaseOrderEntity order, bool isStorno)
        {
            return Array.Empty<IPointOfSale>();
        }

        public bool HasBillChequePosResolvingHandlers => false;

        /// <summary>
        /// An empty collection means no plugin objected to the cheque, so the host continues as if
        /// no plugin were subscribed.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDoCheque(Guid orderId, IReadOnlyCollection<IPaymentItem> paymentItems, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Culture changes are accepted and ignored; nothing here depends on culture.
        /// </summary>
        public void OnCurrentCultureChanged((CultureInfo currentCulture, CultureInfo currentUICulture) culture)
        {
        }

        public bool HasBeforeDoChequeHandlers => false;

        public bool HasBeforeAddOrderItemsHandlers => false;

        public IReadOnlyCollection<string> OnBeforeAddOrderItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IUser user, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        public bool HasBeforeDeleteNonPrintedItemsHandlers => false;

        public IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IUser user, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        public bool HasBeforeOrganizationDetailsEditedHandlers => false;

        public bool OnBeforeOrganizationDetailsEditedHasErrors(IBaseOrderEntity baseOrder, Action<string> changeProgressBarMessage)
        {
            return false;
        }

        public bool HasBeforePaymentAddedHandlers => false;

        public IReadOnlyCollection<string> OnBeforePaymentAdded(IPaymentItem paymentItem, IBaseOrder order, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        public bool HasBeforeProceedOrderPaymentHandlers => false;

        public bool OnBeforeProceedOrderPaymentHasErrors(Guid baseOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return false;
        }

        public IReadOnlyCollection<string> OnChildOrderCreated(Guid parentOrderId, Guid childOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        public bool HasChildOrderCreatedHandlers => false;

        /// <summary>
        /// The following notification hooks have no subscribers here and return without doing
        /// anything.
        /// </summary>
        public void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds)
        {
        }

        public void NotifyConnectionToMainTerminalChanged(bool isConnected)
        {
        }

        public void NotifyPastOrderStorned(StornedPastOrderInfo order)
        {
        }

        /// <summary>
        /// No invoice text is added by plugins; the host receives an empty set of extensions.
        /// </summary>
        public IReadOnlyCollection<ChequeExtensions> OnDocumentInvoicePrinting(IDocument document)
        {
            return Array.Empty<ChequeExtensions>();
        }

        public void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId)
        {
        }

        /// <summary>
        /// Both e-invoice Has properties are false, so a caller that requires exactly one handler
        /// finds none here.
        /// </summary>
        public bool HasGetEInvoiceNumberHandlers => false;

        public bool HasExactlyOneGetEInvoiceNumberHandler => false;

        /// <summary>
        /// Returns no results, consistent with HasGetEInvoiceNumberHandlers being false.
        /// </summary>
        public IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(Guid orderId, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<GetEInvoiceNumberResult>();
        }

        public bool HasConfirmEInvoiceNumberProcessedHandlers => false;

        public bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler => false;

        /// <summary>
        /// Reports false for every order id and outcome; no plugin is consulted.
        /// </summary>
        public bool OnConfirmEInvoiceNumberProcessed(Guid orderId, bool isEInvoiceNumberSuccessfullyProcessed)
        {
            return false;
        }

        public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => false;

        public IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(Guid orderId, IReadOnlyCollection<(Guid, decimal)> returnOrderItemIdsWithAmounts, Guid removalTypeId)
        {
            return Array.Empty<string>();
        }

        public bool HasRemovalTypeSelectedHandlers => false;

        public IReadOnlyCollection<string> OnRemovalTypeSelected(Guid orderId, Guid removalTypeId)
        {
            return Array.Empty<string>();
        }

        public bool HasCardScanningHandlers => false;

        public void OnCardScanning()
        {
        }

        public bool HasCardScanningFailedHandlers => false;

        public void OnCardScanningFailed()
        {
        }

        public bool HasCardScannedHandlers => false;

        /// <summary>
        /// Card data is never claimed by a plugin here; returning false leaves handling to the
        /// host.
        /// </summary>
        public bool OnCardScanned(string data, Brarovo.Framework.Common.CardProcessor.ReaderDeviceType deviceType)
        {
            return false;
        }

        public bool HasBeforeOrderBillWithOrderIdHandlers => false;

        /// <summary>
        /// The id-based bill hook is not offered to plugins; the entity-based OnBeforeOrderBill
        /// above is the one that reaches V6 subscribers.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(Guid orderId, IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        public bool HasBeforeDeliverySendHandlers => false;

        public IReadOnlyCollection<string> OnBeforeDeliverySend(IDeliveryOrderEntity order, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Each listener gets a fresh Projector, its own read of the order by id, a projected point
        /// of sale, and an OperationService tied to that listener's plugin, the extension point and
        /// the lock token. The service is disposed when the handler returns, and any exception
        /// reaches the funnel, which unsubscribes the plugin.
        /// </summary>
        private static void CallListeners<TListener>(ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions, string eventName, ExtensionPoints extensionPoints, Guid orderId, IPointOfSale pointOfSale, ILockedObjectsToken token, Action<Subscription<TListener>, IOrder, IApiPointOfSale, IOperationService> invoke) where TListener : class
        {
            CallListeners(subscriptions, eventName, subscription =>
            {
                var projector = new Projector();
                IBaseOrderEntity order = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
                IOrder apiOrder = projector.CreateFrom(order);
                IApiPointOfSale apiPointOfSale = projector.CreateFrom(pointOfSale);
                using (var operationService = new OperationService(subscription.Plugin, extensionPoints, token, false))
                {
                    invoke(subscription, apiOrder, apiPointOfSale, operationService);
                }
            });
        }

        /// <summary>
        /// Same per-listener pattern as the overload above, without the point of sale; the order is
        /// re-read from FrontEntities for every listener rather than once per event.
        /// </summary>
        private static void CallListeners<TListener>(ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions, string eventName, ExtensionPoints extensionPoints, Guid orderId, ILockedObjectsToken token, Action<Subscription<TListener>, IOrder, IOperationService> invoke) where TListener : class
        {
            CallListeners(subscriptions, eventName, subscription =>
            {
                IBaseOrderEntity order = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
                IOrder apiOrder = new Projector().CreateFrom(order);
                using (var operationService = new OperationService(subscription.Plugin, extensionPoints, token, false))
                {
                    invoke(subscription, apiOrder, operationService);
                }
            });
        }

        /// <summary>
        /// Wraps an action as a function that returns Unit.Default so the generic funnel can be
        /// reused; the collected Unit values are discarded.
        /// </summary>
        private static void CallListeners<TListener>(ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions, string eventName, Action<Subscription<TListener>> invoke) where TListener : class
        {
            CallListeners(subscriptions, eventName, subscription =>
            {
                invoke(subscription);
                return Unit.Default;
            });
        }

        /// <summary>
        /// The order is projected once, after the empty check, and shared by every listener. A
        /// handler that throws OperationCanceledException is logged, keeps its subscription, and
        /// contributes its message; success returns null, and the filter drops null and empty
        /// messages. Other exceptions reach the funnel, which unsubscribes that plugin and records
        /// no message. For example, with three plugins where one cancels with "Closed", one
        /// succeeds and one throws, the result is just "Closed".
        /// </summary>
        private static IReadOnlyCollection<string> CallListeners<TListener>(ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions, string eventName, IBaseOrderEntity baseOrder, Action<Subscription<TListener>, IOrder> invoke, Projector? projector = null) where TListener : class
        {
            if (subscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }

            var order = (projector ?? new Projector()).CreateFrom(baseOrder);
            return CallListeners(subscriptions, eventName, subscription =>
            {
                try
                {
                    invoke(subscription, order);
                    return null;
                }
                catch (OperationCanceledException ex)
                {
                    Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);
                    return ex.Message;
                }
            }, cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Every overload ends here. The arguments are validated, then the listeners are invoked
        /// one at a time in the order the collection enumerates them, each call wrapped in begin
        /// and end debug logs. Only results from calls that return normally and pass the optional
        /// filter are collected.
        /// </summary>
        private static IReadOnlyCollection<TResult> CallListeners<TListener, TResult>(ReadOptimizedConcurrentCollection<Subscription<TListener>> subscriptions, string eventName, Func<Subscription<TListener>, TResult> invoke, Func<TResult, bool>? filter = null) where TListener : class
        {
            if (subscriptions == null)
            {
                throw new ArgumentNullException(nameof(subscriptions));
            }

            if (eventName == null)
            {
                throw new ArgumentNullException(nameof(eventName));
            }

            if (invoke == null)
            {
                throw new ArgumentNullException(nameof(invoke));
            }

            var results = new List<TResult>();
            foreach (Subscription<TListener> subscription in subscriptions)
            {
                try
                {
                    Log.DebugFormat("Begin calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);
                    TResult result = invoke(subscription);
                    Log.DebugFormat("End calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);
                    // A null filter keeps every result, including nulls and default values.
                    if (filter == null || filter(result))
                    {
                        results.Add(result);
                    }
                }
                catch (Exception ex)
                {
                    Log.WarnFormat("Exception in “{0}” plugin's handler for “{1}”: {2}", subscription.Plugin.Name, eventName, ex);
                    // The failing plugin gets no further calls for this event until it subscribes
                    // again; the loop continues with the remaining subscriptions.
                    subscriptions.Remove(subscription);
                }
            }

            return results;
        }

        /// <summary>
        /// A null listener throws here, and a null plugin throws in the Subscription constructor;
        /// both happen before anything is added. The removal disposable is registered with the
        /// plugin through AddResource and returned to it wrapped in RemotableDisposable.
        /// </summary>
        private static IDisposable Subscribe<TListener>(ReadOptimizedConcurrentCollection<Subscription<TListener>> listeners, TListener listener, IPluginHost plugin) where TListener : class
        {
            if (listener == null)
            {
                throw new ArgumentNullException(nameof(listener));
            }

            var subscription = new Subscription<TListener>(listener, plugin);
            listeners.Add(subscription);
            IDisposable disposable = Disposable.Create(() => { listeners.Remove(subscription); });
            plugin.AddResource(disposable);
            return new RemotableDisposable(disposable);
        }

        /// <summary>
        /// With no progress-bar callback, listeners receive a null IViewManager; the using
        /// statements in callers accept null without disposing anything.
        /// </summary>
        private static PluginViewManager? GetViewManagerOrNull(Action<string>? changeProgressBarMessage)
        {
            if (changeProgressBarMessage != null)
            {
                return new PluginViewManager(changeProgressBarMessage);
            }

            return null;
        }

        /// <summary>
        /// Pairs a callback with the plugin that registered it; Plugin supplies the name used in
        /// log lines and the owner passed to OperationService.
        /// </summary>
        private sealed class Subscription<TListener> where TListener : class
        {
            public Subscription(TListener listener, IPluginHost plugin)
            {
                if (listener == null)
                {
                    throw new ArgumentNullException(nameof(listener));
                }

                if (plugin == null)
                {
                    throw new ArgumentNullException(nameof(plugin));
                }

                Listener = listener;
                Plugin = plugin;
            }

            public TListener Listener { get; }
            public IPluginHost Plugin { get; }
        }

        /// <summary>
        /// One logger shared by every static CallListeners overload.
        /// </summary>
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<NotificationsProvider>();
    }
}
