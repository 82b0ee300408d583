/*
 * Keeps the plugin notification handlers for the cash-server notifications provider. Each kind of
 * notification has its own concurrent collection of subscriptions, and a few kinds use Rx subjects
 * instead. A subscription pairs a remotable action or function with the plugin host that
 * registered it. Each SubscribeOn method passes its collection, the handler, the plugin and a
 * fixed event name to a shared Subscribe method and returns the IDisposable it gets back. The
 * Has...Handlers properties tell whether a collection holds any subscription, and the constructor
 * creates every subject and collection before any of these members can be used.
 */
extern alias IxteMexApiV10;
using IxteMex.Api.Ipc;
using System;
using Brarovo.Framework.Common;
using System.Reactive.Linq;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.UI;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Extensions.Logging.Abstractions;
using ChequeExtensions = IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions;
using Orders = IxteMexApiV10::IxteMex.Api.Data.Orders;
using Projector = IxteMex.Api.V10Preview2.Data.Projector;
using ShortenedChequeExtensions = IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions;
using IPaymentItem = IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Screens;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.OperationContexts;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using PaymentTransactionType = IxteMexApiV10::IxteMex.Api.Data.Payments.PaymentTransactionType;
using ReceiptType = IxteMexApiV10::IxteMex.Api.Data.Cheques.ReceiptType;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
	internal sealed partial class NotificationsProvider : Brarovo.CashServer.Services.Api.INotificationsProvider {
		/// <summary>
		/// Immutable pair of a handler and its plugin host; both are checked once at construction,
		/// so code reading a subscription can use Handler and Plugin without null checks of its
		/// own.
		/// </summary>
		private sealed class Subscription<THandler> {
			/// <summary>
			/// Set only by the constructor and never null afterwards; in the collections below
			/// THandler is an IRemotableAction or IRemotableFunc over that notification's
			/// arguments.
			/// </summary>
			public THandler Handler { get; }

			/// <summary>
			/// The plugin host that registered the handler, kept alongside it for the whole life of
			/// the subscription.
			/// </summary>
			public IPluginHost Plugin { get; }

			public Subscription(THandler handler, IPluginHost plugin) {
				// THandler is unconstrained, so for a value-type handler this comparison is always
				// false and only reference-type handlers can fail it.
				if (handler == null) {
					throw new ArgumentNullException("handler");
				}
				// Both checks run before either property is assigned, so a rejected call never
				// produces a Subscription with a null member.
				if (plugin == null) {
					throw new ArgumentNullException("plugin");
				}

				// Assigned only after both checks pass; the get-only properties cannot change
				// after this point.
				Handler = handler;
				Plugin = plugin;
			}
		}

		/// <summary>
		/// One static logger shared by every instance of the provider, created once when the type
		/// is first used.
		/// </summary>
		private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<NotificationsProvider>();

		#region getEInvoiceNumberHandlers

		/// <summary>
		/// True as soon as the e-invoice number collection holds at least one subscription, false
		/// when it is empty; the count is read at call time and is not cached.
		/// </summary>
		public bool HasGetEInvoiceNumberHandlers => getEInvoiceNumberSubscriptions.Count > 0;

		/// <summary>
		/// The handler takes the order id and whether the e-invoice step succeeded and returns a
		/// bool; the IDisposable from Subscribe is passed back to the caller unchanged.
		/// </summary>
		internal IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<(Guid OrderId, bool EinvoiceOk), bool> handler, IPluginHost plugin) {
			// The event name given to the shared Subscribe helper is the notification's name.
			return Subscribe(confirmEInvoiceNumberProcessedSubscriptions, handler, plugin, "ConfirmEInvoiceNumberProcessed");
		}

		/// <summary>
		/// False while no confirmation handler is subscribed; for example, with two plugins
		/// subscribed the count is 2 and this returns true.
		/// </summary>
		public bool HasConfirmEInvoiceNumberProcessedHandlers => confirmEInvoiceNumberProcessedSubscriptions.Count > 0;

		#endregion

		#region PartialOrderItemsRemovalTypeSelected

		/// <summary>
		/// The handler gets the order id, a collection of (item id, count) pairs and the removal
		/// type id; Count is decimal, so a partial quantity such as 0.5 can be passed.
		/// </summary>
		internal IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<(Guid OrderId, IReadOnlyCollection<(Guid OrderItemId, decimal Count)> Items, Guid RemovalTypeId)> handler, IPluginHost plugin) {
			return Subscribe(partialOrderItemsRemovalTypeSelectedSubscriptions, handler, plugin, "PartialOrderItemsRemovalTypeSelected");
		}

		/// <summary>
		/// Reads the same collection that the method above adds to.
		/// </summary>
		public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => partialOrderItemsRemovalTypeSelectedSubscriptions.Count > 0;

		#endregion

		#region RemovalTypeSelected

		/// <summary>
		/// Simpler variant of the partial removal notification: only the order id and the chosen
		/// removal type id reach the handler, with no item list.
		/// </summary>
		internal IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<(Guid OrderId, Guid RemovalTypeId)> handler, IPluginHost plugin) {
			return Subscribe(removalTypeSelectedSubscriptions, handler, plugin, "RemovalTypeSelected");
		}

		/// <summary>
		/// Counts subscriptions in removalTypeSelectedSubscriptions only; it is independent of the
		/// partial removal collection.
		/// </summary>
		public bool HasRemovalTypeSelectedHandlers => removalTypeSelectedSubscriptions.Count > 0;

		#endregion

		#region PreDeliverySendNotification

		/// <summary>
		/// The event name passed is "BeforeDeliverySend", not the region name; the handler gets the
		/// delivery order together with the view manager.
		/// </summary>
		internal IDisposable SubscribeOnBeforeDeliverySend(IRemotableAction<(IDeliveryOrder, IxteMexApiV10::IxteMex.Api.UI.IViewManager)> handler, IPluginHost plugin) {
			return Subscribe(beforeDeliverySendSubscriptions, handler, plugin, "BeforeDeliverySend");
		}

		/// <summary>
		/// True when at least one delivery handler is registered.
		/// </summary>
		public bool HasBeforeDeliverySendHandlers => beforeDeliverySendSubscriptions.Count > 0;

		#endregion


		/// <summary>
		/// Rx subject: values pushed with OnNext reach every observer attached at that moment, and
		/// an observer that attaches later does not receive earlier values.
		/// </summary>
		private readonly Subject<IScreen> screenChanged;
		/// <summary>
		/// Subject whose values pair an order with a user.
		/// </summary>
		private readonly Subject<(Orders.IOrder, IUser)> orderBillCancelled;
		/// <summary>
		/// Subject carrying StornedPastOrderInfo values.
		/// </summary>
		private readonly Subject<StornedPastOrderInfo> pastOrderStorned;
		/// <summary>
		/// Opening and closing below share the same handler signature but are separate collections,
		/// so each one holds only its own kind's subscriptions.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>> cafeSessionOpeningSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>> cafeSessionClosingSubscriptions;
		/// <summary>
		/// The handler receives a five-part tuple ending in the navigation operation context.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>>> navigatingToPaymentScreenSubscriptions;
		/// <summary>
		/// Uses named tuple elements, so handlers can read Context and ViewManager by name.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext Context, IViewManager ViewManager)>>> paymentScreenUpdatedSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>, IOperationService, IViewManager)>>> beforeServiceChequeSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IOperationService, IViewManager)>>> serviceChequePrintedSubscriptions;
		/// <summary>
		/// Receives the order object itself, while the next collection carries only the order id.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IUser, IOperationService, IViewManager)>>> beforeOrderBillSubscriptions;
		/// <summary>
		/// Same shape as the previous collection except that the first element is a Guid.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, IUser, IOperationService, IViewManager)>>> beforeOrderBillWithOrderIdSubscriptions;
		/// <summary>
		/// Function handlers in this and the next two collections return cheque extension data
		/// instead of only reacting to the notification.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ChequeExtensions>>> billChequePrintingSubscriptions;
		/// <summary>
		/// Keyed by a Guid like the bill cheque collection, but the handler returns
		/// ShortenedChequeExtensions.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ShortenedChequeExtensions>>> cashChequePrintingSubscriptions;
		/// <summary>
		/// Takes a document rather than a Guid and returns ChequeExtensions.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument, ChequeExtensions>>> documentInvoicePrintingSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, Guid, IUser)>>> orderStornedSubscriptions;
		/// <summary>
		/// The handler gets the restored reserve and a Guid.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReserve, Guid)>>> reserveRestoredSubscriptions;
		/// <summary>
		/// The Guid array in the tuple can hold any number of ids, including none.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, Guid[], IUser)>>> orderSplittedByCashRegistersSubscriptions;
		/// <summary>
		/// Six-part tuple: the order, the root items, compound components and modifiers to be
		/// added, the user and the view manager.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>>> beforeAddOrderItemsSubscriptions;
		/// <summary>
		/// Differs from the non-printed deletion collection by the extra deletion method element.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, Orders.IDeletionMethod, IUser, IViewManager)>>> beforeDeletePrintedItemsSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>>> beforeDeleteNonPrintedItemsSubscriptions;
		/// <summary>
		/// Whole-order deletion: the handler gets the order, the user and the view manager, with no
		/// item lists.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IUser, IViewManager)>>> beforeDeleteOrderSubscriptions;
		/// <summary>
		/// VoidValue fills the type argument of IRemotableAction for notifications that carry no
		/// data.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>> cardScanningSubscriptions;
		/// <summary>
		/// Separate from the scanning collection above even though the handler type is the same.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>> cardScanningFailedSubscriptions;
		/// <summary>
		/// Returns a bool from the card scan arguments.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IxteMexApiV10::IxteMex.Api.Data.Device.CardScannedEventArgs, bool>>> cardScannedSubscriptions;
		/// <summary>
		/// The string element of the tuple holds the scanned barcode; the handler returns a bool.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string, Orders.IOrder, IOperationService, IViewManager), bool>>> orderEditBarcodeScannedSubscriptions;
		/// <summary>
		/// Like the barcode collection but takes a card input dialog result in place of the string.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IxteMexApiV10::IxteMex.Api.Data.View.CardInputDialogResult, Orders.IOrder, IOperationService, IViewManager), bool>>> orderEditCardSlidedSubscriptions;
		/// <summary>
		/// Function from the order and a bool flag to a point of sale.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Orders.IOrder, bool), IPointOfSale>>> billChequePosResolvingSubscriptions;
		/// <summary>
		/// The handler also receives the payment items of the order.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)>>> beforeDoChequeSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IViewManager)>>> beforeOrganizationDetailsEditedSubscriptions;
		/// <summary>
		/// Two CultureInfo values per notification.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo, CultureInfo)>>> currentCultureChangedSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem, Orders.IOrder, IViewManager)>>> beforePaymentAddedSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, Orders.IOrder, IOperationService, IViewManager)>>> childOrderCreatedSubscriptions;
		/// <summary>
		/// Function from a string dictionary to a read-only collection of strings.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>> beforeCustomDataClearSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IViewManager, IOperationService)>>> beforeProceedOrderPaymentSubscriptions;
		/// <summary>
		/// The handler returns a GetEInvoiceNumberResult for the given order id and view manager.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid OrderId, IViewManager ViewManager), GetEInvoiceNumberResult>>> getEInvoiceNumberSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid OrderId, bool EinvoiceOk), bool>>> confirmEInvoiceNumberProcessedSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid OrderId, IReadOnlyCollection<(Guid OrderItemId, decimal Count)> Items, Guid RemovalTypeId)>>> partialOrderItemsRemovalTypeSelectedSubscriptions;
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid OrderId, Guid RemovalTypeId)>>> removalTypeSelectedSubscriptions;
		/// <summary>
		/// Holds the subscriptions added by SubscribeOnBeforeDeliverySend.
		/// </summary>
		private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IDeliveryOrder, IxteMexApiV10::IxteMex.Api.UI.IViewManager)>>> beforeDeliverySendSubscriptions;

		/// <summary>
		/// Builds every field before the object can be used, so no SubscribeOn method or
		/// Has...Handlers property ever sees a null collection.
		/// </summary>
		public NotificationsProvider() {

			// Subjects are created first; they begin with no observers.
			screenChanged = new Subject<IScreen>();
			orderBillCancelled = new Subject<(Orders.IOrder, IUser)>();
			// A bool subject, so each pushed value is simply true or false.
			connectionToMainTerminalChanged = new Subject<bool>();
			pastOrderStorned = new Subject<StornedPastOrderInfo>();


			// Every collection starts empty, so each Has...Handlers property returns false until
			// something subscribes.
			cafeSessionOpeningSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>();
			cafeSessionClosingSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>();
			navigatingToPaymentScreenSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IPointOfSale,
					IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>>>();

			paymentScreenUpdatedSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext Context, IViewManager ViewManager)>>>();

			// Each collection is built with exactly the element type of its field.
			beforeServiceChequeSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>, IOperationService, IViewManager)>>>();
			serviceChequePrintedSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IOperationService, IViewManager)>>>();
			beforeOrderBillSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IUser, IOperationService, IViewManager)>>>();
			beforeOrderBillWithOrderIdSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, IUser, IOperationService, IViewManager)>>>();

			// The three function-handler collections for cheque and invoice extensions.
			billChequePrintingSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ChequeExtensions>>>();
			cashChequePrintingSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ShortenedChequeExtensions>>>();
			documentInvoicePrintingSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument, ChequeExtensions>>>();
			orderStornedSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, Guid, IUser)>>>();
			reserveRestoredSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReserve, Guid)>>>();
			orderSplittedByCashRegistersSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, Guid[], IUser)>>>();

			beforeAddOrderItemsSubscriptions =
				new ReadOptimizedConcurrentCollection
					<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>>>();

			beforeDeletePrintedItemsSubscriptions =
				new ReadOptimizedConcurrentCollection
					<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, Orders.IDeletionMethod, IUser, IViewManager)>>>();

			beforeDeleteNonPrintedItemsSubscriptions =
				new ReadOptimizedConcurrentCollection
					<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>>>();

			beforeDeleteOrderSubscriptions =
				new ReadOptimizedConcurrentCollection
					<Subscription<IRemotableAction<(Orders.IOrder, IUser, IViewManager)>>>();

			// The card collections, two for actions without data and one for a bool-returning
			// function.
			cardScanningSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>>();
			cardScanningFailedSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>>();
			cardScannedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IxteMexApiV10::IxteMex.Api.Data.Device.CardScannedEventArgs, bool>>>();

			orderEditBarcodeScannedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string, Orders.IOrder, IOperationService, IViewManager), bool>>>();
			orderEditCardSlidedSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IxteMexApiV10::IxteMex.Api.Data.View.CardInputDialogResult, Orders.IOrder, IOperationService, IViewManager), bool>>>
					();

			// The point-of-sale resolving collection starts empty like the others.
			billChequePosResolvingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Orders.IOrder, bool), IPointOfSale>>>();

			beforeDoChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)>>>();

			beforeOrganizationDetailsEditedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IViewManager)>>>();
			currentCultureChangedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo, CultureInfo)>>>();

			beforePaymentAddedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem, Orders.IOrder, IViewManager)>>>();
			childOrderCreatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, Orders.IOrder, IOperationService, IViewManager)>>>();

			beforeCustomDataClearSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>>();
			beforeProceedOrderPaymentSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Orders.IOrder, IViewManager, IOperationService)>>>();

			// The e-invoice and removal type collections used by the SubscribeOn methods and
			// Has...Handlers properties in this file.
			getEInvoiceNumberSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid OrderId, IViewManager ViewManager), GetEInvoiceNumberResult>>>();
			confirmEInvoiceNumberProcessedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid OrderId, bool EinvoiceOk), bool>>>();
			partialOrderItemsRemovalTypeSelectedSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid OrderId, IReadOnlyCollection<(Guid OrderItemId, decimal Count)> Items, Guid RemovalTypeId)>>>();

			removalTypeSelectedSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid OrderId, Guid RemovalTypeId)>>>();

			// The last readonly field; C# lets readonly fields be set only in their declaration or
			// in a constructor, so all of them are assigned here.
			beforeDeliverySendSubscriptions =
				new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IDeliveryOrder, IxteMexApiV10::IxteMex.Api.UI.IViewManager)>>>();
		}
	}
}
