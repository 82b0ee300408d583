/*
 * Forwards a set of plugin-facing IOperationServiceInternal operations to same-named methods of
 * this class. Each explicit implementation traces its arguments and rejects null required
 * arguments. The payment-screen, UI, server URL, delivery SMS and kitchen order operations also
 * refuse to run unless extensionPoint is ExtensionPoints.Undefined. Plugin-side users, roles,
 * delivery orders and kitchen orders are mapped to source objects by the Get...Source helpers, and
 * the work then runs inside the scope returned by PreventDisposing. Results go back projected
 * through Data.Projector, or, for buttons, registered with plugin.AddResource and wrapped in
 * RemotableDisposable.
 */
using log4net;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.OperationContexts;
using Brarovo.Framework.Common.Log;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using Brarovo.CashServer.Services.Config;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IViewManager = IxteMex.Api.UI.IViewManager;

namespace IxteMex.Api.V9Preview7
{
    sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// The callback receives the order, the payment screen context, an operation service and a
        /// view manager, and returns pairs of Guid and price. This method only checks the argument
        /// and the extension point; the editing is done by the class's own overload.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(RemotableFunc<(IOrder order, IPaymentScreenUpdatedContext context, IOperationService operationService, IViewManager viewManager), IReadOnlyCollection<(Guid guid, decimal price)>> callback)
        {
            // The interpolated text is built on every call, whatever the log level, so the
            // callback's ToString runs even when tracing is off.
            Log.Trace($"Start method TryEditCurrentPaymentScreen with argument(s) callback={callback} ");
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            {
                // Only an operation service whose extensionPoint is Undefined may call this. Any
                // other value throws InvalidOperationException before a PreventDisposing scope
                // opens or any work starts.
                if (extensionPoint != ExtensionPoints.Undefined)
                    throw new InvalidOperationException("Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");

                // The forwarded call runs inside the IDisposable returned by PreventDisposing. The
                // using block ends that scope both on normal return and when the call throws.
                using (PreventDisposing())
                {
                    Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                    // The interface member is implemented explicitly, so this simple-name call
                    // binds to the class's own TryEditCurrentPaymentScreen, not back to this
                    // method, and nothing recurses.
                    TryEditCurrentPaymentScreen(callback); 
                
                    // This trace sits after the call inside the using block, so an exception from
                    // the call skips it.
                    Log.Trace("End method TryEditCurrentPaymentScreen");
                }
            }
        }
        /// <summary>
        /// Uses the same gate, scope and forwarding as TryEditCurrentPaymentScreen, for a callback
        /// that receives only the view manager.
        /// </summary>
        void IOperationServiceInternal.TryExecuteUiOperation(RemotableAction<IViewManager> callback)
        {
            Log.Trace($"Start method TryExecuteUiOperation with argument(s) callback={callback} ");
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            {
                if (extensionPoint != ExtensionPoints.Undefined)
                    throw new InvalidOperationException("Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");

                using (PreventDisposing())
                {
                    Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                    // The simple name binds to the class member rather than this explicit
                    // implementation, as above.
                    TryExecuteUiOperation(callback); 
                
                    Log.Trace("End method TryExecuteUiOperation");
                }
            }
        }
        /// <summary>
        /// Passes the same extension point gate, but forwards nothing: the value is read from
        /// CashServerConfig.ServerUrl.
        /// </summary>
        string IOperationServiceInternal.GetServerUrl()
        {
            Log.Trace("Start method GetServerUrl");

            if (extensionPoint != ExtensionPoints.Undefined)
                throw new InvalidOperationException("Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);

                // The URL is turned into a string with ToString, and the PreventDisposing scope
                // covers only this read and the trace.
                var result = CashServerConfig.ServerUrl.ToString();

                Log.Trace($"End method GetServerUrl with {result}");
                return result;
            }
        }
        /// <summary>
        /// phone and message are required. deliveryOrder is not null-checked here and goes to
        /// GetDeliveryOrderSource as given, and orderNumber passes through unchanged.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            Log.Trace($"Start method SendDeliverySms with argument(s) phone={phone} message={message} orderNumber={orderNumber} deliveryOrder={deliveryOrder} ");
            if (phone == null)
                throw new ArgumentNullException(nameof(phone));
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            {
                if (extensionPoint != ExtensionPoints.Undefined)
                    throw new InvalidOperationException("Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");

                // The delivery order is mapped to its source object before the PreventDisposing
                // scope opens. An exception from this mapping therefore leaves before the scope
                // starts and before the plugin debug line is written.
                var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
                
                using (PreventDisposing())
                {
                    Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
                    var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource); 
                
                    Log.Trace($"End method SendDeliverySms with {result}");
                    return result;
                }
            }
        }
        /// <summary>
        /// The trace names only kitchenOrder. credentials is checked first, so when both arguments
        /// are null the exception names credentials.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            Log.Trace($"Start method CreateKitchenOrder with argument(s) kitchenOrder={kitchenOrder} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (kitchenOrder == null)
                throw new ArgumentNullException(nameof(kitchenOrder));

            {
                if (extensionPoint != ExtensionPoints.Undefined)
                    throw new InvalidOperationException("Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");

                using (PreventDisposing())
                {
                    // Credentials are resolved to a user inside the scope. That user goes to the
                    // class's CreateKitchenOrder together with the DTO, and the Guid it returns is
                    // passed back unchanged.
                    var user = GetUser(credentials);
                
                    Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
                    var result = CreateKitchenOrder(user, kitchenOrder);
                
                    Log.Trace($"End method CreateKitchenOrder with {result}");
                    return result;
                }
            }
        }
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
        {
            Log.Trace($"Start method DeleteKitchenOrderItems with argument(s) kitchenOrder={kitchenOrder} ");
            if (kitchenOrder == null)
                throw new ArgumentNullException(nameof(kitchenOrder));

            {
                if (extensionPoint != ExtensionPoints.Undefined)
                    throw new InvalidOperationException("Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");

                // As in SendDeliverySms, the kitchen order is looked up as a source object before
                // the PreventDisposing scope opens.
                var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
                
                using (PreventDisposing())
                {
                    Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
                    DeleteKitchenOrderItems(kitchenOrderSource); 
                
                    Log.Trace("End method DeleteKitchenOrderItems");
                    
                }
            }
        }
        /// <summary>
        /// Has no extensionPoint check, so any operation service can call it, including one made
        /// for a notification handler.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            Log.Trace($"Start method GetCurrentUser");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
                // A new Data.Projector converts the class's current-user object into the IUser
                // handed back to the plugin. The role method below uses the same conversion.
                var result = new Data.Projector().CreateFrom(GetCurrentUser());
                
                Log.Trace($"End method GetCurrentUser with {result}");
                return result;
            }
        }
        /// <summary>
        /// Also has no extension point gate. The user is mapped through GetUserSource before the
        /// scope opens, and the found role is projected before it is returned.
        /// </summary>
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            Log.Trace($"Start method GetStrictAccordanceToScheduleUserRole with argument(s) user={user} ");
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
                var result = new Data.Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
                
                Log.Trace($"End method GetStrictAccordanceToScheduleUserRole with {result}");
                return result;
            }
        }
        /// <summary>
        /// user and permissionCode are required and role is optional.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            Log.Trace($"Start method CheckPermission with argument(s) user={user} permissionCode={permissionCode} role={role} ");
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (permissionCode == null)
                throw new ArgumentNullException(nameof(permissionCode));

            var userSource = GetUserSource(user);
            // A null role skips GetRoleSource and passes null on. With role = null, roleSource is
            // null and the overload receives only the user and the code.
            var roleSource = role != null ? GetRoleSource(role) : null;
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
                var result = CheckPermission(userSource, permissionCode, roleSource); 
                
                Log.Trace($"End method CheckPermission with {result}");
                return result;
            }
        }
        /// <summary>
        /// user and permissionCodes are required and role is optional, handled as in
        /// CheckPermission.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            // Only the number of permission codes is traced, not the codes themselves.
            Log.Trace(
                $"Start method CheckPermissions with argument(s) user={user} permissionCodes within {permissionCodes.Count()} items checkMode={checkMode} role={role} ");
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (permissionCodes == null)
                throw new ArgumentNullException(nameof(permissionCodes));

            var userSource = GetUserSource(user);
            // Same optional-role mapping as CheckPermission: GetRoleSource runs only for a
            // non-null role.
            var roleSource = role != null ? GetRoleSource(role) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
                // checkMode is passed on untouched; the class's CheckPermissions overload decides
                // how the codes combine under it.
                var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
                
                Log.Trace($"End method CheckPermissions with {result}");
                return result;
            }
        }
        /// <summary>
        /// The button methods from here on share one pattern. They have no extension point gate and
        /// require caption and callback. The handle from the class's overload is kept by the plugin
        /// and also returned to the caller.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotableAction<(IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback)
        {
            Log.Trace($"Start method AddButtonToPluginsMenu with argument(s) caption={caption} callback={callback} ");
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
                // The class's overload creates the button and returns the IDisposable handle for
                // it.
                var result = AddButtonToPluginsMenu(caption, callback);
                // AddResource keeps a reference to the handle on the plugin side, separate from
                // the wrapper the caller gets.
                plugin.AddResource(result);
                // The caller receives a RemotableDisposable around the same handle, not the handle
                // itself.
                var toReturn = new RemotableDisposable(result);
                
                Log.Trace($"End method AddButtonToPluginsMenu with {toReturn}");
                return toReturn;
            }
        }
        /// <summary>
        /// iconGeometry is not null-checked and reaches the overload as given; only caption and
        /// callback are required.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotableAction<(IViewManager viewManager, IOrder order, ICashRegisterInfo cashRegister)> callback, string iconGeometry)
        {
            Log.Trace($"Start method AddButtonToClosedOrderScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
                var result = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);
                // The handle is registered with the plugin before it is wrapped, as in
                // AddButtonToPluginsMenu.
                plugin.AddResource(result);
                var toReturn = new RemotableDisposable(result);
                
                Log.Trace($"End method AddButtonToClosedOrderScreen with {toReturn}");
                return toReturn;
            }
        }
        /// <summary>
        /// Same steps as AddButtonToClosedOrderScreen, but the callback receives a PastOrder and
        /// OrganizationDetailsInfo instead of an order and cash register info.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, RemotableAction<(IViewManager viewManager, PastOrder pastOrder, OrganizationDetailsInfo organizationDetails)> callback, string iconGeometry)
        {
            Log.Trace($"Start method AddButtonToPastOrderScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
                var result = AddButtonToPastOrderScreen(caption, callback, iconGeometry);
                plugin.AddResource(result);
                var toReturn = new RemotableDisposable(result);
                
                Log.Trace($"End method AddButtonToPastOrderScreen with {toReturn}");
                return toReturn;
            }
        }
        /// <summary>
        /// Takes no iconGeometry. The callback receives the user id as a Guid, together with the
        /// view manager and cash register info.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, RemotableAction<(IViewManager viewManager, Guid userId, ICashRegisterInfo cashRegister)> callback)
        {
            Log.Trace($"Start method AddButtonToProductsReturnScreen with argument(s) caption={caption} callback={callback} ");
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
                var result = AddButtonToProductsReturnScreen(caption, callback);
                plugin.AddResource(result);
                var toReturn = new RemotableDisposable(result);
                
                Log.Trace($"End method AddButtonToProductsReturnScreen with {toReturn}");
                return toReturn;
            }
        }
        /// <summary>
        /// The callback tuple carries an IOperationService next to the order and the view manager.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback, string iconGeometry)
        {
            Log.Trace($"Start method AddButtonToOrderEditScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
                var result = AddButtonToOrderEditScreen(caption, callback, iconGeometry);
                plugin.AddResource(result);
                var toReturn = new RemotableDisposable(result);
                
                Log.Trace($"End method AddButtonToOrderEditScreen with {toReturn}");
                return toReturn;
            }
        }
        /// <summary>
        /// The callback receives the document and the view manager. Registration and wrapping
        /// follow the same steps as the other button methods.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, RemotableAction<(IDocument document, IViewManager viewManager)> callback, string iconGeometry)
        {
            Log.Trace($"Start method AddButtonToDocumentsScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
                var result = AddButtonToDocumentsScreen(caption, callback, iconGeometry);
                plugin.AddResource(result);
                var toReturn = new RemotableDisposable(result);
                
                Log.Trace($"End method AddButtonToDocumentsScreen with {toReturn}");
                return toReturn;
            }
        }
        (Guid buttonId, IDisposable button) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonId, string outerId, bool isChecked, string state))> callback, string iconGeometry)
        {
            Log.Trace($"Start method AddButtonToPaymentScreen with argument(s) caption={caption} isChecked={isChecked} isEnabled={isEnabled} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
                // The overload returns a pair: a Guid for the button and its IDisposable handle.
                var result = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // Only the button handle is registered with the plugin; the Guid in the pair is a
                // plain value and is passed back as is.
                plugin.AddResource(result.button);
                // Only the handle is wrapped, and the cast to IDisposable makes the element match
                // the declared (Guid buttonId, IDisposable button) return. The buttonId in the
                // returned pair is the same Guid the overload produced.
                var toReturn = (result.buttonId, button : (IDisposable)new RemotableDisposable(result.button));
                
                Log.Trace($"End method AddButtonToPaymentScreen with {toReturn}");
                return toReturn;
            }
        }
        /// <summary>
        /// Same single-handle steps as AddButtonToPluginsMenu, with a callback that takes only the
        /// view manager.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, RemotableAction<IViewManager> callback)
        {
            Log.Trace($"Start method AddButtonToWindowsServiceMenu with argument(s) caption={caption} callback={callback} ");
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
                // The class's overload creates the menu button and returns its handle.
                var result = AddButtonToWindowsServiceMenu(caption, callback);
                plugin.AddResource(result);
                var toReturn = new RemotableDisposable(result);
                
                Log.Trace($"End method AddButtonToWindowsServiceMenu with {toReturn}");
                return toReturn;
            }
        }
        (Guid buttonId, IDisposable button) IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<(IViewManager viewManager, (Guid buttonId, string outerId, bool isChecked, string state))> callback, string iconGeometry)
        {
            Log.Trace($"Start method AddButtonToDeliveriesScreen with argument(s) caption={caption} isChecked={isChecked} isEnabled={isEnabled} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
                // Like AddButtonToPaymentScreen, the overload returns a Guid and a handle. Its
                // callback gets the view manager and a tuple of button id, outer id, checked flag
                // and state.
                var result = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // Again only the handle, not the Guid, is registered with the plugin.
                plugin.AddResource(result.button);
                // The Guid is passed back unchanged and the handle is wrapped in
                // RemotableDisposable, cast to match the declared tuple element type.
                var toReturn = (result.buttonId, button : (IDisposable)new RemotableDisposable(result.button));
                
                Log.Trace($"End method AddButtonToDeliveriesScreen with {toReturn}");
                return toReturn;
            }
        }
    }
}
