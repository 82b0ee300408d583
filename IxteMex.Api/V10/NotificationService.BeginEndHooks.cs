/*
 * Pairs of hooks, one pair per notification, track when a plugin subscribes to or unsubscribes
 * from that notification. Each Begin hook takes the IDisposable subscription, hands it to the
 * shared plugin field through AddResource, then writes a debug log line naming the plugin and the
 * notification. Each End hook only writes the matching unsubscribe line and touches no state. The
 * log text takes the notification name from nameof, so it follows the member name.
 */
using System;

namespace IxteMex.Api.V10
{
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        // StopListProductsRemainingAmountsChanged
        private void BeginStopListProductsRemainingAmountsChanged(IDisposable subscription)
        {
            // The subscription is handed to the plugin before anything is logged. If AddResource
            // throws, the debug line below is never written, so the log only reports subscriptions
            // that reached the plugin.
            plugin.AddResource(subscription);
            // nameof becomes the member's simple name at compile time, so renaming the
            // notification also renames it here. For a plugin whose Name is P, this logs: Plugin
            // “P” subscribed to notification “StopListProductsRemainingAmountsChanged”.
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(StopListProductsRemainingAmountsChanged) + "”");
        }

        // DeliverySettingsChanged
        private void EndDeliverySettingsChanged()
        {
            // End hooks take no arguments and only log. They do not remove or dispose anything the
            // plugin received through AddResource in the matching Begin hook.
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(DeliverySettingsChanged) + "”");
        }

        /// <summary>
        /// Like every Begin hook, this passes the subscription on unchanged, with no null check of
        /// its own. What happens on null depends on plugin.AddResource.
        /// </summary>
        private void BeginDeliverySettingsChanged(IDisposable subscription)
        {
            // The plugin keeps this subscription among its resources, which ties the subscription
            // to the plugin rather than to this service.
            plugin.AddResource(subscription);
            // This runs only after AddResource returns normally, so a logged subscribe line means
            // the plugin received the resource.
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(DeliverySettingsChanged) + "”");
        }

        // AutoAdditionSettingsChanged
        private void EndAutoAdditionSettingsChanged()
        {
            // This message differs from the Begin message only in wording, so log filters can pair
            // the subscribe and unsubscribe lines by plugin name and notification name.
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(AutoAdditionSettingsChanged) + "”");
        }

        private void BeginAutoAdditionSettingsChanged(IDisposable subscription)
        {
            // Registering happens before logging here too. Keep that order in every hook so the
            // log stays consistent across notifications.
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(AutoAdditionSettingsChanged) + "”");
        }

        // FrontDeliverySettingsChanged
        private void EndFrontDeliverySettingsChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(FrontDeliverySettingsChanged) + "”");
        }

        private void BeginFrontDeliverySettingsChanged(IDisposable subscription)
        {
            // plugin.Name is read at each call, so a plugin whose Name changes between subscribe
            // and unsubscribe will log different names in the two lines.
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(FrontDeliverySettingsChanged) + "”");
        }

        // QuickMenuUpdated
        private void EndQuickMenuUpdated()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(QuickMenuUpdated) + "”");
        }

        /// <summary>
        /// Every Begin hook has exactly this body. A change to how subscriptions are kept must be
        /// repeated in each pair in this file.
        /// </summary>
        private void BeginQuickMenuUpdated(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(QuickMenuUpdated) + "”");
        }

        // ProductChanged
        private void EndProductChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(ProductChanged) + "”");
        }

        private void BeginProductChanged(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(ProductChanged) + "”");
        }

        // UserSessionChanged
        private void EndUserSessionChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(UserSessionChanged) + "”");
        }

        private void BeginUserSessionChanged(IDisposable subscription)
        {
            // Calling a Begin hook twice with two subscriptions makes two AddResource calls.
            // Nothing in this method detects duplicates.
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(UserSessionChanged) + "”");
        }

        // CurrentUserChanged
        private void EndCurrentUserChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(CurrentUserChanged) + "”");
        }

        private void BeginCurrentUserChanged(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(CurrentUserChanged) + "”");
        }

        // UserChanged
        private void EndUserChanged()
        {
            // This only logs, so an End call without a prior Begin call still writes an
            // unsubscribe line.
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(UserChanged) + "”");
        }

        private void BeginUserChanged(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(UserChanged) + "”");
        }

        // ExternalOperationChanged
        private void EndExternalOperationChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(ExternalOperationChanged) + "”");
        }

        private void BeginExternalOperationChanged(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(ExternalOperationChanged) + "”");
        }

        // RestaurantSectionChanged
        private void EndRestaurantSectionChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(RestaurantSectionChanged) + "”");
        }

        private void BeginRestaurantSectionChanged(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(RestaurantSectionChanged) + "”");
        }

        // TerminalsGroupChanged
        private void EndTerminalsGroupChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(TerminalsGroupChanged) + "”");
        }

        private void BeginTerminalsGroupChanged(IDisposable subscription)
        {
            // The order is the same here: resource first, log second.
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(TerminalsGroupChanged) + "”");
        }

        // RestaurantChanged
        private void EndRestaurantChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(RestaurantChanged) + "”");
        }

        private void BeginRestaurantChanged(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(RestaurantChanged) + "”");
        }

        // DeliveryRideChanged
        private void EndDeliveryRideChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(DeliveryRideChanged) + "”");
        }

        private void BeginDeliveryRideChanged(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(DeliveryRideChanged) + "”");
        }

        // PastOrderStorned
        private void EndPastOrderStorned()
        {
            // The name in the log comes from nameof(PastOrderStorned) and is the member name as
            // written.
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(PastOrderStorned) + "”");
        }

        private void BeginPastOrderStorned(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(PastOrderStorned) + "”");
        }

        // CustomDataChanged
        private void EndCustomDataChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(CustomDataChanged) + "”");
        }

        /// <summary>
        /// This takes the same IDisposable parameter as the other Begin hooks, so callers can wire
        /// every notification the same way.
        /// </summary>
        private void BeginCustomDataChanged(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(CustomDataChanged) + "”");
        }

        // OrderChanged
        private void EndOrderChanged()
        {
            Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “" + nameof(OrderChanged) + "”");
        }

        /// <summary>
        /// The last pair follows the same pattern. If you add a notification, copy this pair and
        /// change only the three nameof targets and the method names.
        /// </summary>
        private void BeginOrderChanged(IDisposable subscription)
        {
            plugin.AddResource(subscription);
            // String concatenation builds the message on every call, even when debug output is not
            // enabled.
            Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “" + nameof(OrderChanged) + "”");
        }
    }
}
