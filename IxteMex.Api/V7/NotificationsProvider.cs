extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Xml.Linq;
using AdvancedRpcLib.Extra;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Api;
using IxteMexApiV7::IxteMex.Api;
using IxteMexApiV7::IxteMex.Api.Data.Cheques;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Screens;
using IxteMex.Api.Ipc;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.OperationContexts;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Data.Screens;
using IxteMex.Api.V7.Extensions;
using IxteMex.Api.V7.OperationContexts;
using log4net;
using UnknownScreen = IxteMex.Api.V7.Data.Screens.UnknownScreen;
using IUser = IxteMexApiV7::IxteMex.Api.Data.Security.IUser;
using IPointOfSale = IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale;
using PaymentScreenUpdatedContext = IxteMexApiV7::IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext;
using BillCheque = IxteMexApiV7::IxteMex.Api.Data.Cheques.BillCheque;
using PaymentSplitMode = Brarovo.CashServer.Services.Data.PaymentSplitMode;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;
    /// <summary>
    ///     Предоставляет уведомления прикладным плагинам о действиях пользователя.
    /// </summary>
    internal sealed class NotificationsProvider : INotificationsProvider
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<NotificationsProvider>();

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>> cafeSessionOpeningSubscriptions = new();

        public bool HasCafeSessionOpeningHandlers => cafeSessionOpeningSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>> cafeSessionClosingSubscriptions = new();

        public bool HasCafeSessionClosingHandlers => cafeSessionClosingSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>>> navigatingToPaymentScreenSubscriptions = new();

        public bool HasNavigatingToPaymentScreenHandlers => navigatingToPaymentScreenSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(PaymentScreenUpdatedContext, IViewManager)>>> paymentScreenUpdatedSubscriptions = new();

        public bool HasPaymentScreenUpdatedHandlers => paymentScreenUpdatedSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager)>>> beforeServiceChequeSubscriptions = new();

        public bool HasBeforeServiceChequeHandlers => beforeServiceChequeSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IOperationService, IViewManager)>>> serviceChequePrintedSubscriptions = new();

        public bool HasServiceChequePrintedHandlers => serviceChequePrintedSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IUser, IOperationService, IViewManager)>>> beforeOrderBillSubscriptions = new();

        public bool HasBeforeOrderBillHandlers => beforeOrderBillSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, BillCheque>>> billChequePrintingSubscriptions = new();

        public bool HasBillChequePrintingHandlers => billChequePrintingSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, CashCheque>>> cashChequePrintingSubscriptions = new();

        public bool HasCashChequePrintingHandlers => cashChequePrintingSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, Guid, IUser)>>> orderStornedSubscriptions = new();

        public bool HasOrderStornedHandlers => orderStornedSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, Guid[], IUser)>>> orderSplittedByCashRegistersSubscriptions = new();

        public bool HasOrderSplittedByCashRegistersHandlers => orderSplittedByCashRegistersSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)>>> beforeDeletePrintedItemsSubscriptions = new();

        public bool HasBeforeDeletePrintedItemsHandlers => beforeDeletePrintedItemsSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>>> beforeDeleteNonPrintedItemsSubscriptions = new();

        public bool HasBeforeDeleteNonPrintedItemsHandlers => beforeDeleteNonPrintedItemsSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IUser, IViewManager)>>> beforeDeleteOrderSubscriptions = new();

        public bool HasBeforeDeleteOrderHandlers => beforeDeleteOrderSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string, IOrder, IOperationService, IViewManager), bool>>> orderEditBarcodeScannedSubscriptions = new();

        public bool HasOrderEditBarcodeScannedHandlers => orderEditBarcodeScannedSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(CardInputDialogResult, IOrder, IOperationService, IViewManager), bool>>> orderEditCardSlidedSubscriptions = new();

        public bool HasOrderEditCardSlidedHandlers => orderEditCardSlidedSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IOrder, bool), IPointOfSale>>> billChequePosResolvingSubscriptions = new();

        public bool HasBillChequePosResolvingHandlers => billChequePosResolvingSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IOperationService, IViewManager)>>> beforeDoChequeSubscriptions = new();

        public bool HasBeforeDoChequeHandlers => beforeDoChequeSubscriptions.Count > 0;

        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo, CultureInfo)>>> currentCultureChangedSubscriptions = new();

        public bool HasCurrentCultureChangedHandlers => currentCultureChangedSubscriptions.Count > 0;

        /// <summary>
        /// Pairs a handler with the plugin that owns it, so log messages can name the plugin and
        /// failures can remove that plugin's entry. Both values are required. The same handler
        /// subscribed twice produces two separate entries.
        /// </summary>
        private sealed class Subscription<THandler>
        {
            public Subscription(THandler handler, IPluginHost plugin)
            {
                if (handler is null)
                    throw new ArgumentNullException(nameof(handler));
                if (plugin is null)
                    throw new ArgumentNullException(nameof(plugin));

                Handler = handler;
                Plugin = plugin;
            }

            public THandler Handler { get; }

            public IPluginHost Plugin { get; }
        }

        /// <summary>
        /// Set when the delivery client edit screen is entered. It suppresses the very next
        /// delivery order edit notification, which would otherwise fire when returning from client
        /// editing. Any other screen notification clears it.
        /// </summary>
        private bool isOnDeliveryClientEditScreen;
        private readonly Subject<IScreen> screenChanged = new Subject<IScreen>();

        public NotificationsProvider()
        {
        }

        /// <summary>
        ///     Occurs when the screen has been changed.
        /// </summary>
        public IObservable<IScreen> ScreenChanged => screenChanged;

        #region Notification initiators

        /// <summary>
        ///     Sends notifications about the change of the screen if someone is subscribed to them.
        ///     Used to avoid frequent notifications about the change of screens on Delivery client edit screen.
        /// </summary>
        private void NotifyScreenChanged(IScreen screen)
        {
            // Reset before the observer check, so entering any other screen cancels the
            // suppression even when nobody is listening to ScreenChanged.
            isOnDeliveryClientEditScreen = false;
            // Skipping OnNext without observers only saves the call. The screen object has already
            // been projected by the caller by this point.
            if (!screenChanged.HasObservers)
                return;           
            screenChanged.OnNext(screen);
        }

        /// <summary>
        ///     Notifies about the "unknown screen" screen.
        /// </summary>
        public void NotifyOnUnknownScreenChanged()
        {
            NotifyScreenChanged(new UnknownScreen());
        }

        /// <summary>
        ///     Notifies about the "additional operations" screen.
        /// </summary>
        public void NotifyOnAdditionalOperationsScreenChanged()
        {
            NotifyScreenChanged(new AdditionalOperationsScreen());
        }

        /// <summary>
        ///     Notifies about the screen editing usual order.
        /// </summary>
        /// <param name="order">Edited order</param>
        public void NotifyOnOrderEditScreenChanged(ICommonOrderEntity order)
        {
            NotifyScreenChanged(new OrderEditScreen { Order = new Projector().CreateFrom(order) });
        }

        /// <summary>
        ///     Notifies about changes of the screen editing closed order.
        /// </summary>
        /// <param name="order">Edited order</param>
        public void NotifyOnClosedOrderScreenChanged(ICommonOrderEntity order)
        {
            NotifyScreenChanged(new ClosedOrderScreen { Order = new Projector().CreateFrom(order) });
        }

        /// <summary>
        ///     Notifies about changes of the screen editing delivery.
        /// </summary>
        /// <param name="order">Delivery order</param>
        /// <param name="customer">Customer information</param>
        public void NotifyOnDeliveryOrderEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            // Swallows exactly one notification after client editing and clears the flag, so the
            // following delivery edit notification goes through.
            if (isOnDeliveryClientEditScreen)
            {
                isOnDeliveryClientEditScreen = false;
                return;
            }
            NotifyScreenChanged(new DeliveryOrderEditScreen { Order = new Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)) });
        }

        /// <summary>
        ///     Notifies about the screen editing the delivery's client data.
        /// </summary>
        /// <param name="order">Delivery order</param>
        /// <param name="customer">Customer information</param>
        public void NotifyOnDeliveryClientEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            // Only sets the flag and raises no screen change. Observers keep seeing the delivery
            // order edit screen while the client data is being edited.
            isOnDeliveryClientEditScreen = true;

        }

        /// <summary>
        ///     Notifies about changes on the screen displaying unmodifiable delivery.
        /// </summary>
        /// <param name="order">Delivery order</param>
        /// <param name="customer">Customer information</param>
        public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            NotifyScreenChanged(new UnmodifiableDeliveryOrderScreen { Order = new Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)) });
        }

        /// <summary>
        ///     Notifies about changes on the reservation editing screen.
        /// </summary>
        /// <param name="reserve">Reservation</param>
        /// <param name="customer">Customer information</param>
        public void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer)
        {
            NotifyScreenChanged(new ReserveEditScreen { Reserve = new Projector().CreateFrom(reserve, customer) });
        }       

        /// <summary>
        ///     Notifies about changes on the payment screen.
        /// </summary>
        /// <param name="order">Order to be paid</param>
        /// <param name="paymentSplitMode">Payment split mode of payment access (payment by guest or by dish)</param>
        public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity order, PaymentSplitMode paymentSplitMode)
        {
            NotifyScreenChanged(new OrderPayScreen
                {
                    Order = new Projector().CreateFrom(order),
                    PaymentSplitMode = paymentSplitMode.ToApiPaymentSplitMode()
                });
        }

        /// <summary>
        ///     Notifies about changes on the screen opening fast food mode shift.
        /// </summary>
        /// <param name="cashRegister">Cash register to be opened</param>
        public void NotifyOnOpenCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            NotifyScreenChanged(new OpenCafeSessionScreen { CashRegister = new Projector().CreateFrom(cashRegister) });
        }
        
        /// <summary>
        ///     Notifies about changes on the screen closing fast food mode shift.
        /// </summary>
        /// <param name="cashRegister">Cash register to be closed</param>
        public void NotifyOnCloseCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            NotifyScreenChanged(new CloseCafeSessionScreen { CashRegister = new Projector().CreateFrom(cashRegister) });
        }

        /// <summary>
        ///     Notifies about lock screen's opening.
        /// </summary>
        public void NotifyOnLockScreenChanged()
        {
            NotifyScreenChanged(new LockScreen());
        }

        /// <summary>
        ///     Notifies about the screen OpenOrders.
        /// </summary>
        public void NotifyOnOpenOrdersScreenChanged()
        {
            // These list screens have no dedicated screen type at this API level and are all
            // reported as an unknown screen.
            NotifyOnUnknownScreenChanged();
        }

        /// <summary>
        ///     Notifies about the screen with closed orders.
        /// </summary>
        public void NotifyOnClosedOrdersScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        /// <summary>
        ///     Notifies about the screen with preliminary orders.
        /// </summary>
        public void NotifyOnPreliminaryOrdersScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        /// <summary>
        ///     Notifies about changes of documents screen.
        /// </summary>
        public void NotifyOnDocumentsScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        /// <summary>
        ///     Notifies about changes of section schema screen.
        /// </summary>
        public void NotifyOnSectionSchemaScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        /// <summary>
        ///     Notifies about changes of screen for work with orders tables.
        /// </summary>
        public void NotifyOnOrdersByTablesScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        /// <summary>
        ///     Notifies about changes of screen for work with orders filtered by waiter.
        /// </summary>
        public void NotifyOnOrdersByWaiterScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        /// <summary>
        ///     Notifies about changes of screen for work with tabs filtered by waiter.
        /// </summary>
        public void NotifyOnTabsByWaiterScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        /// <summary>
        ///     Notifies about the screen with Deliveries.
        /// </summary>
        public void NotifyOnDeliveriesScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        /// <summary>
        ///     Notifies about the screen with reservations.
        /// </summary>
        public void NotifyOnReservesScreenChanged()
        {
            NotifyOnUnknownScreenChanged();
        }

        #endregion

        #region Subscriptions

        /// <summary>
        /// Subject.OnNext runs observers on the calling thread. An exception thrown by an observer
        /// reaches the caller of NotifyOrderBillCancelled and is not caught here.
        /// </summary>
        private readonly ISubject<(IOrder, IUser)> orderBillCancelled = new Subject<(IOrder, IUser)>();

        /// <summary>
        ///     Occurs when the order's bill has been cancelled.
        /// </summary>
        public IObservable<(IOrder, IUser)> OrderBillCancelled => orderBillCancelled;

        /// <summary>
        ///     Notifies about the order's payment cancel.
        /// </summary>
        /// <param name="baseOrder">Order</param>
        /// <param name="user">User</param>
        public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Data.IUser user)
        {
            if (baseOrder is null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            var projector = new Projector();
            orderBillCancelled.OnNext((projector.CreateFrom(baseOrder), projector.CreateFrom(user)));
        }

        /// <summary>
        ///     Internal method for subscription on the event, occurring before CafeSessionOpening.
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter, IViewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(cafeSessionOpeningSubscriptions, handler, plugin, "CafeSessionOpening");
        }

        

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occuring before CafeSessionOpening.
        /// </summary>
        /// <param name="cashRegister">Cash register</param>
        public void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            // The printer and view manager are disposed once all handlers have returned. Handlers
            // that keep references to them beyond their call get objects that are already
            // disposed.
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallHandlers(cafeSessionOpeningSubscriptions, "CafeSessionOpening", s => s.Handler.Invoke((printer, viewManager)));
            }
        }

        /// <summary>
        ///     Internal method for subscription on the event, occuring before CafeSessionClosing.
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter, IViewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(cafeSessionClosingSubscriptions, handler, plugin, "CafeSessionClosing");
        }

        

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occurring before CafeSessionClosing.
        /// </summary>
        /// <param name="cashRegister">Cash register</param>
        public void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallHandlers(cafeSessionClosingSubscriptions, "CafeSessionClosing", s => s.Handler.Invoke((printer, viewManager)));
            }
        }

        /// <summary>
        ///     Internal method for subscription on event NavigatingToPaymentScreen.
        /// </summary>
        /// <param name="handler">Handler.</param>
        internal IDisposable SubscribeOnNavigatingToPaymentScreen(
            IRemotableAction<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> handler,
            IPluginHost plugin)
        {
            return Subscribe(navigatingToPaymentScreenSubscriptions, handler, plugin, "NavigatingToPaymentScreen");
        }

        /// <summary>
        ///     Internal method for notifying about event NavigatingToPaymentScreen.
        /// </summary>
        /// <param name="baseOrder">Order to be paid.</param>
        /// <param name="pointOfSale">POS.</param>
        /// <param name="token">Lock token.</param>
        /// <param name="changeProgressBarMessage">Change progress bar message.</param>
        /// <param name="context">Context.</param>
        public bool OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Data.IPointOfSale pointOfSale, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage, PaymentScreenContext context)
        {
            // A view manager is always created here, even when the callback is null, unlike the
            // GetViewManagerOrNull callers.
            using var viewManager = new PluginViewManager(changeProgressBarMessage);
            using var contextWrapper = new NavigatingToPaymentScreenOperationContext(context);

            // The MoveOrderBetweenSections extension point is passed for this event. Each handler
            // gets the same viewManager and context wrapper, so a change one handler makes to the
            // context is visible to the next.
            return CallHandlers(navigatingToPaymentScreenSubscriptions, "NavigatingToPaymentScreen",
                ExtensionPoints.NavigatingToPaymentScreen, baseOrder.Id, pointOfSale, token, 
                (subscription, order, apiPointOfSale, operationService) =>
                subscription.Handler.Invoke((order, apiPointOfSale, operationService, viewManager, contextWrapper)));
        }

        /// <summary>
        /// Internal method for subscription on event PaymentScreenUpdated.
        /// </summary>
        /// <param name="handler">Handler.</param>
        /// <param name="plugin">Plugin.</param> 
        internal IDisposable SubscribeOnPaymentScreenUpdated(
            IRemotableAction<(PaymentScreenUpdatedContext, IViewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(paymentScreenUpdatedSubscriptions, handler, plugin, "PaymentScreenUpdated");
        }

        /// <summary>
        /// Internal method for notifying about event PaymentScreenUpdated.
        /// </summary>
        /// <param name="baseOrder">Order to be paid.</param>
        /// <param name="context">Context.</param>
        /// <param name="changeProgressBarMessage">Callback for change message of progress bar.</param>
        public void OnPaymentScreenUpdated(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Api.PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
        {
            var p = new Projector();

            // The e-invoice flag is taken from the first guest entry only in All split mode, and
            // First() throws if PaymentSplitGuestInfos is empty in that mode. In any other mode
            // the flag is false and the guest list is never read.
            var apiContext = new IxteMexApiV7::IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(baseOrder.Id,
                (context.PaymentSplitMode == PaymentSplitMode.WholeOrder) && context.PaymentSplitGuestInfos.First().IsEInvoice,
                context.PaymentSplitMode.ToApiPaymentSplitMode(),
                context.Payments.Select(item => p.CreateFrom(item, baseOrder)).ToList());

            using var viewManager = new PluginViewManager(changeProgressBarMessage);
            CallHandlers(paymentScreenUpdatedSubscriptions, "PaymentScreenUpdated", s => s.Handler.Invoke((apiContext, viewManager)));
        }

        /// <summary>
        ///     Internal method for subscription on the event, occurring before ServiceCheque
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnBeforeServiceCheque(
            IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforeServiceChequeSubscriptions, handler, plugin, "BeforeServiceCheque");
        }

        

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occurring before ServiceCheque
        /// </summary>
        /// <param name="baseOrder">Order</param>
        public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // Returns early so the order items are not projected when nobody is listening.
            if (beforeServiceChequeSubscriptions.Count == 0)
                return Array.Empty<string>();

            var projector = new Projector();
            // Only root items whose Id is listed are projected. Ids that match nothing are skipped
            // silently, and OfType drops projections that are not cooking items.
            var rootItems = baseOrder.Items.Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .OfType<IOrderCookingItem>().ToArray();
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(beforeServiceChequeSubscriptions, "BeforeServiceCheque", baseOrder,
                    (subscription, order) => subscription.Handler.Invoke((order, rootItems, viewManager)), projector);
            }
        }

        /// <summary>
        ///     Internal method for subscription on the event, occurring after ServiceCheque printed
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IOrder, IOperationService, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(serviceChequePrintedSubscriptions, handler, plugin, "ServiceChequePrinted");
        }

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occurring after ServiceCheque printed
        /// </summary>
        /// <param name="baseOrder">Order</param>
        public void OnServiceChequePrinted(IBaseOrderEntity baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            // Messages from OperateOrder are discarded; this event cannot cancel anything.
            CallHandlers(serviceChequePrintedSubscriptions, "ServiceChequePrinted", ExtensionPoints.ServiceChequePrinted, baseOrder.Id, token,
                (subscription, order, operationService) => subscription.Handler.Invoke((order, operationService, viewManager)));
        }

        /// <summary>
        ///     Internal method for subscription on the event, occurring before OrderBill
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnBeforeOrderBill(
            IRemotableAction<(IOrder, IUser, IOperationService, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforeOrderBillSubscriptions, handler, plugin, "BeforeOrderBill");
        }

        

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occurring before OrderBill
        /// </summary>
        /// <param name="baseOrder">Order</param>
        /// <param name="user">User</param>
        public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Data.IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (baseOrder is null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            if (token is null)
                throw new ArgumentNullException(nameof(token));
            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The Payment extension point is used. The projector passed here is ignored by
                // this overload and is only used for the user.
                return CallHandlers(beforeOrderBillSubscriptions, "BeforeOrderBill", ExtensionPoints.BeforeOrderBill,
                    baseOrder.Id, token, (subscription, order, operationService) => subscription.Handler.Invoke((order, apiUser, operationService, viewManager)), projector);
            }
        }

        /// <summary>
        ///     Internal method for subscription on the event, occurring before OrderBillChequePrinted
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, BillCheque> handler, IPluginHost plugin)
        {
            return Subscribe(billChequePrintingSubscriptions, handler, plugin, "BillChequePrinting");
        }

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occurring before OrderBillChequePrinted
        /// </summary>
        /// <param name="orderId">Order ID</param>
        public IReadOnlyCollection<ChequeExtensions> OnBillChequePrinting(Guid orderId)
        {            
            // Null cheques are filtered out, so a plugin returning null adds nothing. A plugin
            // that throws is removed rather than getting an empty extension.
            var extensions = CallHandlers(billChequePrintingSubscriptions, "BillChequePrinting",
                s => s.Handler.Invoke(orderId),
                cheque => cheque != null
            );
            // One ChequeExtensions is created per plugin, in subscriber order.
            return extensions.Select(x => new ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter)).ToList();
        }

        /// <summary>
        ///     Internal method for subscription on the event, occurring before CashChequePrinted
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, CashCheque> handler, IPluginHost plugin)
        {
            return Subscribe(cashChequePrintingSubscriptions, handler, plugin, "CashChequePrinting");
        }

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occurring before CashChequePrinted
        /// </summary>
        /// <param name="orderId">Order ID</param>
        public CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId)
        {
            var extensions = CallHandlers(cashChequePrintingSubscriptions, "CashChequePrinting",
                s => s.Handler.Invoke(orderId),
                cheque => cheque != null);
            // Both sequences are lazy Select calls over the same list, so before and after texts
            // stay paired per plugin, in subscriber order.
            return new CashRegisterChequeExtensions(extensions.Select(x => x.BeforeCheque), extensions.Select(x => x.AfterCheque));
        }

        /// <summary>
        ///     Internal method for subscription on the event, ocurring after a cheque for an order has been cancelled
        /// </summary>
        /// <param name="handler">Handler</param>
        /// <param name="plugin">Plugin</param>
        internal IDisposable SubscribeOnOrderStorned(IRemotableAction<(IOrder, Guid, IUser)> handler, IPluginHost plugin)
        {
            return Subscribe(orderStornedSubscriptions, handler, plugin, "OrderStorned");
        }

        /// <summary>
        ///     Notifies subscribers about the event ocurring after a cheque for an order has been cancelled
        /// </summary>
        /// <param name="baseOrder">Order</param>
        /// <param name="newOrderId">Id of new order created from cancelled cheque</param>
        /// <param name="user">User who performed the cancellation</param>
        public void OnOrderStorned(IBaseOrderEntity baseOrder, Guid newOrderId, Brarovo.CashServer.Services.Data.IUser user)
        {
            if (baseOrder is null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            if (orderStornedSubscriptions.Count == 0)
                return;

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(orderStornedSubscriptions, "OrderStorned", s => s.Handler.Invoke((order, newOrderId, apiUser)));
        }

        public void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId)
        {
        }

        /// <summary>
        ///     Internal method for subscription on the event, ocurring before an order has been split by cash registers
        /// </summary>
        /// <param name="handler">Handler</param>
        /// <param name="plugin">Plugin</param>
        internal IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IOrder, Guid[], IUser)> handler, IPluginHost plugin)
        {
            return Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin, "OrderSplittedByCashRegisters");
        }

        /// <summary>
        ///     Notifies subscribers about the event ocurred after an order has been split by cash registers
        /// </summary>
        /// <param name="baseOrder">Order</param>
        /// <param name="newOrderIds">Ids of order's copies</param>
        /// <param name="user">User who performed the action</param>
        public void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] newOrderIds, Brarovo.CashServer.Services.Data.IUser user)
        {
            // baseOrder is not null-checked here, unlike the sibling methods. It goes straight to
            // CreateFrom once there are subscribers.
            if (newOrderIds is null)
                throw new ArgumentNullException(nameof(newOrderIds));
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            // Arguments are validated before the subscriber check, so null arguments throw even
            // when nobody is subscribed.
            if (orderSplittedByCashRegistersSubscriptions.Count == 0)
                return;

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(orderSplittedByCashRegistersSubscriptions, "OrderSplittedByCashRegisters", s => s.Handler.Invoke((order, newOrderIds, apiUser)));
        }

        /// <summary>
        ///     Internal method for subscription on the event, occurring before DeletePrintedItems or storno of entire Cheque
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnBeforeDeletePrintedItems(
            IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeletePrintedItemsSubscriptions, handler, plugin, "BeforeDeletePrintedItems");
        }

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occurring before DeletePrintedItems or storno of entire Cheque
        /// </summary>
        /// <param name="baseOrder">Order</param>
        /// <param name="orderItemsId">Ids of order items being deleted</param>
        /// <param name="user">User</param>
        public IReadOnlyCollection<string> OnBeforeDeletePrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IOrderDeletionMethod deletionMethod, Brarovo.CashServer.Services.Data.IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder is null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId is null)
                throw new ArgumentNullException(nameof(orderItemsId));
            if (deletionMethod is null)
                throw new ArgumentNullException(nameof(deletionMethod));
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            // Early exit after validation, so the null checks still apply when nobody is
            // subscribed.
            if (!HasBeforeDeletePrintedItemsHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            var apiDeletionMethod = projector.CreateFrom(deletionMethod);
            // Deleted items are split in two. Root items are matched among top-level items.
            // Modifiers are matched among all nested children that are choice bindings. An Id
            // could match both lists if a root item is also a choice binding.
            var deletingRootItems = baseOrder.Items.Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            var deletingModifierItems = baseOrder.Items.WithIncludedChildren().OfType<IChoiceBindingEntry>().Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            var apiUser = projector.CreateFrom(user);
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                    beforeDeletePrintedItemsSubscriptions, "BeforeDeletePrintedItems", baseOrder,
                    (subscription, order) => subscription.Handler.Invoke((order, deletingRootItems, deletingModifierItems, apiDeletionMethod, apiUser, viewManager)), projector);
            }
        }

        /// <summary>
        ///     Internal method for subscription on the event, occurring before DeleteNonPrintedItems (DeleteOrder)
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnBeforeDeleteNonPrintedItems(
            IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeleteNonPrintedItemsSubscriptions, handler, plugin, "BeforeDeleteNonPrintedItems");
        }

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occurring before DeleteNonPrintedItems (DeleteOrder)
        /// </summary>
        /// <param name="baseOrder">Order</param>
        /// <param name="orderItemsId">Ids of order items being deleted</param>
        /// <param name="user">User</param>
        public IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, Brarovo.CashServer.Services.Data.IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder is null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId is null)
                throw new ArgumentNullException(nameof(orderItemsId));
            if (user is null)
                throw new ArgumentNullException(nameof(user));
            
            if (!HasBeforeDeleteNonPrintedItemsHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            var deletingRootItems = baseOrder.Items.Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            var deletingModifierItems = baseOrder.Items.WithIncludedChildren().OfType<IChoiceBindingEntry>().Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            var apiUser = projector.CreateFrom(user);
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                    beforeDeleteNonPrintedItemsSubscriptions, "BeforeDeleteNonPrintedItems", baseOrder,
                    (subscription, order) => subscription.Handler.Invoke((order, deletingRootItems, deletingModifierItems, apiUser, viewManager)), projector);
            }
        }

        /// <summary>
        ///     Internal method for subscription on the event, occurring before DeleteOrder
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnBeforeDeleteOrder(
            IRemotableAction<(IOrder, IUser, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforeDeleteOrderSubscriptions, handler, plugin, "BeforeDeleteOrder");
        }

        /// <summary>
        ///     Internal method for notifying subscribers about the event, occurring before DeleteOrder
        /// </summary>
        /// <param name="baseOrder">Order</param>
        /// <param name="user">User</param>
        public IReadOnlyCollection<string> OnBeforeDeleteOrder(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Data.IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder is null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (user is null)
                throw new ArgumentNullException(nameof(user));

            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);
            // A view manager is always created here, even when the callback is null.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                return CallHandlers(
                    beforeDeleteOrderSubscriptions, "BeforeDeleteOrder", baseOrder, (subscription, order) =>
                        subscription.Handler.Invoke((order, apiUser, viewManager)), projector);
            }
        }

        /// <summary>
        ///     Internal method for subscription on the EditOrderBarcodeScanned event
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnOrderEditBarcodeScanned(
            IRemotableFunc<(string, IOrder, IOperationService, IViewManager), bool> handler, IPluginHost plugin)
        {
            return Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin, "OrderEditBarcodeScanned");
        }

        

        /// <summary>
        ///     Internal methode for notifying about the EditOrderBarcodeScanned event
        /// </summary>
        /// <param name="barcode">Scanned barcode</param>
        /// <param name="baseOrder">Order</param>
        /// <returns>True, if the event has terminated the pocessing (hanlders have bean assigned and completed successfully), otherwise false</returns>
        public bool OnOrderEditBarcodeScanned(string barcode, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // Uses the CreditCardPayment extension point for barcode scanning too. Returns true
            // only when a handler reports the barcode as handled, and stops calling the remaining
            // handlers at that point.
            return CallHandlersUntilHandled(orderEditBarcodeScannedSubscriptions, "OrderEditBarcodeScanned", baseOrder.Id, ExtensionPoints.OrderEditor,
                token, changeProgressBarMessage, (s, order, os, vm) =>
                    s.Handler.Invoke((barcode, order, os, vm)));
        }

        /// <summary>
        ///     Internal method for subscribing on SlideCard event occuring on the OrderEdit screen
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnOrderEditCardSlided(
            IRemotableFunc<(CardInputDialogResult, IOrder, IOperationService, IViewManager), bool> handler, IPluginHost plugin)
        {
            return Subscribe(orderEditCardSlidedSubscriptions, handler, plugin, "OrderEditCardSlided");
        }

        

        /// <summary>
        ///     Internal method for notifying subscribers on OrderEditCardSlided event which has occurred on the OrderEdit screen
        /// </summary>
        /// <param name="card">Card passed to plugin</param>
        /// <param name="baseOrder">Order</param>
        /// <returns>True, if the hanlders have completed successfully, otherwise false</returns>
        public bool OnOrderEditCardSlided(CardInputResult card, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return CallHandlersUntilHandled(orderEditCardSlidedSubscriptions, "OrderEditCardSlided", baseOrder.Id, ExtensionPoints.OrderEditor,
                token, changeProgressBarMessage, (s, order, os, vm) =>
                    s.Handler.Invoke((card.ToApi(), order, os, vm)));
        }

        /// <summary>
        ///     Internal method for subscribing on the BeforeDoCheque event
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder, IOperationService, IViewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDoChequeSubscriptions, handler, plugin, "BeforeDoCheque");
        }

        

        /// <summary>
        ///     Internal method for notifying subscribers on BeforeDoCheque which occurs before order payment operation
        /// </summary>
        /// <param name="orderId">ID of order which is going to be paid</param>
        /// <returns>Read only collection of error messages from subscribers. Messages are not big deal for us; in any case payment operation won't be aborted</returns>
        public IReadOnlyCollection<string> OnBeforeDoCheque(Guid orderId, IReadOnlyCollection<Brarovo.CashServer.Services.Data.IPaymentItem> paymentItems, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // Returned messages come from OperateOrder. paymentItems is not passed to
                // handlers.
                return CallHandlers(beforeDoChequeSubscriptions, "BeforeDoCheque",
                    ExtensionPoints.BeforeDoCheque, orderId, token, (s, order, operationService) =>
                        s.Handler.Invoke((order, operationService, viewManager)));
            }
        }

        /// <summary>
        ///     Internal method for subscribing on BillChequePosResolving event
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnBillChequePosResolving(
            IRemotableFunc<(IOrder, bool), IPointOfSale> handler, IPluginHost plugin)
        {
            return Subscribe(billChequePosResolvingSubscriptions, handler, plugin, "BillChequePosResolving");
        }

        /// <summary>
        /// Each handler may choose a point of sale. Results are looked up on the server by Id. A
        /// null choice, or an Id that is unknown to TryGet, is dropped. Every handler runs, and the
        /// caller receives all points of sale that were found, in subscriber order.
        /// </summary>
        public IReadOnlyCollection<Brarovo.CashServer.Services.Data.IPointOfSale> OnBillChequePosResolving(IBaseOrderEntity baseOrder, bool isStorno)
        {
            if (!HasBillChequePosResolvingHandlers)
                return Array.Empty<Brarovo.CashServer.Services.Data.IPointOfSale>();

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            return CallHandlers(billChequePosResolvingSubscriptions, "BillChequePosResolving",
                    s =>
                    {
                        var pos = s.Handler.Invoke((order, isStorno));
                        return pos is null 
                            ? null 
                            : ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pos.Id);
                    },
                    pos => pos != null
                    );                
        }

        /// <summary>
        ///     Internal method for subscribing on CurrentCultureChanged event
        /// </summary>
        /// <param name="handler">Handler</param>
        internal IDisposable SubscribeOnCurrentCultureChanged(
            IRemotableAction<(CultureInfo, CultureInfo)> handler, IPluginHost plugin)
        {
            return Subscribe(currentCultureChangedSubscriptions, handler, plugin, "CurrentCultureChanged");
        }

        /// <summary>
        ///     Internal method for notifying subscribers
        /// </summary>
        /// <param name="culture">Culture information</param>
        public void OnCurrentCultureChanged((CultureInfo currentCulture, CultureInfo currentUICulture) culture)
        {
            // Skips the call entirely when there are no handlers. The tuple's element names are
            // not passed to handlers, which receive old and new in that order.
            if (!HasCurrentCultureChangedHandlers)
                return;

            CallHandlers(currentCultureChangedSubscriptions, "CurrentCultureChanged",
                s => s.Handler.Invoke(culture));
        }

        /// <summary>
        /// The members from here on are part of INotificationsProvider but not supported at this
        /// API level. They report no handlers and return neutral results, so the host always
        /// proceeds.
        /// </summary>
        public bool HasBeforeOrganizationDetailsEditedHandlers => false;

        public bool OnBeforeOrganizationDetailsEditedHasErrors(IBaseOrderEntity baseOrder, Action<string> changeProgressBarMessage) => false;

        public bool HasBeforePaymentAddedHandlers => false;

        public IReadOnlyCollection<string> OnBeforePaymentAdded(Brarovo.CashServer.Services.Data.IPaymentItem paymentItem, IBaseOrder order, Action<string> changeProgressBarMessage) => Array.Empty<string>();

        public bool HasBeforeProceedOrderPaymentHandlers => false;

        public bool OnBeforeProceedOrderPaymentHasErrors(Guid baseOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage) => false;

        public IReadOnlyCollection<string> OnChildOrderCreated(Guid parentOrderId, Guid childOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        public bool HasChildOrderCreatedHandlers => false;

        public void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds)
        {
            // no implementation.
        }

        public void NotifyConnectionToMainTerminalChanged(bool isConnected)
        {
            // no implementation.
        }

        public void NotifyPastOrderStorned(StornedPastOrderInfo order)
        {
            // no implementation.
        }

        public IReadOnlyCollection<ChequeExtensions> OnDocumentInvoicePrinting(IDocument document)
        {
            return Array.Empty<ChequeExtensions>();
        }

        public bool HasBeforeAddOrderItemsHandlers => false;

        public IReadOnlyCollection<string> OnBeforeAddOrderItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, Brarovo.CashServer.Services.Data.IUser user, Action<string> changeProgressBarMessage) =>
            Array.Empty<string>();

        /// <summary>
        /// Returns true if subscribed to <see cref="IOperationService.GetNewEInvoiceDialog"/> event, false otherwise. 
        /// </summary>
        public bool HasGetEInvoiceNumberHandlers => false;

        /// <summary>
        /// Returns true if exactly one subscribe to <see cref="IOperationService.GetNewEInvoiceDialog"/> event exists, false otherwise.
        /// </summary>
        public bool HasExactlyOneGetEInvoiceNumberHandler => false;

        public IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(Guid orderId, Action<string> changeProgressBarMessage) =>
            Array.Empty<GetEInvoiceNumberResult>();

        /// <summary>
        /// Returns true if subscribed to <see cref="IOperationService.GetNewEInvoiceConfirmationDialog"/> event, false otherwise. 
        /// </summary>
        public bool HasConfirmEInvoiceNumberProcessedHandlers => false;

        /// <summary>
        /// Returns true if exactly one subscribe to <see cref="IOperationService.GetNewEInvoiceConfirmationDialog"/> event exists, false otherwise.
        /// </summary>
        public bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler => false;

        public bool OnConfirmEInvoiceNumberProcessed(Guid orderId, bool isEInvoiceNumberSuccessfullyProcessed) => false;

        public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => false;

        public IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(Guid orderId, IReadOnlyCollection<(Guid, decimal)> returnOrderItemIdsWithAmounts, Guid removalTypeId) =>
            Array.Empty<string>();

        public bool HasRemovalTypeSelectedHandlers => false;
        public IReadOnlyCollection<string> OnRemovalTypeSelected(Guid orderId, Guid removalTypeId) =>
            Array.Empty<string>();

        public bool HasCardScanningHandlers => false;
        public void OnCardScanning() { }

        public bool HasCardScanningFailedHandlers => false;
        public void OnCardScanningFailed() { }

        public bool HasCardScannedHandlers => false;
        public bool OnCardScanned(string data, ReaderDeviceType deviceType) => false;

        public bool HasBeforeOrderBillWithOrderIdHandlers => false;

        public IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(Guid orderId, Brarovo.CashServer.Services.Data.IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        public bool HasBeforeDeliverySendHandlers => false;

        public IReadOnlyCollection<string> OnBeforeDeliverySend(IDeliveryOrderEntity order, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }


        #endregion

        #region Subscription helpers

        /// <summary>
        /// Overload for NavigatingToPaymentScreen. Returns true when there are no subscribers or
        /// every remaining handler finished, and false if any handler cancelled. A handler that
        /// throws is removed and does not make the result false.
        /// </summary>
        private static bool CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId,
            Brarovo.CashServer.Services.Data.IPointOfSale pointOfSale,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IOrder, IPointOfSale, IOperationService> invoke)
            where THandler : class
        {
            if (subscriptions.Count == 0)
            {
                return true;
            }
            var results = CallHandlers(subscriptions, eventName, subscription =>
            {
                // Each handler gets an operation service of its own plugin under the caller's token
                // (as V8's NotificationsProvider gives it); false when the handler cancels.
                using (var operationService = new OperationService(subscription.Plugin, extensionPoints, token))
                {
                    var projector = new Projector();
                    var order = projector.CreateFrom(GetOrder(orderId));
                    var apiPointOfSale = projector.CreateFrom(pointOfSale);
                    return InvokeCancellable(subscription, eventName, () => invoke(subscription, order, apiPointOfSale, operationService)) == null;
                }
            });
            // All() on an empty list is true, so if every handler was dropped for throwing,
            // navigation still goes ahead.
            return results.All(result => result);
        }

        /// <summary>
        /// Overload for handlers that need an order and an operation service. The resulting list
        /// only holds the non-empty messages of handlers that cancel.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName, 
            ExtensionPoints extensionPoints,
            Guid orderId, 
            ILockedObjectsToken token, 
            Action<Subscription<THandler>, IOrder, IOperationService> invoke, 
            Projector projector = null)
            where THandler : class
        {
            if (subscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }
            // The stop condition slot is left empty, so every handler runs even after one has
            // produced a cancellation message.
            return CallHandlers(subscriptions, eventName, subscription =>
            {
                using (var operationService = new OperationService(subscription.Plugin, extensionPoints, token))
                {
                    var order = (projector ?? new Projector()).CreateFrom(GetOrder(orderId));
                    return InvokeCancellable(subscription, eventName, () => invoke(subscription, order, operationService));
                }
            }, cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Adapts an action to the core loop. Unit.Default is only a placeholder result and is
        /// ignored by these callers.
        /// </summary>
        private static void CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Action<Subscription<THandler>> invoke)
            where THandler : class
        {
            CallHandlers(subscriptions, eventName, subscription =>
            {
                invoke(subscription);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Overload for handlers that receive a projected order without opening it through the
        /// operation service. The projection is built once and shared by every handler, so changes
        /// one handler makes through it are not reloaded for the next. An
        /// OperationCanceledException counts as the plugin cancelling the operation: its message is
        /// collected and the plugin keeps its subscription. Any other exception removes the plugin.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            IBaseOrderEntity baseOrder,
            Action<Subscription<THandler>, IOrder> invoke, 
            Projector projector = null)
            where THandler : class
        {
            if (subscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }

            // Passing the caller's projector reuses its caches. OrdersPrices, OrdersDiscounts and
            // OrdersTaxes are already filled for this order when the items were projected, so
            // items and order come from one projection.
            var order = (projector ?? new Projector()).CreateFrom(baseOrder);
            return CallHandlers(subscriptions, eventName, subscription =>
            {
                try
                {
                    invoke(subscription, order);
                    return null;
                }
                catch (OperationCanceledException e)
                {
                    Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, e.Message);
                    // A cancellation whose message is null or empty is filtered out just below, so
                    // it does not block the operation.
                    return e.Message;
                }
            }, cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Core dispatch loop that every other CallHandlers overload funnels into. Handlers run one
        /// by one in the collection's enumeration order. Any exception from a handler, including
        /// one thrown by the operate-order wrapper around it, is logged and removes that plugin's
        /// subscription, so a plugin that fails once is never called again for this event. Results
        /// for which the filter returns false are left out, but the stop condition is still checked
        /// for them.
        /// </summary>
        private static IReadOnlyCollection<TResult> CallHandlers<THandler, TResult>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Func<Subscription<THandler>, TResult> invoke,
            Func<TResult, bool> filter = null,
            Func<TResult, bool> stopCondition = null)
            where THandler : class
        {
            if (subscriptions is null)
                throw new ArgumentNullException(nameof(subscriptions));
            if (eventName is null)
                throw new ArgumentNullException(nameof(eventName));
            if (invoke is null)
                throw new ArgumentNullException(nameof(invoke));

            var results = new List<TResult>();
            // Removal happens inside the loop while the collection is being enumerated, so this
            // relies on ReadOptimizedConcurrentCollection allowing Remove during enumeration.
            foreach (var subscription in subscriptions)
            {
                try
                {
                    Log.DebugFormat("Begin calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);
                    var result = invoke(subscription);
                    Log.DebugFormat("End calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);
                    // With no filter every result is kept, including null and default values. The
                    // overload that returns Unit therefore yields one Unit per handler that
                    // succeeded.
                    if ((filter == null) || filter(result))
                        results.Add(result);
                    // The stop condition is checked after the filter. A result that stops the loop
                    // is also kept when it passes the filter. CallHandlersUntilHandled passes the
                    // same predicate for both, so its list holds at most the single true that
                    // ended the loop.
                    if ((stopCondition != null) && stopCondition(result))
                        break;
                }
                catch (Exception e)
                {
                    Log.WarnFormat("Exception in “{0}” plugin's handler for “{1}”: {2}", subscription.Plugin.Name, eventName, e);
                    // A failed handler adds nothing to the results. Callers that count or check
                    // results therefore treat a removed plugin as one that did not object.
                    subscriptions.Remove(subscription);
                }
            }
            return results;
        }

        /// <summary>
        /// Stops at the first handler that returns true, and returns true only then. If there are
        /// no subscribers, every handler returns false, or every handler throws, the list is empty
        /// and SingleOrDefault gives false. SingleOrDefault cannot throw here, because the stop
        /// condition keeps at most one true.
        /// </summary>
        private static bool CallHandlersUntilHandled<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Guid orderId,
            ExtensionPoints extensionPoints,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage,
            Func<Subscription<THandler>, IOrder, IOperationService, IViewManager, bool> invoke) where THandler : class
        {
            return CallHandlers(subscriptions, eventName,
                    subscription =>
                    {
                        // The order is fetched again for every handler, so each one sees the state
                        // left by the previous handler rather than a snapshot taken before the
                        // loop.
                        var order = new Projector().CreateFrom(GetOrder(orderId));
                        using (var operationService = new OperationService(subscription.Plugin, extensionPoints, token))
                        {
                            // Each handler gets its own view manager, created and released around
                            // its call, rather than one shared across all handlers.
                            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                                return invoke(subscription, order, operationService, viewManager);
                        }
                    },
                    handled => handled,
                    handled => handled)
                    .SingleOrDefault();
        }

        /// <summary>
        /// Runs one handler; a handler cancels by throwing OperationCanceledException: its message
        /// is returned, null when it did not cancel.
        /// </summary>
        private static string InvokeCancellable<THandler>(Subscription<THandler> subscription, string eventName, Action invoke)
            where THandler : class
        {
            try
            {
                invoke();
                return null;
            }
            catch (OperationCanceledException e)
            {
                Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, e.Message);
                return e.Message;
            }
        }

        private static IBaseOrderEntity GetOrder(Guid orderId)
        {
            return ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
        }

        /// <summary>
        /// Registers the handler and returns a handle for unsubscribing. The same disposable is
        /// also given to the plugin host, so the subscription is removed when either the plugin
        /// disposes the handle or the host releases the plugin's resources. Subscription's
        /// constructor rejects a null plugin, and that check happens before anything is added.
        /// </summary>
        private static IDisposable Subscribe<THandler>(ReadOptimizedConcurrentCollection<Subscription<THandler>> handlers, THandler handler, IPluginHost plugin, string notificationName)
            where THandler : class
        {
            if (handler is null)
                throw new ArgumentNullException(nameof(handler));

            var subscription = new Subscription<THandler>(handler, plugin);
            handlers.Add(subscription);
            // Removing the subscription twice, once through the handle and once through the host,
            // calls Remove again on an item that is already gone. This relies on Disposable.Create
            // running its action only once.
            var disposable = Disposable.Create(() =>
            {
                handlers.Remove(subscription);
                Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{notificationName}”");
            });
            plugin.AddResource(disposable);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{notificationName}”");
            // Wrapped so the handle can cross the remoting boundary to the plugin process.
            return new RemotableDisposable(disposable);
        }

        #endregion

        /// <summary>
        /// Returns null when the caller passes no progress callback. Handlers built on this helper
        /// may then receive a null IViewManager. The using statements accept null, so disposing it
        /// is not an issue.
        /// </summary>
        private static PluginViewManager GetViewManagerOrNull(Action<string> changeProgressBarMessage)
        {
            return changeProgressBarMessage == null
                ? null
                : new PluginViewManager(changeProgressBarMessage);
        }
    }
}
