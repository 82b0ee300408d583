/*
 * Exposes order, cheque, document and reserve notifications to plugins through the
 * INotificationService interface, using fields declared in other parts of this partial class. Each
 * explicit interface property builds a SerializableNotification on first access, caches it in a
 * matching field, and passes it the paired public Subscribe method as a delegate. That Subscribe
 * method forwards the handler, together with the class's plugin field, to provider, and returns
 * the IDisposable that provider gives back. Because the class derives from MarshalByRefObject,
 * callers in another application domain reach it through a proxy rather than a copy.
 */
using System;
using System.Collections.Generic;

using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10
{
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// The null-coalescing assignment builds the notification only when beforeOrderBill is
        /// null, so later reads return the cached instance. Only some of the constructor's tuple
        /// elements are named, but this still compiles because C# tuple element names are not part
        /// of a type's identity.
        /// </summary>
        INotification<(IOrder order, IUser diningRoomManager, IOperationService operationService, IViewManager viewManager)> INotificationService.BeforeOrderBill =>
            beforeOrderBill ?? (beforeOrderBill = new SerializableNotification<(IOrder, IUser diningRoomManager, IOperationService, IViewManager)>(SubscribeOnBeforeOrderBill));

        /// <summary>
        /// Takes an action handler because this notification yields no result, and registers it
        /// with provider under this plugin. The IDisposable comes straight from provider.
        /// </summary>
        public IDisposable SubscribeOnBeforeOrderBill(RemotableAction<(IOrder order, IUser diningRoomManager, IOperationService operationService, IViewManager viewManager)> handler)
            => provider.SubscribeOnBeforeOrderBill(handler, plugin);

        /// <summary>
        /// Cheque notifications use the two-argument notification type, where the second type
        /// argument is the handler's return type; here a Guid is mapped to ChequeExtensions.
        /// </summary>
        INotification<Guid, ChequeExtensions> INotificationService.BillChequePrinting =>
            billChequePrinting ?? (billChequePrinting = new SerializableNotification<Guid, ChequeExtensions>(SubscribeOnBillChequePrinting));

        /// <summary>
        /// This uses RemotableFunc rather than RemotableAction because the handler must return a
        /// ChequeExtensions value for the given Guid.
        /// </summary>
        public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, ChequeExtensions> handler)
            => provider.SubscribeOnBillChequePrinting(handler, plugin);

        /// <summary>
        /// Follows the same lazy pattern as the bill cheque, but the handler returns the shorter
        /// ShortenedChequeExtensions type.
        /// </summary>
        INotification<Guid, ShortenedChequeExtensions> INotificationService.CashChequePrinting =>
            cashChequePrinting ?? (cashChequePrinting = new SerializableNotification<Guid, ShortenedChequeExtensions>(SubscribeOnCashChequePrinting));

        public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, ShortenedChequeExtensions> handler)
            => provider.SubscribeOnCashChequePrinting(handler, plugin);

        /// <summary>
        /// Unlike the cheque notifications keyed by a Guid, this handler receives the IDocument
        /// itself.
        /// </summary>
        INotification<IDocument, ChequeExtensions> INotificationService.DocumentInvoicePrinting =>
            documentInvoicePrinting ?? (documentInvoicePrinting = new SerializableNotification<IDocument, ChequeExtensions>(SubscribeOnDocumentInvoicePrinting));

        public IDisposable SubscribeOnDocumentInvoicePrinting(RemotableFunc<IDocument, ChequeExtensions> handler)
            => provider.SubscribeOnDocumentInvoicePrinting(handler, plugin);

        /// <summary>
        /// Carries the order, a reserve id and the user in one named tuple, and the constructor
        /// uses the same element names.
        /// </summary>
        INotification<(IOrder order, Guid reserveId, IUser user)> INotificationService.OrderStorned =>
            orderStorned ?? (orderStorned = new SerializableNotification<(IOrder order, Guid reserveId, IUser user)>(SubscribeOnOrderStorned));

        public IDisposable SubscribeOnOrderStorned(RemotableAction<(IOrder order, Guid reserveId, IUser user)> handler)
            => provider.SubscribeOnOrderStorned(handler, plugin);

        INotification<(IReserve reserve, Guid newReserveId)> INotificationService.ReserveRestored =>
            reserveRestored ?? (reserveRestored = new SerializableNotification<(IReserve reserve, Guid newReserveId)>(SubscribeOnReserveRestored));

        public IDisposable SubscribeOnReserveRestored(RemotableAction<(IReserve reserve, Guid newReserveId)> handler)
            => provider.SubscribeOnReserveRestored(handler, plugin);

        /// <summary>
        /// The tuple holds all new order ids as a single array rather than as one value per new
        /// order.
        /// </summary>
        INotification<(IOrder order, Guid[] newOrderIds, IUser user)> INotificationService.OrderSplittedByCashRegisters =>
            orderSplittedByCashRegisters ?? (orderSplittedByCashRegisters = new SerializableNotification<(IOrder order, Guid[] newOrderIds, IUser user)>(SubscribeOnOrderSplittedByCashRegisters));

        public IDisposable SubscribeOnOrderSplittedByCashRegisters(RemotableAction<(IOrder order, Guid[] newOrderIds, IUser user)> handler)
            => provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);

        /// <summary>
        /// The property type spans two source lines. The cached instance is built with an unnamed
        /// six-element tuple, which is the same type as the named tuple declared here.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderCompoundItemComponent> compoundItemsComponents, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)>
             INotificationService.BeforeAddOrderItems =>
            beforeAddOrderItems ?? (beforeAddOrderItems = new SerializableNotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>(SubscribeOnBeforeAddOrderItems));

        public IDisposable SubscribeOnBeforeAddOrderItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderCompoundItemComponent> compoundItemsComponents, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler)
            => provider.SubscribeOnBeforeAddOrderItems(handler, plugin);

        /// <summary>
        /// This is the only deletion notification that carries an IDeletionMethod; the non-printed
        /// variant below leaves it out.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> INotificationService.BeforeDeletePrintedItems =>
            beforeDeletePrintedItems ?? (beforeDeletePrintedItems = new SerializableNotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)>(SubscribeOnBeforeDeletePrintedItems));

        public IDisposable SubscribeOnBeforeDeletePrintedItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> handler)
            => provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);

        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> INotificationService.BeforeDeleteNonPrintedItems =>
            beforeDeleteNonPrintedItems ?? (beforeDeleteNonPrintedItems = new SerializableNotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)>(SubscribeOnBeforeDeleteNonPrintedItems));

        public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> items, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler)
            => provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);

        INotification<(IOrder order, IUser user, IViewManager viewManager)> INotificationService.BeforeDeleteOrder =>
            beforeDeleteOrder ?? (beforeDeleteOrder = new SerializableNotification<(IOrder order, IUser user, IViewManager viewManager)>(SubscribeOnBeforeDeleteOrder));

        public IDisposable SubscribeOnBeforeDeleteOrder(RemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler)
            => provider.SubscribeOnBeforeDeleteOrder(handler, plugin);

        /// <summary>
        /// The barcode and card notifications return bool from the handler, while the other order
        /// notifications in this class take action handlers.
        /// </summary>
        INotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> INotificationService.OrderEditBarcodeScanned =>
            orderEditBarcodeScanned ?? (orderEditBarcodeScanned = new SerializableNotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(SubscribeOnOrderEditBarcodeScanned));

        public IDisposable SubscribeOnOrderEditBarcodeScanned(RemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler)
            => provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);

        /// <summary>
        /// Mirrors the barcode notification, with the card dialog's CardInputDialogResult in place
        /// of the barcode string.
        /// </summary>
        INotification<(CardInputDialogResult data, IOrder order, IOperationService operationService, IViewManager viewManager), bool> INotificationService.OrderEditCardSlided =>
            orderEditCardSlided ?? (orderEditCardSlided = new SerializableNotification<(CardInputDialogResult data, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(SubscribeOnOrderEditCardSlided));

        public IDisposable SubscribeOnOrderEditCardSlided(RemotableFunc<(CardInputDialogResult data, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler)
            => provider.SubscribeOnOrderEditCardSlided(handler, plugin);

        /// <summary>
        /// IPointOfSale is fully qualified because its namespace is not among the using directives.
        /// The handler maps an order and the IsClosingOrderTask flag to a point of sale.
        /// </summary>
        INotification<(IOrder Order, bool IsClosingOrderTask), IxteMex.Api.Data.Organization.IPointOfSale> INotificationService.BillChequePosResolving =>
            billChequePosResolving ?? (billChequePosResolving = new SerializableNotification<(IOrder Order, bool IsClosingOrderTask), IxteMex.Api.Data.Organization.IPointOfSale>(SubscribeOnBillChequePosResolving));

        /// <summary>
        /// Forwards in the same way as every other Subscribe method here: the handler and plugin go
        /// to provider, and its result is returned unchanged.
        /// </summary>
        public IDisposable SubscribeOnBillChequePosResolving(RemotableFunc<(IOrder Order, bool IsClosingOrderTask), IxteMex.Api.Data.Organization.IPointOfSale> handler)
            => provider.SubscribeOnBillChequePosResolving(handler, plugin);
    }
}
