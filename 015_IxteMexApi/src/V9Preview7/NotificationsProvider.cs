/*
 * Lets plugins register callbacks for cash-register events and lets callers ask whether any
 * callback is registered for a given event. Every SubscribeOn method passes its handler, the
 * subscribing plugin host and the collection for that event to the shared generic Subscribe
 * helper, and returns the IDisposable that Subscribe gives back. Each Has...Handlers property
 * reads the Count of that same collection, so each pair is tied together only by which field both
 * of them name. Handlers are either remotable actions that take a tuple of event arguments, or
 * remotable funcs that also return a value to the caller.
 */
using IxteMex.Api.Data.Brd;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Ipc;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.UI;
using IxteMex.Api.ViewPlugs;
using System.Globalization;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Api;
using IxteMex.Api.RemotingHelpers;
using INotificationsProvider=Brarovo.CashServer.Services.Api.INotificationsProvider;
using Guid=System.Guid;
using ViewManager=IxteMex.Api.Ipc.ViewManager;

namespace IxteMex.Api.V9Preview7
{
	internal sealed partial class NotificationsProvider : INotificationsProvider
	{
		/// <summary>
		/// Reads the count at the moment of the call and reports true from one registration upward
		/// and false on an empty collection; a subscription change on another thread right after
		/// the read can make the answer out of date.
		/// </summary>
		public bool HasCafeSessionOpeningHandlers
		{
			get { return cafeSessionOpeningSubscriptions.Count > 0; }
		}

		// Cafe Session Closing
		internal IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter receiptPrinter, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			// The field passed here is the only thing that binds the handler to this event. If the
			// method is copied for a new event and the field is left unchanged, handlers register
			// under the wrong event while the matching Has property stays false.
			return Subscribe(cafeSessionClosingSubscriptions, handler, plugin);
		}

		/// <summary>
		/// Must read the same collection that SubscribeOnCafeSessionClosing fills. Otherwise it
		/// reports false while handlers are in fact registered.
		/// </summary>
		public bool HasCafeSessionClosingHandlers
		{
			get { return cafeSessionClosingSubscriptions.Count > 0; }
		}

		/// <summary>
		/// The handler gets one five-element named tuple. Tuple element names are not part of the
		/// type's identity, so only the element order and types have to line up with the caller.
		/// </summary>
		internal IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<(IOrder order, IPointOfSale pos, IOperationService operationService, IViewManager view, INavigatingToPaymentScreenOperationContext context)> handler, IPluginHost plugin)
		{
			return Subscribe(navigatingToPaymentScreenSubscriptions, handler, plugin);
		}

		public bool HasNavigatingToPaymentScreenHandlers
		{
			get { return navigatingToPaymentScreenSubscriptions.Count > 0; }
		}

		/// <summary>
		/// Same delegation as the other SubscribeOn methods. The handler gets the payment screen
		/// context together with the view manager.
		/// </summary>
		internal IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<(IPaymentScreenUpdatedContext context, IViewManager view)> handler, IPluginHost plugin)
		{
			return Subscribe(paymentScreenUpdatedSubscriptions, handler, plugin);
		}

		public bool HasPaymentScreenUpdatedHandlers
		{
			get { return paymentScreenUpdatedSubscriptions.Count > 0; }
		}

		/// <summary>
		/// The cooking items arrive as a read-only collection, so a handler sees them but cannot
		/// add to or remove from that collection.
		/// </summary>
		internal IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderCookingItem> orderCookingItems, IOperationService operationService, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(beforeServiceChequeSubscriptions, handler, plugin);
		}

		public bool HasBeforeServiceChequeHandlers
		{
			get { return beforeServiceChequeSubscriptions.Count > 0; }
		}

		internal IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(serviceChequePrintedSubscriptions, handler, plugin);
		}

		public bool HasServiceChequePrintedHandlers
		{
			get { return serviceChequePrintedSubscriptions.Count > 0; }
		}

		internal IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<(IOrder order, IUser user, IOperationService operationService, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(beforeOrderBillSubscriptions, handler, plugin);
		}

		public bool HasBeforeOrderBillHandlers
		{
			get { return beforeOrderBillSubscriptions.Count > 0; }
		}

		/// <summary>
		/// Unlike the action-based events above, this handler is a func from a Guid to
		/// ChequeExtensions, so each plugin gives back a value instead of only reacting.
		/// </summary>
		internal IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, ChequeExtensions> handler, IPluginHost plugin)
		{
			return Subscribe(billChequePrintingSubscriptions, handler, plugin);
		}

		public bool HasBillChequePrintingHandlers
		{
			get { return billChequePrintingSubscriptions.Count > 0; }
		}

		/// <summary>
		/// Same shape as the bill cheque subscription, but the handler returns
		/// ShortenedChequeExtensions instead of ChequeExtensions.
		/// </summary>
		internal IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, ShortenedChequeExtensions> handler, IPluginHost plugin)
		{
			return Subscribe(cashChequePrintingSubscriptions, handler, plugin);
		}

		public bool HasCashChequePrintingHandlers
		{
			get { return cashChequePrintingSubscriptions.Count > 0; }
		}

		/// <summary>
		/// The handler takes an IDocument directly rather than a tuple, and returns
		/// ChequeExtensions.
		/// </summary>
		internal IDisposable SubscribeOnDocumentInvoicePrinting(IRemotableFunc<IDocument, ChequeExtensions> handler, IPluginHost plugin)
		{
			return Subscribe(documentInvoicePrintingSubscriptions, handler, plugin);
		}

		public bool HasDocumentInvoicePrintingHandlers
		{
			get { return documentInvoicePrintingSubscriptions.Count > 0; }
		}

		/// <summary>
		/// The tuple holds the order together with the Guid of the deleted order and the user.
		/// </summary>
		internal IDisposable SubscribeOnOrderStorned(IRemotableAction<(IOrder order, Guid deletedOrderId, IUser user)> handler, IPluginHost plugin)
		{
			return Subscribe(orderStornedSubscriptions, handler, plugin);
		}

		/// <summary>
		/// The expression-bodied form has the same meaning as the getter blocks above: a non-empty
		/// collection means at least one handler.
		/// </summary>
		public bool HasOrderStornedHandlers => orderStornedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnReserveRestored(IRemotableAction<(IReserve reserve, Guid reserveId)> handler, IPluginHost plugin)
        {
            return Subscribe(reserveRestoredSubscriptions, handler, plugin);
        }

	    public bool HasReserveRestoredHandlers => reserveRestoredSubscriptions.Count > 0;

        /// <summary>
        /// The created order ids arrive as an array, so a handler can change its elements in place.
        /// </summary>
        internal IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IOrder order, Guid[] createdOrderIds, IUser user)> handler, IPluginHost plugin)
		{
			return Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin);
		}

		public bool HasOrderSplittedByCashRegistersHandlers => orderSplittedByCashRegistersSubscriptions.Count > 0;

        /// <summary>
        /// The tuple splits the items into root dishes, compound components and modifiers, and adds
        /// the checking user and the view manager.
        /// </summary>
        internal IDisposable SubscribeOnBeforeAddOrderItems(
			IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> dishes, IReadOnlyCollection<IOrderCompoundItemComponent> compoundComponents, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser checkUser, IViewManager viewManager)> handler,
            IPluginHost plugin)
		{
			return Subscribe(beforeAddOrderItemsSubscriptions, handler, plugin);
		}

		public bool HasBeforeAddOrderItemsHandlers
		{
			get { return beforeAddOrderItemsSubscriptions.Count > 0; }
		}

		/// <summary>
		/// Differs from the non-printed variant below only by the extra IDeletionMethod element.
		/// </summary>
		internal IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> dishes, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser checkUser, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(beforeDeletePrintedItemsSubscriptions, handler, plugin);
		}

		public bool HasBeforeDeletePrintedItemsHandlers => beforeDeletePrintedItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> dishes, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser checkUser, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(beforeDeleteNonPrintedItemsSubscriptions, handler, plugin);
		}

		public bool HasBeforeDeleteNonPrintedItemsHandlers => beforeDeleteNonPrintedItemsSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IOrder order, IUser checkUser, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(beforeDeleteOrderSubscriptions, handler, plugin);
		}

		public bool HasBeforeDeleteOrderHandlers => beforeDeleteOrderSubscriptions.Count > 0;

        /// <summary>
        /// The handler returns a bool along with receiving the scanned barcode string. How the
        /// results of several subscribers are combined is up to the code that raises the event.
        /// </summary>
        internal IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string barcodeString, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler, IPluginHost plugin)
		{
			return Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin);
		}

		public bool HasOrderEditBarcodeScannedHandlers => orderEditBarcodeScannedSubscriptions.Count > 0;

        /// <summary>
        /// Same shape as the barcode event, but the first element is the CardInputDialogResult
        /// instead of a string.
        /// </summary>
        internal IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(CardInputDialogResult cardInputDialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler, IPluginHost plugin)
		{
			return Subscribe(orderEditCardSlidedSubscriptions, handler, plugin);
		}

		public bool HasOrderEditCardSlidedHandlers => orderEditCardSlidedSubscriptions.Count > 0;

        /// <summary>
        /// The handler returns an IPointOfSale from the order and its delivery flag.
        /// </summary>
        internal IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<(IOrder order, bool isDelivery), IPointOfSale> handler, IPluginHost plugin)
		{
			return Subscribe(billChequePosResolvingSubscriptions, handler, plugin);
		}

		public bool HasBillChequePosResolvingHandlers => billChequePosResolvingSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(beforeDoChequeSubscriptions, handler, plugin);
		}

		public bool HasBeforeDoChequeHandlers => beforeDoChequeSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<(IOrder order, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(beforeOrganizationDetailsEditedSubscriptions, handler, plugin);
		}

		public bool HasBeforeOrganizationDetailsEditedHandlers => beforeOrganizationDetailsEditedSubscriptions.Count > 0;

        /// <summary>
        /// The handler receives both the old culture and the new one, so it can compare them.
        /// </summary>
        internal IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)> handler, IPluginHost plugin)
		{
			return Subscribe(currentCultureChangedSubscriptions, handler, plugin);
		}

		public bool HasCurrentCultureChangedHandlers => currentCultureChangedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(beforePaymentAddedSubscriptions, handler, plugin);
		}

		public bool HasBeforePaymentAddedHandlers => beforePaymentAddedSubscriptions.Count > 0;

        internal IDisposable SubscribeOnChildOrderCreated(IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> handler, IPluginHost plugin)
		{
			return Subscribe(childOrderCreatedSubscriptions, handler, plugin);
		}

		public bool HasChildOrderCreatedHandlers => childOrderCreatedSubscriptions.Count > 0;

        /// <summary>
        /// The handler maps a string dictionary to a read-only collection of strings.
        /// </summary>
        internal IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler, IPluginHost plugin)
		{
			return Subscribe(beforeCustomDataClearSubscriptions, handler, plugin);
		}

		public bool HasBeforeCustomDataClearHandlers => beforeCustomDataClearSubscriptions.Count > 0;

        internal IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)> handler, IPluginHost plugin)
		{
			return Subscribe(beforeProceedOrderPaymentSubscriptions, handler, plugin);
		}

		public bool HasBeforeProceedOrderPaymentHandlers => beforeProceedOrderPaymentSubscriptions.Count > 0;

        /// <summary>
        /// The handler receives only the order id and the view manager, and returns a
        /// GetEInvoiceNumberResult.
        /// </summary>
        internal IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult> handler, IPluginHost plugin)
        {
            return Subscribe(getEInvoiceNumberSubscriptions, handler, plugin);
        }

        public bool HasGetEInvoiceNumberHandlers => getEInvoiceNumberSubscriptions.Count > 0;

        /// <summary>
        /// The handler returns a bool from the order id and an isNumberAsProvided flag.
        /// </summary>
        internal IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<(Guid orderId, bool isNumberAsProvided), bool> handler, IPluginHost plugin)
        {
            return Subscribe(confirmEInvoiceNumberProcessedSubscriptions, handler, plugin);
        }

        public bool HasConfirmEInvoiceNumberProcessedHandlers => confirmEInvoiceNumberProcessedSubscriptions.Count > 0;

		/// <summary>
		/// Each removed item is a nested (itemId, removedQuantity) pair, with the quantity as a
		/// decimal. The collection element keeps the name _orderItemsToDelete.
		/// </summary>
		internal IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<(Guid orderId, IReadOnlyCollection<(Guid itemId, decimal removedQuantity)> _orderItemsToDelete, Guid removalTypeId)> handler, IPluginHost plugin)
		{
			return Subscribe(partialOrderItemsRemovalTypeSelectedSubscriptions, handler, plugin);
		}

		public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => partialOrderItemsRemovalTypeSelectedSubscriptions.Count > 0;

        /// <summary>
        /// The handler receives only two Guids, the order id and the removal type id, with no order
        /// object or view manager.
        /// </summary>
        internal IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<(Guid orderId, Guid removalTypeId)> handler, IPluginHost plugin)
		{
			return Subscribe(removalTypeSelectedSubscriptions, handler, plugin);
		}

		/// <summary>
		/// Like every Has property here, this one is only meaningful for the collection that its
		/// SubscribeOn method fills.
		/// </summary>
		public bool HasRemovalTypeSelectedHandlers => removalTypeSelectedSubscriptions.Count > 0;
    }
}
