/*
 * Passes cash-server events on to plugins. Screen changes, bill cancellations, main-terminal
 * connection changes and past-order stornos are pushed to observers through Rx subjects. Every
 * other event keeps a collection of plugin subscriptions, and its On... method runs them one after
 * another. Subscribe... methods pair a handler with its plugin host, add the pair to the event's
 * collection and return a disposable that removes it again. On... methods project server entities
 * into API objects and call the handlers through one shared loop, which logs each call, drops a
 * handler that throws and gathers results. Handlers cancel by throwing OperationCanceledException,
 * and the cancellation messages go back to the caller; until-handled events stop at the first
 * handler that returns true.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Screens;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV8::IxteMex.Api.OperationContexts;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Data.Screens;
using IxteMex.Api.V8.Extensions;
using IxteMex.Api.V8.OperationContexts;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Data;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using IDocument = Brarovo.CashServer.Services.Data.Documents.IDocument;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV8::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// Logger used by the static helpers below. Handler calls are logged at debug level,
        /// handler failures at warning level and custom-data read failures at error level.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<NotificationsProvider>();

        /// <summary>
        /// Set when the delivery client editor opens and consumed by the next delivery order edit
        /// notification. Returning from the client editor to its order therefore publishes nothing.
        /// Any screen published through NotifyScreenChanged clears the flag.
        /// </summary>
        private bool isOnDeliveryClientEditScreen;

        /// <summary>
        /// Pairs a plugin handler with the plugin host that registered it. The host supplies the
        /// name used in every log line and, for custom-data clearing, the module id. Both are
        /// checked here, so every subscription in the collections below has a non-null handler and
        /// plugin.
        /// </summary>
        private sealed class Subscription<THandler>
        {
            public Subscription(THandler handler, IPluginHost plugin)
            {
                if (handler == null)
                    throw new ArgumentNullException(nameof(handler));
                if (plugin == null)
                    throw new ArgumentNullException(nameof(plugin));

                Handler = handler;
                Plugin = plugin;
            }

            public THandler Handler { get; }
            public IPluginHost Plugin { get; }
        }

        /// <summary>
        /// No extension point exists here for document invoices, so the result is an empty
        /// collection for any document.
        /// </summary>
        public IReadOnlyCollection<ChequeExtensions> OnDocumentInvoicePrinting(IDocument document)
        {
            return Array.Empty<ChequeExtensions>();
        }

        /// <summary>
        /// No handlers run for this event here, so it never reports errors and ignores the token
        /// and the progress callback.
        /// </summary>
        public bool OnBeforeProceedOrderPaymentHasErrors(
            Guid baseOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return false;
        }

        /// <summary>
        /// Goes with OnBeforeProceedOrderPaymentHasErrors above: both say that no handler runs.
        /// </summary>
        public bool HasBeforeProceedOrderPaymentHandlers => false;

        /// <summary>
        /// Reports no handlers. OnBeforeAddOrderItems returns no messages whatever order, item ids
        /// or user it is given.
        /// </summary>
        public bool HasBeforeAddOrderItemsHandlers => false;

        public IReadOnlyCollection<string> OnBeforeAddOrderItems(
            IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IUser user,
            Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Neither e-invoice flag is ever true here, so OnGetEInvoiceNumber returns an empty result
        /// for any order.
        /// </summary>
        public bool HasGetEInvoiceNumberHandlers => false;

        public bool HasExactlyOneGetEInvoiceNumberHandler => false;

        public IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(
            Guid orderId, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<GetEInvoiceNumberResult>();
        }

        /// <summary>
        /// OnConfirmEInvoiceNumberProcessed returns false for any order and outcome.
        /// </summary>
        public bool HasConfirmEInvoiceNumberProcessedHandlers => false;

        public bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler => false;

        public bool OnConfirmEInvoiceNumberProcessed(Guid orderId, bool isEInvoiceNumberSuccessfullyProcessed)
        {
            return false;
        }

        /// <summary>
        /// No handlers for partial removal, so no messages come back for any set of returned items.
        /// </summary>
        public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => false;

        public IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(
            Guid orderId, IReadOnlyCollection<(Guid orderItemId, decimal returnAmount)> returnOrderItemIdsWithAmounts,
            Guid removalTypeId)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Same for full removal: the selected type is not passed on and no messages come back.
        /// </summary>
        public bool HasRemovalTypeSelectedHandlers => false;

        public IReadOnlyCollection<string> OnRemovalTypeSelected(Guid orderId, Guid removalTypeId)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// The card-scanning events below have no handlers here. Both void methods do nothing, and
        /// OnCardScanned returns false, reporting the data as not handled.
        /// </summary>
        public bool HasCardScanningHandlers => false;

        public void OnCardScanning()
        {
        }

        public bool HasCardScanningFailedHandlers => false;

        public void OnCardScanningFailed()
        {
        }

        public bool HasCardScannedHandlers => false;

        public bool OnCardScanned(string data, ReaderDeviceType deviceType) => false;

        /// <summary>
        /// No handlers for the order-id form of the bill event, so it returns no messages.
        /// OnBeforeOrderBill further down is the form that calls plugins.
        /// </summary>
        public bool HasBeforeOrderBillWithOrderIdHandlers => false;

        public IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(
            Guid orderId, IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Subject behind ScreenChanged. It does not replay values, so an observer that subscribes
        /// later sees only the screens published after it subscribed.
        /// </summary>
        private readonly Subject<IScreen> screenChanged = new Subject<IScreen>();

        public IObservable<IScreen> ScreenChanged => screenChanged;

        /// <summary>
        /// Every screen notification except the delivery client editor passes through here. The
        /// client edit flag is cleared first, so it only lasts until the next published screen.
        /// OnNext is skipped when nobody observes, but the caller has already built the screen
        /// object by then.
        /// </summary>
        private void NotifyScreenChanged(IScreen screen)
        {
            isOnDeliveryClientEditScreen = false;
            if (!screenChanged.HasObservers)
                return;
            screenChanged.OnNext(screen);
        }

        /// <summary>
        /// Used for screens that have no model of their own in the API.
        /// </summary>
        public void NotifyOnUnknownScreenChanged()
        {
            NotifyScreenChanged(new UnknownScreen());
        }

        public void NotifyOnAdditionalOperationsScreenChanged()
        {
            NotifyScreenChanged(new AdditionalOperationsScreen());
        }

        /// <summary>
        /// Each call makes a new Projector, so the projected order reflects the entity at the
        /// moment the screen opens.
        /// </summary>
        public void NotifyOnOrderEditScreenChanged(ICommonOrderEntity order)
        {
            NotifyScreenChanged(new OrderEditScreen
            {
                Order = new Projector().CreateFrom(order)
            });
        }

        public void NotifyOnClosedOrderScreenChanged(ICommonOrderEntity order)
        {
            NotifyScreenChanged(new ClosedOrderScreen
            {
                Order = new Projector().CreateFrom(order)
            });
        }

        /// <summary>
        /// Worked case: the order editor opens and DeliveryOrderEditScreen is published. The client
        /// editor then opens, which sets the flag and publishes nothing. When the user returns to
        /// the order, the flag is consumed here and again nothing is published, so observers still
        /// hold the delivery order screen as current. If some other screen is published in between,
        /// NotifyScreenChanged clears the flag and this call publishes as usual.
        /// </summary>
        public void NotifyOnDeliveryOrderEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            if (isOnDeliveryClientEditScreen)
            {
                isOnDeliveryClientEditScreen = false;
                return;
            }
            NotifyScreenChanged(new DeliveryOrderEditScreen
            {
                Order = new Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer))
            });
        }

        /// <summary>
        /// Publishes nothing and uses neither argument. It only marks that the next delivery order
        /// edit notification is a return from this editor.
        /// </summary>
        public void NotifyOnDeliveryClientEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            isOnDeliveryClientEditScreen = true;
        }

        /// <summary>
        /// Unlike the editable delivery screen, this one ignores the client edit flag, except that
        /// publishing it clears the flag.
        /// </summary>
        public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            NotifyScreenChanged(new UnmodifiableDeliveryOrderScreen
            {
                Order = new Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer))
            });
        }

        /// <summary>
        /// The customer goes straight to the projector, without the Maybe wrapper used for delivery
        /// orders.
        /// </summary>
        public void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer)
        {
            NotifyScreenChanged(new ReserveEditScreen
            {
                Reserve = new Projector().CreateFrom(reserve, customer)
            });
        }

        /// <summary>
        /// The server's split mode is converted to its API counterpart and published together with
        /// the projected order.
        /// </summary>
        public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity order, PaymentSplitMode paymentSplitMode)
        {
            NotifyScreenChanged(new OrderPayScreen
            {
                Order = new Projector().CreateFrom(order),
                PaymentSplitMode = paymentSplitMode.ToApiPaymentSplitMode()
            });
        }

        /// <summary>
        /// Both the opening and the closing session screens carry the projected cash register.
        /// </summary>
        public void NotifyOnOpenCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            NotifyScreenChanged(new OpenCafeSessionScreen
            {
                CashRegister = new Projector().CreateFrom(cashRegister)
            });
        }

        public void NotifyOnCloseCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            NotifyScreenChanged(new CloseCafeSessionScreen
            {
                CashRegister = new Projector().CreateFrom(cashRegister)
            });
        }

        /// <summary>
        /// This screen and the ones after it carry no data; only their type tells observers where
        /// the user is.
        /// </summary>
        public void NotifyOnLockScreenChanged()
        {
            NotifyScreenChanged(new LockScreen());
        }

        public void NotifyOnOpenOrdersScreenChanged()
        {
            NotifyScreenChanged(new OpenOrdersScreen());
        }

        public void NotifyOnClosedOrdersScreenChanged()
        {
            NotifyScreenChanged(new ClosedOrdersScreen());
        }

        public void NotifyOnPreliminaryOrdersScreenChanged()
        {
            NotifyScreenChanged(new PreliminaryOrdersScreen());
        }

        public void NotifyOnDocumentsScreenChanged()
        {
            NotifyScreenChanged(new DocumentsScreen());
        }

        public void NotifyOnSectionSchemaScreenChanged()
        {
            NotifyScreenChanged(new SectionSchemaScreen());
        }

        public void NotifyOnOrdersByTablesScreenChanged()
        {
            NotifyScreenChanged(new OrdersByTablesScreen());
        }

        public void NotifyOnOrdersByWaiterScreenChanged()
        {
            NotifyScreenChanged(new OrdersByWaiterScreen());
        }

        public void NotifyOnTabsByWaiterScreenChanged()
        {
            NotifyScreenChanged(new TabsByWaiterScreen());
        }

        public void NotifyOnDeliveriesScreenChanged()
        {
            NotifyScreenChanged(new DeliveriesScreen());
        }

        public void NotifyOnReservesScreenChanged()
        {
            NotifyScreenChanged(new ReservesScreen());
        }

        /// <summary>
        /// Subject behind OrderBillCancelled. Each value pairs the projected order with the
        /// projected user who cancelled the bill.
        /// </summary>
        private readonly ISubject<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder Order, IxteMexApiV8::IxteMex.Api.Data.Security.IUser User)> orderBillCancelled =
            new Subject<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder Order, IxteMexApiV8::IxteMex.Api.Data.Security.IUser User)>();

        public IObservable<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder Order, IxteMexApiV8::IxteMex.Api.Data.Security.IUser User)> OrderBillCancelled => orderBillCancelled;

        /// <summary>
        /// Both arguments are required, and one projector builds both API objects. Unlike screen
        /// changes, the value is pushed whether or not anyone observes.
        /// </summary>
        public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder, IUser user)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));

            var projector = new Projector();
            orderBillCancelled.OnNext((projector.CreateFrom(baseOrder), projector.CreateFrom(user)));
        }

        /// <summary>
        /// Observers get true when the link to the main terminal comes up and false when it drops,
        /// in the order the notifications arrive.
        /// </summary>
        public IObservable<bool> ConnectionToMainTerminalChanged => connectionToMainTerminalChanged;

        private readonly ISubject<bool> connectionToMainTerminalChanged = new Subject<bool>();

        /// <summary>
        /// Pushed without checking for observers; with none, the subject drops the value.
        /// </summary>
        public void NotifyConnectionToMainTerminalChanged(bool isConnected)
        {
            connectionToMainTerminalChanged.OnNext(isConnected);
        }

        /// <summary>
        /// The backing field is declared further down. Field initializers all run before the
        /// constructor body, so this property never returns null.
        /// </summary>
        public IObservable<IxteMexApiV8::IxteMex.Api.Data.Orders.StornedPastOrderInfo> PastOrderStorned => pastOrderStorned;

        /// <summary>
        /// The server's storno info is converted with ToApiStornedPastOrderInfo before observers
        /// see it.
        /// </summary>
        public void NotifyPastOrderStorned(Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
        {
            pastOrderStorned.OnNext(order.ToApiStornedPastOrderInfo());
        }

        /// <summary>
        /// Restoring a reserve is not passed on to plugins here; the method does nothing.
        /// </summary>
        public void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId)
        {
        }

        private readonly ISubject<IxteMexApiV8::IxteMex.Api.Data.Orders.StornedPastOrderInfo> pastOrderStorned = new Subject<IxteMexApiV8::IxteMex.Api.Data.Orders.StornedPastOrderInfo>();

        /// <summary>
        /// Subscriptions for a cafe session opening. Each handler gets a receipt printer bound to
        /// the cash register and a view manager.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>
            cafeSessionOpeningSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>();

        /// <summary>
        /// All handlers share the printer and the view manager, and both are disposed only after
        /// the last handler returns. The view manager is null when no progress callback is given,
        /// which the using statement accepts. A handler that throws is removed, and the rest still
        /// run.
        /// </summary>
        public void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                CallHandlers(cafeSessionOpeningSubscriptions, "CafeSessionOpening",
                    s => s.Handler.Invoke((printer, viewManager)));
        }

        /// <summary>
        /// The returned disposable removes the handler again; Subscribe explains how.
        /// </summary>
        internal IDisposable SubscribeOnCafeSessionOpening(
            IRemotableAction<(IReceiptPrinter, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(cafeSessionOpeningSubscriptions, handler, plugin, "CafeSessionOpening");
        }

        /// <summary>
        /// Count is read at each call, so this turns false once the last handler unsubscribes or is
        /// dropped after a failure.
        /// </summary>
        public bool HasCafeSessionOpeningHandlers => cafeSessionOpeningSubscriptions.Count > 0;

        /// <summary>
        /// Same shape as the opening subscriptions, used when a session closes.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>
            cafeSessionClosingSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>();

        /// <summary>
        /// Mirrors OnCafeSessionOpening, with the same sharing and disposal of the printer and the
        /// view manager.
        /// </summary>
        public void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                CallHandlers(cafeSessionClosingSubscriptions, "CafeSessionClosing",
                    s => s.Handler.Invoke((printer, viewManager)));
        }

        internal IDisposable SubscribeOnCafeSessionClosing(
            IRemotableAction<(IReceiptPrinter, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(cafeSessionClosingSubscriptions, handler, plugin, "CafeSessionClosing");
        }

        public bool HasCafeSessionClosingHandlers => cafeSessionClosingSubscriptions.Count > 0;

        /// <summary>
        /// Handlers called before the payment screen opens. Each gets the order, the point of sale,
        /// an operation service, a view manager and the wrapped payment screen context.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale,
                IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>>>
            navigatingToPaymentScreenSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale,
                    IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>>>();

        /// <summary>
        /// Returns true when navigation may go on: there are no handlers, or none cancelled. Every
        /// handler runs even after one cancels, because the helper collects all results before All
        /// checks them. Example: of three handlers the second throws OperationCanceledException,
        /// giving true, false, true, so the result is false. A view manager is created here even
        /// without a callback or handlers. The context wrapper is disposed after all handlers.
        /// </summary>
        public bool OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, IPointOfSale pointOfSale,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage, PaymentScreenContext context)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var contextWrapper = new NavigatingToPaymentScreenOperationContext(context))
                return CallHandlers(navigatingToPaymentScreenSubscriptions, "NavigatingToPaymentScreen",
                    ExtensionPoints.NavigatingToPaymentScreen, baseOrder.Id, pointOfSale, token,
                    (s, order, apiPointOfSale, operationService) =>
                        s.Handler.Invoke((order, apiPointOfSale, operationService, viewManager, contextWrapper)));
        }

        internal IDisposable SubscribeOnNavigatingToPaymentScreen(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, IViewManager,
                INavigatingToPaymentScreenOperationContext)> handler, IPluginHost plugin)
        {
            return Subscribe(navigatingToPaymentScreenSubscriptions, handler, plugin,
                "NavigatingToPaymentScreen");
        }

        /// <summary>
        /// Read live from the collection, like every Has...Handlers flag backed by subscriptions.
        /// </summary>
        public bool HasNavigatingToPaymentScreenHandlers => navigatingToPaymentScreenSubscriptions.Count > 0;

        /// <summary>
        /// Handlers told after the payment screen has changed. Each gets the API context and a view
        /// manager.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)>>>
            paymentScreenUpdatedSubscriptions =
                new ReadOptimizedConcurrentCollection<
                    Subscription<IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)>>>();

        /// <summary>
        /// The API context is built once and shared by all handlers. Payments are projected against
        /// the order; the split mode and guest infos are converted, and the selected guest id is
        /// passed through. The order is not read again for each handler, and no operation service
        /// is passed.
        /// </summary>
        public void OnPaymentScreenUpdated(
            IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Api.PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
        {
            var p = new Projector();
            var apiContext = new IxteMexApiV8::IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(
                baseOrder.Id,
                context.Payments.Select(item => p.CreateFrom(item, baseOrder)).ToList(),
                context.PaymentSplitMode.ToApiPaymentSplitMode(),
                context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                context.PaymentSplitSelectedGuestId);
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
                CallHandlers(paymentScreenUpdatedSubscriptions, "PaymentScreenUpdated",
                    s => s.Handler.Invoke((apiContext, viewManager)));
        }

        internal IDisposable SubscribeOnPaymentScreenUpdated(
            IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(paymentScreenUpdatedSubscriptions, handler, plugin, "PaymentScreenUpdated");
        }

        public bool HasPaymentScreenUpdatedHandlers => paymentScreenUpdatedSubscriptions.Count > 0;

        /// <summary>
        /// Handlers called before a service cheque is printed. Each gets the order, the cooking
        /// items being sent, an operation service and a view manager.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<
                Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService,
                    IViewManager)>>>
            beforeServiceChequeSubscriptions =
                new ReadOptimizedConcurrentCollection<
                    Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService,
                        IViewManager)>>>();

        /// <summary>
        /// Returns the messages of handlers that cancelled. The result is empty when none cancelled
        /// or there are no handlers.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeServiceCheque(
            IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            // Checked before any projection, so nothing is built when no plugin listens.
            if (beforeServiceChequeSubscriptions.Count == 0)
                return Array.Empty<string>();

            var projector = new Projector();
            // Only root items whose id is listed are projected, using this order's prices,
            // discounts and taxes from the same projector. Projections that are not
            // IOrderCookingItem are dropped. Example: ids {A, B} where only A projects to a
            // cooking item give an array holding A alone. Ids not found among the root items are
            // ignored.
            var rootItems = baseOrder.Items
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder],
                    projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .OfType<IOrderCookingItem>().ToArray();
            // The projector is passed on, so the order each handler sees is projected by the same
            // projector as the items.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                return CallHandlers(beforeServiceChequeSubscriptions, "BeforeServiceCheque",
                    ExtensionPoints.BeforeServiceCheque, baseOrder.Id, token,
                    (s, order, operationService) =>
                        s.Handler.Invoke((order, rootItems, operationService, viewManager)),
                    projector);
        }

        internal IDisposable SubscribeOnBeforeServiceCheque(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)
            > handler, IPluginHost plugin)
        {
            return Subscribe(beforeServiceChequeSubscriptions, handler, plugin, "BeforeServiceCheque");
        }

        public bool HasBeforeServiceChequeHandlers => beforeServiceChequeSubscriptions.Count > 0;

        /// <summary>
        /// Handlers told after a service cheque has been printed.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager)>>>
            serviceChequePrintedSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager)>>>();

        /// <summary>
        /// Uses the cancellable path but discards its messages. The order is read again for each
        /// handler, and each handler gets its own operation service.
        /// </summary>
        public void OnServiceChequePrinted(
            IBaseOrderEntity baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                CallHandlers(serviceChequePrintedSubscriptions, "ServiceChequePrinted",
                    ExtensionPoints.ServiceChequePrinted, baseOrder.Id, token,
                    (s, apiOrder, operationService) =>
                        s.Handler.Invoke((apiOrder, operationService, viewManager)));
        }

        internal IDisposable SubscribeOnServiceChequePrinted(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(serviceChequePrintedSubscriptions, handler, plugin, "ServiceChequePrinted");
        }

        public bool HasServiceChequePrintedHandlers => serviceChequePrintedSubscriptions.Count > 0;

        /// <summary>
        /// Handlers called before a bill is printed for an order.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Security.IUser,
                IOperationService, IViewManager)>>>
            beforeOrderBillSubscriptions =
                new ReadOptimizedConcurrentCollection<
                    Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Security.IUser, IOperationService, IViewManager)>>>();

        /// <summary>
        /// All three arguments are required. The user is projected once and shared, while the order
        /// is read again and projected for each handler with the same projector. Cancellation
        /// messages come back in subscription order.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeOrderBill(
            IBaseOrderEntity baseOrder, IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (token == null) throw new ArgumentNullException(nameof(token));

            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                return CallHandlers(beforeOrderBillSubscriptions, "BeforeOrderBill",
                    ExtensionPoints.BeforeOrderBill, baseOrder.Id, token,
                    (s, apiOrder, operationService) =>
                        s.Handler.Invoke((apiOrder, apiUser, operationService, viewManager)),
                    projector);
        }

        internal IDisposable SubscribeOnBeforeOrderBill(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Security.IUser, IOperationService, IViewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeOrderBillSubscriptions, handler, plugin, "BeforeOrderBill");
        }

        public bool HasBeforeOrderBillHandlers => beforeOrderBillSubscriptions.Count > 0;

        /// <summary>
        /// Handlers that may add text to a bill cheque. Each gets the order id and returns a
        /// BillCheque or null.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, IxteMexApiV8::IxteMex.Api.Data.Cheques.BillCheque>>>
            billChequePrintingSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, IxteMexApiV8::IxteMex.Api.Data.Cheques.BillCheque>>>();

        /// <summary>
        /// Null answers are skipped, and each remaining cheque becomes one ChequeExtensions with
        /// its four text parts, in subscription order. Example: handlers return a cheque, null,
        /// then a cheque, and two extensions come back. The list is built here so the lazy Select
        /// runs once.
        /// </summary>
        public IReadOnlyCollection<ChequeExtensions> OnBillChequePrinting(Guid orderId)
        {
            var cheques = CallHandlers(billChequePrintingSubscriptions, "BillChequePrinting",
                    s => s.Handler.Invoke(orderId), cheque => cheque != null)
                .Select(x => new ChequeExtensions(
                    x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter));

            return new List<ChequeExtensions>(cheques);
        }

        internal IDisposable SubscribeOnBillChequePrinting(
            IRemotableFunc<Guid, IxteMexApiV8::IxteMex.Api.Data.Cheques.BillCheque> handler, IPluginHost plugin)
        {
            return Subscribe(billChequePrintingSubscriptions, handler, plugin, "BillChequePrinting");
        }

        public bool HasBillChequePrintingHandlers => billChequePrintingSubscriptions.Count > 0;

        /// <summary>
        /// Same for cash-register cheques, whose handlers return text to print before and after the
        /// cheque.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, IxteMexApiV8::IxteMex.Api.Data.Cheques.CashCheque>>>
            cashChequePrintingSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, IxteMexApiV8::IxteMex.Api.Data.Cheques.CashCheque>>>();

        /// <summary>
        /// The answers are split into two parallel sequences, before-cheque and after-cheque texts,
        /// both in handler order and without null cheques. Example: answers (b1, a1) and (b2, a2)
        /// give b1, b2 and a1, a2.
        /// </summary>
        public CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId)
        {
            var cheques = CallHandlers(cashChequePrintingSubscriptions, "CashChequePrinting",
                s => s.Handler.Invoke(orderId), cheque => cheque != null);

            return new CashRegisterChequeExtensions(cheques.Select(x => x.BeforeCheque), cheques.Select(x => x.AfterCheque));
        }

        internal IDisposable SubscribeOnCashChequePrinting(
            IRemotableFunc<Guid, IxteMexApiV8::IxteMex.Api.Data.Cheques.CashCheque> handler, IPluginHost plugin)
        {
            return Subscribe(cashChequePrintingSubscriptions, handler, plugin, "CashChequePrinting");
        }

        public bool HasCashChequePrintingHandlers => cashChequePrintingSubscriptions.Count > 0;

        /// <summary>
        /// Handlers told that an order was storned. Each gets the order, the new order's id and the
        /// user.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, Guid,
                IxteMexApiV8::IxteMex.Api.Data.Security.IUser)>>>
            orderStornedSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, Guid, IxteMexApiV8::IxteMex.Api.Data.Security.IUser)
                >>>();

        /// <summary>
        /// Order and user are required; they are checked before the handler count, so nulls throw
        /// even with no handlers. Both are projected once before any handler runs, so every handler
        /// sees the same snapshot. No operation service or view manager is passed, and nothing goes
        /// back to the caller.
        /// </summary>
        public void OnOrderStorned(IBaseOrderEntity baseOrder, Guid newOrderId, IUser user)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (orderStornedSubscriptions.Count == 0)
                return;

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(orderStornedSubscriptions, "OrderStorned",
                s => s.Handler.Invoke((order, newOrderId, apiUser)));
        }

        internal IDisposable SubscribeOnOrderStorned(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, Guid, IxteMexApiV8::IxteMex.Api.Data.Security.IUser)> handler, IPluginHost plugin)
        {
            return Subscribe(orderStornedSubscriptions, handler, plugin, "OrderStorned");
        }

        public bool HasOrderStornedHandlers => orderStornedSubscriptions.Count > 0;

        /// <summary>
        /// Handlers told that an order was split across cash registers.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, Guid[],
                IxteMexApiV8::IxteMex.Api.Data.Security.IUser)>>>
            orderSplittedByCashRegistersSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, Guid[], IxteMexApiV8::IxteMex.Api.Data.Security.IUser)
                >>>();

        /// <summary>
        /// Every handler gets the same array of new order ids and the order projected once. With no
        /// handlers the method returns before projecting anything.
        /// </summary>
        public void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] newOrderIds, IUser user)
        {
            if (newOrderIds == null) throw new ArgumentNullException(nameof(newOrderIds));
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (orderSplittedByCashRegistersSubscriptions.Count == 0)
                return;

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(orderSplittedByCashRegistersSubscriptions, "OrderSplittedByCashRegisters",
                s => s.Handler.Invoke((order, newOrderIds, apiUser)));
        }

        internal IDisposable SubscribeOnOrderSplittedByCashRegisters(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, Guid[], IxteMexApiV8::IxteMex.Api.Data.Security.IUser)> handler, IPluginHost plugin)
        {
            return Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin,
                "OrderSplittedByCashRegisters");
        }

        public bool HasOrderSplittedByCashRegistersHandlers => orderSplittedByCashRegistersSubscriptions.Count > 0;

        /// <summary>
        /// Handlers called before printed items are deleted. Each gets the order, the root and
        /// modifier items being deleted, the deletion method, the user and a view manager.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder,
                IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod,
                IxteMexApiV8::IxteMex.Api.Data.Security.IUser, IViewManager)>>>
            beforeDeletePrintedItemsSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<
                    IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IxteMexApiV8::IxteMex.Api.Data.Security.IUser,
                    IViewManager)>>>();

        /// <summary>
        /// Every argument except the progress callback is required. The method returns the messages
        /// of handlers that cancelled.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeletePrintedItems(
            IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IOrderDeletionMethod deletionMethod,
            IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId == null) throw new ArgumentNullException(nameof(orderItemsId));
            if (deletionMethod == null) throw new ArgumentNullException(nameof(deletionMethod));
            if (user == null) throw new ArgumentNullException(nameof(user));

            // Checked after the argument checks, so null arguments throw even when no plugin
            // listens.
            if (!HasBeforeDeletePrintedItemsHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            var apiDeletionMethod = projector.CreateFrom(deletionMethod);
            // Root items come straight from the order's items. Modifiers come from the items with
            // their children included, narrowed to IChoiceBindingEntry. Both are matched against
            // the same id set, so an id that is neither kind is ignored. Both arrays are built
            // once and shared by every handler.
            var deletingRootItems = baseOrder.Items
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder],
                    projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            var deletingModifierItems = baseOrder.Items.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i,
                    baseOrder, projector.OrdersPrices[baseOrder],
                    projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            var apiUser = projector.CreateFrom(user);
            // The entity form of CallHandlers projects the order once, with the projector already
            // used for the items, before the first handler runs. No operation service is passed.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                return CallHandlers(beforeDeletePrintedItemsSubscriptions, "BeforeDeletePrintedItems",
                    baseOrder,
                    (subscription, order) => subscription.Handler.Invoke((order, deletingRootItems,
                        deletingModifierItems, apiDeletionMethod, apiUser, viewManager)), projector);
        }

        internal IDisposable SubscribeOnBeforeDeletePrintedItems(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>,
                IDeletionMethod, IxteMexApiV8::IxteMex.Api.Data.Security.IUser, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforeDeletePrintedItemsSubscriptions, handler, plugin, "BeforeDeletePrintedItems");
        }

        public bool HasBeforeDeletePrintedItemsHandlers => beforeDeletePrintedItemsSubscriptions.Count > 0;

        /// <summary>
        /// Same as the printed-items subscriptions, without a deletion method, for items not yet
        /// printed.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder,
                IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IxteMexApiV8::IxteMex.Api.Data.Security.IUser,
                IViewManager)>>>
            beforeDeleteNonPrintedItemsSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<
                    IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IxteMexApiV8::IxteMex.Api.Data.Security.IUser, IViewManager)>>>();

        /// <summary>
        /// Mirrors OnBeforeDeletePrintedItems without the deletion method and returns the messages
        /// of handlers that cancelled.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(
            IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IUser user,
            Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId == null) throw new ArgumentNullException(nameof(orderItemsId));
            if (user == null) throw new ArgumentNullException(nameof(user));

            if (!HasBeforeDeleteNonPrintedItemsHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            var deletingRootItems = baseOrder.Items
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder],
                    projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            var deletingModifierItems = baseOrder.Items.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i,
                    baseOrder, projector.OrdersPrices[baseOrder],
                    projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            var apiUser = projector.CreateFrom(user);
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                return CallHandlers(beforeDeleteNonPrintedItemsSubscriptions, "BeforeDeleteNonPrintedItems",
                    baseOrder,
                    (subscription, order) => subscription.Handler.Invoke((order, deletingRootItems,
                        deletingModifierItems, apiUser, viewManager)), projector);
        }

        internal IDisposable SubscribeOnBeforeDeleteNonPrintedItems(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>,
                IxteMexApiV8::IxteMex.Api.Data.Security.IUser, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforeDeleteNonPrintedItemsSubscriptions, handler, plugin, "BeforeDeleteNonPrintedItems");
        }

        public bool HasBeforeDeleteNonPrintedItemsHandlers => beforeDeleteNonPrintedItemsSubscriptions.Count > 0;

        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Security.IUser,
                IViewManager)>>>
            beforeDeleteOrderSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Security.IUser, IViewManager)>>>();

        /// <summary>
        /// Returns cancellation messages. A view manager is created even when nobody subscribed; in
        /// that case the helper returns an empty result before projecting the order.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeleteOrder(
            IBaseOrderEntity baseOrder, IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));

            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
                return CallHandlers(beforeDeleteOrderSubscriptions, "BeforeDeleteOrder", baseOrder,
                    (s, order) => s.Handler.Invoke((order, apiUser, viewManager)), projector);
        }

        internal IDisposable SubscribeOnBeforeDeleteOrder(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Security.IUser, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforeDeleteOrderSubscriptions, handler, plugin, "BeforeDeleteOrder");
        }

        public bool HasBeforeDeleteOrderHandlers => beforeDeleteOrderSubscriptions.Count > 0;

        /// <summary>
        /// Handlers asked to take a barcode scanned in the order editor. Each returns true when it
        /// used the barcode.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService,
                IViewManager), bool>>>
            orderEditBarcodeScannedSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService,
                    IViewManager), bool>>>();

        /// <summary>
        /// Handlers run in subscription order until one returns true, and the rest are not called.
        /// Only the id is taken from baseOrder. Each handler gets the order read again, plus its
        /// own view manager and operation service for the order editor extension point.
        /// </summary>
        public bool OnOrderEditBarcodeScanned(
            string barcode, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            return CallHandlersUntilHandled(orderEditBarcodeScannedSubscriptions, "OrderEditBarcodeScanned",
                baseOrder.Id, ExtensionPoints.OrderEditor, token, changeProgressBarMessage,
                (s, order, os, vm) => s.Handler.Invoke((barcode, order, os, vm)));
        }

        internal IDisposable SubscribeOnOrderEditBarcodeScanned(
            IRemotableFunc<(string, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager), bool> handler, IPluginHost plugin)
        {
            return Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin, "OrderEditBarcodeScanned");
        }

        public bool HasOrderEditBarcodeScannedHandlers => orderEditBarcodeScannedSubscriptions.Count > 0;

        /// <summary>
        /// Handlers asked to take a card swiped in the order editor, on the same until-handled
        /// terms as barcodes.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(CardInputDialogResult, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder,
                IOperationService, IViewManager), bool>>>
            orderEditCardSlidedSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(CardInputDialogResult, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder,
                    IOperationService, IViewManager), bool>>>();

        /// <summary>
        /// The card result is converted to its API form inside the lambda, so each handler that is
        /// called gets its own converted value.
        /// </summary>
        public bool OnOrderEditCardSlided(
            CardInputResult card, IBaseOrder baseOrder, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            return CallHandlersUntilHandled(orderEditCardSlidedSubscriptions, "OrderEditCardSlided",
                baseOrder.Id, ExtensionPoints.OrderEditor, token, changeProgressBarMessage,
                (s, order, os, vm) => s.Handler.Invoke((card.ToApi(), order, os, vm)));
        }

        internal IDisposable SubscribeOnOrderEditCardSlided(
            IRemotableFunc<(CardInputDialogResult, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager), bool> handler,
            IPluginHost plugin)
        {
            return Subscribe(orderEditCardSlidedSubscriptions, handler, plugin, "OrderEditCardSlided");
        }

        public bool HasOrderEditCardSlidedHandlers => orderEditCardSlidedSubscriptions.Count > 0;

        /// <summary>
        /// Handlers that may name the point of sale for a bill cheque. Each gets the order and
        /// whether the bill is a storno.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale>>>
            billChequePosResolvingSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale>>>();

        /// <summary>
        /// Returns every point of sale named by handlers, in subscription order. It is empty when
        /// there are no handlers or none named a point of sale the server knows. Two handlers
        /// naming the same one give it twice.
        /// </summary>
        public IReadOnlyCollection<IPointOfSale> OnBillChequePosResolving(
            IBaseOrderEntity baseOrder, bool isStorno)
        {
            if (!HasBillChequePosResolvingHandlers)
                return Array.Empty<IPointOfSale>();

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            return CallHandlers(
                billChequePosResolvingSubscriptions,
                "BillChequePosResolving",
                s =>
                {
                    // Only the id of the handler's answer is used: the server's own point-of-sale
                    // entity is looked up. TryGet yields null for an unknown id, and the filter
                    // below drops it.
                    var apiPos = s.Handler.Invoke((order, isStorno));
                    if (apiPos == null)
                        return null;

                    return ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(apiPos.Id);
                },
                pos => pos != null);
        }

        internal IDisposable SubscribeOnBillChequePosResolving(
            IRemotableFunc<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, bool), IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale> handler, IPluginHost plugin)
        {
            return Subscribe(billChequePosResolvingSubscriptions, handler, plugin, "BillChequePosResolving");
        }

        public bool HasBillChequePosResolvingHandlers => billChequePosResolvingSubscriptions.Count > 0;

        /// <summary>
        /// Handlers called before a cheque is made for an order's payments.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder,
                IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem>, IOperationService, IViewManager)>>>
            beforeDoChequeSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder,
                    IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem>, IOperationService, IViewManager)>>>();

        /// <summary>
        /// The order is read here once, and the payment items are projected against it and shared
        /// by all handlers. The order itself is read again and projected with the same projector
        /// for each handler, under the caller's lock token. Returns the messages of handlers that
        /// cancelled.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDoCheque(
            Guid orderId, IReadOnlyCollection<IPaymentItem> paymentItems,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            var projector = new Projector();
            var order = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
            var apiPaymentItems = paymentItems
                .Select(p => projector.CreateFrom(p, order))
                .ToList();
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                return CallHandlers(beforeDoChequeSubscriptions, "BeforeDoCheque",
                    ExtensionPoints.BeforeDoCheque, orderId, token,
                    (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, apiPaymentItems,
                        operationService, viewManager)), projector);
        }

        internal IDisposable SubscribeOnBeforeDoCheque(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem>, IOperationService, IViewManager)>
                handler, IPluginHost plugin)
        {
            return Subscribe(beforeDoChequeSubscriptions, handler, plugin, "BeforeDoCheque");
        }

        public bool HasBeforeDoChequeHandlers => beforeDoChequeSubscriptions.Count > 0;

        /// <summary>
        /// Handlers called before an order's organization details are edited.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IViewManager)>>>
            beforeOrganizationDetailsEditedSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IViewManager)>>>();

        /// <summary>
        /// True means at least one handler cancelled with a non-empty message. A handler that
        /// throws OperationCanceledException with an empty message does not count, because its
        /// empty string is filtered out; with only such handlers the result is false.
        /// </summary>
        public bool OnBeforeOrganizationDetailsEditedHasErrors(
            IBaseOrderEntity baseOrder, Action<string> changeProgressBarMessage)
        {
            if (!HasBeforeOrganizationDetailsEditedHandlers)
                return false;

            var projector = new Projector();
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                return CallHandlers(beforeOrganizationDetailsEditedSubscriptions,
                        "BeforeOrganizationDetailsEdited",
                        baseOrder, (s, order) => s.Handler.Invoke((order, viewManager)), projector)
                    .Any();
        }

        internal IDisposable SubscribeOnBeforeOrganizationDetailsEdited(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforeOrganizationDetailsEditedSubscriptions, handler, plugin,
                "BeforeOrganizationDetailsEdited");
        }

        public bool HasBeforeOrganizationDetailsEditedHandlers => beforeOrganizationDetailsEditedSubscriptions.Count > 0;

        /// <summary>
        /// Handlers told of culture changes. The tuple holds the culture and the UI culture, in
        /// that order.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo, CultureInfo)>>>
            currentCultureChangedSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo, CultureInfo)>>>();

        /// <summary>
        /// The tuple goes to every handler unchanged; nothing is projected.
        /// </summary>
        public void OnCurrentCultureChanged((CultureInfo currentCulture, CultureInfo currentUICulture) culture)
        {
            if (!HasCurrentCultureChangedHandlers)
                return;

            CallHandlers(currentCultureChangedSubscriptions, "CurrentCultureChanged",
                s => s.Handler.Invoke(culture));
        }

        internal IDisposable SubscribeOnCurrentCultureChanged(
            IRemotableAction<(CultureInfo, CultureInfo)> handler, IPluginHost plugin)
        {
            return Subscribe(currentCultureChangedSubscriptions, handler, plugin, "CurrentCultureChanged");
        }

        public bool HasCurrentCultureChangedHandlers => currentCultureChangedSubscriptions.Count > 0;

        /// <summary>
        /// Handlers called before a payment is added to an order.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder,
                IViewManager)>>>
            beforePaymentAddedSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder,
                    IViewManager)>>>();

        /// <summary>
        /// Returns cancellation messages. With no handlers it returns before the order type is
        /// examined.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforePaymentAdded(
            IPaymentItem paymentItem, IBaseOrder order, Action<string> changeProgressBarMessage)
        {
            if (!HasBeforePaymentAddedHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            // The order may still be under construction. A builder becomes an order through
            // ToBaseOrder, an entity is used as is, and any other type throws
            // NotSupportedException before any handler runs.
            var baseOrder = order switch
            {
                IBaseOrderEntity e => e,
                IBaseOrderBuilder b => b.ToBaseOrder(),
                _ => throw new NotSupportedException($"Order of type {order.GetType()} is not supported.")
            };

            var apiPaymentItem = projector.CreateFrom(paymentItem, baseOrder);

            // A using declaration: the view manager is disposed when the method returns, after all
            // handlers.
            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            // Inside the lambda, order names the projected API order and hides the method
            // parameter of the same name.
            return CallHandlers(beforePaymentAddedSubscriptions, "BeforePaymentAdded",
                baseOrder, (s, order) => s.Handler.Invoke((apiPaymentItem, order, viewManager)), projector);
        }

        internal IDisposable SubscribeOnBeforePaymentAdded(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IViewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforePaymentAddedSubscriptions, handler, plugin, "BeforePaymentAdded");
        }

        public bool HasBeforePaymentAddedHandlers => beforePaymentAddedSubscriptions.Count > 0;

        /// <summary>
        /// Handlers told that a child order was created from a parent order.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService,
                IViewManager)>>>
            childOrderCreatedSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder,
                    IOperationService, IViewManager)>>>();

        /// <summary>
        /// One projector is shared by the parent and child projections for all handlers. Returns
        /// cancellation messages.
        /// </summary>
        public IReadOnlyCollection<string> OnChildOrderCreated(
            Guid parentOrderId, Guid childOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                return CallHandlers(childOrderCreatedSubscriptions, "ChildOrderCreated",
                    ExtensionPoints.ChildOrderCreated, parentOrderId, childOrderId, token,
                    (s, apiParentOrder, apiChildOrder, operationService) =>
                        s.Handler.Invoke((apiParentOrder, apiChildOrder, operationService, viewManager)), new Projector());
        }

        internal IDisposable SubscribeOnChildOrderCreated(
            IRemotableAction<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(childOrderCreatedSubscriptions, handler, plugin, "ChildOrderCreated");
        }

        public bool HasChildOrderCreatedHandlers => childOrderCreatedSubscriptions.Count > 0;

        /// <summary>
        /// Handlers asked which of their plugin's custom data keys must survive a clear. Each gets
        /// the plugin's entries and returns the keys to keep.
        /// </summary>
        private readonly
            ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>>
            beforeCustomDataClearSubscriptions =
                new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>>();

        /// <summary>
        /// Builds a map from module id to the keys its handler wants kept, then refreshes their
        /// access date in one call. Example: moduleIds {5}, a plugin of module 7 is skipped, and a
        /// plugin of module 5 with entries a and b returns a, giving {5: [a]}.
        /// </summary>
        public void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds)
        {
            var keysToPreserve = CallHandlers(
                    beforeCustomDataClearSubscriptions,
                    "BeforeCustomDataClear",
                    s =>
                    {
                        // A null or empty module list means every plugin takes part.
                        if (moduleIds != null
                            && moduleIds.Count > 0
                            && !moduleIds.Contains(s.Plugin.ModuleId))
                        {
                            return null;
                        }

                        IDictionary<string, string> customData = null;
                        try
                        {
                            // A read failure is logged and treated like having no data. The
                            // handler is then skipped but stays subscribed.
                            customData = ServiceFactory.Instance.CustomData.GetAll(
                                s.Plugin.ModuleId, threshold);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(
                                $"Could not get all custom data for plugin “{s.Plugin.Name}”, module id {s.Plugin.ModuleId}.",
                                ex);
                        }

                        // Handlers are not called when their module has nothing the read returned.
                        if (customData == null
                            || customData.Count == 0)
                        {
                            return null;
                        }

                        // A handler that throws is removed by the shared loop and adds nothing to
                        // the map.
                        var keys = s.Handler.Invoke(customData);
                        if (keys == null
                            || keys.Count == 0)
                        {
                            return null;
                        }

                        // The anonymous result keeps the module id next to the keys. No filter is
                        // given to the loop, so the nulls returned above reach Where, which drops
                        // them before ToDictionary.
                        return new
                        {
                            moduleId = s.Plugin.ModuleId,
                            keys
                        };
                    })
                .Where(a => a != null)
                .ToDictionary(a => a.moduleId, a => a.keys);

            // The service is called only when some plugin asked to keep something.
            if (keysToPreserve.Count > 0)
            {
                ServiceFactory.Instance.CustomData.UpdateAccessDate(keysToPreserve);
            }
        }

        internal IDisposable SubscribeOnBeforeCustomDataClear(
            IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler, IPluginHost plugin)
        {
            // The handler is registered first; only then is the custom data service told that this
            // module has a subscriber.
            var disposable = Subscribe(beforeCustomDataClearSubscriptions, handler, plugin,
                "BeforeCustomDataClear");

            ServiceFactory.Instance.CustomData.OnBeforeCustomDataClearSubscriberRegistered(plugin.ModuleId);

            return disposable;
        }

        public bool HasBeforeCustomDataClearHandlers => beforeCustomDataClearSubscriptions.Count > 0;

        /// <summary>
        /// Delivery sending has no handlers here, and its method returns no messages.
        /// </summary>
        public bool HasBeforeDeliverySendHandlers => false;

        public IReadOnlyCollection<string> OnBeforeDeliverySend(
            IDeliveryOrderEntity order, Action<string> changeProgressBarMessage)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Point-of-sale form of the cancellable call. It returns true when there are no handlers;
        /// otherwise true only if no handler that ran cancelled. A handler that throws any other
        /// exception is removed and adds no result, so it cannot make the answer false.
        /// </summary>
        private static bool CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions, string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId, IPointOfSale pointOfSale, ILockedObjectsToken token,
            Action<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService>
                invoke) where THandler : class
        {
            if (subscriptions.Count == 0)
            {
                return true;
            }
            return CallHandlers(subscriptions, eventName,
                    subscription => InvokeHandlerOnOrderAndPointOfSale(subscription, eventName, extensionPoints,
                        orderId, pointOfSale, token, invoke))
                .All(result => result);
        }

        /// <summary>
        /// Order-id form: each handler sees the order read again under the token, and only
        /// non-empty cancellation messages are kept. With no subscriptions it returns at once
        /// without reading the order.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions, string eventName,
            ExtensionPoints extensionPoints, Guid orderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService> invoke,
            Projector projector = null) where THandler : class
        {
            if (subscriptions.Count == 0)
                return Array.Empty<string>();

            return CallHandlers(subscriptions, eventName,
                subscription => InvokeHandlerOnOrder(subscription, eventName, extensionPoints, orderId, token,
                    invoke, projector),
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Parent-and-child form. It has no count check of its own; with no subscriptions the loop
        /// simply yields an empty list.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions, string eventName,
            ExtensionPoints extensionPoints, Guid parentOrderId, Guid childOrderId, ILockedObjectsToken token,
            Action<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService> invoke,
            Projector projector = null) where THandler : class
        {
            return CallHandlers(subscriptions, eventName,
                subscription => InvokeHandlerOnParentAndChildOrders(subscription, eventName, extensionPoints,
                    parentOrderId, childOrderId, token, invoke, projector),
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Form for handlers without a result. Each call is wrapped to return Unit.Default so the
        /// shared loop can run it, and the collected units are thrown away.
        /// </summary>
        private static void CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions, string eventName,
            Action<Subscription<THandler>> invoke) where THandler : class
        {
            CallHandlers(subscriptions, eventName, subscription =>
            {
                invoke(subscription);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Form for events that pass the order as an entity. The order is projected once before the
        /// first handler, and every handler gets that same object. Cancellation is caught here,
        /// inside the loop's call, so a cancelling handler stays subscribed while one that throws
        /// anything else is removed.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions, string eventName,
            IBaseOrderEntity baseOrder, Action<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder> invoke,
            Projector projector = null) where THandler : class
        {
            if (subscriptions.Count == 0)
                return Array.Empty<string>();

            // Reusing the caller's projector keeps the order and the items the caller projected on
            // the same projector.
            var order = (projector ?? new Projector()).CreateFrom(baseOrder);
            return CallHandlers(subscriptions, eventName, subscription =>
            {
                try
                {
                    invoke(subscription, order);
                    // Null marks a handler that let the event go on; the filter below drops it.
                    return null;
                }
                catch (OperationCanceledException ex)
                {
                    Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}",
                        subscription.Plugin.Name, eventName, ex.Message);
                    return ex.Message;
                }
            }, cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// The loop behind every event: handlers run one at a time in the collection's order.
        /// filter decides which results are kept. stopCondition is checked on every result, kept or
        /// not, and ends the loop after that handler. Results come back as a list in call order.
        /// </summary>
        private static IReadOnlyCollection<TResult> CallHandlers<THandler, TResult>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Func<Subscription<THandler>, TResult> invoke,
            Func<TResult, bool> filter = null,
            Func<TResult, bool> stopCondition = default) where THandler : class
        {
            if (subscriptions == null) throw new ArgumentNullException(nameof(subscriptions));
            if (eventName == null) throw new ArgumentNullException(nameof(eventName));
            if (invoke == null) throw new ArgumentNullException(nameof(invoke));

            var results = new List<TResult>();
            foreach (var subscription in subscriptions)
            {
                try
                {
                    Log.DebugFormat("Begin calling “{0}” plugin's handler for {1}",
                        subscription.Plugin.Name, eventName);
                    var result = invoke(subscription);
                    Log.DebugFormat("End calling “{0}” plugin's handler for {1}",
                        subscription.Plugin.Name, eventName);
                    // A result that meets the stop condition is still added first if the filter
                    // keeps it.
                    if (filter == null || filter(result))
                        results.Add(result);
                    if (stopCondition != null && stopCondition(result))
                        break;
                }
                catch (Exception e)
                {
                    // Any exception ends that handler's turn, including one raised while its
                    // arguments are built inside invoke. It is logged, the subscription is removed
                    // so it is not called again, and the loop moves on to the next.
                    Log.WarnFormat("Exception in “{0}” plugin's handler for “{1}”: {2}",
                        subscription.Plugin.Name, eventName, e);
                    subscriptions.Remove(subscription);
                }
            }
            return results;
        }

        /// <summary>
        /// True when some handler handled the event. The filter keeps only true results and the
        /// stop condition ends the loop at the first one, so the list is empty or holds one true,
        /// which SingleOrDefault turns into false or true. Example: handlers return false, then
        /// true; the third is not called and the result is true.
        /// </summary>
        private static bool CallHandlersUntilHandled<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions, string eventName,
            Guid orderId, ExtensionPoints extensionPoints,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage,
            Func<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager,
                bool> invoke) where THandler : class
        {
            return CallHandlers(subscriptions, eventName,
                    subscription => InvokeHandlerUntilHandled(subscription, orderId, extensionPoints, token,
                        changeProgressBarMessage, invoke),
                    handled => handled,
                    handled => handled)
                .SingleOrDefault();
        }

        /// <summary>
        /// Same as above for handlers that get two orders.
        /// </summary>
        private static bool CallHandlersUntilHandled<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Guid firstOrderId, Guid secondOrderId,
            ExtensionPoints extensionPoints,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage,
            Func<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager,
                bool> invoke) where THandler : class
        {
            return
                CallHandlers(subscriptions, eventName,
                        subscription => InvokeHandlerUntilHandled(subscription, firstOrderId, secondOrderId,
                            extensionPoints, token, changeProgressBarMessage, invoke),
                        handled => handled,
                        handled => handled)
                    .SingleOrDefault();
        }

        /// <summary>
        /// Runs one handler with the order read again (so it sees what the handlers before it did)
        /// and an operation service of the handler's own plugin for this extension point, under the
        /// caller's lock token and for the call only. A handler cancels by throwing
        /// OperationCanceledException: its message is returned; null when it did not cancel.
        /// </summary>
        private static string InvokeHandlerOnOrder<THandler>(Subscription<THandler> subscription, string eventName,
            ExtensionPoints extensionPoints, Guid orderId, ILockedObjectsToken token,
            Action<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService> invoke,
            Projector projector) where THandler : class
        {
            // The operation service is bound to this plugin, extension point and lock token, and
            // disposed as soon as the handler returns.
            using (var operationService = new OperationServiceInternal(subscription.Plugin, extensionPoints, token))
            {
                var apiOrder = (projector ?? new Projector()).CreateFrom(GetOrder(orderId));
                return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiOrder, operationService));
            }
        }

        /// <summary>
        /// The point-of-sale form: true when the handler did not cancel.
        /// </summary>
        private static bool InvokeHandlerOnOrderAndPointOfSale<THandler>(Subscription<THandler> subscription,
            string eventName, ExtensionPoints extensionPoints, Guid orderId, IPointOfSale pointOfSale,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService> invoke)
            where THandler : class
        {
            using (var operationService = new OperationServiceInternal(subscription.Plugin, extensionPoints, token))
            {
                // A new projector for each handler, so the point of sale is projected again each
                // time.
                var projector = new Projector();
                var apiOrder = projector.CreateFrom(GetOrder(orderId));
                var apiPointOfSale = projector.CreateFrom(pointOfSale);
                // Compared with null, so any cancellation, even one with an empty message, gives
                // false here.
                return InvokeCancellable(subscription, eventName,
                    () => invoke(subscription, apiOrder, apiPointOfSale, operationService)) == null;
            }
        }

        /// <summary>
        /// The parent and the new child order: the child may not be readable yet, then the handler
        /// gets null for it.
        /// </summary>
        private static string InvokeHandlerOnParentAndChildOrders<THandler>(Subscription<THandler> subscription,
            string eventName, ExtensionPoints extensionPoints, Guid parentOrderId, Guid childOrderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService> invoke,
            Projector projector) where THandler : class
        {
            using (var operationService = new OperationServiceInternal(subscription.Plugin, extensionPoints, token))
            {
                var apiProjector = projector ?? new Projector();
                // The parent is read with GetOrder, the child with TryGet.
                var apiParentOrder = apiProjector.CreateFrom(GetOrder(parentOrderId));
                var childOrder = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(childOrderId);
                var apiChildOrder = childOrder != null ? apiProjector.CreateFrom(childOrder) : null;
                return InvokeCancellable(subscription, eventName,
                    () => invoke(subscription, apiParentOrder, apiChildOrder, operationService));
            }
        }

        /// <summary>
        /// One handler of an until-handled event, with a view manager and an operation service of
        /// its own; its result says whether it handled the event.
        /// </summary>
        private static bool InvokeHandlerUntilHandled<THandler>(Subscription<THandler> subscription, Guid orderId,
            ExtensionPoints extensionPoints, ILockedObjectsToken token, Action<string> changeProgressBarMessage,
            Func<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager, bool> invoke)
            where THandler : class
        {
            // Both objects are disposed when this handler returns, before the next one is called.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            using (var operationService = new OperationServiceInternal(subscription.Plugin, extensionPoints, token))
                return invoke(subscription, new Projector().CreateFrom(GetOrder(orderId)), operationService, viewManager);
        }

        /// <summary>
        /// The two-order form: both orders are projected by one projector.
        /// </summary>
        private static bool InvokeHandlerUntilHandled<THandler>(Subscription<THandler> subscription,
            Guid firstOrderId, Guid secondOrderId, ExtensionPoints extensionPoints, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage,
            Func<Subscription<THandler>, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager, bool> invoke)
            where THandler : class
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            using (var operationService = new OperationServiceInternal(subscription.Plugin, extensionPoints, token))
            {
                var projector = new Projector();
                return invoke(subscription, projector.CreateFrom(GetOrder(firstOrderId)),
                    projector.CreateFrom(GetOrder(secondOrderId)), operationService, viewManager);
            }
        }

        /// <summary>
        /// Only OperationCanceledException becomes a message; any other exception goes up to the
        /// shared loop.
        /// </summary>
        private static string InvokeCancellable<THandler>(Subscription<THandler> subscription, string eventName, Action invoke)
            where THandler : class
        {
            try
            {
                invoke();
                return null;
            }
            catch (OperationCanceledException ex)
            {
                Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);
                return ex.Message;
            }
        }

        /// <summary>
        /// Reads the order from the front entities on every call, so each handler sees its current
        /// state.
        /// </summary>
        private static IBaseOrderEntity GetOrder(Guid orderId)
        {
            return ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
        }

        /// <summary>
        /// The Subscription constructor rejects a null plugin. The remover is given both to the
        /// plugin host and, wrapped in RemotableDisposable, to the caller. A disposable from
        /// Disposable.Create runs its action once, so disposing it from both sides removes and logs
        /// once.
        /// </summary>
        private static IDisposable Subscribe<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> handlers, THandler handler, IPluginHost plugin,
            string notificationName) where THandler : class
        {
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            var subscription = new Subscription<THandler>(handler, plugin);
            // Added before the remover exists, so the subscription is live when this returns.
            handlers.Add(subscription);
            var disposable = Disposable.Create(() =>
            {
                handlers.Remove(subscription);
                Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{notificationName}”");
            });
            plugin.AddResource(disposable);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{notificationName}”");

            return new RemotableDisposable(disposable);
        }

        /// <summary>
        /// Without a progress callback, handlers get a null view manager.
        /// </summary>
        private static PluginViewManager GetViewManagerOrNull(Action<string> changeProgressBarMessage)
        {
            return changeProgressBarMessage == null
                ? null
                : new PluginViewManager(changeProgressBarMessage, false);
        }
    }
}
