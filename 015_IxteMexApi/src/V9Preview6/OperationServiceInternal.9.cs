/*
 * Wraps each plugin-facing operation in the same sequence before handing it to a same-named inner
 * method of this partial class. Each call creates a fresh operation id, records a tagged metric
 * and writes a start trace. It then checks arguments and, for some methods, requires
 * extensionPoint to be 0. API objects are turned into source objects through the Get*Source
 * helpers, and the inner work runs inside a using (PreventDisposing()) block. Results are
 * converted back with a Projector or wrapped in RemotableDisposable, and an end trace carries the
 * same id. The plugin and extensionPoint fields are the state all methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.RemotingHelpers;
using Brarovo.Framework.Common;
using IxteMex.Api.V9Preview6.Data;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.UI;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9Preview6
{
    /// <summary>
    /// Исполняемая внутренняя версия интерфейса IOperationServiceInternal
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns allergen groups for one order root item. The inner
        /// GetAllergenGroupsByOrderRootItem call resolves to another member of this class, not back
        /// to this method, because an explicit interface implementation cannot be invoked by simple
        /// name. No extensionPoint check is made here.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Orders.IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IxteMex.Api.Data.Orders.IOrderRootItem orderRootItem)
        {
            // The id is new on every call and appears in both the start and end trace lines, so
            // the two can be matched in the log. It is not passed to the inner call.
            var operationId = Guid.NewGuid();
            // The metric is recorded before any argument check, so calls that later throw are
            // still counted. Every method uses the same three tag keys; only the metric name
            // differs.
            BrarovoMetrics.RecordWithTags("GetAllergenGroupsByOrderRootItem", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            // Casting Id to Guid? lets a null argument log as empty instead of throwing
            // NullReferenceException. The start line is therefore written even for a call that the
            // next line rejects.
            Log.Trace("Start method GetAllergenGroupsByOrderRootItem from plugin “{0}” with argument(s) orderRootItem=\"{1}\" ({2})".FormatEx(plugin.Name, orderRootItem == null ? null : (Guid?)orderRootItem.Id, operationId));
            if (orderRootItem == null) throw new ArgumentNullException("orderRootItem");
            // The object returned by PreventDisposing is disposed when this block exits, whether
            // by return or by exception. All inner work and the end trace happen inside it.
            using (PreventDisposing())
            {
                // One Projector instance converts every element of this call's result.
                Projector projector = new Projector();
                // ToList forces the lazy Select to run here, inside the using block. Without it,
                // the projection would run only when the caller enumerates, after the block has
                // already been disposed.
                var result = GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();
                // The count is taken from the projected list; for example, four groups log "with 4
                // items".
                Log.Trace("End method GetAllergenGroupsByOrderRootItem from plugin “{0}” with {1} items ({2})".FormatEx(plugin.Name, result.Count, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Returns allergen groups for a set of product ids, with no extensionPoint check. An empty
        /// array passes validation and is forwarded as is.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Orders.IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetAllergenGroupsByProductIds", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            // Only the array length is logged, not the ids. For three ids the line reads "within 3
            // items", and a null array logs "null". The (object) cast gives both branches of the
            // ternary a common type.
            Log.Trace("Start method GetAllergenGroupsByProductIds from plugin “{0}” with argument(s) productIds within {1} items ({2})".FormatEx(plugin.Name, productIds == null ? "null" : (object)productIds.Count(), operationId));
            if (productIds == null) throw new ArgumentNullException("productIds");
            using (PreventDisposing())
            {
                Projector projector = new Projector();
                // As in the order-root-item variant, ToList materializes the projection before the
                // using block ends.
                var result = GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace("End method GetAllergenGroupsByProductIds from plugin “{0}” with {1} items ({2})".FormatEx(plugin.Name, result.Count, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Hands the callback, unchanged, to the inner TryEditCurrentOrder. The callback's tuple
        /// carries an order, an operation service and a view manager, and nothing is returned to
        /// the plugin.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder(RemotableAction<(IOrder, IOperationService, IViewManager)> callback)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryEditCurrentOrder", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            // The callback is written to the log through its string form.
            Log.Trace("Start method TryEditCurrentOrder from plugin “{0}” with argument(s) callback=\"{1}\" ({2})".FormatEx(plugin.Name, callback, operationId));
            if (callback == null) throw new ArgumentNullException("callback");
            // Only extensionPoint 0 is accepted; any other value throws before PreventDisposing is
            // entered, so no inner work starts. The message ties non-zero values to the operation
            // service of notification event handlers.
            if (extensionPoint != 0) throw new InvalidOperationException(@"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                // Debug-level record of the plugin calling this operation, written in addition to
                // the trace lines.
                Log.DebugFormat(@"Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                TryEditCurrentOrder(callback);
                Log.Trace("End method TryEditCurrentOrder from plugin “{0}” ({1})".FormatEx(plugin.Name, operationId));
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// The callback is a function returning a collection of (Guid, decimal) pairs. It is not
        /// inspected here; the inner TryEditCurrentPaymentScreen receives it as given.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(RemotableFunc<(IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryEditCurrentPaymentScreen", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method TryEditCurrentPaymentScreen from plugin “{0}” with argument(s) callback=\"{1}\" ({2})".FormatEx(plugin.Name, callback, operationId));
            if (callback == null) throw new ArgumentNullException("callback");
            // Same extensionPoint restriction as TryEditCurrentOrder, checked after the callback
            // null check.
            if (extensionPoint != 0) throw new InvalidOperationException(@"Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                TryEditCurrentPaymentScreen(callback);
                Log.Trace("End method TryEditCurrentPaymentScreen from plugin “{0}” ({1})".FormatEx(plugin.Name, operationId));
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Forwards a callback that receives only a view manager to the inner
        /// TryExecuteUiOperation, with the same null and extensionPoint checks as the other Try*
        /// methods.
        /// </summary>
        void IOperationServiceInternal.TryExecuteUiOperation(RemotableAction<IViewManager> callback)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryExecuteUiOperation", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method TryExecuteUiOperation from plugin “{0}” with argument(s) callback=\"{1}\" ({2})".FormatEx(plugin.Name, callback, operationId));
            if (callback == null) throw new ArgumentNullException("callback");
            if (extensionPoint != 0) throw new InvalidOperationException(@"Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                TryExecuteUiOperation(callback);
                Log.Trace("End method TryExecuteUiOperation from plugin “{0}” ({1})".FormatEx(plugin.Name, operationId));
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Takes no arguments, so the extensionPoint check is the only guard. The result comes
        /// straight from configuration rather than from an inner method of the same name.
        /// </summary>
        string IOperationServiceInternal.GetServerUrl()
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetServerUrl", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method GetServerUrl from plugin “{0}” ({1})".FormatEx(plugin.Name, operationId));
            if (extensionPoint != 0) throw new InvalidOperationException(@"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
                // The configured ServerUrl is converted with ToString, and that same string is
                // logged in the end trace.
                var result = Services.Config.CashServerConfig.ServerUrl.ToString();
                Log.Trace("End method GetServerUrl from plugin “{0}” with {1} ({2})".FormatEx(plugin.Name, result, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Sends an SMS tied to a delivery order. Phone and message are required, while
        /// deliveryOrder is not null-checked: a null one logs as empty and is still passed to
        /// GetDeliveryOrderSource.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("SendDeliverySms", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method SendDeliverySms from plugin “{0}” with argument(s) phone=\"{1}\" message=\"{2}\" orderNumber=\"{3}\" deliveryOrder=\"{4}\" ({5})".FormatEx(plugin.Name, phone, message, orderNumber, deliveryOrder == null ? null : (Guid?)deliveryOrder.Id, operationId));
            if (phone == null) throw new ArgumentNullException("phone");
            if (message == null) throw new ArgumentNullException("message");
            // Checks run in a fixed order: phone, then message, then extensionPoint. If both phone
            // and message are null, the exception names "phone".
            if (extensionPoint != 0) throw new InvalidOperationException(@"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            // The API object is converted to its source form before the using block, so a failure
            // here happens before PreventDisposing is entered.
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
                // The SmsSendingResultDto from the inner call is returned unchanged and logged
                // through its string form.
                var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
                Log.Trace("End method SendDeliverySms from plugin “{0}” with {1} ({2})".FormatEx(plugin.Name, result, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Creates a kitchen order for the user resolved from credentials and returns the Guid
        /// produced by the inner CreateKitchenOrder. The start trace logs kitchenOrder but never
        /// the credentials.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CreateKitchenOrder", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method CreateKitchenOrder from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})".FormatEx(plugin.Name, kitchenOrder, operationId));
            // Credentials are validated before kitchenOrder, so a call with both null reports
            // "credentials".
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
            if (extensionPoint != 0) throw new InvalidOperationException(@"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                // The user is resolved inside the using block and before the debug line. If
                // GetUser throws, neither the debug nor the end trace is written.
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
                var result = CreateKitchenOrder(user, kitchenOrder);
                Log.Trace("End method CreateKitchenOrder from plugin “{0}” with {1} ({2})".FormatEx(plugin.Name, result, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Deletes the items of an existing kitchen order. It requires a non-null order and
        /// extensionPoint 0, and returns nothing.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItems", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method DeleteKitchenOrderItems from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})".FormatEx(plugin.Name, kitchenOrder == null ? null : (Guid?)kitchenOrder.Id, operationId));
            if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
            if (extensionPoint != 0) throw new InvalidOperationException(@"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            // The kitchen order is mapped to its source form before the using block, in the same
            // position as the conversions in SendDeliverySms.
            var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
                DeleteKitchenOrderItems(kitchenOrderSource);
                Log.Trace("End method DeleteKitchenOrderItems from plugin “{0}” ({1})".FormatEx(plugin.Name, operationId));
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Takes no arguments and makes no extensionPoint check. A new Projector converts the inner
        /// GetCurrentUser result into the API IUser.
        /// </summary>
        IxteMex.Api.Data.Security.IUser IOperationServiceInternal.GetCurrentUser()
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetCurrentUser", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method GetCurrentUser from plugin “{0}” ({1})".FormatEx(plugin.Name, operationId));
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
                IxteMex.Api.Data.Security.IUser result = new Projector().CreateFrom(GetCurrentUser());
                Log.Trace("End method GetCurrentUser from plugin “{0}” with {1} ({2})".FormatEx(plugin.Name, result, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Resolves the user's source object and returns the role from the inner call, converted by
        /// a fresh Projector. No extensionPoint check is made.
        /// </summary>
        IxteMex.Api.Data.Security.IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IxteMex.Api.Data.Security.IUser user)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetStrictAccordanceToScheduleUserRole", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with argument(s) user=\"{1}\" ({2})".FormatEx(plugin.Name, user == null ? null : (Guid?)user.Id, operationId));
            if (user == null) throw new ArgumentNullException("user");
            // The user conversion runs after the null check and outside the using block.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
                IxteMex.Api.Data.Security.IRole result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
                Log.Trace("End method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with {1} ({2})".FormatEx(plugin.Name, result, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Checks one permission code for a user. User and permissionCode are required, but role is
        /// optional.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IxteMex.Api.Data.Security.IUser user, string permissionCode, IxteMex.Api.Data.Security.IRole role)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CheckPermission", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method CheckPermission from plugin “{0}” with argument(s) user=\"{1}\" permissionCode=\"{2}\" role=\"{3}\" ({4})".FormatEx(plugin.Name, user == null ? null : (Guid?)user.Id, permissionCode, role == null ? null : (Guid?)role.Id, operationId));
            if (user == null) throw new ArgumentNullException("user");
            if (permissionCode == null) throw new ArgumentNullException("permissionCode");
            var userSource = GetUserSource(user);
            // A null role skips GetRoleSource, and the inner CheckPermission receives null for the
            // role.
            var roleSource = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling CheckPermission operation", plugin.Name);
                var result = CheckPermission(userSource, permissionCode, roleSource);
                Log.Trace("End method CheckPermission from plugin “{0}” with {1} ({2})".FormatEx(plugin.Name, result, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Multi-code variant of CheckPermission; checkMode is forwarded without validation. The
        /// start trace logs only the number of codes, as GetAllergenGroupsByProductIds does for its
        /// ids.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(IxteMex.Api.Data.Security.IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IxteMex.Api.Data.Security.IRole role)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CheckPermissions", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method CheckPermissions from plugin “{0}” with argument(s) user=\"{1}\" permissionCodes within {2} items checkMode=\"{3}\" role=\"{4}\" ({5})".FormatEx(plugin.Name, user == null ? null : (Guid?)user.Id, permissionCodes == null ? "null" : (object)permissionCodes.Count(), checkMode, role == null ? null : (Guid?)role.Id, operationId));
            if (user == null) throw new ArgumentNullException("user");
            // An empty permissionCodes array passes this check and is forwarded to the inner
            // CheckPermissions.
            if (permissionCodes == null) throw new ArgumentNullException("permissionCodes");
            var userSource = GetUserSource(user);
            var roleSource = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
                var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
                Log.Trace("End method CheckPermissions from plugin “{0}” with {1} ({2})".FormatEx(plugin.Name, result, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Adds a menu button and returns a disposable handle to it. Caption and callback are
        /// required, and no extensionPoint check is made.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotableAction<(IViewManager, IReceiptPrinter)> callback)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method AddButtonToPluginsMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})".FormatEx(plugin.Name, caption, callback, operationId));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
                var button = AddButtonToPluginsMenu(caption, callback);
                // The button is registered as a resource of the calling plugin, so the plugin also
                // keeps a reference to it alongside the handle returned below.
                plugin.AddResource(button);
                // The plugin receives a RemotableDisposable that wraps the same button object, not
                // the button itself.
                var result = new RemotableDisposable(button);
                Log.Trace("End method AddButtonToPluginsMenu from plugin “{0}” with {1} ({2})".FormatEx(plugin.Name, result, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
        /// <summary>
        /// Same flow as AddButtonToPluginsMenu with a different callback tuple. iconGeometry is not
        /// null-checked and is forwarded to the inner method as given.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotableAction<(IViewManager, IOrder, ICashRegisterInfo)> callback, string iconGeometry)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new Dictionary<string, object> {
                { "ApiVersion", "V9Preview6" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            #pragma warning disable 0162
            Log.Trace("Start method AddButtonToClosedOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})".FormatEx(plugin.Name, caption, callback, iconGeometry, operationId));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
                var button = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);
                // Registered with the plugin before being wrapped, in the same order as in
                // AddButtonToPluginsMenu.
                plugin.AddResource(button);
                var result = new RemotableDisposable(button);
                Log.Trace("End method AddButtonToClosedOrderScreen from plugin “{0}” with {1} ({2})".FormatEx(plugin.Name, result, operationId));
                return result;
            }
            #pragma warning restore 0162
        }
    }
}
