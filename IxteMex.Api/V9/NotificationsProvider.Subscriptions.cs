/*
 * Lets V9 plug-ins subscribe handlers to host notifications, and delivers each host event to those
 * handlers. Each notification has its own collection of Subscription entries, and each entry pairs
 * a handler with the plug-in host that registered it. The host calls an On... method. That method
 * first checks the matching Has...Handlers count, then projects server entities into API objects
 * with a Projector and hands them to each subscriber. A handler cancels by throwing
 * OperationCanceledException, and the messages it leaves are what the host gets back. Screen
 * changes, bill cancellation, terminal connection and past-order storno go to Rx subjects instead.
 * The screen notifications share one delivery-client flag.
 */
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
        /// Pairs a handler with the plug-in host that subscribed it. The host is read on every
        /// call, both for its Name in the cancellation log and to build that plug-in's own
        /// OperationServiceInternal.
        /// </summary>
        private sealed class Subscription<THandler>
        {
            public Subscription(THandler handler, [NotNull] IPluginHost plugin)
            {
                // Both checks run before anything is stored, so a built Subscription never has a
                // null Plugin. InvokeCancellable and the order-bearing CallHandlers overloads
                // dereference subscription.Plugin without checking it again.
                if (handler == null)
                    throw new ArgumentNullException(nameof(handler));
                if (plugin == null)
                    throw new ArgumentNullException(nameof(plugin));

                Handler = handler;
                Plugin = plugin;
            }

            /// <summary>
            /// Set only in the constructor and never replaced, so one Subscription always calls the
            /// same handler for the same plug-in.
            /// </summary>
            public THandler Handler { get; }

            /// <summary>
            /// The attribute is only an annotation. The constructor's null check is what keeps this
            /// value non-null.
            /// </summary>
            [NotNull]
            public IPluginHost Plugin { get; }
        }

        /// <summary>
        /// Every SubscribeOn... method has this shape. It hands Subscribe its own collection and
        /// the interface member's name, and nameof keeps that event name in step with
        /// INotificationService if the member is renamed. The caller gets back the IDisposable that
        /// Subscribe returns.
        /// </summary>
        internal IDisposable SubscribeOnReserveRestored(
            IRemotableAction<(IReserve reserve, Guid orderId)> handler, IPluginHost plugin)
        {
            return Subscribe(reserveRestoredSubscriptions, handler, plugin, nameof(INotificationService.ReserveRestored));
        }
        /// <summary>
        /// Every Has...Handlers property reads its collection's Count at the moment of the call.
        /// The On... methods test it first so that no order, user or item is projected when no
        /// plug-in listens.
        /// </summary>
        public bool HasReserveRestoredHandlers => reserveRestoredSubscriptions.Count > 0;

        internal IDisposable SubscribeOnOrderSplittedByCashRegisters(
            IRemotableAction<(IOrder mainOrder, Guid[] ordersIds, IUser user)> handler, IPluginHost plugin)
        {
            return Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin,
                nameof(INotificationService.OrderSplittedByCashRegisters));
        }
        public bool HasOrderSplittedByCashRegistersHandlers => orderSplittedByCashRegistersSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeAddOrderItems(
            IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeAddOrderItemsSubscriptions, handler, plugin, nameof(INotificationService.BeforeAddOrderItems));
        }
        public bool HasBeforeAddOrderItemsHandlers => beforeAddOrderItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeletePrintedItems(
            IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeletePrintedItemsSubscriptions, handler, plugin, nameof(INotificationService.BeforeDeletePrintedItems));
        }
        public bool HasBeforeDeletePrintedItemsHandlers => beforeDeletePrintedItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeleteNonPrintedItems(
            IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeleteNonPrintedItemsSubscriptions, handler, plugin, nameof(INotificationService.BeforeDeleteNonPrintedItems));
        }
        public bool HasBeforeDeleteNonPrintedItemsHandlers => beforeDeleteNonPrintedItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeleteOrder(
            IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDeleteOrderSubscriptions, handler, plugin, nameof(INotificationService.BeforeDeleteOrder));
        }
        public bool HasBeforeDeleteOrderHandlers => beforeDeleteOrderSubscriptions.Count > 0;

        /// <summary>
        /// A Func rather than an Action: the bool a handler returns says whether it handled the
        /// scan. CallHandlersUntilHandled turns these answers into the single result of
        /// OnOrderEditBarcodeScanned.
        /// </summary>
        internal IDisposable SubscribeOnOrderEditBarcodeScanned(
            IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>
                handler, IPluginHost plugin)
        {
            return Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin, nameof(INotificationService.OrderEditBarcodeScanned));
        }
        public bool HasOrderEditBarcodeScannedHandlers => orderEditBarcodeScannedSubscriptions.Count > 0;

        /// <summary>
        /// Same bool-returning shape as the barcode notification, and delivered by
        /// OnOrderEditCardSlided through the same CallHandlersUntilHandled path.
        /// </summary>
        internal IDisposable SubscribeOnOrderEditCardSlided(
            IRemotableFunc<(CardInputDialogResult dialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler,
            IPluginHost plugin)
        {
            return Subscribe(orderEditCardSlidedSubscriptions, handler, plugin, nameof(INotificationService.OrderEditCardSlided));
        }
        public bool HasOrderEditCardSlidedHandlers => orderEditCardSlidedSubscriptions.Count > 0;

        /// <summary>
        /// A handler returns an API point of sale, or null for none. OnBillChequePosResolving maps
        /// each returned id back to the server's entity.
        /// </summary>
        internal IDisposable SubscribeOnBillChequePosResolving(
            IRemotableFunc<(IOrder order, bool needChequeNumber), IPointOfSale> handler, IPluginHost plugin)
        {
            return Subscribe(billChequePosResolvingSubscriptions, handler, plugin, nameof(INotificationService.BillChequePosResolving));
        }
        public bool HasBillChequePosResolvingHandlers => billChequePosResolvingSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDoCheque(
            IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeDoChequeSubscriptions, handler, plugin, nameof(INotificationService.BeforeDoCheque));
        }
        public bool HasBeforeDoChequeHandlers => beforeDoChequeSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeOrganizationDetailsEdited(
            IRemotableAction<(IOrder order, IViewManager viewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforeOrganizationDetailsEditedSubscriptions, handler, plugin,
                nameof(INotificationService.BeforeOrganizationDetailsEdited));
        }
        public bool HasBeforeOrganizationDetailsEditedHandlers =>
            beforeOrganizationDetailsEditedSubscriptions.Count > 0;

        /// <summary>
        /// The handler receives a pair of cultures. OnCurrentCultureChanged passes the host's
        /// culture tuple through unchanged; tuple element names are not part of the type, so the
        /// argument converts.
        /// </summary>
        internal IDisposable SubscribeOnCurrentCultureChanged(
            IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)> handler, IPluginHost plugin)
        {
            return Subscribe(currentCultureChangedSubscriptions, handler, plugin, nameof(INotificationService.CurrentCultureChanged));
        }
        public bool HasCurrentCultureChangedHandlers => currentCultureChangedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforePaymentAdded(
            IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler, IPluginHost plugin)
        {
            return Subscribe(beforePaymentAddedSubscriptions, handler, plugin, nameof(INotificationService.BeforePaymentAdded));
        }
        public bool HasBeforePaymentAddedHandlers => beforePaymentAddedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnChildOrderCreated(
            IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> handler,
            IPluginHost plugin)
        {
            return Subscribe(childOrderCreatedSubscriptions, handler, plugin, nameof(INotificationService.ChildOrderCreated));
        }
        public bool HasChildOrderCreatedHandlers => childOrderCreatedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeCustomDataClear(
            IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler, IPluginHost plugin)
        {
            // The subscription is stored before the custom-data service is told, so it is already
            // in the collection when OnBeforeCustomDataClearSubscriberRegistered runs with the
            // plug-in's ModuleId.
            var disposable = Subscribe(beforeCustomDataClearSubscriptions, handler, plugin,
                nameof(INotificationService.BeforeCustomDataClear));
            // Unlike every other SubscribeOn... method, this one also notifies another service. It
            // reads plugin.ModuleId, so plugin is dereferenced here after Subscribe has returned.
            ServiceFactory.Instance.CustomData.OnBeforeCustomDataClearSubscriberRegistered(plugin.ModuleId);
            return disposable;
        }
        public bool HasBeforeCustomDataClearHandlers => beforeCustomDataClearSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeProceedOrderPayment(
            IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)> handler,
            IPluginHost plugin)
        {
            return Subscribe(beforeProceedOrderPaymentSubscriptions, handler, plugin,
                nameof(INotificationService.BeforeProceedOrderPayment));
        }
        public bool HasBeforeProceedOrderPaymentHandlers => beforeProceedOrderPaymentSubscriptions.Count > 0;

        /// <summary>
        /// Handlers return a GetEInvoiceNumberResult. HasExactlyOneGetEInvoiceNumberHandler further
        /// down lets callers tell a single subscriber apart from several.
        /// </summary>
        internal IDisposable SubscribeOnGetEInvoiceNumber(
            IRemotableFunc<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult> handler,
            IPluginHost plugin)
        {
            return Subscribe(getEInvoiceNumberSubscriptions, handler, plugin, nameof(INotificationService.GetEInvoiceNumber));
        }
        public bool HasGetEInvoiceNumberHandlers => getEInvoiceNumberSubscriptions.Count > 0;

        /// <summary>
        /// The bool result is the handler's answer about the processed invoice number.
        /// HasExactlyOneConfirmEInvoiceNumberProcessedHandler exposes the Count == 1 case.
        /// </summary>
        internal IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(
            IRemotableFunc<(Guid orderId, bool invoiceNumberIsProcessed), bool> handler, IPluginHost plugin)
        {
            return Subscribe(confirmEInvoiceNumberProcessedSubscriptions, handler, plugin,
                nameof(INotificationService.ConfirmEInvoiceNumberProcessed));
        }
        public bool HasConfirmEInvoiceNumberProcessedHandlers => confirmEInvoiceNumberProcessedSubscriptions.Count > 0;

        /// <summary>
        /// The removed items are pairs of item id and decimal count, so fractional quantities are
        /// carried as they are. OnPartialOrderItemsRemovalTypeSelected forwards the host's list
        /// without copying it.
        /// </summary>
        internal IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(
            IRemotableAction<(Guid orderId, IReadOnlyCollection<(Guid orderItemId, decimal count)> removedItems, Guid selectedReason)>
                handler, IPluginHost plugin)
        {
            return Subscribe(partialOrderItemsRemovalTypeSelectedSubscriptions, handler, plugin,
                nameof(INotificationService.PartialOrderItemsRemovalTypeSelected));
        }
        public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => partialOrderItemsRemovalTypeSelectedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnRemovalTypeSelected(
            IRemotableAction<(Guid orderId, Guid selectedReason)> handler, IPluginHost plugin)
        {
            return Subscribe(removalTypeSelectedSubscriptions, handler, plugin, nameof(INotificationService.RemovalTypeSelected));
        }
        public bool HasRemovalTypeSelectedHandlers => removalTypeSelectedSubscriptions.Count > 0;

        // The subscription lists the constructor fills, one for each notification (typed as there).
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter receiptPrinter, IViewManager viewManager)>>> cafeSessionOpeningSubscriptions;
        /// <summary>
        /// Same handler type as the opening collection. Both are delivered with a PluginPrinter and
        /// a view manager that are created per host call.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter receiptPrinter, IViewManager viewManager)>>> cafeSessionClosingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IPointOfSale pos, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)>>> navigatingToPaymentScreenSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext context, IViewManager viewManager)>>> paymentScreenUpdatedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderCookingItem> selectedItems, IOperationService operationService, IViewManager viewManager)>>> beforeServiceChequeSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)>>> serviceChequePrintedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IUser user, IOperationService operationService, IViewManager viewManager)>>> beforeOrderBillSubscriptions;
        /// <summary>
        /// These three printing collections hold Funcs whose results become cheque text extensions.
        /// The printing On... methods drop a null result.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ChequeExtensions>>> billChequePrintingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ShortenedChequeExtensions>>> cashChequePrintingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDocument, ChequeExtensions>>> documentInvoicePrintingSubscriptions;
        /// <summary>
        /// Filled through a subscription path outside this listing. OnOrderStorned delivers to it
        /// with one shared projection of the order and the user.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, Guid stornedItemId, IUser user)>>> orderStornedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReserve reserve, Guid orderId)>>> reserveRestoredSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder mainOrder, Guid[] ordersIds, IUser user)>>> orderSplittedByCashRegistersSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)>>> beforeAddOrderItemsSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)>>> beforeDeletePrintedItemsSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> rootItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)>>> beforeDeleteNonPrintedItemsSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)>>> beforeDeleteOrderSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>>> orderEditBarcodeScannedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(CardInputDialogResult dialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool>>> orderEditCardSlidedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IOrder order, bool needChequeNumber), IPointOfSale>>> billChequePosResolvingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)>>> beforeDoChequeSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IViewManager viewManager)>>> beforeOrganizationDetailsEditedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)>>> currentCultureChangedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>>> beforePaymentAddedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)>>> childOrderCreatedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>> beforeCustomDataClearSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)>>> beforeProceedOrderPaymentSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult>>> getEInvoiceNumberSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid orderId, bool invoiceNumberIsProcessed), bool>>> confirmEInvoiceNumberProcessedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid orderId, IReadOnlyCollection<(Guid orderItemId, decimal count)> removedItems, Guid selectedReason)>>> partialOrderItemsRemovalTypeSelectedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid orderId, Guid selectedReason)>>> removalTypeSelectedSubscriptions;

        /// <summary>
        /// Creates the four Rx subjects and every subscription collection, each empty. All these
        /// fields are readonly, so these are the only instances for the provider's lifetime.
        /// Subscribe and the On... methods use them without null checks, so a new collection field
        /// needs its initializer here.
        /// </summary>
        public NotificationsProvider()
        {
            screenChanged = new Subject<IScreen>();
            orderBillCancelled = new Subject<(IOrder order, IUser user)>();
            connectionToMainTerminalChanged = new Subject<bool>();
            pastOrderStorned = new Subject<StornedPastOrderInfo>();

            // Each collection's element type must match its field exactly. The generic Subscribe
            // and CallHandlers methods infer THandler from it.
            cafeSessionOpeningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter receiptPrinter, IViewManager viewManager)>>>();
            cafeSessionClosingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter receiptPrinter, IViewManager viewManager)>>>();
            navigatingToPaymentScreenSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IPointOfSale pos, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)>>>();
            paymentScreenUpdatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext context, IViewManager viewManager)>>>();
            beforeServiceChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderCookingItem> selectedItems, IOperationService operationService, IViewManager viewManager)>>>();
            serviceChequePrintedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)>>>();
            beforeOrderBillSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IUser user, IOperationService operationService, IViewManager viewManager)>>>();
            billChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ChequeExtensions>>>();
            cashChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ShortenedChequeExtensions>>>();
            documentInvoicePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDocument, ChequeExtensions>>>();
            orderStornedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, Guid stornedItemId, IUser user)>>>();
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
            beforeCustomDataClearSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>>();
            beforeProceedOrderPaymentSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)>>>();
            getEInvoiceNumberSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult>>>();
            confirmEInvoiceNumberProcessedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid orderId, bool invoiceNumberIsProcessed), bool>>>();
            partialOrderItemsRemovalTypeSelectedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid orderId, IReadOnlyCollection<(Guid orderItemId, decimal count)> removedItems, Guid selectedReason)>>>();
            removalTypeSelectedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid orderId, Guid selectedReason)>>>();
        }

        /// <summary>
        /// Static and shared by all providers. Only InvokeCancellable writes to it, at Debug level,
        /// when a plug-in cancels.
        /// </summary>
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<NotificationsProvider>();

        /// <summary>
        /// Set by NotifyOnDeliveryClientEditScreenChanged, and cleared both by NotifyScreenChanged
        /// and by the next NotifyOnDeliveryOrderEditScreenChanged. These three methods are the only
        /// ones that touch it.
        /// </summary>
        private bool isOnDeliveryClientEditScreen;

        /// <summary>
        /// A plain Rx Subject does not replay. A plug-in that subscribes to ScreenChanged sees only
        /// the screens published after it subscribed, not the screen that is current.
        /// </summary>
        private readonly Subject<IScreen> screenChanged;

        public IObservable<IScreen> ScreenChanged => screenChanged;

        /// <summary>
        /// Every real screen change clears the delivery-client flag. Plugins then never see a stale
        /// suppression after leaving the client editor. OnNext is skipped when nobody is listening.
        /// </summary>
        private void NotifyScreenChanged(IScreen screen)
        {
            // The flag is cleared before the observer check, so it is reset even when nobody
            // listens. A later delivery order edit notification is therefore not swallowed by a
            // stale flag.
            isOnDeliveryClientEditScreen = false;
            // Skipping OnNext saves only the publication. The caller has already built the screen
            // object, order projection included, before this method runs.
            if (!screenChanged.HasObservers)
                return;
            screenChanged.OnNext(screen);
        }

        public void NotifyOnUnknownScreenChanged()
        {
            // Carries no data. Observers only learn that the screen is one with no API type of its
            // own.
            NotifyScreenChanged(new Data.Screens.UnknownScreen());
        }

        public void NotifyOnAdditionalOperationsScreenChanged()
        {
            NotifyScreenChanged(new Data.Screens.AdditionalOperationsScreen());
        }

        public void NotifyOnOrderEditScreenChanged(Brarovo.CashServer.Services.Data.Orders.ICommonOrderEntity order)
        {
            // A fresh Projector per notification projects the order at the moment of the change.
            // Observers get a snapshot, not a live view.
            NotifyScreenChanged(new Data.Screens.OrderEditScreen
            {
                Order = new Data.Projector().CreateFrom(order)
            });
        }

        public void NotifyOnClosedOrderScreenChanged(Brarovo.CashServer.Services.Data.Orders.ICommonOrderEntity order)
        {
            NotifyScreenChanged(new Data.Screens.ClosedOrderScreen
            {
                Order = new Data.Projector().CreateFrom(order)
            });
        }

        /// <summary>
        /// Returning from the delivery client editor to the delivery order editor is not reported
        /// as a screen change: the flag set by NotifyOnDeliveryClientEditScreenChanged swallows
        /// exactly one such notification.
        /// </summary>
        public void NotifyOnDeliveryOrderEditScreenChanged(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity order, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            // Trace: client editor opens, so the flag is set and nothing is published. Back on the
            // order editor, the flag is cleared and the method returns, so observers still hold
            // the earlier DeliveryOrderEditScreen. If any other screen is announced in between,
            // NotifyScreenChanged clears the flag, and the next delivery order edit is published
            // normally.
            if (isOnDeliveryClientEditScreen)
            {
                isOnDeliveryClientEditScreen = false;
                return;
            }
            // The customer is wrapped in Maybe because the delivery-order projection takes an
            // optional customer. The reserve projection below takes it directly.
            NotifyScreenChanged(new Data.Screens.DeliveryOrderEditScreen
            {
                Order = new Data.Projector().CreateFrom(order, new Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>(customer))
            });
        }

        public void NotifyOnDeliveryClientEditScreenChanged(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity order, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            // Publishes nothing: the client editor is reported to plug-ins only as staying on the
            // delivery order editor. Setting the flag is this method's whole effect.
            isOnDeliveryClientEditScreen = true;
        }

        public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity order, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            // Unlike the editable delivery screen, this one is never swallowed: the flag is only
            // cleared here, through NotifyScreenChanged.
            NotifyScreenChanged(new Data.Screens.UnmodifiableDeliveryOrderScreen
            {
                Order = new Data.Projector().CreateFrom(order, new Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>(customer))
            });
        }

        public void NotifyOnReserveEditScreenChanged(Brarovo.CashServer.Services.Data.IReserveEntity reserve, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            // The reserve and its customer are projected together into the screen's Reserve
            // property.
            NotifyScreenChanged(new Data.Screens.ReserveEditScreen
            {
                Reserve = new Data.Projector().CreateFrom(reserve, customer)
            });
        }

        public void NotifyOnOrderPayScreenChanged(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, Brarovo.CashServer.Services.Data.PaymentSplitMode paymentSplitMode)
        {
            // Besides the order, the screen carries the payment split mode, translated to the API
            // enum by ToApiPaymentSplitMode.
            NotifyScreenChanged(new Data.Screens.OrderPayScreen
            {
                Order = new Data.Projector().CreateFrom(order),
                PaymentSplitMode = paymentSplitMode.ToApiPaymentSplitMode()
            });
        }

        /// <summary>
        /// Carries a projection of the cash register the session opens on. The closing screen below
        /// builds its projection the same way.
        /// </summary>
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

        /// <summary>
        /// Parameterless screens carry no data. A new instance is built per notification and goes
        /// through NotifyScreenChanged, which also resets the delivery-client flag.
        /// </summary>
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

        /// <summary>
        /// Both arguments are checked before any projection, so a null throws even when no observer
        /// listens. One Projector builds both the order and the user. Unlike screen changes, OnNext
        /// is called without an observer check.
        /// </summary>
        public void NotifyOrderBillCancelled(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Data.IUser user)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));

            var projector = new Data.Projector();
            // OnNext runs observers synchronously on this thread, one after another, before the
            // method returns.
            orderBillCancelled.OnNext((projector.CreateFrom(baseOrder), projector.CreateFrom(user)));
        }

        private readonly Subject<bool> connectionToMainTerminalChanged;

        public IObservable<bool> ConnectionToMainTerminalChanged => connectionToMainTerminalChanged;

        public void NotifyConnectionToMainTerminalChanged(bool isConnected)
        {
            // The flag is forwarded unchanged with no projection, so observers get every value,
            // repeated values included.
            connectionToMainTerminalChanged.OnNext(isConnected);
        }

        private readonly Subject<StornedPastOrderInfo> pastOrderStorned;

        public IObservable<StornedPastOrderInfo> PastOrderStorned => pastOrderStorned;

        public void NotifyPastOrderStorned(Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
        {
            // The server record is converted by ToApiStornedPastOrderInfo before publication.
            pastOrderStorned.OnNext(order.ToApiStornedPastOrderInfo());
        }
    }
}

namespace IxteMex.Api.V9
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Api;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Documents;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using IxteMex.Api.V9.Data;
    using IxteMex.Api.V9.Extensions;
    using IxteMex.Api.V9.OperationContexts;
    using ApiOrderCookingItem = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCookingItem;
    using ApiPointOfSale = IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale;
    using IOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder;
    using IViewManager = IxteMexApiV9::IxteMex.Api.UI.IViewManager;
    using IOperationService = IxteMexApiV9::IxteMex.Api.IOperationService;

    /// <summary>
    /// The host's calls of the notifications V9's plug-ins subscribe to (as V10's provider makes them): each
    /// projects what the notification carries, calls the subscribed handlers one by one, and collects their
    /// cancellation messages or results.
    /// </summary>
    internal sealed partial class NotificationsProvider
    {
        /// <summary>
        /// Count == 1 rather than &gt; 0, so callers can tell a single e-invoice handler apart from
        /// several.
        /// </summary>
        public bool HasExactlyOneGetEInvoiceNumberHandler => getEInvoiceNumberSubscriptions.Count == 1;

        public bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler => confirmEInvoiceNumberProcessedSubscriptions.Count == 1;

        public void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            // The printer and the view manager are created once per host call, shared by all
            // handlers, and disposed only after every handler has returned. A handler must not
            // keep them past its call. A using block accepts null, so nothing is disposed if no
            // view manager is returned.
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallHandlers(cafeSessionOpeningSubscriptions, "CafeSessionOpening", s => s.Handler.Invoke((printer, viewManager)));
            }
        }

        public void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new V10.PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // Same lifetime rules as opening: one printer and view manager for all closing
                // handlers, disposed when they have all run.
                CallHandlers(cafeSessionClosingSubscriptions, "CafeSessionClosing", s => s.Handler.Invoke((printer, viewManager)));
            }
        }

        public bool OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, IPointOfSale pointOfSale, ILockedObjectsToken token, Action<string> changeProgressBarMessage, PaymentScreenContext context)
        {
            // The view manager is built with its constructor rather than GetViewManagerOrNull, so
            // these handlers always get an instance. The context wrapper is shared by all handlers
            // and disposed after them.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var contextWrapper = new NavigatingToPaymentScreenOperationContext(context))
            {
                // The overload with a point of sale returns a bool: true when no handler
                // cancelled, false as soon as any left a cancellation message. The order and point
                // of sale are projected anew for each handler.
                return CallHandlers(navigatingToPaymentScreenSubscriptions, "NavigatingToPaymentScreen", ExtensionPoints.NavigatingToPaymentScreen, baseOrder.Id, pointOfSale, token,
                    (s, order, apiPointOfSale, operationService) => s.Handler.Invoke((order, apiPointOfSale, operationService, viewManager, contextWrapper)));
            }
        }

        public void OnPaymentScreenUpdated(IBaseOrderEntity baseOrder, PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
        {
            // There is no subscriber check here, so the context is always built. Payments are
            // projected against baseOrder and materialized with ToList, which means the projection
            // runs once and all handlers share one list.
            var projector = new Projector();
            var apiContext = new IxteMexApiV9::IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(
                baseOrder.Id,
                context.Payments.Select(item => projector.CreateFrom(item, baseOrder)).ToList(),
                context.PaymentSplitMode.ToApiPaymentSplitMode(),
                context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                context.PaymentSplitSelectedGuestId);

            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                // Every handler receives the same apiContext and view manager instance. A change
                // one handler makes to shared objects is visible to the next.
                CallHandlers(paymentScreenUpdatedSubscriptions, "PaymentScreenUpdated", s => s.Handler.Invoke((apiContext, viewManager)));
            }
        }

        public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // Returns before the projection work. Array.Empty gives a shared empty array, so
            // callers see no cancellation messages.
            if (beforeServiceChequeSubscriptions.Count == 0)
                return Array.Empty<string>();

            var projector = new Projector();
            // Keeps the top-level items whose id is in orderItemsId, then keeps only projections
            // of the API cooking-item type. Example: items A, B, C and ids {A, C} project A and C;
            // if C's projection is not a cooking item, the handlers get [A] only. ToArray makes
            // all handlers share one array.
            var rootItems = baseOrder.Items
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .OfType<ApiOrderCookingItem>()
                .ToArray();
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // Passing the projector on lets the per-handler order projection reuse the same
                // Projector as the items above.
                return CallHandlers(beforeServiceChequeSubscriptions, "BeforeServiceCheque", ExtensionPoints.BeforeServiceCheque, baseOrder.Id, token,
                    (s, order, operationService) => s.Handler.Invoke((order, rootItems, operationService, viewManager)), projector);
            }
        }

        public void OnServiceChequePrinted(IBaseOrderEntity baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // There is no subscriber check here, but the overload returns an empty result when
            // Count is 0. Any cancellation messages are discarded, because this method returns
            // nothing.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallHandlers(serviceChequePrintedSubscriptions, "ServiceChequePrinted", ExtensionPoints.ServiceChequePrinted, baseOrder.Id, token,
                    (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, operationService, viewManager)));
            }
        }

        public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity baseOrder, IUser user, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // All three arguments are checked before the overload's empty-collection shortcut, so
            // a null token throws even with no subscribers.
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (token == null) throw new ArgumentNullException(nameof(token));

            var projector = new Projector();
            // The user is projected once and shared by every handler. The order is re-read and
            // projected per handler inside the overload.
            var apiUser = projector.CreateFrom(user);
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(beforeOrderBillSubscriptions, "BeforeOrderBill", ExtensionPoints.BeforeOrderBill, baseOrder.Id, token,
                    (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, apiUser, operationService, viewManager)), projector);
            }
        }

        public IReadOnlyCollection<Brarovo.CashServer.Services.Data.ChequeExtensions> OnBillChequePrinting(Guid orderId)
        {
            // The predicate drops handlers that returned null. Each remaining API extension is
            // copied field by field into the server's ChequeExtensions: BeforeHeader, AfterHeader,
            // BeforeFooter, AfterFooter. ToList materializes the result before it is returned.
            return CallHandlers(billChequePrintingSubscriptions, "BillChequePrinting", s => s.Handler.Invoke(orderId), cheque => cheque != null)
                .Select(x => new Brarovo.CashServer.Services.Data.ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))
                .ToList();
        }

        public IReadOnlyCollection<Brarovo.CashServer.Services.Data.ChequeExtensions> OnDocumentInvoicePrinting(IDocument document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));

            // The argument must be an IDocumentEntity; the cast throws InvalidCastException for
            // any other implementation. The document is projected once and shared by all handlers.
            var doc = new Projector().CreateFrom((IDocumentEntity)document);
            return CallHandlers(documentInvoicePrintingSubscriptions, "DocumentInvoicePrinting", s => s.Handler.Invoke(doc), extensions => extensions != null)
                .Select(x => new Brarovo.CashServer.Services.Data.ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))
                .ToList();
        }

        public CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId)
        {
            var cheques = CallHandlers(cashChequePrintingSubscriptions, "CashChequePrinting", s => s.Handler.Invoke(orderId), cheque => cheque != null);
            // The two sequences keep handler order. With handlers H1 and H2, both BeforeCheque
            // parts come first, H1's then H2's, followed likewise by the AfterCheque parts.
            return new CashRegisterChequeExtensions(cheques.Select(x => x.BeforeCheque), cheques.Select(x => x.AfterCheque));
        }

        public void OnOrderStorned(IBaseOrderEntity baseOrder, Guid newOrderId, IUser user)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));
            // The null checks come before the subscriber check, so null arguments throw even when
            // nobody listens.
            if (orderStornedSubscriptions.Count == 0)
                return;

            var projector = new Projector();
            // Projected once and shared by all handlers. This differs from the order-id overloads,
            // which re-read the order for each handler.
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(orderStornedSubscriptions, "OrderStorned", s => s.Handler.Invoke((order, newOrderId, apiUser)));
        }

        public void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId)
        {
            if (reserve == null) throw new ArgumentNullException(nameof(reserve));
            // The reserve is checked for null first, then the method returns before any projection
            // when no handler is subscribed.
            if (!HasReserveRestoredHandlers)
                return;

            var apiReserve = new Projector().CreateFrom(reserve);
            CallHandlers(reserveRestoredSubscriptions, "ReserveRestored", s => s.Handler.Invoke((apiReserve, previousOrderId)));
        }

        public void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] newOrderIds, IUser user)
        {
            if (newOrderIds == null) throw new ArgumentNullException(nameof(newOrderIds));
            if (user == null) throw new ArgumentNullException(nameof(user));
            // newOrderIds and user are checked before the subscriber check. The same array
            // instance, not a copy, reaches every handler.
            if (orderSplittedByCashRegistersSubscriptions.Count == 0)
                return;

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(orderSplittedByCashRegistersSubscriptions, "OrderSplittedByCashRegisters", s => s.Handler.Invoke((order, newOrderIds, apiUser)));
        }

        public IReadOnlyCollection<string> OnBeforeAddOrderItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId == null) throw new ArgumentNullException(nameof(orderItemsId));
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (!HasBeforeAddOrderItemsHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            // Only top-level items whose id is listed. Ids that belong to components or modifiers
            // match nothing here and are picked up by the next two queries.
            var rootItems = baseOrder.Items.Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            // For each top-level item, searches it and its included children for compound
            // components whose id is listed, and projects each with the top-level item's size.
            // Example: ids {R1, C7} with C7 inside R5 gives root [R1] and component [C7 with R5's
            // size].
            var componentItems = baseOrder.Items.SelectMany(item => item.WithIncludedChildren().OfType<ICompoundItemComponent>().Where(i => orderItemsId.Contains(i.Id))
                    .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToArray();
            var modifierItems = GetModifierItems(baseOrder, orderItemsId, projector);
            var apiUser = projector.CreateFrom(user);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The order is passed as the entity itself. Root items, components, modifiers and
                // the user are shared by every handler, and the shared projector is passed on.
                return CallHandlers(beforeAddOrderItemsSubscriptions, "BeforeAddOrderItems", baseOrder,
                    (s, order) => s.Handler.Invoke((order, rootItems, componentItems, modifierItems, apiUser, viewManager)), projector);
            }
        }

        public IReadOnlyCollection<string> OnBeforeDeleteNonPrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId == null) throw new ArgumentNullException(nameof(orderItemsId));
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (!HasBeforeDeleteNonPrintedItemsHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            // Both helpers search with the same id list, so one id can land in either collection,
            // depending on whether it names a top-level item or a modifier.
            var rootItems = GetRootItems(baseOrder, orderItemsId, projector);
            var modifierItems = GetModifierItems(baseOrder, orderItemsId, projector);
            var apiUser = projector.CreateFrom(user);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(beforeDeleteNonPrintedItemsSubscriptions, "BeforeDeleteNonPrintedItems", baseOrder,
                    (s, order) => s.Handler.Invoke((order, rootItems, modifierItems, apiUser, viewManager)), projector);
            }
        }

        public IReadOnlyCollection<string> OnBeforeDeletePrintedItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, IOrderDeletionMethod deletionMethod, IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (orderItemsId == null) throw new ArgumentNullException(nameof(orderItemsId));
            if (deletionMethod == null) throw new ArgumentNullException(nameof(deletionMethod));
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (!HasBeforeDeletePrintedItemsHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            // The deletion method is projected once, before the items, and shared by all handlers.
            var apiDeletionMethod = projector.CreateFrom(deletionMethod);
            var rootItems = GetRootItems(baseOrder, orderItemsId, projector);
            var modifierItems = GetModifierItems(baseOrder, orderItemsId, projector);
            var apiUser = projector.CreateFrom(user);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(beforeDeletePrintedItemsSubscriptions, "BeforeDeletePrintedItems", baseOrder,
                    (s, order) => s.Handler.Invoke((order, rootItems, modifierItems, apiDeletionMethod, apiUser, viewManager)), projector);
            }
        }

        public IReadOnlyCollection<string> OnBeforeDeleteOrder(IBaseOrderEntity baseOrder, IUser user, Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));

            // There is no subscriber check, so the user is projected even when nobody listens. The
            // view manager is built directly, so handlers always get an instance.
            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            {
                return CallHandlers(beforeDeleteOrderSubscriptions, "BeforeDeleteOrder", baseOrder,
                    (s, order) => s.Handler.Invoke((order, apiUser, viewManager)), projector);
            }
        }

        public bool OnOrderEditBarcodeScanned(string barcode, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // Each handler gets its own view manager and operation service, created and disposed
            // around its call. The order is re-read for each handler.
            return CallHandlersUntilHandled(orderEditBarcodeScannedSubscriptions, "OrderEditBarcodeScanned", baseOrder.Id, ExtensionPoints.OrderEditor, token, changeProgressBarMessage,
                (s, order, operationService, viewManager) => s.Handler.Invoke((barcode, order, operationService, viewManager)));
        }

        public bool OnOrderEditCardSlided(CardInputResult card, IBaseOrder baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // card.ToApi() runs inside the lambda, so a new API card result is built for each
            // handler call.
            return CallHandlersUntilHandled(orderEditCardSlidedSubscriptions, "OrderEditCardSlided", baseOrder.Id, ExtensionPoints.OrderEditor, token, changeProgressBarMessage,
                (s, order, operationService, viewManager) => s.Handler.Invoke((card.ToApi(), order, operationService, viewManager)));
        }

        public IReadOnlyCollection<string> OnBeforeDoCheque(Guid orderId, IReadOnlyCollection<IPaymentItem> paymentItems, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            var projector = new Projector();
            // The order is read once here only to project the payment items. The handlers' order
            // is read again per handler inside the overload, through the same projector.
            var order = GetOrder(orderId);
            // ToList makes all handlers share one projected list instead of re-projecting on every
            // enumeration.
            var apiPaymentItems = paymentItems.Select(p => projector.CreateFrom(p, order)).ToList();

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(beforeDoChequeSubscriptions, "BeforeDoCheque", ExtensionPoints.BeforeDoCheque, orderId, token,
                    (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, apiPaymentItems, operationService, viewManager)), projector);
            }
        }

        public IReadOnlyCollection<IPointOfSale> OnBillChequePosResolving(IBaseOrderEntity baseOrder, bool isStorno)
        {
            if (!HasBillChequePosResolvingHandlers)
                return Array.Empty<IPointOfSale>();

            // The order is projected once and shared. Each handler's returned point of sale is
            // then resolved separately.
            var order = new Projector().CreateFrom(baseOrder);
            // A handler names a point of sale; the server's entity of that id is taken, unknown ids add nothing.
            return CallHandlers(billChequePosResolvingSubscriptions, "BillChequePosResolving", s =>
                {
                    var pos = s.Handler.Invoke((order, isStorno));
                    return pos == null ? null : ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pos.Id);
                },
                pos => pos != null);
        }

        public void OnCurrentCultureChanged((System.Globalization.CultureInfo currentCulture, System.Globalization.CultureInfo currentUICulture) culture)
        {
            if (!HasCurrentCultureChangedHandlers)
                return;

            // The host's tuple is passed straight through, and all handlers share the same
            // CultureInfo instances.
            CallHandlers(currentCultureChangedSubscriptions, "CurrentCultureChanged", s => s.Handler.Invoke(culture));
        }

        /// <summary>True when at least one plug-in cancelled.</summary>
        public bool OnBeforeOrganizationDetailsEditedHasErrors(IBaseOrderEntity baseOrder, Action<string> changeProgressBarMessage)
        {
            // No handlers means no cancellation, so the answer is false without projecting
            // anything.
            if (!HasBeforeOrganizationDetailsEditedHandlers)
                return false;

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // Any() turns the collected messages into a bool. The messages themselves are
                // dropped, so callers learn only that something cancelled.
                return CallHandlers(beforeOrganizationDetailsEditedSubscriptions, "BeforeOrganizationDetailsEdited", baseOrder,
                        (s, order) => s.Handler.Invoke((order, viewManager)), new Projector())
                    .Any();
            }
        }

        public IReadOnlyCollection<string> OnBeforePaymentAdded(IPaymentItem paymentItem, IBaseOrder order, Action<string> changeProgressBarMessage)
        {
            // This check runs before the builder conversion. With no handlers, an order of an
            // unsupported type returns an empty result instead of throwing NotSupportedException.
            if (!HasBeforePaymentAddedHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            // A builder is turned into its order first; another kind of order is refused.
            var baseOrderEntity = order as IBaseOrderEntity
                                  ?? (order as IBaseOrderBuilder)?.ToBaseOrder()
                                  ?? throw new NotSupportedException($"Order of type {order.GetType()} is not supported.");
            // The payment item is projected against the entity form of the order, which for a
            // builder means the order it produced.
            var apiPaymentItem = projector.CreateFrom(paymentItem, baseOrderEntity);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(beforePaymentAddedSubscriptions, "BeforePaymentAdded", baseOrderEntity,
                    (s, o) => s.Handler.Invoke((apiPaymentItem, o, viewManager)), projector);
            }
        }

        /// <summary>True when at least one plug-in cancelled.</summary>
        public bool OnBeforeProceedOrderPaymentHasErrors(Guid baseOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // Returns false before building a view manager or touching the token when nobody is
            // subscribed.
            if (!HasBeforeProceedOrderPaymentHandlers)
                return false;

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(beforeProceedOrderPaymentSubscriptions, "BeforeProceedOrderPayment", ExtensionPoints.BeforeProceedOrderPayment, baseOrderId, token,
                        (s, order, operationService) => s.Handler.Invoke((order, viewManager, operationService)), new Projector())
                    .Any();
            }
        }

        public IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(Guid orderId, IReadOnlyCollection<(Guid orderItemId, decimal returnAmount)> returnOrderItemIdsWithAmounts, Guid removalTypeId)
        {
            if (!HasPartialOrderItemsRemovalTypeSelectedHandlers)
                return Array.Empty<string>();
            // This check comes after the handler check. With no handlers, a null list returns an
            // empty result rather than throwing.
            if (returnOrderItemIdsWithAmounts == null)
                throw new ArgumentNullException(nameof(returnOrderItemIdsWithAmounts));

            // The host's list of item ids and amounts is passed through as it is. The orderId
            // overload hands the id to each handler.
            return CallHandlers(partialOrderItemsRemovalTypeSelectedSubscriptions, "PartialOrderItemsRemovalTypeSelected", orderId,
                (s, id) => s.Handler.Invoke((id, returnOrderItemIdsWithAmounts, removalTypeId)));
        }

        public IReadOnlyCollection<string> OnRemovalTypeSelected(Guid orderId, Guid removalTypeId)
        {
            if (!HasRemovalTypeSelectedHandlers)
                return Array.Empty<string>();

            return CallHandlers(removalTypeSelectedSubscriptions, "RemovalTypeSelected", orderId,
                (s, id) => s.Handler.Invoke((id, removalTypeId)));
        }

        public IReadOnlyCollection<string> OnChildOrderCreated(Guid parentOrderId, Guid childOrderId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // There is no subscriber check here, and the parent-and-child overload has no empty
            // shortcut of its own. A view manager is therefore always requested.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(childOrderCreatedSubscriptions, "ChildOrderCreated", ExtensionPoints.ChildOrderCreated, parentOrderId, childOrderId, token,
                    (s, apiParentOrder, apiChildOrder, operationService) => s.Handler.Invoke((apiParentOrder, apiChildOrder, operationService, viewManager)),
                    new Projector());
            }
        }

        /// <summary>The order's top-level items of the given ids.</summary>
        private static IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderRootItem[] GetRootItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, Projector projector)
        {
            // Only baseOrder.Items is searched, so ids of nested children match nothing here.
            // Prices, discounts and taxes come from the projector's tables for this order.
            return baseOrder.Items.Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .ToArray();
        }

        /// <summary>The modifiers of the given ids among each item's included children, with that item's size.</summary>
        private static IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderModifierItem[] GetModifierItems(IBaseOrderEntity baseOrder, IReadOnlyCollection<Guid> orderItemsId, Projector projector)
        {
            // Walks each top-level item together with its included children and keeps the
            // choice-binding entries whose id is listed. Each is projected with its top-level
            // item's size. Example: ids {M3} with M3 under item P gives [M3 with P's size]; an id
            // found nowhere adds nothing.
            return baseOrder.Items.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>().Where(i => orderItemsId.Contains(i.Id))
                    .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToArray();
        }

        /// <summary>
        /// Runs a handler that may cancel the operation by throwing OperationCanceledException: null when it lets
        /// the operation go on, else its message.
        /// </summary>
        private static string InvokeCancellable<THandler>(Subscription<THandler> subscription, string eventName, Action invoke)
            where THandler : class
        {
            // Only OperationCanceledException, and types derived from it such as
            // TaskCanceledException, count as cancellation. Any other exception leaves this method
            // and reaches the caller.
            try
            {
                invoke();
                return null;
            }
            catch (OperationCanceledException ex)
            {
                // Logged at Debug level with the plug-in's name, so the log shows which plug-in
                // stopped which event.
                Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);
                // An OperationCanceledException built with an empty message returns "", not null.
                // The predicates below treat that differently: the string-collecting overloads
                // reject empty messages, while the point-of-sale overload tests only for null.
                return ex.Message;
            }
        }

        /// <summary>
        /// Each handler gets the order as it stands (read again for each one) and an operation service of its own
        /// plug-in for this extension point, valid under the caller's lock token for the call only.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoint,
            Guid orderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IOrder, IOperationService> invoke,
            Projector projector = null)
            where THandler : class
        {
            // Returns before any operation service or order projection is made.
            if (subscriptions.Count == 0)
                return Array.Empty<string>();

            return CallHandlers(subscriptions, eventName, subscription =>
                {
                    // The operation service is bound to this handler's plug-in, the extension
                    // point and the caller's token. It is disposed as soon as the handler returns.
                    using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoint, token)))
                    {
                        // GetOrder runs once per handler. With three subscribers the order is read
                        // and projected three times, so a change made by one handler through its
                        // operation service is seen by the next. A passed projector is reused for
                        // every handler; without one, each handler gets a new Projector.
                        var apiOrder = (projector ?? new Projector()).CreateFrom(GetOrder(orderId));
                        return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiOrder, operationService));
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>The point-of-sale form: true when no handler cancelled (also with no subscriber).</summary>
        private static bool CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoint,
            Guid orderId,
            IPointOfSale pointOfSale,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IOrder, ApiPointOfSale, IOperationService> invoke)
            where THandler : class
        {
            if (subscriptions.Count == 0)
                return true;

            return CallHandlers(subscriptions, eventName, subscription =>
                    {
                        using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoint, token)))
                        {
                            // A new Projector per handler projects both the order and the point of
                            // sale, so no projection is shared between handlers.
                            var projector = new Projector();
                            var apiOrder = projector.CreateFrom(GetOrder(orderId));
                            var apiPointOfSale = projector.CreateFrom(pointOfSale);
                            // Maps a handler's outcome to proceed: true when InvokeCancellable
                            // returned null, false when it returned any message, even an empty
                            // one.
                            return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiOrder, apiPointOfSale, operationService)) == null;
                        }
                    })
                .All(proceed => proceed);
        }

        /// <summary>The parent and the new child order: the child may not be readable yet, then handlers get null for it.</summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoint,
            Guid parentOrderId,
            Guid childOrderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IOrder, IOrder, IOperationService> invoke,
            Projector projector = null)
            where THandler : class
        {
            // Unlike the single-order overload, this one has no empty-collection shortcut before
            // calling the inner CallHandlers.
            return CallHandlers(subscriptions, eventName, subscription =>
                {
                    using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoint, token)))
                    {
                        var apiProjector = projector ?? new Projector();
                        // The parent is read with GetOrder; the child is looked up with TryGet and
                        // may be missing.
                        var apiParentOrder = apiProjector.CreateFrom(GetOrder(parentOrderId));
                        var childOrder = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(childOrderId);
                        // When the child cannot be read, handlers receive null instead of an order
                        // and must allow for it.
                        var apiChildOrder = childOrder != null ? apiProjector.CreateFrom(childOrder) : null;
                        return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiParentOrder, apiChildOrder, operationService));
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>Offers the event to the handlers until one returns true (handled); false when none did, all threw, or nobody is subscribed.</summary>
        private static bool CallHandlersUntilHandled<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Guid orderId,
            ExtensionPoints extensionPoint,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage,
            Func<Subscription<THandler>, IOrder, IOperationService, IViewManager, bool> invoke)
            where THandler : class
        {
            return CallHandlers(subscriptions, eventName, subscription =>
                    {
                        // Each handler gets its own view manager and operation service, both
                        // disposed after its call.
                        using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                        using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoint, token)))
                        {
                            var apiOrder = new Projector().CreateFrom(GetOrder(orderId));
                            // invoke is called directly, not through InvokeCancellable. An
                            // OperationCanceledException thrown by these handlers is therefore not
                            // turned into a message here.
                            return invoke(subscription, apiOrder, operationService, viewManager);
                        }
                    },
                    handled => handled,
                    handled => handled)
                .SingleOrDefault();
        }

        private static IBaseOrderEntity GetOrder(Guid orderId)
        {
            // Uses Get rather than TryGet. The child-order overload uses TryGet because that order
            // may not be readable yet.
            return ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
        }
    }
}
