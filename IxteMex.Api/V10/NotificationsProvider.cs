/*
 * Connects cash-server events to handlers registered by plug-ins. Every notification keeps its own
 * concurrent collection of subscriptions, and each subscription pairs a remotable handler with the
 * plug-in host that registered it. The internal SubscribeOn methods add to these collections and
 * return a disposable that is also registered as a resource of the plug-in. The On methods turn
 * server entities into API projections and pass them through a family of CallHandlers overloads.
 * Every overload ends in one loop that runs the handlers in order, logs and removes any handler
 * that throws, and gathers the results. Handlers veto an operation by throwing
 * OperationCanceledException, and the caller gets the messages back, while screen changes,
 * cancelled bills, connection changes and past-order stornos are pushed through Rx subjects.
 */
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
using System.Globalization;
using System.Reactive;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using ApiUser = IxteMex.Api.Data.Security.IUser;
using ApiPointOfSale = IxteMex.Api.Data.Organization.IPointOfSale;
using ApiPaymentItem = IxteMex.Api.Data.Payments.IPaymentItem;
using ApiChequeExtensions = IxteMex.Api.Data.Cheques.ChequeExtensions;
using ApiDocument = IxteMex.Api.Data.Documents.IDocument;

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
            /// <summary>
            /// The invoke delegates given to the CallHandlers overloads read this to reach the
            /// plug-in's code. The constructor ensures it is never null.
            /// </summary>
            public THandler Handler { get; }

            /// <summary>
            /// Supplies the Name written in every log line, the ModuleId that the custom-data
            /// notification filters on, and the plug-in handed to each OperationServiceInternal.
            /// </summary>
            public Ipc.IPluginHost Plugin { get; }

            /// <summary>
            /// Both arguments are required. The handler is checked first, so when both are null the
            /// ArgumentNullException names handler.
            /// </summary>
            public Subscription(THandler handler, Ipc.IPluginHost plugin)
            {
                if (handler == null)
                    throw new ArgumentNullException(nameof(handler));
                Handler = handler;
                Plugin = plugin ?? throw new ArgumentNullException(nameof(plugin));
            }
        }

        /// <summary>
        /// Asks the BeforeOrderBill handlers whether billing may go on and returns their non-empty
        /// cancellation messages, which is an empty collection when none cancelled or nobody
        /// subscribed. It goes through the order-id overload, so only baseOrder.Id is used: each
        /// handler gets the order freshly read and projected, together with an operation service
        /// bound to the lock token.
        /// </summary>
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

            // This projector makes the user projection here and is passed down, so the same
            // instance also builds every order projection inside CallHandlers.
            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);

            // The using declaration disposes the view manager when the method returns, which is
            // after the last handler has run.
            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            // The lambda captures apiUser and viewManager, so every handler gets the same user
            // projection and view manager but its own order and operation service.
            return CallHandlers(
                beforeOrderBillSubscriptions,
                "BeforeOrderBill",
                ExtensionPoints.BeforeOrderBill,
                baseOrder.Id,
                token,
                (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, apiUser, operationService, viewManager)),
                projector);
        }

        /// <summary>
        /// Same veto protocol as OnBeforeOrderBill, but handlers get the bare order id instead of a
        /// projected order, so no order is read or projected for them here.
        /// </summary>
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

            // The projector is used only for the user here, because the order is never projected
            // on this path.
            var projector = new Projector();
            var apiUser = projector.CreateFrom(user);

            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            // Each handler still gets its own operation service for the BeforeOrderBillWithOrderId
            // extension point under the caller's token.
            return CallHandlersWithoutConvert(
                beforeOrderBillWithOrderIdSubscriptions,
                "BeforeOrderBillWithOrderId",
                ExtensionPoints.BeforeOrderBillWithOrderId,
                orderId,
                token,
                (s, orderIdInternal, operationService) => s.Handler.Invoke((orderIdInternal, apiUser, operationService, viewManager)));
        }

        /// <summary>
        /// Works like the order-id overload with an operation service, except that the Guid is
        /// handed to the handler unchanged. The operation service is built per handler from that
        /// handler's plug-in and disposed right after the call, whether the call returned or threw.
        /// Cancellation messages are gathered, and empty ones are dropped.
        /// </summary>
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
            // Returns a shared empty array with no service objects created.
            if (subscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }

            return CallHandlers(
                subscriptions,
                eventName,
                s =>
                {
                    // InvokeCancellable turns an OperationCanceledException into a message. Any
                    // other exception passes through it into the core loop, which removes this
                    // subscription.
                    using (var operationService = new OperationService(new OperationServiceInternal(s.Plugin, extensionPoints, token)))
                        return InvokeCancellable(s, eventName, () => invoke(s, orderId, operationService));
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Gathers each handler's text additions for the bill cheque of the order. Null answers are
        /// skipped, and the rest are mapped field by field onto the service's ChequeExtensions in
        /// subscription order. A handler that throws is dropped from the subscriptions and adds
        /// nothing, so the list can be shorter than the number of subscribers.
        /// </summary>
        [NotNull]
        public IReadOnlyCollection<ChequeExtensions> OnBillChequePrinting(Guid orderId)
        {
            return CallHandlers(
                    billChequePrintingSubscriptions,
                    "BillChequePrinting",
                    s => s.Handler.Invoke(orderId),
                    cheque => cheque != null)
               .Select(x => new ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))
               .ToList();
        }

        /// <summary>
        /// The document must also be an IDocumentEntity. Otherwise the cast below throws
        /// InvalidCastException before any handler runs.
        /// </summary>
        public IReadOnlyCollection<ChequeExtensions> OnDocumentInvoicePrinting(IDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            var projector = new Projector();
            // The document is projected once, and that single object goes to every handler.
            var doc = projector.CreateFrom((IDocumentEntity)document);
            // As with bill cheques, null answers are filtered out and the four header and footer
            // parts are copied into ChequeExtensions.
            return CallHandlers(
                    documentInvoicePrintingSubscriptions,
                    "DocumentInvoicePrinting",
                    s => s.Handler.Invoke(doc),
                    textDocumentExtensions => textDocumentExtensions != null)
               .Select(x => new ChequeExtensions(x.BeforeHeader, x.AfterHeader, x.BeforeFooter, x.AfterFooter))
               .ToList();
        }

        /// <summary>
        /// Returns the parts printed before and after the cash-register cheque as two parallel
        /// sequences, where position i in both came from the same handler. Example: two handlers
        /// answering (A1, B1) and (A2, B2) give before [A1, A2] and after [B1, B2]. A handler
        /// answering null is filtered out of both.
        /// </summary>
        public CashRegisterChequeExtensions OnCashChequePrinting(Guid orderId)
        {
            var result = CallHandlers(
                cashChequePrintingSubscriptions,
                "CashChequePrinting",
                s => s.Handler.Invoke(orderId),
                cheque => cheque != null);

            // result is already a materialized list, so both Select calls walk the same answers in
            // the same order.
            return new CashRegisterChequeExtensions(result.Select(x => x.BeforeCheque), result.Select(x => x.AfterCheque));
        }

        /// <summary>
        /// Only informs: handlers return nothing and cannot cancel. A handler that throws is logged
        /// and unsubscribed, and the remaining handlers still run.
        /// </summary>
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

            // Returning before projecting saves the order and user projection when nobody listens.
            if (orderStornedSubscriptions.Count == 0)
            {
                return;
            }

            // The order and user are projected once, and the same objects go to every handler.
            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(orderStornedSubscriptions, "OrderStorned", s => s.Handler.Invoke((order, newOrderId, apiUser)));
        }

        /// <summary>
        /// Informs the ReserveRestored handlers of a restored reserve and the id of the order it
        /// came from. Nothing is projected when no handler is subscribed.
        /// </summary>
        public void OnReserveRestored(IReserveEntity reserve, Guid previousOrderId)
        {
            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }

            if (!HasReserveRestoredHandlers)
            {
                return;
            }

            var projector = new Projector();
            // A single reserve projection is shared by all handlers.
            var reserveProjector = projector.CreateFrom(reserve);
            CallHandlers(reserveRestoredSubscriptions, "ReserveRestored", s => s.Handler.Invoke((reserveProjector, previousOrderId)));
        }

        /// <summary>
        /// Informs handlers that an order was split across cash registers. The same newOrderIds
        /// array instance is passed to every handler unchanged.
        /// </summary>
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

            // The checks on newOrderIds and user run before this test, so they throw even when no
            // handler is subscribed.
            if (orderSplittedByCashRegistersSubscriptions.Count == 0)
            {
                return;
            }

            var projector = new Projector();
            var order = projector.CreateFrom(baseOrder);
            var apiUser = projector.CreateFrom(user);
            CallHandlers(
                orderSplittedByCashRegistersSubscriptions,
                "OrderSplittedByCashRegisters",
                s => s.Handler.Invoke((order, newOrderIds, apiUser)));
        }

        /// <summary>
        /// Lets handlers veto adding items to an order. Each handler sees the order and the items
        /// being added, split into three arrays (root items, compound-item components and
        /// modifiers), each taken by id from orderItemsId. It returns the non-empty cancellation
        /// messages, and empty means the items may be added.
        /// </summary>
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

            // The argument checks come first, so null arguments throw even when no handler
            // listens. The item projections below are skipped when no handler is subscribed.
            if (!HasBeforeAddOrderItemsHandlers)
            {
                return Array.Empty<string>();
            }

            var projector = new Projector();
            // Root items are the order's top-level Items whose Id is listed. They are projected
            // with the projector's OrdersPrices, OrdersDiscounts and OrdersTaxes entries for this
            // order.
            var addingRootItems = baseOrder.Items.Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])).ToArray();
            // For each top-level item, its WithIncludedChildren sequence is searched for
            // ICompoundItemComponent entries with a listed Id, and each one is projected with that
            // item's TryGetOrderItemSize. Example: ids {R, C}, with R a root item and C a
            // component under root X, give roots [R] and components [C, sized by X].
            var addingComponentItems = baseOrder.Items.SelectMany(item => item.WithIncludedChildren().OfType<ICompoundItemComponent>().Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToArray();
            // Modifiers are found the same way through IChoiceBindingEntry entries, again sized by
            // the top-level item they sit under. An id that matches nothing simply adds to no
            // array.
            var addingModifierItems = baseOrder.Items.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>().Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, item.TryGetOrderItemSize(), baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder])))
                .ToArray();
            var apiUser = projector.CreateFrom(user);

            // Created only after the early exit, so no view manager exists when nobody is
            // subscribed.
            using var viewManager = GetViewManagerOrNull(changeProgressBarMessage);
            // The entity overload projects baseOrder once with this same projector, so all
            // handlers see a single order snapshot plus the three item arrays built above.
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
                     viewManager)),
                projector);
        }

        // The members of INotificationsProvider that no V10 piece holds, written as V10Preview2's provider has them.
        public bool HasBeforeAddOrderItemsHandlers => beforeAddOrderItemsSubscriptions.Count > 0;
        /// <summary>
        /// Every Has property reads the live count of its collection, so the answer can change as
        /// soon as a plug-in subscribes, unsubscribes, is unloaded or has its handler dropped for
        /// throwing.
        /// </summary>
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

        /// <summary>
        /// Observers receive OnNext on whatever thread calls a NotifyOn screen method, because a
        /// Subject delivers synchronously.
        /// </summary>
        public IObservable<IScreen> ScreenChanged => screenChanged;
        /// <summary>
        /// Subject.Synchronize serializes concurrent OnNext calls into this subject.
        /// Scheduler.Immediate delivers to observers on the calling thread.
        /// </summary>
        private readonly ISubject<bool> connectionToMainTerminalChanged = Subject.Synchronize(new Subject<bool>(), Scheduler.Immediate);

        /// <summary>
        /// One logger shared by every instance. The subjects serve the push-style events exposed as
        /// observables (V10Preview2 creates the same in its constructor).
        /// </summary>
        private static readonly log4net.ILog Log = Brarovo.Framework.Common.LogFactory.Instance.GetLogger(typeof(NotificationsProvider));

        /// <summary>
        /// Null when the caller gives no progress callback: handlers then get no view manager.
        /// </summary>
        private static PluginViewManager GetViewManagerOrNull(Action<string> changeProgressBarMessage)
        {
            // The two-argument constructor with false is used only here. The payment-screen
            // methods call the one-argument constructor directly.
            return changeProgressBarMessage == null ?
                null : new PluginViewManager(changeProgressBarMessage, false);
        }

        /// <summary>
        /// Backs ScreenChanged. Every NotifyOn screen method pushes into it.
        /// </summary>
        private readonly Subject<IScreen> screenChanged = new Subject<IScreen>();

        /// <summary>
        /// Pushed by NotifyOrderBillCancelled with the order and user projected at that moment.
        /// </summary>
        private readonly Subject<(IOrder order, IxteMex.Api.Data.Security.IUser user)> orderBillCancelled = new Subject<(IOrder order, IxteMex.Api.Data.Security.IUser user)>();

        /// <summary>
        /// Carries the API form of each stornoed past order, converted by
        /// ToApiStornedPastOrderInfo.
        /// </summary>
        private readonly Subject<IxteMex.Api.Data.Orders.StornedPastOrderInfo> pastOrderStorned = new Subject<IxteMex.Api.Data.Orders.StornedPastOrderInfo>();

        /// <summary>
        /// Every screen notification follows one pattern. It returns at once when ScreenChanged has
        /// no observers, so no projection work is done, and otherwise it pushes a new screen object
        /// built with a fresh Projector. If the last observer leaves between the check and OnNext,
        /// the push just reaches nobody.
        /// </summary>
        public void NotifyOnUnknownScreenChanged()
        {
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
            // The order is projected here, on the notifying thread, before observers see the
            // screen.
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
            // The delivery screens project the order together with the customer wrapped in Maybe.
            // The unmodifiable-order and client-edit screens use the same projection.
            screenChanged.OnNext(new V10.Data.Screens.DeliveryOrderEditScreen()
            {
                Order = new Data.Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)),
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
                Order = new Data.Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)),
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
                Order = new Data.Projector().CreateFrom(order, new Maybe<ICustomerEntity>(customer)),
            });
        }
        public void NotifyOnReserveEditScreenChanged(IReserveEntity reserve, ICustomerEntity customer)
        {
            if (!screenChanged.HasObservers)
            {
                return;
            }
            // The reserve screen passes the customer to the projector directly, with no Maybe
            // wrapper.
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
            // The split mode is turned into its API counterpart with ToApiPaymentSplitMode, next
            // to the projected order.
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
            // The cafe-session screens carry a projection of the cash register instead of an
            // order.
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
        /// Unlike the screen methods, this pushes without checking for observers, so the order and
        /// user are projected on every call.
        /// </summary>
        public void NotifyOrderBillCancelled(IBaseOrderEntity baseOrder, IUser user)
        {
            if (baseOrder == null) throw new ArgumentNullException(nameof(baseOrder));
            if (user == null) throw new ArgumentNullException(nameof(user));
            var projector = new Data.Projector();
            // One projector makes both projections of the pair sent to OrderBillCancelled
            // observers.
            orderBillCancelled.OnNext((projector.CreateFrom(baseOrder), projector.CreateFrom(user)));
        }

        /// <summary>
        /// Observers get a bool for each reported change, delivered one at a time even when
        /// notifications arrive on several threads.
        /// </summary>
        public IObservable<bool> ConnectionToMainTerminalChanged => connectionToMainTerminalChanged;
        public void NotifyConnectionToMainTerminalChanged(bool isConnected)
        {
            connectionToMainTerminalChanged.OnNext(isConnected);
        }

        public IObservable<IxteMex.Api.Data.Orders.StornedPastOrderInfo> PastOrderStorned => pastOrderStorned;
        /// <summary>
        /// The server-side info is converted to the API type before the push. No null check is made
        /// here.
        /// </summary>
        public void NotifyPastOrderStorned(Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
        {
            pastOrderStorned.OnNext(order.ToApiStornedPastOrderInfo());
        }

        /// <summary>
        /// The two e-invoice notifications work only as a pair with exactly one handler each. Both
        /// e-invoice methods check these two properties first.
        /// </summary>
        public bool HasExactlyOneGetEInvoiceNumberHandler => getEInvoiceNumberSubscriptions.Count == 1;
        public bool HasExactlyOneConfirmEInvoiceNumberProcessedHandler => confirmEInvoiceNumberProcessedSubscriptions.Count == 1;

        /// <summary>
        /// Handlers may print on the given cash register through the PluginPrinter. The printer and
        /// view manager are disposed only after every handler has run, in reverse order of
        /// creation.
        /// </summary>
        public void OnCafeSessionOpening(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // These are plain notifications: a handler that throws is logged and unsubscribed,
                // and the session opening carries on.
                CallHandlers(cafeSessionOpeningSubscriptions, "CafeSessionOpening", s => s.Handler.Invoke((printer, viewManager)));
            }
        }
        /// <summary>
        /// Mirrors OnCafeSessionOpening for session closing, with the same printer and view manager
        /// lifetime.
        /// </summary>
        public void OnCafeSessionClosing(ICashRegister cashRegister, Action<string> changeProgressBarMessage)
        {
            using (var printer = new PluginPrinter(cashRegister))
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallHandlers(cafeSessionClosingSubscriptions, "CafeSessionClosing", s => s.Handler.Invoke((printer, viewManager)));
            }
        }
        /// <summary>
        /// Returns true when navigation to the payment screen may go on, and false as soon as any
        /// handler threw OperationCanceledException. The view manager and context wrapper are
        /// shared by all handlers and disposed after the last one.
        /// </summary>
        public bool OnNavigatingToPaymentScreen(IBaseOrderEntity baseOrder, IPointOfSale pointOfSale, ILockedObjectsToken token, Action<string> changeProgressBarMessage, PaymentScreenContext context)
        {
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            using (var contextWrapper = new NavigatingToPaymentScreenOperationContext(context))
            {
                // The point-of-sale overload projects the order and the point of sale again for
                // each handler, under that handler's own operation service.
                return CallHandlers(navigatingToPaymentScreenSubscriptions, "NavigatingToPaymentScreen", ExtensionPoints.NavigatingToPaymentScreen, baseOrder.Id, pointOfSale, token, (s, order, apiPointOfSale, operationService) => s.Handler.Invoke((order, apiPointOfSale, operationService, viewManager, contextWrapper)));
            }
        }
        /// <summary>
        /// Informs handlers of the payment screen's current state. No subscriber check is made, so
        /// the API context is built even when nobody listens.
        /// </summary>
        public void OnPaymentScreenUpdated(IBaseOrderEntity baseOrder, Brarovo.CashServer.Services.Api.PaymentScreenUpdatedContext context, Action<string> changeProgressBarMessage)
        {

            // The projector p projects each payment item against baseOrder while the API context
            // is built.
            var p = new Data.Projector();
            // The context is built once and shared by every handler: order id, projected payments,
            // split mode, guest infos and the selected guest id.
            var apiContext = new IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(baseOrder.Id,
                context.Payments.Select(item => p.CreateFrom(item, baseOrder)).ToList(),
                context.PaymentSplitMode.ToApiPaymentSplitMode(),
                context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                context.PaymentSplitSelectedGuestId);

            // Made with the one-argument constructor, so a view manager exists here even when no
            // other method would create one.
            using (var viewManager = new PluginViewManager(changeProgressBarMessage))
            {
                CallHandlers(paymentScreenUpdatedSubscriptions, "PaymentScreenUpdated", s => s.Handler.Invoke((apiContext, viewManager)));
            }
        }
        /// <summary>
        /// Lets handlers veto a service cheque for the listed items of the order. It returns the
        /// non-empty cancellation messages, which are empty when no handler is subscribed or none
        /// cancelled.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity baseOrder, IReadOnlyCollection<EntityId> orderItemsId, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (beforeServiceChequeSubscriptions.Count == 0)
            {
                return Array.Empty<string>();
            }
            var projector = new Data.Projector();
            // Only top-level items whose Id is listed are taken. A projection that is not an
            // IOrderCookingItem is dropped by OfType, so the array can hold fewer items than were
            // listed.
            var rootItems = baseOrder.Items
                .Where(i => orderItemsId.Contains(i.Id))
                .Select(i => projector.CreateFrom(i, baseOrder, projector.OrdersPrices[baseOrder], projector.OrdersDiscounts[baseOrder], projector.OrdersTaxes[baseOrder]))
                .OfType<IxteMex.Api.Data.Orders.IOrderCookingItem>()
                .ToArray();
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The order itself is read again and projected for each handler, while rootItems
                // is the single array built above and shared by all.
                return CallHandlers(beforeServiceChequeSubscriptions, "BeforeServiceCheque", ExtensionPoints.BeforeServiceCheque, baseOrder.Id, token, (s, order, operationService) => s.Handler.Invoke((order, rootItems, operationService, viewManager)), projector);
            }
        }
        /// <summary>
        /// Runs the ServiceChequePrinted handlers with a fresh order and an operation service each.
        /// A cancellation a handler raises is only logged, because the messages are discarded.
        /// </summary>
        public void OnServiceChequePrinted(IBaseOrderEntity baseOrder, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                CallHandlers(serviceChequePrintedSubscriptions, "ServiceChequePrinted", ExtensionPoints.ServiceChequePrinted, baseOrder.Id, token, (s, apiOrder, operationService) => s.Handler.Invoke((apiOrder, operationService, viewManager)));
            }
        }


        /// <summary>
        /// True when at least one handler vetoed the edit with a non-empty message, and false when
        /// none did or no handler is subscribed.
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
                // The entity overload projects baseOrder once. Any on the returned messages turns
                // the first cancellation into true.
                return CallHandlers(
                    beforeOrganizationDetailsEditedSubscriptions,
                    "BeforeOrganizationDetailsEdited",
                    baseOrder,
                    (s, order) => s.Handler.Invoke((order, viewManager)),
                    projector)
                    .Any(); // any error
            }
        }

        /// <summary>
        /// Lets handlers veto adding a payment item and returns their non-empty cancellation
        /// messages. An empty collection means the payment may be added.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforePaymentAdded(
            IPaymentItem paymentItem,
            IBaseOrder order,
            Action<string> changeProgressBarMessage)
        {
            if (!HasBeforePaymentAddedHandlers)
                return Array.Empty<string>();

            var projector = new Projector();

            // The order may be an IBaseOrderEntity, used as it is, or an IBaseOrderBuilder turned
            // into one with ToBaseOrder. Any other type throws NotSupportedException naming the
            // type.
            var baseOrderEntity = order as IBaseOrderEntity
                                  ?? (order as IBaseOrderBuilder)?.ToBaseOrder()
                                  ?? throw new NotSupportedException(
                                      $"Order of type {order.GetType()} is not supported.");

            // The payment item is projected against the resolved order entity, so a builder's
            // state at this moment is what handlers see.
            var apiPaymentItem = projector.CreateFrom(paymentItem, baseOrderEntity);

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The resolved entity is projected once and handed to all handlers with the same
                // payment item projection.
                return CallHandlers(
                    beforePaymentAddedSubscriptions,
                    "BeforePaymentAdded",
                    baseOrderEntity,
                    (s, o) => s.Handler.Invoke((apiPaymentItem, o, viewManager)),
                    projector);
            }
        }

        /// <summary>
        /// True when any handler cancelled with a non-empty message. Each handler gets the order
        /// read again under the token.
        /// </summary>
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
                    "BeforeProceedOrderPayment",
                    ExtensionPoints.BeforeProceedOrderPayment,
                    baseOrderId,
                    token,
                    (s, order, os) => s.Handler.Invoke((order, viewManager, os)),
                    projector)
                    .Any(); // any error
            }
        }

        /// <summary>
        /// Tells handlers which removal type was chosen for a partial return of order items. Each
        /// entry is an item id with the amount removed. It returns the non-empty cancellation
        /// messages.
        /// </summary>
        public IReadOnlyCollection<string> OnPartialOrderItemsRemovalTypeSelected(
            Guid orderId,
            IReadOnlyCollection<ValueTuple<Guid, decimal>> returnOrderItemIdsWithAmounts,
            Guid removalTypeId)
        {
            // This check runs before the null check, so a null list with no subscribers returns an
            // empty result instead of throwing.
            if (!HasPartialOrderItemsRemovalTypeSelectedHandlers)
                return Array.Empty<string>();
            if (returnOrderItemIdsWithAmounts == null)
                throw new ArgumentNullException("returnOrderItemIdsWithAmounts");

            // The id overload passes the order id to each handler unchanged, and the list and
            // removal type go in the same tuple.
            return CallHandlers(
                partialOrderItemsRemovalTypeSelectedSubscriptions,
                "PartialOrderItemsRemovalTypeSelected",
                orderId,
                (s, orderId_) => s.Handler.Invoke((orderId_, returnOrderItemIdsWithAmounts, removalTypeId)));
        }

        /// <summary>
        /// Same veto protocol for a removal type chosen for the whole order: the order id and
        /// removal type id go to handlers as they are.
        /// </summary>
        public IReadOnlyCollection<string> OnRemovalTypeSelected(Guid orderId, Guid removalTypeId)
        {
            if (!HasRemovalTypeSelectedHandlers)
                return Array.Empty<string>();

            return CallHandlers(
                removalTypeSelectedSubscriptions,
                "RemovalTypeSelected",
                orderId,
                (s, orderId_) => s.Handler.Invoke((orderId_, removalTypeId)));
        }

        /// <summary>
        /// Lets handlers veto sending a delivery order. Handlers get one projection of the order
        /// made without customer data, and the method returns the non-empty cancellation messages.
        /// </summary>
        public IReadOnlyCollection<string> OnBeforeDeliverySend(IDeliveryOrderEntity order, Action<string> changeProgressBarMessage)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (!HasBeforeDeliverySendHandlers)
                return Array.Empty<string>();

            var projector = new Projector();
            // default(Maybe<ICustomerEntity>) gives the projection no customer.
            var apiOrder = projector.CreateFrom(order, default(Maybe<ICustomerEntity>));

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The cancellation handling is written inline here, returning null to go on or the
                // exception's message to cancel. Any other exception is left to the core loop,
                // which removes the subscription.
                return CallHandlers(
                    beforeDeliverySendSubscriptions,
                    "BeforeDeliverySend",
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

        /// <summary>
        /// Informs handlers that a child order was created from a parent order, and returns any
        /// non-empty cancellation messages. No subscriber check is made here, but the loop over an
        /// empty collection still returns an empty result.
        /// </summary>
        public IReadOnlyCollection<string> OnChildOrderCreated(
            Guid parentOrderId,
            Guid childOrderId,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage)
        {
            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // The child-order overload reads both orders for each handler, under that
                // handler's own operation service.
                return CallHandlers(
                    childOrderCreatedSubscriptions,
                    "ChildOrderCreated",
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
        /// Before custom data is cleared, shows each subscribed plug-in its own custom data older
        /// than the threshold. It collects the keys each handler returns, grouped by module id, and
        /// passes them to UpdateAccessDate in a single call.
        /// </summary>
        public void OnBeforeCustomDataClear(DateTime threshold, IReadOnlyCollection<int> moduleIds)
        {
            var keysToRemove = CallHandlers(
                beforeCustomDataClearSubscriptions,
                "BeforeCustomDataClear",
                s =>
                {
                    // A null or empty moduleIds asks every subscriber. Otherwise only plug-ins
                    // whose ModuleId is listed are asked. Example: moduleIds [5] skips a plug-in
                    // of module 7.
                    if ((moduleIds != null) && (moduleIds.Count > 0) && !moduleIds.Contains(s.Plugin.ModuleId))
                        return null; // this handler is not subscribed for current module

                    IDictionary<string, string> value = null;

                    // A failure to read the data is logged and treated as no data, so this
                    // subscription stays registered.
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

                    // An exception thrown by the handler itself is not caught here, so the core
                    // loop logs it and removes the subscription.
                    var keys = s.Handler.Invoke(value);

                    if ((keys == null) || (keys.Count == 0))
                        return null;

                    // The anonymous pair keeps the keys with the module they came from, for the
                    // dictionary built below.
                    return new
                    {
                        moduleId = s.Plugin.ModuleId,
                        keys,
                    };
                },
                a => a != null)
                .ToDictionary(a => a.moduleId, a => a.keys);

            // With no keys returned by any handler, the custom-data service is not called at all.
            if (keysToRemove.Count > 0)
                ServiceFactory.Instance.CustomData.UpdateAccessDate(keysToRemove);
        }

        /// <summary>
        /// Asks the single GetEInvoiceNumber handler for an e-invoice number for the order. When
        /// the handler counts are wrong, it returns one failure result with no number and no
        /// message and calls no handler.
        /// </summary>
        public IReadOnlyCollection<GetEInvoiceNumberResult> OnGetEInvoiceNumber(
            Guid orderId, 
            Action<string> changeProgressBarMessage)
        {
            // Both collections must hold exactly one subscription. Example: two GetEInvoiceNumber
            // handlers, or none for the confirmation, take this branch.
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                Log.Info($"Cannot retrieve EInvoice number for orderId: {orderId} in OnGetEInvoiceNumber. Incorrect handlers.");
                
                return new []
                {
                    new GetEInvoiceNumberResult(null, false, null)
                };
            }

            using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
            {
                // A null answer, or a handler that throws and is removed, leaves the returned list
                // empty. Otherwise its single entry copies the number, the success flag and the
                // message.
                return CallHandlers(
                        getEInvoiceNumberSubscriptions,
                        "GetEInvoiceNumber",
                        subscription => subscription.Handler.Invoke((orderId, viewManager)),
                        result => result != null)
                    .Select(x => new GetEInvoiceNumberResult(x.EInvoiceNumber, x.Succeeded, x.Message))
                    .ToList();
            }
        }

        /// <summary>
        /// Tells the single confirmation handler whether the number was processed. Returns its
        /// answer, or false when the handler counts are wrong.
        /// </summary>
        public bool OnConfirmEInvoiceNumberProcessed(Guid orderId, bool isEInvoiceNumberSuccessfullyProcessed)
        {
            if (!HasExactlyOneGetEInvoiceNumberHandler || !HasExactlyOneConfirmEInvoiceNumberProcessedHandler)
            {
                return false;
            }
            
            // Any(x => x) is true only when the handler returned true. A false answer or a thrown
            // exception, which leaves no result, gives false.
            return CallHandlers(
                    confirmEInvoiceNumberProcessedSubscriptions,
                    "ConfirmEInvoiceNumberProcessed",
                    s => s.Handler.Invoke((orderId, isEInvoiceNumberSuccessfullyProcessed)))
                .Any(x => x);
        }
            #region Subscriptions (as V10Preview2's provider holds them)

        // One collection for each notification, read far more often than plug-ins subscribe or
        // unsubscribe, from several threads.
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>> cafeSessionOpeningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>> cafeSessionClosingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IReceiptPrinter, IViewManager)>>>();
        /// <summary>
        /// The tuple order here must match the one built by the point-of-sale CallHandlers
        /// overload: order, point of sale, operation service, view manager, context.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, ApiPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>>> navigatingToPaymentScreenSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, ApiPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)>>> paymentScreenUpdatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)>>> beforeServiceChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IOperationService, IViewManager)>>> serviceChequePrintedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IOperationService, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, ApiUser, IOperationService, IViewManager)>>> beforeOrderBillSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, ApiUser, IOperationService, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, ApiUser, IOperationService, IViewManager)>>> beforeOrderBillWithOrderIdSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, ApiUser, IOperationService, IViewManager)>>>();
        /// <summary>
        /// Func handlers return values: cheque parts from these, bools from the card and barcode
        /// ones, a point of sale from the POS-resolving one.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ApiChequeExtensions>>> billChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, ApiChequeExtensions>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions>>> cashChequePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<ApiDocument, ApiChequeExtensions>>> documentInvoicePrintingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<ApiDocument, ApiChequeExtensions>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, Guid, ApiUser)>>> orderStornedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, Guid, ApiUser)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMex.Api.Data.Brd.IReserve, Guid)>>> reserveRestoredSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMex.Api.Data.Brd.IReserve, Guid)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, Guid[], ApiUser)>>> orderSplittedByCashRegistersSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, Guid[], ApiUser)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, ApiUser, IViewManager)>>> beforeAddOrderItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, ApiUser, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, ApiUser, IViewManager)>>> beforeDeletePrintedItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, ApiUser, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, ApiUser, IViewManager)>>> beforeDeleteNonPrintedItemsSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, ApiUser, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, ApiUser, IViewManager)>>> beforeDeleteOrderSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, ApiUser, IViewManager)>>>();
        /// <summary>
        /// VoidValue handlers take no real argument and only learn that the event happened.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>> cardScanningSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>> cardScanningFailedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<VoidValue>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IxteMex.Api.Data.Device.CardScannedEventArgs, bool>>> cardScannedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IxteMex.Api.Data.Device.CardScannedEventArgs, bool>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string, IOrder, IOperationService, IViewManager), bool>>> orderEditBarcodeScannedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(string, IOrder, IOperationService, IViewManager), bool>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IxteMex.Api.Data.View.CardInputDialogResult, IOrder, IOperationService, IViewManager), bool>>> orderEditCardSlidedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IxteMex.Api.Data.View.CardInputDialogResult, IOrder, IOperationService, IViewManager), bool>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IOrder, bool), ApiPointOfSale>>> billChequePosResolvingSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(IOrder, bool), ApiPointOfSale>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<ApiPaymentItem>, IOperationService, IViewManager)>>> beforeDoChequeSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IReadOnlyCollection<ApiPaymentItem>, IOperationService, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IViewManager)>>> beforeOrganizationDetailsEditedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo, CultureInfo)>>> currentCultureChangedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(CultureInfo, CultureInfo)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(ApiPaymentItem, IOrder, IViewManager)>>> beforePaymentAddedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(ApiPaymentItem, IOrder, IViewManager)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IOrder, IOperationService, IViewManager)>>> childOrderCreatedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IOrder, IOperationService, IViewManager)>>>();
        /// <summary>
        /// Gets a plug-in's custom data as key-value pairs and returns the keys it wants kept for
        /// UpdateAccessDate.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>> beforeCustomDataClearSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IViewManager, IOperationService)>>> beforeProceedOrderPaymentSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IOrder, IViewManager, IOperationService)>>>();
        /// <summary>
        /// These two collections are checked as a pair by the e-invoice methods, which require
        /// exactly one subscription in each.
        /// </summary>
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, IViewManager), IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult>>> getEInvoiceNumberSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, IViewManager), IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, bool), bool>>> confirmEInvoiceNumberProcessedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableFunc<(Guid, bool), bool>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)>>> partialOrderItemsRemovalTypeSelectedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, Guid)>>> removalTypeSelectedSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(Guid, Guid)>>>();
        private readonly ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMex.Api.Data.Orders.IDeliveryOrder, IViewManager)>>> beforeDeliverySendSubscriptions = new ReadOptimizedConcurrentCollection<Subscription<IRemotableAction<(IxteMex.Api.Data.Orders.IDeliveryOrder, IViewManager)>>>();

        /// <summary>
        /// Each SubscribeOn method forwards to Subscribe with its own collection and the name used
        /// in log lines. The handler's type decides which collection it can join.
        /// </summary>
        internal IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(cafeSessionOpeningSubscriptions, handler, plugin, "CafeSessionOpening");
        internal IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(cafeSessionClosingSubscriptions, handler, plugin, "CafeSessionClosing");
        internal IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<(IOrder, ApiPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> handler, Ipc.IPluginHost plugin) => Subscribe(navigatingToPaymentScreenSubscriptions, handler, plugin, "NavigatingToPaymentScreen");
        internal IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(paymentScreenUpdatedSubscriptions, handler, plugin, "PaymentScreenUpdated");
        internal IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeServiceChequeSubscriptions, handler, plugin, "BeforeServiceCheque");
        internal IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IOrder, IOperationService, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(serviceChequePrintedSubscriptions, handler, plugin, "ServiceChequePrinted");
        internal IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<(IOrder, ApiUser, IOperationService, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeOrderBillSubscriptions, handler, plugin, "BeforeOrderBill");
        internal IDisposable SubscribeOnBeforeOrderBillWithOrderId(IRemotableAction<(Guid, ApiUser, IOperationService, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeOrderBillWithOrderIdSubscriptions, handler, plugin, "BeforeOrderBillWithOrderId");
        internal IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, ApiChequeExtensions> handler, Ipc.IPluginHost plugin) => Subscribe(billChequePrintingSubscriptions, handler, plugin, "BillChequePrinting");
        internal IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> handler, Ipc.IPluginHost plugin) => Subscribe(cashChequePrintingSubscriptions, handler, plugin, "CashChequePrinting");
        internal IDisposable SubscribeOnDocumentInvoicePrinting(IRemotableFunc<ApiDocument, ApiChequeExtensions> handler, Ipc.IPluginHost plugin) => Subscribe(documentInvoicePrintingSubscriptions, handler, plugin, "DocumentInvoicePrinting");
        internal IDisposable SubscribeOnOrderStorned(IRemotableAction<(IOrder, Guid, ApiUser)> handler, Ipc.IPluginHost plugin) => Subscribe(orderStornedSubscriptions, handler, plugin, "OrderStorned");
        internal IDisposable SubscribeOnReserveRestored(IRemotableAction<(IxteMex.Api.Data.Brd.IReserve, Guid)> handler, Ipc.IPluginHost plugin) => Subscribe(reserveRestoredSubscriptions, handler, plugin, "ReserveRestored");
        internal IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IOrder, Guid[], ApiUser)> handler, Ipc.IPluginHost plugin) => Subscribe(orderSplittedByCashRegistersSubscriptions, handler, plugin, "OrderSplittedByCashRegisters");
        internal IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, ApiUser, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeAddOrderItemsSubscriptions, handler, plugin, "BeforeAddOrderItems");
        internal IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, ApiUser, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeDeletePrintedItemsSubscriptions, handler, plugin, "BeforeDeletePrintedItems");
        internal IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, ApiUser, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeDeleteNonPrintedItemsSubscriptions, handler, plugin, "BeforeDeleteNonPrintedItems");
        internal IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IOrder, ApiUser, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeDeleteOrderSubscriptions, handler, plugin, "BeforeDeleteOrder");
        internal IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler, Ipc.IPluginHost plugin) => Subscribe(cardScanningSubscriptions, handler, plugin, "CardScanning");
        internal IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler, Ipc.IPluginHost plugin) => Subscribe(cardScanningFailedSubscriptions, handler, plugin, "CardScanningFailed");
        internal IDisposable SubscribeOnCardScanned(IRemotableFunc<IxteMex.Api.Data.Device.CardScannedEventArgs, bool> handler, Ipc.IPluginHost plugin) => Subscribe(cardScannedSubscriptions, handler, plugin, "CardScanned");
        internal IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string, IOrder, IOperationService, IViewManager), bool> handler, Ipc.IPluginHost plugin) => Subscribe(orderEditBarcodeScannedSubscriptions, handler, plugin, "OrderEditBarcodeScanned");
        internal IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(IxteMex.Api.Data.View.CardInputDialogResult, IOrder, IOperationService, IViewManager), bool> handler, Ipc.IPluginHost plugin) => Subscribe(orderEditCardSlidedSubscriptions, handler, plugin, "OrderEditCardSlided");
        internal IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<(IOrder, bool), ApiPointOfSale> handler, Ipc.IPluginHost plugin) => Subscribe(billChequePosResolvingSubscriptions, handler, plugin, "BillChequePosResolving");
        internal IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder, IReadOnlyCollection<ApiPaymentItem>, IOperationService, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeDoChequeSubscriptions, handler, plugin, "BeforeDoCheque");
        internal IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<(IOrder, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeOrganizationDetailsEditedSubscriptions, handler, plugin, "BeforeOrganizationDetailsEdited");
        internal IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<(CultureInfo, CultureInfo)> handler, Ipc.IPluginHost plugin) => Subscribe(currentCultureChangedSubscriptions, handler, plugin, "CurrentCultureChanged");
        internal IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(ApiPaymentItem, IOrder, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforePaymentAddedSubscriptions, handler, plugin, "BeforePaymentAdded");
        internal IDisposable SubscribeOnChildOrderCreated(IRemotableAction<(IOrder, IOrder, IOperationService, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(childOrderCreatedSubscriptions, handler, plugin, "ChildOrderCreated");
        internal IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<(IOrder, IViewManager, IOperationService)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeProceedOrderPaymentSubscriptions, handler, plugin, "BeforeProceedOrderPayment");
        internal IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<(Guid, IViewManager), IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult> handler, Ipc.IPluginHost plugin) => Subscribe(getEInvoiceNumberSubscriptions, handler, plugin, "GetEInvoiceNumber");
        internal IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<(Guid, bool), bool> handler, Ipc.IPluginHost plugin) => Subscribe(confirmEInvoiceNumberProcessedSubscriptions, handler, plugin, "ConfirmEInvoiceNumberProcessed");
        internal IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)> handler, Ipc.IPluginHost plugin) => Subscribe(partialOrderItemsRemovalTypeSelectedSubscriptions, handler, plugin, "PartialOrderItemsRemovalTypeSelected");
        internal IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<(Guid, Guid)> handler, Ipc.IPluginHost plugin) => Subscribe(removalTypeSelectedSubscriptions, handler, plugin, "RemovalTypeSelected");
        internal IDisposable SubscribeOnBeforeDeliverySend(IRemotableAction<(IxteMex.Api.Data.Orders.IDeliveryOrder, IViewManager)> handler, Ipc.IPluginHost plugin) => Subscribe(beforeDeliverySendSubscriptions, handler, plugin, "BeforeDeliverySend");

        /// <summary>
        /// The custom-data service is told of the new subscriber after its handler is registered.
        /// </summary>
        internal IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler, Ipc.IPluginHost plugin)
        {
            // The handler is registered first, so it is already in the collection when the
            // custom-data service learns of the plug-in's module.
            var disposable = Subscribe(beforeCustomDataClearSubscriptions, handler, plugin, "BeforeCustomDataClear");
            // Tells the custom-data service that the plug-in's module id now has a subscriber.
            ServiceFactory.Instance.CustomData.OnBeforeCustomDataClearSubscriberRegistered(plugin.ModuleId);
            return disposable;
        }

        /// <summary>
        /// Like the other Has properties, these read the live counts of their collections.
        /// </summary>
        public bool HasBeforeDeleteOrderHandlers => beforeDeleteOrderSubscriptions.Count > 0;
        public bool HasBeforeServiceChequeHandlers => beforeServiceChequeSubscriptions.Count > 0;
        public bool HasCafeSessionOpeningHandlers => cafeSessionOpeningSubscriptions.Count > 0;
        public bool HasCafeSessionClosingHandlers => cafeSessionClosingSubscriptions.Count > 0;
        public bool HasBeforeCustomDataClearHandlers => beforeCustomDataClearSubscriptions.Count > 0;
        public bool HasCurrentCultureChangedHandlers => currentCultureChangedSubscriptions.Count > 0;
        public bool HasReserveRestoredHandlers => reserveRestoredSubscriptions.Count > 0;

        /// <summary>
        /// Adds the handler and returns a remotable handle whose disposal unsubscribes; the same
        /// disposable is a resource of the plug-in, so the subscription goes when the plug-in is
        /// unloaded even if it never disposes the handle. The same handler subscribed twice is
        /// called twice.
        /// </summary>
        private static IDisposable Subscribe<THandler>(ReadOptimizedConcurrentCollection<Subscription<THandler>> handlers, THandler handler, Ipc.IPluginHost plugin, string notificationName)
            where THandler : class
        {
            // The plug-in is not checked here. A null plug-in makes the Subscription constructor
            // throw before anything is added.
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            // A fresh wrapper for each call, so removal through the disposable takes out exactly
            // this registration even when the same handler is also subscribed elsewhere.
            var subscription = new Subscription<THandler>(handler, plugin);
            handlers.Add(subscription);
            // Disposable.Create runs its action only on the first Dispose. So when both the
            // plug-in and the returned handle dispose it, the subscription is removed and logged
            // once.
            var disposable = Disposable.Create(() =>
            {
                handlers.Remove(subscription);
                Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{notificationName}”");
            });
            // Registering the disposable with the plug-in ties the subscription's life to the
            // plug-in's resources.
            plugin.AddResource(disposable);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{notificationName}”");

            // The plug-in receives the handle wrapped for remoting, while the host keeps the raw
            // disposable.
            return new IxteMex.Api.Extensions.RemotableDisposable(disposable);
        }

        #endregion

        #region CallHandlers

        /// <summary>
        /// Core loop every overload ends in. Handlers run one by one in subscription order on the
        /// caller's thread; a handler that throws is logged and its subscription removed, so it is
        /// not called again for this notification. Results pass the filter (none: all kept); the
        /// loop stops after the first result that meets stopCondition.
        /// </summary>
        private static IReadOnlyCollection<TResult> CallHandlers<THandler, TResult>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Func<Subscription<THandler>, TResult> invoke,
            Func<TResult, bool> filter = null,
            Func<TResult, bool> stopCondition = null)
            where THandler : class
        {
            // subscriptions, eventName and invoke are required, while filter and stopCondition are
            // optional.
            if (subscriptions == null)
                throw new ArgumentNullException(nameof(subscriptions));
            if (eventName == null)
                throw new ArgumentNullException(nameof(eventName));
            if (invoke == null)
                throw new ArgumentNullException(nameof(invoke));

            // A fresh list per call, so results from concurrent notifications never mix.
            var results = new List<TResult>();
            foreach (var subscription in subscriptions)
            {
                try
                {
                    Log.DebugFormat("Begin calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);
                    // If invoke throws, the End log line and the filter are skipped, and control
                    // moves to the catch.
                    var result = invoke(subscription);
                    Log.DebugFormat("End calling “{0}” plugin's handler for {1}", subscription.Plugin.Name, eventName);

                    // A missing filter keeps every result, including nulls.
                    if (filter == null || filter(result))
                        results.Add(result);
                    // The stop test sees every result, whether or not the filter kept it. Later
                    // handlers are then not called at all.
                    if (stopCondition != null && stopCondition(result))
                        break;
                }
                catch (Exception e)
                {
                    // The whole exception is logged at warning level. A cancellation never reaches
                    // here, because the wrapping callers turn it into a result first.
                    Log.WarnFormat("Exception in “{0}” plugin's handler for “{1}”: {2}", subscription.Plugin.Name, eventName, e);
                    // The handler is removed from this notification's collection only. Its other
                    // subscriptions, and its resource registration with the plug-in, stay in
                    // place.
                    subscriptions.Remove(subscription);
                }
            }

            // Holds results in subscription order. It is empty when nobody is subscribed, every
            // result was filtered out, or every handler threw.
            return results;
        }

        /// <summary>Handlers with no result.</summary>
        private static void CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Action<Subscription<THandler>> invoke)
            where THandler : class
        {
            // Each action is wrapped into a function returning Unit.Default. With no filter every
            // Unit is collected, and the list is discarded.
            CallHandlers(subscriptions, eventName, subscription =>
            {
                invoke(subscription);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Runs a handler that may cancel the operation by throwing OperationCanceledException:
        /// null when it lets the operation go on, else its message (an empty message does not
        /// cancel: the callers' filter drops it).
        /// </summary>
        private static string InvokeCancellable<THandler>(Subscription<THandler> subscription, string eventName, Action invoke)
            where THandler : class
        {
            // Only OperationCanceledException is caught here. Any other exception goes up to the
            // core loop, which removes the subscription.
            try
            {
                invoke();
                return null;
            }
            catch (OperationCanceledException ex)
            {
                Log.DebugFormat("Plugin “{0}” has cancelled {1}: {2}", subscription.Plugin.Name, eventName, ex.Message);
                // A null message would read as going on. The string forms also drop an empty
                // message, while the point-of-sale form counts any non-null message as a veto.
                return ex.Message;
            }
        }

        /// <summary>
        /// The order is projected once and the same object goes to every handler. Returns the
        /// cancellation messages; empty when every handler let the operation go on.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            IBaseOrderEntity baseOrder,
            Action<Subscription<THandler>, IOrder> invoke,
            Projector projector = null)
            where THandler : class
        {
            // Returning here means the order is not projected when nobody listens.
            if (subscriptions.Count == 0)
                return Array.Empty<string>();

            // When the caller passed a projector it is used, so the order projection can share
            // state with the caller's other projections, such as item arrays.
            var order = (projector ?? new Projector()).CreateFrom(baseOrder);
            return CallHandlers(
                subscriptions,
                eventName,
                subscription => InvokeCancellable(subscription, eventName, () => invoke(subscription, order)),
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>The order id goes to the handlers as it is: no projection, no lock token.</summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Guid orderId,
            Action<Subscription<THandler>, Guid> invoke)
            where THandler : class
        {
            // Nothing is read or projected in this overload. Only the cancellation wrapping is
            // added.
            if (subscriptions.Count == 0)
                return Array.Empty<string>();

            return CallHandlers(
                subscriptions,
                eventName,
                subscription => InvokeCancellable(subscription, eventName, () => invoke(subscription, orderId)),
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Each handler gets the order as it stands after the handlers before it ran (read again
        /// for each one) and an operation service of its own plug-in for this extension point,
        /// valid under the caller's lock token for the call only.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IOrder, IOperationService> invoke,
            Projector projector = null)
            where THandler : class
        {
            // Avoids building any operation service when no handler is subscribed.
            if (subscriptions.Count == 0)
                return Array.Empty<string>();

            return CallHandlers(
                subscriptions,
                eventName,
                subscription =>
                {
                    // The operation service is created before the order is read, and disposed when
                    // this handler's call ends, including after an exception.
                    using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                    {
                        // Reading the order inside the per-handler lambda means changes made by an
                        // earlier handler through its operation service show up for the next one.
                        var apiOrder = (projector ?? new Projector()).CreateFrom(GetOrder(orderId));
                        return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiOrder, operationService));
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// The point-of-sale form: true when no handler cancelled (also with no subscriber).
        /// </summary>
        private static bool CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid orderId,
            IPointOfSale pointOfSale,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IOrder, ApiPointOfSale, IOperationService> invoke)
            where THandler : class
        {
            // With no subscriber the operation goes on.
            if (subscriptions.Count == 0)
                return true;

            // Each handler's result is true when it went on. All is true only if no kept result is
            // false. Example: three handlers where the second cancels give [true, false, true] and
            // false. A handler that throws another exception is removed and adds no result, so it
            // does not block.
            return CallHandlers(
                    subscriptions,
                    eventName,
                    subscription =>
                    {
                        using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                        {
                            // A new projector for each handler, used for both the order and the
                            // point-of-sale projections.
                            var projector = new Projector();
                            var apiOrder = projector.CreateFrom(GetOrder(orderId));
                            var apiPointOfSale = projector.CreateFrom(pointOfSale);
                            return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiOrder, apiPointOfSale, operationService)) == null;
                        }
                    })
                .All(proceed => proceed);
        }

        /// <summary>
        /// The parent and the new child order: the child may not be readable yet, then handlers get
        /// null for it.
        /// </summary>
        private static IReadOnlyCollection<string> CallHandlers<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            ExtensionPoints extensionPoints,
            Guid parentOrderId,
            Guid childOrderId,
            ILockedObjectsToken token,
            Action<Subscription<THandler>, IOrder, IOrder, IOperationService> invoke,
            Projector projector = null)
            where THandler : class
        {
            // No subscriber shortcut here. An empty collection just gives an empty list from the
            // core loop.
            return CallHandlers(
                subscriptions,
                eventName,
                subscription =>
                {
                    using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                    {
                        var apiProjector = projector ?? new Projector();
                        // The parent is read with Get, while the child is read with TryGet, which
                        // can come back null.
                        var apiParentOrder = apiProjector.CreateFrom(GetOrder(parentOrderId));
                        var childOrder = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(childOrderId);
                        // A null child goes to the handler as null instead of stopping the
                        // notification.
                        var apiChildOrder = childOrder != null ? apiProjector.CreateFrom(childOrder) : null;
                        return InvokeCancellable(subscription, eventName, () => invoke(subscription, apiParentOrder, apiChildOrder, operationService));
                    }
                },
                cancellationMessage => !string.IsNullOrEmpty(cancellationMessage));
        }

        /// <summary>
        /// Offers the event to the handlers until one returns true (handled); false when none did,
        /// all threw, or nobody is subscribed.
        /// </summary>
        private static bool CallHandlersUntilHandled<THandler>(
            ReadOptimizedConcurrentCollection<Subscription<THandler>> subscriptions,
            string eventName,
            Guid orderId,
            ExtensionPoints extensionPoints,
            ILockedObjectsToken token,
            Action<string> changeProgressBarMessage,
            Func<Subscription<THandler>, IOrder, IOperationService, IViewManager, bool> invoke)
            where THandler : class
        {
            // Filter and stop condition are both the handled flag, so the list holds at most one
            // true and SingleOrDefault gives true or false. Example: handlers answering false,
            // true, and a third never called, give [true] and true. If all answer false or throw,
            // the list is empty and the result is false.
            return CallHandlers(
                    subscriptions,
                    eventName,
                    subscription =>
                    {
                        // This overload creates a new view manager for each handler from the
                        // progress callback, and disposes it together with the operation service
                        // after that handler.
                        using (var viewManager = GetViewManagerOrNull(changeProgressBarMessage))
                        using (var operationService = new OperationService(new OperationServiceInternal(subscription.Plugin, extensionPoints, token)))
                        {
                            var apiOrder = new Projector().CreateFrom(GetOrder(orderId));
                            return invoke(subscription, apiOrder, operationService, viewManager);
                        }
                    },
                    handled => handled,
                    handled => handled)
                .SingleOrDefault();
        }

        /// <summary>
        /// Reads the order from FrontEntities with Get, as opposed to the TryGet used for a child
        /// order.
        /// </summary>
        private static IBaseOrderEntity GetOrder(Guid orderId)
        {
            return ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderId);
        }

        #endregion
    }
}
