/*
 * Publishes cash-register events to plugins in two ways. The Notify methods turn internal entities
 * into API objects and push them onto observable streams. The On methods run the registered
 * handler subscriptions through CallHandlers, passing a printer, view manager or operation context
 * created for that call. Screen notifications build their API screen only when the screen stream
 * has observers. Disposable helpers created in the On methods last only while the handlers run and
 * are disposed when CallHandlers returns.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Api.V10Preview2.OperationContexts;
using Brarovo.Data;
using EntityId = System.Guid;

using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;



using Brarovo.Framework.Common;

using IxteMexApiV10::IxteMex.Api.Data.Screens;
using IxteMexApiV10::IxteMex.Api.UI;

using ApiOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
	internal sealed partial class NotificationsProvider : INotificationsProvider {
		/// <summary>
		/// Values reach this stream only through the NotifyOn...ScreenChanged methods below, and
		/// each of them returns early when the stream has no observers.
		/// </summary>
		public IObservable<IScreen> ScreenChanged => screenChanged;
		/// <summary>
		/// Subject.Synchronize serializes OnNext calls made from different threads.
		/// Scheduler.Immediate delivers each value to observers inline, on the calling thread.
		/// </summary>
		private readonly ISubject<bool> connectionToMainTerminalChanged = Subject.Synchronize(new Subject<bool>(), Scheduler.Immediate);

		public void NotifyOnUnknownScreenChanged() {
			// Checking HasObservers first means no screen object, and no order projection, is
			// built when nobody is listening. Every screen method below follows the same pattern.
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.UnknownScreen());
		}
		public void NotifyOnAdditionalOperationsScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.AdditionalOperationsScreen());
		}
		public void NotifyOnOrderEditScreenChanged(ICommonOrderEntity order) {
			if (!screenChanged.HasObservers) {
				return;
			}
			// The order is projected into its API form with a fresh Data.Projector.
			// ClosedOrderScreen builds Order the same way, so only the screen type tells observers
			// which screen is shown.
			screenChanged.OnNext(new V10Preview2.Data.Screens.OrderEditScreen() {
				Order = new Data.Projector().CreateFrom(order),
			});
		}
		public void NotifyOnClosedOrderScreenChanged(ICommonOrderEntity order) {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.ClosedOrderScreen() {
				Order = new Data.Projector().CreateFrom(order),
			});
		}
		public void NotifyOnDeliveryOrderEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer) {
			if (!screenChanged.HasObservers) {
				return;
			}
			// The customer is wrapped in Maybe because this CreateFrom overload for delivery
			// orders takes the customer as a Maybe. The two delivery screens below do the same.
			screenChanged.OnNext(new V10Preview2.Data.Screens.DeliveryOrderEditScreen() {
				Order = new Data.Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)),
			});
		}
		public void NotifyOnDeliveryClientEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer) {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.DeliveryClientEditScreen() {
				Order = new Data.Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)),
			});
		}
		public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer) {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.UnmodifiableDeliveryOrderScreen() {
				Order = new Data.Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)),
			});
		}
		public void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer) {
			if (!screenChanged.HasObservers) {
				return;
			}
			// Unlike the delivery screens, the reserve projection takes the customer directly
			// rather than wrapped in Maybe.
			screenChanged.OnNext(new V10Preview2.Data.Screens.ReserveEditScreen() {
				Reserve = new Data.Projector().CreateFrom(reserve, customer),
			});
		}
		public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity order, PaymentSplitMode paymentSplitMode) {
			if (!screenChanged.HasObservers) {
				return;
			}
			// The internal split mode is converted to the API enum through ToApiPaymentSplitMode
			// before the screen is published.
			screenChanged.OnNext(new V10Preview2.Data.Screens.OrderPayScreen {
				Order = new Data.Projector().CreateFrom(order),
				PaymentSplitMode = paymentSplitMode.ToApiPaymentSplitMode(),
			});
		}
		public void NotifyOnOpenCafeSessionScreenChanged(ICashRegister cashRegister) {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.OpenCafeSessionScreen() {
				CashRegister = new Data.Projector().CreateFrom(cashRegister),
			});
		}
		public void NotifyOnCloseCafeSessionScreenChanged(ICashRegister cashRegister) {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.CloseCafeSessionScreen() {
				CashRegister = new Data.Projector().CreateFrom(cashRegister),
			});
		}
		public void NotifyOnLockScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.LockScreen());
		}
		public void NotifyOnOpenOrdersScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.OpenOrdersScreen());
		}
		public void NotifyOnClosedOrdersScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.ClosedOrdersScreen());
		}
		public void NotifyOnPreliminaryOrdersScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.PreliminaryOrdersScreen());
		}
		public void NotifyOnDocumentsScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.DocumentsScreen());
		}
		public void NotifyOnSectionSchemaScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.SectionSchemaScreen());
		}
		public void NotifyOnOrdersByTablesScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.OrdersByTablesScreen());
		}
		public void NotifyOnOrdersByWaiterScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.OrdersByWaiterScreen());
		}
		public void NotifyOnTabsByWaiterScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.TabsByWaiterScreen());
		}
		public void NotifyOnDeliveriesScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.DeliveriesScreen());
		}
		public void NotifyOnReservesScreenChanged() {
			if (!screenChanged.HasObservers) {
				return;
			}
			screenChanged.OnNext(new V10Preview2.Data.Screens.ReservesScreen());
		}
		public IObservable<(ApiOrder order, IxteMexApiV10::IxteMex.Api.Data.Security.IUser user)> OrderBillCancelled => orderBillCancelled;
		public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder, IUser user)
		{
			// Unlike the screen methods, nulls are rejected here, and the value is pushed without
			// first checking for observers.
			if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
			if (user == null) throw new ArgumentNullException(nameof(user));
			// One projector produces both the order and the user for the published tuple.
			var projector = new Data.Projector();
			orderBillCancelled.OnNext((projector.CreateFrom(baseOrder), projector.CreateFrom(user)));
		}

		public IObservable<bool> ConnectionToMainTerminalChanged => connectionToMainTerminalChanged;
		public void NotifyConnectionToMainTerminalChanged(bool isConnected)
		{
			// The flag is forwarded unchanged. Because of the synchronized subject, concurrent
			// calls reach observers one at a time.
			connectionToMainTerminalChanged.OnNext(isConnected);
		}

		public IObservable<IxteMexApiV10::IxteMex.Api.Data.Orders.StornedPastOrderInfo> PastOrderStorned => pastOrderStorned;
		public void NotifyPastOrderStorned(Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
		{
			// The internal storno record is converted by ToApiStornedPastOrderInfo before it is
			// pushed.
			pastOrderStorned.OnNext(order.ToApiStornedPastOrderInfo());
		}

		/// <summary>
		/// True only when exactly one subscription exists. For example, a Count of 0 or of 2 both
		/// give false.
		/// </summary>
		public bool HasExactlyOneGetEInvoiceNumberHandler => getEInvoiceNumberSubscriptions.Count == 1;
		public bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler => confirmEInvoiceNumberProcessedSubscriptions.Count == 1;
		#region INotificationsProvider

		public void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
		{
			// The printer and view manager are shared by all handlers of this call and disposed
			// after CallHandlers returns. If GetViewManagerOrNull returns null, the using
			// statement skips disposal and the handlers receive null.
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				CallHandlers(cafeSessionOpeningSubscriptions, "CafeSessionOpening", s => s.Handler.Invoke((printer, viewManager)));
			}
		}
		public void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
		{
			// Closing mirrors opening, using the closing subscriptions and the same per-call
			// printer and view manager.
			using (var printer = new PluginPrinter(cashRegister))
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				CallHandlers(cafeSessionClosingSubscriptions, "CafeSessionClosing", s => s.Handler.Invoke((printer, viewManager)));
			}
		}
		public bool OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, IPointOfSale pointOfSale, ILockedObjectsToken token, Action<string> changeProgressBarMessage, PaymentScreenContext context)
		{
			// A PluginViewManager is always created here rather than through GetViewManagerOrNull.
			// The context wrapper is disposed together with it after the handlers finish, and the
			// bool from CallHandlers is returned to the caller.
			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			using (var contextWrapper = new NavigatingToPaymentScreenOperationContext(context))
			{
				return CallHandlers(navigatingToPaymentScreenSubscriptions, "NavigatingToPaymentScreen", ExtensionPoints.NavigatingToPaymentScreen, baseOrder.Id, pointOfSale, token, (s, order, apiPointOfSale, operationService) => s.Handler.Invoke((order, apiPointOfSale, operationService, viewManager, contextWrapper)));
			}
		}
		public void OnPaymentScreenUpdated(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Api.PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
		{

			// The API context is built once, before any handler runs, and the same instance goes
			// to every handler. ToList forces the payment projection to happen here instead of
			// lazily on each enumeration.
			var p = new Data.Projector();
			var apiContext = new IxteMexApiV10::IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(baseOrder.Id,
				context.Payments.Select(item => p.CreateFrom(item, baseOrder)).ToList(),
				context.PaymentSplitMode.ToApiPaymentSplitMode(),
				context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
				context.PaymentSplitSelectedGuestId);

			using (var viewManager = new PluginViewManager(changeProgressBarMessage))
			{
				CallHandlers(paymentScreenUpdatedSubscriptions, "PaymentScreenUpdated", s => s.Handler.Invoke((apiContext, viewManager)));
			}
		}
		public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity baseOrder, IReadOnlyCollection<EntityId> orderItemsId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// With no subscribers, nothing is projected and an empty array is returned at once.
			if (beforeServiceChequeSubscriptions.Count == 0) {
				return Array.Empty<string>();
			}
			var projector = new Data.Projector();
			// Items are filtered by walking baseOrder.Items, so duplicate IDs in orderItemsId do
			// not duplicate items. OfType drops any projection that is not a cooking item. For
			// example, for items A, B and C with orderItemsId {A, C}, where C projects to a
			// non-cooking item, rootItems holds only A.
			var rootItems = baseOrder.Items
				.Where(i => orderItemsId.Contains(i.Id))
				.Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
				.OfType<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>()
				.ToArray();
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				// The projector that produced rootItems is handed to CallHandlers, so the order
				// projection comes from the same projector.
				return CallHandlers(beforeServiceChequeSubscriptions, "BeforeServiceCheque", ExtensionPoints.BeforeServiceCheque, baseOrder.Id, token, (s, order, operationService) => s.Handler.Invoke((order, rootItems, operationService, viewManager)), projector);
			}
		}
		public void OnServiceChequePrinted(IBaseOrderEntity baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// There is no empty-subscription shortcut here, so the view manager is requested even
			// when no handler is registered.
			using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
			{
				CallHandlers(serviceChequePrintedSubscriptions, "ServiceChequePrinted", ExtensionPoints.ServiceChequePrinted, baseOrder.Id, token, (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, operationService, viewManager)));
			}
		}

		#endregion
	}
}
