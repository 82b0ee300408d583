extern alias IxteMexApiV8;
#pragma warning disable CS1591
#pragma warning disable CS1587
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;
    
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
#if REPEAT_OF_NotificationService_OrderSplittedByCashRegisters // a repeat: NotificationService.OrderSplittedByCashRegisters is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// Each notification is created on first read and cached in its field, so every later read
        /// returns the same instance. The ?? check and assignment are not atomic, so two threads
        /// reading at the same time can each build one; both wrap the same subscribe method, so
        /// either instance subscribes handlers the same way.
        /// </summary>
        INotification<(IOrder order, Guid[] splitOutOrderCashRegistries, IUser currentUser)> INotificationService.OrderSplittedByCashRegisters =>
            orderSplittedByCashRegisters ?? (orderSplittedByCashRegisters = new SerializableNotification<(IOrder order, Guid[] splitOutOrderCashRegistries, IUser currentUser)>(new RemotableFunc<IRemotableAction<(IOrder order, Guid[] splitOutOrderCashRegistries, IUser currentUser)>, IDisposable>(SubscribeOnOrderSplittedByCashRegisters)));
#endif
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.OrderSplittedByCashRegisters"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnOrderSplittedByCashRegisters(IRemotableAction<(IOrder order, Guid[] splitOutOrderCashRegistries, IUser currentUser)> handler) => 
            provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);

#if REPEAT_OF_NotificationService_BeforeDeletePrintedItems // a repeat: NotificationService.BeforeDeletePrintedItems is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// Same lazy pattern as above. The payload carries both root items and modifier items, plus
        /// the deletion method, which the non-printed variant below lacks; handlers for the two
        /// events cannot share one payload type.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IDeletionMethod deletionType, IUser removedBy, IViewManager viewManager)> INotificationService.BeforeDeletePrintedItems =>
            beforeDeletePrintedItems ?? (beforeDeletePrintedItems = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IDeletionMethod deletionType, IUser removedBy, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IDeletionMethod deletionType, IUser removedBy, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDeletePrintedItems)));
#endif
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.BeforeDeletePrintedItems"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IDeletionMethod deletionType, IUser removedBy, IViewManager viewManager)> handler) => 
            provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);

        /// <summary>
        /// Counterpart of BeforeDeletePrintedItems without an IDeletionMethod. The tuple shape
        /// differs, so this needs its own field and its own subscribe method.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IUser removedBy, IViewManager viewManager)> INotificationService.BeforeDeleteNonPrintedItems =>
            beforeDeleteNonPrintedItems ?? (beforeDeleteNonPrintedItems = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IUser removedBy, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IUser removedBy, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDeleteNonPrintedItems)));
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.BeforeDeleteNonPrintedItems"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderRootItems, IReadOnlyCollection<IOrderModifierItem> orderModifierItems, IUser removedBy, IViewManager viewManager)> handler) => 
            provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);

        /// <summary>
        /// Whole-order deletion, raised before removal. The payload carries only the order, who
        /// removed it and the view manager.
        /// </summary>
        INotification<(IOrder order, IUser removedBy, IViewManager viewManager)> INotificationService.BeforeDeleteOrder =>
            beforeDeleteOrder ?? (beforeDeleteOrder = new SerializableNotification<(IOrder order, IUser removedBy, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder order, IUser removedBy, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDeleteOrder)));
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.BeforeDeleteOrder"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IOrder order, IUser removedBy, IViewManager viewManager)> handler) => 
            provider.SubscribeOnBeforeDeleteOrder(handler, plugin);

        /// <summary>
        /// Unlike the action-based events, this one takes IRemotableFunc returning bool, so each
        /// handler gives back a value to the caller. The notification type therefore has a second
        /// generic argument, bool, and the subscribe method must accept a func rather than an
        /// action.
        /// </summary>
        INotification<(string scannedString, IOrder order, IOperationService operationService, IViewManager viewManager), bool> INotificationService.OrderEditBarcodeScanned =>
            orderEditBarcodeScanned ?? (orderEditBarcodeScanned = new SerializableNotification<(string scannedString, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(new RemotableFunc<IRemotableFunc<(string scannedString, IOrder order, IOperationService operationService, IViewManager viewManager), bool>, IDisposable>(SubscribeOnOrderEditBarcodeScanned)));
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.OrderEditBarcodeScanned"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string scannedString, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler) => 
            provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);

        /// <summary>
        /// Same bool-returning shape as the barcode event, but the input is a CardInputDialogResult
        /// instead of the raw scanned string.
        /// </summary>
        INotification<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> INotificationService.OrderEditCardSlided =>
            orderEditCardSlided ?? (orderEditCardSlided = new SerializableNotification<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(new RemotableFunc<IRemotableFunc<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>, IDisposable>(SubscribeOnOrderEditCardSlided)));
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.OrderEditCardSlided"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(CardInputDialogResult cardCode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler) => 
            provider.SubscribeOnOrderEditCardSlided(handler, plugin);

        /// <summary>
        /// Handlers here return an IPointOfSale instead of bool. canDeferChequeCreation is handed
        /// to the handler alongside the order as part of the same tuple.
        /// </summary>
        INotification<(IOrder order, bool canDeferChequeCreation), IPointOfSale> INotificationService.BillChequePosResolving =>
            billChequePosResolving ?? (billChequePosResolving = new SerializableNotification<(IOrder order, bool canDeferChequeCreation), IPointOfSale>(new RemotableFunc<IRemotableFunc<(IOrder order, bool canDeferChequeCreation), IPointOfSale>, IDisposable>(SubscribeOnBillChequePosResolving)));
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.BillChequePosResolving"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<(IOrder order, bool canDeferChequeCreation), IPointOfSale> handler) => 
            provider.SubscribeOnBillChequePosResolving(handler, plugin);

        /// <summary>
        /// Raised before a cheque is made, with the payments collection passed to handlers as
        /// IReadOnlyCollection.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> INotificationService.BeforeDoCheque =>
            beforeDoCheque ?? (beforeDoCheque = new SerializableNotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDoCheque)));
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.BeforeDoCheque"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> handler) => 
            provider.SubscribeOnBeforeDoCheque(handler, plugin);

        /// <summary>
        /// Although the event concerns organization details, the payload is the order and view
        /// manager only.
        /// </summary>
        INotification<(IOrder order, IViewManager viewManager)> INotificationService.BeforeOrganizationDetailsEdited =>
            beforeOrganizationDetailsEdited ?? (beforeOrganizationDetailsEdited = new SerializableNotification<(IOrder order, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder order, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeOrganizationDetailsEdited)));
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.BeforeOrganizationDetailsEdited"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<(IOrder order, IViewManager viewManager)> handler) => 
            provider.SubscribeOnBeforeOrganizationDetailsEdited(handler, plugin);

        /// <summary>
        /// The payload carries both cultures, the current one and the new one, so a handler can
        /// compare them; CultureInfo crosses the process boundary as part of the tuple.
        /// </summary>
        INotification<(CultureInfo currentCulture, CultureInfo newCulture)> INotificationService.CurrentCultureChanged =>
            currentCultureChanged ?? (currentCultureChanged = new SerializableNotification<(CultureInfo currentCulture, CultureInfo newCulture)>(new RemotableFunc<IRemotableAction<(CultureInfo currentCulture, CultureInfo newCulture)>, IDisposable>(SubscribeOnCurrentCultureChanged)));
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.CurrentCultureChanged"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<(CultureInfo currentCulture, CultureInfo newCulture)> handler) => 
            provider.SubscribeOnCurrentCultureChanged(handler, plugin);

        /// <summary>
        /// Raised per payment item, before it is added to the order.
        /// </summary>
        INotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> INotificationService.BeforePaymentAdded =>
            beforePaymentAdded ?? (beforePaymentAdded = new SerializableNotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforePaymentAdded)));
        
        /// <summary>
        /// Подписывает обработчик handler на событие <see cref="INotificationService.BeforePaymentAdded"/>.
        /// </summary>
        /// <param name="handler">Обработчик события.</param>
        /// <returns>Объект, позволяющий отписать обработчик.</returns>
        public IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler) => 
            provider.SubscribeOnBeforePaymentAdded(handler, plugin);

        /// <summary>
        /// Lazy like the others, but the wrapped SubscribeOnChildOrderCreated method is not in this
        /// file; this partial class relies on another part of it to define that method, and the
        /// class does not compile without it.
        /// </summary>
        INotification<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)> INotificationService.ChildOrderCreated =>
            childOrderCreated ?? (childOrderCreated = new SerializableNotification<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)>(new RemotableFunc<IRemotableAction<(IOrder parentOrder, IOrder childOrder, IOperationService operationService, IViewManager viewManager)>, IDisposable>(SubscribeOnChildOrderCreated)));
    }
}
