/*
 * Exposes thirteen notifications through the INotificationService interface, each built on first
 * read and tied to one of the class's public Subscribe methods. Every explicit interface property
 * reads its backing field and, if that field is null, wraps its Subscribe method in a
 * RemotableFunc, wraps that in a SerializableNotification, stores it and returns it, so later
 * reads return the stored object. Subscribing through a notification lands in the matching
 * Subscribe method, which passes the handler and the plugin field to provider and returns the
 * IDisposable that provider gives back. Notifications with IRemotableAction handlers only deliver
 * a payload, while those with IRemotableFunc handlers also take a result typed by the second type
 * argument.
 */
extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Backing fields for the lazily built notifications: each starts null and is assigned by
        /// the getter of its own interface property, so none of them should be read directly in
        /// place of that property.
        /// </summary>
        private INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IUser user, IViewManager viewManager)> beforeDeleteNonPrintedItems;
        private INotification<(IOrder order, IUser user, IViewManager viewManager)> beforeDeleteOrder;
        private INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> beforeDeletePrintedItems;
        private INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> beforeDoCheque;
        private INotification<(IOrder order, IViewManager viewManager)> beforeOrganizationDetailsEdited;
        private INotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> beforePaymentAdded;
        /// <summary>
        /// The second type argument means subscribers are IRemotableFunc handlers that return an
        /// IPointOfSale for the given order and pre-cheque flag, instead of handlers that return
        /// nothing.
        /// </summary>
        private INotification<(IOrder order, bool isPreCheque), IPointOfSale> billChequePosResolving;
        /// <summary>
        /// Handlers of this notification return a bool and receive a CardScannedEventArgs rather
        /// than a tuple.
        /// </summary>
        private INotification<CardScannedEventArgs, bool> cardScanned;
        /// <summary>
        /// VoidValue as the payload means these two notifications hand their handlers no data; they
        /// still need separate fields because each is bound to a different Subscribe method.
        /// </summary>
        private INotification<VoidValue> cardScanning;
        private INotification<VoidValue> cardScanningFailed;
        private INotification<(CultureInfo oldCulture, CultureInfo currentCulture)> currentCultureChanged;
        /// <summary>
        /// Both order-edit input notifications take bool-returning handlers, unlike the
        /// before-delete and before-payment ones.
        /// </summary>
        private INotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> orderEditBarcodeScanned;
        private INotification<(CardInputDialogResult cardInputDialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> orderEditCardSlided;

        /// <summary>
        /// Implemented explicitly, so this notification is reachable only through an
        /// INotificationService reference; the public SubscribeOnBeforeDeletePrintedItems method
        /// below is the direct route to the same provider call.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> INotificationService.BeforeDeletePrintedItems
        {
            get
            {
                // Reading into a local first lets the null check and the return use one value;
                // after the first assignment every later read takes the cached object and skips
                // construction.
                var result = beforeDeletePrintedItems;
                if (result == null)
                {
                    // The RemotableFunc is built from a method group, so calling Subscribe on the
                    // returned notification invokes SubscribeOnBeforeDeletePrintedItems on this
                    // instance with the handler it was given.
                    result = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)>(
                        new RemotableFunc<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDeletePrintedItems));
                    // Storing the result is what makes later reads return this same notification
                    // object instead of a new wrapper around the same subscribe method.
                    beforeDeletePrintedItems = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие удаления печатавшихся позиций из заказа.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnBeforeDeletePrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IDeletionMethod deletionMethod, IUser user, IViewManager viewManager)> handler) =>
            provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);

        /// <summary>
        /// Same lazy pattern as BeforeDeletePrintedItems, with a tuple that has no IDeletionMethod
        /// element, so handlers for the two deletion notifications cannot be swapped.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IUser user, IViewManager viewManager)> INotificationService.BeforeDeleteNonPrintedItems
        {
            get
            {
                var result = beforeDeleteNonPrintedItems;
                if (result == null)
                {
                    // The tuple type here must match the one in
                    // SubscribeOnBeforeDeleteNonPrintedItems exactly, otherwise the method group
                    // would not convert to the RemotableFunc's delegate type.
                    result = new SerializableNotification<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IUser user, IViewManager viewManager)>(
                        new RemotableFunc<IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IUser user, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDeleteNonPrintedItems));
                    beforeDeleteNonPrintedItems = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие удаления непечатавшихся позиций из заказа.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(IRemotableAction<(IOrder order, IReadOnlyCollection<IOrderRootItem> orderItems, IReadOnlyCollection<IOrderModifierItem> modificators, IUser user, IViewManager viewManager)> handler) =>
            provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);

        /// <summary>
        /// Lazily built notification whose payload is the order, the user and the view manager.
        /// </summary>
        INotification<(IOrder order, IUser user, IViewManager viewManager)> INotificationService.BeforeDeleteOrder
        {
            get
            {
                var result = beforeDeleteOrder;
                if (result == null)
                {
                    // The tuple element names are left off here; C# treats tuple names as erased,
                    // so this type is identical to the named tuple in the property and field types
                    // and the assignment compiles.
                    result = new SerializableNotification<(IOrder, IUser, IViewManager)>(
                        new RemotableFunc<IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDeleteOrder));
                    beforeDeleteOrder = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие удаления заказа.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<(IOrder order, IUser user, IViewManager viewManager)> handler) =>
            provider.SubscribeOnBeforeDeleteOrder(handler, plugin);

        /// <summary>
        /// First of two payload-free notifications; its getter follows the same null-check, build,
        /// store and return sequence as the others.
        /// </summary>
        INotification<VoidValue> INotificationService.CardScanning
        {
            get
            {
                var result = cardScanning;
                if (result == null)
                {
                    // SerializableNotification is given the VoidValue type alone, matching the
                    // IRemotableAction<VoidValue> handler accepted by SubscribeOnCardScanning.
                    result = new SerializableNotification<VoidValue>(
                        new RemotableFunc<IRemotableAction<VoidValue>, IDisposable>(SubscribeOnCardScanning));
                    cardScanning = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие начала сканирования карты.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler) =>
            provider.SubscribeOnCardScanning(handler, plugin);

        /// <summary>
        /// Mirrors CardScanning but caches into cardScanningFailed and binds
        /// SubscribeOnCardScanningFailed, so the two notifications never share subscribers even
        /// though their types are the same.
        /// </summary>
        INotification<VoidValue> INotificationService.CardScanningFailed
        {
            get
            {
                var result = cardScanningFailed;
                if (result == null)
                {
                    // A distinct object from the one CardScanning builds, even though both have
                    // the type SerializableNotification<VoidValue>.
                    result = new SerializableNotification<VoidValue>(
                        new RemotableFunc<IRemotableAction<VoidValue>, IDisposable>(SubscribeOnCardScanningFailed));
                    cardScanningFailed = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие неудачного сканирования карты.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler) =>
            provider.SubscribeOnCardScanningFailed(handler, plugin);

        /// <summary>
        /// Uses the two-argument notification form: the RemotableFunc wraps a subscribe method that
        /// takes an IRemotableFunc returning bool.
        /// </summary>
        INotification<CardScannedEventArgs, bool> INotificationService.CardScanned
        {
            get
            {
                var result = cardScanned;
                if (result == null)
                {
                    // The bool type argument has to agree with the
                    // IRemotableFunc<CardScannedEventArgs, bool> parameter of
                    // SubscribeOnCardScanned for the method group to convert.
                    result = new SerializableNotification<CardScannedEventArgs, bool>(
                        new RemotableFunc<IRemotableFunc<CardScannedEventArgs, bool>, IDisposable>(SubscribeOnCardScanned));
                    cardScanned = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие завершения процедуры сканирования успешным сканированием карты.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnCardScanned(IRemotableFunc<CardScannedEventArgs, bool> handler) =>
            provider.SubscribeOnCardScanned(handler, plugin);

        /// <summary>
        /// Handlers get the scanned barcode string together with the order, an operation service
        /// and a view manager, and return a bool.
        /// </summary>
        INotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> INotificationService.OrderEditBarcodeScanned
        {
            get
            {
                var result = orderEditBarcodeScanned;
                if (result == null)
                {
                    // Built the same way as CardScanned, with a four-element tuple as the input
                    // type and bool as the result type.
                    result = new SerializableNotification<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(
                        new RemotableFunc<IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool>, IDisposable>(SubscribeOnOrderEditBarcodeScanned));
                    orderEditBarcodeScanned = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие сканирования штрихкода в окне редактирования заказа.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnOrderEditBarcodeScanned(IRemotableFunc<(string barcode, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler) =>
            provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);

        /// <summary>
        /// Same shape as OrderEditBarcodeScanned, with a CardInputDialogResult in place of the
        /// barcode string as the first tuple element.
        /// </summary>
        INotification<(CardInputDialogResult cardInputDialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> INotificationService.OrderEditCardSlided
        {
            get
            {
                var result = orderEditCardSlided;
                if (result == null)
                {
                    // Cached in orderEditCardSlided so later reads return this instance.
                    result = new SerializableNotification<(CardInputDialogResult cardInputDialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool>(
                        new RemotableFunc<IRemotableFunc<(CardInputDialogResult cardInputDialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool>, IDisposable>(SubscribeOnOrderEditCardSlided));
                    orderEditCardSlided = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие сканирования карты в окне редактирования заказа.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnOrderEditCardSlided(IRemotableFunc<(CardInputDialogResult cardInputDialogResult, IOrder order, IOperationService operationService, IViewManager viewManager), bool> handler) =>
            provider.SubscribeOnOrderEditCardSlided(handler, plugin);

        /// <summary>
        /// The only notification here whose handlers return an interface object, an IPointOfSale,
        /// rather than nothing or a bool.
        /// </summary>
        INotification<(IOrder order, bool isPreCheque), IPointOfSale> INotificationService.BillChequePosResolving
        {
            get
            {
                var result = billChequePosResolving;
                if (result == null)
                {
                    // The result type IPointOfSale is carried through SerializableNotification,
                    // RemotableFunc and the handler type of SubscribeOnBillChequePosResolving, so
                    // changing it means editing the field, the property, this construction and the
                    // method together.
                    result = new SerializableNotification<(IOrder order, bool isPreCheque), IPointOfSale>(
                        new RemotableFunc<IRemotableFunc<(IOrder order, bool isPreCheque), IPointOfSale>, IDisposable>(SubscribeOnBillChequePosResolving));
                    billChequePosResolving = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие разрешения кассы для печати фискального документа.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<(IOrder order, bool isPreCheque), IPointOfSale> handler) =>
            provider.SubscribeOnBillChequePosResolving(handler, plugin);

        /// <summary>
        /// Handlers receive the order, a read-only collection of payment items, an operation
        /// service and a view manager, and return nothing.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> INotificationService.BeforeDoCheque
        {
            get
            {
                var result = beforeDoCheque;
                if (result == null)
                {
                    // Declared as a single-argument SerializableNotification because
                    // SubscribeOnBeforeDoCheque accepts an IRemotableAction, which has no result
                    // type.
                    result = new SerializableNotification<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)>(
                        new RemotableFunc<IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeDoCheque));
                    beforeDoCheque = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие перед печатью фискального документа.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnBeforeDoCheque(IRemotableAction<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> handler) =>
            provider.SubscribeOnBeforeDoCheque(handler, plugin);

        /// <summary>
        /// Smallest order payload in the file: only the order and the view manager reach the
        /// handler.
        /// </summary>
        INotification<(IOrder order, IViewManager viewManager)> INotificationService.BeforeOrganizationDetailsEdited
        {
            get
            {
                var result = beforeOrganizationDetailsEdited;
                if (result == null)
                {
                    // Follows the shared sequence: build the wrapper around
                    // SubscribeOnBeforeOrganizationDetailsEdited, then cache it in
                    // beforeOrganizationDetailsEdited below.
                    result = new SerializableNotification<(IOrder order, IViewManager viewManager)>(
                        new RemotableFunc<IRemotableAction<(IOrder order, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforeOrganizationDetailsEdited));
                    beforeOrganizationDetailsEdited = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие перед редактированием реквизитов в заказе.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnBeforeOrganizationDetailsEdited(IRemotableAction<(IOrder order, IViewManager viewManager)> handler) =>
            provider.SubscribeOnBeforeOrganizationDetailsEdited(handler, plugin);

        /// <summary>
        /// Payload is a pair of CultureInfo values, the first named oldCulture and the second
        /// currentCulture, with no order or view objects.
        /// </summary>
        INotification<(CultureInfo oldCulture, CultureInfo currentCulture)> INotificationService.CurrentCultureChanged
        {
            get
            {
                var result = currentCultureChanged;
                if (result == null)
                {
                    // Tuple element order is fixed by the field and property types; swapping the
                    // two CultureInfo elements would still compile, because both have the same
                    // type.
                    result = new SerializableNotification<(CultureInfo oldCulture, CultureInfo currentCulture)>(
                        new RemotableFunc<IRemotableAction<(CultureInfo oldCulture, CultureInfo currentCulture)>, IDisposable>(SubscribeOnCurrentCultureChanged));
                    currentCultureChanged = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие смены текущей культуры.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<(CultureInfo oldCulture, CultureInfo currentCulture)> handler) =>
            provider.SubscribeOnCurrentCultureChanged(handler, plugin);

        /// <summary>
        /// The payment item comes first in this tuple, ahead of the order, unlike the other
        /// order-related notifications, where the order is the first element.
        /// </summary>
        INotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> INotificationService.BeforePaymentAdded
        {
            get
            {
                var result = beforePaymentAdded;
                if (result == null)
                {
                    // Last of the lazy getters; like the rest it calls no provider method itself
                    // and reaches provider only when something subscribes through the returned
                    // notification.
                    result = new SerializableNotification<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>(
                        new RemotableFunc<IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)>, IDisposable>(SubscribeOnBeforePaymentAdded));
                    beforePaymentAdded = result;
                }
                return result;
            }
        }

        /// <summary>
        /// Подписка на событие перед добавлением элемента оплаты.
        /// </summary>
        /// <returns>Объект подписки. Для отмены подписки необходимо вызвать метод Dispose у данного объекта.</returns>
        public IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<(IPaymentItem paymentItem, IOrder order, IViewManager viewManager)> handler) =>
            provider.SubscribeOnBeforePaymentAdded(handler, plugin);
    }
}
