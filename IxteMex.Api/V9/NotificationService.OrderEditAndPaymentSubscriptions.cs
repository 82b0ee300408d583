extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Globalization;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Extensions;
using System.Diagnostics.CodeAnalysis;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    #pragma warning disable 1573 // Warning about missing doc
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
#if REPEAT_OF_NotificationService_BeforeDeleteNonPrintedItems // a repeat: NotificationService.BeforeDeleteNonPrintedItems is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
        /// <summary>
        /// Occurs before deleting non-printed items from current order.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> selectedRootItems, IReadOnlyCollection<IOrderModifierItem> selectedModifierItems, IUser user, IViewManager viewManager)> INotificationService.BeforeDeleteNonPrintedItems
        {
            // Created on the first read and cached in the backing field, so every later read hands
            // out the same notification instance. The `??` check and the assignment are not
            // locked, so two threads reading at once can each build one and the last write wins.
            // Subscriptions still reach the provider through the bound method either way.
            get { return beforeDeleteNonPrintedItems ?? (beforeDeleteNonPrintedItems = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> selectedRootItems, IReadOnlyCollection<IOrderModifierItem> selectedModifierItems, IUser user, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> selectedRootItems, IReadOnlyCollection<IOrderModifierItem> selectedModifierItems, IUser user, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDeleteNonPrintedItems))); }
        }
#endif

        /// <summary>
        /// Occurs before deleting non-printed items from current order.
        /// </summary>
        public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> selectedRootItems, IReadOnlyCollection<IOrderModifierItem> selectedModifierItems, IUser user, IViewManager viewManager)> handler)
        {
            // Every subscription goes through the shared provider together with this instance's
            // plugin, so the provider can tell which add-in each handler belongs to. The returned
            // IDisposable is the only handle for unsubscribing.
            return provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);
        }

#if REPEAT_OF_NotificationService_BeforeDeleteOrder // a repeat: NotificationService.BeforeDeleteOrder is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
        /// <summary>
        /// Uses the same lazy caching pattern as the other notifications. The handler is an action,
        /// so subscribers are informed but return nothing to the caller.
        /// </summary>
        INotification<(IOrder order, IUser user, IViewManager viewManager)> INotificationService.BeforeDeleteOrder
        {
            get { return beforeDeleteOrder ?? (beforeDeleteOrder = new SerializableNotification<(IOrder order, IUser user, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDeleteOrder))); }
        }
#endif

        /// <summary>
        /// Disposing the returned object ends the subscription held by the provider for this
        /// plugin.
        /// </summary>
        public IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforeDeleteOrder(handler, plugin);
        }

#if REPEAT_OF_NotificationService_OrderEditBarcodeScanned // a repeat: NotificationService.OrderEditBarcodeScanned is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
        /// <summary>
        /// Unlike the action-based notifications, this handler is a function returning bool. The
        /// provider receives every subscriber's result, and how it combines those results is
        /// decided there.
        /// </summary>
        INotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> INotificationService.OrderEditBarcodeScanned
        {
            // The RemotableFunc wraps the subscribe method itself, so a subscriber in another
            // process calls back into this MarshalByRefObject. The handler is not copied into the
            // notification.
            get { return orderEditBarcodeScanned ?? (orderEditBarcodeScanned = new SerializableNotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(new RemotableFunc<IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>, IDisposable>(SubscribeOnOrderEditBarcodeScanned))); }
        }
#endif

        /// <summary>
        /// The handler must return a bool for each scanned barcode it receives.
        /// </summary>
        public IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler)
        {
            return provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);
        }

#if REPEAT_OF_NotificationService_OrderEditCardSlided // a repeat: NotificationService.OrderEditCardSlided is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
        /// <summary>
        /// Follows the same bool-returning shape as the barcode notification, carrying the card
        /// input dialog result instead of a barcode string.
        /// </summary>
        INotification<(CardInputDialogResult cardResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> INotificationService.OrderEditCardSlided
        {
            get { return orderEditCardSlided ?? (orderEditCardSlided = new SerializableNotification<(CardInputDialogResult cardResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(new RemotableFunc<IRemotableFunc<(CardInputDialogResult cardResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool>, IDisposable>(SubscribeOnOrderEditCardSlided))); }
        }
#endif

        /// <summary>
        /// Forwards the card handler to the provider tagged with this plugin.
        /// </summary>
        public IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(CardInputDialogResult cardResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler)
        {
            return provider.SubscribeOnOrderEditCardSlided(handler, plugin);
        }

#if REPEAT_OF_NotificationService_BillChequePosResolving // a repeat: NotificationService.BillChequePosResolving is built in NotificationService.OrderBillAndChequePrintingNotifications.cs
        /// <summary>
        /// The handler returns an IPointOfSale for the order. The isChequeOperation flag in the
        /// payload distinguishes a cheque operation from a bill.
        /// </summary>
        INotification<(IOrder order, bool isChequeOperation), IPointOfSale> INotificationService.BillChequePosResolving
        {
            get { return billChequePosResolving ?? (billChequePosResolving = new SerializableNotification<(IOrder order, bool isChequeOperation), IPointOfSale>(new RemotableFunc<IRemotableFunc<(IOrder order, bool isChequeOperation), IPointOfSale>, IDisposable>(SubscribeOnBillChequePosResolving))); }
        }
#endif

        /// <summary>
        /// How a result from this handler is used, including a null one, is decided by the
        /// provider.
        /// </summary>
        public IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<(IOrder order, bool isChequeOperation), IPointOfSale> handler)
        {
            return provider.SubscribeOnBillChequePosResolving(handler, plugin);
        }

#if REPEAT_OF_NotificationService_BeforeDoCheque // a repeat: NotificationService.BeforeDoCheque is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// Payment items are handed over as a read-only collection, so handlers cannot add or
        /// remove entries through this payload.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)> INotificationService.BeforeDoCheque
        {
            get { return beforeDoCheque ?? (beforeDoCheque = new SerializableNotification<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDoCheque))); }
        }
#endif

        /// <summary>
        /// Forwards the subscription and returns the provider's subscription handle.
        /// </summary>
        public IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> paymentItems, IOperationService operationService, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforeDoCheque(handler, plugin);
        }

#if REPEAT_OF_NotificationService_BeforeOrganizationDetailsEdited // a repeat: NotificationService.BeforeOrganizationDetailsEdited is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// The payload carries only the order and the view manager, with no operation service.
        /// </summary>
        INotification<(IOrder order, IViewManager viewManager)> INotificationService.BeforeOrganizationDetailsEdited
        {
            get { return beforeOrganizationDetailsEdited ?? (beforeOrganizationDetailsEdited = new SerializableNotification<(IOrder order, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder order, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeOrganizationDetailsEdited))); }
        }
#endif

        /// <summary>
        /// Forwards the subscription to the provider for this plugin.
        /// </summary>
        public IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<(IOrder order, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforeOrganizationDetailsEdited(handler, plugin);
        }

#if REPEAT_OF_NotificationService_CurrentCultureChanged // a repeat: NotificationService.CurrentCultureChanged is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// Occurs after front-office culture has been changed.
        /// </summary>
        INotification<(CultureInfo oldCulture, CultureInfo newCulture)> INotificationService.CurrentCultureChanged
        {
            // Payload carries both the previous and the new culture, so handlers can compare the
            // two without keeping their own copy.
            get { return currentCultureChanged ?? (currentCultureChanged = new SerializableNotification<(CultureInfo oldCulture, CultureInfo newCulture)>(new RemotableFunc<IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)>, IDisposable>(SubscribeOnCurrentCultureChanged))); }
        }
#endif

        /// <summary>
        /// Occurs after front-office culture has been changed.
        /// </summary>
        public IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)> handler)
        {
            // Forwards the culture subscription to the provider.
            return provider.SubscribeOnCurrentCultureChanged(handler, plugin);
        }

#if REPEAT_OF_NotificationService_BeforePaymentAdded // a repeat: NotificationService.BeforePaymentAdded is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// Action-based, so the handler receives the payment item, its order and the view manager
        /// and returns nothing.
        /// </summary>
        INotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> INotificationService.BeforePaymentAdded
        {
            get { return beforePaymentAdded ?? (beforePaymentAdded = new SerializableNotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforePaymentAdded))); }
        }
#endif

        /// <summary>
        /// Forwards the subscription to the provider.
        /// </summary>
        public IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforePaymentAdded(handler, plugin);
        }

#if REPEAT_OF_NotificationService_ChildOrderCreated // a repeat: NotificationService.ChildOrderCreated is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// Payload carries both the parent and the child order, so a handler sees both ends of the
        /// relation.
        /// </summary>
        INotification<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> INotificationService.ChildOrderCreated
        {
            // Lazily created and cached in the same way as the other notifications.
            get { return childOrderCreated ?? (childOrderCreated = new SerializableNotification<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)>, IDisposable>(SubscribeOnChildOrderCreated))); }
        }
#endif

        /// <summary>
        /// Forwards the subscription to the provider.
        /// </summary>
        public IDisposable SubscribeOnChildOrderCreated(IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnChildOrderCreated(handler, plugin);
        }

#if REPEAT_OF_NotificationService_BeforeCustomDataClear // a repeat: NotificationService.BeforeCustomDataClear is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// This payload is a bare dictionary rather than a tuple. The handler returns a read-only
        /// collection of strings for the provider to act on.
        /// </summary>
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> INotificationService.BeforeCustomDataClear
        {
            get { return beforeCustomDataClear ?? (beforeCustomDataClear = new SerializableNotification<IDictionary<string, string>, IReadOnlyCollection<string>>(new RemotableFunc<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>, IDisposable>(SubscribeOnBeforeCustomDataClear))); }
        }
#endif

        /// <summary>
        /// Forwards the subscription to the provider for this plugin.
        /// </summary>
        public IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler)
        {
            return provider.SubscribeOnBeforeCustomDataClear(handler, plugin);
        }

#if REPEAT_OF_NotificationService_BeforeProceedOrderPayment // a repeat: NotificationService.BeforeProceedOrderPayment is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// In this tuple the view manager comes before the operation service, which is the reverse
        /// of the other notifications, so positional use must follow this order.
        /// </summary>
        INotification<(IOrder order, IViewManager viewManager, IOperationService operationService)> INotificationService.BeforeProceedOrderPayment
        {
            get { return beforeProceedOrderPayment ?? (beforeProceedOrderPayment = new SerializableNotification<(IOrder order, IViewManager viewManager, IOperationService operationService)>(new RemotableFunc<IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)>, IDisposable>(SubscribeOnBeforeProceedOrderPayment))); }
        }
#endif

        /// <summary>
        /// Forwards the subscription to the provider.
        /// </summary>
        public IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<(IOrder order, IViewManager viewManager, IOperationService operationService)> handler)
        {
            return provider.SubscribeOnBeforeProceedOrderPayment(handler, plugin);
        }

#if REPEAT_OF_NotificationService_GetEInvoiceNumber // a repeat: NotificationService.GetEInvoiceNumber is built in NotificationService.PaymentAndCustomDataNotifications.cs
        /// <summary>
        /// The order is passed only by its Guid, not as an IOrder. The handler returns a
        /// GetEInvoiceNumberResult.
        /// </summary>
        INotification<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult> INotificationService.GetEInvoiceNumber
        {
            get { return getEInvoiceNumber ?? (getEInvoiceNumber = new SerializableNotification<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult>(new RemotableFunc<IRemotableFunc<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult>, IDisposable>(SubscribeOnGetEInvoiceNumber))); }
        }
#endif

        /// <summary>
        /// Forwards the subscription to the provider tagged with this plugin.
        /// </summary>
        public IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<(Guid orderId, IViewManager viewManager), GetEInvoiceNumberResult> handler)
        {
            return provider.SubscribeOnGetEInvoiceNumber(handler, plugin);
        }
    }
    #pragma warning restore 1573
}
