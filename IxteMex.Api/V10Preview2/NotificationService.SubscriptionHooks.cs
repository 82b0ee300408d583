/*
 * Connects one plugin to the notifications of a shared provider. Eight explicit interface
 * properties each build a SerializableNotification on first read, around a RemotableFunc bound to
 * a public SubscribeOn… method, then cache it in a field and return that cached object on later
 * reads. Subscribing through such a notification calls the bound method, which passes the handler
 * and this.plugin to this.provider and returns the provider's IDisposable unchanged. Paired
 * …Subscribed/…Unsubscribed hooks hand subscriptions to the plugin and write debug lines, and
 * IsOwnCustomDataChange tests whether a custom-data change carries this plugin's module id.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data.Rms;
using Brarovo.Framework.Remoting.Server;
using Brarovo.CashServer.Services;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Localization;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.UI;
using Address = Brarovo.Data.Address;
using Brarovo.Data.CRM;
using ILogger = log4net.ILog;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using INotificationService = IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
        /// <summary>
        /// Holds the cached ChildOrderCreated notification. It stays null until the interface
        /// property is first read. The payload tuple carries two IOrder values, then an
        /// IOperationService, then an IViewManager, and subscribers must read the items in that
        /// order.
        /// </summary>
        private INotification<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager>> childOrderCreated;

        /// <summary>
        /// This is an explicit implementation, so it is reachable only through a reference typed as
        /// INotificationService. The alias-qualified names pick the IxteMexApiV10 assembly's types,
        /// because both aliased assemblies declare namespaces under IxteMex.Api.
        /// </summary>
        INotification<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager>> INotificationService.ChildOrderCreated
        {
            get
            {
                // The ?? operator builds the notification only when the field is null and stores
                // it in the same step. Later reads return that same object, so every caller shares
                // one notification per service instance.
                return this.childOrderCreated ?? (this.childOrderCreated = new SerializableNotification<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager>>(
                    new RemotableFunc<IRemotableAction<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager>>, IDisposable>(SubscribeOnChildOrderCreated)));
            }
        }

        /// <summary>
        /// This is the delegate target for the notification above. It adds this.plugin so the
        /// provider receives the subscribing plugin with each handler. It does nothing with the
        /// result and only returns what the provider gives back.
        /// </summary>
        public IDisposable SubscribeOnChildOrderCreated(IRemotableAction<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager>> handler)
        {
            return this.provider.SubscribeOnChildOrderCreated(handler, this.plugin);
        }


        /// <summary>
        /// Here the notification has two type arguments, unlike ChildOrderCreated. Handlers are
        /// IRemotableFunc values that receive a string-to-string dictionary and return a read-only
        /// collection of strings, rather than actions that return nothing.
        /// </summary>
        private INotification<System.Collections.Generic.IDictionary<string, string>, System.Collections.Generic.IReadOnlyCollection<string>> beforeCustomDataClear;
        /// <summary>
        /// A single static logger serves every instance of the service. Only the
        /// …Subscribed/…Unsubscribed hooks below write to it.
        /// </summary>
        private static readonly ILogger Log = LogFactory.Instance.GetLogger(typeof(NotificationService));

        /// <summary>
        /// This follows the same lazy pattern as ChildOrderCreated. The RemotableFunc wraps a
        /// function-typed handler, because subscribers to this notification must produce a result.
        /// </summary>
        INotification<System.Collections.Generic.IDictionary<string, string>, System.Collections.Generic.IReadOnlyCollection<string>> INotificationService.BeforeCustomDataClear
        {
            get
            {
                // The ?? caching here matches ChildOrderCreated, so one notification object is
                // kept per service instance.
                return this.beforeCustomDataClear ?? (this.beforeCustomDataClear = new SerializableNotification<System.Collections.Generic.IDictionary<string, string>, System.Collections.Generic.IReadOnlyCollection<string>>(
                    new RemotableFunc<IRemotableFunc<System.Collections.Generic.IDictionary<string, string>, System.Collections.Generic.IReadOnlyCollection<string>>, IDisposable>(SubscribeOnBeforeCustomDataClear)));
            }
        }

        /// <summary>
        /// This forwards to the provider's SubscribeOnBeforeCustomDataClear together with
        /// this.plugin. The returned collection from each handler is handled by the provider, not
        /// here.
        /// </summary>
        public IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<System.Collections.Generic.IDictionary<string, string>, System.Collections.Generic.IReadOnlyCollection<string>> handler)
        {
            return this.provider.SubscribeOnBeforeCustomDataClear(handler, this.plugin);
        }


        /// <summary>
        /// This caches the BeforeProceedOrderPayment notification. Its tuple order is IOrder,
        /// IViewManager, IOperationService, which differs from ChildOrderCreated, where the
        /// operation service comes before the view manager.
        /// </summary>
        private INotification<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.UI.IViewManager, IOperationService>> beforeProceedOrderPayment;

        /// <summary>
        /// The handlers are action-typed, so subscribers receive the tuple and return nothing.
        /// </summary>
        INotification<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.UI.IViewManager, IOperationService>> INotificationService.BeforeProceedOrderPayment
        {
            get
            {
                // The object is built once and reused. It is bound to
                // SubscribeOnBeforeProceedOrderPayment through the RemotableFunc.
                return this.beforeProceedOrderPayment ?? (this.beforeProceedOrderPayment = new SerializableNotification<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.UI.IViewManager, IOperationService>>(
                    new RemotableFunc<IRemotableAction<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.UI.IViewManager, IOperationService>>, IDisposable>(SubscribeOnBeforeProceedOrderPayment)));
            }
        }

        /// <summary>
        /// This passes the handler and this.plugin to the provider's matching subscribe method.
        /// </summary>
        public IDisposable SubscribeOnBeforeProceedOrderPayment(IRemotableAction<System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV10::IxteMex.Api.UI.IViewManager, IOperationService>> handler)
        {
            return this.provider.SubscribeOnBeforeProceedOrderPayment(handler, this.plugin);
        }


        /// <summary>
        /// This caches a request-style notification. A handler receives a Guid and an IViewManager
        /// and must return a GetEInvoiceNumberResult.
        /// </summary>
        private INotification<System.ValueTuple<System.Guid, IViewManager>, IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult> getEInvoiceNumber;

        INotification<System.ValueTuple<System.Guid, IxteMexApiV10::IxteMex.Api.UI.IViewManager>, IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult> INotificationService.GetEInvoiceNumber
        {
            get
            {
                // The generic arguments of the SerializableNotification must match the field's
                // declared type exactly, or the assignment inside ?? will not compile.
                return this.getEInvoiceNumber ?? (this.getEInvoiceNumber = new SerializableNotification<System.ValueTuple<System.Guid, IxteMexApiV10::IxteMex.Api.UI.IViewManager>, IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult>(
                    new RemotableFunc<IRemotableFunc<System.ValueTuple<System.Guid, IxteMexApiV10::IxteMex.Api.UI.IViewManager>, IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult>, IDisposable>(SubscribeOnGetEInvoiceNumber)));
            }
        }

        /// <summary>
        /// This forwards to the provider's SubscribeOnGetEInvoiceNumber with this.plugin and
        /// returns its IDisposable.
        /// </summary>
        public IDisposable SubscribeOnGetEInvoiceNumber(IRemotableFunc<System.ValueTuple<System.Guid, IxteMexApiV10::IxteMex.Api.UI.IViewManager>, IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.GetEInvoiceNumberResult> handler)
        {
            return this.provider.SubscribeOnGetEInvoiceNumber(handler, this.plugin);
        }


        /// <summary>
        /// Handlers for this notification take a (Guid, bool) pair and return a bool.
        /// </summary>
        private INotification<System.ValueTuple<System.Guid, System.Boolean>, System.Boolean> confirmEInvoiceNumberProcessed;

        INotification<System.ValueTuple<System.Guid, System.Boolean>, System.Boolean> INotificationService.ConfirmEInvoiceNumberProcessed
        {
            get
            {
                // The ?? caching here matches the other properties.
                return this.confirmEInvoiceNumberProcessed ?? (this.confirmEInvoiceNumberProcessed = new SerializableNotification<System.ValueTuple<System.Guid, System.Boolean>, System.Boolean>(
                    new RemotableFunc<IRemotableFunc<System.ValueTuple<System.Guid, System.Boolean>, System.Boolean>, IDisposable>(SubscribeOnConfirmEInvoiceNumberProcessed)));
            }
        }

        /// <summary>
        /// This forwards the function-typed handler, with this.plugin, to
        /// SubscribeOnConfirmEInvoiceNumberProcessed on the provider.
        /// </summary>
        public IDisposable SubscribeOnConfirmEInvoiceNumberProcessed(IRemotableFunc<System.ValueTuple<System.Guid, System.Boolean>, System.Boolean> handler)
        {
            return this.provider.SubscribeOnConfirmEInvoiceNumberProcessed(handler, this.plugin);
        }


        /// <summary>
        /// Returns true when the change args carry the same PluginModuleId as this plugin's
        /// ModuleId. For example, args whose PluginModuleId equals plugin.ModuleId give true, and
        /// args from any other module give false.
        /// </summary>
        private bool IsOwnCustomDataChange(Brarovo.CashServer.Services.CustomDataChangedEventArgs x)
        {
            // This is a plain equality test with no null handling of its own, so it needs x and
            // this.plugin to be non-null.
            return x.PluginModuleId == this.plugin.ModuleId;
        }

        /// <summary>
        /// This only writes a debug line. It does not take the subscription back from the plugin's
        /// resources.
        /// </summary>
        private void OnGetKitchenOrderChangedUnsubscribed()
        {
            // string.Concat treats a null plugin.Name as an empty string, so a missing name yields
            // quotes with nothing between them instead of an exception.
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “GetKitchenOrderChanged”"));
        }

        /// <summary>
        /// Receives the subscription object and ties it to the plugin before logging.
        /// </summary>
        private void OnGetKitchenOrderChangedSubscribed(IDisposable subscription)
        {
            // Passing the IDisposable to plugin.AddResource comes first, so the handoff still
            // happens if the Debug call after it fails.
            this.plugin.AddResource(subscription);
            // The quoted notification name is fixed text. If it is renamed, it must be kept in
            // step with the method name by hand.
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “GetKitchenOrderChanged”"));
        }

        /// <summary>
        /// This only logs, matching the GetKitchenOrderChanged unsubscribe hook.
        /// </summary>
        private void OnRoleChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “RoleChanged”"));
        }

        /// <summary>
        /// This follows the same order as the GetKitchenOrderChanged hook: AddResource first, then
        /// the debug line for RoleChanged.
        /// </summary>
        private void OnRoleChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “RoleChanged”"));
        }

        /// <summary>
        /// Logs that the plugin left TableChanged and changes nothing else.
        /// </summary>
        private void OnTableChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “TableChanged”"));
        }

        /// <summary>
        /// Registers the TableChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnTableChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “TableChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for TerminalChanged.
        /// </summary>
        private void OnTerminalChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “TerminalChanged”"));
        }

        /// <summary>
        /// Adds the TerminalChanged subscription to the plugin's resources before logging.
        /// </summary>
        private void OnTerminalChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “TerminalChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for OrderTypeChanged.
        /// </summary>
        private void OnOrderTypeChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “OrderTypeChanged”"));
        }

        /// <summary>
        /// This hands the OrderTypeChanged subscription to plugin.AddResource, then writes a debug
        /// line.
        /// </summary>
        private void OnOrderTypeChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “OrderTypeChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for ProductGroupChanged.
        /// </summary>
        private void OnProductGroupChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ProductGroupChanged”"));
        }

        /// <summary>
        /// Registers the ProductGroupChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnProductGroupChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ProductGroupChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for ProductCategoryChanged.
        /// </summary>
        private void OnProductCategoryChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ProductCategoryChanged”"));
        }

        /// <summary>
        /// Adds the ProductCategoryChanged subscription to the plugin before logging.
        /// </summary>
        private void OnProductCategoryChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ProductCategoryChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for ProductItemCategoryChanged.
        /// </summary>
        private void OnProductItemCategoryChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ProductItemCategoryChanged”"));
        }

        /// <summary>
        /// This hands the ProductItemCategoryChanged subscription to the plugin, then logs.
        /// </summary>
        private void OnProductItemCategoryChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ProductItemCategoryChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for ProductScaleChanged.
        /// </summary>
        private void OnProductScaleChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ProductScaleChanged”"));
        }

        /// <summary>
        /// Registers the ProductScaleChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnProductScaleChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ProductScaleChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for MeasuringUnitChanged.
        /// </summary>
        private void OnMeasuringUnitChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “MeasuringUnitChanged”"));
        }

        /// <summary>
        /// Adds the MeasuringUnitChanged subscription to the plugin before logging.
        /// </summary>
        private void OnMeasuringUnitChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “MeasuringUnitChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for ProductSizeChanged.
        /// </summary>
        private void OnProductSizeChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ProductSizeChanged”"));
        }

        /// <summary>
        /// This hands the ProductSizeChanged subscription to plugin.AddResource, then logs.
        /// </summary>
        private void OnProductSizeChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ProductSizeChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for ProductTagChanged.
        /// </summary>
        private void OnProductTagChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ProductTagChanged”"));
        }

        /// <summary>
        /// Registers the ProductTagChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnProductTagChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ProductTagChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for ProductTagGroupChanged.
        /// </summary>
        private void OnProductTagGroupChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ProductTagGroupChanged”"));
        }

        /// <summary>
        /// Adds the ProductTagGroupChanged subscription to the plugin before logging.
        /// </summary>
        private void OnProductTagGroupChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ProductTagGroupChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for CompoundItemTemplateChanged.
        /// </summary>
        private void OnCompoundItemTemplateChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “CompoundItemTemplateChanged”"));
        }

        /// <summary>
        /// This hands the CompoundItemTemplateChanged subscription to the plugin, then logs.
        /// </summary>
        private void OnCompoundItemTemplateChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “CompoundItemTemplateChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for RemovalTypeChanged.
        /// </summary>
        private void OnRemovalTypeChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “RemovalTypeChanged”"));
        }

        /// <summary>
        /// Registers the RemovalTypeChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnRemovalTypeChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “RemovalTypeChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for DeliveryOrderChanged.
        /// </summary>
        private void OnDeliveryOrderChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “DeliveryOrderChanged”"));
        }

        /// <summary>
        /// Adds the DeliveryOrderChanged subscription to the plugin before logging.
        /// </summary>
        private void OnDeliveryOrderChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “DeliveryOrderChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for PriceCategoryChanged.
        /// </summary>
        private void OnPriceCategoryChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “PriceCategoryChanged”"));
        }

        /// <summary>
        /// This hands the PriceCategoryChanged subscription to plugin.AddResource, then logs.
        /// </summary>
        private void OnPriceCategoryChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “PriceCategoryChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for DiscountTypeChanged.
        /// </summary>
        private void OnDiscountTypeChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “DiscountTypeChanged”"));
        }

        /// <summary>
        /// Registers the DiscountTypeChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnDiscountTypeChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “DiscountTypeChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for DiscountCardChanged.
        /// </summary>
        private void OnDiscountCardChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “DiscountCardChanged”"));
        }

        /// <summary>
        /// Adds the DiscountCardChanged subscription to the plugin before logging.
        /// </summary>
        private void OnDiscountCardChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “DiscountCardChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for PreliminaryOrderChanged.
        /// </summary>
        private void OnPreliminaryOrderChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “PreliminaryOrderChanged”"));
        }

        /// <summary>
        /// This hands the PreliminaryOrderChanged subscription to the plugin, then logs.
        /// </summary>
        private void OnPreliminaryOrderChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “PreliminaryOrderChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for ProductStocksListChanged.
        /// </summary>
        private void OnProductStocksListChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ProductStocksListChanged”"));
        }

        /// <summary>
        /// Registers the ProductStocksListChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnProductStocksListChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ProductStocksListChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for DeliveryCancelCauseChanged.
        /// </summary>
        private void OnDeliveryCancelCauseChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “DeliveryCancelCauseChanged”"));
        }

        /// <summary>
        /// Adds the DeliveryCancelCauseChanged subscription to the plugin before logging.
        /// </summary>
        private void OnDeliveryCancelCauseChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “DeliveryCancelCauseChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for ReserveChanged.
        /// </summary>
        private void OnReserveChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ReserveChanged”"));
        }

        /// <summary>
        /// This hands the ReserveChanged subscription to plugin.AddResource, then logs.
        /// </summary>
        private void OnReserveChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ReserveChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for RegionChanged.
        /// </summary>
        private void OnRegionChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “RegionChanged”"));
        }

        /// <summary>
        /// Registers the RegionChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnRegionChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “RegionChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for CityChanged.
        /// </summary>
        private void OnCityChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “CityChanged”"));
        }

        /// <summary>
        /// Adds the CityChanged subscription to the plugin before logging.
        /// </summary>
        private void OnCityChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “CityChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for StreetChanged.
        /// </summary>
        private void OnStreetChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “StreetChanged”"));
        }

        /// <summary>
        /// This hands the StreetChanged subscription to the plugin, then logs.
        /// </summary>
        private void OnStreetChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “StreetChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for ClientChanged.
        /// </summary>
        private void OnClientChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “ClientChanged”"));
        }

        /// <summary>
        /// Registers the ClientChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnClientChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “ClientChanged”"));
        }

        /// <summary>
        /// This is a log-only hook for MarketingSourceChanged.
        /// </summary>
        private void OnMarketingSourceChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “MarketingSourceChanged”"));
        }

        /// <summary>
        /// Adds the MarketingSourceChanged subscription to the plugin before logging.
        /// </summary>
        private void OnMarketingSourceChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “MarketingSourceChanged”"));
        }

        /// <summary>
        /// Writes an unsubscribe debug line for PaymentTypeChanged.
        /// </summary>
        private void OnPaymentTypeChangedUnsubscribed()
        {
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” unsubscribed from notification “PaymentTypeChanged”"));
        }

        /// <summary>
        /// This hands the PaymentTypeChanged subscription to plugin.AddResource, then logs.
        /// </summary>
        private void OnPaymentTypeChangedSubscribed(IDisposable subscription)
        {
            this.plugin.AddResource(subscription);
            Log.Debug(string.Concat("Plugin “", this.plugin.Name, "” subscribed to notification “PaymentTypeChanged”"));
        }


        /// <summary>
        /// This caches a notification whose tuple holds a Guid, then a read-only collection of
        /// (Guid, decimal) pairs, then a second Guid. Each pair links a Guid to a decimal amount.
        /// </summary>
        private INotification<System.ValueTuple<System.Guid, System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<System.Guid, decimal>>, System.Guid>> partialOrderItemsRemovalTypeSelected;

        /// <summary>
        /// The handlers are action-typed, so subscribers only receive the three-part tuple.
        /// </summary>
        INotification<System.ValueTuple<System.Guid, System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<System.Guid, decimal>>, System.Guid>> INotificationService.PartialOrderItemsRemovalTypeSelected
        {
            get
            {
                // On first read this builds and stores the notification, bound to
                // SubscribeOnPartialOrderItemsRemovalTypeSelected. Later reads reuse it.
                return this.partialOrderItemsRemovalTypeSelected ?? (this.partialOrderItemsRemovalTypeSelected = new SerializableNotification<System.ValueTuple<System.Guid, System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<System.Guid, decimal>>, System.Guid>>(
                    new RemotableFunc<IRemotableAction<System.ValueTuple<System.Guid, System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<System.Guid, decimal>>, System.Guid>>, IDisposable>(SubscribeOnPartialOrderItemsRemovalTypeSelected)));
            }
        }

        /// <summary>
        /// This forwards the handler and this.plugin to the provider's matching method and returns
        /// its IDisposable.
        /// </summary>
        public IDisposable SubscribeOnPartialOrderItemsRemovalTypeSelected(IRemotableAction<System.ValueTuple<System.Guid, System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<System.Guid, decimal>>, System.Guid>> handler)
        {
            return this.provider.SubscribeOnPartialOrderItemsRemovalTypeSelected(handler, this.plugin);
        }


        /// <summary>
        /// This caches a notification whose payload is just two Guids, in the order the provider
        /// supplies them.
        /// </summary>
        private INotification<System.ValueTuple<System.Guid, System.Guid>> removalTypeSelected;

        /// <summary>
        /// It follows the same explicit, lazily built pattern as the other properties.
        /// </summary>
        INotification<System.ValueTuple<System.Guid, System.Guid>> INotificationService.RemovalTypeSelected
        {
            get
            {
                // The notification is built once per instance and wraps
                // SubscribeOnRemovalTypeSelected.
                return this.removalTypeSelected ?? (this.removalTypeSelected = new SerializableNotification<System.ValueTuple<System.Guid, System.Guid>>(
                    new RemotableFunc<IRemotableAction<System.ValueTuple<System.Guid, System.Guid>>, IDisposable>(SubscribeOnRemovalTypeSelected)));
            }
        }

        /// <summary>
        /// This passes the action handler with this.plugin to the provider.
        /// </summary>
        public IDisposable SubscribeOnRemovalTypeSelected(IRemotableAction<System.ValueTuple<System.Guid, System.Guid>> handler)
        {
            return this.provider.SubscribeOnRemovalTypeSelected(handler, this.plugin);
        }


		/// <summary>
		/// This caches the BeforeDeliverySend notification. Here IDeliveryOrder and IViewManager
		/// are written without an alias, so they resolve through the file's using directives.
		/// </summary>
		private INotification<System.ValueTuple<IDeliveryOrder, IViewManager>> beforeDeliverySend;

		/// <summary>
		/// Subscribers get an (IDeliveryOrder, IViewManager) tuple and return nothing.
		/// </summary>
		INotification<System.ValueTuple<IDeliveryOrder, IViewManager>> INotificationService.BeforeDeliverySend
        {
			get
            {
				// This builds the notification on first read, stores it and returns it. Later
				// reads return the stored instance.
				return this.beforeDeliverySend ?? (this.beforeDeliverySend = new SerializableNotification<System.ValueTuple<IDeliveryOrder, IViewManager>>(
                    new RemotableFunc<IRemotableAction<System.ValueTuple<IDeliveryOrder, IViewManager>>, IDisposable>(SubscribeOnBeforeDeliverySend)));
            }
        }

		/// <summary>
		/// This forwards to the provider's SubscribeOnBeforeDeliverySend with this.plugin and
		/// returns its IDisposable unchanged.
		/// </summary>
		public IDisposable SubscribeOnBeforeDeliverySend(IRemotableAction<System.ValueTuple<IDeliveryOrder, IViewManager>> handler)
        {
			return this.provider.SubscribeOnBeforeDeliverySend(handler, this.plugin);
        }
    }
}
