extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Helpers;
using DataTransferObjects = IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using Brarovo.CashServer.Services.Config;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationService

        void IOperationServiceInternal.TryExecuteUiOperation(IRemotableAction<IViewManager> callback)
        {
            // Trace checks are cached once per call, so the start and end lines match even if the
            // log level changes mid-call.
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh id ties this call's start and end trace lines together. When tracing is off,
            // no Guid is generated and the empty id is never written.
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics are recorded before any argument or extension-point check, so calls that are
            // later rejected are still counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.try_execute_ui_operation", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                Log.Trace(
                    $"Start method TryExecuteUiOperation from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({traceId})");
            }
            // The callback is checked only after the start trace, so a null callback still leaves
            // a start line with no matching end line.
            if (callback == null) { throw new ArgumentNullException(nameof(callback)); }
            // Only the default operation service may open UI. An instance created for a
            // notification event handler carries a different extension point and is refused here
            // before anything runs.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, " +
                    "use default operation service.");
            }
            // Everything that touches terminal state runs inside this guard. If the callback
            // throws, the end trace is skipped, but the guard is still released by the using
            // block.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                // The plugin's remotable callback is wrapped so it can be invoked locally by the
                // UI operation.
                TryExecuteUiOperation(RemotableCallbackHelper.InvokeRemotable(callback));
                if (tracingEnabled)
                {
                    Log.Trace($"End method TryExecuteUiOperation from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }

#if REPEAT_OF_OperationServiceInternal_GetServerUrl // a repeat: OperationServiceInternal.GetServerUrl is built in OperationServiceInternal.TaxationAllergensAndServerUrl.cs
        string IOperationServiceInternal.GetServerUrl()
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.get_server_url", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                Log.Trace($"Start method GetServerUrl from plugin “{plugin.Name}” ({traceId})");
            }
            // Reading the server address is also limited to the default operation service, not
            // notification handlers.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “GetServerUrl” cannot be called using operation service of notification event handler, " +
                    "use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
                // The configured address is returned as text, and a new string is produced on
                // every call.
                var result = CashServerConfig.ServerUrl.ToString();
                if (tracingEnabled)
                {
                    Log.Trace($"End method GetServerUrl from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SendDeliverySms // a repeat: OperationServiceInternal.SendDeliverySms is built in OperationServiceInternal.TaxationAllergensAndServerUrl.cs
        DataTransferObjects.SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;

            
            BrarovoMetrics.RecordWithTags("brarovo.api.send_delivery_sms", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                // With tracing on, the phone number and the full message text are written to the
                // log unmasked.
                Log.Trace(
                    $"Start method SendDeliverySms from plugin “{plugin.Name}” with argument(s) phone=\"{phone}\" message=\"{message}\" orderNumber=\"{orderNumber}\" deliveryOrder=\"{deliveryOrder?.Id}\" ({traceId})");
            }
            // Phone and message must be non-null, but no empty-string or format check is made
            // here. deliveryOrder is not checked for null in this method.
            if (phone == null) { throw new ArgumentNullException(nameof(phone)); }
            if (message == null) { throw new ArgumentNullException(nameof(message)); }
            // Sending messages is refused from notification-handler services.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “SendDeliverySms” cannot be called using operation service of notification event handler, " +
                    "use default operation service.");
            }
            // The plugin's order object is resolved to its internal counterpart before the guard
            // is entered. An exception from that lookup leaves the method without running the
            // send.
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
                // The order number is passed through as given, with no range check here.
                var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
                if (tracingEnabled)
                {
                    Log.Trace($"End method SendDeliverySms from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CreateKitchenOrder // a repeat: OperationServiceInternal.CreateKitchenOrder is built in OperationServiceInternal.PermissionsAndButtons.cs
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;

            
            BrarovoMetrics.RecordWithTags("brarovo.api.create_kitchen_order", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                // The kitchen order is traced through its own ToString, while credentials are
                // never written to the log.
                Log.Trace(
                    $"Start method CreateKitchenOrder from plugin “{plugin.Name}” with argument(s) kitchenOrder=\"{kitchenOrder}\" ({traceId})");
            }
            // Credentials are checked before the order, so when both are null the exception names
            // credentials.
            if (credentials == null) { throw new ArgumentNullException(nameof(credentials)); }
            if (kitchenOrder == null) { throw new ArgumentNullException(nameof(kitchenOrder)); }
            // Creating kitchen orders is refused from notification-handler services.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, " +
                    "use default operation service.");
            }
            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the guard and before the debug
                // line, so a failed lookup throws before the operation is logged as called.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
                // Returns the id assigned to the created kitchen order.
                var result = CreateKitchenOrder(user, kitchenOrder);
                if (tracingEnabled)
                {
                    Log.Trace($"End method CreateKitchenOrder from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteKitchenOrderItems // a repeat: OperationServiceInternal.DeleteKitchenOrderItems is built in OperationServiceInternal.PermissionsAndButtons.cs
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;

            
            BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_items", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                // Only the order id is traced. The null-conditional keeps the trace safe before
                // the null check below.
                Log.Trace(
                    $"Start method DeleteKitchenOrderItems from plugin “{plugin.Name}” with argument(s) kitchenOrder=\"{kitchenOrder?.Id}\" ({traceId})");
            }
            if (kitchenOrder == null) { throw new ArgumentNullException(nameof(kitchenOrder)); }
            // Deleting items is refused from notification-handler services.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    "Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, " +
                    "use default operation service.");
            }
            // The internal order is resolved outside the guard, the same way as the delivery order
            // in SendDeliverySms.
            var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
                DeleteKitchenOrderItems(kitchenOrderSource);
                if (tracingEnabled)
                {
                    Log.Trace($"End method DeleteKitchenOrderItems from plugin “{plugin.Name}” ({traceId})");
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCurrentUser // a repeat: OperationServiceInternal.GetCurrentUser is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Unlike the operations above, this one has no extension-point check, so it can be called
        /// from notification handlers too.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;

            
            BrarovoMetrics.RecordWithTags("brarovo.api.get_current_user", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                Log.Trace($"Start method GetCurrentUser from plugin “{plugin.Name}” ({traceId})");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
                // The internal user is projected into a new plugin-facing object rather than
                // exposed directly.
                var result = new Projector().CreateFrom(GetCurrentUser());
                if (tracingEnabled)
                {
                    Log.Trace($"End method GetCurrentUser from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetStrictAccordanceToScheduleUserRole // a repeat: OperationServiceInternal.GetStrictAccordanceToScheduleUserRole is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// No extension-point check, so notification-handler services may also query roles.
        /// </summary>
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;

            
            BrarovoMetrics.RecordWithTags("brarovo.api.get_strict_accordance_to_schedule_user_role", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                Log.Trace(
                    $"Start method GetStrictAccordanceToScheduleUserRole from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({traceId})");
            }
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            // The plugin's user is mapped back to its internal source before entering the guard.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
                // The internal role is projected into a new plugin-facing object on every call.
                var result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
                if (tracingEnabled)
                {
                    Log.Trace($"End method GetStrictAccordanceToScheduleUserRole from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckPermission // a repeat: OperationServiceInternal.CheckPermission is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// role is optional. A null role is passed through as a null source instead of being
        /// rejected.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;

            
            BrarovoMetrics.RecordWithTags("brarovo.api.check_permission", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                Log.Trace(
                    $"Start method CheckPermission from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" permissionCode=\"{permissionCode}\" role=\"{role?.Id}\" ({traceId})");
            }
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            // A null code is rejected, but an empty code is passed on unchecked.
            if (permissionCode == null) { throw new ArgumentNullException(nameof(permissionCode)); }
            var userSource = GetUserSource(user);
            // Only a non-null role is looked up, so a missing role never reaches GetRoleSource.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
                var result = CheckPermission(userSource, permissionCode, roleSource);
                if (tracingEnabled)
                {
                    Log.Trace($"End method CheckPermission from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckPermissions // a repeat: OperationServiceInternal.CheckPermissions is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Same contract as CheckPermission, but with several codes combined according to
        /// checkMode.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;

            
            BrarovoMetrics.RecordWithTags("brarovo.api.check_permissions", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                // Only the number of codes is traced, not the codes themselves. For example, three
                // codes are logged as "within 3 items", and a null array as "within null items".
                Log.Trace(
                    $"Start method CheckPermissions from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" permissionCodes within {permissionCodes?.Count().ToString() ?? "null"} items checkMode=\"{checkMode}\" role=\"{role?.Id}\" ({traceId})");
            }
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            // An empty array is accepted here. How it is judged depends on CheckPermissions and
            // checkMode.
            if (permissionCodes == null) { throw new ArgumentNullException(nameof(permissionCodes)); }
            var userSource = GetUserSource(user);
            // As in CheckPermission, a null role stays null rather than being resolved.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
                var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
                if (tracingEnabled)
                {
                    Log.Trace($"End method CheckPermissions from plugin “{plugin.Name}” with {result} ({traceId})");
                }
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToPluginsMenu // a repeat: OperationServiceInternal.AddButtonToPluginsMenu is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Button registrations have no extension-point check, so they are allowed from any
        /// operation service.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, IRemotableAction<(IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_plugins_menu", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                Log.Trace(
                    $"Start method AddButtonToPluginsMenu from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({traceId})");
            }
            if (caption == null) { throw new ArgumentNullException(nameof(caption)); }
            if (callback == null) { throw new ArgumentNullException(nameof(callback)); }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
                var result = AddButtonToPluginsMenu(caption, RemotableCallbackHelper.InvokeRemotable(callback));
                // The registration is tied to the plugin before it is returned. This lets the
                // plugin's resources include it even if the plugin never disposes the handle it
                // gets back.
                plugin.AddResource(result);
                // The plugin receives a remotable wrapper around the same registration, not the
                // registration object itself.
                var remotable = new RemotableDisposable(result);
                if (tracingEnabled)
                {
                    Log.Trace($"End method AddButtonToPluginsMenu from plugin “{plugin.Name}” with {remotable} ({traceId})");
                }
                return remotable;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToClosedOrderScreen // a repeat: OperationServiceInternal.AddButtonToClosedOrderScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, IRemotableAction<(IViewManager viewManager, IOrder order, ICashRegisterInfo deviceInfo)> callback, string iconGeometry)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_closed_order_screen", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                Log.Trace(
                    $"Start method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({traceId})");
            }
            // iconGeometry is not checked, so it may be null.
            if (caption == null) { throw new ArgumentNullException(nameof(caption)); }
            if (callback == null) { throw new ArgumentNullException(nameof(callback)); }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
                var result = AddButtonToClosedOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // As with the plugins-menu button, the plugin keeps the registration as a resource
                // before the wrapper is handed out.
                plugin.AddResource(result);
                var remotable = new RemotableDisposable(result);
                if (tracingEnabled)
                {
                    Log.Trace($"End method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with {remotable} ({traceId})");
                }
                return remotable;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToPastOrderScreen // a repeat: OperationServiceInternal.AddButtonToPastOrderScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, IRemotableAction<(IViewManager viewManager, PastOrder order, OrganizationDetailsInfo organizationInfo)> callback, string iconGeometry)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_past_order_screen", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                Log.Trace(
                    $"Start method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({traceId})");
            }
            // Only caption and callback are required. iconGeometry may be null.
            if (caption == null) { throw new ArgumentNullException(nameof(caption)); }
            if (callback == null) { throw new ArgumentNullException(nameof(callback)); }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
                var result = AddButtonToPastOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // The registration is added to the plugin's resources before it is wrapped,
                // following the same order as the other button methods.
                plugin.AddResource(result);
                var remotable = new RemotableDisposable(result);
                if (tracingEnabled)
                {
                    Log.Trace($"End method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with {remotable} ({traceId})");
                }
                return remotable;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToProductsReturnScreen // a repeat: OperationServiceInternal.AddButtonToProductsReturnScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, IRemotableAction<(IViewManager viewManager, Guid departmentId, ICashRegisterInfo deviceInfo)> callback)
        {
            var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_products_return_screen", new Dictionary<string, object>()
            {
                { "brarovo.api_version", "V9" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });


            if (tracingEnabled)
            {
                Log.Trace(
                    $"Start method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({traceId})");
            }
            // Caption must be non-null, but an empty caption is not rejected here.
            if (caption == null) { throw new ArgumentNullException(nameof(caption)); }
            if (callback == null) { throw new ArgumentNullException(nameof(callback)); }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
                var result = AddButtonToProductsReturnScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback));
                // The registration is recorded against the plugin first, then returned wrapped for
                // remoting.
                plugin.AddResource(result);
                var remotable = new RemotableDisposable(result);
                if (tracingEnabled)
                {
                    Log.Trace($"End method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with {remotable} ({traceId})");
                }
                return remotable;
            }
        }
#endif

        #endregion
    }
}
