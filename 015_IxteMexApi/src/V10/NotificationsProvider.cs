using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;
using IxteMex.Api.V10.OperationContexts;
using IxteMex.Api.Data.Screens;
using IxteMex.Api.OperationContexts;
using Brarovo.CashServer.Services.Data.Deliveries;
using EntityId = System.Guid;
using Brarovo.Framework;
using Brarovo.Framework.Extensions;
using ChequeExtensions = Brarovo.CashServer.Services.Data.ChequeExtensions;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IDocument = Brarovo.CashServer.Services.Data.Documents.IDocument;
using IOrder = IxteMex.Api.Data.Orders.IOrder;

namespace IxteMex.Api.V10
{
    internal sealed partial class NotificationsProvider : INotificationsProvider
    {
        /// <summary>
        /// A plug-in's handler with the plug-in that registered it, so a notification can be traced
        /// to its source and the subscription removed with its plug-in.
        /// </summary>
        private sealed class Subscription<THandler>
        {
            public THandler Handler { get; }

            public Ipc.IPluginHost Plugin { get; }

            public Subscription(THandler handler, Ipc.IPluginHost plugin)
            {
                if (handler == null)
                    throw new ArgumentNullException(nameof(handler));
                Handler = handler;
                Plugin = plugin ?? throw new ArgumentNullException(nameof(plugin));
            }
        }

        [NotNull]
        public IReadOnlyCollection<string> OnBeforeOrderBill([NotNull] IBaseOrderEntity baseOrder, [NotNull] IUser user, [NotNull] ILockedObjectsToken token, [NotNull] Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null)
            {
                throw new ArgumentNullException(nameof(baseOrder));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            // One projector serves the user and the order projections, so every plugin sees the
            // same projected objects for this call.
            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);

            // The view manager is disposed when this method returns, so handlers must not keep it
            // beyond their call; it may be null, as the name GetViewManagerOrNull says.
            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            return CallHandlers(
                beforeOrderBillSubscriptions,
                "BeforeOrderBill",
                ExtensionPoints.BeforeOrderBill,
                baseOrder.Id,
                token,
                (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, apiUser, operationService, viewManager)),
                projector);
        }

        [NotNull]
        public IReadOnlyCollection<string> OnBeforeOrderBillWithOrderId(Guid orderId, [NotNull] IUser user, [NotNull] ILockedObjectsToken token, [NotNull] Action<string> changeProgressBarMessage)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);

            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            // Unlike OnBeforeOrderBill, the order is not projected here; handlers receive only the
            // order id, so no order entity has to be loaded.
            return CallHandlersWithoutConvert(
                beforeOrderBillWithOrderIdSubscriptions,
                "BeforeOrderBillWithOrderId",
                ExtensionPoints.BeforeOrderBillWithOrderId,
                orderId,
                token,
                (s, orderIdInternal, operationService) => s.Handler.Invoke((orderIdInternal, apiUser, operationService, viewManager)));
        }

        [NotNull]
        private static IReadOnlyCollection<string> CallHandlersWithoutConvert<THandler>(
            [NotNull] ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            [NotNull] string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId,
            [NotNull] ILockedObjectsToken token,
            [NotNull] Action<Subscription<THandler>, Guid, IOperationService> invoke)
            where THandler : class
        {
            // Returning before any remote call when no plugin is subscribed means an empty result
            // never reaches the per-subscription invoke or the token.
            if (subscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }

            // A handler's result blocks billing only when it is a non-empty string; null or empty
            // means the plugin lets the operation continue.
            return CallHandlers(
                subscriptions,
                eventName,
                s => CheckExtensionPointsAccessAndInvoke(
                    s,
                    () => throw new InvalidOperationException($"Invoke for subscription \"{s.Handler}\" is not set"),
                    () => extensionPoints,
                    handle => s.OperationService.RemoteCall(
                        (so, _) => invoke(s, orderId, so),
                        token,
                        eventName,
                        false).GetResult(handle)),
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        [NotNull]
        public IReadOnlyCollection<ChequeExtensions> OnBillChequePrinting(Guid orderId)
        {
            // Plugins that return null add nothing; each non-null result becomes one
            // ChequeExtensions, keeping its four text parts.
            return CallHandlers(
                    billChequePrintingSubscriptions,
                    "BillChequePrinting",
                    s => s.Handler.Invoke(orderId),
                    cheque => cheque != null)
               .Select(x => new ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))
               .ToList();
        }

        public IReadOnlyCollection<ChequeExtensions> OnDocumentInvoicePrinting(IDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            var projector = new Projector();
            // The cast fails with InvalidCastException if the document passed in is not also an
            // IDocumentEntity.
            var doc = projector.CreateFrom((IDocumentEntity)document);
            return CallHandlers(
                    documentInvoicePrintingSubscriptions,
                    "DocumentInvoicePrinting",
                    s => s.Handler.Invoke(doc),
                    textDocumentExtensions => textDocumentExtensions != null)
               .Select(x => new ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))
               .ToList();
        }

        public CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId)
        {
            var result = CallHandlers(
                cashChequePrintingSubscriptions,
                "CashChequePrinting",
                s => s.Handler.Invoke(orderId),
                cheque => cheque != null);

            // Before-cheque texts and after-cheque texts are collected as two separate sequences
            // drawn from the same handler results.
            return new CashRegisterChequeExtensions(result.Select(x => x.BeforeCheque), result.Select(x => x.AfterCheque));
        }

        public void OnOrderStorned(IBaseOrderEntity baseOrder, Guid newOrderId, IUser user)
        {
            if (baseOrder == null)
            {
                throw new ArgumentNullException(nameof(baseOrder));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // The subscription count is checked after argument validation, so null arguments throw
            // even when no plugin listens.
            if (orderStornedSubscriptions.Count == 0)
            {
                return;
            }

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(orderStornedSubscriptions, "OrderStorned", s => s.Handler.Invoke((order, newOrderId, apiUser)));
        }

        public void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }

            // With no listeners the reserve is not projected at all, which avoids the cost of
            // building it.
            if (!HasReserveRestoredHandlers)
            {
                return;
            }

            var projector = new Projector();
            var reserveProjector = projector.CreateFrom(reserve);
            CallHandlers(reserveRestoredSubscriptions, "ReserveRestored", s => s.Handler.Invoke((reserveProjector, previousOrderId)));
        }

        public void OnOrderSplittedByCashRegisters(IBaseOrderEntity baseOrder, Guid[] newOrderIds, IUser user)
        {
            if (newOrderIds == null)
            {
                throw new ArgumentNullException(nameof(newOrderIds));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (orderSplittedByCashRegistersSubscriptions.Count == 0)
            {
                return;
            }

            var projector = new Projector();
            // Unlike newOrderIds and user, baseOrder is not checked for null before it is
            // projected.
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(
                orderSplittedByCashRegistersSubscriptions,
                "OrderSplittedByCashRegisters",
                s => s.Handler.Invoke((order, newOrderIds, apiUser)));
        }

        [NotNull]
        public IReadOnlyCollection<string> OnBeforeAddOrderItems(
            [NotNull] IBaseOrderEntity baseOrder,
            [NotNull] IReadOnlyCollection<Guid> orderItemsId,
            [NotNull] IUser user,
            [NotNull] Action<string> changeProgressBarMessage)
        {
            if (baseOrder == null)
            {
                throw new ArgumentNullException(nameof(baseOrder));
            }

            if (orderItemsId == null)
            {
                throw new ArgumentNullException(nameof(orderItemsId));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // Argument checks come first, so a null order, item list or user throws even when no
            // plugin is subscribed.
            if (!HasBeforeAddOrderItemsHandlers)
            {
                return Array.Empty<string>();
            }

            var projector = new Projector();
            // Root items are top-level order items whose id is in orderItemsId; components and
            // modifiers are looked up separately among each item's included children.
            var addingRootItems = baseOrder.Items.Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            // Components and modifiers take the size of the parent item they belong to, so their
            // projection matches that item's pricing.
            var addingComponentItems = baseOrder.Items.SelectMany(item => item.WithIncludedChildren().OfType<ICompoundItemComponent>().Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToArray();
            var addingModifierItems = baseOrder.Items.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>().Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToArray();
            var apiUser = projector.CreateFrom(user);

            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            // The order is passed raw and the projector is passed along, so the order is projected
            // once by CallHandlers with the same projector that built the item projections.
            return CallHandlers(
                beforeAddOrderItemsSubscriptions,
                "BeforeAddOrderItems",
                baseOrder,
                (subscription, order) => subscription.Handler.Invoke(
                    (order,
                     addingRootItems,
                     addingComponentItems,
                     addingModifierItems,
                     apiUser,
                     // ReSharper disable once RedundantNameQualifier
                     (IxteMex.Api.UI.IViewManager)viewManager)),
                projector);
        }

        // The members of INotificationsProvider that no V10 piece holds, written as V10Preview2's provider has them.
        public bool HasBeforeAddOrderItemsHandlers => beforeAddOrderItemsSubscriptions.Count > 0;
        public bool HasBeforeDeleteNonPrintedItemsHandlers => beforeDeleteNonPrintedItemsSubscriptions.Count > 0;
        public bool HasBeforeDeletePrintedItemsHandlers => beforeDeletePrintedItemsSubscriptions.Count > 0;
        public bool HasBeforeDeliverySendHandlers => beforeDeliverySendSubscriptions.Count > 0;
        public bool HasBeforeDoChequeHandlers => beforeDoChequeSubscriptions.Count > 0;
        public bool HasBeforeOrderBillHandlers => beforeOrderBillSubscriptions.Count > 0;
        public bool HasBeforeOrderBillWithOrderIdHandlers => beforeOrderBillWithOrderIdSubscriptions.Count > 0;
        public bool HasBeforeOrganizationDetailsEditedHandlers => beforeOrganizationDetailsEditedSubscriptions.Count > 0;
        public bool HasBeforePaymentAddedHandlers => beforePaymentAddedSubscriptions.Count > 0;
        public bool HasBeforeProceedOrderPaymentHandlers => beforeProceedOrderPaymentSubscriptions.Count > 0;
        public bool HasBillChequePosResolvingHandlers => billChequePosResolvingSubscriptions.Count > 0;
        public bool HasCardScannedHandlers => cardScannedSubscriptions.Count > 0;
        public bool HasCardScanningFailedHandlers => cardScanningFailedSubscriptions.Count > 0;
        public bool HasCardScanningHandlers => cardScanningSubscriptions.Count > 0;
        public bool HasCashChequePrintingHandlers => cashChequePrintingSubscriptions.Count > 0;
        public bool HasChildOrderCreatedHandlers => childOrderCreatedSubscriptions.Count > 0;
        public bool HasConfirmEInvoiceNumberProcessedHandlers => confirmEInvoiceNumberProcessedSubscriptions.Count > 0;
        public bool HasGetEInvoiceNumberHandlers => getEInvoiceNumberSubscriptions.Count > 0;
        public bool HasNavigatingToPaymentScreenHandlers => navigatingToPaymentScreenSubscriptions.Count > 0;
        public bool HasOrderEditBarcodeScannedHandlers => orderEditBarcodeScannedSubscriptions.Count > 0;
        public bool HasOrderEditCardSlidedHandlers => orderEditCardSlidedSubscriptions.Count > 0;
        public bool HasPartialOrderItemsRemovalTypeSelectedHandlers => partialOrderItemsRemovalTypeSelectedSubscriptions.Count > 0;
        public bool HasPaymentScreenUpdatedHandlers => paymentScreenUpdatedSubscriptions.Count > 0;
        public bool HasRemovalTypeSelectedHandlers => removalTypeSelectedSubscriptions.Count > 0;
        public bool HasServiceChequePrintedHandlers => serviceChequePrintedSubscriptions.Count > 0;

        public IObservable<IScreen> ScreenChanged => screenChanged;
        /// <summary>
        /// Synchronize serializes OnNext calls made from different threads, so a subscriber never
        /// gets two connection notifications at once. The immediate scheduler delivers each value
        /// on the calling thread before NotifyConnectionToMainTerminalChanged returns.
        /// </summary>
        private readonly ISubject<bool> connectionToMainTerminalChanged = Subject.Synchronize(new Subject<bool>(), Scheduler.Immediate);

        /// <summary>
        /// One logger shared by every instance. The subjects serve the push-style events exposed as
        /// observables (V10Preview2 creates the same in its constructor).
        /// </summary>
        private static readonly log4net.ILog Log = Brarovo.Framework.Common.LogFactory.Instance.GetLogger<NotificationsProvider>();

        /// <summary>
        /// Null when the caller gives no progress callback: handlers then get no view manager.
        /// </summary>
        private static PluginViewManager GetViewManagerOrNull(Action<string> changeProgressBarMessage)
        {
            return changeProgressBarMessage == null ?
                null : new PluginViewManager(changeProgressBarMessage, false);
        }

        private readonly Subject<IScreen> screenChanged = new Subject<IScreen>();

        private readonly Subject<(IOrder order, IxteMex.Api.Data.Security.IUser user)> orderBillCancelled = new Subject<(IOrder order, IxteMex.Api.Data.Security.IUser user)>();

        private readonly Subject<IxteMex.Api.Data.Orders.StornedPastOrderInfo> pastOrderStorned = new Subject<IxteMex.Api.Data.Orders.StornedPastOrderInfo>();

        public void NotifyOnUnknownScreenChanged()
        {
            // When no plugin is subscribed, this returns before any screen object or projection is
            // built. Every screen notification below follows the same rule.
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.UnknownScreen());
        }
        public void NotifyOnAdditionalOperationsScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.AdditionalOperationsScreen());
        }
        public void NotifyOnOrderEditScreenChanged(ICommonOrderEntity order)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.OrderEditScreen()
            {
                Order = new Data.Projector().CreateFrom(order),
            });
        }
        public void NotifyOnClosedOrderScreenChanged(ICommonOrderEntity order)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.ClosedOrderScreen()
            {
                Order = new Data.Projector().CreateFrom(order),
            });
        }
        public void NotifyOnDeliveryOrderEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.DeliveryOrderEditScreen()
            {
                Order = new Data.Projector().CreateFrom(order, customer),
            });
        }
        public void NotifyOnDeliveryClientEditScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.DeliveryClientEditScreen()
            {
                Order = new Data.Projector().CreateFrom(order, customer),
            });
        }
        public void NotifyOnUnmodifiableDeliveryOrderScreenChanged(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.UnmodifiableDeliveryOrderScreen()
            {
                Order = new Data.Projector().CreateFrom(order, customer),
            });
        }
        public void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.ReserveEditScreen()
            {
                Reserve = new Data.Projector().CreateFrom(reserve, customer),
            });
        }
        public void NotifyOnOrderPayScreenChanged(IBaseOrderEntity order, PaymentSplitMode paymentSplitMode)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.OrderPayScreen
            {
                Order = new Data.Projector().CreateFrom(order),
                PaymentSplitMode = paymentSplitMode.ToApiPaymentSplitMode(),
            });
        }
        public void NotifyOnOpenCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.OpenCafeSessionScreen()
            {
                CashRegister = new Data.Projector().CreateFrom(cashRegister),
            });
        }
        public void NotifyOnCloseCafeSessionScreenChanged(ICashRegister cashRegister)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.CloseCafeSessionScreen()
            {
                CashRegister = new Data.Projector().CreateFrom(cashRegister),
            });
        }
        public void NotifyOnLockScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.LockScreen());
        }
        public void NotifyOnOpenOrdersScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.OpenOrdersScreen());
        }
        public void NotifyOnClosedOrdersScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.ClosedOrdersScreen());
        }
        public void NotifyOnPreliminaryOrdersScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.PreliminaryOrdersScreen());
        }
        public void NotifyOnDocumentsScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.DocumentsScreen());
        }
        public void NotifyOnSectionSchemaScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.SectionSchemaScreen());
        }
        public void NotifyOnOrdersByTablesScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.OrdersByTablesScreen());
        }
        public void NotifyOnOrdersByWaiterScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.OrdersByWaiterScreen());
        }
        public void NotifyOnTabsByWaiterScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.TabsByWaiterScreen());
        }
        public void NotifyOnDeliveriesScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.DeliveriesScreen());
        }
        public void NotifyOnReservesScreenChanged()
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            screenChanged.OnNext(new V10.Data.Screens.ReservesScreen());
        }
        public IObservable<(IOrder order, IxteMex.Api.Data.Security.IUser user)> OrderBillCancelled => orderBillCancelled;
        /// <summary>
        /// Unlike the screen notifications, this always projects the order and user even when
        /// nobody listens. A null argument throws before anything is published.
        /// </summary>
        public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder, IUser user)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));
            // The order and the user come from one projector instance so both parts of the tuple
            // are built the same way.
            var projector = new Data.Projector();
            orderBillCancelled.OnNext((projector.CreateFrom(baseOrder), projector.CreateFrom(user)));
        }

        public IObservable<bool> ConnectionToMainTerminalChanged => connectionToMainTerminalChanged;
        public void NotifyConnectionToMainTerminalChanged(bool isConnected)
        {
            // There is no comparison with the previous state, so reporting the same value twice
            // delivers it twice.
            connectionToMainTerminalChanged.OnNext(isConnected);
        }

        public IObservable<IxteMex.Api.Data.Orders.StornedPastOrderInfo> PastOrderStorned => pastOrderStorned;
        public void NotifyPastOrderStorned(Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
        {
            pastOrderStorned.OnNext(order.ToApiStornedPastOrderInfo());
        }

        /// <summary>
        /// This is true only for a single subscription. Zero handlers and two or more handlers both
        /// give false.
        /// </summary>
        public bool HasExactlyOneGetEInvoiceNumberHandler => getEInvoiceNumberSubscriptions.Count == 1;
        public bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler => confirmEInvoiceNumberProcessedSubscriptions.Count == 1;

        /// <summary>
        /// The printer and view manager are disposed as soon as every handler has returned, so a
        /// handler must not keep them for later use. GetViewManagerOrNull may give null; a using
        /// block accepts that, but handlers then receive a null view manager.
        /// </summary>
        public void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallHandlers(cafeSessionOpeningSubscriptions, "CafeSessionOpening", s => s.Handler.Invoke((printer, viewManager)));
            }
        }
        public void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallHandlers(cafeSessionClosingSubscriptions, "CafeSessionClosing", s => s.Handler.Invoke((printer, viewManager)));
            }
        }
        public bool OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, IPointOfSale pointOfSale, ILockedObjectsToken token, Action<string> changeProgressBarMessage, PaymentScreenContext context)
        {
            // This always creates a view manager and never goes through GetViewManagerOrNull, so
            // payment-screen handlers always get a non-null one.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var contextWrapper = new NavigatingToPaymentScreenOperationContext(context))
            {
                // The bool from CallHandlers is passed straight back to the caller, which decides
                // from it whether navigation to the payment screen continues.
                return CallHandlers(navigatingToPaymentScreenSubscriptions, "NavigatingToPaymentScreen", ExtensionPoints.NavigatingToPaymentScreen, baseOrder.Id, pointOfSale, token, (s, order, apiPointOfSale, operationService) => s.Handler.Invoke((order, apiPointOfSale, operationService, viewManager, contextWrapper)));
            }
        }
        public void OnPaymentScreenUpdated(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Api.PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
        {

            // The payments are projected once, before any handler runs, so every handler sees the
            // same context instance.
            var p = new Data.Projector();
            // Payments are projected against baseOrder, so each payment item is built in the
            // context of this order.
            var apiContext = new IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(baseOrder.Id,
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
            // With no subscribers this returns an empty collection and skips projecting the order
            // items entirely.
            if (beforeServiceChequeSubscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }
            var projector = new Data.Projector();
            // Only items whose Id appears in orderItemsId are kept; ids with no matching item are
            // ignored. The cast to IRootOrderItem throws if a selected item is not a root item.
            // OfType then silently drops projections that are not cooking items, so the array can
            // be shorter than orderItemsId, or empty.
            var rootItems = baseOrder.Items
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom((IRootOrderItem)i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .OfType<IxteMex.Api.Data.Orders.IOrderCookingItem>()
                .ToArray();
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The same projector that built rootItems is handed to CallHandlers, so the order
                // and the items are projected by one instance.
                return CallHandlers(beforeServiceChequeSubscriptions, "BeforeServiceCheque", ExtensionPoints.BeforeServiceCheque, baseOrder.Id, token, (s, order, operationService) => s.Handler.Invoke((order, rootItems, operationService, viewManager)), projector);
            }
        }
        public void OnServiceChequePrinted(IBaseOrderEntity baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // The view manager here may be null, as in the cash-shift handlers, and is disposed
            // once the handlers finish.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallHandlers(serviceChequePrintedSubscriptions, "ServiceChequePrinted", ExtensionPoints.ServiceChequePrinted, baseOrder.Id, token, (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, operationService, viewManager)));
            }
        }


        /// <summary>
        /// Returns true when at least one plugin cancelled. Handler exceptions other than
        /// cancellation do not count as errors, because those plugins are unsubscribed instead.
        /// </summary>
        public bool OnBeforeOrganizationDetailsEditedHasErrors(
            IBaseOrderEntity baseOrder,
            Action<string> changeProgressBarMessage
            )
        {
            if (!HasBeforeOrganizationDetailsEditedHandlers)
                return false;

            var projector = new Projector();
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                    beforeOrganizationDetailsEditedSubscriptions,
                    nameof(IBrarovoPluginV9.BeforeOrganizationDetailsEdited),
                    baseOrder,
                    (s, order) => s.Handler.Invoke((order, viewManager)),
                    projector)
                    .Any(); // any error
            }
        }

        public IReadOnlyCollection<string> OnBeforePaymentAdded(
            IPaymentItem paymentItem,
            IBaseOrder order,
            Action<string> changeProgressBarMessage)
        {
            if (!HasBeforePaymentAddedHandlers)
                return Array.Empty<string>();

            var projector = new Projector();

            // Accepts either a built entity or a builder, which is converted first. Any other
            // order type throws before any handler is called.
            var baseOrderEntity = order as IBaseOrderEntity
                                  ?? (order as IBaseOrderBuilder)?.ToBaseOrder()
                                  ?? throw new NotSupportedException(
                                      $"Order of type {order.GetType()} is not supported.");

            // Uses the same projector as the order so the payment item and the order projections
            // come from one instance.
            var apiPaymentItem = projector.CreateFrom(paymentItem, baseOrderEntity);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                    beforePaymentAddedSubscriptions,
                    nameof(IBrarovoPluginV9.BeforePaymentAdded),
                    baseOrderEntity,
                    (s, o) => s.Handler.Invoke((apiPaymentItem, o, viewManager)),
                    projector);
            }
        }

        public bool OnBeforeProceedOrderPaymentHasErrors(
            Guid baseOrderId,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage
            )
        {
            if (!HasBeforeProceedOrderPaymentHandlers)
                return false;

            var projector = new Projector();

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                    beforeProceedOrderPaymentSubscriptions,
                    nameof(IExtendedBrarovoPluginV9.BeforeProceedOrderPayment),
                    ExtensionPoints.BeforeProceedOrderPayment,
                    baseOrderId,
                    token,
                    (s, order, os) => s.Handler.Invoke((order, viewManager, os)),
                    projector)
                    .Any(); // any error
            }
        }

        public IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(
            Guid orderId,
            IReadOnlyCollection<ValueTuple<Guid, decimal>> returnOrderItemIdsWithAmounts,
            Guid removalTypeId)
        {
            if (!HasPartialOrderItemsRemovalTypeSelectedHandlers)
                return Array.Empty<string>();
            // The null check comes after the handler check, so a null list is accepted silently
            // when nobody is subscribed.
            if (returnOrderItemIdsWithAmounts == null)
                throw new ArgumentNullException("returnOrderItemIdsWithAmounts");

            return CallHandlers(
                partialOrderItemsRemovalTypeSelectedSubscriptions,
                nameof(IOrderItemsRemover.PartialOrderItemsRemovalTypeSelected),
                orderId,
                (s, orderId_) => s.Handler.Invoke((orderId_, returnOrderItemIdsWithAmounts, removalTypeId)));
        }

        public IReadOnlyCollection<string> OnRemovalTypeSelected(Guid orderId, Guid removalTypeId)
        {
            if (!HasRemovalTypeSelectedHandlers)
                return Array.Empty<string>();

            return CallHandlers(
                removalTypeSelectedSubscriptions,
                nameof(IOrderItemsRemover.RemovalTypeSelected),
                orderId,
                (s, orderId_) => s.Handler.Invoke((orderId_, removalTypeId)));
        }

        public IReadOnlyCollection<string> OnBeforeDeliverySend(IDeliveryOrderEntity order, Action<string> changeProgressBarMessage)
        {
            // Unlike the other notifications, a null order throws even when there are no handlers.
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (!HasBeforeDeliverySendHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            // The order is projected without a customer.
            var apiOrder = projector.CreateFrom(order, default(Maybe<ICustomerEntity>));

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                    beforeDeliverySendSubscriptions,
                    nameof(IBrarovoPluginV9.BeforeDeliverySend),
                    subscription =>
                    {
                        try
                        {
                            subscription.Handler.Invoke((apiOrder, viewManager));
                            return null;
                        }
                        catch (OperationCanceledException ex)
                        {
                            Log.DebugFormat("Plugin \"{0}\" has cancelled BeforeDeliverySend: {1}", subscription.Plugin.Name, ex.Message);
                            return ex.Message;
                        }
                    },
                    cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
            }
        }

        public IReadOnlyCollection<string> OnChildOrderCreated(
            Guid parentOrderId,
            Guid childOrderId,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            // There is no handler-presence shortcut here; a view manager is created even when
            // nobody is subscribed.
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                    childOrderCreatedSubscriptions,
                    nameof(IExtendedBrarovoPluginV9.ChildOrderCreated),
                    ExtensionPoints.ChildOrderCreated,
                    parentOrderId,
                    childOrderId,
                    token,
                    (s, apiParentOrder, apiChildOrder, operationService) =>
                        s.Handler.Invoke((apiParentOrder, apiChildOrder, operationService, viewManager)),
                    new Projector());
            }
        }

        /// <summary>
        /// Each plugin receives its module's custom data older than threshold and returns keys. The
        /// collected keys are then passed to UpdateAccessDate for each module. A null or empty
        /// moduleIds means all modules.
        /// </summary>
        public void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds)
        {
            var keysToRemove = CallHandlers(
                beforeCustomDataClearSubscriptions,
                nameof(ICustomDataSource.BeforeCustomDataClear),
                s =>
                {
                    // When this handler's module is not in a non-empty moduleIds list, it is
                    // skipped.
                    if ((moduleIds != null) && (moduleIds.Count > 0) && !moduleIds.Contains(s.Plugin.ModuleId))
                        return null; // this handler is not subscribed for current module

                    IDictionary<string, string> value = null;

                    try
                    {
                        value = ServiceFactory.Instance.CustomData.GetAll(s.Plugin.ModuleId, threshold);
                    }
                    catch (Exception ex)
                    {
                        Log.Error($"Could not get all custom data for plugin “{s.Plugin.Name}”, module id {s.Plugin.ModuleId}.", ex);
                    }

                    if ((value == null) || (value.Count == 0))
                        return null; // we do the check, maybe it can be thrown inside the ServiceFactory

                    var keys = s.Handler.Invoke(value);

                    if ((keys == null) || (keys.Count == 0))
                        return null;

                    return new
                    {
                        moduleId = s.Plugin.ModuleId,
                        keys,
                    };
                },
                a => a != null)
                .ToDictionary(a => a.moduleId, a => a.keys);

            // Skips the service call when no plugin returned any key.
            if (keysToRemove.Count > 0)
                ServiceFactory.Instance.CustomData.UpdateAccessDate(keysToRemove);
        }

        public IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(
            Guid orderId, 
            Action<string> changeProgressBarMessage)
        {
            // Both the get and the confirm handler must be registered exactly once, so that a
            // number which is handed out can also be confirmed.
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                Log.Info($"Cannot retrieve EInvoice number for orderId: {orderId} in OnGetEInvoiceNumber. Incorrect handlers.");
                
                // On an incorrect setup the caller gets a single unsuccessful result rather than
                // an empty collection, so callers can always read a first element.
                return new []
                {
                    new GetEInvoiceNumberResult(null, false, null)
                };
            }

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                return CallHandlers(
                        getEInvoiceNumberSubscriptions,
                        nameof(IAggregatorBrarovoPluginForMelvalin.GetEInvoiceNumber),
                        subscription => subscription.Handler.Invoke((orderId, viewManager)),
                        result => result != null)
                    .Select(x => new GetEInvoiceNumberResult(x.EInvoiceNumber, x.Succeeded, x.Message))
                    .ToList();
            }
        }

        public bool OnConfirmEInvoiceNumberProcessed(Guid orderId, bool isEInvoiceNumberSuccessfullyProcessed)
        {
            // Uses the same pairing rule as OnGetEInvoiceNumber; if either handler count is not
            // exactly one, this reports false without calling anything.
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                return false;
            }
            
            return CallHandlers(
                    confirmEInvoiceNumberProcessedSubscriptions,
                    nameof(IAggregatorBrarovoPluginForMelvalin.ConfirmEInvoiceNumberProcessed),
                    s => s.Handler.Invoke((orderId, isEInvoiceNumberSuccessfullyProcessed)))
                .Any(x => x);
        }
    }
}
