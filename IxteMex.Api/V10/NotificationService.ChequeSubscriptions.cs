/*
 * Hands plugin code subscription objects for order, cheque, reserve and item-editing events. Each
 * event follows one pattern: a private field caches an INotification, an explicit
 * INotificationService property builds it on first read, and a public SubscribeOn method forwards
 * the plugin's handler to the provider together with the plugin field. The cached object is a
 * SerializableNotification whose only input is a RemotableFunc around that SubscribeOn method, so
 * a subscription made through it comes back to this service and then to the provider. Because the
 * class derives from MarshalByRefObject, callers in another AppDomain reach it through a proxy
 * rather than a copy.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10 {
    /// <summary>
    /// Сервис подписки на уведомления (AppDomain).
    /// </summary>
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
        /// <summary>
        /// Cache for the BeforeServiceCheque wrapper; it stays null until the property is first
        /// read and then holds that one instance.
        /// </summary>
        private INotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IxteMex.Api.UI.IViewManager)> beforeServiceCheque;
        /// <summary>
        /// The ?? assignment builds the wrapper on the first read and returns the stored instance
        /// on later reads, so every reader gets the same object bound to
        /// SubscribeOnBeforeServiceCheque.
        /// </summary>
        INotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IxteMex.Api.UI.IViewManager)> INotificationService.BeforeServiceCheque => beforeServiceCheque ?? (beforeServiceCheque = new V10.Extensions.SerializableNotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IxteMex.Api.UI.IViewManager)>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnBeforeServiceCheque)));
        /// <summary>
        /// Handlers here are actions: they receive the order, its cooking items, an operation
        /// service and a view manager, and return nothing to the provider.
        /// </summary>
        public IDisposable SubscribeOnBeforeServiceCheque(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IxteMex.Api.UI.IViewManager)> handler) {
            // The plugin field is passed with every handler so the provider can tell which plugin
            // subscribed; the IDisposable is the provider's own object, returned unchanged.
            return provider.SubscribeOnBeforeServiceCheque(handler, plugin);
        }
        /// <summary>
        /// Cache for the ServiceChequePrinted wrapper, filled on the first read of the property
        /// below.
        /// </summary>
        private INotification<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)> serviceChequePrinted;
        INotification<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)> INotificationService.ServiceChequePrinted => serviceChequePrinted ?? (serviceChequePrinted = new V10.Extensions.SerializableNotification<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnServiceChequePrinted)));
        /// <summary>
        /// Same forwarding as SubscribeOnBeforeServiceCheque, but the payload has no cooking-item
        /// collection.
        /// </summary>
        public IDisposable SubscribeOnServiceChequePrinted(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IOperationService, IxteMex.Api.UI.IViewManager)> handler) {
            return provider.SubscribeOnServiceChequePrinted(handler, plugin);
        }
        /// <summary>
        /// Cache for BeforeOrderBill, whose payload carries the order object and a user as well as
        /// the operation and view services.
        /// </summary>
        private INotification<(IOrder, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> beforeOrderBill;
        INotification<(IOrder, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> INotificationService.BeforeOrderBill => beforeOrderBill ?? (beforeOrderBill = new V10.Extensions.SerializableNotification<(IOrder, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnBeforeOrderBill)));
        public IDisposable SubscribeOnBeforeOrderBill(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> handler) {
            return provider.SubscribeOnBeforeOrderBill(handler, plugin);
        }
        /// <summary>
        /// Cache for BeforeOrderBillWithOrderId, which differs from BeforeOrderBill only in passing
        /// the order as a Guid instead of an IOrder.
        /// </summary>
        private INotification<(Guid, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> beforeOrderBillWithOrderId;
        /// <summary>
        /// The expression is split over two lines but is the same build-once pattern as the other
        /// properties.
        /// </summary>
        INotification<(Guid, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> INotificationService.BeforeOrderBillWithOrderId => beforeOrderBillWithOrderId ??
                                                                                                                                                        (beforeOrderBillWithOrderId = new V10.Extensions.SerializableNotification<(Guid, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableAction<(Guid, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnBeforeOrderBillWithOrderId)));
        /// <summary>
        /// Forwards to the provider's matching method with the plugin field, like the other
        /// SubscribeOn methods.
        /// </summary>
        public IDisposable SubscribeOnBeforeOrderBillWithOrderId(IxteMex.Api.RemotingHelpers.IRemotableAction<(Guid, IxteMex.Api.Data.Security.IUser, IOperationService, IxteMex.Api.UI.IViewManager)> handler) {
            return provider.SubscribeOnBeforeOrderBillWithOrderId(handler, plugin);
        }
        /// <summary>
        /// First of the notifications whose handler returns a value: INotification has a second
        /// type argument for the result type.
        /// </summary>
        private INotification<Guid, IxteMex.Api.Data.Cheques.ChequeExtensions> billChequePrinting;
        /// <summary>
        /// The RemotableFunc here wraps a subscribe method that takes an IRemotableFunc, not an
        /// IRemotableAction, so the wrapper deals in handlers that answer the event.
        /// </summary>
        INotification<Guid, IxteMex.Api.Data.Cheques.ChequeExtensions> INotificationService.BillChequePrinting => billChequePrinting ?? (billChequePrinting = new V10.Extensions.SerializableNotification<Guid, IxteMex.Api.Data.Cheques.ChequeExtensions>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, IxteMex.Api.Data.Cheques.ChequeExtensions>, IDisposable>(SubscribeOnBillChequePrinting)));
        /// <summary>
        /// A handler gets a Guid and returns ChequeExtensions to the provider; the pairing of input
        /// and result type is fixed by the generic arguments, so changing one means changing the
        /// field, property and this method together.
        /// </summary>
        public IDisposable SubscribeOnBillChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, IxteMex.Api.Data.Cheques.ChequeExtensions> handler) {
            return provider.SubscribeOnBillChequePrinting(handler, plugin);
        }
        /// <summary>
        /// Cash-cheque counterpart of billChequePrinting; its handlers return
        /// ShortenedChequeExtensions rather than ChequeExtensions.
        /// </summary>
        private INotification<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> cashChequePrinting;
        INotification<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> INotificationService.CashChequePrinting => cashChequePrinting ?? (cashChequePrinting = new V10.Extensions.SerializableNotification<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions>, IDisposable>(SubscribeOnCashChequePrinting)));
        /// <summary>
        /// Forwards the value-returning handler and the plugin field to the provider.
        /// </summary>
        public IDisposable SubscribeOnCashChequePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<Guid, IxteMex.Api.Data.Cheques.ShortenedChequeExtensions> handler) {
            return provider.SubscribeOnCashChequePrinting(handler, plugin);
        }
        /// <summary>
        /// Cache for DocumentInvoicePrinting, whose handlers take an IDocument instead of a Guid
        /// and return ChequeExtensions.
        /// </summary>
        private INotification<IxteMex.Api.Data.Documents.IDocument, IxteMex.Api.Data.Cheques.ChequeExtensions> documentInvoicePrinting;

        /// <summary>
        /// Written as a block-bodied getter, but it builds and caches the wrapper exactly as the
        /// expression-bodied properties do.
        /// </summary>
        INotification<IxteMex.Api.Data.Documents.IDocument, IxteMex.Api.Data.Cheques.ChequeExtensions> INotificationService.DocumentInvoicePrinting {
            get {
                return documentInvoicePrinting ??
                       (documentInvoicePrinting =
                           new V10.Extensions.SerializableNotification<IxteMex.Api.Data.Documents.IDocument, IxteMex.Api.Data.Cheques.ChequeExtensions>(
                               new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableFunc<IxteMex.Api.Data.Documents.IDocument, IxteMex.Api.Data.Cheques.ChequeExtensions>, IDisposable>(
                                   SubscribeOnDocumentInvoicePrinting)));
            }
        }

        /// <summary>
        /// Forwards the document handler to the provider; the result type matches
        /// billChequePrinting, so both events produce the same kind of cheque extension.
        /// </summary>
        public IDisposable SubscribeOnDocumentInvoicePrinting(IxteMex.Api.RemotingHelpers.IRemotableFunc<IxteMex.Api.Data.Documents.IDocument, IxteMex.Api.Data.Cheques.ChequeExtensions> handler) {
            return provider.SubscribeOnDocumentInvoicePrinting(handler, plugin);
        }
        /// <summary>
        /// Cache for OrderStorned; the payload pairs the order with a Guid and a user.
        /// </summary>
        private INotification<(IOrder, Guid, IxteMex.Api.Data.Security.IUser)> orderStorned;

        INotification<(IOrder, Guid, IxteMex.Api.Data.Security.IUser)> INotificationService.OrderStorned
        {
            get
            {
                // Builds the wrapper once and stores it in orderStorned, so later reads return the
                // same object.
                return orderStorned ??
                       (orderStorned = new V10.Extensions.SerializableNotification<(IOrder, Guid, IxteMex.Api.Data.Security.IUser)>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, Guid, IxteMex.Api.Data.Security.IUser)>, IDisposable>(SubscribeOnOrderStorned)));
            }
        }

        /// <summary>
        /// Action handler: it receives the tuple and returns nothing.
        /// </summary>
        public IDisposable SubscribeOnOrderStorned(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, Guid, IxteMex.Api.Data.Security.IUser)> handler)
        {
            return provider.SubscribeOnOrderStorned(handler, plugin);
        }
        
        /// <summary>
        /// Cache for ReserveRestored, whose payload is a reserve and a Guid.
        /// </summary>
        private INotification<(IxteMex.Api.Data.Brd.IReserve, Guid)> reserveRestored;

        INotification<(IxteMex.Api.Data.Brd.IReserve, Guid)> INotificationService.ReserveRestored
        {
            get
            {
                // Same build-once pattern, bound to SubscribeOnReserveRestored.
                return reserveRestored ??
                       (reserveRestored =
                           new V10.Extensions.SerializableNotification<(IxteMex.Api.Data.Brd.IReserve, Guid)>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMex.Api.Data.Brd.IReserve, Guid)>, IDisposable>(SubscribeOnReserveRestored)));
            }
        }

        /// <summary>
        /// Passes the handler and the plugin field to the provider and returns its IDisposable.
        /// </summary>
        public IDisposable SubscribeOnReserveRestored(IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMex.Api.Data.Brd.IReserve, Guid)> handler)
        {
            return provider.SubscribeOnReserveRestored(handler, plugin);
        }

        /// <summary>
        /// Cache for OrderSplittedByCashRegisters; the payload includes a Guid array, so handlers
        /// get any number of ids in one call.
        /// </summary>
        private INotification<(IOrder, Guid[], IxteMex.Api.Data.Security.IUser)> orderSplittedByCashRegisters;
        INotification<(IOrder, Guid[], IxteMex.Api.Data.Security.IUser)> INotificationService.OrderSplittedByCashRegisters {
            // The getter body sits on one line yet keeps the same null check and single assignment
            // as the others.
            get { return orderSplittedByCashRegisters ?? (orderSplittedByCashRegisters =
                        new V10.Extensions.SerializableNotification<(IOrder, Guid[], IxteMex.Api.Data.Security.IUser)>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, Guid[], IxteMex.Api.Data.Security.IUser)>, IDisposable>(SubscribeOnOrderSplittedByCashRegisters))); }
        }

        /// <summary>
        /// Forwards to the provider like the other action subscriptions.
        /// </summary>
        public IDisposable SubscribeOnOrderSplittedByCashRegisters(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, Guid[], IxteMex.Api.Data.Security.IUser)> handler) {
            return provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);
        }

        /// <summary>
        /// Cache for BeforeAddOrderItems; its six-part tuple splits the items being added into root
        /// items, compound components and modifiers.
        /// </summary>
        private INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> beforeAddOrderItems;
        /// <summary>
        /// The tuple type is repeated in the field, property, wrapper and subscribe method, so a
        /// change to the payload has to be made in all four places.
        /// </summary>
        INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> INotificationService.BeforeAddOrderItems =>
            beforeAddOrderItems ?? (beforeAddOrderItems = new V10.Extensions.SerializableNotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)>(new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnBeforeAddOrderItems)));
        /// <summary>
        /// Handlers receive the order, the three item collections, the user and a view manager.
        /// </summary>
        public IDisposable SubscribeOnBeforeAddOrderItems(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> handler) {
            return provider.SubscribeOnBeforeAddOrderItems(handler, plugin);
        }

        /// <summary>
        /// Cache for BeforeDeletePrintedItems, whose payload carries an IDeletionMethod alongside
        /// the root items and modifiers.
        /// </summary>
        private INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Orders.IDeletionMethod, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> beforeDeletePrintedItems;
        INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Orders.IDeletionMethod, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> INotificationService.BeforeDeletePrintedItems
        {
            get
            {
                // The generic arguments span several lines but name the same six-part tuple as the
                // field, and the wrapper is bound to SubscribeOnBeforeDeletePrintedItems.
                return beforeDeletePrintedItems ?? (beforeDeletePrintedItems =
                    new V10.Extensions.SerializableNotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>,
                        IxteMex.Api.Data.Orders.IDeletionMethod, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)>(
                        new IxteMex.Api.RemotingHelpers.RemotableFunc<IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>,
                            IxteMex.Api.Data.Orders.IDeletionMethod, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)>, IDisposable>(SubscribeOnBeforeDeletePrintedItems)));
            }
        }

        /// <summary>
        /// Last of the subscribe methods here; it forwards the handler and the plugin field to the
        /// provider.
        /// </summary>
        public IDisposable SubscribeOnBeforeDeletePrintedItems(IxteMex.Api.RemotingHelpers.IRemotableAction<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Orders.IDeletionMethod, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> handler)
        {
            return provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);
        }
    

        // The wrappers of the other notifications, built on the first read of their property
        // as the ones above.
        private INotification<IDictionary<string, string>, IReadOnlyCollection<string>> beforeCustomDataClear;
        /// <summary>
        /// Same payload shape as beforeDeletePrintedItems but without an IDeletionMethod.
        /// </summary>
        private INotification<(IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> beforeDeleteNonPrintedItems;
        /// <summary>
        /// Payload: order, user and view manager.
        /// </summary>
        private INotification<(IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Security.IUser, IxteMex.Api.UI.IViewManager)> beforeDeleteOrder;
        /// <summary>
        /// Payload includes the payment items along with the order.
        /// </summary>
        private INotification<(IxteMex.Api.Data.Orders.IOrder, IReadOnlyCollection<IxteMex.Api.Data.Payments.IPaymentItem>, IOperationService, IxteMex.Api.UI.IViewManager)> beforeDoCheque;
        private INotification<(IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.UI.IViewManager)> beforeOrganizationDetailsEdited;
        private INotification<(IxteMex.Api.Data.Payments.IPaymentItem, IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.UI.IViewManager)> beforePaymentAdded;
        /// <summary>
        /// A value-returning notification: the handler gets an order and a bool and returns an
        /// IPointOfSale.
        /// </summary>
        private INotification<(IxteMex.Api.Data.Orders.IOrder, bool), IxteMex.Api.Data.Organization.IPointOfSale> billChequePosResolving;
        /// <summary>
        /// Handlers get the scan arguments and return a bool.
        /// </summary>
        private INotification<IxteMex.Api.Data.Device.CardScannedEventArgs, bool> cardScanned;
        /// <summary>
        /// VoidValue as the type argument means these handlers receive no data of their own.
        /// </summary>
        private INotification<VoidValue> cardScanning;
        /// <summary>
        /// Like cardScanning, the payload is VoidValue.
        /// </summary>
        private INotification<VoidValue> cardScanningFailed;
        /// <summary>
        /// The tuple carries two IOrder values plus the operation and view services.
        /// </summary>
        private INotification<(IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager)> childOrderCreated;
        /// <summary>
        /// Payload is a pair of CultureInfo values.
        /// </summary>
        private INotification<(System.Globalization.CultureInfo, System.Globalization.CultureInfo)> currentCultureChanged;
        /// <summary>
        /// Handlers receive a string with the order and services, and return a bool.
        /// </summary>
        private INotification<(string, IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager), bool> orderEditBarcodeScanned;
        /// <summary>
        /// Same result type as orderEditBarcodeScanned, but the first tuple item is a
        /// CardInputDialogResult instead of a string.
        /// </summary>
        private INotification<(IxteMex.Api.Data.View.CardInputDialogResult, IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager), bool> orderEditCardSlided;
        /// <summary>
        /// The only payload here typed on IDeliveryOrder rather than IOrder.
        /// </summary>
        private INotification<(IDeliveryOrder, IxteMex.Api.UI.IViewManager)> beforeDeliverySend;
        /// <summary>
        /// Note the tuple order: view manager before operation service, unlike most payloads above.
        /// </summary>
        private INotification<(IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.UI.IViewManager, IOperationService)> beforeProceedOrderPayment;
        /// <summary>
        /// Shares its payload type with cafeSessionOpening.
        /// </summary>
        private INotification<(IReceiptPrinter, IxteMex.Api.UI.IViewManager)> cafeSessionClosing;
        private INotification<(IReceiptPrinter, IxteMex.Api.UI.IViewManager)> cafeSessionOpening;
        /// <summary>
        /// Handlers get a Guid and a bool and return a bool.
        /// </summary>
        private INotification<(Guid, bool), bool> confirmEInvoiceNumberProcessed;
        /// <summary>
        /// Handlers return a GetEInvoiceNumberResult for a Guid and a view manager.
        /// </summary>
        private INotification<(Guid, IxteMex.Api.UI.IViewManager), IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult> getEInvoiceNumber;
        /// <summary>
        /// Five-part payload ending with an operation context object.
        /// </summary>
        private INotification<(IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, IxteMex.Api.UI.IViewManager, IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext)> navigatingToPaymentScreen;
        /// <summary>
        /// The inner collection pairs a Guid with a decimal for each entry, between two plain
        /// Guids.
        /// </summary>
        private INotification<(Guid, IReadOnlyCollection<(Guid, decimal)>, Guid)> partialOrderItemsRemovalTypeSelected;
        /// <summary>
        /// Payload is an update context and a view manager.
        /// </summary>
        private INotification<(IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IxteMex.Api.UI.IViewManager)> paymentScreenUpdated;
        /// <summary>
        /// Payload is just two Guids.
        /// </summary>
        private INotification<(Guid, Guid)> removalTypeSelected;
    }
}
