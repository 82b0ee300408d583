/*
 * Provides the plugin-facing operation service members for allergen lookups, order, payment screen
 * and UI callbacks, the server address, delivery SMS, kitchen orders, the current user and
 * permission checks. Each is an explicit interface member that wraps a same-named overload of this
 * class. Every member runs one fixed sequence: read the trace setting once, record a tagged
 * metric, write a start trace line, reject null required arguments, and for the order, UI, server,
 * SMS and kitchen members refuse calls from a notification handler's service. The work then runs
 * inside a PreventDisposing using scope, with plugin objects converted to server-side sources and
 * results projected back through a new Projector.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using log4net.Core;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Api.V10Preview2.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Implementation of IOperationServiceInternal

        /// <inheritdoc />
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            // Declared before the using scope but assigned inside it, so one Projector instance
            // serves every element of this call's result.
            Projector projector;

            // Trace level is read once, so the start and end lines of a call are written or
            // skipped together even if the log level changes while the call runs.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A fresh GUID ties the start and end trace lines of one call together so overlapping
            // calls can be told apart; when trace is off it stays empty and is never read, since
            // each use sits behind isTraceEnabled.
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            // The metric is recorded before any argument check, so calls that go on to throw
            // ArgumentNullException or InvalidOperationException are still counted, tagged by API
            // version and by the calling plugin's name and version.
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_allergen_groups_by_order_root_item",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            // The null-conditional on Id lets this line run before the null check below; a null
            // argument is logged as an empty id between the quotes.
            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAllergenGroupsByOrderRootItem)} from plugin “{plugin.Name}” with argument(s) {nameof(orderRootItem)}=\"{orderRootItem?.Id}\" ({callId})");

            // This member has no extensionPoint check, so it can also be called through a
            // notification handler's operation service.
            if (orderRootItem == null)
            {
                throw new ArgumentNullException(nameof(orderRootItem));
            }

            // The lookup, projection and list building all happen while the PreventDisposing scope
            // is held, and the scope is left on both normal return and exception.
            using (PreventDisposing())
            {
                projector = new Projector();

                // ToList forces the Select to run here; returning the lazy sequence would defer
                // projection until the caller enumerates it, after the scope has been left. An
                // empty source gives an empty list.
                var resultList = GetAllergenGroupsByOrderRootItem(orderRootItem)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                // If the lookup or projection throws, this end line is never written, so a start
                // line without a matching callId marks a call that failed.
                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.GetAllergenGroupsByOrderRootItem)} from plugin “{plugin.Name}” with {resultList.Count} items ({callId})");
                return resultList;
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            Projector projector;

            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_allergen_groups_by_product_ids",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            // The count is taken behind a null guard inside the interpolation because this line
            // runs before the null check; only the number of ids is logged, not the ids
            // themselves.
            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAllergenGroupsByProductIds)} from plugin “{plugin.Name}” with argument(s) {nameof(productIds)} within {(productIds == null ? "null" : productIds.Count())} items ({callId})");

            // Only the array itself is required; an empty array passes, and its elements are
            // handed on as given.
            if (productIds == null)
            {
                throw new ArgumentNullException(nameof(productIds));
            }

            using (PreventDisposing())
            {
                projector = new Projector();

                // Same shape as the order root item lookup: one Projector per call, with results
                // materialized by ToList inside the scope so projection does not run after it
                // ends.
                var resultList = GetAllergenGroupsByProductIds(productIds)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.GetAllergenGroupsByProductIds)} from plugin “{plugin.Name}” with {resultList.Count} items ({callId})");
                return resultList;
            }
        }

        /// <inheritdoc />
        void IOperationServiceInternal.TryEditCurrentOrder(IRemotableAction<(IOrder, IOperationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager)> callback)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_edit_current_order",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            // The callback is written through its ToString, so the logged text depends on the
            // remotable wrapper's type.
            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.TryEditCurrentOrder)} from plugin “{plugin.Name}” with argument(s) {nameof(callback)}=\"{callback}\" ({callId})");

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Refused whenever extensionPoint is anything other than None, meaning this service
            // instance belongs to a notification event handler. The null check runs first, so a
            // null callback from such a handler reports ArgumentNullException instead.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{nameof(TryEditCurrentOrder)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                // Written at debug level for every accepted call, independent of the trace
                // setting.
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(TryEditCurrentOrder));
                // InvokeRemotable converts the plugin's remotable callback into the form the
                // same-named overload takes, and the overload receives it while the scope is held;
                // nothing is returned to the plugin.
                TryEditCurrentOrder(callback.InvokeRemotable());
                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.TryEditCurrentOrder)} from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <inheritdoc />
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(IRemotableFunc<(IOrder, IxteMexApiV10::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IOperationService, IxteMexApiV10::IxteMex.Api.UI.IViewManager), IReadOnlyCollection<(Guid orderSplitKey, decimal paymentAmount)>> callback)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_edit_current_payment_screen",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.TryEditCurrentPaymentScreen)} from plugin “{plugin.Name}” with argument(s) {nameof(callback)}=\"{callback}\" ({callId})");

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Same guard as in TryEditCurrentOrder: only the default operation service may edit
            // the payment screen.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{nameof(TryEditCurrentPaymentScreen)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(TryEditCurrentPaymentScreen));
                // Here the callback is a function rather than an action, yielding pairs of order
                // split key and payment amount; it is converted by InvokeRemotable and passed on,
                // and this wrapper returns nothing.
                TryEditCurrentPaymentScreen(callback.InvokeRemotable());
                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.TryEditCurrentPaymentScreen)} from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <inheritdoc />
        void IOperationServiceInternal.TryExecuteUiOperation(IRemotableAction<IxteMexApiV10::IxteMex.Api.UI.IViewManager> callback)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_execute_ui_operation",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.TryExecuteUiOperation)} from plugin “{plugin.Name}” with argument(s) {nameof(callback)}=\"{callback}\" ({callId})");

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // Same notification handler guard as the two edit members above.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{nameof(TryExecuteUiOperation)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(TryExecuteUiOperation));
                // This callback receives only the view manager, with no order or operation service
                // in its argument.
                TryExecuteUiOperation(callback.InvokeRemotable());
                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.TryExecuteUiOperation)} from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <inheritdoc />
        string IOperationServiceInternal.GetServerUrl()
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_server_url",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            // No arguments, so the start line carries only the plugin name and callId.
            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetServerUrl)} from plugin “{plugin.Name}” ({callId})");

            // Unlike GetCurrentUser, the other member without arguments, this one is refused for
            // notification handler services.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.GetServerUrl)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetServerUrl));

                // The address is read from the cash server configuration on each call and returned
                // as its ToString text.
                var serverUrl = Services.Config.CashServerConfig.ServerUrl.ToString();

                // The returned URL itself appears in the end trace line.
                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.GetServerUrl)} from plugin “{plugin.Name}” with {serverUrl} ({callId})");
                return serverUrl;
            }
        }

        /// <inheritdoc />
        IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.send_delivery_sms",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            // Phone and message are written into the trace line in full; orderNumber is a value
            // type and needs no null handling, and deliveryOrder is logged by id only.
            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.SendDeliverySms)} from plugin “{plugin.Name}” with argument(s) {nameof(phone)}=\"{phone}\" {nameof(message)}=\"{message}\" {nameof(orderNumber)}=\"{orderNumber}\" {nameof(deliveryOrder)}=\"{deliveryOrder?.Id}\" ({callId})");

            // Phone is checked before message, so when both are null the exception names phone;
            // deliveryOrder has no null check here and goes straight to GetDeliveryOrderSource.
            if (phone == null)
            {
                throw new ArgumentNullException(nameof(phone));
            }
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{nameof(SendDeliverySms)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The delivery order is resolved to its server-side entity before the PreventDisposing
            // scope is entered, so if resolution throws, the scope is never opened and no debug
            // line is written.
            Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(SendDeliverySms));
                // The overload receives the resolved entity rather than the plugin's object, and
                // its result DTO is returned unchanged.
                var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);

                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.SendDeliverySms)} from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <inheritdoc />
        System.Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.create_kitchen_order",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            // Only kitchenOrder is traced, through its ToString; the credentials argument is not
            // logged.
            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.CreateKitchenOrder)} from plugin “{plugin.Name}” with argument(s) {nameof(kitchenOrder)}=\"{kitchenOrder}\" ({callId})");

            // credentials is checked before kitchenOrder, so with both null the reported parameter
            // is credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{nameof(CreateKitchenOrder)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                // Unlike the user and role lookups in the permission members, the user is resolved
                // from the credentials inside the scope and before the debug line, so a failing
                // lookup leaves no debug line for this call.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CreateKitchenOrder));
                // The Guid from the overload is passed back as is.
                var result = CreateKitchenOrder(user, kitchenOrder);

                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.CreateKitchenOrder)} from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <inheritdoc />
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.delete_kitchen_order_items",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.DeleteKitchenOrderItems)} from plugin “{plugin.Name}” with argument(s) {nameof(kitchenOrder)}=\"{kitchenOrder?.Id}\" ({callId})");

            if (kitchenOrder == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “{nameof(DeleteKitchenOrderItems)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // As in SendDeliverySms, the kitchen order is mapped to its server-side source before
            // the scope is entered, so a failed mapping never opens it.
            Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(DeleteKitchenOrderItems));
                // Only the resolved source reaches the overload, and nothing is returned.
                DeleteKitchenOrderItems(kitchenOrderSource);
                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.DeleteKitchenOrderItems)} from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <inheritdoc />
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_current_user",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCurrentUser)} from plugin “{plugin.Name}” ({callId})");

            // No argument and no extensionPoint check, so notification handler services can call
            // it too.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetCurrentUser));
                // A new Projector is created for this single projection of the overload's result.
                var result = new Projector().CreateFrom(GetCurrentUser());

                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.GetCurrentUser)} from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <inheritdoc />
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_strict_accordance_to_schedule_user_role",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole)} from plugin “{plugin.Name}” with argument(s) {nameof(user)}=\"{user?.Id}\" ({callId})");

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // The plugin's user is resolved to its server-side source outside the scope; no
            // extensionPoint check applies to this member.
            Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetStrictAccordanceToScheduleUserRole));
                // The role from the overload is projected with a fresh Projector before being
                // returned.
                var result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));

                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole)} from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <inheritdoc />
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.check_permission",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.CheckPermission)} from plugin “{plugin.Name}” with argument(s) {nameof(user)}=\"{user?.Id}\" {nameof(permissionCode)}=\"{permissionCode}\" {nameof(role)}=\"{role?.Id}\" ({callId})");

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            // permissionCode only has to be non-null; its content is passed on unchecked.
            if (permissionCode == null)
            {
                throw new ArgumentNullException(nameof(permissionCode));
            }

            Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);
            // role is optional: a null role skips GetRoleSource and reaches the overload as null,
            // while a non-null role is resolved first. Both lookups run before the scope is
            // entered, so a failure there opens no scope.
            Brarovo.CashServer.Services.Data.IRole roleSource = role != null ? GetRoleSource(role) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CheckPermission));
                // The boolean from the overload is returned unchanged.
                var result = CheckPermission(userSource, permissionCode, roleSource);

                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.CheckPermission)} from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <inheritdoc />
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags(
                "brarovo.api.check_permissions",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview2",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                }
            );

            // Only the number of permission codes is logged, behind a null guard because this line
            // runs before the null checks; checkMode is logged by its enum name.
            if (isTraceEnabled) Log.Trace($"Start method {nameof(IOperationServiceInternal.CheckPermissions)} from plugin “{plugin.Name}” with argument(s) {nameof(user)}=\"{user?.Id}\" {nameof(permissionCodes)} within {(permissionCodes == null ? "null" : permissionCodes.Count())} items {nameof(checkMode)}=\"{checkMode}\" {nameof(role)}=\"{role?.Id}\" ({callId})");

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            // Only the array is checked; its elements and checkMode are passed through without
            // validation.
            if (permissionCodes == null)
            {
                throw new ArgumentNullException(nameof(permissionCodes));
            }

            Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);
            // Same optional role handling as in CheckPermission.
            Brarovo.CashServer.Services.Data.IRole roleSource = role != null ? GetRoleSource(role) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CheckPermissions));
                // checkMode is forwarded as given, so how the codes are combined into one result
                // is decided by the overload.
                var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);

                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.CheckPermissions)} from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        #endregion
    }
}
