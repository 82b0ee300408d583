/*
 * Exposes the order-edit, card-scanning, cheque, organization-details, culture and payment
 * notifications of the plugin-facing notification service, each as a lazily built notification
 * object. The two extern aliases let this file name types from two referenced assemblies that
 * define the same IxteMex.Api namespaces, and the INotificationService alias ties the explicit
 * members to the V10Preview2 interface. Reading an explicit interface property creates a
 * SerializableNotification on first access, stores it in the matching private field and returns
 * that same instance afterwards. The notification wraps a RemotableFunc bound to the matching
 * public Subscribe method. Each Subscribe method passes the handler and the plugin field to the
 * provider field and returns the provider's IDisposable.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Globalization;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.View;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Extensions;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using INotificationService = IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Cache for the BeforeDeletePrintedItems notification, null until that property is first
        /// read. Its payload is the order, root items, modifier items, deletion method, user and
        /// view manager.
        /// </summary>
        private SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>> beforeDeletePrintedItems;
        /// <summary>
        /// Same payload shape as the printed-items cache except that it has no IDeletionMethod
        /// element.
        /// </summary>
        private SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>> beforeDeleteNonPrintedItems;
        private SerializableNotification<ValueTuple<IOrder, IUser, IViewManager>> beforeDeleteOrder;
        /// <summary>
        /// VoidValue as the payload means handlers receive no event data, only the fact that the
        /// notification fired.
        /// </summary>
        private SerializableNotification<VoidValue> cardScanning;
        private SerializableNotification<VoidValue> cardScanningFailed;
        /// <summary>
        /// With two type arguments, the notification's handlers receive CardScannedEventArgs and
        /// return a bool instead of only observing.
        /// </summary>
        private SerializableNotification<CardScannedEventArgs, bool> cardScanned;
        private SerializableNotification<ValueTuple<string, IOrder, IOperationService, IViewManager>, bool> orderEditBarcodeScanned;
        private SerializableNotification<ValueTuple<CardInputDialogResult, IOrder, IOperationService, IViewManager>, bool> orderEditCardSlided;
        /// <summary>
        /// The handler gets the order and a bool, and it returns an IPointOfSale. This makes it a
        /// value-producing notification rather than an observer.
        /// </summary>
        private SerializableNotification<ValueTuple<IOrder, bool>, IPointOfSale> billChequePosResolving;
        private SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager>> beforeDoCheque;
        private SerializableNotification<ValueTuple<IOrder, IViewManager>> beforeOrganizationDetailsEdited;
        /// <summary>
        /// The payload carries two CultureInfo values in one tuple.
        /// </summary>
        private SerializableNotification<ValueTuple<CultureInfo, CultureInfo>> currentCultureChanged;
        private SerializableNotification<ValueTuple<IPaymentItem, IOrder, IViewManager>> beforePaymentAdded;

        /// <summary>
        /// The ??= builds the notification only while the field is null, so repeated reads share
        /// one instance. The RemotableFunc is created from the method group
        /// SubscribeOnBeforeDeletePrintedItems, so subscriptions made through the notification land
        /// in that method.
        /// </summary>
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>>
            INotificationService.BeforeDeletePrintedItems => beforeDeletePrintedItems ??= new SerializableNotification<ValueTuple<IOrder,
                IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>>(
            new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser,
                    IViewManager>>, IDisposable>(SubscribeOnBeforeDeletePrintedItems));

        /// <summary>
        /// Does no checking of its own. It hands the handler and this service's plugin to the
        /// provider and returns the provider's IDisposable unchanged, so a null handler reaches the
        /// provider as is.
        /// </summary>
        public IDisposable SubscribeOnBeforeDeletePrintedItems(
            IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);
        }

        /// <summary>
        /// Follows the same lazy pattern as BeforeDeletePrintedItems, but the payload type has five
        /// elements, matching the field and Subscribe method below.
        /// </summary>
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>>
            INotificationService.BeforeDeleteNonPrintedItems => beforeDeleteNonPrintedItems ??= new SerializableNotification<ValueTuple<IOrder,
                IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>>(
            new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser,
                    IViewManager>>, IDisposable>(SubscribeOnBeforeDeleteNonPrintedItems));

        /// <summary>
        /// Forwards to the provider in the same way as the printed-items subscription, with the
        /// five-element payload.
        /// </summary>
        public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(
            IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);
        }

        /// <summary>
        /// Lazily creates the three-element order, user and view manager notification and caches it
        /// in beforeDeleteOrder.
        /// </summary>
        INotification<ValueTuple<IOrder, IUser, IViewManager>> INotificationService.BeforeDeleteOrder => beforeDeleteOrder ??=
            new SerializableNotification<ValueTuple<IOrder, IUser, IViewManager>>(
            new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IUser, IViewManager>>, IDisposable>(SubscribeOnBeforeDeleteOrder));

        public IDisposable SubscribeOnBeforeDeleteOrder(IRemotableAction<ValueTuple<IOrder, IUser, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeDeleteOrder(handler, plugin);
        }

        /// <summary>
        /// The payload is VoidValue, so the RemotableFunc wraps IRemotableAction of VoidValue.
        /// </summary>
        INotification<VoidValue> INotificationService.CardScanning => cardScanning ??= new SerializableNotification<VoidValue>(
            new RemotableFunc<IRemotableAction<VoidValue>, IDisposable>(SubscribeOnCardScanning));

        public IDisposable SubscribeOnCardScanning(IRemotableAction<VoidValue> handler)
        {
            return provider.SubscribeOnCardScanning(handler, plugin);
        }

        /// <summary>
        /// Built the same way as CardScanning but cached in its own field, so the two notifications
        /// never share an instance.
        /// </summary>
        INotification<VoidValue> INotificationService.CardScanningFailed => cardScanningFailed ??= new SerializableNotification<VoidValue>(
            new RemotableFunc<IRemotableAction<VoidValue>, IDisposable>(SubscribeOnCardScanningFailed));

        public IDisposable SubscribeOnCardScanningFailed(IRemotableAction<VoidValue> handler)
        {
            return provider.SubscribeOnCardScanningFailed(handler, plugin);
        }

        /// <summary>
        /// Unlike the action-based notifications above, this one wraps an IRemotableFunc returning
        /// bool. Its generic arguments must match the cardScanned field type for the ??= to
        /// compile.
        /// </summary>
        INotification<CardScannedEventArgs, bool> INotificationService.CardScanned => cardScanned ??= new SerializableNotification<CardScannedEventArgs, bool>(
            new RemotableFunc<IRemotableFunc<CardScannedEventArgs, bool>, IDisposable>(SubscribeOnCardScanned));

        /// <summary>
        /// Receives a function handler rather than an action, and passes it to the provider's
        /// card-scanned subscription with the plugin.
        /// </summary>
        public IDisposable SubscribeOnCardScanned(IRemotableFunc<CardScannedEventArgs, bool> handler)
        {
            return provider.SubscribeOnCardScanned(handler, plugin);
        }

        /// <summary>
        /// The first tuple element is the scanned barcode as a string, followed by the order, an
        /// operation service and the view manager. Handlers return a bool.
        /// </summary>
        INotification<ValueTuple<string, IOrder, IOperationService, IViewManager>, bool> INotificationService.OrderEditBarcodeScanned =>
            orderEditBarcodeScanned ??= new SerializableNotification<ValueTuple<string, IOrder, IOperationService, IViewManager>, bool>(
            new RemotableFunc<IRemotableFunc<ValueTuple<string, IOrder, IOperationService, IViewManager>, bool>, IDisposable>(
                SubscribeOnOrderEditBarcodeScanned));

        public IDisposable SubscribeOnOrderEditBarcodeScanned(
            IRemotableFunc<ValueTuple<string, IOrder, IOperationService, IViewManager>, bool> handler)
        {
            return provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);
        }

        /// <summary>
        /// Same structure as OrderEditBarcodeScanned, except that the first element is a
        /// CardInputDialogResult instead of a string.
        /// </summary>
        INotification<ValueTuple<CardInputDialogResult, IOrder, IOperationService, IViewManager>, bool>
            INotificationService.OrderEditCardSlided => orderEditCardSlided ??= new SerializableNotification<ValueTuple<CardInputDialogResult, IOrder, IOperationService,
                IViewManager>, bool>(
                 new RemotableFunc<IRemotableFunc<ValueTuple<CardInputDialogResult, IOrder, IOperationService, IViewManager>, bool>,
                    IDisposable>(SubscribeOnOrderEditCardSlided));

        public IDisposable SubscribeOnOrderEditCardSlided(
            IRemotableFunc<ValueTuple<CardInputDialogResult, IOrder, IOperationService, IViewManager>, bool> handler)
        {
            return provider.SubscribeOnOrderEditCardSlided(handler, plugin);
        }

        /// <summary>
        /// Both the notification and the subscription method use IPointOfSale as the handler's
        /// result type.
        /// </summary>
        INotification<ValueTuple<IOrder, bool>, IPointOfSale> INotificationService.BillChequePosResolving => billChequePosResolving ??=
            new SerializableNotification<ValueTuple<IOrder, bool>, IPointOfSale>(
            new RemotableFunc<IRemotableFunc<ValueTuple<IOrder, bool>, IPointOfSale>, IDisposable>(SubscribeOnBillChequePosResolving));

        /// <summary>
        /// Returns whatever disposable the provider gives back for this function subscription.
        /// </summary>
        public IDisposable SubscribeOnBillChequePosResolving(IRemotableFunc<ValueTuple<IOrder, bool>, IPointOfSale> handler)
        {
            return provider.SubscribeOnBillChequePosResolving(handler, plugin);
        }

        /// <summary>
        /// The payload includes a read-only collection of payment items along with the order,
        /// operation service and view manager. Handlers are actions and return nothing.
        /// </summary>
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager>> INotificationService.BeforeDoCheque =>
            beforeDoCheque ??= new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager>>(
            new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager>>, IDisposable>(
                SubscribeOnBeforeDoCheque));

        public IDisposable SubscribeOnBeforeDoCheque(
            IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeDoCheque(handler, plugin);
        }

        /// <summary>
        /// Lazily creates the two-element order and view manager notification and stores it in
        /// beforeOrganizationDetailsEdited.
        /// </summary>
        INotification<ValueTuple<IOrder, IViewManager>> INotificationService.BeforeOrganizationDetailsEdited =>
            beforeOrganizationDetailsEdited ??= new SerializableNotification<ValueTuple<IOrder, IViewManager>>(
            new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IViewManager>>, IDisposable>(SubscribeOnBeforeOrganizationDetailsEdited));

        public IDisposable SubscribeOnBeforeOrganizationDetailsEdited(
            IRemotableAction<ValueTuple<IOrder, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeOrganizationDetailsEdited(handler, plugin);
        }

        /// <summary>
        /// This is the only notification in this part whose payload contains no order. It is built
        /// on first read like the others.
        /// </summary>
        INotification<ValueTuple<CultureInfo, CultureInfo>> INotificationService.CurrentCultureChanged => currentCultureChanged ??=
            new SerializableNotification<ValueTuple<CultureInfo, CultureInfo>>(
            new RemotableFunc<IRemotableAction<ValueTuple<CultureInfo, CultureInfo>>, IDisposable>(SubscribeOnCurrentCultureChanged));

        public IDisposable SubscribeOnCurrentCultureChanged(IRemotableAction<ValueTuple<CultureInfo, CultureInfo>> handler)
        {
            return provider.SubscribeOnCurrentCultureChanged(handler, plugin);
        }

        /// <summary>
        /// The payload puts the payment item before the order, so handlers must read tuple elements
        /// in that order.
        /// </summary>
        INotification<ValueTuple<IPaymentItem, IOrder, IViewManager>> INotificationService.BeforePaymentAdded => beforePaymentAdded ??=
            new SerializableNotification<ValueTuple<IPaymentItem, IOrder, IViewManager>>(
            new RemotableFunc<IRemotableAction<ValueTuple<IPaymentItem, IOrder, IViewManager>>, IDisposable>(SubscribeOnBeforePaymentAdded));

        /// <summary>
        /// Like every Subscribe method here, it supplies the plugin field as the second argument to
        /// the provider.
        /// </summary>
        public IDisposable SubscribeOnBeforePaymentAdded(IRemotableAction<ValueTuple<IPaymentItem, IOrder, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforePaymentAdded(handler, plugin);
        }
    }
}
