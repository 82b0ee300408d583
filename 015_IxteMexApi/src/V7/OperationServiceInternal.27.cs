/*
 * Exposes the V7 plugin operation service through explicit interface implementations, each built
 * on the same sequence of steps. A call first reads the trace level once and, only when trace
 * logging is on, makes a fresh Guid so its start and end trace lines can be matched. It then
 * validates arguments and turns plugin-facing objects into server-side ones through GetUserSource,
 * GetRoleSource or GetDeliveryOrderSource. Inside a PreventDisposing scope it records a tagged
 * metric and hands off to a same-named overload. Results are converted back to API types with a
 * Projector where needed, and the end is traced. The shared state read by every method is the
 * plugin, the extensionPoint and the log.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Helpers;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    /// <inheritdoc/>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Opens a personal session for an optional role and user on behalf of the caller
        /// identified by credentials, and returns the overload's boolean result unchanged.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession([NotNull] ICredentials credentials, IRole role, IUser user)
        {
            // Reading the level once keeps the start and end trace lines consistent within one
            // call. It also avoids creating a Guid when trace is off, in which case callId stays
            // empty and is never printed.
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The start line is written before any validation, so a call that fails the null check
            // below still leaves a trace entry with the role and user ids, or empty quotes where
            // they are null.
            if (traceLoggingEnabled) Log.Trace($"Start method OpenPersonalSession from plugin “{plugin.Name}” with argument(s) " +
                                               $"role=\"{role?.Id}\" user=\"{user?.Id}\" ({callId})");
            // Credentials are mandatory, while role and user may be null and simply stay
            // unresolved.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            // Role and user are resolved before the PreventDisposing scope is entered, so a
            // failure to resolve them throws before any metric is recorded or the overload runs.
            var roleSource = role == null ? null : GetRoleSource(role);
            var userSource = user == null ? null : GetUserSource(user);
            // All real work and the metric sit inside this scope, which is left on both return and
            // exception.
            using (PreventDisposing())
            {
                // Every method in this class tags its metric with the fixed API version "V7" plus
                // the calling plugin's name and version. The metric name alone tells the
                // operations apart, and it is recorded only after argument checks have passed.
                BrarovoMetrics.RecordWithTags("brarovo.api.open_personal_session", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                // The credentials are mapped to the server-side user who performs the operation.
                // This user is separate from the optional target user resolved above.
                Brarovo.CashServer.Services.Data.IUser usr = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                // The target role and user are passed as resolved sources, or as null when the
                // caller gave none.
                var result = OpenPersonalSession(usr, roleSource, userSource);
                if (traceLoggingEnabled)
                    Log.Trace($"End method OpenPersonalSession from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Closes a personal session; the target user is optional and null is passed on as null.
        /// The acting user again comes from the credentials.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession([NotNull] ICredentials credentials, [CanBeNull] IUser user)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled) Log.Trace($"Start method ClosePersonalSession from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({callId})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            // Resolved outside the scope, like in OpenPersonalSession, so a bad user fails before
            // the metric is recorded.
            var userSource = user == null ? null : GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.close_personal_session", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                Brarovo.CashServer.Services.Data.IUser usr = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                var result = ClosePersonalSession(usr, userSource);
                if (traceLoggingEnabled)
                    Log.Trace($"End method ClosePersonalSession from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Lists the user's active roles as API role objects; unlike the session methods it needs
        /// no credentials, only the user itself.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles([NotNull] IUser user)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled) Log.Trace($"Start method GetUserRoles from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({callId})");
            // The user is required here because its source is resolved directly, with no null
            // fallback.
            if (user == null) throw new ArgumentNullException(nameof(user));
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_user_roles", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                var projector = new Projector();
                // ToList forces the lazy Select to run inside the PreventDisposing scope. Without
                // it, the projection would be enumerated by the caller after the scope had ended.
                // The materialized list also supplies the Count shown in the end trace.
                var result = userSource.GetActiveRoles().Select(e => projector.CreateFrom(e)).ToList();
                if (traceLoggingEnabled)
                    Log.Trace($"End method GetUserRoles from plugin “{plugin.Name}” with {result.Count} items ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the allergen groups of an order root item as API objects. The item is passed to
        /// the overload as given, without being resolved to a server-side source.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem([NotNull] IOrderRootItem orderRootItem)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled) Log.Trace($"Start method GetAllergenGroupsByOrderRootItem from plugin “{plugin.Name}” with argument(s) " +
                                               $"orderRootItem=\"{orderRootItem?.Id}\" ({callId})");
            // A null item is rejected only after the start trace, which then shows its id as empty
            // quotes.
            if (orderRootItem == null) throw new ArgumentNullException(nameof(orderRootItem));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_allergen_groups_by_order_root_item", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                var projector = new Projector();
                // A single Projector serves all elements of this call, and ToList runs the
                // projection before the scope closes.
                var result = GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();
                if (traceLoggingEnabled)
                    Log.Trace($"End method GetAllergenGroupsByOrderRootItem from plugin “{plugin.Name}” with {result.Count} items ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the allergen groups for a set of product ids. The array must not be null, but an
        /// empty array is passed through to the overload.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The trace logs only how many ids were given, not the ids themselves. When the array
            // is null it prints "null", for example "productIds within null items", and the call
            // then throws below.
            if (traceLoggingEnabled)
                Log.Trace($"Start method GetAllergenGroupsByProductIds from plugin “{plugin.Name}” with argument(s) " +
                          $"productIds within {productIds?.Count().ToString() ?? "null"} items ({callId})");
            if (productIds == null) throw new ArgumentNullException(nameof(productIds));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_allergen_groups_by_product_ids", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                var projector = new Projector();
                var result = GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();
                if (traceLoggingEnabled)
                    Log.Trace($"End method GetAllergenGroupsByProductIds from plugin “{plugin.Name}” " +
                              $"with {result.Count} items ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Lets a plugin edit the current order through a callback that receives the order together
        /// with an operation service and a view manager.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder([NotNull] IRemotableAction<(IOrder, IOperationService, IViewManager)> callback)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled) Log.Trace($"Start method TryEditCurrentOrder from plugin “{plugin.Name}” " +
                                               $"with argument(s) " +
                                               $"callback=\"{callback}\" ({callId})");
            // The null check comes before the extension-point check, so a null callback gets
            // ArgumentNullException even on a notification handler's service.
            if (callback == null) throw new ArgumentNullException("callback");
            // A non-None extensionPoint marks this service as belonging to a notification event
            // handler, and the operation is refused there with InvalidOperationException before
            // any metric is recorded.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, " +
                    $"use default operation service.");
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_edit_current_order", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                // The plugin's remotable callback is wrapped by
                // RemotableCallbackHelper.InvokeRemotable into a form the overload can call, and
                // the overload decides whether and when it runs.
                TryEditCurrentOrder(RemotableCallbackHelper.InvokeRemotable(callback));
                if (traceLoggingEnabled)
                    Log.Trace($"End method TryEditCurrentOrder from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Returns the configured cash server URL as text; it takes no arguments, so the only guard
        /// is the extension-point check.
        /// </summary>
        string IOperationServiceInternal.GetServerUrl()
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled)
                Log.Trace($"Start method GetServerUrl from plugin “{plugin.Name}” ({callId})");

            // Same restriction as in TryEditCurrentOrder: only the default operation service may
            // call this.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “GetServerUrl” cannot be called using operation service of notification event handler, " +
                    $"use default operation service.");
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_server_url", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                // The URL is read from the current configuration on every call and is not cached
                // here.
                string serverUrl = Services.Config.CashServerConfig.ServerUrl.ToString();
                if (traceLoggingEnabled)
                    Log.Trace($"End method GetServerUrl from plugin “{plugin.Name}” with {serverUrl} ({callId})");
                return serverUrl;
            }
        }

        /// <summary>
        /// Sends an SMS for a delivery and returns the overload's result DTO. The phone and message
        /// are required, while the order number and delivery order are passed along.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // At trace level the full phone number and message text are written to the log, along
            // with the delivery order id.
            if (traceLoggingEnabled)
                Log.Trace($"Start method SendDeliverySms from plugin “{plugin.Name}” with argument(s) " +
                          $"phone=\"{phone}\" message=\"{message}\" orderNumber=\"{orderNumber}\" deliveryOrder=\"{deliveryOrder?.Id}\" ({callId})");
            // Phone and message are checked for null only; empty strings reach the overload
            // unchanged.
            if (phone == null) throw new ArgumentNullException("phone");
            if (message == null) throw new ArgumentNullException("message");
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “SendDeliverySms” cannot be called using operation service of notification event handler, " +
                    $"use default operation service.");
            }
            // The delivery order is resolved after the extension-point check, so a notification
            // handler's call is refused before any lookup. A null deliveryOrder is handed to
            // GetDeliveryOrderSource as is, with no null branch here.
            IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.send_delivery_sms", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
                if (traceLoggingEnabled)
                    Log.Trace($"End method SendDeliverySms from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Creates a kitchen order from the DTO and returns the Guid produced by the overload.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled)
                Log.Trace($"Start method CreateKitchenOrder from plugin “{plugin.Name}” with argument(s) " +
                          $"kitchenOrder=\"{kitchenOrder}\" ({callId})");
            // Only a null DTO is rejected here; its contents are passed to the overload unchecked.
            if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, " +
                    $"use default operation service.");
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.create_kitchen_order", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                var result = CreateKitchenOrder(kitchenOrder);
                if (traceLoggingEnabled)
                    Log.Trace($"End method CreateKitchenOrder from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Deletes kitchen order items for the given base order id. Guid is a value type, so there
        /// is no null check, and Guid.Empty is passed through like any other id.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(Guid baseOrderId)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled)
                Log.Trace($"Start method DeleteKitchenOrderItems from plugin “{plugin.Name}” with argument(s) " +
                          $"baseOrderId=\"{baseOrderId}\" ({callId})");
            // As with the other write operations, a notification handler's service may not call
            // this.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, " +
                    $"use default operation service.");
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_items", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                DeleteKitchenOrderItems(baseOrderId);
                if (traceLoggingEnabled)
                    Log.Trace($"End method DeleteKitchenOrderItems from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Returns the current user projected to the API type. It has no extension-point guard, so
        /// a notification handler's service may also call it.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled)
                Log.Trace($"Start method GetCurrentUser from plugin “{plugin.Name}” ({callId})");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_current_user", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                // A new Projector is made per call because only one object is converted.
                var result = new Projector().CreateFrom(GetCurrentUser());
                if (traceLoggingEnabled)
                    Log.Trace($"End method GetCurrentUser from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the user's role under strict schedule accordance projected to the API type; the
        /// CanBeNull annotation marks the result as possibly null.
        /// </summary>
        [CanBeNull]
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole([NotNull] IUser user)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled)
                Log.Trace(
                    $"Start method GetStrictAccordanceToScheduleUserRole from plugin “{plugin.Name}” with argument(s) " +
                    $"user=\"{user?.Id}\" ({callId})");
            // Unlike the role, the user must not be null, since its source is resolved without a
            // fallback.
            if (user == null) throw new ArgumentNullException(nameof(user));
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_strict_accordance_to_schedule_user_role", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                var result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
                if (traceLoggingEnabled)
                    Log.Trace(
                        $"End method GetStrictAccordanceToScheduleUserRole from plugin “{plugin.Name}” with {result} " +
                        $"({callId})");
                return result;
            }
        }

        /// <summary>
        /// Checks one permission code for the user, optionally in the context of a given role, and
        /// returns the overload's answer.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission([NotNull] IUser user, [NotNull] string permissionCode, [CanBeNull] IRole role)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceLoggingEnabled)
                Log.Trace($"Start method CheckPermission from plugin “{plugin.Name}” with argument(s) " +
                          $"user=\"{user?.Id}\" permissionCode=\"{permissionCode}\" role=\"{role?.Id}\" ({callId})");
            // Both the user and the code are required, but only null is rejected, so an empty code
            // string goes on to the overload.
            if (user == null) throw new ArgumentNullException("user");
            if (permissionCode == null) throw new ArgumentNullException("permissionCode");
            var userSource = GetUserSource(user);
            // A null role stays null, which leaves the role context to the overload rather than
            // failing here.
            var roleSource = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.check_permission", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                var result = CheckPermission(userSource, permissionCode, roleSource);
                if (traceLoggingEnabled)
                    Log.Trace($"End method CheckPermission from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }
        
        /// <summary>
        /// Checks several permission codes at once, and checkMode controls how the results for the
        /// individual codes are combined by the overload.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions([NotNull] IUser user, [NotNull] [ItemNotNull] string[] permissionCodes, PermissionsCheckMode checkMode, [CanBeNull] IRole role)
        {
            bool traceLoggingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = traceLoggingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // As in GetAllergenGroupsByProductIds, only the number of codes is traced, or "null"
            // when the array is missing.
            if (traceLoggingEnabled)
                Log.Trace($"Start method CheckPermissions from plugin “{plugin.Name}” with argument(s) " +
                          $"user=\"{user?.Id}\" permissionCodes within {permissionCodes?.Count().ToString() ?? "null"} items " +
                          $"checkMode=\"{checkMode}\" " +
                          $"role=\"{role?.Id}\" ({callId})");
            if (user == null) throw new ArgumentNullException(nameof(user));
            // Only the array itself is checked; an empty array and its elements are handed on as
            // given.
            if (permissionCodes == null) throw new ArgumentNullException(nameof(permissionCodes));

            var userSource = GetUserSource(user);
            var roleSource = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.check_permissions", new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V7",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
                // The mode and optional role are forwarded unchanged, so what counts as passing is
                // decided entirely by the overload.
                var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
                if (traceLoggingEnabled)
                    Log.Trace($"End method CheckPermissions from plugin “{plugin.Name}” " + $"with {result} ({callId})");
                return result;
            }
        }
    }
}
