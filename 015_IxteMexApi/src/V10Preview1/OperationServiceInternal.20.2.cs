/*
 * Implements part of the V10Preview1 plugin operation service as explicit
 * IOperationServiceInternal members, each wrapping a same-named overload on this class. Every
 * method follows one sequence: record a telemetry counter tagged with the API version and the
 * plugin's name and version, trace a start line carrying a fresh call id, reject null arguments,
 * then run the work inside a PreventDisposing scope and trace an end line with the same id. The
 * order, payment, UI and kitchen operations also refuse to run unless this service's
 * extensionPoint is ExtensionPoints.Default. Plugin-side users, roles and orders are resolved to
 * source objects before the work, and results are projected back into API types. Button
 * registrations hand the resulting handle to the plugin through AddResource and return a
 * RemotableDisposable wrapper.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.OperationContexts;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Helpers;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.V10Preview1.Data;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Explicit implementation, so it is reachable only through an IOperationServiceInternal
        /// reference. The plugin callback receives the order, the payment-screen context, an
        /// operation service and a view manager, and returns (paymentId, amount) pairs.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(IRemotableFunc<(IOrder order, IPaymentScreenUpdatedContext context, IOperationService operations, IViewManager viewManager), IReadOnlyCollection<(Guid paymentId, decimal amount)>> callback)
        {
            // A new id for each call, appended to both the Start and End trace lines so the two
            // lines of one call can be matched when calls interleave. If the work throws, no End
            // line is written.
            Guid callId = Guid.NewGuid();
            // Telemetry is recorded before any validation, so calls later rejected for a null
            // argument or the wrong extension point are still counted. The tag dictionary is built
            // anew on every call.
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.TryEditCurrentPaymentScreen), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

            Log.Trace($"Start method TryEditCurrentPaymentScreen from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({callId})");

            // The check comes after the Start trace, so a rejected call still leaves a start line
            // without a matching end line.
            if(callback == null) throw new ArgumentNullException(nameof(callback));

            // Only a service bound to ExtensionPoints.Default may run this operation; any other
            // extension point gets an InvalidOperationException before any work is done.
            if(extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException("Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The scope returned by PreventDisposing is disposed when the block exits, including
            // on exception, and it covers both the work and the End trace.
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                // The remotable callback is adapted by RemotableCallbackHelper.InvokeRemotable and
                // handed to the overload that does the actual edit.
                TryEditCurrentPaymentScreen(RemotableCallbackHelper.InvokeRemotable(callback));

                Log.Trace($"End method TryEditCurrentPaymentScreen from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// The callback receives only the view manager and returns nothing. The method has the same
        /// guards as the payment-screen call, including the Default extension-point rule.
        /// </summary>
        void IOperationServiceInternal.TryExecuteUiOperation(IRemotableAction<IViewManager> callback)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.TryExecuteUiOperation), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

            Log.Trace($"Start method TryExecuteUiOperation from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({callId})");

            if(callback == null) throw new ArgumentNullException(nameof(callback));

            if(extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException("Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                // The result of the overload is not returned; this entry point reports nothing
                // back to the plugin.
                TryExecuteUiOperation(RemotableCallbackHelper.InvokeRemotable(callback));

                Log.Trace($"End method TryExecuteUiOperation from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Takes no arguments, so there are no null checks, but it is still restricted to the
        /// Default extension point.
        /// </summary>
        string IOperationServiceInternal.GetServerUrl()
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetServerUrl), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetServerUrl from plugin “{plugin.Name}” ({callId})");

            if(extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException("Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
                // Reads the cash server URL from configuration and converts it with ToString. The
                // same string is echoed into the End trace.
                var result = Services.Config.CashServerConfig.ServerUrl.ToString();

                Log.Trace($"End method GetServerUrl from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Sends an SMS for a delivery order and returns the sending result DTO unchanged from the
        /// overload.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.SendDeliverySms), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Phone and message are traced in full. The ?. on deliveryOrder keeps the trace from
            // throwing when deliveryOrder is null, because that argument is not null-checked here.
            Log.Trace($"Start method SendDeliverySms from plugin “{plugin.Name}” with argument(s) phone=\"{phone}\" message=\"{message}\" orderNumber=\"{orderNumber}\" deliveryOrder=\"{deliveryOrder?.Id}\" ({callId})");

            // Only null is rejected; an empty phone or message passes through. orderNumber is not
            // range-checked.
            if(phone == null) throw new ArgumentNullException(nameof(phone));
            if(message == null) throw new ArgumentNullException(nameof(message));

            // The extension-point check runs after the argument checks, so a null phone on a
            // notification-handler service raises ArgumentNullException rather than
            // InvalidOperationException.
            if(extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException("Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The delivery order is resolved to its source object after validation but before the
            // PreventDisposing scope is entered, so an exception here happens outside that scope
            // and leaves no End trace.
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);

                var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);

                Log.Trace($"End method SendDeliverySms from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Creates a kitchen order on behalf of the user identified by credentials and returns the
        /// Guid produced by the overload.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.CreateKitchenOrder), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Credentials are deliberately absent from the Start trace; only the kitchen order is
            // logged.
            Log.Trace($"Start method CreateKitchenOrder from plugin “{plugin.Name}” with argument(s) kitchenOrder=\"{kitchenOrder}\" ({callId})");

            // Credentials are checked before kitchenOrder, so when both are null the exception
            // names credentials.
            if(credentials == null) throw new ArgumentNullException(nameof(credentials));

            if(kitchenOrder == null) throw new ArgumentNullException(nameof(kitchenOrder));

            if(extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException("Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using(PreventDisposing())
            {
                // The user is looked up inside the scope but before the Debug line, so a failed
                // lookup stops the call before it is logged as calling the operation.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);

                var result = CreateKitchenOrder(user, kitchenOrder);

                Log.Trace($"End method CreateKitchenOrder from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Deletes the items of an existing kitchen order. Only its Id is traced, and null is
        /// rejected next.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.DeleteKitchenOrderItems), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method DeleteKitchenOrderItems from plugin “{plugin.Name}” with argument(s) kitchenOrder=\"{kitchenOrder?.Id}\" ({callId})");

            if(kitchenOrder == null) throw new ArgumentNullException(nameof(kitchenOrder));

            if(extensionPoint != ExtensionPoints.Default)
            {
                throw new InvalidOperationException("Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // As with delivery orders, the kitchen order is resolved to its source object before
            // the scope is entered.
            var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);

                DeleteKitchenOrderItems(kitchenOrderSource);

                Log.Trace($"End method DeleteKitchenOrderItems from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Has no extension-point guard, so notification-handler services may also call it.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetCurrentUser), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetCurrentUser from plugin “{plugin.Name}” ({callId})");

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
                // A new Projector is created for each call and maps the internal user into the
                // IUser returned to the plugin.
                IUser result = new Projector().CreateFrom(GetCurrentUser());

                Log.Trace($"End method GetCurrentUser from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Returns the role the user holds under the work schedule. Like GetCurrentUser, it is
        /// allowed from any extension point.
        /// </summary>
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetStrictAccordanceToScheduleUserRole), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetStrictAccordanceToScheduleUserRole from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({callId})");

            if(user == null) throw new ArgumentNullException(nameof(user));

            // The API user is resolved to its source object before the scope; the overload works
            // on that source, not on the plugin's object.
            var userSource = GetUserSource(user);
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);

                // The role from the overload is projected into IRole the same way the current user
                // is projected into IUser.
                IRole result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));

                Log.Trace($"End method GetStrictAccordanceToScheduleUserRole from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Checks one permission code for a user, optionally in the context of a specific role. It
        /// has no extension-point guard.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.CheckPermission), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method CheckPermission from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" permissionCode=\"{permissionCode}\" role=\"{role?.Id}\" ({callId})");

            if(user == null) throw new ArgumentNullException(nameof(user));
            // A null code throws, but an empty string is passed on to the overload as is.
            if(permissionCode == null) throw new ArgumentNullException(nameof(permissionCode));

            var userSource = GetUserSource(user);
            // Role is optional: a null role skips GetRoleSource and passes null to the overload,
            // while a non-null role is resolved like the user.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);

                // The boolean from the overload is returned unchanged and also written to the End
                // trace.
                bool result = CheckPermission(userSource, permissionCode, roleSource);

                Log.Trace($"End method CheckPermission from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Checks several permission codes at once; checkMode is passed to the overload, which
        /// decides how the individual results combine.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(
            IUser user,
            string[] permissionCodes,
            PermissionsCheckMode checkMode,
            IRole role)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.CheckPermissions), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Logs the number of codes rather than the codes themselves. The cast to object gives
            // both ternary branches a common type (string "null" versus an int count). For
            // example, three codes log "within 3 items".
            Log.Trace($"Start method CheckPermissions from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" permissionCodes within {(permissionCodes == null ? "null" : (object) permissionCodes.Count())} items checkMode=\"{checkMode}\" role=\"{role?.Id}\" ({callId})");

            if(user == null) throw new ArgumentNullException(nameof(user));
            // Only a null array is rejected; null elements and an empty array are passed through
            // to the overload.
            if(permissionCodes == null) throw new ArgumentNullException(nameof(permissionCodes));

            var userSource = GetUserSource(user);
            // The optional role is resolved the same way as in CheckPermission.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);

                bool result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);

                Log.Trace($"End method CheckPermissions from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Adds a button to the plugins menu; its callback receives a view manager and a receipt
        /// printer. There is no extension-point guard on any of the button registrations.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(
            string caption,
            IRemotableAction<(IViewManager, IReceiptPrinter)> callback)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.AddButtonToPluginsMenu), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

            Log.Trace($"Start method AddButtonToPluginsMenu from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({callId})");

            // Caption and callback are required, and an empty caption is accepted.
            if(caption == null) throw new ArgumentNullException(nameof(caption));
            if(callback == null) throw new ArgumentNullException(nameof(callback));

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
                // The callback is adapted through InvokeRemotable exactly as in the UI operations,
                // and the overload returns a handle for the added button.
                var handle = AddButtonToPluginsMenu(caption, RemotableCallbackHelper.InvokeRemotable(callback));
                // The handle is registered with the plugin through AddResource before the wrapper
                // is created, so the plugin object holds it regardless of what the caller does
                // with the returned value.
                plugin.AddResource(handle);

                // The caller receives a RemotableDisposable wrapping the handle, not the handle
                // itself; that wrapper is also what the End trace prints.
                var remoteHandle = new RemotableDisposable(handle);
                Log.Trace($"End method AddButtonToPluginsMenu from plugin “{plugin.Name}” with {remoteHandle} ({callId})");
                return remoteHandle;
            }
        }

        /// <summary>
        /// Adds a button to the closed-order screen; its callback receives the view, the order and
        /// cash register info. iconGeometry is logged and passed on without a null check.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(
            string caption,
            IRemotableAction<(IViewManager, IOrder, ICashRegisterInfo)> callback,
            string iconGeometry)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.AddButtonToClosedOrderScreen), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

            Log.Trace($"Start method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({callId})");

            if(caption == null) throw new ArgumentNullException(nameof(caption));
            if(callback == null) throw new ArgumentNullException(nameof(callback));

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
                // Same registration sequence as the plugins-menu button: adapt the callback,
                // obtain a handle, register it with the plugin, then return a wrapper.
                var handle = AddButtonToClosedOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                plugin.AddResource(handle);

                var remoteHandle = new RemotableDisposable(handle);
                Log.Trace($"End method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with {remoteHandle} ({callId})");
                return remoteHandle;
            }
        }

        /// <summary>
        /// The past-order callback receives PastOrder and OrganizationDetailsInfo as concrete types
        /// rather than interfaces; iconGeometry is again not null-checked.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(
            string caption,
            IRemotableAction<(IViewManager, PastOrder, OrganizationDetailsInfo)> callback,
            string iconGeometry)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.AddButtonToPastOrderScreen), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

            Log.Trace($"Start method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({callId})");

            if(caption == null) throw new ArgumentNullException(nameof(caption));
            if(callback == null) throw new ArgumentNullException(nameof(callback));

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
                // The adapted callback and the unchanged icon geometry are passed to the overload,
                // whose handle goes through the same AddResource and wrapper sequence.
                var handle = AddButtonToPastOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                plugin.AddResource(handle);

                var remoteHandle = new RemotableDisposable(handle);
                Log.Trace($"End method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with {remoteHandle} ({callId})");
                return remoteHandle;
            }
        }

        /// <summary>
        /// The products-return callback receives a Guid alongside the view and register info. This
        /// registration has no icon parameter.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(
            string caption,
            IRemotableAction<(IViewManager, Guid, ICashRegisterInfo)> callback)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.AddButtonToProductsReturnScreen), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

            Log.Trace($"Start method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({callId})");

            if(caption == null) throw new ArgumentNullException(nameof(caption));
            if(callback == null) throw new ArgumentNullException(nameof(callback));

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
                var handle = AddButtonToProductsReturnScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback));
                // Registering the handle with the plugin comes before wrapping it, as in every
                // button method here.
                plugin.AddResource(handle);

                var remoteHandle = new RemotableDisposable(handle);
                Log.Trace($"End method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with {remoteHandle} ({callId})");
                return remoteHandle;
            }
        }

        /// <summary>
        /// The order-edit callback also receives an IOperationService, so the plugin can perform
        /// further operations from within the button handler.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(
            string caption,
            IRemotableAction<(IOrder, IOperationService, IViewManager)> callback,
            string iconGeometry)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.AddButtonToOrderEditScreen), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

            Log.Trace($"Start method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({callId})");

            if(caption == null) throw new ArgumentNullException(nameof(caption));
            if(callback == null) throw new ArgumentNullException(nameof(callback));

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
                // The adapted callback and the optional icon geometry are passed together to the
                // overload, which returns the button handle.
                var handle = AddButtonToOrderEditScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                plugin.AddResource(handle);

                var remoteHandle = new RemotableDisposable(handle);
                Log.Trace($"End method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with {remoteHandle} ({callId})");
                return remoteHandle;
            }
        }

        /// <summary>
        /// The documents-screen callback receives the selected document and a view manager;
        /// iconGeometry is passed through unchecked.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(
            string caption,
            IRemotableAction<(IDocument, IViewManager)> callback,
            string iconGeometry)
        {
            Guid callId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(nameof(IOperationService.AddButtonToDocumentsScreen), new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

            Log.Trace($"Start method AddButtonToDocumentsScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({callId})");

            if(caption == null) throw new ArgumentNullException(nameof(caption));
            if(callback == null) throw new ArgumentNullException(nameof(callback));

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
                // The overload returns the handle, which is registered with the plugin on the next
                // line.
                var handle = AddButtonToDocumentsScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
                plugin.AddResource(handle);

                // As with the other buttons, only the RemotableDisposable wrapper crosses back to
                // the caller.
                var remoteHandle = new RemotableDisposable(handle);
                Log.Trace($"End method AddButtonToDocumentsScreen from plugin “{plugin.Name}” with {remoteHandle} ({callId})");
                return remoteHandle;
            }
        }
    }
}
