extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;

using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Cheques;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Documents;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV10::IxteMex.Api.OperationContexts;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>
	/// Поставщик уведомлений, вызывающий плагины.
	/// </summary>
	internal sealed partial class NotificationsProvider : INotificationsProvider {
		#region Вызов обработчиков в плагинах

		/// <summary>
		/// Calls subscribers of a single-order event in turn until one returns true. Each handler gets
		/// the order as it stands and an operation service of its own plug-in for extensionPoints (as V10's).
		/// The result is the single element CallHandlers yields, or false when it yields nothing,
		/// such as when there are no subscriptions or no handler returned true.
		/// </summary>
		private static bool CallHandlersUntilHandled<THandler>(
			ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions, string eventName, Guid orderId, ExtensionPoints extensionPoints, ILockedObjectsToken token, Action<string> changeProgressBarMessage,
			Func<Subscription<THandler>, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager, bool> invoke)
			where THandler : class
			=>
				CallHandlers(subscriptions, eventName,
					subscription =>
					{
						using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
						using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
						{
							var apiOrder = new IxteMex.Api.V10Preview2.Data.Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.Get<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(orderId));
							return invoke(subscription, apiOrder, operationService, viewManager);
						}
					},
					handled => handled,
					handled => handled
				).SingleOrDefault();

#if LATER_API_MEMBERS // a later API's two-order form: called by nothing; CallApiV10, INotificationsProviderV10Preview1, InvokeChangingProgressBarMessage stand in no folder
		/// <summary>
		/// Two-order overload of the same rule. Both orders are locked together for each plugin,
		/// and both are passed to the handler in the same order as firstOrderId and secondOrderId.
		/// A true result from any handler stops the iteration, and if nothing yields a result the
		/// method returns false.
		/// </summary>
		private static bool CallHandlersUntilHandled<THandler>(
			ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions, string eventName, Guid firstOrderId, Guid secondOrderId, ExtensionPoints extensionPoints, ILockedObjectsToken token, Action<string> changeProgressBarMessage,
			Func<Subscription<THandler>, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager, bool> invoke)
			where THandler : class
			=>
				CallHandlers(subscriptions, eventName,
					subscription => !extensionPoints.Contains(subscription.Plugin.ModuleId)
						? false
						: CallApiV10(INotificationsProviderV10Preview1.GetLock(token, subscription.Plugin.ModuleId, firstOrderId, secondOrderId),
							(firstOrderV10, secondOrderV10, pointOfSaleV8, operationServiceV10Preview1, viewManagerV10) =>
								InvokeChangingProgressBarMessage(changeProgressBarMessage, subscription.Plugin, viewManagerV10, viewManager => invoke(subscription, firstOrderV10, secondOrderV10, operationServiceV10Preview1, viewManager))),
					handled => handled,
					handled => handled
				).SingleOrDefault();
#endif

		#endregion

		#region Подписки

		/// <summary>
		/// Adds the handler to the given collection and returns a remotable handle that removes it
		/// again. A null handler throws before anything is added. The same handler can be
		/// subscribed more than once, and each subscription gets its own entry and its own
		/// disposer.
		/// </summary>
		private static IDisposable Subscribe<THandler>(ReadOptimizedConcurrentCollection<Subscription<THandler>> handlers, THandler handler, IPluginHost plugin, string notificationName) where THandler : class {
			if (handler == null) {
				throw new ArgumentNullException("handler");
			}

			// A new Subscription wrapper is created on every call, so removal by reference in the
			// disposer removes exactly this registration and leaves other subscriptions of the
			// same handler in place.
			var subscription = new Subscription<THandler>(handler, plugin);
			handlers.Add(subscription);
			// Unsubscribing is done by this one disposable, so it is the same whether the plugin
			// disposes the returned handle or the host releases the plugin's resources.
			var resource = Disposable.Create(() => {
				handlers.Remove(subscription);
				Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{notificationName}”");
			});
			// The disposable is registered with the plugin host, so the subscription can be
			// released along with the plugin's other resources even when the plugin never disposes
			// the returned handle.
			plugin.AddResource(resource);
			Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{notificationName}”");
			// The plugin receives a remotable wrapper around the resource, since it may live on
			// the other side of a remoting boundary.
			return new RemotableDisposable(resource);
		}

		/// <summary>
		/// Returns null when there is no progress-bar callback, so callers must handle a missing
		/// view manager rather than getting one that does nothing.
		/// </summary>
		private static PluginViewManager GetViewManagerOrNull(Action<string> changeProgressBarMessage)
			=> changeProgressBarMessage != null ? new PluginViewManager(changeProgressBarMessage, false) : null;

		internal IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(cafeSessionOpeningSubscriptions, handler, plugin, "CafeSessionOpening");
		/// <summary>
		/// The Has…Handlers properties only check whether the collection is non-empty, so callers
		/// can skip building event arguments when nobody is subscribed. They do not filter by
		/// extension points.
		/// </summary>
		public bool HasCafeSessionOpeningHandlers => cafeSessionOpeningSubscriptions.Count > 0;

		internal IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(cafeSessionClosingSubscriptions, handler, plugin, "CafeSessionClosing");
		public bool HasCafeSessionClosingHandlers => cafeSessionClosingSubscriptions.Count > 0;

		internal IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> handler, IPluginHost plugin)
			=> Subscribe(navigatingToPaymentScreenSubscriptions, handler, plugin, "NavigatingToPaymentScreen");
		public bool HasNavigatingToPaymentScreenHandlers => navigatingToPaymentScreenSubscriptions.Count > 0;

		internal IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(paymentScreenUpdatedSubscriptions, handler, plugin, "PaymentScreenUpdated");
		public bool HasPaymentScreenUpdatedHandlers => paymentScreenUpdatedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforeServiceChequeSubscriptions, handler, plugin, "BeforeServiceCheque");
		public bool HasBeforeServiceChequeHandlers => beforeServiceChequeSubscriptions.Count > 0;

		internal IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(serviceChequePrintedSubscriptions, handler, plugin, "ServiceChequePrinted");
		public bool HasServiceChequePrintedHandlers => serviceChequePrintedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IUser, IOperationService, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforeOrderBillSubscriptions, handler, plugin, "BeforeOrderBill");
		public bool HasBeforeOrderBillHandlers => beforeOrderBillSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeOrderBillWithOrderId(IRemotableAction<(Guid, IUser, IOperationService, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforeOrderBillWithOrderIdSubscriptions, handler, plugin, "BeforeOrderBillWithOrderId");
		public bool HasBeforeOrderBillWithOrderIdHandlers => beforeOrderBillWithOrderIdSubscriptions.Count > 0;

		/// <summary>
		/// Printing subscriptions return cheque extensions instead of a handled flag, so they are
		/// not used with CallHandlersUntilHandled.
		/// </summary>
		internal IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, ChequeExtensions> handler, IPluginHost plugin)
			=> Subscribe(billChequePrintingSubscriptions, handler, plugin, "BillChequePrinting");
		public bool HasBillChequePrintingHandlers => billChequePrintingSubscriptions.Count > 0;

		internal IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, ShortenedChequeExtensions> handler, IPluginHost plugin)
			=> Subscribe(cashChequePrintingSubscriptions, handler, plugin, "CashChequePrinting");
		public bool HasCashChequePrintingHandlers => cashChequePrintingSubscriptions.Count > 0;

		internal IDisposable SubscribeOnDocumentInvoicePrinting(IRemotableFunc<IDocument, ChequeExtensions> handler, IPluginHost plugin)
			=> Subscribe(documentInvoicePrintingSubscriptions, handler, plugin, "DocumentInvoicePrinting");
		public bool HasDocumentInvoicePrintingHandlers => documentInvoicePrintingSubscriptions.Count > 0;

		internal IDisposable SubscribeOnOrderStorned(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid, IUser)> handler, IPluginHost plugin)
			=> Subscribe(orderStornedSubscriptions, handler, plugin, "OrderStorned");
		public bool HasOrderStornedHandlers => orderStornedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnReserveRestored(IRemotableAction<(IReserve, Guid)> handler, IPluginHost plugin)
			=> Subscribe(reserveRestoredSubscriptions, handler, plugin, "ReserveRestored");
		public bool HasReserveRestoredHandlers => reserveRestoredSubscriptions.Count > 0;

		internal IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid[], IUser)> handler, IPluginHost plugin)
			=> Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin, "OrderSplittedByCashRegisters");
		public bool HasOrderSplittedByCashRegistersHandlers => orderSplittedByCashRegistersSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforeAddOrderItemsSubscriptions, handler, plugin, "BeforeAddOrderItems");
		public bool HasBeforeAddOrderItemsHandlers => beforeAddOrderItemsSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforeDeletePrintedItemsSubscriptions, handler, plugin, "BeforeDeletePrintedItems");
		public bool HasBeforeDeletePrintedItemsHandlers => beforeDeletePrintedItemsSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforeDeleteNonPrintedItemsSubscriptions, handler, plugin, "BeforeDeleteNonPrintedItems");
		public bool HasBeforeDeleteNonPrintedItemsHandlers => beforeDeleteNonPrintedItemsSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IUser, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforeDeleteOrderSubscriptions, handler, plugin, "BeforeDeleteOrder");
		public bool HasBeforeDeleteOrderHandlers => beforeDeleteOrderSubscriptions.Count > 0;

		internal IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler, IPluginHost plugin)
			=> Subscribe(cardScanningSubscriptions, handler, plugin, "CardScanning");
		public bool HasCardScanningHandlers => cardScanningSubscriptions.Count > 0;

		internal IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler, IPluginHost plugin)
			=> Subscribe(cardScanningFailedSubscriptions, handler, plugin, "CardScanningFailed");
		public bool HasCardScanningFailedHandlers => cardScanningFailedSubscriptions.Count > 0;

		/// <summary>
		/// Unlike the notify-only card events, this handler returns a bool, which fits the
		/// until-handled pattern.
		/// </summary>
		internal IDisposable SubscribeOnCardScanned(IRemotableFunc<CardScannedEventArgs, bool> handler, IPluginHost plugin)
			=> Subscribe(cardScannedSubscriptions, handler, plugin, "CardScanned");
		public bool HasCardScannedHandlers => cardScannedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager), bool> handler, IPluginHost plugin)
			=> Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin, "OrderEditBarcodeScanned");
		public bool HasOrderEditBarcodeScannedHandlers => orderEditBarcodeScannedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(CardInputDialogResult, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager), bool> handler, IPluginHost plugin)
			=> Subscribe(orderEditCardSlidedSubscriptions, handler, plugin, "OrderEditCardSlided");
		public bool HasOrderEditCardSlidedHandlers => orderEditCardSlidedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, bool), IPointOfSale> handler, IPluginHost plugin)
			=> Subscribe(billChequePosResolvingSubscriptions, handler, plugin, "BillChequePosResolving");
		public bool HasBillChequePosResolvingHandlers => billChequePosResolvingSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforeDoChequeSubscriptions, handler, plugin, "BeforeDoCheque");
		public bool HasBeforeDoChequeHandlers => beforeDoChequeSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforeOrganizationDetailsEditedSubscriptions, handler, plugin, "BeforeOrganizationDetailsEdited");
		public bool HasBeforeOrganizationDetailsEditedHandlers => beforeOrganizationDetailsEditedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<(CultureInfo, CultureInfo)> handler, IPluginHost plugin)
			=> Subscribe(currentCultureChangedSubscriptions, handler, plugin, "CurrentCultureChanged");
		public bool HasCurrentCultureChangedHandlers => currentCultureChangedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(IPaymentItem, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(beforePaymentAddedSubscriptions, handler, plugin, "BeforePaymentAdded");
		public bool HasBeforePaymentAddedHandlers => beforePaymentAddedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnChildOrderCreated(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IViewManager)> handler, IPluginHost plugin)
			=> Subscribe(childOrderCreatedSubscriptions, handler, plugin, "ChildOrderCreated");
		public bool HasChildOrderCreatedHandlers => childOrderCreatedSubscriptions.Count > 0;

		internal IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler, IPluginHost plugin)
		{
			var ret = Subscribe(beforeCustomDataClearSubscriptions, handler, plugin, "BeforeCustomDataClear");
			// Runs only after the subscription is in the collection and registered as a plugin
			// resource, so the custom-data service is notified about a subscriber that already
			// exists; if Subscribe throws on a null handler, this call is skipped.
			ServiceFactory.Instance.CustomData.OnBeforeCustomDataClearSubscriberRegistered(plugin.ModuleId);
			return ret;
		}
		public bool HasBeforeCustomDataClearHandlers => beforeCustomDataClearSubscriptions.Count > 0;

		/// <summary>
		/// The tuple element names are only labels on the handler's argument; the collection and
		/// the notification name follow the same pattern as the other subscriptions.
		/// </summary>
		internal IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder orderV10, IViewManager, IOperationService operationServiceV10Preview1)> handler, IPluginHost plugin) => Subscribe(beforeProceedOrderPaymentSubscriptions, handler, plugin, "BeforeProceedOrderPayment");
		public bool HasBeforeProceedOrderPaymentHandlers => beforeProceedOrderPaymentSubscriptions.Count > 0;

		/// <summary>
		/// This event has no matching Has…Handlers property.
		/// </summary>
		internal IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<(Guid, IViewManager viewManagerV9), GetEInvoiceNumberResult> handler, IPluginHost plugin)
			=> Subscribe(getEInvoiceNumberSubscriptions, handler, plugin, "GetEInvoiceNumber");

		#endregion
	}
}
