/*
 * Exposes host events to a plugin as typed notification objects, each created on first read of its
 * interface property and then kept in a field. Each wrapper is built from the method group of a
 * public Subscribe method in this class, so subscribing through the wrapper and calling the method
 * directly take the same path. Every Subscribe method shown passes the caller's handler together
 * with the plugin field to provider and returns the IDisposable that provider gives back. Handlers
 * typed as RemotableFunc return a value to the host, while RemotableAction handlers only receive
 * the payload.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview7.Extensions;

namespace IxteMex.Api.V9Preview7
{
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Unlike most subscriptions here, the handler is a function: it receives an IDocument and
        /// must return a ChequeExtensions value, so the plugin supplies a result for each document
        /// rather than only observing it.
        /// </summary>
        [NotNull]
        public IDisposable SubscribeOnDocumentInvoicePrinting([NotNull] RemotableFunc<IDocument, ChequeExtensions> handler)
        {
            // The plugin field goes along with every handler passed to provider. The returned
            // object is provider's own, not a wrapper made in this class.
            return provider.SubscribeOnDocumentInvoicePrinting(handler, plugin);
        }
        /// <summary>
        /// The ?? pattern builds the SerializableNotification only while the field is still null
        /// and then stores it, so later reads of OrderStorned return that same instance. The
        /// ValueTuple&lt;IOrder, Guid, IUser&gt; type argument drops the element names but matches
        /// the interface's named tuple position by position, which is all the conversion needs.
        /// </summary>
        INotification<(IOrder Order, Guid StornReason, IUser User)> INotificationService.OrderStorned => orderStorned ?? (orderStorned = new SerializableNotification<ValueTuple<IOrder, Guid, IUser>>(SubscribeOnOrderStorned));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnOrderStorned([NotNull] RemotableAction<(IOrder Order, Guid StornReason, IUser User)> handler)
        {
            return provider.SubscribeOnOrderStorned(handler, plugin);
        }
        /// <summary>
        /// Same lazy caching as OrderStorned. The payload pairs the reserve with a Guid in the
        /// CancelReason position, and the wrapper is bound to SubscribeOnReserveRestored below.
        /// </summary>
        INotification<(IReserve Reserve, Guid CancelReason)> INotificationService.ReserveRestored => reserveRestored ?? (reserveRestored = new SerializableNotification<ValueTuple<IReserve, Guid>>(SubscribeOnReserveRestored));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnReserveRestored([NotNull] RemotableAction<(IReserve Reserve, Guid CancelReason)> handler)
        {
            return provider.SubscribeOnReserveRestored(handler, plugin);
        }
        /// <summary>
        /// Nothing in this class inspects the payload, including the ChequeOwnerIds array; the
        /// tuple goes from provider to the handler as provider delivers it.
        /// </summary>
        INotification<(IOrder Order, Guid[] ChequeOwnerIds, IUser User)> INotificationService.OrderSplittedByCashRegisters => orderSplittedByCashRegisters ?? (orderSplittedByCashRegisters = new SerializableNotification<ValueTuple<IOrder, Guid[], IUser>>(SubscribeOnOrderSplittedByCashRegisters));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnOrderSplittedByCashRegisters([NotNull] RemotableAction<(IOrder Order, Guid[] ChequeOwnerIds, IUser User)> handler)
        {
            return provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);
        }
        /// <summary>
        /// Six-element payload. The ValueTuple type arguments must stay in the same order as the
        /// named tuple in the interface, because tuple conversion matches elements by position, not
        /// by name.
        /// </summary>
        INotification<(IOrder Order, IReadOnlyCollection<IOrderRootItem> RootItems, IReadOnlyCollection<IOrderCompoundItemComponent> ComponentItems, IReadOnlyCollection<IOrderModifierItem> ModifierItems, IUser User, IViewManager ViewManager)> INotificationService.BeforeAddOrderItems => beforeAddOrderItems ?? (beforeAddOrderItems = new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderCompoundItemComponent>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>>(SubscribeOnBeforeAddOrderItems));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnBeforeAddOrderItems([NotNull] RemotableAction<(IOrder Order, IReadOnlyCollection<IOrderRootItem> RootItems, IReadOnlyCollection<IOrderCompoundItemComponent> ComponentItems, IReadOnlyCollection<IOrderModifierItem> ModifierItems, IUser User, IViewManager ViewManager)> handler)
        {
            return provider.SubscribeOnBeforeAddOrderItems(handler, plugin);
        }
        /// <summary>
        /// Compared with the non-printed variant below, this payload has an extra IDeletionMethod
        /// element between the modifier items and the user.
        /// </summary>
        INotification<(IOrder Order, IReadOnlyCollection<IOrderRootItem> RootItems, IReadOnlyCollection<IOrderModifierItem> ModifierItems, IDeletionMethod DeletionMethod, IUser User, IViewManager ViewManager)> INotificationService.BeforeDeletePrintedItems => beforeDeletePrintedItems ?? (beforeDeletePrintedItems = new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>>(SubscribeOnBeforeDeletePrintedItems));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnBeforeDeletePrintedItems([NotNull] RemotableAction<(IOrder Order, IReadOnlyCollection<IOrderRootItem> RootItems, IReadOnlyCollection<IOrderModifierItem> ModifierItems, IDeletionMethod DeletionMethod, IUser User, IViewManager ViewManager)> handler)
        {
            return provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);
        }
        /// <summary>
        /// Same element order as the printed-items notification, but without the deletion method.
        /// </summary>
        INotification<(IOrder Order, IReadOnlyCollection<IOrderRootItem> RootItems, IReadOnlyCollection<IOrderModifierItem> ModifierItems, IUser User, IViewManager ViewManager)> INotificationService.BeforeDeleteNonPrintedItems => beforeDeleteNonPrintedItems ?? (beforeDeleteNonPrintedItems = new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>>(SubscribeOnBeforeDeleteNonPrintedItems));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnBeforeDeleteNonPrintedItems([NotNull] RemotableAction<(IOrder Order, IReadOnlyCollection<IOrderRootItem> RootItems, IReadOnlyCollection<IOrderModifierItem> ModifierItems, IUser User, IViewManager ViewManager)> handler)
        {
            return provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);
        }
        /// <summary>
        /// The property and its Subscribe method are paired: the wrapper is constructed from the
        /// SubscribeOnBeforeDeleteOrder method group, so changing that method's handler type breaks
        /// this property at compile time.
        /// </summary>
        INotification<(IOrder Order, IUser User, IViewManager ViewManager)> INotificationService.BeforeDeleteOrder => beforeDeleteOrder ?? (beforeDeleteOrder = new SerializableNotification<ValueTuple<IOrder, IUser, IViewManager>>(SubscribeOnBeforeDeleteOrder));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnBeforeDeleteOrder([NotNull] RemotableAction<(IOrder Order, IUser User, IViewManager ViewManager)> handler)
        {
            return provider.SubscribeOnBeforeDeleteOrder(handler, plugin);
        }
        /// <summary>
        /// This uses the two-type-argument SerializableNotification, whose second argument is the
        /// handler's return type, here bool. The tuple is written with element names instead of
        /// ValueTuple, which gives the same type.
        /// </summary>
        INotification<(string BarcodeRawValue, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool> INotificationService.OrderEditBarcodeScanned => orderEditBarcodeScanned ?? (orderEditBarcodeScanned = new SerializableNotification<(string BarcodeRawValue, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool>(SubscribeOnOrderEditBarcodeScanned));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnOrderEditBarcodeScanned([NotNull] RemotableFunc<(string BarcodeRawValue, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool> handler)
        {
            return provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);
        }
        /// <summary>
        /// Same shape as the barcode notification, except that the first element is a
        /// CardInputDialogResult. The handler is again a RemotableFunc returning bool.
        /// </summary>
        INotification<(CardInputDialogResult Card, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool> INotificationService.OrderEditCardSlided => orderEditCardSlided ?? (orderEditCardSlided = new SerializableNotification<(CardInputDialogResult Card, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool>(SubscribeOnOrderEditCardSlided));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnOrderEditCardSlided([NotNull] RemotableFunc<(CardInputDialogResult Card, IOrder Order, IOperationService OperationService, IViewManager ViewManager), bool> handler)
        {
            return provider.SubscribeOnOrderEditCardSlided(handler, plugin);
        }
        /// <summary>
        /// The second type argument, IPointOfSale, must equal the result type of the RemotableFunc
        /// taken by SubscribeOnBillChequePosResolving, or the method group will not convert to the
        /// wrapper's constructor argument.
        /// </summary>
        INotification<(IOrder Order, bool IsPayment), IPointOfSale> INotificationService.BillChequePosResolving => billChequePosResolving ?? (billChequePosResolving = new SerializableNotification<ValueTuple<IOrder, bool>, IPointOfSale>(SubscribeOnBillChequePosResolving));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnBillChequePosResolving([NotNull] RemotableFunc<(IOrder Order, bool IsPayment), IPointOfSale> handler)
        {
            return provider.SubscribeOnBillChequePosResolving(handler, plugin);
        }
        /// <summary>
        /// This handler is an action, so it returns nothing to the host. The payments arrive as an
        /// IReadOnlyCollection next to the order.
        /// </summary>
        INotification<(IOrder Order, IReadOnlyCollection<IPaymentItem> Payments, IOperationService OperationService, IViewManager ViewManager)> INotificationService.BeforeDoCheque => beforeDoCheque ?? (beforeDoCheque = new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager>>(SubscribeOnBeforeDoCheque));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnBeforeDoCheque([NotNull] RemotableAction<(IOrder Order, IReadOnlyCollection<IPaymentItem> Payments, IOperationService OperationService, IViewManager ViewManager)> handler)
        {
            return provider.SubscribeOnBeforeDoCheque(handler, plugin);
        }
        /// <summary>
        /// Two-element payload of the order and the view manager, cached like the others.
        /// </summary>
        INotification<(IOrder Order, IViewManager ViewManager)> INotificationService.BeforeOrganizationDetailsEdited => beforeOrganizationDetailsEdited ?? (beforeOrganizationDetailsEdited = new SerializableNotification<ValueTuple<IOrder, IViewManager>>(SubscribeOnBeforeOrganizationDetailsEdited));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnBeforeOrganizationDetailsEdited([NotNull] RemotableAction<(IOrder Order, IViewManager ViewManager)> handler)
        {
            return provider.SubscribeOnBeforeOrganizationDetailsEdited(handler, plugin);
        }
        /// <summary>
        /// The pair is ordered with the old culture first and the new culture second. The named
        /// tuple syntax here is the same type as ValueTuple&lt;CultureInfo, CultureInfo&gt;.
        /// </summary>
        INotification<(CultureInfo OldCulture, CultureInfo NewCulture)> INotificationService.CurrentCultureChanged => currentCultureChanged ?? (currentCultureChanged = new SerializableNotification<(CultureInfo OldCulture, CultureInfo NewCulture)>(SubscribeOnCurrentCultureChanged));
        [PublicAPI, NotNull]
        public IDisposable SubscribeOnCurrentCultureChanged([NotNull] RemotableAction<(CultureInfo OldCulture, CultureInfo NewCulture)> handler)
        {
            return provider.SubscribeOnCurrentCultureChanged(handler, plugin);
        }
        /// <summary>
        /// Same lazy caching: the wrapper is bound to the SubscribeOnBeforePaymentAdded method
        /// group, with an action-shaped payload of payment, order and view manager in that order.
        /// </summary>
        INotification<(IPaymentItem Payment, IOrder Order, IViewManager ViewManager)> INotificationService.BeforePaymentAdded => beforePaymentAdded ?? (beforePaymentAdded = new SerializableNotification<ValueTuple<IPaymentItem, IOrder, IViewManager>>(SubscribeOnBeforePaymentAdded));
    }
}
