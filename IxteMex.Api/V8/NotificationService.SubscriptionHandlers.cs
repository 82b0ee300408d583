/*
 * Part of a remotable notification service that connects a plugin to the cash server's
 * notifications. Subscribe calls are forwarded to `provider` together with `plugin`, and the
 * resulting `IDisposable` is returned to the caller. The `BeforeCustomDataClear` property builds
 * its notification wrapper on first read and then reuses it. The rest of the class is pairs of
 * callbacks per notification: the "Subscribed" one hands the subscription to the plugin through
 * `AddResource` and logs, while the "Unsubscribed" one only logs. All of them share the static
 * `Log` and the instance fields `plugin` and `provider`.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Extensions;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Settings;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.UI;
using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using CashServer_Data = Brarovo.CashServer.Services.Data;
using InternalData = Brarovo.CashServer.Services.Data;
using Config = Brarovo.CashServer.Services.Config;

using GL = global::Localization.Front;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// One logger shared by every instance of the class. It is assigned once, in the static
        /// constructor, and is never reassigned.
        /// </summary>
        private static readonly log4net.ILog Log;

        /// <summary>
        /// The runtime runs this once per application domain, before the type is first used. So
        /// `Log` is set before any instance method can write a debug line.
        /// </summary>
        static NotificationService()
        {
            // The logger is keyed by the `NotificationService` type, so messages from all
            // instances and all plugins share one logger category.
            Log = LogFactory.Instance.GetLogger(typeof(NotificationService));
        }

        /// <summary>
        /// Forwards the handler to `provider` together with `plugin`, so the provider knows which
        /// plugin subscribed. The handler receives a tuple of the parent order, the child order, an
        /// operation service and a view manager. The returned `IDisposable` is whatever the
        /// provider returns for ending the subscription.
        /// </summary>
        public IDisposable SubscribeOnChildOrderCreated(IRemotableAction<(IOrder parent, IOrder child, IOperationService os, IViewManager vm)> handler)
            => provider.SubscribeOnChildOrderCreated(handler, plugin);

        /// <summary>
        /// Explicit implementation of the interface property. The notification object is created on
        /// the first get and cached in `beforeCustomDataClear`, so later gets return the same
        /// instance rather than a new wrapper each time.
        /// </summary>
        INotification<IDictionary<string, string>, IReadOnlyCollection<string>> INotificationService.BeforeCustomDataClear
        {
            get
            {
                // The `??` assignment builds the wrapper only while the field is null. Its
                // subscribe delegate points back at `SubscribeOnBeforeCustomDataClear`, so
                // subscribing through the returned notification takes the same provider path as
                // calling that method directly.
                return beforeCustomDataClear ?? (beforeCustomDataClear = new SerializableNotification<IDictionary<string, string>, IReadOnlyCollection<string>>(
                    new RemotableFunc<IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>>, IDisposable>(SubscribeOnBeforeCustomDataClear)));
            }
        }

        /// <summary>
        /// The handler takes a string-to-string dictionary and returns a collection of strings.
        /// Like the other subscribe methods, it passes `plugin` to the provider and returns the
        /// provider's subscription handle unchanged.
        /// </summary>
        public IDisposable SubscribeOnBeforeCustomDataClear(IRemotableFunc<IDictionary<string, string>, IReadOnlyCollection<string>> handler)
            => provider.SubscribeOnBeforeCustomDataClear(handler, plugin);
        
        #region Services.

        #region Services.CustomDataChanged

        /// <summary>
        /// Returns `true` only when the event's `PluginModuleId` equals this plugin's `ModuleId`;
        /// for example, ids 7 and 7 give `true`, and 7 and 8 give `false`. It lets custom data
        /// changes made under this plugin's module id be told apart from those made by other
        /// modules.
        /// </summary>
        private bool IsOwnCustomDataChange(Brarovo.CashServer.Services.CustomDataChangedEventArgs x)
        {
            return x.PluginModuleId == plugin.ModuleId;
        }

        #endregion

        #region Services.RoleListChanged

        /// <summary>
        /// Only writes a debug line. It neither disposes nor removes the resource that
        /// `OnRoleChangedSubscribed` registered with the plugin.
        /// </summary>
        private void OnRoleChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RoleChanged”");
        }

        /// <summary>
        /// Takes the `IDisposable` of a RoleChanged subscription and registers it with the plugin,
        /// then logs. Registration comes before logging, so the resource is held even if logging
        /// throws.
        /// </summary>
        private void OnRoleChangedSubscribed(IDisposable subscription)
        {
            // The plugin takes the subscription as a resource, which ties the subscription handle
            // to the plugin object rather than to this service.
            plugin.AddResource(subscription);
            // The plugin name is interpolated between curly quotes; a null `Name` prints as an
            // empty string, not as an error.
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RoleChanged”");
        }

        #endregion

        #region Services.TableChanged

        /// <summary>
        /// Logs only; the TableChanged subscription handle stays registered with the plugin.
        /// </summary>
        private void OnTableChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “TableChanged”");
        }

        /// <summary>
        /// Same pattern as the role callback: add the TableChanged subscription to the plugin's
        /// resources, then log.
        /// </summary>
        private void OnTableChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TableChanged”");
        }

        #endregion

        #region Services.TerminalListChanged

        /// <summary>
        /// Debug log only, for the end of a TerminalChanged subscription.
        /// </summary>
        private void OnTerminalChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “TerminalChanged”");
        }

        /// <summary>
        /// Registers the TerminalChanged subscription with the plugin before writing the debug
        /// line.
        /// </summary>
        private void OnTerminalChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TerminalChanged”");
        }

        #endregion

        #region Services.OrderTypeListChanged

        /// <summary>
        /// Writes the OrderTypeChanged unsubscription to the debug log; no state changes.
        /// </summary>
        private void OnOrderTypeChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “OrderTypeChanged”");
        }

        /// <summary>
        /// Hands the OrderTypeChanged subscription to the plugin as a resource, then logs it.
        /// </summary>
        private void OnOrderTypeChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderTypeChanged”");
        }

        #endregion

        #region Services.ProductGroupChanged

        /// <summary>
        /// Only logs that the ProductGroupChanged subscription ended.
        /// </summary>
        private void OnProductGroupChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductGroupChanged”");
        }

        /// <summary>
        /// Keeps the ProductGroupChanged subscription in the plugin's resources and logs the event.
        /// </summary>
        private void OnProductGroupChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductGroupChanged”");
        }

        #endregion

        #region Services.ProductCategoryChanged

        /// <summary>
        /// Logging only; nothing is removed from the plugin.
        /// </summary>
        private void OnProductCategoryChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductCategoryChanged”");
        }

        /// <summary>
        /// The ProductCategoryChanged subscription is added to the plugin, then a debug line is
        /// written.
        /// </summary>
        private void OnProductCategoryChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductCategoryChanged”");
        }

        #endregion

        #region Services.ProductItemCategoryChanged

        /// <summary>
        /// Debug line for the ProductItemCategoryChanged unsubscription.
        /// </summary>
        private void OnProductItemCategoryChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductItemCategoryChanged”");
        }

        /// <summary>
        /// Registers the ProductItemCategoryChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnProductItemCategoryChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductItemCategoryChanged”");
        }

        #endregion

        #region Services.ProductScaleChanged

        /// <summary>
        /// Only logs the ProductScaleChanged unsubscription.
        /// </summary>
        private void OnProductScaleChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductScaleChanged”");
        }

        /// <summary>
        /// Adds the ProductScaleChanged subscription to the plugin's resources before logging.
        /// </summary>
        private void OnProductScaleChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductScaleChanged”");
        }

        #endregion

        #region Services.ProductSizeChanged

        /// <summary>
        /// Logs the end of the ProductSizeChanged subscription without touching any state.
        /// </summary>
        private void OnProductSizeChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductSizeChanged”");
        }

        /// <summary>
        /// The ProductSizeChanged subscription becomes a plugin resource; then the debug line
        /// follows.
        /// </summary>
        private void OnProductSizeChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductSizeChanged”");
        }

        #endregion

        #region Services.ProductTagListChanged

        /// <summary>
        /// Debug log only for ProductTagChanged.
        /// </summary>
        private void OnProductTagChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductTagChanged”");
        }

        /// <summary>
        /// Registers the ProductTagChanged subscription with the plugin and logs it.
        /// </summary>
        private void OnProductTagChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductTagChanged”");
        }

        #endregion

        #region Services.ProductTagGroupListChanged

        /// <summary>
        /// Only logs the ProductTagGroupChanged unsubscription.
        /// </summary>
        private void OnProductTagGroupChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductTagGroupChanged”");
        }

        /// <summary>
        /// Adds the ProductTagGroupChanged subscription to the plugin, then logs.
        /// </summary>
        private void OnProductTagGroupChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductTagGroupChanged”");
        }

        #endregion

        #region Services.ProductCompoundIngredientTemplatesUpdated

        /// <summary>
        /// Logs that the CompoundItemTemplateChanged subscription ended; the text differs from the
        /// enclosing region name but matches the method name.
        /// </summary>
        private void OnCompoundItemTemplateChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CompoundItemTemplateChanged”");
        }

        /// <summary>
        /// Hands the CompoundItemTemplateChanged subscription to the plugin as a resource, then
        /// logs.
        /// </summary>
        private void OnCompoundItemTemplateChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CompoundItemTemplateChanged”");
        }

        #endregion

        #region Services.RemovalTypeListChanged

        /// <summary>
        /// Debug log only for RemovalTypeChanged.
        /// </summary>
        private void OnRemovalTypeChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RemovalTypeChanged”");
        }

        /// <summary>
        /// Keeps the RemovalTypeChanged subscription in the plugin's resources and logs.
        /// </summary>
        private void OnRemovalTypeChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RemovalTypeChanged”");
        }

        #endregion

        #region Services.OrderChanged

        /// <summary>
        /// Only logs the OrderChanged unsubscription.
        /// </summary>
        private void OnOrderChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “OrderChanged”");
        }

        /// <summary>
        /// Registers the OrderChanged subscription with the plugin before the debug line.
        /// </summary>
        private void OnOrderChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderChanged”");
        }

        #endregion

        #region Services.DeliveryOrderChanged

        /// <summary>
        /// Logging only, for DeliveryOrderChanged.
        /// </summary>
        private void OnDeliveryOrderChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryOrderChanged”");
        }

        /// <summary>
        /// The DeliveryOrderChanged subscription is added to the plugin, then logged.
        /// </summary>
        private void OnDeliveryOrderChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryOrderChanged”");
        }

        #endregion

        #region Services.PriceListListChanged

        /// <summary>
        /// Logs the PriceCategoryChanged unsubscription; the log text follows the method name, not
        /// the region name.
        /// </summary>
        private void OnPriceCategoryChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PriceCategoryChanged”");
        }

        /// <summary>
        /// Adds the PriceCategoryChanged subscription to the plugin's resources and logs.
        /// </summary>
        private void OnPriceCategoryChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PriceCategoryChanged”");
        }

        #endregion

        #region Services.DiscountTypeListChanged

        /// <summary>
        /// Debug log only for DiscountTypeChanged.
        /// </summary>
        private void OnDiscountTypeChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DiscountTypeChanged”");
        }

        /// <summary>
        /// Registers the DiscountTypeChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnDiscountTypeChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DiscountTypeChanged”");
        }

        #endregion

        #region Services.DiscountCardListChanged

        /// <summary>
        /// Only logs the DiscountCardChanged unsubscription.
        /// </summary>
        private void OnDiscountCardChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DiscountCardChanged”");
        }

        /// <summary>
        /// The DiscountCardChanged subscription becomes a plugin resource before logging.
        /// </summary>
        private void OnDiscountCardChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DiscountCardChanged”");
        }

        #endregion

        #region Services.KitchenOrderPrintChanged

        /// <summary>
        /// Logs the end of a KitchenOrderChanged subscription.
        /// </summary>
        private void OnKitchenOrderChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “KitchenOrderChanged”");
        }

        /// <summary>
        /// Hands the KitchenOrderChanged subscription to the plugin and writes a debug line.
        /// </summary>
        private void OnKitchenOrderChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “KitchenOrderChanged”");
        }

        #endregion

        #region Services.PreliminaryOrderChanged

        /// <summary>
        /// Debug log only for PreliminaryOrderChanged.
        /// </summary>
        private void OnPreliminaryOrderChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PreliminaryOrderChanged”");
        }

        /// <summary>
        /// Adds the PreliminaryOrderChanged subscription to the plugin, then logs.
        /// </summary>
        private void OnPreliminaryOrderChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PreliminaryOrderChanged”");
        }

        #endregion

        #region Services.ProductStockBalanceChanged

        /// <summary>
        /// Only logs the ProductStocksListChanged unsubscription.
        /// </summary>
        private void OnProductStocksListChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductStocksListChanged”");
        }

        /// <summary>
        /// Registers the ProductStocksListChanged subscription as a plugin resource and logs.
        /// </summary>
        private void OnProductStocksListChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductStocksListChanged”");
        }

        #endregion

        #region Services.DeliveryCancelCauseChanged

        /// <summary>
        /// Logging only, for DeliveryCancelCauseChanged.
        /// </summary>
        private void OnDeliveryCancelCauseChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryCancelCauseChanged”");
        }

        /// <summary>
        /// Keeps the DeliveryCancelCauseChanged subscription in the plugin's resources, then logs.
        /// </summary>
        private void OnDeliveryCancelCauseChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryCancelCauseChanged”");
        }

        #endregion

        #region Services.ReserveChanged

        /// <summary>
        /// Debug log only for ReserveChanged.
        /// </summary>
        private void OnReserveChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ReserveChanged”");
        }

        /// <summary>
        /// Adds the ReserveChanged subscription to the plugin before the debug line.
        /// </summary>
        private void OnReserveChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ReserveChanged”");
        }

        #endregion

        #region Services.RegionListChanged

        /// <summary>
        /// Only logs the RegionChanged unsubscription.
        /// </summary>
        private void OnRegionChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RegionChanged”");
        }

        /// <summary>
        /// Registers the RegionChanged subscription with the plugin and logs it.
        /// </summary>
        private void OnRegionChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RegionChanged”");
        }

        #endregion

        #region Services.CityListChanged

        /// <summary>
        /// Logs the CityChanged unsubscription without changing state.
        /// </summary>
        private void OnCityChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CityChanged”");
        }

        /// <summary>
        /// The CityChanged subscription becomes a plugin resource, then is logged.
        /// </summary>
        private void OnCityChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CityChanged”");
        }

        #endregion

        #region Services.StreetListChanged

        /// <summary>
        /// Debug log only for StreetChanged.
        /// </summary>
        private void OnStreetChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “StreetChanged”");
        }

        /// <summary>
        /// Adds the StreetChanged subscription to the plugin, then logs.
        /// </summary>
        private void OnStreetChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “StreetChanged”");
        }

        #endregion

        #region Services.ClientListChanged

        /// <summary>
        /// Only logs the ClientChanged unsubscription.
        /// </summary>
        private void OnClientChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ClientChanged”");
        }

        /// <summary>
        /// Hands the ClientChanged subscription to the plugin as a resource and logs.
        /// </summary>
        private void OnClientChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ClientChanged”");
        }

        #endregion

        #region Services.MarketingSourceListChanged

        /// <summary>
        /// Logging only, for MarketingSourceChanged.
        /// </summary>
        private void OnMarketingSourceChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “MarketingSourceChanged”");
        }

        /// <summary>
        /// Registers the MarketingSourceChanged subscription with the plugin before logging.
        /// </summary>
        private void OnMarketingSourceChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “MarketingSourceChanged”");
        }

        #endregion

        #region Services.PaymentTypeListChanged

        /// <summary>
        /// Debug log only for PaymentTypeChanged.
        /// </summary>
        private void OnPaymentTypeChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PaymentTypeChanged”");
        }

        /// <summary>
        /// Adds the PaymentTypeChanged subscription to the plugin's resources, then logs.
        /// </summary>
        private void OnPaymentTypeChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PaymentTypeChanged”");
        }

        #endregion

        #region Services.DonationList

        /// <summary>
        /// Only logs the DonationTypeChanged unsubscription.
        /// </summary>
        private void OnDonationTypeChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DonationTypeChanged”");
        }

        /// <summary>
        /// Keeps the DonationTypeChanged subscription as a plugin resource and logs it.
        /// </summary>
        private void OnDonationTypeChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DonationTypeChanged”");
        }

        #endregion

        #region Services.TaxCategoryListChanged

        /// <summary>
        /// Logs the end of a TaxCategoryChanged subscription.
        /// </summary>
        private void OnTaxCategoryChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “TaxCategoryChanged”");
        }

        /// <summary>
        /// Registers the TaxCategoryChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnTaxCategoryChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TaxCategoryChanged”");
        }

        #endregion

        #region Services.MenusUpdated

        /// <summary>
        /// Logs the CafeSessionChanged unsubscription; the region name differs, so search by method
        /// name.
        /// </summary>
        private void OnCafeSessionChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CafeSessionChanged”");
        }

        /// <summary>
        /// Adds the CafeSessionChanged subscription to the plugin before the debug line.
        /// </summary>
        private void OnCafeSessionChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CafeSessionChanged”");
        }

        #endregion

        #region Services.WaiterTeamsUpdated

        /// <summary>
        /// Debug log only for WaiterTeamChanged.
        /// </summary>
        private void OnWaiterTeamChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “WaiterTeamChanged”");
        }

        /// <summary>
        /// Hands the WaiterTeamChanged subscription to the plugin and logs.
        /// </summary>
        private void OnWaiterTeamChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “WaiterTeamChanged”");
        }

        #endregion

        #region Services.ChangeSumsListUpdated

        /// <summary>
        /// Only logs the ChangeSumChanged unsubscription.
        /// </summary>
        private void OnChangeSumChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ChangeSumChanged”");
        }

        /// <summary>
        /// Registers the ChangeSumChanged subscription as a plugin resource, then logs.
        /// </summary>
        private void OnChangeSumChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ChangeSumChanged”");
        }

        #endregion

        #region Services.ScreensUpdated

        /// <summary>
        /// Logging only, for ScreenChanged.
        /// </summary>
        private void OnScreenChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ScreenChanged”");
        }

        /// <summary>
        /// Adds the ScreenChanged subscription to the plugin and writes a debug line.
        /// </summary>
        private void OnScreenChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ScreenChanged”");
        }

        #endregion

        #region Services.OrderBillChanged

        /// <summary>
        /// Logs the OrderBillCancelled unsubscription; the region is named for bill changes, but
        /// the callback and log say cancelled.
        /// </summary>
        private void OnOrderBillCancelledUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “OrderBillCancelled”");
        }

        /// <summary>
        /// Keeps the OrderBillCancelled subscription in the plugin's resources, then logs.
        /// </summary>
        private void OnOrderBillCancelledSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderBillCancelled”");
        }

        #endregion

        #region Services.ConnectionToMainTerminalChanged

        /// <summary>
        /// Debug log only for ConnectionToMainTerminalChanged.
        /// </summary>
        private void OnConnectionToMainTerminalChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ConnectionToMainTerminalChanged”");
        }

        /// <summary>
        /// Registers the ConnectionToMainTerminalChanged subscription with the plugin before
        /// logging.
        /// </summary>
        private void OnConnectionToMainTerminalChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ConnectionToMainTerminalChanged”");
        }

        #endregion

        #region Services.StopListChanged

        /// <summary>
        /// Only logs the StopListProductsRemainingAmountsChanged unsubscription.
        /// </summary>
        private void OnStopListProductsRemainingAmountsChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “StopListProductsRemainingAmountsChanged”");
        }

        /// <summary>
        /// Adds the StopListProductsRemainingAmountsChanged subscription to the plugin, then logs.
        /// </summary>
        private void OnStopListProductsRemainingAmountsChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “StopListProductsRemainingAmountsChanged”");
        }

        #endregion

        #region Services.DeliverySettingsSmsSendingSettingsChanged

        /// <summary>
        /// Logs the DeliverySettingsChanged unsubscription, whatever the narrower region name says.
        /// </summary>
        private void OnDeliverySettingsChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliverySettingsChanged”");
        }

        /// <summary>
        /// Hands the DeliverySettingsChanged subscription to the plugin as a resource and logs.
        /// </summary>
        private void OnDeliverySettingsChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliverySettingsChanged”");
        }

        #endregion

        #region Services.QuickMenuUpdated

        /// <summary>
        /// Debug log only for QuickMenuUpdated.
        /// </summary>
        private void OnQuickMenuUpdatedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “QuickMenuUpdated”");
        }

        /// <summary>
        /// Registers the QuickMenuUpdated subscription with the plugin, then logs.
        /// </summary>
        private void OnQuickMenuUpdatedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “QuickMenuUpdated”");
        }

        #endregion

        #region Services.ProductChanged

        /// <summary>
        /// Only logs the ProductChanged unsubscription.
        /// </summary>
        private void OnProductChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductChanged”");
        }

        /// <summary>
        /// Adds the ProductChanged subscription to the plugin's resources before the debug line.
        /// </summary>
        private void OnProductChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductChanged”");
        }

        #endregion

        #region Services.UserSessionChanged

        /// <summary>
        /// Logging only, for UserSessionChanged.
        /// </summary>
        private void OnUserSessionChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “UserSessionChanged”");
        }

        /// <summary>
        /// Keeps the UserSessionChanged subscription as a plugin resource and logs.
        /// </summary>
        private void OnUserSessionChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “UserSessionChanged”");
        }

        #endregion

        #region Services.CurrentUserChanged

        /// <summary>
        /// Debug log only for CurrentUserChanged.
        /// </summary>
        private void OnCurrentUserChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CurrentUserChanged”");
        }

        /// <summary>
        /// Registers the CurrentUserChanged subscription with the plugin, then logs.
        /// </summary>
        private void OnCurrentUserChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CurrentUserChanged”");
        }

        #endregion

        #region Services.UserChanged

        /// <summary>
        /// Only logs the UserChanged unsubscription.
        /// </summary>
        private void OnUserChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “UserChanged”");
        }

        /// <summary>
        /// Adds the UserChanged subscription to the plugin and writes a debug line.
        /// </summary>
        private void OnUserChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “UserChanged”");
        }

        #endregion

        #region Services.ExternalOperationUpdated

        /// <summary>
        /// Logs the ExternalOperationChanged unsubscription.
        /// </summary>
        private void OnExternalOperationChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ExternalOperationChanged”");
        }

        /// <summary>
        /// Hands the ExternalOperationChanged subscription to the plugin before logging.
        /// </summary>
        private void OnExternalOperationChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ExternalOperationChanged”");
        }

        #endregion

        #region Services.RestaurantSectionListChanged

        /// <summary>
        /// Debug log only for RestaurantSectionChanged.
        /// </summary>
        private void OnRestaurantSectionChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RestaurantSectionChanged”");
        }

        /// <summary>
        /// Registers the RestaurantSectionChanged subscription as a plugin resource, then logs.
        /// </summary>
        private void OnRestaurantSectionChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RestaurantSectionChanged”");
        }

        #endregion

        #region Services.TerminalsGroupListChanged

        /// <summary>
        /// Only logs the TerminalsGroupChanged unsubscription.
        /// </summary>
        private void OnTerminalsGroupChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “TerminalsGroupChanged”");
        }

        /// <summary>
        /// Adds the TerminalsGroupChanged subscription to the plugin and logs it.
        /// </summary>
        private void OnTerminalsGroupChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TerminalsGroupChanged”");
        }

        #endregion

        #region Services.RestaurantUpdated

        /// <summary>
        /// Logging only, for RestaurantChanged.
        /// </summary>
        private void OnRestaurantChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RestaurantChanged”");
        }

        /// <summary>
        /// Keeps the RestaurantChanged subscription in the plugin's resources, then logs.
        /// </summary>
        private void OnRestaurantChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RestaurantChanged”");
        }

        #endregion

        #region Services.DeliveryRideChanged

        /// <summary>
        /// Debug log only for DeliveryRideChanged.
        /// </summary>
        private void OnDeliveryRideChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryRideChanged”");
        }

        /// <summary>
        /// Registers the DeliveryRideChanged subscription with the plugin before the debug line.
        /// </summary>
        private void OnDeliveryRideChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryRideChanged”");
        }

        #endregion

        #region Services.PastOrderStorned

        /// <summary>
        /// Only logs the PastOrderStorned unsubscription.
        /// </summary>
        private void OnPastOrderStornedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PastOrderStorned”");
        }

        /// <summary>
        /// Adds the PastOrderStorned subscription to the plugin, then logs.
        /// </summary>
        private void OnPastOrderStornedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PastOrderStorned”");
        }

        #endregion

        #region Services.AdditionalPaymentInformationChanged

        /// <summary>
        /// Logs the CustomDataChanged unsubscription; the callbacks sit in a region named for
        /// payment information, but the log text names CustomDataChanged.
        /// </summary>
        private void OnCustomDataChangedUnsubscribed()
        {
            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CustomDataChanged”");
        }

        /// <summary>
        /// Last pair of the same pattern: the CustomDataChanged subscription goes to the plugin's
        /// resources first, then the debug line is written.
        /// </summary>
        private void OnCustomDataChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CustomDataChanged”");
        }

        #endregion        
        
        #endregion
    }
}
