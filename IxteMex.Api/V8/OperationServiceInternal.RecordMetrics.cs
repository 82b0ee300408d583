extern alias IxteMexApiV8;
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Helpers;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Telemetry;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IRole = Brarovo.CashServer.Services.Data.IRole;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder;
using IUIPath = IxteMexApiV8::IxteMex.Api.UI.IViewManager;
using IUserApi = IxteMexApiV8::IxteMex.Api.Data.Security.IUser;
using IRoleApi = IxteMexApiV8::IxteMex.Api.Data.Security.IRole;
using IKitchenOrderApi = IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IDeliveryOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder;
using ICashRegisterInfo = IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo;
using ICredentials = IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials;
using KitchenOrderDto = IxteMexApiV8::IxteMex.Api.Data.Kitchen.KitchenOrderDto;
using SmsSendingResultDto = IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;
using IPaymentScreenUpdatedContext = IxteMexApiV8::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_TryEditCurrentPaymentScreen // a repeat: OperationServiceInternal.TryEditCurrentPaymentScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        [ContractAnnotation("callback:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) callback=\"{callback}\"")]
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(IRemotableFunc<(IOrder order, IPaymentScreenUpdatedContext context, IUIPath uiPath), IReadOnlyCollection<(Guid paymentModeGuid, decimal amount)>> callback)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            // Only the default operation service, whose extensionPoint is ExtensionPoints.None,
            // may edit the payment screen. A service handed to a notification event handler fails
            // here, before any metric is recorded.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException($"Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
            // The host callback runs while disposal is held off, so the plugin's service cannot be
            // torn down mid-call.
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.try_edit_current_payment_screen");
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                // The remote callback is wrapped by RemotableCallbackHelper before the host sees
                // it, so the host never calls the plugin's proxy directly.
                TryEditCurrentPaymentScreen(RemotableCallbackHelper.InvokeRemotable(callback));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryExecuteUiOperation // a repeat: OperationServiceInternal.TryExecuteUiOperation is built in OperationServiceInternal.PermissionsAndButtons.cs
        [ContractAnnotation("callback:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) callback=\"{callback}\"")]
        void IOperationServiceInternal.TryExecuteUiOperation(IRemotableAction<IUIPath> callback)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            // The extensionPoint check is the same as in TryEditCurrentPaymentScreen: notification
            // handlers get InvalidOperationException.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException($"Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.try_execute_ui_operation");
                Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                TryExecuteUiOperation(RemotableCallbackHelper.InvokeRemotable(callback));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetServerUrl // a repeat: OperationServiceInternal.GetServerUrl is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}”")]
        [CanBeNull]
        string IOperationServiceInternal.GetServerUrl()
        {
            // This takes no arguments, but notification handlers are still refused.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException($"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.get_server_url");
                return Services.Config.CashServerConfig.ServerUrl.ToString();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SendDeliverySms // a repeat: OperationServiceInternal.SendDeliverySms is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [ContractAnnotation("phone:null => halt; message:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) phone=\"{phone}\" message=\"{message}\" orderNumber=\"{orderNumber}\" deliveryOrder=\"{deliveryOrder.Id}\"")]
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            if (phone == null) throw new ArgumentNullException("phone");
            if (message == null) throw new ArgumentNullException("message");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException($"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            // The delivery order is resolved to its host source before the disposal guard. If
            // lookup fails, it throws without recording the send_delivery_sms metric.
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.send_delivery_sms");
                // orderNumber is passed through as given. Only phone and message are checked for
                // null above.
                var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CreateKitchenOrder // a repeat: OperationServiceInternal.CreateKitchenOrder is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [ContractAnnotation("kitchenOrder:null => halt; credentials:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) kitchenOrder=\"{kitchenOrder}\"")]
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            // Credentials are checked before kitchenOrder, so when both are null the exception
            // names "credentials".
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException($"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.create_kitchen_order");
                // The user is resolved from the credentials inside the guard and after the metric
                // is recorded. A credential lookup that throws still counts as a
                // create_kitchen_order call.
                var userSource = GetUser(credentials);
                var result = CreateKitchenOrder(userSource, kitchenOrder);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteKitchenOrderItems // a repeat: OperationServiceInternal.DeleteKitchenOrderItems is built in OperationServiceInternal.PermissionsAndButtons.cs
        [ContractAnnotation("kitchenOrder:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) kitchenOrder=\"{kitchenOrder.Id}\"")]
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrderApi kitchenOrder)
        {
            if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException($"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            // The kitchen order is mapped back to its host source before the guard, the same order
            // as in SendDeliverySms.
            var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.delete_kitchen_order_items");
                DeleteKitchenOrderItems(kitchenOrderSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCurrentUser // a repeat: OperationServiceInternal.GetCurrentUser is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}”")]
        IUserApi IOperationServiceInternal.GetCurrentUser()
        {
            // This method has no extensionPoint check, unlike the payment, UI, server URL, SMS and
            // kitchen methods. Notification handlers may read the current user.
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.get_current_user");
                // The host user is projected into the API type, so the plugin never receives the
                // host object.
                return new Data.Projector().CreateFrom(GetCurrentUser());
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetStrictAccordanceToScheduleUserRole // a repeat: OperationServiceInternal.GetStrictAccordanceToScheduleUserRole is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [ContractAnnotation("user:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) user=\"{user.Id}\"")]
        IRoleApi IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUserApi user)
        {
            if (user == null) throw new ArgumentNullException("user");
            // The API user is mapped to its host source outside the guard. A failed mapping throws
            // before the metric is recorded.
            var sourceUser = GetUserSource(user);
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.get_strict_accordance_to_schedule_user_role");
                return new Data.Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(sourceUser));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckPermission // a repeat: OperationServiceInternal.CheckPermission is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [ContractAnnotation("user:null => halt; permissionCode:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) user=\"{user.Id}\" permissionCode=\"{permissionCode}\" role=\"{role.Id}\"")]
        bool IOperationServiceInternal.CheckPermission(IUserApi user, string permissionCode, IRoleApi role)
        {
            if (user == null) throw new ArgumentNullException("user");
            if (permissionCode == null) throw new ArgumentNullException("permissionCode");
            var userSource = GetUserSource(user);
            // role is optional. A null role passes null on to the host check instead of being
            // rejected. This lets the host decide which role applies.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.check_permission");
                return CheckPermission(userSource, permissionCode, roleSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckPermissions // a repeat: OperationServiceInternal.CheckPermissions is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [ContractAnnotation("user:null => halt; permissionCodes:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) user=\"{user.Id}\" permissionCodes within {permissionCodes.Count} items checkMode=\"{checkMode}\" role=\"{role.Id}\"")]
        bool IOperationServiceInternal.CheckPermissions(IUserApi user, string[] permissionCodes, PermissionsCheckMode checkMode, IRoleApi role)
        {
            if (user == null) throw new ArgumentNullException("user");
            // An empty array is accepted here. Its result, under either checkMode, is left to the
            // host CheckPermissions.
            if (permissionCodes == null) throw new ArgumentNullException("permissionCodes");
            var userSource = GetUserSource(user);
            // A null role is handled as in CheckPermission.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.check_permissions");
                return CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToPluginsMenu // a repeat: OperationServiceInternal.AddButtonToPluginsMenu is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [ContractAnnotation("caption:null => halt; callback:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) caption=\"{caption}\" callback=\"{callback}\"")]
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, IRemotableAction<(IUIPath uiPath, IReceiptPrinter receiptPrinter)> callback)
        {
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");
            // Button methods have no extensionPoint check, so notification handlers may add
            // buttons too.
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.add_button_to_plugins_menu");
                var subscription = AddButtonToPluginsMenu(caption, RemotableCallbackHelper.InvokeRemotable(callback));
                // The subscription is registered with the plugin, so it is released along with the
                // plugin's other resources even if the plugin never disposes the returned handle.
                plugin.AddResource(subscription);
                // The plugin receives a remotable wrapper over the same subscription, so it can
                // remove the button early across the remoting boundary.
                return new RemotableDisposable(subscription);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToClosedOrderScreen // a repeat: OperationServiceInternal.AddButtonToClosedOrderScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [ContractAnnotation("caption:null => halt; callback:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\"")]
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, IRemotableAction<(IUIPath uiPath, IOrder order, ICashRegisterInfo cashRegisterInfo)> callback, string iconGeometry)
        {
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.add_button_to_closed_order_screen");
                // iconGeometry is not checked and is forwarded as given, null included.
                var subscription = AddButtonToClosedOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // The same plugin-lifetime registration applies as for the plugins menu button.
                plugin.AddResource(subscription);
                return new RemotableDisposable(subscription);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToProductsReturnScreen // a repeat: OperationServiceInternal.AddButtonToProductsReturnScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [ContractAnnotation("caption:null => halt; callback:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) caption=\"{caption}\" callback=\"{callback}\"")]
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, IRemotableAction<(IUIPath uiPath, Guid orderId, ICashRegisterInfo cashRegisterInfo)> callback)
        {
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.add_button_to_products_return_screen");
                // This screen takes no icon. The callback gets the order id instead of an order
                // object.
                var subscription = AddButtonToProductsReturnScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback));
                plugin.AddResource(subscription);
                return new RemotableDisposable(subscription);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToOrderEditScreen // a repeat: OperationServiceInternal.AddButtonToOrderEditScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        [LogResult(LogLevel.Trace)]
        [ContractAnnotation("caption:null => halt; callback:null => halt"), LogMethodFormat(LogLevel.Trace, "from plugin “{PluginName}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\"")]
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, IRemotableAction<(IOrder order, IOperationService operationService, IUIPath uiPath)> callback, string iconGeometry)
        {
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                RecordMetrics("brarovo.api.add_button_to_order_edit_screen");
                // The callback receives an operation service along with the order and UI path.
                var subscription = AddButtonToOrderEditScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                // The subscription is registered with the plugin as for the other buttons, so it
                // does not outlive the plugin.
                plugin.AddResource(subscription);
                return new RemotableDisposable(subscription);
            }
        }
#endif

        /// <summary>
        /// Every API call records one metric, tagged so counts can be split by API version and by
        /// plugin. For example, a plugin named "X" at version 1.2 calling GetServerUrl records
        /// brarovo.api.get_server_url with api_version "V8", plugin name "X" and plugin version
        /// 1.2.
        /// </summary>
        private void RecordMetrics(string metricName)
        {
            // The version tag is fixed at "V8" because this class serves only this API version.
            // The other API versions record the same metric names under their own tag.
            BrarovoMetrics.RecordWithTags(metricName, new Dictionary<string, object>
            {
                { "brarovo.api_version", "V8" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version },
            });
        }
    }
}

#pragma warning restore 1591
