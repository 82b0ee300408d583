/*
 * Exposes to plugins a set of operations: storno lookup lists, starting and stopping order
 * services, the organization fingerprint, kitchen order and item status changes, available kitchen
 * statuses and opening personal sessions. Each one wraps a private overload of the same name.
 * Every entry point follows the same path: read whether trace logging is on and, if so, make a
 * GUID that ties its start and end trace lines together; record a usage metric tagged with API
 * version, plugin name and plugin version; write the start trace; check arguments; turn API
 * objects into internal sources; then run the inner call inside a PreventDisposing scope with a
 * debug line and an end trace. Argument checks run after the metric and the start trace, so
 * rejected calls are still counted and traced. Starting and stopping a service also require
 * extensionPoint to be zero or to carry the flag with value 32.
 */
extern alias IxteMexApiV10Preview1;
using log4net;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Lists removal types for storno of past order items. Each item from the inner call goes
        /// through one fresh Projector and is copied into a List, so the caller gets projected
        /// objects rather than the inner ones. An empty inner sequence yields an empty list.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems() {
            // isTraceEnabled is read once, so the correlation id, the start line and the end line
            // all follow the same decision for the whole call.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // With tracing off the id stays empty and no GUID is created, so Guid.NewGuid runs
            // only when trace lines will carry it.
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The counter is recorded before any argument check, as in every method here, so calls
            // that are later rejected are counted too.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_removal_types_to_storno_past_order_items", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method GetRemovalTypesToStornoPastOrderItems from plugin “" + plugin.Name + "” (" + start + ")");
            }

            // The using block ends the PreventDisposing scope even when the inner call throws. The
            // end trace line is written only on normal return.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);
                var projector = new Data.Projector();
                // ToList runs the projection inside the PreventDisposing scope. A lazy Select
                // returned past the using block would run only after the scope had ended.
                var result = GetRemovalTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method GetRemovalTypesToStornoPastOrderItems from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, start));
                }
                return result;
            }
        }


        /// <summary>
        /// Lists payment types for storno of past order items, with the same projection as removal
        /// types: one Projector per call, and the result is copied into a List before leaving the
        /// scope.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_types_to_storno_past_order_items", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method GetPaymentTypesToStornoPastOrderItems from plugin “" + plugin.Name + "” (" + start + ")");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
                var projector = new Data.Projector();
                // The result is materialized here so that its Count in the end trace and the
                // returned list are the same snapshot.
                var result = GetPaymentTypesToStornoPastOrderItems().Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method GetPaymentTypesToStornoPastOrderItems from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, start));
                }
                return result;
            }
        }


        /// <summary>
        /// Taxation systems are returned exactly as the inner call gives them. There is no
        /// projection step, unlike the removal and payment type lists.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_taxation_systems_to_storno_past_order_items", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method GetTaxationSystemsToStornoPastOrderItems from plugin “" + plugin.Name + "” (" + start + ")");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
                var result = GetTaxationSystemsToStornoPastOrderItems();
                if (isTraceEnabled) {
                    // result is formatted directly with {1}, so this line shows its ToString text
                    // rather than an item count.
                    Log.Trace(string.Format("End method GetTaxationSystemsToStornoPastOrderItems from plugin “{0}” with {1} ({2})", plugin.Name, result, start));
                }
                return result;
            }
        }


        /// <summary>
        /// Starts an order service for the user behind the credentials. The checks run in this
        /// order: credentials, order, service, then the extension point. The first failure throws,
        /// and nothing is resolved after it.
        /// </summary>
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.start_service", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method StartService from plugin “" + plugin.Name + "” with argument(s) order=\"" + (order?.Id) + "\" service=\"" + (service?.Id) + "\" (" + start + ")");
            }
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (service == null)
                throw new ArgumentNullException("service");
            // An extensionPoint of 0 allows the call; any other value must include the flag with
            // value 32. For example, 40 passes because 40 & 32 = 32, while 8 fails because 8 & 32
            // = 0 and throws InvalidOperationException naming that extension point.
            if (0 != extensionPoint && ((long)extensionPoint & 32) == 0)
                throw new InvalidOperationException($"Method “StartService” cannot be called using operation service of {extensionPoint} event handler.");
            // The order is resolved to its source before the scope is entered, so a failure here
            // raises without entering PreventDisposing.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing()) {
                // The user is resolved from the credentials inside the scope, after the order
                // source. It is passed as the first argument to the inner StartService.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
                StartService(user, orderSource, service);
                if (isTraceEnabled) {
                    Log.Trace("End method StartService from plugin “" + plugin.Name + "” (" + start + ")");
                }
            }
        }


        /// <summary>
        /// Stops an order service. It mirrors StartService, with the same null checks, the same
        /// check on the flag with value 32, and the same order of resolution.
        /// </summary>
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.stop_service", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method StopService from plugin “" + plugin.Name + "” with argument(s) order=\"" + (order?.Id) + "\" service=\"" + (service?.Id) + "\" (" + start + ")");
            }
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (service == null)
                throw new ArgumentNullException("service");
            // For example, an extensionPoint of 32 passes and one of 16 throws, exactly as in
            // StartService.
            if (0 != extensionPoint && ((long)extensionPoint & 32) == 0)
                throw new InvalidOperationException($"Method “StopService” cannot be called using operation service of {extensionPoint} event handler.");
            var orderSource = GetOrderSource(order);

            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
                // The inner call receives the user, the order source and the service as given; the
                // service itself is not converted.
                StopService(user, orderSource, service);
                if (isTraceEnabled) {
                    Log.Trace("End method StopService from plugin “" + plugin.Name + "” (" + start + ")");
                }
            }
        }


        /// <summary>
        /// Returns the organization fingerprint bytes straight from the inner call, with no
        /// arguments to check and no projection.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_organization_fingerprint", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method GetOrganizationFingerprint from plugin “" + plugin.Name + "” (" + start + ")");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                var result = GetOrganizationFingerprint();
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method GetOrganizationFingerprint from plugin “{0}” with {1} ({2})", plugin.Name, result, start));
                }
                return result;
            }
        }


        /// <summary>
        /// Sets the processing status of a kitchen order given as an object. Only order is checked
        /// for null; a null newStatus is forwarded unchanged to the inner call.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.set_kitchen_order_processing_status", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method SetKitchenOrderProcessingStatus from plugin “" + plugin.Name + "” with argument(s) order=\"" + (order?.Id) + "\" newStatus=\"" + newStatus + "\" (" + start + ")");
            }
            if (order == null)
                throw new ArgumentNullException("order");
            // The kitchen order is turned into its internal source outside the scope, after the
            // null check, so a null order never reaches this lookup.
            var kitchenOrderSource = GetKitchenOrderSource(order);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(kitchenOrderSource, newStatus);
                if (isTraceEnabled) {
                    Log.Trace("End method SetKitchenOrderProcessingStatus from plugin “" + plugin.Name + "” (" + start + ")");
                }
            }
        }


        /// <summary>
        /// Takes the kitchen order by id. The id is passed straight to the inner call with no
        /// lookup and no check, so Guid.Empty reaches it unchanged. This overload records the same
        /// metric name as the object overload, so both feed one counter.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.set_kitchen_order_processing_status", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method SetKitchenOrderProcessingStatus from plugin “" + plugin.Name + "” with argument(s) kitchenOrderId=\"" + kitchenOrderId + "\" newStatus=\"" + newStatus + "\" (" + start + ")");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(kitchenOrderId, newStatus);
                if (isTraceEnabled) {
                    Log.Trace("End method SetKitchenOrderProcessingStatus from plugin “" + plugin.Name + "” (" + start + ")");
                }
            }
        }


        /// <summary>
        /// Changes the status of selected cooking items and separate modifiers of a kitchen order
        /// and returns the inner call's bool. Both lists must be non-null but may be empty, and
        /// they are passed on as given, without projection or copying here.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                // The trace counts items with LINQ Count and prints "null" for a missing list, so
                // building this line cannot throw before the null checks below run.
                Log.Trace("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “" + plugin.Name + "” with argument(s) order=\"" + (order?.Id) + "\" cookingItems within " + ((cookingItems == null) ? "null" : ("" + cookingItems.Count())) + " items separateModifiers within " + ((separateModifiers == null) ? "null" : ("" + separateModifiers.Count())) + " items newStatus=\"" + newStatus + "\" (" + start + ")");
            }
            if (order == null)
                throw new ArgumentNullException("order");
            if (cookingItems == null)
                throw new ArgumentNullException("cookingItems");
            if (separateModifiers == null)
                throw new ArgumentNullException("separateModifiers");
            // The order is resolved only after all three null checks pass. A null list therefore
            // raises ArgumentNullException before any lookup is done.
            var kitchenOrderSource = GetKitchenOrderSource(order);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                var result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderSource, cookingItems, separateModifiers, newStatus);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, start));
                }
                return result;
            }
        }


        /// <summary>
        /// Takes the kitchen order by id and skips both the order null check and source resolution.
        /// The two lists are still required to be non-null. It shares its metric name with the
        /// object overload.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “" + plugin.Name + "” with argument(s) kitchenOrderId=\"" + kitchenOrderId + "\" cookingItems within " + ((cookingItems == null) ? "null" : ("" + cookingItems.Count())) + " items separateModifiers within " + ((separateModifiers == null) ? "null" : ("" + separateModifiers.Count())) + " items newStatus=\"" + newStatus + "\" (" + start + ")");
            }
            if (cookingItems == null)
                throw new ArgumentNullException("cookingItems");
            if (separateModifiers == null)
                throw new ArgumentNullException("separateModifiers");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                // The id and both lists go to the inner call unchanged, and its bool is returned
                // as is.
                var result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderId, cookingItems, separateModifiers, newStatus);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, start));
                }
                return result;
            }
        }


        /// <summary>
        /// Returns the kitchen statuses available for a restaurant section. The section is required
        /// and is resolved to its source before the scope; the inner list is returned without
        /// projection.
        /// </summary>
        IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_available_kitchen_statuses", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method GetAvailableKitchenStatuses from plugin “" + plugin.Name + "” with argument(s) restaurantSection=\"" + (restaurantSection?.Id) + "\" (" + start + ")");
            }
            if (restaurantSection == null)
                throw new ArgumentNullException("restaurantSection");
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
                var result = GetAvailableKitchenStatuses(restaurantSectionSource);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method GetAvailableKitchenStatuses from plugin “{0}” with {1} ({2})", plugin.Name, result, start));
                }
                return result;
            }
        }


        /// <summary>
        /// Opens a personal session; only credentials are required. role and user may each be null,
        /// and a null one is forwarded as a null source without any lookup.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var start = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.open_personal_session", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace("Start method OpenPersonalSession from plugin “" + plugin.Name + "” with argument(s) role=\"" + (role?.Id) + "\" user=\"" + (user?.Id) + "\" (" + start + ")");
            }
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // Conversion happens only for non-null arguments. For example, with role = null and
            // user = X, the inner call receives the caller, null, and the source of X.
            var roleSource = role != null ? GetRoleSource(role) : null;
            var userSource = user != null ? GetUserSource(user) : null;

            using (PreventDisposing()) {
                // caller is the user taken from the credentials. The user argument is a separate,
                // optional target that is resolved above.
                var caller = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                // The caller resolved from the credentials always comes first, so the session is
                // requested on behalf of the credentials' user even when a different target user
                // is given.
                var result = OpenPersonalSession(caller, roleSource, userSource);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method OpenPersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, start));
                }
                return result;
            }
        }

    }
}
