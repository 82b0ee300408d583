/*
 * Gives NotificationService one shared logger and a set of callbacks that record, for the plugin
 * this instance serves, when that plugin subscribes to or unsubscribes from each notification. The
 * static constructor sets Log once, before any instance callback can write with it. Each
 * ...Subscribed callback receives the subscription's IDisposable, passes it to plugin.AddResource
 * and then writes a debug line, while each ...Unsubscribed callback only writes a debug line and
 * touches no plugin state. IsOwnCustomData is a predicate that keeps only custom-data changes
 * tagged with this plugin's module id. Every member reads the instance's plugin field, so that
 * field must be set before any of them runs.
 */
namespace IxteMex.Api.V9
{
    using global::System;

    internal sealed partial class NotificationService
    {
        /// <summary>
        /// Runs once per application domain, before the first instance is created or any static
        /// member is used, so Log is ready for every callback below; if GetLogger throws here,
        /// every later use of NotificationService in that domain fails with
        /// TypeInitializationException.
        /// </summary>
        static NotificationService()
        {
            // Log is assigned in a static constructor, so it is a single logger for the type; all
            // instances write through it and their lines differ only by the plugin name placed in
            // each message.
            Log = global::Brarovo.Framework.Common.LogFactory.Instance.GetLogger(typeof(NotificationService));            
        }

    /// <summary>
    /// Private predicate over custom-data change arguments: args whose PluginModuleId matches this
    /// plugin's ModuleId give true, and args tagged with any other module give false.
    /// </summary>
    bool IsOwnCustomData(global::Brarovo.CashServer.Services.CustomDataChangedEventArgs x)
    {
        // Equality follows the == operator of the id type. A null x or a null plugin throws
        // NullReferenceException here rather than returning false.
        return x.PluginModuleId == plugin.ModuleId;
    }

    /// <summary>
    /// Takes no subscription and does not touch the plugin's resources. It only writes the log
    /// line, so nothing here undoes what the matching Subscribed callback registered.
    /// </summary>
    void OnGetKitchenOrderChangedUnsubscribed()
    {
        // string.Concat treats a null plugin.Name as empty. For a plugin named Demo this reads:
        // Plugin “Demo” unsubscribed from notification “GetKitchenOrderChanged”. The message is
        // built even when debug output is off, because arguments are evaluated before Log.Debug is
        // called.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “GetKitchenOrderChanged”"));
    }

    /// <summary>
    /// Receives the IDisposable produced by a successful subscription and hands it to the plugin
    /// before logging.
    /// </summary>
    void OnGetKitchenOrderChangedSubscribed(IDisposable subscription)
    {
        // AddResource runs first. If it throws, no subscribed line is written and the exception
        // goes to whoever invoked this callback.
        plugin.AddResource(subscription);
        // This line is only reached after the resource was accepted, so a subscribed line in the
        // log means AddResource returned normally.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “GetKitchenOrderChanged”"));
    }

    /// <summary>
    /// Nothing checks that a matching Subscribed call happened earlier, so an unsubscribe is logged
    /// even if no subscribe was ever recorded.
    /// </summary>
    void OnRoleChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “RoleChanged”"));
    }

    /// <summary>
    /// Same order as every other Subscribed callback in this class: registration with the plugin
    /// first, then the debug line.
    /// </summary>
    void OnRoleChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // For a plugin named Demo this logs: Plugin “Demo” subscribed to notification
        // “RoleChanged”.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “RoleChanged”"));
    }

    void OnTableChangedUnsubscribed()
    {
        // The notification name between the curly quotes is a literal and is not derived from the
        // method name. Renaming a notification means editing both strings of its pair by hand.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “TableChanged”"));
    }

    /// <summary>
    /// A null subscription is passed to AddResource unchanged; this method does not check it.
    /// </summary>
    void OnTableChangedSubscribed(IDisposable subscription)
    {
        // Each call adds one resource. Subscribing to TableChanged twice therefore calls
        // AddResource twice, with two separate IDisposable objects.
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “TableChanged”"));
    }

    void OnTerminalChangedUnsubscribed()
    {
        // Only the plugin and the notification name appear in the message. Because no subscription
        // object is passed in, concurrent unsubscribes from the same notification produce
        // identical lines.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “TerminalChanged”"));
    }

    void OnTerminalChangedSubscribed(IDisposable subscription)
    {
        // plugin is read twice in this method. It is an instance field, so every callback on one
        // NotificationService works with the same plugin.
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “TerminalChanged”"));
    }

    void OnOrderTypeChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “OrderTypeChanged”"));
    }

    /// <summary>
    /// Every notification follows the same shape: an Unsubscribed method that only logs, followed
    /// by a Subscribed method that registers the IDisposable and then logs. A new notification
    /// should follow that pattern with the same name in both strings.
    /// </summary>
    void OnOrderTypeChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “OrderTypeChanged”"));
    }

    void OnProductGroupChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductGroupChanged”"));
    }

    void OnProductGroupChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // The log text uses typographic quotes, “ and ”, not ASCII double quotes. A search of the
        // log for a notification name has to match those characters.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductGroupChanged”"));
    }

    void OnProductCategoryChangedUnsubscribed()
    {
        // With no access modifier these methods are private. Only code inside NotificationService
        // can pass them along as callbacks.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductCategoryChanged”"));
    }

    void OnProductCategoryChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductCategoryChanged”"));
    }

    void OnProductItemCategoryChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductItemCategoryChanged”"));
    }

    void OnProductItemCategoryChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // For a plugin named Menu Sync, the spaces stay inside the quotes: Plugin “Menu Sync”
        // subscribed to notification “ProductItemCategoryChanged”.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductItemCategoryChanged”"));
    }

    void OnProductScaleChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductScaleChanged”"));
    }

    void OnProductScaleChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductScaleChanged”"));
    }

    void OnMeasuringUnitChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “MeasuringUnitChanged”"));
    }

    void OnMeasuringUnitChangedSubscribed(IDisposable subscription)
    {
        // If plugin is null, the NullReferenceException is raised here, before anything is logged,
        // so a failed subscribe leaves no trace in the debug output.
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “MeasuringUnitChanged”"));
    }

    void OnProductSizeChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductSizeChanged”"));
    }

    void OnProductSizeChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductSizeChanged”"));
    }

    void OnProductTagChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductTagChanged”"));
    }

    void OnProductTagChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductTagChanged”"));
    }

    void OnProductTagGroupChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductTagGroupChanged”"));
    }

    void OnProductTagGroupChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductTagGroupChanged”"));
    }

    void OnCompoundItemTemplateChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “CompoundItemTemplateChanged”"));
    }

    void OnCompoundItemTemplateChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // The notification name is the only part that differs between the Subscribed methods. Each
        // one registers its subscription in the same way, regardless of which notification it
        // belongs to.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “CompoundItemTemplateChanged”"));
    }

    void OnRemovalTypeChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “RemovalTypeChanged”"));
    }

    void OnRemovalTypeChangedSubscribed(IDisposable subscription)
    {
        // Registering the subscription with the plugin is the only side effect besides logging. No
        // field of NotificationService itself records which notifications are active.
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “RemovalTypeChanged”"));
    }

    void OnDeliveryOrderChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DeliveryOrderChanged”"));
    }

    void OnDeliveryOrderChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DeliveryOrderChanged”"));
    }

    void OnPriceCategoryChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “PriceCategoryChanged”"));
    }

    void OnPriceCategoryChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “PriceCategoryChanged”"));
    }

    void OnDiscountTypeChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DiscountTypeChanged”"));
    }

    void OnDiscountTypeChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // The log line does not include the subscription's identity, so two subscriptions to
        // DiscountTypeChanged from one plugin are told apart only by their order in the log.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DiscountTypeChanged”"));
    }

    void OnDiscountCardChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DiscountCardChanged”"));
    }

    void OnDiscountCardChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DiscountCardChanged”"));
    }

    void OnPreliminaryOrderChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “PreliminaryOrderChanged”"));
    }

    void OnPreliminaryOrderChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “PreliminaryOrderChanged”"));
    }

    void OnProductStocksListChangedUnsubscribed()
    {
        // No locking is done, so calls from several threads can interleave their AddResource and
        // Log.Debug steps, and the log order may differ from the order in which subscriptions
        // happened.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductStocksListChanged”"));
    }

    void OnProductStocksListChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductStocksListChanged”"));
    }

    void OnDeliveryCancelCauseChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DeliveryCancelCauseChanged”"));
    }

    void OnDeliveryCancelCauseChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DeliveryCancelCauseChanged”"));
    }

    void OnReserveChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ReserveChanged”"));
    }

    void OnReserveChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ReserveChanged”"));
    }

    void OnRegionChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “RegionChanged”"));
    }

    void OnRegionChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “RegionChanged”"));
    }

    void OnCityChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “CityChanged”"));
    }

    void OnCityChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // Concatenation joins five parts: the prefix, plugin.Name, the middle text, the
        // notification name and the closing quote. For a plugin named Demo and CityChanged the
        // result has no trailing period.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “CityChanged”"));
    }

    void OnStreetChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “StreetChanged”"));
    }

    void OnStreetChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “StreetChanged”"));
    }

    void OnClientChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ClientChanged”"));
    }

    void OnClientChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ClientChanged”"));
    }

    void OnMarketingSourceChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “MarketingSourceChanged”"));
    }

    void OnMarketingSourceChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “MarketingSourceChanged”"));
    }

    void OnPaymentTypeChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “PaymentTypeChanged”"));
    }

    void OnPaymentTypeChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “PaymentTypeChanged”"));
    }

    void OnDonationTypeChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DonationTypeChanged”"));
    }

    void OnDonationTypeChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // The message says subscribed because AddResource has already returned when this line
        // runs; an exception there would skip it.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DonationTypeChanged”"));
    }

    void OnTaxCategoryChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “TaxCategoryChanged”"));
    }

    void OnTaxCategoryChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “TaxCategoryChanged”"));
    }

    void OnCafeSessionChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “CafeSessionChanged”"));
    }

    void OnCafeSessionChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “CafeSessionChanged”"));
    }

    void OnWaiterTeamChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “WaiterTeamChanged”"));
    }

    void OnWaiterTeamChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “WaiterTeamChanged”"));
    }

    void OnChangeSumChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ChangeSumChanged”"));
    }

    void OnChangeSumChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ChangeSumChanged”"));
    }

    void OnScreenChangedUnsubscribed()
    {
        // Like every Unsubscribed method here, this one runs to completion even when plugin.Name
        // is null, because string.Concat substitutes an empty string.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ScreenChanged”"));
    }

    void OnScreenChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ScreenChanged”"));
    }

    void OnOrderBillCancelledUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “OrderBillCancelled”"));
    }

    void OnOrderBillCancelledSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “OrderBillCancelled”"));
    }

    void OnConnectionToMainTerminalChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ConnectionToMainTerminalChanged”"));
    }

    void OnConnectionToMainTerminalChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ConnectionToMainTerminalChanged”"));
    }

    void OnStopListProductsRemainingAmountsChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “StopListProductsRemainingAmountsChanged”"));
    }

    void OnStopListProductsRemainingAmountsChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // The longest name in this group still follows the fixed shape: Plugin “Demo” subscribed
        // to notification “StopListProductsRemainingAmountsChanged”.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “StopListProductsRemainingAmountsChanged”"));
    }

    void OnDeliverySettingsChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “DeliverySettingsChanged”"));
    }

    void OnDeliverySettingsChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “DeliverySettingsChanged”"));
    }

    void OnAutoAdditionSettingsChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “AutoAdditionSettingsChanged”"));
    }

    void OnAutoAdditionSettingsChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “AutoAdditionSettingsChanged”"));
    }

    void OnFrontDeliverySettingsChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “FrontDeliverySettingsChanged”"));
    }

    void OnFrontDeliverySettingsChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “FrontDeliverySettingsChanged”"));
    }

    void OnQuickMenuUpdatedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “QuickMenuUpdated”"));
    }

    void OnQuickMenuUpdatedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // The IDisposable arrives already created. This method neither calls Dispose nor keeps its
        // own reference; the only reference left here is the one given to AddResource.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “QuickMenuUpdated”"));
    }

    void OnProductChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ProductChanged”"));
    }

    void OnProductChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ProductChanged”"));
    }

    void OnUserSessionChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “UserSessionChanged”"));
    }

    void OnUserSessionChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “UserSessionChanged”"));
    }

    void OnCurrentUserChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “CurrentUserChanged”"));
    }

    void OnCurrentUserChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // CurrentUserChanged and UserChanged are separate notifications with separate literal
        // names, so each has its own pair of log lines.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “CurrentUserChanged”"));
    }

    void OnUserChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “UserChanged”"));
    }

    void OnUserChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “UserChanged”"));
    }

    void OnExternalOperationChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “ExternalOperationChanged”"));
    }

    void OnExternalOperationChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        // The subscribed line is written once per call. It reflects this callback being invoked,
        // not how many handlers the notification has.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “ExternalOperationChanged”"));
    }

    void OnRestaurantSectionChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “RestaurantSectionChanged”"));
    }

    void OnRestaurantSectionChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “RestaurantSectionChanged”"));
    }

    void OnTerminalsGroupChangedUnsubscribed()
    {
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “TerminalsGroupChanged”"));
    }

    void OnTerminalsGroupChangedSubscribed(IDisposable subscription)
    {
        plugin.AddResource(subscription);
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” subscribed to notification “TerminalsGroupChanged”"));
    }

    void OnRestaurantChangedUnsubscribed()
    {
        // Like the other Unsubscribed methods, this one relies on the static Log set by the static
        // constructor and on the plugin field set for this instance. It changes neither of them.
        Log.Debug(string.Concat("Plugin “", plugin.Name, "” unsubscribed from notification “RestaurantChanged”"));
    }
    }
}
