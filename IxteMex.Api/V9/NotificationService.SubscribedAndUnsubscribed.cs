/*
 * Logs plugin subscribe and unsubscribe events for a set of named notifications on the
 * notification service. Each subscribed callback receives the subscription as an IDisposable,
 * registers it with the current plugin through AddResource, and then logs a debug line that names
 * the plugin and the notification. Each unsubscribed callback only logs.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Concurrent;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Data.Kitchen;
using IxteMex.Api.V9.Extensions;
using IxteMex.Common.Helpers;
using IxteMex.Common.MvcFramework;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Takes the handle that represents an active RestaurantChanged subscription. The handle is
        /// not stored in this method; it is kept only by passing it to the plugin.
        /// </summary>
        void OnRestaurantChangedSubscribed(IDisposable subscription)
        {
            // Registering before logging means the plugin already holds the handle when the debug
            // line is written, even if building the log text fails.
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “RestaurantChanged”");
        }

        /// <summary>
        /// Has no parameter and does not touch the plugin's resources, so any handle that was added
        /// on subscribe stays registered with the plugin after this runs.
        /// </summary>
        void OnDeliveryRideChangedUnsubscribed()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DeliveryRideChanged”");
        }

        /// <summary>
        /// Follows the same two steps as the RestaurantChanged handler: register the handle with
        /// the plugin, then log.
        /// </summary>
        void OnDeliveryRideChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “DeliveryRideChanged”");
        }

        void OnPastOrderStornedUnsubscribed()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “PastOrderStorned”");
        }

        void OnPastOrderStornedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “PastOrderStorned”");
        }

        /// <summary>
        /// Like the other unsubscribed callbacks, this only writes a debug line naming the plugin
        /// and the notification.
        /// </summary>
        void OnCustomDataChangedUnsubscribed()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “CustomDataChanged”");
        }

        void OnCustomDataChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “CustomDataChanged”");
        }

        void OnOrderChangedUnsubscribed()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “OrderChanged”");
        }

        /// <summary>
        /// Registers the OrderChanged subscription handle with the plugin in the same way as the
        /// other subscribed callbacks.
        /// </summary>
        void OnOrderChangedSubscribed(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “OrderChanged”");
        }
    }
}
