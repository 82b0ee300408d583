/*
 * Exposes kitchen order status changes, kitchen status lookups, personal session opening and
 * closing, and user role listing to plugins through explicit IOperationServiceInternal
 * implementations. Each method follows one sequence: check once whether trace logging is on,
 * record a usage metric tagged with the calling plugin, write a start trace line, reject null
 * reference arguments, and convert any object arguments with the Get...Source helpers. The real
 * work then runs inside a PreventDisposing scope. There, any credentials go through GetUser, and
 * the call is handed to a same-named overload that takes the internal values. GetUserRoles is the
 * exception and projects the user's active roles directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal members

        /// <summary>
        /// Overload taking an order object and credentials. The metric and the start trace come
        /// before the null checks, so a call that throws ArgumentNullException is still counted and
        /// leaves a start line with no matching end line. When both credentials and order are null,
        /// the exception names credentials, since that check runs first.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, ICredentials credentials, KitchenOrderProcessingStatus? newStatus)
        {
            // Read once into a local, so the start and end trace lines are either both written or
            // both skipped, even if the log level changes during the call.
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            // The identifier exists only to pair the start and end trace lines of one call. When
            // tracing is off, no GUID is generated and the empty string is never written.
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            // Tags hold the API version constant plus the plugin's name and version, so usage can
            // be split per plugin. All three SetKitchenOrderProcessingStatus overloads share this
            // metric name.
            BrarovoMetrics.RecordWithTags("brarovo.api.set_kitchen_order_processing_status", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            // The null test lets the trace be written before validation runs. A null order formats
            // as an empty value between the quotes instead of throwing. The cast to Guid? gives
            // both branches of the conditional the same nullable type.
            if (tracing)
                Log.Trace(string.Format(
                    "Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" newStatus=\"{2}\" ({3})",
                    plugin.Name,
                    order == null ? null : order.Id as Guid?,
                    newStatus,
                    methodId));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            // The plugin's order object is turned into the internal order here, outside the
            // PreventDisposing scope. Only the user lookup and the actual change run inside the
            // scope.
            var _order = GetKitchenOrderSource(order);

            // Because this is a using block, the scope is disposed whether the delegated call
            // returns or throws.
            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                // Delegates to the private overload with the resolved user. newStatus passes
                // through unchanged, including null.
                SetKitchenOrderProcessingStatus(user, _order, newStatus);

                // Reached only when the delegated call returns normally; an exception skips the
                // end trace line.
                if (tracing)
                    Log.Trace(string.Format("End method SetKitchenOrderProcessingStatus from plugin “{0}” ({1})", plugin.Name, methodId));
            }
        }

        /// <summary>
        /// Identifier-based overload with no credentials. Nothing is validated here, so any Guid,
        /// Guid.Empty included, goes straight to the private overload, and no user is resolved.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.set_kitchen_order_processing_status", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (tracing)
                Log.Trace(string.Format(
                    "Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" newStatus=\"{2}\" ({3})",
                    plugin.Name,
                    kitchenOrderId,
                    newStatus,
                    methodId));

            // No conversion step comes before this scope, because the order arrives as a plain
            // identifier.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                // This private overload takes no user, unlike the one called by the
                // credential-based variants.
                SetKitchenOrderProcessingStatus(kitchenOrderId, newStatus);

                if (tracing)
                    Log.Trace(string.Format("End method SetKitchenOrderProcessingStatus from plugin “{0}” ({1})", plugin.Name, methodId));
            }
        }

        /// <summary>
        /// Like the previous overload but with credentials, which must be non-null and are passed
        /// to GetUser. The identifier itself is not checked.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, ICredentials credentials, KitchenOrderProcessingStatus? newStatus)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.set_kitchen_order_processing_status", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (tracing)
                Log.Trace(string.Format(
                    "Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" newStatus=\"{2}\" ({3})",
                    plugin.Name,
                    kitchenOrderId,
                    newStatus,
                    methodId));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            using (PreventDisposing())
            {
                // The user is resolved inside the scope and becomes the first argument of the
                // delegated call, ahead of the identifier.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(user, kitchenOrderId, newStatus);

                if (tracing)
                    Log.Trace(string.Format("End method SetKitchenOrderProcessingStatus from plugin “{0}” ({1})", plugin.Name, methodId));
            }
        }

        /// <summary>
        /// Item-level status change for an order object without credentials. order, cookingItems
        /// and separateModifiers must all be non-null, but empty lists are accepted and passed on.
        /// The boolean from the private overload is logged and returned unchanged.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(
            IKitchenOrder order, 
            IReadOnlyList<IKitchenOrderCookingItem> cookingItems, 
            IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
            KitchenOrderItemProcessingStatus newStatus)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            // Counts are formatted as text so a null list can be logged as the word null. For
            // example, 3 cooking items and an empty modifier list log "within 3 items" and "within
            // 0 items".
            if (tracing)
                Log.Trace(string.Format(
                    "Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})",
                    plugin.Name,
                    order == null ? null : order.Id as Guid?,
                    cookingItems == null ? "null" : cookingItems.Count().ToString(),
                    separateModifiers == null ? "null" : separateModifiers.Count().ToString(),
                    newStatus,
                    methodId));

            // Checks run in parameter order, so when several arguments are null the exception
            // names the first: order, then cookingItems, then separateModifiers.
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            if (cookingItems == null)
            {
                throw new ArgumentNullException("cookingItems");
            }

            if (separateModifiers == null)
            {
                throw new ArgumentNullException("separateModifiers");
            }

            // Only the order is converted. The item lists reach the private overload exactly as
            // the plugin supplied them.
            var _order = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                var result = ChangeKitchenOrderItemsProcessingStatus(_order, cookingItems, separateModifiers, newStatus);

                // result is a bool, so the end line shows True or False.
                if (tracing)
                    Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, methodId));
                return result;
            }
        }

        /// <summary>
        /// Same as the previous overload with credentials as the last parameter. Credentials are
        /// still checked first, before order and the lists.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(
            IKitchenOrder order,
            IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
            IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
            KitchenOrderItemProcessingStatus newStatus, ICredentials credentials)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (tracing)
                Log.Trace(string.Format(
                    "Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})",
                    plugin.Name,
                    order == null ? null : order.Id as Guid?,
                    cookingItems == null ? "null" : cookingItems.Count().ToString(),
                    separateModifiers == null ? "null" : separateModifiers.Count().ToString(),
                    newStatus,
                    methodId));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            if (cookingItems == null)
            {
                throw new ArgumentNullException("cookingItems");
            }

            if (separateModifiers == null)
            {
                throw new ArgumentNullException("separateModifiers");
            }

            var _order = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                // GetUser runs inside the scope, and its result is passed ahead of the converted
                // order.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                var result = ChangeKitchenOrderItemsProcessingStatus(user, _order, cookingItems, separateModifiers, newStatus);

                if (tracing)
                    Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, methodId));
                return result;
            }
        }

        /// <summary>
        /// Identifier-based variant without credentials. Only the two lists are checked, and the
        /// Guid is used as given.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(
            Guid kitchenOrderId,
            IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
            IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
            KitchenOrderItemProcessingStatus newStatus)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (tracing)
                Log.Trace(string.Format(
                    "Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})",
                    plugin.Name,
                    kitchenOrderId,
                    cookingItems == null ? "null" : cookingItems.Count().ToString(),
                    separateModifiers == null ? "null" : separateModifiers.Count().ToString(),
                    newStatus,
                    methodId));

            if (cookingItems == null)
            {
                throw new ArgumentNullException("cookingItems");
            }

            if (separateModifiers == null)
            {
                throw new ArgumentNullException("separateModifiers");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                // The delegated overload receives the raw identifier and both lists, with no user
                // argument.
                bool result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderId, cookingItems, separateModifiers, newStatus);

                if (tracing)
                    Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, methodId));
                return result;
            }
        }

        /// <summary>
        /// Identifier-based variant with credentials. Credentials, then cookingItems, then
        /// separateModifiers are checked for null, and GetUser's result leads the delegated call.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(
            Guid kitchenOrderId, 
            IReadOnlyList<IKitchenOrderCookingItem> cookingItems, 
            IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
            KitchenOrderItemProcessingStatus newStatus,
            ICredentials credentials)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.change_kitchen_order_items_processing_status", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (tracing)
                Log.Trace(string.Format(
                    "Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})",
                    plugin.Name,
                    kitchenOrderId,
                    cookingItems == null ? "null" : cookingItems.Count().ToString(),
                    separateModifiers == null ? "null" : separateModifiers.Count().ToString(),
                    newStatus,
                    methodId));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (cookingItems == null)
            {
                throw new ArgumentNullException("cookingItems");
            }

            if (separateModifiers == null)
            {
                throw new ArgumentNullException("separateModifiers");
            }

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                bool result = ChangeKitchenOrderItemsProcessingStatus(user, kitchenOrderId, cookingItems, separateModifiers, newStatus);

                if (tracing)
                    Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, methodId));
                return result;
            }
        }

        /// <summary>
        /// Returns the kitchen statuses produced by the private GetAvailableKitchenStatuses for a
        /// restaurant section. The section must be non-null and is converted with
        /// GetRestaurantSectionSource before the scope. The list is returned as the private
        /// overload built it.
        /// </summary>
        IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_available_kitchen_statuses", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (tracing)
                Log.Trace(string.Format(
                    "Start method GetAvailableKitchenStatuses from plugin “{0}” with argument(s) restaurantSection=\"{1}\" ({2})",
                    plugin.Name,
                    restaurantSection == null ? null : restaurantSection.Id as Guid?,
                    methodId));

            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }

            // The section's Id was already read for the trace line above, but the conversion
            // happens only after the null check.
            var _restaurantSection = GetRestaurantSectionSource(restaurantSection);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
                var result = GetAvailableKitchenStatuses(_restaurantSection);

                if (tracing)
                    Log.Trace(string.Format("End method GetAvailableKitchenStatuses from plugin “{0}” with {1} ({2})", plugin.Name, result, methodId));
                return result;
            }
        }

        /// <summary>
        /// The credentials identify who starts the operation, while role and user are both
        /// optional. The start trace shows only the role and user ids; the credentials are never
        /// written to the log.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.open_personal_session", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (tracing)
                Log.Trace(string.Format(
                    "Start method OpenPersonalSession from plugin “{0}” with argument(s) role=\"{1}\" user=\"{2}\" ({3})",
                    plugin.Name,
                    role == null ? null : role.Id as Guid?,
                    user == null ? null : user.Id as Guid?,
                    methodId));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            // A null role or user is passed on as null rather than converted, so the private
            // overload receives null for any omitted argument.
            var _role = role != null ? GetRoleSource(role) : null;          
            var _user = user != null ? GetUserSource(user) : null;

            using (PreventDisposing())
            {
                // The resolved credentials become the operation initiator, which is kept separate
                // from the user whose session is opened.
                var _operationInitiator = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                // The boolean from the private overload is logged and returned unchanged.
                var result = OpenPersonalSession(_operationInitiator, _role, _user);

                if (tracing)
                    Log.Trace(string.Format("End method OpenPersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, methodId));
                return result;
            }
        }

        /// <summary>
        /// Closes a personal session. Credentials are required, while user is optional and passed
        /// as null when omitted; no role is involved.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.close_personal_session", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (tracing)
                Log.Trace(string.Format(
                    "Start method ClosePersonalSession from plugin “{0}” with argument(s) user=\"{1}\" ({2})",
                    plugin.Name,
                    user == null ? null : user.Id as Guid?,
                    methodId));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            // Conversion runs outside the scope, matching OpenPersonalSession. A null user skips
            // GetUserSource.
            var _user = user != null ? GetUserSource(user) : null;

            using (PreventDisposing())
            {
                // The initiator is resolved in the same way as in OpenPersonalSession and passed
                // first.
                var _operationInitiator = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                var result = ClosePersonalSession(_operationInitiator, _user);

                if (tracing)
                    Log.Trace(string.Format("End method ClosePersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, methodId));
                return result;
            }
        }

        /// <summary>
        /// Lists a user's active roles. No credentials are asked for, and only the user argument is
        /// validated.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
        {
            var tracing = Log.Logger.IsEnabledFor(Level.Trace);
            var methodId = tracing ? Guid.NewGuid().ToString() : String.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_user_roles", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (tracing)
                Log.Trace(string.Format(
                    "Start method GetUserRoles from plugin “{0}” with argument(s) user=\"{1}\" ({2})",
                    plugin.Name,
                    user == null ? null : user.Id as Guid?,
                    methodId));

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // The plugin's user object is converted before the scope; the roles are then read from
            // the converted user.
            var _user = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
                // A new Projector is created per call and maps each internal role to the value
                // placed in the returned list.
                var projector = new Projector();
                // ToList runs the projection here, inside the PreventDisposing scope. Left as a
                // lazy sequence, the Select would run only when the caller enumerated it, after
                // the scope had ended. A user with no active roles yields an empty list, not null.
                var result = _user.GetActiveRoles().Select(e => projector.CreateFrom(e)).ToList();

                // Logs the number of roles rather than the list itself, so an empty result shows
                // "with 0 items".
                if (tracing)
                    Log.Trace(string.Format("End method GetUserRoles from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, methodId));
                return result;
            }
        }

        #endregion
    }

}
