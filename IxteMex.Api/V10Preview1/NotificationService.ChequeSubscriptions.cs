/*
 * Exposes order, cheque and payment-screen notifications through INotificationService, each as a
 * lazily created SerializableNotification built around a RemotableFunc that points at the matching
 * public SubscribeOn method. A handler given to one of these notifications ends up in that
 * SubscribeOn method, which passes it, together with the plugin field, to the same-named method on
 * provider and returns the resulting IDisposable unchanged. The nullable backing fields are all
 * this part adds to the class's state. Because the class derives from MarshalByRefObject, callers
 * in another application domain reach it through a proxy rather than a copy.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
 #pragma warning disable 618

    using System;
    using System.Collections.Generic;
    using System.Reactive.Subjects;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Cheques;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
    using JetBrains.Annotations;
    using IxteMexApiV10Preview1::IxteMex.Api.OperationContexts;
    using IxteMex.Api.V10Preview1.Extensions;
    using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
    using IxteMexApiV10Preview1::IxteMex.Api.UI;

    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    // ReSharper disable ImplicitlyCapturedClosure
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Backing fields for the notification properties below. Each stays null until its property
        /// is first read, and from then on it holds the one instance that property returns. Several
        /// event arguments travel together in one ValueTuple, so a single handler type can receive
        /// all of them.
        /// </summary>
        private INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>> beforeAddOrderItems;
        private INotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> beforeOrderBill;
        private INotification<ValueTuple<Guid, IUser, IOperationService, IViewManager>> beforeOrderBillWithOrderId;
        private INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> beforeServiceCheque;
        /// <summary>
        /// These three fields, unlike the tuple-based ones, hold notifications whose handlers are
        /// IRemotableFunc. Such a handler returns a value for each key: a ChequeExtensions or
        /// ShortenedChequeExtensions for a Guid, or a ChequeExtensions for an IDocument.
        /// </summary>
        private INotification<Guid, ChequeExtensions> billChequePrinting;
        private INotification<Guid, ShortenedChequeExtensions> cashChequePrinting;
        private INotification<IDocument, ChequeExtensions> documentInvoicePrinting;
        private INotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>> navigatingToPaymentScreen;
        private INotification<ValueTuple<IOrder, Guid[], IUser>> orderSplittedByCashRegisters;
        private INotification<ValueTuple<IOrder, Guid, IUser>> orderStorned;
        private INotification<ValueTuple<IPaymentScreenUpdatedContext, IViewManager>> paymentScreenUpdated;
        private INotification<ValueTuple<IReserve, Guid>> reserveRestored;
        private INotification<ValueTuple<IOrder, IOperationService, IViewManager>> serviceChequePrinted;

        /// <summary>
        /// This is an explicit interface implementation, so the property is reachable only through
        /// an INotificationService reference, while SubscribeOnNavigatingToPaymentScreen below
        /// stays public on the class itself.
        /// </summary>
        INotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>> INotificationService.NavigatingToPaymentScreen
        {
            // The ?? with assignment builds the notification on the first read and caches it in
            // the field, so every later read returns that same instance. The RemotableFunc wraps
            // the method group SubscribeOnNavigatingToPaymentScreen, which is the step that turns
            // a handler into an IDisposable.
            get { return navigatingToPaymentScreen ?? (navigatingToPaymentScreen = new SerializableNotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>>, IDisposable>(SubscribeOnNavigatingToPaymentScreen))); }
        }
        public IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>> handler)
        {
            // The handler goes to provider together with this service's plugin. This class keeps
            // no reference to the handler or to the returned subscription, so the caller alone
            // holds the IDisposable.
            var subject = provider.SubscribeOnNavigatingToPaymentScreen(handler, plugin);
            return subject;
        }
        INotification<ValueTuple<IPaymentScreenUpdatedContext, IViewManager>> INotificationService.PaymentScreenUpdated
        {
            // Uses the same cache-on-first-read pattern, and its payload pairs the update context
            // with the IViewManager in a two-item tuple.
            get { return paymentScreenUpdated ?? (paymentScreenUpdated = new SerializableNotification<ValueTuple<IPaymentScreenUpdatedContext, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IPaymentScreenUpdatedContext, IViewManager>>, IDisposable>(SubscribeOnPaymentScreenUpdated))); }
        }
        public IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<ValueTuple<IPaymentScreenUpdatedContext, IViewManager>> handler)
        {
            // Forwarding works as in SubscribeOnNavigatingToPaymentScreen: provider receives the
            // handler and plugin, and its IDisposable is returned as is.
            var subject = provider.SubscribeOnPaymentScreenUpdated(handler, plugin);
            return subject;
        }
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> INotificationService.BeforeServiceCheque
        {
            // The payload carries the order together with a read-only collection of
            // IOrderCookingItem, plus the operation service and view manager.
            get { return beforeServiceCheque ?? (beforeServiceCheque = new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>>, IDisposable>(SubscribeOnBeforeServiceCheque))); }
        }
        public IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> handler)
        {
            // The handler is not wrapped or filtered here, so provider sees exactly the object the
            // subscriber supplied.
            var subject = provider.SubscribeOnBeforeServiceCheque(handler, plugin);
            return subject;
        }
        INotification<ValueTuple<IOrder, IOperationService, IViewManager>> INotificationService.ServiceChequePrinted
        {
            // The payload is a three-item tuple of order, operation service and view manager,
            // created and cached like the others.
            get { return serviceChequePrinted ?? (serviceChequePrinted = new SerializableNotification<ValueTuple<IOrder, IOperationService, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>>, IDisposable>(SubscribeOnServiceChequePrinted))); }
        }
        public IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> handler)
        {
            var subject = provider.SubscribeOnServiceChequePrinted(handler, plugin);
            return subject;
        }
        INotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> INotificationService.BeforeOrderBill
        {
            // The payload includes the IUser as its second item, between the order and the
            // operation service.
            get { return beforeOrderBill ?? (beforeOrderBill = new SerializableNotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IUser, IOperationService, IViewManager>>, IDisposable>(SubscribeOnBeforeOrderBill))); }
        }
        public IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> handler)
        {
            var subject = provider.SubscribeOnBeforeOrderBill(handler, plugin);
            return subject;
        }
        /// <summary>
        /// This differs from BeforeOrderBill only in the first tuple item, which is a Guid instead
        /// of an IOrder.
        /// </summary>
        INotification<ValueTuple<Guid, IUser, IOperationService, IViewManager>> INotificationService.BeforeOrderBillWithOrderId
        {
            // Both bill notifications are cached separately, so subscribing to one does not
            // subscribe to the other.
            get { return beforeOrderBillWithOrderId ?? (beforeOrderBillWithOrderId = new SerializableNotification<ValueTuple<Guid, IUser, IOperationService, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<Guid, IUser, IOperationService, IViewManager>>, IDisposable>(SubscribeOnBeforeOrderBillWithOrderId))); }
        }
        public IDisposable SubscribeOnBeforeOrderBillWithOrderId(IRemotableAction<ValueTuple<Guid, IUser, IOperationService, IViewManager>> handler)
        {
            var subject = provider.SubscribeOnBeforeOrderBillWithOrderId(handler, plugin);
            return subject;
        }
        INotification<Guid, ChequeExtensions> INotificationService.BillChequePrinting
        {
            // Here the RemotableFunc's first type argument is IRemotableFunc<Guid,
            // ChequeExtensions>, so subscribers supply a function that returns a value instead of
            // an action.
            get { return billChequePrinting ?? (billChequePrinting = new SerializableNotification<Guid, ChequeExtensions>(new RemotableFunc<IRemotableFunc<Guid, ChequeExtensions>, IDisposable>(SubscribeOnBillChequePrinting))); }
        }
        public IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, ChequeExtensions> handler)
        {
            // Any ChequeExtensions the handler returns go back through provider, because this
            // method only forwards the handler and never calls it.
            var subject = provider.SubscribeOnBillChequePrinting(handler, plugin);
            return subject;
        }
        INotification<Guid, ShortenedChequeExtensions> INotificationService.CashChequePrinting
        {
            // This works like BillChequePrinting, but the handler returns a
            // ShortenedChequeExtensions for the Guid.
            get { return cashChequePrinting ?? (cashChequePrinting = new SerializableNotification<Guid, ShortenedChequeExtensions>(new RemotableFunc<IRemotableFunc<Guid, ShortenedChequeExtensions>, IDisposable>(SubscribeOnCashChequePrinting))); }
        }
        public IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, ShortenedChequeExtensions> handler)
        {
            // The handler type stays IRemotableFunc<Guid, ShortenedChequeExtensions> all the way
            // to provider, with no conversion here.
            var subject = provider.SubscribeOnCashChequePrinting(handler, plugin);
            return subject;
        }
        INotification<IDocument, ChequeExtensions> INotificationService.DocumentInvoicePrinting
        {
            // Here the key passed to the handler is an IDocument instead of a Guid, while the
            // result type is still ChequeExtensions.
            get { return documentInvoicePrinting ?? (documentInvoicePrinting = new SerializableNotification<IDocument, ChequeExtensions>(new RemotableFunc<IRemotableFunc<IDocument, ChequeExtensions>, IDisposable>(SubscribeOnDocumentInvoicePrinting))); }
        }
        public IDisposable SubscribeOnDocumentInvoicePrinting(IRemotableFunc<IDocument, ChequeExtensions> handler)
        {
            // As with the other cheque notifications, whatever the handler returns goes to
            // provider, not to this class.
            var subject = provider.SubscribeOnDocumentInvoicePrinting(handler, plugin);
            return subject;
        }
        INotification<ValueTuple<IOrder, Guid, IUser>> INotificationService.OrderStorned
        {
            // The payload is a three-item tuple: the order, a Guid and the user.
            get { return orderStorned ?? (orderStorned = new SerializableNotification<ValueTuple<IOrder, Guid, IUser>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, Guid, IUser>>, IDisposable>(SubscribeOnOrderStorned))); }
        }
        public IDisposable SubscribeOnOrderStorned(IRemotableAction<ValueTuple<IOrder, Guid, IUser>> handler)
        {
            // The handler and plugin are forwarded to provider's same-named method in a single
            // call.
            var subject = provider.SubscribeOnOrderStorned(handler, plugin);
            return subject;
        }
        INotification<ValueTuple<IReserve, Guid>> INotificationService.ReserveRestored
        {
            // The payload pairs an IReserve with a Guid.
            get { return reserveRestored ?? (reserveRestored = new SerializableNotification<ValueTuple<IReserve, Guid>>(new RemotableFunc<IRemotableAction<ValueTuple<IReserve, Guid>>, IDisposable>(SubscribeOnReserveRestored))); }
        }
        public IDisposable SubscribeOnReserveRestored(IRemotableAction<ValueTuple<IReserve, Guid>> handler)
        {
            var subject = provider.SubscribeOnReserveRestored(handler, plugin);
            return subject;
        }
        INotification<ValueTuple<IOrder, Guid[], IUser>> INotificationService.OrderSplittedByCashRegisters
        {
            // The payload's middle item is a Guid array, so a handler may receive several
            // identifiers in one notification.
            get { return orderSplittedByCashRegisters ?? (orderSplittedByCashRegisters = new SerializableNotification<ValueTuple<IOrder, Guid[], IUser>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, Guid[], IUser>>, IDisposable>(SubscribeOnOrderSplittedByCashRegisters))); }
        }
        public IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<ValueTuple<IOrder, Guid[], IUser>> handler)
        {
            // The array reaches the handler inside the tuple that provider delivers, and this
            // method never touches it.
            var subject = provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);
            return subject;
        }
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>> INotificationService.BeforeAddOrderItems
        {
            // This is the largest payload in this part: a six-item tuple of the order, three
            // read-only item collections (root items, compound components and modifiers), the user
            // and the view manager.
            get { return beforeAddOrderItems ?? (beforeAddOrderItems = new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>>, IDisposable>(SubscribeOnBeforeAddOrderItems))); }
        }
        public IDisposable SubscribeOnBeforeAddOrderItems(IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>> handler)
        {
            // Forwarding is the same as for every other notification, regardless of how large the
            // tuple is.
            var subject = provider.SubscribeOnBeforeAddOrderItems(handler, plugin);
            return subject;
        }
    }
    // ReSharper restore ImplicitlyCapturedClosure
}
