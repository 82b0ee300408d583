extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Subjects;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.Framework.Common;
using IxteMex.Api.V9.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Screens;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMex.Api.Ipc;
using IxteMexApiV9::IxteMex.Api.OperationContexts;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Common;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// Pairs a plugin's handler with the plugin that registered it, so each subscription stays
        /// tied to its owning plugin host. Both parts are required and checked when the pair is
        /// built, so a stored subscription never holds a null handler or plugin.
        /// </summary>
        private sealed class Subscription<THandler>
        {
            public Subscription(THandler handler, [NotNull] IPluginHost plugin)
            {
                // THandler is unconstrained, so for a value-type handler this comparison is always
                // false and the check only rejects null references.
                if (handler == null)
                    throw new ArgumentNullException(nameof(handler));
                if (plugin == null)
                    throw new ArgumentNullException(nameof(plugin));

                Handler = handler;
                Plugin = plugin;
            }

            public THandler Handler { get; }

            /// <summary>
            /// Guaranteed non-null by the constructor check; code reading subscriptions can use
            /// Plugin without a null test.
            /// </summary>
            [NotNull]
            public IPluginHost Plugin { get; }
        }

        /// <summary>
        /// Each SubscribeOn* method adds the handler to its own per-event collection through the
        /// shared Subscribe helper, passing the event name for identification. The returned
        /// IDisposable is the caller's handle for ending that subscription.
        /// </summary>
        internal IDisposable SubscribeOnReserveRestored(
            IRemotableAction<(IReserve reserve, Guid orderId)> handler, IPluginHost plugin)
        {
            return Subscribe(reserveRestoredSubscriptions, handler, plugin, nameof(ReserveRestored));
        }
        /// <summary>
        /// True while at least one subscription is held for this event. Callers can check this to
        /// skip building event arguments when no plugin listens; it reflects the count at the
        /// moment of reading, because subscriptions may change concurrently.
        /// </summary>
        public bool HasReserveRestoredHandlers => reserveRestoredSubscriptions.Count > 0;

        internal IDisposable SubscribeOnOrderSplittedByCashRegisters(
            IRemotableAction<(IOrder mainOrder, Guid[] ordersIds, IUser user)> handler, IPluginHost plugin)
        {
            return Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin,
                nameof(OrderSplittedByCashRegisters));
        }
        public bool HasOrderSplittedByCashRegistersHandlers => orderSplittedByCashRegistersSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeAddOrderItems(
            IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeAddOrderItemsSubscriptions, handler, plugin, nameof(BeforeAddOrderItems));
        }
        public bool HasBeforeAddOrderItemsHandlers => beforeAddOrderItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeletePrintedItems(
            IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeletePrintedItemsSubscriptions, handler, plugin, nameof(BeforeDeletePrintedItems));
        }
        public bool HasBeforeDeletePrintedItemsHandlers => beforeDeletePrintedItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeleteNonPrintedItems(
            IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeleteNonPrintedItemsSubscriptions, handler, plugin, nameof(BeforeDeleteNonPrintedItems));
        }
        public bool HasBeforeDeleteNonPrintedItemsHandlers => beforeDeleteNonPrintedItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeleteOrder(
            IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeleteOrderSubscriptions, handler, plugin, nameof(BeforeDeleteOrder));
        }
        public bool HasBeforeDeleteOrderHandlers => beforeDeleteOrderSubscriptions.Count > 0;

        /// <summary>
        /// Unlike the action-based events, this handler returns a bool, so the subscriber gives a
        /// result back to the caller rather than only observing the scan.
        /// </summary>
        internal IDisposable SubscribeOnOrderEditBarcodeScanned(
            IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>
                handler, IPluginHost plugin)
        {
            return Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin, nameof(OrderEditBarcodeScanned));
        }
        public bool HasOrderEditBarcodeScannedHandlers => orderEditBarcodeScannedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnOrderEditCardSlided(
            IRemotableFunc<(CardInputDialogResult dialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler,
            IPluginHost plugin)
        {
            return Subscribe(orderEditCardSlidedSubscriptions, handler, plugin, nameof(OrderEditCardSlided));
        }
        public bool HasOrderEditCardSlidedHandlers => orderEditCardSlidedSubscriptions.Count > 0;

        /// <summary>
        /// This handler returns an IPointOfSale, so a plugin can supply the point of sale used for
        /// the bill cheque; needChequeNumber is passed through to it.
        /// </summary>
        internal IDisposable SubscribeOnBillChequePosResolving(
            IRemotableFunc<(IOrder order, bool needChequeNumber), IPointOfSale> handler, IPluginHost plugin)
        {
            return Subscribe(billChequePosResolvingSubscriptions, handler, plugin, nameof(BillChequePosResolving));
        }
        public bool HasBillChequePosResolvingHandlers => billChequePosResolvingSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDoCheque(
            IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDoChequeSubscriptions, handler, plugin, nameof(BeforeDoCheque));
        }
        public bool HasBeforeDoChequeHandlers => beforeDoChequeSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeOrganizationDetailsEdited(
            IRemotableAction<(IOrder order, IViewManager viewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforeOrganizationDetailsEditedSubscriptions, handler, plugin,
                nameof(BeforeOrganizationDetailsEdited));
        }
        public bool HasBeforeOrganizationDetailsEditedHandlers =>
            beforeOrganizationDetailsEditedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnCurrentCultureChanged(
            IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)> handler, IPluginHost plugin)
        {
            return Subscribe(currentCultureChangedSubscriptions, handler, plugin, nameof(CurrentCultureChanged));
        }
        public bool HasCurrentCultureChangedHandlers => currentCultureChangedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforePaymentAdded(
            IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforePaymentAddedSubscriptions, handler, plugin, nameof(BeforePaymentAdded));
        }
        public bool HasBeforePaymentAddedHandlers => beforePaymentAddedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnChildOrderCreated(
            IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(childOrderCreatedSubscriptions, handler, plugin, nameof(ChildOrderCreated));
        }
        public bool HasChildOrderCreatedHandlers => childOrderCreatedSubscriptions.Count > 0;

        /// <summary>
        /// Besides the normal registration, this event also informs the custom data service which
        /// module subscribed. The subscription is created first, so it is already in the collection
        /// when the service hears of the module.
        /// </summary>
        internal IDisposable SubscribeOnBeforeCustomDataClear(
            IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler, IPluginHost plugin)
        {
            // The subscription is kept in a local variable rather than returned at once, because
            // the custom data service must be notified before the caller receives it.
            var disposable = Subscribe(beforeCustomDataClearSubscriptions, handler, plugin,
                nameof(BeforeCustomDataClear));
            // Uses plugin.ModuleId, so a null plugin fails here with a NullReferenceException if
            // Subscribe has not already rejected it.
            ServiceFactory.Instance.CustomData.OnBeforeCustomDataClearSubscriberRegistered(plugin.ModuleId);
            return disposable;
        }
        public bool HasBeforeCustomDataClearHandlers => beforeCustomDataClearSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeProceedOrderPayment(
            IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeProceedOrderPaymentSubscriptions, handler, plugin,
                nameof(BeforeProceedOrderPayment));
        }
        public bool HasBeforeProceedOrderPaymentHandlers => beforeProceedOrderPaymentSubscriptions.Count > 0;

        /// <summary>
        /// The handler returns a GetEInvoiceNumberResult, so the plugin supplies the e-invoice
        /// number for the given order id.
        /// </summary>
        internal IDisposable SubscribeOnGetEInvoiceNumber(
            IRemotableFunc<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult> handler,
            IPluginHost plugin)
        {
            return Subscribe(getEInvoiceNumberSubscriptions, handler, plugin, nameof(GetEInvoiceNumber));
        }
        public bool HasGetEInvoiceNumberHandlers => getEInvoiceNumberSubscriptions.Count > 0;

        /// <summary>
        /// The bool result lets the subscriber answer the confirmation; invoiceNumberIsProcessed
        /// tells it whether the number was processed.
        /// </summary>
        internal IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(
            IRemotableFunc<(Guid orderId, bool invoiceNumberIsProcessed), bool> handler, IPluginHost plugin)
        {
            return Subscribe(confirmEInvoiceNumberProcessedSubscriptions, handler, plugin,
                nameof(ConfirmEInvoiceNumberProcessed));
        }
        public bool HasConfirmEInvoiceNumberProcessedHandlers => confirmEInvoiceNumberProcessedSubscriptions.Count > 0;

        /// <summary>
        /// Each removed item is a pair of order item id and decimal count, so partial quantities
        /// such as 0.5 of an item can be reported along with the chosen reason id.
        /// </summary>
        internal IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(
            IRemotableAction<(Guid orderId, IReadOnlyCollection<(Guid orderItemId, decimal count)> removedItems, Guid selectedReason)>
                handler, IPluginHost plugin)
        {
            return Subscribe(partialOrderItemsRemovalTypeSelectedSubscriptions, handler, plugin,
                nameof(PartialOrderItemsRemovalTypeSelected));
        }
        public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => partialOrderItemsRemovalTypeSelectedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnRemovalTypeSelected(
            IRemotableAction<(Guid orderId, Guid selectedReason)> handler, IPluginHost plugin)
        {
            return Subscribe(removalTypeSelectedSubscriptions, handler, plugin, nameof(RemovalTypeSelected));
        }
        public bool HasRemovalTypeSelectedHandlers => removalTypeSelectedSubscriptions.Count > 0;

        /// <summary>
        /// All subject and subscription collections are created here, before any Subscribe or
        /// Has*Handlers call can reach them. Every Has*Handlers property reads Count without a null
        /// check, so each collection used elsewhere must be set up in this constructor.
        /// </summary>
        public NotificationsProvider()
        {
            // Subjects carry push-style notifications through System.Reactive; the other events
            // keep explicit subscription lists instead.
            screenChanged = new Subject<IScreen>();
            orderBillCancelled = new Subject<(IOrder order, IUser user)>();
            connectionToMainTerminalChanged = new Subject<bool>();
            pastOrderStorned = new Subject<StornedPastOrderInfo>();

            // ReadOptimizedConcurrentCollection is used for every subscription list, so
            // collections can be read while plugins subscribe or unsubscribe from other threads.
            // Each collection's element type must match the handler type its SubscribeOn* method
            // accepts, or the Subscribe call will not compile.
            cafeSessionOpeningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter receiptPrinter, IViewManager viewManager)>>>();
            cafeSessionClosingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter receiptPrinter, IViewManager viewManager)>>>();
            navigatingToPaymentScreenSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IPointOfSale pos, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)>>>();
            paymentScreenUpdatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext context, IViewManager viewManager)>>>();
            beforeServiceChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderCookingItem> selectedItems, IOperationService operationService, IViewManager viewManager)>>>();
            serviceChequePrintedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)>>>();
            beforeOrderBillSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IUser user, IOperationService operationService, IViewManager viewManager)>>>();
            billChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ChequeExtensions>>>();
            cashChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ShortenedChequeExtensions>>>();
            documentInvoicePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDocument, ChequeExtensions>>>();
            orderStornedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, Guid stornedItemId, IUser user)>>>();
            // From here on the collections match the SubscribeOn* methods in this file; the
            // entries above serve events handled elsewhere in this partial class.
            reserveRestoredSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReserve reserve, Guid orderId)>>>();
            orderSplittedByCashRegistersSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder mainOrder, Guid[] ordersIds, IUser user)>>>();
            beforeAddOrderItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)>>>();
            beforeDeletePrintedItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)>>>();
            beforeDeleteNonPrintedItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)>>>();
            beforeDeleteOrderSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)>>>();
            orderEditBarcodeScannedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>>>();
            orderEditCardSlidedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(CardInputDialogResult dialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool>>>();
            billChequePosResolvingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IOrder order, bool needChequeNumber), IPointOfSale>>>();
            beforeDoChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)>>>();
            beforeOrganizationDetailsEditedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IViewManager viewManager)>>>();
            currentCultureChangedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)>>>();
            beforePaymentAddedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>>>();
            childOrderCreatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)>>>();
            // The handler takes the custom data dictionary and returns a collection of strings, so
            // a subscriber can give back keys in answer to a pending clear.
            beforeCustomDataClearSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>>();
            beforeProceedOrderPaymentSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)>>>();
            getEInvoiceNumberSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult>>>();
            confirmEInvoiceNumberProcessedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid orderId, bool invoiceNumberIsProcessed), bool>>>();
            partialOrderItemsRemovalTypeSelectedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid orderId, IReadOnlyCollection<(Guid orderItemId, decimal count)> removedItems, Guid selectedReason)>>>();
            removalTypeSelectedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid orderId, Guid selectedReason)>>>();
        }

        /// <summary>
        /// Shared by all instances of the partial class for logging.
        /// </summary>
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<NotificationsProvider>();

        private bool isOnDeliveryClientEditScreen;

        private readonly Subject<IScreen> screenChanged;

        public IObservable<IScreen> ScreenChanged => screenChanged;

        /// <summary>
        /// Every real screen change clears the delivery-client flag. Plugins then never see a stale
        /// suppression after leaving the client editor. OnNext is skipped when nobody is listening.
        /// </summary>
        private void NotifyScreenChanged(IScreen screen)
        {
            isOnDeliveryClientEditScreen = false;
            if (!screenChanged.HasObservers)
                return;
            screenChanged.OnNext(screen);
        }

        public void NotifyOnUnknownScreenChanged()
        {
            NotifyScreenChanged(new Data.Screens.UnknownScreen());
        }

        public void NotifyOnAdditionalOperationsScreenChanged()
        {
            NotifyScreenChanged(new Data.Screens.AdditionalOperationsScreen());
        }

        public void NotifyOnOrderEditScreenChanged(Brarovo.CashServer.Services.Data.Orders.ICommonOrderEntity order)
        {
            NotifyScreenChanged(new Data.Screens.OrderEditScreen
            {
                Order = new Data.Projector().CreateFrom((Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity)order)
            });
        }

        public void NotifyOnClosedOrderScreenChanged(Brarovo.CashServer.Services.Data.Orders.ICommonOrderEntity order)
        {
            NotifyScreenChanged(new Data.Screens.ClosedOrderScreen
            {
                Order = new Data.Projector().CreateFrom((Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity)order)
            });
        }

        /// <summary>
        /// Returning from the delivery client editor to the delivery order editor is not reported
        /// as a screen change: the flag set by NotifyOnDeliveryClientEditScreenChanged swallows
        /// exactly one such notification.
        /// </summary>
        public void NotifyOnDeliveryOrderEditScreenChanged(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity order, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            if (isOnDeliveryClientEditScreen)
            {
                isOnDeliveryClientEditScreen = false;
                return;
            }
            NotifyScreenChanged(new Data.Screens.DeliveryOrderEditScreen
            {
                Order = new Data.Projector().CreateFrom(order, new Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>(customer))
            });
        }

        public void NotifyOnDeliveryClientEditScreenChanged(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity order, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            isOnDeliveryClientEditScreen = true;
        }

        public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity order, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            NotifyScreenChanged(new Data.Screens.UnmodifiableDeliveryOrderScreen
            {
                Order = new Data.Projector().CreateFrom(order, new Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>(customer))
            });
        }

        public void NotifyOnReserveEditScreenChanged(Brarovo.CashServer.Services.Data.IReserveEntity reserve, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            NotifyScreenChanged(new Data.Screens.ReserveEditScreen
            {
                Reserve = new Data.Projector().CreateFrom(reserve, customer)
            });
        }

        public void NotifyOnOrderPayScreenChanged(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, Brarovo.CashServer.Services.Data.PaymentSplitMode paymentSplitMode)
        {
            NotifyScreenChanged(new Data.Screens.OrderPayScreen
            {
                Order = new Data.Projector().CreateFrom(order),
                PaymentSplitMode = paymentSplitMode.ToApiPaymentSplitMode()
            });
        }

        public void NotifyOnOpenCafeSessionScreenChanged(Brarovo.CashServer.Services.Data.ICashRegister cashRegister)
        {
            NotifyScreenChanged(new Data.Screens.OpenCafeSessionScreen
            {
                CashRegister = new Data.Projector().CreateFrom(cashRegister)
            });
        }

        public void NotifyOnCloseCafeSessionScreenChanged(Brarovo.CashServer.Services.Data.ICashRegister cashRegister)
        {
            NotifyScreenChanged(new Data.Screens.CloseCafeSessionScreen
            {
                CashRegister = new Data.Projector().CreateFrom(cashRegister)
            });
        }

        public void NotifyOnLockScreenChanged() => NotifyScreenChanged(new Data.Screens.LockScreen());

        public void NotifyOnOpenOrdersScreenChanged() => NotifyScreenChanged(new Data.Screens.OpenOrdersScreen());

        public void NotifyOnClosedOrdersScreenChanged() => NotifyScreenChanged(new Data.Screens.ClosedOrdersScreen());

        public void NotifyOnPreliminaryOrdersScreenChanged() => NotifyScreenChanged(new Data.Screens.PreliminaryOrdersScreen());

        public void NotifyOnDocumentsScreenChanged() => NotifyScreenChanged(new Data.Screens.DocumentsScreen());

        public void NotifyOnSectionSchemaScreenChanged() => NotifyScreenChanged(new Data.Screens.SectionSchemaScreen());

        public void NotifyOnOrdersByTablesScreenChanged() => NotifyScreenChanged(new Data.Screens.OrdersByTablesScreen());

        public void NotifyOnOrdersByWaiterScreenChanged() => NotifyScreenChanged(new Data.Screens.OrdersByWaiterScreen());

        public void NotifyOnTabsByWaiterScreenChanged() => NotifyScreenChanged(new Data.Screens.TabsByWaiterScreen());

        public void NotifyOnDeliveriesScreenChanged() => NotifyScreenChanged(new Data.Screens.DeliveriesScreen());

        public void NotifyOnReservesScreenChanged() => NotifyScreenChanged(new Data.Screens.ReservesScreen());

        /// <summary>
        /// Unlike the plugin handler collections, these subjects are plain Rx subjects: an exception
        /// thrown by an observer goes back to the caller of the Notify method.
        /// </summary>
        private readonly Subject<(IOrder order, IUser user)> orderBillCancelled;

        public IObservable<(IOrder order, IUser user)> OrderBillCancelled => orderBillCancelled;

        public void NotifyOrderBillCancelled(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Data.IUser user)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));

            var projector = new Data.Projector();
            orderBillCancelled.OnNext((projector.CreateFrom(baseOrder), projector.CreateFrom(user)));
        }

        private readonly Subject<bool> connectionToMainTerminalChanged;

        public IObservable<bool> ConnectionToMainTerminalChanged => connectionToMainTerminalChanged;

        public void NotifyConnectionToMainTerminalChanged(bool isConnected)
        {
            connectionToMainTerminalChanged.OnNext(isConnected);
        }

        private readonly Subject<StornedPastOrderInfo> pastOrderStorned;

        public IObservable<StornedPastOrderInfo> PastOrderStorned => pastOrderStorned;

        public void NotifyPastOrderStorned(Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
        {
            pastOrderStorned.OnNext(order.ToApiStornedPastOrderInfo());
        }
    }
}
