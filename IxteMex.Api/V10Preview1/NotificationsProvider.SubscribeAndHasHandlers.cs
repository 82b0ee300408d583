/*
 * Registers plugin handlers for named cash-server notifications and runs the handlers of
 * until-handled events. Each SubscribeOn method forwards to Subscribe, which wraps the handler and
 * its plugin in a subscription, adds it to that notification's collection and returns a disposable
 * that removes it again. The same disposable is also handed to the plugin host as a resource. Each
 * Has...Handlers property reads the matching collection's count, so callers can check for
 * subscribers before doing work. For until-handled events, CallHandlersUntilHandled gives
 * CallHandlers a callback that runs CallHandler once per subscription, and each handler gets a
 * freshly projected order, its own operation service and an optional view manager.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Cheques;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV10Preview1::IxteMex.Api.OperationContexts;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IViewManager = IxteMexApiV10Preview1::IxteMex.Api.UI.IViewManager;
using ILockedObjectsToken = Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal sealed partial class NotificationsProvider : INotificationsProvider
	{
		/// <summary>
		/// Single-order form. Both predicates given to CallHandlers pass a handler's bool result
		/// through unchanged. SingleOrDefault turns the returned sequence into one flag: an empty
		/// sequence gives false, one element gives that element, and more than one element makes
		/// SingleOrDefault throw InvalidOperationException.
		/// </summary>
		private static bool CallHandlersUntilHandled<THandler>(ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
			string eventName, Guid orderId, ExtensionPoints extensionPoints, ILockedObjectsToken token, Action<string> changeProgressBarMessage,
			Func<Subscription<THandler>, IOrder, IOperationService, IViewManager, bool> invoke) where THandler : class
		{
			return CallHandlers(subscriptions, eventName,
				subscription => CallHandler(subscription, orderId, extensionPoints, token,
					changeProgressBarMessage, invoke),
				handled => handled, handled => handled).SingleOrDefault();
		}

		/// <summary>
		/// Same as the single-order form, but for each subscription the callback loads and projects
		/// two orders by id; the results are reduced to one flag in the same way.
		/// </summary>
		private static bool CallHandlersUntilHandled<THandler>(ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
			string eventName, Guid firstOrderId, Guid secondOrderId, ExtensionPoints extensionPoints, ILockedObjectsToken token, Action<string> changeProgressBarMessage,
			Func<Subscription<THandler>, IOrder, IOrder, IOperationService, IViewManager, bool> invoke) where THandler : class
		{
			return CallHandlers(subscriptions,
					eventName,
					subscription => CallHandler(subscription, firstOrderId, secondOrderId, extensionPoints, token,
						changeProgressBarMessage, invoke),
					handled => handled, handled => handled)
				.SingleOrDefault();
		}

		/// <summary>
		/// One handler of an until-handled event (as V10 runs it), with a view manager and an
		/// operation service of its own; its result says whether it handled the event.
		/// </summary>
		private static bool CallHandler<THandler>(Subscription<THandler> subscription, Guid orderId,
			ExtensionPoints extensionPoints, ILockedObjectsToken token, Action<string> changeProgressBarMessage,
			Func<Subscription<THandler>, IOrder, IOperationService, IViewManager, bool> invoke) where THandler : class
		{
			// Both resources are created for each handler call and disposed as soon as invoke
			// returns or throws, so no two handlers share an operation service or view manager.
			// When the view manager is null, the using statement skips its Dispose and the handler
			// receives null. The order is loaded by id and projected inside these usings on every
			// call, not once per event.
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
				return invoke(subscription, new Data.Projector().CreateFrom(GetOrder(orderId)), operationService, viewManager);
		}

		/// <summary>
		/// The two-order form: both orders are projected by one projector.
		/// </summary>
		private static bool CallHandler<THandler>(Subscription<THandler> subscription, Guid firstOrderId, Guid secondOrderId,
			ExtensionPoints extensionPoints, ILockedObjectsToken token, Action<string> changeProgressBarMessage,
			Func<Subscription<THandler>, IOrder, IOrder, IOperationService, IViewManager, bool> invoke) where THandler : class
		{
			// Uses the same per-call resources as the single-order form; both orders are loaded
			// inside them.
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
			{
				var projector = new Data.Projector();
				// The first order is projected before the second, and invoke receives them by
				// position, so swapping the two ids swaps the orders the handler sees.
				return invoke(subscription, projector.CreateFrom(GetOrder(firstOrderId)), projector.CreateFrom(GetOrder(secondOrderId)), operationService, viewManager);
			}
		}

		/// <summary>
		/// Shared by every SubscribeOn method. The notification name is used here only in the two
		/// debug log lines. The null check on the handler runs before anything is added, so a null
		/// handler leaves the collection and the plugin's resources unchanged.
		/// </summary>
		private static IDisposable Subscribe<THandler>(ReadOptimizedConcurrentCollection<Subscription<THandler>> handlers, THandler handler,
			IPluginHost plugin, string notificationName) where THandler : class
		{
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));

			// The subscription keeps the handler together with its plugin; CallHandler later uses
			// that plugin to build the operation service.
			var subscription = new Subscription<THandler>(handler, plugin);

			// From this point the subscription is in the collection and counts towards the
			// matching Has...Handlers property, even before its unsubscribe action exists.
			handlers.Add(subscription);

			// An Rx Disposable.Create disposable runs its action at most once. If it is disposed
			// more than once, the subscription is removed and the unsubscribe message is logged
			// only once.
			var disposable = Disposable.Create(() =>
			{
				handlers.Remove(subscription);
				Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{notificationName}”");
			});
			// The plugin host receives this same disposable as a resource, so the subscription is
			// tied to the plugin as well as to the returned value.
			plugin.AddResource(disposable);

			Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{notificationName}”");

			// The caller receives the disposable wrapped in RemotableDisposable instead of the
			// bare Rx disposable.
			return new RemotableDisposable(disposable);
		}

		/// <summary>
		/// Returns a view manager only when a progress bar message callback is supplied. Without
		/// one, handlers run with a null view manager.
		/// </summary>
		private static PluginViewManager GetViewManagerOrNull(Action<string> changeProgressBarMessage)
		{
			return changeProgressBarMessage != null
				? new PluginViewManager(changeProgressBarMessage, false)
				: null;
		}

		#region CafeSessionOpeningNotification

		/// <summary>
		/// Each notification below has two parts. The SubscribeOn method forwards to Subscribe with
		/// that notification's collection and log name. The Has...Handlers property is true while
		/// the collection holds at least one subscription; for example, it becomes false again
		/// after the last subscriber disposes its registration.
		/// </summary>
		internal IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter receiptPrinter, IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(cafeSessionOpeningSubscriptions, handler, plugin, "CafeSessionOpening");

		/// <summary>
		/// The count is read at the moment of access, so a subscription added or removed afterwards
		/// is not reflected in a value already read.
		/// </summary>
		public bool HasCafeSessionOpeningHandlers => (cafeSessionOpeningSubscriptions.Count > 0);

		#endregion

		#region CafeSessionClosingNotification

		internal IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter receiptPrinter, IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(cafeSessionClosingSubscriptions, handler, plugin, "CafeSessionClosing");

		public bool HasCafeSessionClosingHandlers => (cafeSessionClosingSubscriptions.Count > 0);

		#endregion

		#region NavigatingToPaymentScreenNotification

		/// <summary>
		/// Navigating-to-payment-screen handlers receive the order, the point of sale, an operation
		/// service, a view manager and the first screen's data in one tuple.
		/// </summary>
		internal IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<(IOrder order, IPointOfSale pos, IOperationService os, IViewManager viewManager,
			INavigatingToPaymentScreenOperationContext firstScreenData)> handler, IPluginHost plugin) =>
			Subscribe(navigatingToPaymentScreenSubscriptions, handler, plugin, "NavigatingToPaymentScreen");

		public bool HasNavigatingToPaymentScreenHandlers => (navigatingToPaymentScreenSubscriptions.Count > 0);

		#endregion

		#region PaymentScreenUpdatedNotification

		internal IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<(IPaymentScreenUpdatedContext operationContext, IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(paymentScreenUpdatedSubscriptions, handler, plugin, "PaymentScreenUpdated");

		public bool HasPaymentScreenUpdatedHandlers => (paymentScreenUpdatedSubscriptions.Count > 0);

		#endregion

		#region BeforeServiceChequeNotification

		internal IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderCookingItem> items, IOperationService os,
			IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforeServiceChequeSubscriptions, handler, plugin, "BeforeServiceCheque");

		public bool HasBeforeServiceChequeHandlers => (beforeServiceChequeSubscriptions.Count > 0);

		#endregion

		#region ServiceChequePrintedNotification

		internal IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IOrder order, IOperationService os, IViewManager viewManager)> handler,
			IPluginHost plugin) =>
			Subscribe(serviceChequePrintedSubscriptions, handler, plugin, "ServiceChequePrinted");

		public bool HasServiceChequePrintedHandlers => (serviceChequePrintedSubscriptions.Count > 0);

		#endregion

		#region BeforeOrderBillNotification

		internal IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<(IOrder order, IUser user, IOperationService os, IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforeOrderBillSubscriptions, handler, plugin, "BeforeOrderBill");

		public bool HasBeforeOrderBillHandlers => (beforeOrderBillSubscriptions.Count > 0);

		/// <summary>
		/// This variant uses its own collection. A handler registered here does not make
		/// HasBeforeOrderBillHandlers true, and it receives the order id instead of a projected
		/// order.
		/// </summary>
		internal IDisposable SubscribeOnBeforeOrderBillWithOrderId(IRemotableAction<(Guid orderId, IUser user, IOperationService os, IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforeOrderBillWithOrderIdSubscriptions, handler, plugin, "BeforeOrderBillWithOrderId");

		public bool HasBeforeOrderBillWithOrderIdHandlers => (beforeOrderBillWithOrderIdSubscriptions.Count > 0);

		#endregion

		#region BillChequePrintingNotification

		/// <summary>
		/// Unlike the action handlers above, these handlers are functions: they take an order id
		/// and return cheque extensions.
		/// </summary>
		internal IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, ChequeExtensions> handler, IPluginHost plugin) =>
			Subscribe(billChequePrintingSubscriptions, handler, plugin, "BillChequePrinting");

		public bool HasBillChequePrintingHandlers => (billChequePrintingSubscriptions.Count > 0);

		#endregion

		#region CashChequePrintingNotification

		/// <summary>
		/// The cash cheque variant takes an order id too, but its handlers return the shortened
		/// extensions type.
		/// </summary>
		internal IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, ShortenedChequeExtensions> handler, IPluginHost plugin) =>
			Subscribe(cashChequePrintingSubscriptions, handler, plugin, "CashChequePrinting");

		public bool HasCashChequePrintingHandlers => (cashChequePrintingSubscriptions.Count > 0);

		#endregion

		#region DocumentInvoicePrintingNotification

		internal IDisposable SubscribeOnDocumentInvoicePrinting(IRemotableFunc<IDocument, ChequeExtensions> handler, IPluginHost plugin) =>
			Subscribe(documentInvoicePrintingSubscriptions, handler, plugin, "DocumentInvoicePrinting");

		public bool HasDocumentInvoicePrintingHandlers => (documentInvoicePrintingSubscriptions.Count > 0);

		#endregion

		#region OrderStornedNotification

		/// <summary>
		/// These handlers receive data only: the order, a reserve configuration id and the storning
		/// user, with no operation service or view manager.
		/// </summary>
		internal IDisposable SubscribeOnOrderStorned(IRemotableAction<(IOrder order, Guid reserveConfig, IUser storningUser)> handler, IPluginHost plugin) =>
			Subscribe(orderStornedSubscriptions, handler, plugin, "OrderStorned");

		public bool HasOrderStornedHandlers => (orderStornedSubscriptions.Count > 0);

		#endregion

		#region ReserveRestoredNotification

		/// <summary>
		/// The reserve type comes from the V10 preview data namespace and is named in full here.
		/// </summary>
		internal IDisposable SubscribeOnReserveRestored(IRemotableAction<(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve reserve, Guid backupConfigurationId)> handler, IPluginHost plugin) =>
			Subscribe(reserveRestoredSubscriptions, handler, plugin, "ReserveRestored");


		public bool HasReserveRestoredHandlers => (reserveRestoredSubscriptions.Count > 0);

		#endregion

		#region OrderSplittedByCashRegistersNotification

		/// <summary>
		/// The affected cash registers arrive as an array of ids alongside the order and the user.
		/// </summary>
		internal IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IOrder order,
			Guid[] affectedCashRegisters, IUser user)> handler, IPluginHost plugin) =>
			Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin, "OrderSplittedByCashRegisters");

		public bool HasOrderSplittedByCashRegistersHandlers => (orderSplittedByCashRegistersSubscriptions.Count > 0);

		#endregion

		#region BeforeAddOrderItemsNotification

		internal IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<(IOrder order,
			IReadOnlyCollection<IOrderRootItem> orderRootItems,
			IReadOnlyCollection<IOrderCompoundItemComponent> orderItemComponents,
			IReadOnlyCollection<IOrderModifierItem> orderItemModifiers,
			IUser user,
			IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforeAddOrderItemsSubscriptions, handler, plugin, "BeforeAddOrderItems");

		public bool HasBeforeAddOrderItemsHandlers => (beforeAddOrderItemsSubscriptions.Count > 0);

		#endregion

		#region BeforeDeletePrintedItemsNotification

		internal IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<
			(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems,
			IReadOnlyCollection<IOrderModifierItem> orderItemModifiers,
			IDeletionMethod deletionMethod,
			IUser user,
			IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforeDeletePrintedItemsSubscriptions, handler, plugin, "BeforeDeletePrintedItems");

		public bool HasBeforeDeletePrintedItemsHandlers => (beforeDeletePrintedItemsSubscriptions.Count > 0);

		#endregion

		#region BeforeDeleteNonPrintedItemsNotification

		internal IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems,
			IReadOnlyCollection<IOrderModifierItem> orderItemModifiers,
			IUser user,
			IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforeDeleteNonPrintedItemsSubscriptions, handler, plugin, "BeforeDeleteNonPrintedItems");

		public bool HasBeforeDeleteNonPrintedItemsHandlers => (beforeDeleteNonPrintedItemsSubscriptions.Count > 0);
		#endregion

		#region BeforeDeleteOrderNotification

		internal IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IOrder order, IUser user,
			IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforeDeleteOrderSubscriptions, handler, plugin, "BeforeDeleteOrder");

		public bool HasBeforeDeleteOrderHandlers => (beforeDeleteOrderSubscriptions.Count > 0);

		#endregion

		#region CardScanningNotification

		/// <summary>
		/// Card scanning handlers take VoidValue, so they receive no event data. Only CardScanned
		/// handlers below get event arguments and return a bool.
		/// </summary>
		internal IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler, IPluginHost plugin) =>
			Subscribe(cardScanningSubscriptions, handler, plugin, "CardScanning");

		public bool HasCardScanningHandlers => (cardScanningSubscriptions.Count > 0);

		#endregion

		#region CardScanningFailedNotification

		internal IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler, IPluginHost plugin) =>
			Subscribe(cardScanningFailedSubscriptions, handler, plugin, "CardScanningFailed");

		public bool HasCardScanningFailedHandlers => (cardScanningFailedSubscriptions.Count > 0);

		#endregion

		#region CardScannedNotification

		internal IDisposable SubscribeOnCardScanned(IRemotableFunc<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.CardScannedEventArgs, bool> handler, IPluginHost plugin) =>
			Subscribe(cardScannedSubscriptions, handler, plugin, "CardScanned");

		public bool HasCardScannedHandlers => (cardScannedSubscriptions.Count > 0);

		#endregion

		#region OrderEditBarcodeScannedNotification

		/// <summary>
		/// Barcode and card-slide handlers in order editing each return a bool. This is the same
		/// result shape that CallHandlersUntilHandled reduces to a single flag.
		/// </summary>
		internal IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string, IOrder, IOperationService, IViewManager), bool> handler,
			IPluginHost plugin) =>
			Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin, "OrderEditBarcodeScanned");

		public bool HasOrderEditBarcodeScannedHandlers => (orderEditBarcodeScannedSubscriptions.Count > 0);

		#endregion

		#region OrderEditCardSlidedNotification

		internal IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(IxteMexApiV10Preview1::IxteMex.Api.Data.View.CardInputDialogResult result,
			IOrder order, IOperationService os, IViewManager viewManager), bool> handler,
			IPluginHost plugin) =>
			Subscribe(orderEditCardSlidedSubscriptions, handler, plugin, "OrderEditCardSlided");

		public bool HasOrderEditCardSlidedHandlers => (orderEditCardSlidedSubscriptions.Count > 0);

		#endregion

		#region BillChequePosResolvingNotification

		/// <summary>
		/// These handlers return a point of sale for an order, told whether the cheque is
		/// preliminary.
		/// </summary>
		internal IDisposable SubscribeOnBillChequePosResolving(
			IRemotableFunc<(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder order, bool isPreliminaryCheque), IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IPointOfSale> handler, IPluginHost plugin) =>
			Subscribe(billChequePosResolvingSubscriptions, handler, plugin, "BillChequePosResolving");

		public bool HasBillChequePosResolvingHandlers => (billChequePosResolvingSubscriptions.Count > 0);

		#endregion

		#region BeforeDoChequeNotification

		internal IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService os,
			IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforeDoChequeSubscriptions, handler, plugin, "BeforeDoCheque");

		public bool HasBeforeDoChequeHandlers => (beforeDoChequeSubscriptions.Count > 0);

		#endregion

		#region BeforeOrganizationDetailsEditedNotification

		internal IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<(IOrder order, IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforeOrganizationDetailsEditedSubscriptions, handler, plugin, "BeforeOrganizationDetailsEdited");

		public bool HasBeforeOrganizationDetailsEditedHandlers => (beforeOrganizationDetailsEditedSubscriptions.Count > 0);

		#endregion

		#region CurrentCultureChangedNotification

		/// <summary>
		/// Handlers receive the previous culture first and the current culture second.
		/// </summary>
		internal IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<(CultureInfo previousCulture, CultureInfo currentCulture)> handler, IPluginHost plugin) =>
			Subscribe(currentCultureChangedSubscriptions, handler, plugin, "CurrentCultureChanged");

		public bool HasCurrentCultureChangedHandlers => (currentCultureChangedSubscriptions.Count > 0);

		#endregion

		#region BeforePaymentAddedNotification

		internal IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(beforePaymentAddedSubscriptions, handler, plugin, "BeforePaymentAdded");

		public bool HasBeforePaymentAddedHandlers => (beforePaymentAddedSubscriptions.Count > 0);

		#endregion

		#region ChildOrderCreatedNotification

		/// <summary>
		/// The new order comes first in the tuple and the parent order second.
		/// </summary>
		internal IDisposable SubscribeOnChildOrderCreated(IRemotableAction<(IOrder newOrder, IOrder parentOrder, IOperationService os, IViewManager viewManager)> handler, IPluginHost plugin) =>
			Subscribe(childOrderCreatedSubscriptions, handler, plugin, "ChildOrderCreated");

		public bool HasChildOrderCreatedHandlers => (childOrderCreatedSubscriptions.Count > 0);

		#endregion

		#region BeforeCustomDataClearNotification

		/// <summary>
		/// Unlike the other subscriptions, this one also tells the custom data service about the
		/// plugin's module id, but only after Subscribe succeeds. If Subscribe throws on a null
		/// handler, the service is never told.
		/// </summary>
		internal IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler, IPluginHost plugin)
		{
			var disposable = Subscribe(beforeCustomDataClearSubscriptions, handler, plugin, "BeforeCustomDataClear");
			ServiceFactory.Instance.CustomData.OnBeforeCustomDataClearSubscriberRegistered(plugin.ModuleId);

			// Disposing the returned value only removes the subscription. No matching call to the
			// custom data service is made from this method.
			return disposable;
		}

		public bool HasBeforeCustomDataClearHandlers => (beforeCustomDataClearSubscriptions.Count > 0);

		#endregion

		#region BeforeProceedOrderPaymentNotification

		internal IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)> handler, IPluginHost plugin) =>
			Subscribe(beforeProceedOrderPaymentSubscriptions, handler, plugin, "BeforeProceedOrderPayment");

		public bool HasBeforeProceedOrderPaymentHandlers => (beforeProceedOrderPaymentSubscriptions.Count > 0);

		#endregion

		#region GetEInvoiceNumberNotification
		/// <summary>
		/// Handlers take an order id and a view manager and return a GetEInvoiceNumberResult.
		/// Subscribing works the same way as for the other notifications.
		/// </summary>
		internal IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<(Guid orderId, IViewManager viewManager), IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult> handler,
			IPluginHost plugin) =>
			Subscribe(getEInvoiceNumberSubscriptions, handler, plugin, "GetEInvoiceNumber");
		#endregion
	}
}
