/*
 * Turns cash-server events into V10Preview1 API objects and delivers them to plugins in two ways.
 * Screen, bill-cancel, connection and storno notifications convert entities through a Projector
 * and push them to observable subjects. The hook methods (cafe session opening and closing,
 * payment screen, service cheque) instead run the registered plugin handlers through CallHandlers.
 * While those handlers run, the hook methods keep a printer, view manager or context wrapper open
 * in using scopes and dispose them once every handler has returned. All members share the subject
 * fields and subscription collections of the class.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Data.Screens;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMex.Api.V10Preview1.OperationContexts;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using IOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder;
using IOrderCookingItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderCookingItem;
using IUser = IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class NotificationsProvider : Brarovo.CashServer.Services.Api.INotificationsProvider
    {
        /// <summary>
        /// Pushed to by NotifyConnectionToMainTerminalChanged and exposed through
        /// ConnectionToMainTerminalChanged; it carries only the raw connected flag.
        /// </summary>
        private readonly ISubject<bool> connectionToMainTerminalChanged;

        #region feature "screen_changed"

        /// <summary>
        /// Returns the subject typed as IObservable, so subscribers reach it through the read side
        /// only; every NotifyOn method below feeds this one stream.
        /// </summary>
        public IObservable<IScreen> ScreenChanged => screenChanged;

        public void NotifyOnUnknownScreenChanged()
        {
            // The guard skips building the screen object, and any projection it needs, when no one
            // is subscribed; each NotifyOn method repeats it for the same reason.
            if (!screenChanged.HasObservers)
                return;

            // An UnknownScreen still reaches subscribers, so a screen that has no dedicated type
            // still produces an event.
            screenChanged.OnNext(new UnknownScreen() );
        }

        public void NotifyOnAdditionalOperationsScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new AdditionalOperationsScreen());
        }

        public void NotifyOnOrderEditScreenChanged(ICommonOrderEntity order)
        {
            if (!screenChanged.HasObservers)
                return;

            // A fresh Projector is made for each notification; the order entity is projected into
            // an API order at the moment the event fires.
            screenChanged.OnNext(new OrderEditScreen() { Order = new Projector().CreateFrom(order) });
        }

        public void NotifyOnClosedOrderScreenChanged(ICommonOrderEntity order)
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new ClosedOrderScreen() { Order = new Projector().CreateFrom(order) });
        }

        public void NotifyOnDeliveryOrderEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            if (!screenChanged.HasObservers)
                return;

            // The customer goes in wrapped in Maybe because this projector overload takes the
            // customer in that form; the next two delivery screens do the same.
            screenChanged.OnNext(new DeliveryOrderEditScreen { Order = new Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)) });
        }

        public void NotifyOnDeliveryClientEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new DeliveryClientEditScreen {Order = new Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer))});
        }

        public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new UnmodifiableDeliveryOrderScreen { Order = new Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)) });
        }

        public void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer)
        {
            if (!screenChanged.HasObservers)
                return;

            // Unlike the delivery screens, the reserve overload takes the customer directly,
            // without a Maybe wrapper.
            screenChanged.OnNext(new ReserveEditScreen { Reserve = new Projector().CreateFrom(reserve, customer) });
        }

        public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity order, PaymentSplitMode paymentSplitMode)
        {
            if (!screenChanged.HasObservers)
                return;

            // Besides the projected order, the internal split mode is converted into the API split
            // mode so subscribers know how the payment is being divided.
            screenChanged.OnNext(
                new OrderPayScreen()
                {
                    Order = new Projector().CreateFrom(order),
                    PaymentSplitMode = paymentSplitMode.ToApiPaymentSplitMode()
                });
        }

        public void NotifyOnOpenCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            if (!screenChanged.HasObservers)
                return;

            // The cash register is projected so subscribers get the register whose session is
            // being opened; the close-session screen below mirrors this.
            screenChanged.OnNext(new OpenCafeSessionScreen { CashRegister = new Projector().CreateFrom(cashRegister) });
        }

        public void NotifyOnCloseCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new CloseCafeSessionScreen { CashRegister = new Projector().CreateFrom(cashRegister) });
        }

        public void NotifyOnLockScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new LockScreen());
        }

        /// <summary>
        /// The list-style screens from here on carry no data, so each is just a new marker
        /// instance.
        /// </summary>
        public void NotifyOnOpenOrdersScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new OpenOrdersScreen() { });
        }

        public void NotifyOnClosedOrdersScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new ClosedOrdersScreen());
        }

        public void NotifyOnPreliminaryOrdersScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new PreliminaryOrdersScreen());
        }

        public void NotifyOnDocumentsScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new DocumentsScreen());
        }

        public void NotifyOnSectionSchemaScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new SectionSchemaScreen());
        }

        public void NotifyOnOrdersByTablesScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new OrdersByTablesScreen());
        }

        public void NotifyOnOrdersByWaiterScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new OrdersByWaiterScreen());
        }

        public void NotifyOnTabsByWaiterScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new TabsByWaiterScreen());
        }

        public void NotifyOnDeliveriesScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new DeliveriesScreen());
        }

        public void NotifyOnReservesScreenChanged()
        {
            if (!screenChanged.HasObservers)
                return;

            screenChanged.OnNext(new ReservesScreen());
        }
        #endregion

        #region feature "order_bill_cancelled"
        public IObservable<(IOrder order, IUser user)> OrderBillCancelled => orderBillCancelled;


        /// <summary>
        /// Unlike the screen notifications, this validates its arguments, and it has no
        /// HasObservers guard, so the projection runs even with no subscribers.
        /// </summary>
        public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Data.IUser user)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // One projector serves both projections, so the order and the user in the tuple come
            // from the same projector instance.
            var projector = new Projector();
            orderBillCancelled.OnNext((projector.CreateFrom(baseOrder), projector.CreateFrom(user)));
        }
        #endregion

        #region feature "connection_to_main_terminal_changed"

        public IObservable<bool> ConnectionToMainTerminalChanged => connectionToMainTerminalChanged;

        public void NotifyConnectionToMainTerminalChanged(bool isConnected)
        {
            // There is no guard and no projection: the flag is forwarded unchanged to whoever is
            // subscribed.
            connectionToMainTerminalChanged.OnNext(isConnected);
        }
        #endregion

        #region feature "past_order_storned"

        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.StornedPastOrderInfo> PastOrderStorned => pastOrderStorned;

        public void NotifyPastOrderStorned(Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
        {
            // The order is converted by an extension method before publishing, which turns the
            // internal storno info into the API type of the same name.
            pastOrderStorned.OnNext(order.ToApiStornedPastOrderInfo());
        }
        #endregion

        #region feature "needs_confirmation_of_fiscalized_order"

        /// <summary>
        /// True only when the count is exactly one: zero handlers or two handlers both yield false.
        /// </summary>
        public bool HasExactlyOneGetEInvoiceNumberHandler => getEInvoiceNumberSubscriptions.Count == 1;

        /// <summary>
        /// Same exact-one rule as above, applied to the confirmation subscriptions.
        /// </summary>
        public bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler => confirmEInvoiceNumberProcessedSubscriptions.Count == 1;

        #endregion
        
        public void OnCafeSessionOpening(Brarovo.CashServer.Services.Data.ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            // The printer is bound to the given cash register. GetViewManagerOrNull may return
            // null, and a using on null simply skips disposal. Both objects are disposed only
            // after every handler has been called.
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                CallHandlers(cafeSessionOpeningSubscriptions, "CafeSessionOpening",
                             s => s.Handler.Invoke((printer, viewManager)));
        }

        public void OnCafeSessionClosing(Brarovo.CashServer.Services.Data.ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                CallHandlers(cafeSessionClosingSubscriptions, "CafeSessionClosing",
                             s => s.Handler.Invoke((printer, viewManager)));
        }

        /// <summary>
        /// baseOrder is dereferenced for its Id without a check. CallHandlers receives the order
        /// id, point of sale and lock token and supplies each handler with the projected order, the
        /// API point of sale and an operation service. Its bool result is returned unchanged.
        /// </summary>
        public bool OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder,
                                                Brarovo.CashServer.Services.Data.IPointOfSale pointOfSale,
                                                Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token,
                                                Action<string> changeProgressBarMessage, Brarovo.CashServer.Services.Api.PaymentScreenContext context)
        {
            // Unlike the shift and kitchen ticket hooks, this always builds a view manager, with
            // canNavigateAfterOperation set to false.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage, false))
            using (var contextWrapper = new NavigatingToPaymentScreenOperationContext(context))
                return CallHandlers(navigatingToPaymentScreenSubscriptions, "NavigatingToPaymentScreen",
                                    ExtensionPoints.NavigatingToPaymentScreen, baseOrder.Id, pointOfSale, token,
                                    (s, order, apiPointOfSale, operationService) =>
                                        s.Handler.Invoke((order, apiPointOfSale, operationService, viewManager,
                                                   contextWrapper)));
        }

        public void OnPaymentScreenUpdated(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Api.PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
        {
            var p = new Projector();
            // The API context is built once, before any handler runs, so every handler receives
            // the same snapshot of payments, split mode, guest infos and selected guest.
            var apiContext = new IxteMexApiV10Preview1::IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(
                                 baseOrder.Id,
                                 context.Payments.Select(item => p.CreateFrom(item, baseOrder)).ToList(),  
                                 context.PaymentSplitMode.ToApiPaymentSplitMode(),
                                 context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                                 context.PaymentSplitSelectedGuestId);

            // A using declaration: the view manager is disposed when the method ends, which is
            // after CallHandlers has finished.
            using var viewManager = new PluginViewManager(changeProgressBarMessage, false);
            CallHandlers(paymentScreenUpdatedSubscriptions, "PaymentScreenUpdated",
                         s => s.Handler.Invoke((apiContext, viewManager)));
        }

        public IReadOnlyCollection<string> OnBeforeServiceCheque(
            IBaseOrderEntity baseOrder,
            IReadOnlyCollection<Guid> orderItemsId,
            Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            // With no handlers registered, the method returns an empty array at once and skips all
            // projection work.
            if (beforeServiceChequeSubscriptions.Count == 0)
                return Array.Empty<string>();

            var projector = new Projector();
            // Only order items whose Id is in orderItemsId are projected, each with the order's
            // price, discount and tax entries from the projector. OfType drops projected items
            // that are not IOrderCookingItem. For example, ids {A, B} against items A, B and C
            // project A and B, and if B is not a cooking item, rootItems is [A].
            var rootItems = baseOrder.Items
                                     .Where(i => orderItemsId.Contains(i.Id))
                                     .Select(i => projector.CreateFrom(i,
                                                                       baseOrder,
                                                                       projector.OrdersPrices[baseOrder],
                                                                       projector.OrdersDiscounts[baseOrder],
                                                                       projector.OrdersTaxes[baseOrder])).OfType<IOrderCookingItem>().ToArray();
            // The same projector is passed on to CallHandlers, so the order projected for the
            // handlers shares the projector already used for the root items. The collection that
            // CallHandlers returns becomes the method result.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))

                return CallHandlers(beforeServiceChequeSubscriptions, "BeforeServiceCheque",
                                    ExtensionPoints.BeforeServiceCheque, baseOrder.Id, token,
                                    (s, order, operationService) =>
                                        s.Handler.Invoke((order, rootItems, operationService, viewManager)), projector);
        }

        /// <summary>
        /// The handlers for this hook are registered under ExtensionPoints.ServiceChequePrinted, not a
        /// separate printed point.
        /// </summary>
        public void OnServiceChequePrinted(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // The view manager may be null here as well. Each handler receives the projected order
            // and an operation service tied to the given lock token.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                CallHandlers(serviceChequePrintedSubscriptions, "ServiceChequePrinted",
                             ExtensionPoints.ServiceChequePrinted, baseOrder.Id, token, (s, apiOrder, operationService) =>
                                                                             s.Handler.Invoke((apiOrder, operationService,
                                                                                        viewManager)));
        }
    }
}
