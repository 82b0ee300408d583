/*
 * Exposes a plugin's notification subscriptions across a remoting boundary: each explicit
 * INotificationService property builds its notification object on first read, caches it in a
 * field, and returns the same object afterwards. Every notification wraps a RemotableFunc that
 * calls the matching public Subscribe method. That method forwards the handler, together with this
 * instance's plugin, to the provider and hands back the provider's IDisposable unchanged.
 * Payload-only events take an IRemotableAction over a ValueTuple, while the three cheque and
 * invoice printing events take an IRemotableFunc, so the handler returns extension data for a Guid
 * or document.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using UI = IxteMexApiV10::IxteMex.Api.UI;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using INotificationService = IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Each of these fields stays null until its matching interface property is first read;
        /// after that the property keeps returning the stored instance. Resetting a field to null
        /// makes the next read build a fresh notification.
        /// </summary>
        private Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, UI::IViewManager, IxteMexApiV10::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>> navigatingToPaymentScreen;
        private Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, UI::IViewManager>> paymentScreenUpdated;
        private Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>, IOperationService, UI::IViewManager>> beforeServiceCheque;
        private Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, UI::IViewManager>> serviceChequePrinted;
        private Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager>> beforeOrderBill;
        /// <summary>
        /// Same shape as beforeOrderBill, but the first tuple element is a Guid rather than an
        /// IOrder. This lets the Guid and the IOrder forms be subscribed to independently.
        /// </summary>
        private Extensions.SerializableNotification<ValueTuple<Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager>> beforeOrderBillWithOrderId;
        /// <summary>
        /// The two-type form of SerializableNotification pairs an input type with a result type.
        /// For this field the handler receives a Guid and produces ChequeExtensions, instead of
        /// only consuming a tuple.
        /// </summary>
        private Extensions.SerializableNotification<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions> billChequePrinting;
        private Extensions.SerializableNotification<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> cashChequePrinting;
        /// <summary>
        /// Same input-to-result shape as billChequePrinting, but the input is an IDocument rather
        /// than a Guid.
        /// </summary>
        private Extensions.SerializableNotification<IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions> documentInvoicePrinting;
        /// <summary>
        /// Payload-only notification whose tuple carries an IOrder, a Guid and an IUser; nothing in
        /// this class reads or checks the tuple values.
        /// </summary>
        private Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser>> orderStorned;
        private Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve, Guid>> reserveRestored;
        /// <summary>
        /// The Guid array in this tuple is handed through as given, so its length and contents are
        /// decided entirely by whoever raises the event.
        /// </summary>
        private Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid[], IxteMexApiV10::IxteMex.Api.Data.Security.IUser>> orderSplittedByCashRegisters;
        /// <summary>
        /// The largest payload here: an order, three read-only collections of root,
        /// compound-component and modifier items, the user and a view manager. All of them must
        /// match the interface's element order exactly.
        /// </summary>
        private Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, UI::IViewManager>> beforeAddOrderItems;

        /// <summary>
        /// Explicit implementation, so this property is reachable only through an
        /// INotificationService reference and not through the class type. The tuple's type
        /// arguments must match the interface declaration element for element, or the class will
        /// not compile.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, UI::IViewManager, IxteMexApiV10::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>> INotificationService.NavigatingToPaymentScreen
        {
            get
            {
                // The null-coalescing assignment builds the notification only when the field is
                // null and returns the stored one otherwise. The method group
                // SubscribeOnNavigatingToPaymentScreen becomes the RemotableFunc that turns a
                // handler into an IDisposable subscription.
                return this.navigatingToPaymentScreen ?? (this.navigatingToPaymentScreen = new Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, UI::IViewManager, IxteMexApiV10::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>>(new RemotableFunc<IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, UI::IViewManager, IxteMexApiV10::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>>, IDisposable>(SubscribeOnNavigatingToPaymentScreen)));
            }
        }

        /// <summary>
        /// Public so the RemotableFunc built in the getter can bind to it as a method group.
        /// Callers can also use it directly to subscribe without going through the cached
        /// notification.
        /// </summary>
        public IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, UI::IViewManager, IxteMexApiV10::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>> handler)
        {
            // The plugin reference is added here, so the handler itself never has to say which
            // plugin owns it. No argument is checked, and a null handler reaches the provider as
            // it is.
            return this.provider.SubscribeOnNavigatingToPaymentScreen(handler, this.plugin);
        }

        /// <summary>
        /// Follows the same lazy pattern as NavigatingToPaymentScreen, with a two-element payload
        /// of an update context and a view manager.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV10::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, UI::IViewManager>> INotificationService.PaymentScreenUpdated
        {
            get
            {
                return this.paymentScreenUpdated ?? (this.paymentScreenUpdated = new Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, UI::IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, UI::IViewManager>>, IDisposable>(SubscribeOnPaymentScreenUpdated)));
            }
        }

        public IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, UI::IViewManager>> handler)
        {
            return this.provider.SubscribeOnPaymentScreenUpdated(handler, this.plugin);
        }

        /// <summary>
        /// The payload here includes a read-only collection of cooking items next to the order. The
        /// provider decides which items fill it, since this class only passes the subscription
        /// through.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>, IOperationService, UI::IViewManager>> INotificationService.BeforeServiceCheque
        {
            get
            {
                // Same lazy construction; the RemotableFunc type arguments must repeat the full
                // tuple type, because the generic signature is not inferred from the method group.
                return this.beforeServiceCheque ?? (this.beforeServiceCheque = new Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>, IOperationService, UI::IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>, IOperationService, UI::IViewManager>>, IDisposable>(SubscribeOnBeforeServiceCheque)));
            }
        }

        public IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>, IOperationService, UI::IViewManager>> handler)
        {
            return this.provider.SubscribeOnBeforeServiceCheque(handler, this.plugin);
        }

        /// <summary>
        /// Three-element payload of the order, the operation service and the view manager, with no
        /// user or item data.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, UI::IViewManager>> INotificationService.ServiceChequePrinted
        {
            get
            {
                return this.serviceChequePrinted ?? (this.serviceChequePrinted = new Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, UI::IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, UI::IViewManager>>, IDisposable>(SubscribeOnServiceChequePrinted)));
            }
        }

        public IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, UI::IViewManager>> handler)
        {
            return this.provider.SubscribeOnServiceChequePrinted(handler, this.plugin);
        }

        /// <summary>
        /// Pairs the order with an IUser; BeforeOrderBillWithOrderId further down carries a Guid in
        /// the first position instead.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager >> INotificationService.BeforeOrderBill
        {
            get
            {
                return this.beforeOrderBill ?? (this.beforeOrderBill = new Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager>>, IDisposable>(SubscribeOnBeforeOrderBill)));
            }
        }

        public IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager>> handler)
        {
            return this.provider.SubscribeOnBeforeOrderBill(handler, this.plugin);
        }

        /// <summary>
        /// A separate notification from BeforeOrderBill with its own cache field. A handler
        /// subscribed to one is never added to the other by this class.
        /// </summary>
        INotification<ValueTuple<Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager>> INotificationService.BeforeOrderBillWithOrderId
        {
            get
            {
                return this.beforeOrderBillWithOrderId ?? (this.beforeOrderBillWithOrderId = new Extensions.SerializableNotification<ValueTuple<Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager>>, IDisposable>(SubscribeOnBeforeOrderBillWithOrderId)));
            }
        }

        public IDisposable SubscribeOnBeforeOrderBillWithOrderId(IRemotableAction<ValueTuple<Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, IOperationService, UI::IViewManager>> handler)
        {
            return this.provider.SubscribeOnBeforeOrderBillWithOrderId(handler, this.plugin);
        }

        /// <summary>
        /// Unlike the tuple-based properties above, this one is built on the two-type
        /// SerializableNotification. A subscriber therefore supplies a function from Guid to
        /// ChequeExtensions.
        /// </summary>
        INotification<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions> INotificationService.BillChequePrinting
        {
            get
            {
                // The RemotableFunc here wraps an IRemotableFunc handler rather than an
                // IRemotableAction, but it still returns an IDisposable from the provider.
                return this.billChequePrinting ?? (this.billChequePrinting = new Extensions.SerializableNotification<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>(new RemotableFunc<IRemotableFunc<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>, IDisposable>(SubscribeOnBillChequePrinting)));
            }
        }

        /// <summary>
        /// Forwards the result-producing handler to the provider. How returned ChequeExtensions
        /// from several subscribers are used is up to the provider, not this method.
        /// </summary>
        public IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions> handler)
        {
            return this.provider.SubscribeOnBillChequePrinting(handler, this.plugin);
        }

        /// <summary>
        /// Mirrors BillChequePrinting, but the handler returns ShortenedChequeExtensions, so the
        /// two printing events cannot share one handler type.
        /// </summary>
        INotification<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> INotificationService.CashChequePrinting
        {
            get
            {
                return this.cashChequePrinting ?? (this.cashChequePrinting = new Extensions.SerializableNotification<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions>(new RemotableFunc<IRemotableFunc<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions>, IDisposable>(SubscribeOnCashChequePrinting)));
            }
        }

        public IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, IxteMexApiV10::IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> handler)
        {
            return this.provider.SubscribeOnCashChequePrinting(handler, this.plugin);
        }

        /// <summary>
        /// Input is an IDocument rather than a Guid, and the result type is ChequeExtensions, the
        /// same as for BillChequePrinting.
        /// </summary>
        INotification<IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions> INotificationService.DocumentInvoicePrinting
        {
            get
            {
                // Lazy construction as above, using the two-type notification keyed on IDocument.
                return this.documentInvoicePrinting ?? (this.documentInvoicePrinting = new Extensions.SerializableNotification<IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>(new RemotableFunc<IRemotableFunc<IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions>, IDisposable>(SubscribeOnDocumentInvoicePrinting)));
            }
        }

        public IDisposable SubscribeOnDocumentInvoicePrinting(IRemotableFunc<IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV10::IxteMex.Api.Data.Cheques.ChequeExtensions> handler)
        {
            return this.provider.SubscribeOnDocumentInvoicePrinting(handler, this.plugin);
        }

        /// <summary>
        /// Back to the payload-only pattern: the handler returns nothing and only observes the
        /// order, Guid and user.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser>> INotificationService.OrderStorned
        {
            get
            {
                return this.orderStorned ?? (this.orderStorned = new Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser>>(new RemotableFunc<IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser>>, IDisposable>(SubscribeOnOrderStorned)));
            }
        }

        /// <summary>
        /// Forwards to the provider with the plugin added; the returned IDisposable is passed back
        /// without being wrapped or tracked here.
        /// </summary>
        public IDisposable SubscribeOnOrderStorned(IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid, IxteMexApiV10::IxteMex.Api.Data.Security.IUser>> handler)
        {
            return this.provider.SubscribeOnOrderStorned(handler, this.plugin);
        }

        /// <summary>
        /// Two-element tuple of an IReserve and a Guid, built lazily like the other action-based
        /// notifications.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve, Guid>> INotificationService.ReserveRestored
        {
            get
            {
                return this.reserveRestored ?? (this.reserveRestored = new Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve, Guid>>(new RemotableFunc<IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve, Guid>>, IDisposable>(SubscribeOnReserveRestored)));
            }
        }

        /// <summary>
        /// Same one-line delegation as every Subscribe method in this class. Neither the handler
        /// nor the provider's result is checked.
        /// </summary>
        public IDisposable SubscribeOnReserveRestored(IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve, Guid>> handler)
        {
            return this.provider.SubscribeOnReserveRestored(handler, this.plugin);
        }

        /// <summary>
        /// The Guid array element is a reference type inside the tuple, so a handler gets the array
        /// as handed over by whoever raises the notification.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid[], IxteMexApiV10::IxteMex.Api.Data.Security.IUser>> INotificationService.OrderSplittedByCashRegisters
        {
            get
            {
                return this.orderSplittedByCashRegisters ?? (this.orderSplittedByCashRegisters = new Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid[], IxteMexApiV10::IxteMex.Api.Data.Security.IUser>>(new RemotableFunc<IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid[], IxteMexApiV10::IxteMex.Api.Data.Security.IUser>>, IDisposable>(SubscribeOnOrderSplittedByCashRegisters)));
            }
        }

        public IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, Guid[], IxteMexApiV10::IxteMex.Api.Data.Security.IUser>> handler)
        {
            return this.provider.SubscribeOnOrderSplittedByCashRegisters(handler, this.plugin);
        }

        /// <summary>
        /// Six-element tuple, one short of the seven-element ValueTuple limit before a nested rest
        /// tuple would be needed. Adding another element would change the generic shape on both the
        /// interface and here.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, UI::IViewManager>> INotificationService.BeforeAddOrderItems
        {
            get
            {
                // Same null-coalescing cache; the type arguments repeat the six-element tuple in
                // full for both the notification and the RemotableFunc.
                return this.beforeAddOrderItems ?? (this.beforeAddOrderItems = new Extensions.SerializableNotification<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, UI::IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, UI::IViewManager>>, IDisposable>(SubscribeOnBeforeAddOrderItems)));
            }
        }

        /// <summary>
        /// Final delegation in this set: the handler and this instance's plugin go to the provider,
        /// and its IDisposable is returned to the caller.
        /// </summary>
        public IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>, IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, UI::IViewManager>> handler)
        {
            return this.provider.SubscribeOnBeforeAddOrderItems(handler, this.plugin);
        }
    }
}
