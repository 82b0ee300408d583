extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.V8.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.OperationContexts;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.UI;
using ICredentials = IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials;
using IUser = IxteMexApiV8::IxteMex.Api.Data.Security.IUser;
using IRole = IxteMexApiV8::IxteMex.Api.Data.Security.IRole;
using SmsSendingResultDto = IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;
using KitchenOrderDto = IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderDto;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Telemetry;

using IxteMex.Api.V8.Helpers;
namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV8::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_ClosePersonalSession // a repeat: OperationServiceInternal.ClosePersonalSession is built in OperationServiceInternal.PermissionsAndButtons.cs
        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            // This id pairs the Start and End trace lines of one call. If the call throws, no End
            // line is written for it.
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method ClosePersonalSession from plugin “{0}” with argument(s) user=\"{1}\" ({2})",
                plugin.Name,
                user?.Id,
                operationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // The user is optional here: null is passed through as a null source. Credentials, by
            // contrast, are required.
            var userSource = user == null ? null : GetUserSource(user);
            using (PreventDisposing())
            {
                // Telemetry is recorded before the real work. A call that later throws is still
                // counted, while one rejected by the argument or extensionPoint checks is not.
                BrarovoMetrics.RecordWithTags("ClosePersonalSession", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                // Credentials are resolved inside the PreventDisposing scope, whereas the user
                // source above is resolved before it.
                var credentialsSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                // The result is passed back unchanged. Only the credentials and the user are
                // translated to internal sources first.
                var result = ClosePersonalSession(credentialsSource, userSource);
                Log.Trace(string.Format(
                    "End method ClosePersonalSession from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    operationId));
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetUserRoles // a repeat: OperationServiceInternal.GetUserRoles is built in OperationServiceInternal.PermissionsAndButtons.cs
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method GetUserRoles from plugin “{0}” with argument(s) user=\"{1}\" ({2})",
                plugin.Name,
                user?.Id,
                operationId));
            if (user == null)
                throw new ArgumentNullException("user");
            // The user is resolved to its internal source before the scope opens. A failing lookup
            // therefore throws without recording telemetry.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetUserRoles", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                // One projector serves every role in the list. Each active role becomes one item,
                // so an empty role set returns an empty list, not null.
                var projector = new Projector();
                // ToList materialises the roles here, so the count in the End trace matches what
                // the plugin receives.
                var result = userSource.GetActiveRoles()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                Log.Trace(string.Format(
                    "End method GetUserRoles from plugin “{0}” with {1} items ({2})",
                    plugin.Name,
                    result.Count,
                    operationId));
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_GetAllergenGroupsByOrderRootItem // a repeat: OperationServiceInternal.GetAllergenGroupsByOrderRootItem is built in OperationServiceInternal.PermissionsAndButtons.cs
		IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method GetAllergenGroupsByOrderRootItem from plugin “{0}” with argument(s) orderRootItem=\"{1}\" ({2})",
                plugin.Name,
                orderRootItem?.Id,
                operationId));
            if (orderRootItem == null)
                throw new ArgumentNullException("orderRootItem");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetAllergenGroupsByOrderRootItem", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                // The same single-projector pattern is used here. The list is fully built before
                // the End trace reports its count.
                var projector = new Projector();
                var result = GetAllergenGroupsByOrderRootItem(orderRootItem)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                Log.Trace(string.Format(
                    "End method GetAllergenGroupsByOrderRootItem from plugin “{0}” with {1} items ({2})",
                    plugin.Name,
                    result.Count,
                    operationId));
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_GetAllergenGroupsByProductIds // a repeat: OperationServiceInternal.GetAllergenGroupsByProductIds is built in OperationServiceInternal.PermissionsAndButtons.cs
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method GetAllergenGroupsByProductIds from plugin “{0}” with argument(s) productIds within {1} items ({2})",
                plugin.Name,
                productIds == null ? "null" : productIds.Count().ToString(),
                operationId));
            if (productIds == null)
                throw new ArgumentNullException("productIds");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetAllergenGroupsByProductIds", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                var projector = new Projector();
                // Duplicate or unknown ids are passed on as given. Any filtering is left to
                // GetAllergenGroupsByProductIds.
                var result = GetAllergenGroupsByProductIds(productIds)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                Log.Trace(string.Format(
                    "End method GetAllergenGroupsByProductIds from plugin “{0}” with {1} items ({2})",
                    plugin.Name,
                    result.Count,
                    operationId));
                return result;
            }
        }
#endif
        /// <summary>
        /// The callback receives the order together with an operation service and a view manager.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder(RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> callback)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method TryEditCurrentOrder from plugin “{0}” with argument(s) callback=\"{1}\" ({2})",
                plugin.Name,
                callback,
                operationId));
            if (callback == null)
                throw new ArgumentNullException("callback");
            // Any non-zero extensionPoint is rejected. Per the message, only the default operation
            // service may edit the current order. This check runs after the null check, so a null
            // callback reports ArgumentNullException whichever service is used.
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryEditCurrentOrder", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                TryEditCurrentOrder(callback.InvokeRemotable());
                Log.Trace(string.Format(
                    "End method TryEditCurrentOrder from plugin “{0}” ({1})",
                    plugin.Name,
                    operationId));
            }
        }
        /// <summary>
        /// The callback returns a collection of (Guid, decimal) pairs that
        /// TryEditCurrentPaymentScreen consumes.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(RemotableFunc<ValueTuple<IOrder, IPaymentScreenUpdatedContext, IViewManager>, IReadOnlyCollection<ValueTuple<Guid, decimal>>> callback)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method TryEditCurrentPaymentScreen from plugin “{0}” with argument(s) callback=\"{1}\" ({2})",
                plugin.Name,
                callback,
                operationId));
            if (callback == null)
                throw new ArgumentNullException("callback");
            // Same rule as in TryEditCurrentOrder: payment screen edits are refused on a service
            // with a non-zero extensionPoint.
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryEditCurrentPaymentScreen", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                TryEditCurrentPaymentScreen(callback.InvokeRemotable());
                Log.Trace(string.Format(
                    "End method TryEditCurrentPaymentScreen from plugin “{0}” ({1})",
                    plugin.Name,
                    operationId));
            }
        }
        void IOperationServiceInternal.TryExecuteUiOperation(RemotableAction<IViewManager> callback)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method TryExecuteUiOperation from plugin “{0}” with argument(s) callback=\"{1}\" ({2})",
                plugin.Name,
                callback,
                operationId));
            if (callback == null)
                throw new ArgumentNullException("callback");
            // UI operations are refused on a service with a non-zero extensionPoint. Only the
            // argument checks run before this guard.
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryExecuteUiOperation", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                TryExecuteUiOperation(callback.InvokeRemotable());
                Log.Trace(string.Format(
                    "End method TryExecuteUiOperation from plugin “{0}” ({1})",
                    plugin.Name,
                    operationId));
            }
        }
#if REPEAT_OF_OperationServiceInternal_GetServerUrl // a repeat: OperationServiceInternal.GetServerUrl is built in OperationServiceInternal.PermissionsAndButtons.cs
        string IOperationServiceInternal.GetServerUrl()
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method GetServerUrl from plugin “{0}” ({1})",
                plugin.Name,
                operationId));
            // There are no arguments, so this guard is the only check. A notification handler
            // service fails here before anything is logged as done or counted.
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetServerUrl", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                // The URL comes from the cash server configuration and is returned as a string.
                var result = Services.Config.CashServerConfig.ServerUrl.ToString();
                Log.Trace(string.Format(
                    "End method GetServerUrl from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    operationId));
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_SendDeliverySms // a repeat: OperationServiceInternal.SendDeliverySms is built in OperationServiceInternal.PermissionsAndButtons.cs
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method SendDeliverySms from plugin “{0}” with argument(s) phone=\"{1}\" message=\"{2}\" orderNumber=\"{3}\" deliveryOrder=\"{4}\" ({5})",
                plugin.Name,phone, message, orderNumber, deliveryOrder?.Id, operationId));
            if (phone == null)
                throw new ArgumentNullException("phone");
            if (message == null)
                throw new ArgumentNullException("message");
            // Phone and message are validated before the extensionPoint guard. A null argument
            // therefore surfaces first, even on the wrong service.
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            // The delivery order is resolved before the scope opens, after all the guards have
            // passed.
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("SendDeliverySms", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                // The order number is passed as given, with no range check here.
                var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
                Log.Trace(string.Format(
                    "End method SendDeliverySms from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    operationId));
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CreateKitchenOrder // a repeat: OperationServiceInternal.CreateKitchenOrder is built in OperationServiceInternal.PermissionsAndButtons.cs
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            // The kitchen order appears in the trace through its string form, not an id, because
            // it is a data object rather than an entity reference.
            Log.Trace(string.Format(
                "Start method CreateKitchenOrder from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})",
                plugin.Name,kitchenOrder, operationId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (kitchenOrder == null)
                throw new ArgumentNullException("kitchenOrder");
            // Kitchen orders can only be created through the default service. Credentials are
            // checked first, then kitchenOrder, then this guard.
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CreateKitchenOrder", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                // Credentials are resolved to a user only inside the scope, right before the order
                // is created with them.
                var credentialsSource = GetUser(credentials);
                // The returned Guid is passed straight through to the plugin.
                var result = CreateKitchenOrder(credentialsSource, kitchenOrder);
                Log.Trace(string.Format(
                    "End method CreateKitchenOrder from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    operationId));
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteKitchenOrderItems // a repeat: OperationServiceInternal.DeleteKitchenOrderItems is built in OperationServiceInternal.PermissionsAndButtons.cs
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method DeleteKitchenOrderItems from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})",
                plugin.Name,
                kitchenOrder?.Id,
                operationId));
            if (kitchenOrder == null)
                throw new ArgumentNullException("kitchenOrder");
            // Deleting kitchen order items is refused on a service with a non-zero extensionPoint.
            if (extensionPoint != 0)
                throw new InvalidOperationException($@"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            // The kitchen order is resolved to its internal source before any telemetry is
            // recorded.
            var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItems", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                DeleteKitchenOrderItems(kitchenOrderSource);
                Log.Trace(string.Format(
                    "End method DeleteKitchenOrderItems from plugin “{0}” ({1})",
                    plugin.Name,
                    operationId));
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_GetCurrentUser // a repeat: OperationServiceInternal.GetCurrentUser is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// This method has no extensionPoint guard, so it also works on a notification handler
        /// service.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method GetCurrentUser from plugin “{0}” ({1})",
                plugin.Name,
                operationId));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetCurrentUser", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                // The current user is projected to the API type with a fresh projector.
                var result = new Projector().CreateFrom(GetCurrentUser());
                Log.Trace(string.Format(
                    "End method GetCurrentUser from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    operationId));
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_GetStrictAccordanceToScheduleUserRole // a repeat: OperationServiceInternal.GetStrictAccordanceToScheduleUserRole is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Like GetUserRoles, this is available on any service; only a null user is rejected.
        /// </summary>
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with argument(s) user=\"{1}\" ({2})",
                plugin.Name,
                user?.Id,
                operationId));
            if (user == null)
                throw new ArgumentNullException("user");
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetStrictAccordanceToScheduleUserRole", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                // Whatever GetStrictAccordanceToScheduleUserRole returns is projected as is.
                var result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
                Log.Trace(string.Format(
                    "End method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    operationId));
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_CheckPermission // a repeat: OperationServiceInternal.CheckPermission is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Both user and permission code are required; an empty code string is not rejected here.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method CheckPermission from plugin “{0}” with argument(s) user=\"{1}\" permissionCode=\"{2}\" role=\"{3}\" ({4})",
                plugin.Name,
                user?.Id,
				permissionCode,
				role?.Id,
                operationId));
            if (user == null)
                throw new ArgumentNullException("user");
            if (permissionCode == null)
                throw new ArgumentNullException("permissionCode");
            // Sources are resolved before the scope, so an unknown user or role fails before
            // telemetry is recorded.
            var userSource = GetUserSource(user);
            // Role is optional. Without it, CheckPermission receives a null role source.
            var roleSource = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CheckPermission", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                var result = CheckPermission(userSource, permissionCode, roleSource);
                Log.Trace(string.Format(
                    "End method CheckPermission from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    operationId));
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_CheckPermissions // a repeat: OperationServiceInternal.CheckPermissions is built in OperationServiceInternal.PermissionsAndButtons.cs
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            var operationId = Guid.NewGuid();
            // Only the number of permission codes is traced, not the codes themselves.
            Log.Trace(string.Format(
                "Start method CheckPermissions from plugin “{0}” with argument(s) user=\"{1}\" permissionCodes within {2} items checkMode=\"{3}\" role=\"{4}\" ({5})",
                plugin.Name,
                user?.Id,
				permissionCodes == null ? "null" : permissionCodes.Count().ToString(),
				checkMode,
				role?.Id,
                operationId));
            if (user == null)
                throw new ArgumentNullException("user");
            if (permissionCodes == null)
                throw new ArgumentNullException("permissionCodes");
            var userSource = GetUserSource(user);
            // Role is optional, as in CheckPermission. User and the code array are required; an
            // empty array still goes through to CheckPermissions.
            var roleSource = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CheckPermissions", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                // The check mode is forwarded unchanged to CheckPermissions.
                var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
                Log.Trace(string.Format(
                    "End method CheckPermissions from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    operationId));
                return result;
            }
        }
#endif
        /// <summary>
        /// There is no extensionPoint guard, so buttons can be added from any service. Caption and
        /// callback are both required, though an empty caption is accepted.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotableAction<ValueTuple<IViewManager, IReceiptPrinter>> callback)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(string.Format(
                "Start method AddButtonToPluginsMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})",
                plugin.Name,caption, callback, operationId));
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu", new Dictionary<string, object> 
                {  
                    { "ApiVersion", "V8" }, 
                    { "Plugin.name", plugin.Name }, 
                    { "Plugin.version", plugin.Version } 
                });    
                var result = AddButtonToPluginsMenu(caption, callback.InvokeRemotable());
                // The menu entry is registered with the plugin before it is wrapped, so it stays
                // in the plugin's resource list even if the plugin never disposes the handle it
                // gets back.
                plugin.AddResource(result);
                // The plugin receives this wrapper, not the menu entry itself. Both the wrapper
                // and the plugin's resource list refer to the same entry.
                var remotableResult = new RemotableDisposable(result);
                Log.Trace(string.Format(
                    "End method AddButtonToPluginsMenu from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    remotableResult,
                    operationId));
                return remotableResult;
            }
        }
    }
}
