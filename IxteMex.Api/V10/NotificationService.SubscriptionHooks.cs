/*
 * Exposes several plugin-facing notifications through explicit interface properties. Each property
 * is built on first read, cached in a backing field, and wraps a public SubscribeOn method in a
 * remotable function so a subscription request can reach it. Every SubscribeOn method passes the
 * handler and this service's plugin to the matching provider method, then returns the provider's
 * IDisposable unchanged. A static constructor sets the shared logger before any member of the type
 * runs. Paired private callbacks handle many change notifications: the subscribed callback
 * registers the subscription with the plugin and logs, and the unsubscribed callback only logs.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Api;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using log4net;
using IxteMex.Api.V10.Extensions;
using CustomDataChangedEventArgs = IxteMex.Api.Data.Common.CustomDataChangedEventArgs;

namespace IxteMex.Api.V10 {
    /// <summary>
    /// Класс сервиса нотификаций
    /// </summary>
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
        /// <summary>
        /// On first read the ?? operator finds the backing field null, builds the serializable
        /// notification and stores it; the assignment expression's value is also what gets
        /// returned. Later reads return the cached instance, so every caller shares one wrapper.
        /// The wrapper holds a RemotableFunc that maps an action handler over the (order, view
        /// manager, operation service) tuple to the IDisposable produced by
        /// SubscribeOnBeforeProceedOrderPayment.
        /// </summary>
        INotification<ValueTuple<IOrder, IViewManager, IOperationService>> INotificationService.BeforeProceedOrderPayment => beforeProceedOrderPayment ?? (beforeProceedOrderPayment =
                                                                                                                                                            new Extensions.SerializableNotification<ValueTuple<IOrder, IViewManager, IOperationService>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IViewManager, IOperationService>>, IDisposable>(SubscribeOnBeforeProceedOrderPayment)));

        /// <summary>
        /// Adds no logic of its own. The handler goes to the provider together with the plugin this
        /// service was created for, and the provider's IDisposable is handed back as is.
        /// </summary>
        public IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<ValueTuple <IOrder, IViewManager, IOperationService>> handler) {
            return provider.SubscribeOnBeforeProceedOrderPayment(handler, plugin);
        }

        /// <summary>
        /// Uses the two-argument notification form. The input is a (Guid, IViewManager) tuple and
        /// the output is a GetEInvoiceNumberResult, so subscribers supply an IRemotableFunc that
        /// returns a value rather than an action. The field is cached the same way: the wrapper is
        /// built once and the same instance is returned on every read.
        /// </summary>
        INotification<ValueTuple<Guid, IViewManager>,
                             GetEInvoiceNumberResult> INotificationService.GetEInvoiceNumber => getEInvoiceNumber ?? (getEInvoiceNumber = new Extensions.SerializableNotification<ValueTuple<Guid, IViewManager>,
                                                                                                                                                                                         GetEInvoiceNumberResult>(new RemotableFunc<IRemotableFunc<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult>, IDisposable>(SubscribeOnGetEInvoiceNumber)));

        /// <summary>
        /// Passes the value-returning handler and the plugin to the provider. Whatever the provider
        /// returns becomes the caller's subscription handle.
        /// </summary>
        public IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<ValueTuple<Guid, IViewManager>, GetEInvoiceNumberResult> handler) {
            return provider.SubscribeOnGetEInvoiceNumber(handler, plugin);
        }

        /// <summary>
        /// Takes a (Guid, bool) tuple and expects a bool back from each subscriber's function. It
        /// is built lazily and cached in confirmEInvoiceNumberProcessed.
        /// </summary>
        INotification<ValueTuple<Guid, bool>, bool> INotificationService.ConfirmEInvoiceNumberProcessed => confirmEInvoiceNumberProcessed ?? (confirmEInvoiceNumberProcessed =
                                                                                                                                     new Extensions.SerializableNotification<ValueTuple<Guid, bool>, bool>(new RemotableFunc<IRemotableFunc<ValueTuple<Guid, bool>, bool>, IDisposable>(SubscribeOnConfirmEInvoiceNumberProcessed)));

        /// <summary>
        /// Delegates to the provider with the plugin attached and returns the provider's
        /// IDisposable unchanged.
        /// </summary>
        public IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<ValueTuple<Guid, bool>, bool> handler) {
            return provider.SubscribeOnConfirmEInvoiceNumberProcessed(handler, plugin);
        }

        /// <summary>
        /// An action-based notification whose payload is a Guid, a read-only collection of (Guid,
        /// decimal) pairs, and a second Guid. The collection comes typed as IReadOnlyCollection, so
        /// subscribers receive it through a read-only interface. It is cached in
        /// partialOrderItemsRemovalTypeSelected after the first read.
        /// </summary>
        INotification<ValueTuple<Guid, IReadOnlyCollection<ValueTuple <Guid, decimal>>, Guid>> INotificationService.PartialOrderItemsRemovalTypeSelected => partialOrderItemsRemovalTypeSelected ?? (partialOrderItemsRemovalTypeSelected =
                                                                                                                                                                                        new Extensions.SerializableNotification<ValueTuple<Guid, IReadOnlyCollection<ValueTuple <Guid, decimal>>,
                                                                                                                                                                                                                                               Guid>>(new RemotableFunc<IRemotableAction<ValueTuple<Guid, IReadOnlyCollection<ValueTuple<Guid, decimal>>, Guid>>, IDisposable>(SubscribeOnPartialOrderItemsRemovalTypeSelected)));

        /// <summary>
        /// Forwards the handler for the three-part payload together with the plugin. The returned
        /// IDisposable is the provider's own.
        /// </summary>
        public IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<ValueTuple <Guid, IReadOnlyCollection<ValueTuple <Guid, decimal>>, Guid>> handler) {
            return provider.SubscribeOnPartialOrderItemsRemovalTypeSelected(handler, plugin);
        }

        /// <summary>
        /// The payload is two Guids and handlers return nothing. It follows the same build-once,
        /// cache-in-field pattern as the other properties.
        /// </summary>
        INotification<ValueTuple<Guid, Guid>> INotificationService.RemovalTypeSelected => removalTypeSelected ?? (removalTypeSelected =
                                                                                                         new Extensions.SerializableNotification<ValueTuple<Guid, Guid>>(new RemotableFunc<IRemotableAction<ValueTuple<Guid, Guid>>, IDisposable>(SubscribeOnRemovalTypeSelected)));

        /// <summary>
        /// Passes the handler and the plugin straight to the provider's RemovalTypeSelected
        /// subscription.
        /// </summary>
        public IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<ValueTuple <Guid, Guid>> handler) {
            return provider.SubscribeOnRemovalTypeSelected(handler, plugin);
        }

        /// <summary>
        /// The payload pairs an IDeliveryOrder with an IViewManager, and subscribers provide an
        /// action. The wrapper is created on first access and reused afterwards.
        /// </summary>
        INotification<ValueTuple<IDeliveryOrder, IViewManager>> INotificationService.BeforeDeliverySend => beforeDeliverySend ?? (beforeDeliverySend =
                                                                                                                       new Extensions.SerializableNotification<ValueTuple<IDeliveryOrder, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IDeliveryOrder, IViewManager>>, IDisposable>(SubscribeOnBeforeDeliverySend)));

        /// <summary>
        /// Returns the provider's subscription for the delivery handler, registered under this
        /// service's plugin.
        /// </summary>
        public IDisposable SubscribeOnBeforeDeliverySend(IRemotableAction<ValueTuple <IDeliveryOrder, IViewManager>> handler) {
            return provider.SubscribeOnBeforeDeliverySend(handler, plugin);
        }

        /// <summary>
        /// Returns true only when the event's PluginModuleId equals the ModuleId of the plugin this
        /// service serves. For example, module ids A and A give true, while A and B give false. It
        /// reads plugin on every call, so plugin must already be set when it runs.
        /// </summary>
        private bool IsOwnPluginCustomData(CustomDataChangedEventArgs x) {
            return x.PluginModuleId == plugin.ModuleId;
        }

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used. This
        /// guarantees Log is assigned before any callback below writes to it. The logger is named
        /// after the NotificationService type.
        /// </summary>
        static NotificationService() {
            Log = LogFactory.Instance.GetLogger(typeof(NotificationService));
        }

        /// <summary>
        /// Only writes a debug entry. It does not remove or dispose anything that was registered
        /// with the plugin. string.Concat treats a null plugin name as an empty string, so the
        /// message is still built if Name is null.
        /// </summary>
        private void OnGetKitchenOrderChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “GetKitchenOrderChanged”"));
        }

        /// <summary>
        /// Registers the subscription with the plugin through AddResource first, so the debug entry
        /// is written only after that call returns. Every Subscribed callback in this file follows
        /// this same two-step order.
        /// </summary>
        private void OnGetKitchenOrderChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “GetKitchenOrderChanged”"));
        }

        /// <summary>
        /// Log-only counterpart of OnRoleChangedSubscribed; no resource is touched here.
        /// </summary>
        private void OnRoleChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “RoleChanged”"));
        }

        /// <summary>
        /// Hands the RoleChanged subscription to the plugin before logging.
        /// </summary>
        private void OnRoleChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “RoleChanged”"));
        }

        /// <summary>
        /// Emits the TableChanged unsubscription message; plugin resources stay unchanged.
        /// </summary>
        private void OnTableChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “TableChanged”"));
        }

        /// <summary>
        /// Registers the TableChanged subscription as a plugin resource, then logs.
        /// </summary>
        private void OnTableChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “TableChanged”"));
        }

        /// <summary>
        /// Debug-only notice for TerminalChanged.
        /// </summary>
        private void OnTerminalChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “TerminalChanged”"));
        }

        /// <summary>
        /// Registers the TerminalChanged subscription with the plugin before logging.
        /// </summary>
        private void OnTerminalChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “TerminalChanged”"));
        }

        /// <summary>
        /// Logs only; the OrderTypeChanged subscription added earlier is left alone.
        /// </summary>
        private void OnOrderTypeChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “OrderTypeChanged”"));
        }

        /// <summary>
        /// Adds the OrderTypeChanged subscription to the plugin's resources.
        /// </summary>
        private void OnOrderTypeChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “OrderTypeChanged”"));
        }

        /// <summary>
        /// Debug log for ProductGroupChanged unsubscription.
        /// </summary>
        private void OnProductGroupChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductGroupChanged”"));
        }

        /// <summary>
        /// Registers the ProductGroupChanged subscription, then writes the debug line.
        /// </summary>
        private void OnProductGroupChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductGroupChanged”"));
        }

        /// <summary>
        /// Only logs for ProductCategoryChanged.
        /// </summary>
        private void OnProductCategoryChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductCategoryChanged”"));
        }

        /// <summary>
        /// Adds the ProductCategoryChanged subscription to the plugin.
        /// </summary>
        private void OnProductCategoryChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductCategoryChanged”"));
        }

        /// <summary>
        /// Log-only callback for ProductItemCategoryChanged.
        /// </summary>
        private void OnProductItemCategoryChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductItemCategoryChanged”"));
        }

        /// <summary>
        /// Registers the ProductItemCategoryChanged subscription with the plugin.
        /// </summary>
        private void OnProductItemCategoryChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductItemCategoryChanged”"));
        }

        /// <summary>
        /// Writes the ProductScaleChanged unsubscription entry.
        /// </summary>
        private void OnProductScaleChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductScaleChanged”"));
        }

        /// <summary>
        /// The plugin receives the ProductScaleChanged subscription before the log line.
        /// </summary>
        private void OnProductScaleChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductScaleChanged”"));
        }

        /// <summary>
        /// Debug output for MeasuringUnitChanged only.
        /// </summary>
        private void OnMeasuringUnitChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “MeasuringUnitChanged”"));
        }

        /// <summary>
        /// Registers the MeasuringUnitChanged subscription as a plugin resource.
        /// </summary>
        private void OnMeasuringUnitChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “MeasuringUnitChanged”"));
        }

        /// <summary>
        /// Logs the ProductSizeChanged unsubscription.
        /// </summary>
        private void OnProductSizeChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductSizeChanged”"));
        }

        /// <summary>
        /// Adds the ProductSizeChanged subscription to the plugin, then logs.
        /// </summary>
        private void OnProductSizeChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductSizeChanged”"));
        }

        /// <summary>
        /// Only a debug message for ProductTagChanged.
        /// </summary>
        private void OnProductTagChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductTagChanged”"));
        }

        /// <summary>
        /// Registers the ProductTagChanged subscription with the plugin.
        /// </summary>
        private void OnProductTagChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductTagChanged”"));
        }

        /// <summary>
        /// Log-only callback for ProductTagGroupChanged.
        /// </summary>
        private void OnProductTagGroupChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductTagGroupChanged”"));
        }
        /// <summary>
        /// Adds the ProductTagGroupChanged subscription before logging.
        /// </summary>
        private void OnProductTagGroupChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductTagGroupChanged”"));
        }

        /// <summary>
        /// Debug entry for CompoundItemTemplateChanged unsubscription.
        /// </summary>
        private void OnCompoundItemTemplateChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “CompoundItemTemplateChanged”"));
        }

        /// <summary>
        /// Registers the CompoundItemTemplateChanged subscription with the plugin.
        /// </summary>
        private void OnCompoundItemTemplateChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “CompoundItemTemplateChanged”"));
        }

        /// <summary>
        /// Logs only, for RemovalTypeChanged.
        /// </summary>
        private void OnRemovalTypeChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “RemovalTypeChanged”"));
        }

        /// <summary>
        /// Adds the RemovalTypeChanged subscription to the plugin's resources.
        /// </summary>
        private void OnRemovalTypeChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “RemovalTypeChanged”"));
        }

        /// <summary>
        /// Writes the DeliveryOrderChanged unsubscription message.
        /// </summary>
        private void OnDeliveryOrderChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DeliveryOrderChanged”"));
        }

        /// <summary>
        /// Registers the DeliveryOrderChanged subscription, then logs.
        /// </summary>
        private void OnDeliveryOrderChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DeliveryOrderChanged”"));
        }

        /// <summary>
        /// Debug-only callback for PriceCategoryChanged.
        /// </summary>
        private void OnPriceCategoryChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “PriceCategoryChanged”"));
        }

        /// <summary>
        /// Hands the PriceCategoryChanged subscription to the plugin.
        /// </summary>
        private void OnPriceCategoryChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “PriceCategoryChanged”"));
        }

        /// <summary>
        /// Logs the DiscountTypeChanged unsubscription.
        /// </summary>
        private void OnDiscountTypeChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DiscountTypeChanged”"));
        }

        /// <summary>
        /// Adds the DiscountTypeChanged subscription as a plugin resource.
        /// </summary>
        private void OnDiscountTypeChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DiscountTypeChanged”"));
        }

        /// <summary>
        /// Only logs for DiscountCardChanged.
        /// </summary>
        private void OnDiscountCardChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DiscountCardChanged”"));
        }

        /// <summary>
        /// Registers the DiscountCardChanged subscription with the plugin.
        /// </summary>
        private void OnDiscountCardChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DiscountCardChanged”"));
        }

        /// <summary>
        /// Debug message for PreliminaryOrderChanged.
        /// </summary>
        private void OnPreliminaryOrderChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “PreliminaryOrderChanged”"));
        }

        /// <summary>
        /// Adds the PreliminaryOrderChanged subscription, then logs.
        /// </summary>
        private void OnPreliminaryOrderChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “PreliminaryOrderChanged”"));
        }

        /// <summary>
        /// Log-only callback for ProductStocksListChanged.
        /// </summary>
        private void OnProductStocksListChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductStocksListChanged”"));
        }

        /// <summary>
        /// Registers the ProductStocksListChanged subscription with the plugin.
        /// </summary>
        private void OnProductStocksListChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductStocksListChanged”"));
        }

        /// <summary>
        /// Writes the DeliveryCancelCauseChanged unsubscription entry.
        /// </summary>
        private void OnDeliveryCancelCauseChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DeliveryCancelCauseChanged”"));
        }

        /// <summary>
        /// Adds the DeliveryCancelCauseChanged subscription to the plugin's resources.
        /// </summary>
        private void OnDeliveryCancelCauseChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DeliveryCancelCauseChanged”"));
        }

        /// <summary>
        /// Debug log for ReserveChanged only.
        /// </summary>
        private void OnReserveChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ReserveChanged”"));
        }

        /// <summary>
        /// Registers the ReserveChanged subscription before logging.
        /// </summary>
        private void OnReserveChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ReserveChanged”"));
        }

        /// <summary>
        /// Logs the RegionChanged unsubscription.
        /// </summary>
        private void OnRegionChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “RegionChanged”"));
        }

        /// <summary>
        /// Adds the RegionChanged subscription to the plugin.
        /// </summary>
        private void OnRegionChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “RegionChanged”"));
        }

        /// <summary>
        /// Only logs for CityChanged.
        /// </summary>
        private void OnCityChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “CityChanged”"));
        }

        /// <summary>
        /// Registers the CityChanged subscription as a plugin resource.
        /// </summary>
        private void OnCityChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “CityChanged”"));
        }

        /// <summary>
        /// Debug-only callback for StreetChanged.
        /// </summary>
        private void OnStreetChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “StreetChanged”"));
        }

        /// <summary>
        /// Adds the StreetChanged subscription, then logs.
        /// </summary>
        private void OnStreetChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “StreetChanged”"));
        }

        /// <summary>
        /// Logs the ClientChanged unsubscription.
        /// </summary>
        private void OnClientChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ClientChanged”"));
        }

        /// <summary>
        /// Registers the ClientChanged subscription with the plugin.
        /// </summary>
        private void OnClientChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ClientChanged”"));
        }

        /// <summary>
        /// Debug message for MarketingSourceChanged.
        /// </summary>
        private void OnMarketingSourceChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “MarketingSourceChanged”"));
        }

        /// <summary>
        /// Adds the MarketingSourceChanged subscription to the plugin's resources.
        /// </summary>
        private void OnMarketingSourceChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “MarketingSourceChanged”"));
        }

        /// <summary>
        /// Log-only callback for PaymentTypeChanged.
        /// </summary>
        private void OnPaymentTypeChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “PaymentTypeChanged”"));
        }

        /// <summary>
        /// Registers the PaymentTypeChanged subscription before logging.
        /// </summary>
        private void OnPaymentTypeChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “PaymentTypeChanged”"));
        }

        /// <summary>
        /// Writes the DonationTypeChanged unsubscription entry.
        /// </summary>
        private void OnDonationTypeChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DonationTypeChanged”"));
        }

        /// <summary>
        /// Adds the DonationTypeChanged subscription to the plugin.
        /// </summary>
        private void OnDonationTypeChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DonationTypeChanged”"));
        }

        /// <summary>
        /// Only logs for TaxCategoryChanged.
        /// </summary>
        private void OnTaxCategoryChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “TaxCategoryChanged”"));
        }

        /// <summary>
        /// Registers the TaxCategoryChanged subscription as a plugin resource.
        /// </summary>
        private void OnTaxCategoryChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “TaxCategoryChanged”"));
        }

        /// <summary>
        /// Debug log for CafeSessionChanged.
        /// </summary>
        private void OnCafeSessionChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “CafeSessionChanged”"));
        }

        /// <summary>
        /// Adds the CafeSessionChanged subscription, then logs.
        /// </summary>
        private void OnCafeSessionChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “CafeSessionChanged”"));
        }

        /// <summary>
        /// Logs the WaiterTeamChanged unsubscription.
        /// </summary>
        private void OnWaiterTeamChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “WaiterTeamChanged”"));
        }

        /// <summary>
        /// Registers the WaiterTeamChanged subscription with the plugin.
        /// </summary>
        private void OnWaiterTeamChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “WaiterTeamChanged”"));
        }

        /// <summary>
        /// Debug-only callback for ChangeSumChanged.
        /// </summary>
        private void OnChangeSumChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ChangeSumChanged”"));
        }

        /// <summary>
        /// Adds the ChangeSumChanged subscription to the plugin's resources.
        /// </summary>
        private void OnChangeSumChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ChangeSumChanged”"));
        }

        /// <summary>
        /// Writes the ScreenChanged unsubscription message.
        /// </summary>
        private void OnScreenChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ScreenChanged”"));
        }

        /// <summary>
        /// Registers the ScreenChanged subscription before logging.
        /// </summary>
        private void OnScreenChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ScreenChanged”"));
        }

        /// <summary>
        /// Logs only, for OrderBillCancelled.
        /// </summary>
        private void OnOrderBillCancelledUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “OrderBillCancelled”"));
        }

        /// <summary>
        /// Adds the OrderBillCancelled subscription to the plugin.
        /// </summary>
        private void OnOrderBillCancelledSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “OrderBillCancelled”"));
        }

        /// <summary>
        /// Debug entry for ConnectionToMainTerminalChanged.
        /// </summary>
        private void OnConnectionToMainTerminalChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ConnectionToMainTerminalChanged”"));
        }

        /// <summary>
        /// Registers the ConnectionToMainTerminalChanged subscription as a plugin resource.
        /// </summary>
        private void OnConnectionToMainTerminalChangedSubscribed(IDisposable subscription) {
            plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ConnectionToMainTerminalChanged”"));
        }

        /// <summary>
        /// Like the other unsubscribed callbacks, it only writes a debug line naming the plugin and
        /// StopListProductsRemainingAmountsChanged.
        /// </summary>
        private void OnStopListProductsRemainingAmountsChangedUnsubscribed() {
            Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “StopListProductsRemainingAmountsChanged”"));
        }
    }
}
