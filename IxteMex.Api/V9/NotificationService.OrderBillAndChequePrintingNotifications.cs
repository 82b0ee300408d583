/*
 * Exposes order, bill, cheque and reserve notifications of the IxteMexApiV9 assembly through
 * INotificationService, with one lazily built wrapper per notification. Each explicitly
 * implemented property returns its cached SerializableNotification, creating it on first read and
 * handing it the matching public Subscribe method as a delegate bound to this instance. Each
 * Subscribe method passes the caller's handler, with the class's plugin member, to the provider
 * method of the same name and returns the IDisposable the provider gives back. Within this file
 * each cache field is written only by its own property getter. The extern alias lets the aliased
 * assembly's types be named with the IxteMexApiV9:: prefix, apart from same-named types of other
 * referenced assemblies.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;

using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Extensions;

#pragma warning disable 618

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        // The notifications' cached wrappers (V10's fields).
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderRootItem>, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV9::IxteMex.Api.Data.Security.IUser, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> beforeAddOrderItems;
        /// <summary>
        /// Holds the wrapper for BeforeDeleteNonPrintedItems and stays null until that property is
        /// first read. Tuple element names here do not affect the field's type, so this named tuple
        /// and the unnamed ones on the neighbouring fields follow the same rules.
        /// </summary>
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderRootItem> menuItems, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderModifierItem> modifiers, IxteMexApiV9::IxteMex.Api.Data.Security.IUser user, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager)> beforeDeleteNonPrintedItems;
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.Data.Security.IUser user, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager)> beforeDeleteOrder;
        /// <summary>
        /// Unlike the non-printed variant, this tuple also carries an IDeletionMethod as its fourth
        /// element, between the modifiers and the user.
        /// </summary>
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderRootItem>, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV9::IxteMex.Api.Data.Orders.IDeletionMethod, IxteMexApiV9::IxteMex.Api.Data.Security.IUser, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> beforeDeletePrintedItems;
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV9::IxteMex.Api.Data.Security.IUser, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> beforeOrderBill;
        /// <summary>
        /// Unlike the action-only notifications, this one has a result type, so its handlers return
        /// an IPointOfSale for an order and an isRefInvoice flag.
        /// </summary>
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, bool isRefInvoice), IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale> billChequePosResolving;
        /// <summary>
        /// Both cheque notifications take a Guid, but this one yields ChequeExtensions while
        /// cashChequePrinting yields ShortenedChequeExtensions, so they stay separate wrappers.
        /// </summary>
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<System.Guid, IxteMexApiV9::IxteMex.Api.Data.Documents.ChequeExtensions> billChequePrinting;
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<System.Guid, IxteMexApiV9::IxteMex.Api.Data.Orders.ShortenedChequeExtensions> cashChequePrinting;
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV9::IxteMex.Api.Data.Documents.ChequeExtensions> documentInvoicePrinting;
        /// <summary>
        /// Handlers for this and orderEditCardSlided return a bool, unlike the action
        /// notifications, which return nothing.
        /// </summary>
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(string scannedBarcode, IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.IOperationService operationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager), bool> orderEditBarcodeScanned;
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.View.CardInputDialogResult cardCode, IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.IOperationService operationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager), bool> orderEditCardSlided;
        /// <summary>
        /// Carries an array of station ids for one order, where orderStorned carries a single Guid.
        /// </summary>
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Guid[], IxteMexApiV9::IxteMex.Api.Data.Security.IUser)> orderSplittedByCashRegisters;
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Guid, IxteMexApiV9::IxteMex.Api.Data.Security.IUser)> orderStorned;
        private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve, System.Guid)> reserveRestored;
        /// <summary>
        /// Explicit implementation, so this property is reachable only through an
        /// INotificationService reference. The alias-qualified type spelled here is the same type
        /// as the short names used in the getter, resolved through the using directives.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV9::IxteMex.Api.Data.Security.IUser, IxteMexApiV9::IxteMex.Api.IOperationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> INotificationService.BeforeOrderBill
        {
            get
            {
                // On first read the field is null, so a new wrapper is assigned and returned. On
                // every later read the stored instance comes back, as long as nothing resets the
                // field. The named tuple in the constructor converts to the field's unnamed tuple
                // because conversion is by position, not by name.
                return beforeOrderBill ?? (beforeOrderBill = new SerializableNotification<(IOrder order, IUser user, IOperationService operationService, IViewManager viewManager)>(SubscribeOnBeforeOrderBill));
            }
        }
        /// <summary>
        /// Public, so it can serve as the wrapper's subscribe delegate and can also be called
        /// directly. The handler is an action, so subscribers return nothing.
        /// </summary>
        public IDisposable SubscribeOnBeforeOrderBill(RemotableAction<(IOrder order, IUser user, IOperationService operationService, IViewManager viewManager)> handler)
        {
            // Nothing is checked or wrapped here, so a null handler reaches the provider
            // unchanged. The plugin member is forwarded with every subscription.
            return provider.SubscribeOnBeforeOrderBill(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<System.Guid, IxteMexApiV9::IxteMex.Api.Data.Documents.ChequeExtensions> INotificationService.BillChequePrinting
        {
            get
            {
                // Built with two type arguments, so the wrapper carries both the Guid input and
                // the ChequeExtensions result the handler returns.
                return billChequePrinting ?? (billChequePrinting = new SerializableNotification<Guid, ChequeExtensions>(SubscribeOnBillChequePrinting));
            }
        }
        public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, ChequeExtensions> handler)
        {
            // Passes the function handler through unchanged, with the plugin member.
            return provider.SubscribeOnBillChequePrinting(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<System.Guid, IxteMexApiV9::IxteMex.Api.Data.Orders.ShortenedChequeExtensions> INotificationService.CashChequePrinting
        {
            get
            {
                // Same Guid input as BillChequePrinting but a ShortenedChequeExtensions result, so
                // it needs its own generic wrapper type.
                return cashChequePrinting ?? (cashChequePrinting = new SerializableNotification<Guid, ShortenedChequeExtensions>(SubscribeOnCashChequePrinting));
            }
        }
        public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, ShortenedChequeExtensions> handler)
        {
            // Forwards to the provider's cash-cheque subscription, keeping it separate from the
            // bill-cheque one.
            return provider.SubscribeOnCashChequePrinting(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument, IxteMexApiV9::IxteMex.Api.Data.Documents.ChequeExtensions> INotificationService.DocumentInvoicePrinting
        {
            get
            {
                // The only cheque notification keyed by an IDocument instead of a Guid. Handlers
                // return ChequeExtensions, the same result type as BillChequePrinting.
                return documentInvoicePrinting ?? (documentInvoicePrinting = new SerializableNotification<IDocument, ChequeExtensions>(SubscribeOnDocumentInvoicePrinting));
            }
        }
        public IDisposable SubscribeOnDocumentInvoicePrinting(RemotableFunc<IDocument, ChequeExtensions> handler)
        {
            // Hands the document-keyed handler to the provider with the plugin member.
            return provider.SubscribeOnDocumentInvoicePrinting(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Guid, IxteMexApiV9::IxteMex.Api.Data.Security.IUser)> INotificationService.OrderStorned
        {
            get
            {
                // The wrapper names the Guid processingStationId, while the field's tuple leaves
                // it unnamed. Both are the same (IOrder, Guid, IUser) type.
                return orderStorned ?? (orderStorned = new SerializableNotification<(IOrder order, Guid processingStationId, IUser user)>(SubscribeOnOrderStorned));
            }
        }
        public IDisposable SubscribeOnOrderStorned(RemotableAction<(IOrder order, Guid processingStationId, IUser user)> handler)
        {
            // Action handler, so whatever the provider does after the notification gets no value
            // back from subscribers.
            return provider.SubscribeOnOrderStorned(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve, System.Guid)> INotificationService.ReserveRestored
        {
            get
            {
                // Element names reserve and station exist only on this side. The interface and
                // field see an unnamed (IReserve, Guid).
                return reserveRestored ?? (reserveRestored = new SerializableNotification<(IReserve reserve, Guid station)>(SubscribeOnReserveRestored));
            }
        }
        public IDisposable SubscribeOnReserveRestored(RemotableAction<(IReserve reserve, Guid station)> handler)
        {
            // Forwards the reserve handler with the plugin member and returns the provider's
            // IDisposable as is.
            return provider.SubscribeOnReserveRestored(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Guid[], IxteMexApiV9::IxteMex.Api.Data.Security.IUser)> INotificationService.OrderSplittedByCashRegisters
        {
            get
            {
                // stationIds is an array, so a handler can receive any number of station ids for
                // the order, including none if the provider sends an empty array.
                return orderSplittedByCashRegisters ?? (orderSplittedByCashRegisters = new SerializableNotification<(IOrder order, Guid[] stationIds, IUser user)>(SubscribeOnOrderSplittedByCashRegisters));
            }
        }
        public IDisposable SubscribeOnOrderSplittedByCashRegisters(RemotableAction<(IOrder order, Guid[] stationIds, IUser user)> handler)
        {
            // Forwards the split handler to the provider unchanged.
            return provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderRootItem>, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent>, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV9::IxteMex.Api.Data.Security.IUser, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> INotificationService.BeforeAddOrderItems
        {
            get
            {
                // Six elements in a fixed order: order, root items, compound item components,
                // modifiers, user, view manager. Because tuple conversion is positional, this
                // order has to match the field and interface declarations element by element. The
                // compound components are the only element not present in the delete
                // notifications.
                return beforeAddOrderItems ?? (beforeAddOrderItems = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderCompoundItemComponent> compoundMenuItemsChildren, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)>(SubscribeOnBeforeAddOrderItems));
            }
        }
        public IDisposable SubscribeOnBeforeAddOrderItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderCompoundItemComponent> compoundMenuItemsChildren, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler)
        {
            // Passes the six-element action handler with the plugin member.
            return provider.SubscribeOnBeforeAddOrderItems(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderRootItem>, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderModifierItem>, IxteMexApiV9::IxteMex.Api.Data.Orders.IDeletionMethod, IxteMexApiV9::IxteMex.Api.Data.Security.IUser, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> INotificationService.BeforeDeletePrintedItems
        {
            get
            {
                // Keeps the IDeletionMethod as the fourth element, matching the field's positional
                // layout.
                return beforeDeletePrintedItems ?? (beforeDeletePrintedItems = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)>(SubscribeOnBeforeDeletePrintedItems));
            }
        }
        public IDisposable SubscribeOnBeforeDeletePrintedItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> handler)
        {
            // Forwards the printed-items handler to the provider.
            return provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderRootItem> menuItems, System.Collections.Generic.IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderModifierItem> modifiers, IxteMexApiV9::IxteMex.Api.Data.Security.IUser user, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager)> INotificationService.BeforeDeleteNonPrintedItems
        {
            get
            {
                // The same shape as the printed-items wrapper without the deletion method, five
                // elements in all.
                return beforeDeleteNonPrintedItems ?? (beforeDeleteNonPrintedItems = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)>(SubscribeOnBeforeDeleteNonPrintedItems));
            }
        }
        public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> menuItems, IReadOnlyCollection<IOrderModifierItem> modifiers, IUser user, IViewManager viewManager)> handler)
        {
            // Forwards the non-printed-items handler, kept separate from the printed-items
            // subscription.
            return provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.Data.Security.IUser user, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager)> INotificationService.BeforeDeleteOrder
        {
            get
            {
                // The smallest of the before-action tuples, carrying only the order, user and view
                // manager.
                return beforeDeleteOrder ?? (beforeDeleteOrder = new SerializableNotification<(IOrder order, IUser user, IViewManager viewManager)>(SubscribeOnBeforeDeleteOrder));
            }
        }
        public IDisposable SubscribeOnBeforeDeleteOrder(RemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler)
        {
            // Forwards the order-deletion handler with the plugin member.
            return provider.SubscribeOnBeforeDeleteOrder(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(string scannedBarcode, IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.IOperationService operationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager), bool> INotificationService.OrderEditBarcodeScanned
        {
            get
            {
                // Two type arguments, so the wrapper carries the four-element input and the bool
                // that handlers return.
                return orderEditBarcodeScanned ?? (orderEditBarcodeScanned = new SerializableNotification<(string scannedBarcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(SubscribeOnOrderEditBarcodeScanned));
            }
        }
        public IDisposable SubscribeOnOrderEditBarcodeScanned(RemotableFunc<(string scannedBarcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler)
        {
            // Passes the bool-returning handler to the provider unchanged.
            return provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.View.CardInputDialogResult cardCode, IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.IOperationService operationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager), bool> INotificationService.OrderEditCardSlided
        {
            get
            {
                // The same layout as the barcode notification, except that the first element is a
                // CardInputDialogResult instead of the scanned string.
                return orderEditCardSlided ?? (orderEditCardSlided = new SerializableNotification<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(SubscribeOnOrderEditCardSlided));
            }
        }
        public IDisposable SubscribeOnOrderEditCardSlided(RemotableFunc<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler)
        {
            // Forwards the card handler with the plugin member.
            return provider.SubscribeOnOrderEditCardSlided(handler, plugin);
        }
        IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, bool isRefInvoice), IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale> INotificationService.BillChequePosResolving
        {
            get
            {
                // Input is the order with an isRefInvoice flag, and handlers return the
                // IPointOfSale. Like the other getters, the first read stores the wrapper and
                // later reads reuse it.
                return billChequePosResolving ?? (billChequePosResolving = new SerializableNotification<(IOrder order, bool isRefInvoice), IPointOfSale>(SubscribeOnBillChequePosResolving));
            }
        }
        public IDisposable SubscribeOnBillChequePosResolving(RemotableFunc<(IOrder order, bool isRefInvoice), IPointOfSale> handler)
        {
            // Forwards the point-of-sale handler to the provider and returns the provider's
            // IDisposable unchanged.
            return provider.SubscribeOnBillChequePosResolving(handler, plugin);
        }
    }
}
