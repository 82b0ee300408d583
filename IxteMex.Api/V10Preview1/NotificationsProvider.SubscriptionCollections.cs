/*
 * Stores, for each notification, either a Reactive subject or a concurrent list of handler–plugin
 * pairs. The subjects push values to their observers, and the lists hold remotable actions or
 * functions that plugins register. The constructor creates each declared subject and list empty
 * and keeps it in a readonly field, so later code can change what a list holds but never which
 * list a field refers to. Each SubscribeOn… method passes its list, the handler, the plugin and
 * the notification's name to a shared Subscribe routine. The Has…Handlers properties report
 * whether a list holds any entry at the moment they are read.
 */
extern alias IxteMexApiV10Preview1;
using log4net;
using Brarovo.CashServer.Services.Api;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Cheques;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMex.Api.Ipc;
using IxteMexApiV10Preview1::IxteMex.Api.OperationContexts;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Subjects;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// Pairs a handler with the plugin host that registered it. Both values are set only in the
        /// constructor and exposed through get-only properties, so a stored pair cannot be
        /// re-pointed at another handler or plugin after it goes into a list.
        /// </summary>
        private sealed class Subscription<THandler>
        {
            /// <summary>
            /// Requires both arguments. Each null check names its own parameter, so a caller can
            /// tell which argument was missing.
            /// </summary>
            public Subscription(THandler handler, IPluginHost plugin)
            {
                // For a value-type THandler, comparing with null is always false, so this check
                // only rejects nulls when THandler is a reference or nullable type. Every list in
                // this class uses an interface type here, so the check does take effect for them.
                if (handler == null) throw new ArgumentNullException("handler");
                // A subscription without its plugin host is refused outright rather than stored
                // with a null owner.
                if (plugin == null) throw new ArgumentNullException("plugin");

                // The assignments come after both checks, so a failed check leaves no partly built
                // object.
                this.Handler = handler;
                this.Plugin = plugin;
            }

            /// <summary>
            /// Get-only auto-properties: they can be written only during construction, which keeps
            /// each pair unchanged while it sits in a concurrent list.
            /// </summary>
            public THandler Handler { get; }
            public IPluginHost Plugin { get; }
        }

        /// <summary>
        /// A static readonly logger, created once for the type and shared by every instance, so
        /// individual providers never create loggers of their own.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<NotificationsProvider>();

        /// <summary>
        /// Gives each field a fresh, empty instance before any subscribe method or Has…Handlers
        /// property can run, so none of them meets a null field.
        /// </summary>
        public NotificationsProvider()
        {
            // A Reactive Subject acts both as the source that publishes values and as the
            // observable that subscribers attach to.
            screenChanged = new Subject<IScreen>();
            // The tuple elements are named, so observers can read them as order and user instead
            // of Item1 and Item2.
            orderBillCancelled = new Subject<(IOrder order, IUser user)>();
            // Carries plain bool values to its observers.
            connectionToMainTerminalChanged = new Subject<bool>();
            pastOrderStorned = new Subject<StornedPastOrderInfo>();

            // The opening and closing lists share one handler type but are separate instances. A
            // handler registered in one does not appear in the other's Count, and so does not
            // affect the other's Has… result.
            cafeSessionOpeningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)>>>();
            cafeSessionClosingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)>>>();
            navigatingToPaymentScreenSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IPointOfSale posTerminal, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)>>>();
            paymentScreenUpdatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext context, IViewManager viewManager)>>>();
            beforeServiceChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderCookingItem> orderItems, IOperationService operationService, IViewManager viewManager)>>>();
            serviceChequePrintedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)>>>();
            beforeOrderBillSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IUser waiter, IOperationService operationService, IViewManager viewManager)>>>();
            beforeOrderBillWithOrderIdSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid orderId, IUser waiter, IOperationService operationService, IViewManager viewManager)>>>();
            // Unlike the action lists, the lists from here on hold remotable functions that return
            // a value: here a Guid goes in and a ChequeExtensions comes back.
            billChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ChequeExtensions>>>();
            cashChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ShortenedChequeExtensions>>>();
            documentInvoicePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDocument, ChequeExtensions>>>();
            orderStornedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, Guid orderTypeId, IUser user)>>>();
            reserveRestoredSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReserve reserve, Guid orderTypeId)>>>();
            orderSplittedByCashRegistersSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder orderBeforeSplit, Guid[] cashRegisterIds, IUser user)>>>();
            beforeAddOrderItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)>>>();
            beforeDeletePrintedItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> orderModifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)>>>();
            beforeDeleteNonPrintedItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> orderModifiers, IUser user, IViewManager viewManager)>>>();
            beforeDeleteOrderSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)>>>();
            // Both scanning lists take VoidValue as the argument type, so their actions receive no
            // notification-specific data.
            cardScanningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>>();
            cardScanningFailedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>>();
            // These handlers return a bool, as do the barcode and card-slide handlers below.
            cardScannedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<CardScannedEventArgs, bool>>>();
            orderEditBarcodeScannedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>>>();
            orderEditCardSlidedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(CardInputDialogResult cardInputResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool>>>();
            // The function returns an IPointOfSale for a given order and isBalancing flag.
            billChequePosResolvingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IOrder order, bool isBalancing), IPointOfSale>>>();
            beforeDoChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)>>>();
            beforeOrganizationDetailsEditedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IViewManager viewManager)>>>();
            currentCultureChangedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)>>>();
            beforePaymentAddedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>>>();
            childOrderCreatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)>>>();
            // Handlers take a string-to-string dictionary and return a read-only collection of
            // strings.
            beforeCustomDataClearSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>>();
            beforeProceedOrderPaymentSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)>>>();
            // Both e-invoice lists use unnamed tuple elements, so handlers see the Guid and the
            // second value as Item1 and Item2.
            getEInvoiceNumberSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, IViewManager), GetEInvoiceNumberResult>>>();
            confirmEInvoiceNumberProcessedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, bool), bool>>>();
            // The argument tuple has no element names, so handlers read it as Item1 (a Guid),
            // Item2 (pairs of Guid and decimal) and Item3 (a Guid). The inner pairs are also
            // unnamed.
            partialOrderItemsRemovalTypeSelectedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)>>>();
            removalTypeSelectedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, Guid)>>>();
            beforeDeliverySendSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IDeliveryOrder, IViewManager)>>>();
        }

        // The subjects and subscription lists the constructor fills, one for each notification (typed as there).
        private readonly Subject<IScreen> screenChanged;
        /// <summary>
        /// Typed exactly like the constructor's assignment, with the same element names, so values
        /// pushed here keep the order and user labels.
        /// </summary>
        private readonly Subject<(IOrder order, IUser user)> orderBillCancelled;
        /// <summary>
        /// Carries StornedPastOrderInfo values to its observers.
        /// </summary>
        private readonly Subject<StornedPastOrderInfo> pastOrderStorned;
        /// <summary>
        /// Every list field below is readonly and is assigned exactly once in the constructor, so
        /// code that reads or subscribes always works on that same instance.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)>>> cafeSessionOpeningSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)>>> cafeSessionClosingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IPointOfSale posTerminal, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)>>> navigatingToPaymentScreenSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext context, IViewManager viewManager)>>> paymentScreenUpdatedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderCookingItem> orderItems, IOperationService operationService, IViewManager viewManager)>>> beforeServiceChequeSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)>>> serviceChequePrintedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IUser waiter, IOperationService operationService, IViewManager viewManager)>>> beforeOrderBillSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid orderId, IUser waiter, IOperationService operationService, IViewManager viewManager)>>> beforeOrderBillWithOrderIdSubscriptions;
        /// <summary>
        /// The bill and cash cheque lists both key their functions by a Guid but differ in return
        /// type: ChequeExtensions here, ShortenedChequeExtensions for the cash cheque.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ChequeExtensions>>> billChequePrintingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ShortenedChequeExtensions>>> cashChequePrintingSubscriptions;
        /// <summary>
        /// Keyed by an IDocument rather than a Guid, but it returns the same ChequeExtensions type
        /// as the bill cheque list.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDocument, ChequeExtensions>>> documentInvoicePrintingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, Guid orderTypeId, IUser user)>>> orderStornedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReserve reserve, Guid orderTypeId)>>> reserveRestoredSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder orderBeforeSplit, Guid[] cashRegisterIds, IUser user)>>> orderSplittedByCashRegistersSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderCompoundItemComponent> components, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)>>> beforeAddOrderItemsSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> orderModifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)>>> beforeDeletePrintedItemsSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> orderModifiers, IUser user, IViewManager viewManager)>>> beforeDeleteNonPrintedItemsSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)>>> beforeDeleteOrderSubscriptions;
        /// <summary>
        /// Two lists with the same handler type, kept apart so each notification has its own
        /// subscribers and its own count.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>> cardScanningSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>> cardScanningFailedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<CardScannedEventArgs, bool>>> cardScannedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>>> orderEditBarcodeScannedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(CardInputDialogResult cardInputResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool>>> orderEditCardSlidedSubscriptions;
        /// <summary>
        /// The only list whose functions return an IPointOfSale.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IOrder order, bool isBalancing), IPointOfSale>>> billChequePosResolvingSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)>>> beforeDoChequeSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IViewManager viewManager)>>> beforeOrganizationDetailsEditedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)>>> currentCultureChangedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>>> beforePaymentAddedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)>>> childOrderCreatedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>> beforeCustomDataClearSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)>>> beforeProceedOrderPaymentSubscriptions;
        /// <summary>
        /// This list has a HasGetEInvoiceNumberHandlers property below but no SubscribeOn method
        /// among these members.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, IViewManager), GetEInvoiceNumberResult>>> getEInvoiceNumberSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, bool), bool>>> confirmEInvoiceNumberProcessedSubscriptions;
        /// <summary>
        /// The type must match, element for element, the handler type that
        /// SubscribeOnPartialOrderItemsRemovalTypeSelected accepts, or the call to Subscribe will
        /// not compile.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)>>> partialOrderItemsRemovalTypeSelectedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, Guid)>>> removalTypeSelectedSubscriptions;
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IDeliveryOrder, IViewManager)>>> beforeDeliverySendSubscriptions;

        /// <summary>
        /// The parameter's tuple names (id, passed) do not match the list's unnamed (Guid, bool).
        /// C# ignores tuple element names for type identity, so the handler still fits the list.
        /// The name passed on is the bare member name, for example
        /// "ConfirmEInvoiceNumberProcessed", and the method returns whatever IDisposable Subscribe
        /// gives back.
        /// </summary>
        internal IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<(Guid id, bool passed), bool> handler, IPluginHost plugin) =>
            Subscribe(confirmEInvoiceNumberProcessedSubscriptions, handler, plugin, nameof(INotificationService.ConfirmEInvoiceNumberProcessed));

        /// <summary>
        /// True once the list holds at least one subscription. An empty list, such as right after
        /// construction, gives false.
        /// </summary>
        public bool HasConfirmEInvoiceNumberProcessedHandlers => confirmEInvoiceNumberProcessedSubscriptions.Count > 0;

        /// <summary>
        /// Passes the handler and plugin through unchanged. The notification name comes from
        /// nameof, so renaming the INotificationService member updates this string at compile time.
        /// </summary>
        internal IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)> handler, IPluginHost plugin) =>
            Subscribe(partialOrderItemsRemovalTypeSelectedSubscriptions, handler, plugin, nameof(INotificationService.PartialOrderItemsRemovalTypeSelected));

        /// <summary>
        /// Compares Count with zero at the moment of reading. A later add or remove is not
        /// reflected in a value the caller already holds.
        /// </summary>
        public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => partialOrderItemsRemovalTypeSelectedSubscriptions.Count > 0;

        /// <summary>
        /// Both tuple elements are Guids with no names, so a handler sees them only as Item1 and
        /// Item2.
        /// </summary>
        internal IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<(Guid, Guid)> handler, IPluginHost plugin) =>
            Subscribe(removalTypeSelectedSubscriptions, handler, plugin, nameof(INotificationService.RemovalTypeSelected));

        /// <summary>
        /// False for an empty list and true for one or more entries, regardless of how many plugins
        /// registered.
        /// </summary>
        public bool HasRemovalTypeSelectedHandlers => removalTypeSelectedSubscriptions.Count > 0;

        /// <summary>
        /// Uses the same pattern as the other SubscribeOn methods: this list, this handler, this
        /// plugin and the nameof string "BeforeDeliverySend".
        /// </summary>
        internal IDisposable SubscribeOnBeforeDeliverySend(IRemotableAction<(IDeliveryOrder, IViewManager)> handler, IPluginHost plugin) =>
            Subscribe(beforeDeliverySendSubscriptions, handler, plugin, nameof(INotificationService.BeforeDeliverySend));

        /// <summary>
        /// Reports whether any BeforeDeliverySend subscription exists at the moment Count is read.
        /// </summary>
        public bool HasBeforeDeliverySendHandlers => beforeDeliverySendSubscriptions.Count > 0;

        /// <summary>
        /// Reads the e-invoice number list, which starts empty and so reports false until an entry
        /// is added to it.
        /// </summary>
        public bool HasGetEInvoiceNumberHandlers => getEInvoiceNumberSubscriptions.Count > 0;
    }
}
