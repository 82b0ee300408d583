/*
 * Adapts calls that a plugin makes through the V10 API onto the cash server's internal operations,
 * as explicit interface implementations of IOperationServiceInternal. Every method follows one
 * path: record a metric tagged with ApiVersion "V10" and the plugin's name and version, trace the
 * arguments, reject null required arguments, map API objects to server objects through the
 * Get…Source helpers, then call the same-named internal overload inside a PreventDisposing()
 * scope. Results go back to the plugin either projected to API types by a new Projector or, for
 * added buttons, registered on the plugin with AddResource and wrapped in a RemotableDisposable.
 * The fields plugin and extensionPoint are shared by all of these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Licensing;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using Brarovo.CashServer.Services.Printers.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Settings;
using Brarovo.CashServer.Services.Logging.Data;
using Brarovo.CashServer.Services.Data.NetworkInterfaces;
using IxteMex.Api.V10;
using IxteMex.Api.Data.Common;
using IxteMex.Api.V10.Data.Device;
using IxteMex.Api.Data.View;
using IxteMex.Api.V7;
using Brarovo.Telemetry;
using OrderNotificationType = IxteMex.Api.Data.View.OrderNotificationType;
using Brarovo.Reactive.Extensions;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// The metric is recorded and the start trace written before any argument check, so a call
        /// that then throws ArgumentNullException is still counted and logged.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItems",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method DeleteKitchenOrderItems with argument(s) kitchenOrder={kitchenOrder} ");if(kitchenOrder == null){throw new System.ArgumentNullException("kitchenOrder");}
              // Only the default operation service, where extensionPoint equals
              // ExtensionPoints.None, may delete kitchen order items. For an instance set to any
              // other extension point the call fails here with InvalidOperationException, after
              // the null check but before the kitchen order is looked up or anything is changed.
              if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
                // The plugin passes an API-side kitchen order, and GetKitchenOrderSource resolves
                // it to the server's own kitchen order object. That object, not the plugin's, is
                // what the internal DeleteKitchenOrderItems receives.
                Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
// The internal call runs inside the PreventDisposing() using block, so whatever that returns is
// disposed when the block ends, whether the delete succeeds or throws. The end trace is written
// only on success.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);DeleteKitchenOrderItems(kitchenOrderSource);Log.Trace($"End method DeleteKitchenOrderItems");}}
/// <summary>
/// Takes no arguments. The server's current user is turned into the API IUser by a fresh Projector,
/// and that projected object, not the server object, is both traced and returned.
/// </summary>
IxteMex.Api.Data.Security.IUser IOperationServiceInternal.GetCurrentUser()
        {BrarovoMetrics.RecordWithTags("GetCurrentUser",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method GetCurrentUser");using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);IxteMex.Api.Data.Security.IUser userResult = new IxteMex.Api.V10.Data.Projector().CreateFrom(GetCurrentUser());Log.Trace($"End method GetCurrentUser with {userResult}");return userResult;}}
/// <summary>
/// Resolves the plugin's user to the server user, asks the internal overload for that user's role,
/// and projects the server role back to an API IRole with a new Projector.
/// </summary>
IxteMex.Api.Data.Security.IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IxteMex.Api.Data.Security.IUser user)
        {BrarovoMetrics.RecordWithTags("GetStrictAccordanceToScheduleUserRole",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method GetStrictAccordanceToScheduleUserRole with argument(s) user={user} ");if(user == null){throw new System.ArgumentNullException("user");}
                // The mapping happens outside the PreventDisposing() scope, so a failure while
                // resolving the user surfaces before the debug log line is written.
                Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);
// Any role the internal method returns is passed to Projector.CreateFrom as is. No extra null
// handling is done here before the result is traced and returned.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);IxteMex.Api.Data.Security.IRole roleResult = new IxteMex.Api.V10.Data.Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));Log.Trace($"End method GetStrictAccordanceToScheduleUserRole with {roleResult}");return roleResult;}}
/// <summary>
/// Both user and permissionCode are required and checked for null, but role is optional.
/// </summary>
bool IOperationServiceInternal.CheckPermission(IxteMex.Api.Data.Security.IUser user, string permissionCode, IxteMex.Api.Data.Security.IRole role)
        {BrarovoMetrics.RecordWithTags("CheckPermission",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method CheckPermission with argument(s) user={user} permissionCode={permissionCode} role={role} ");if(user == null){throw new System.ArgumentNullException("user");}
            // Only null is rejected here. An empty permissionCode is passed through to the
            // internal CheckPermission unchanged.
            if(permissionCode == null){throw new System.ArgumentNullException("permissionCode");}
                Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);
                // A null role stays null and is not mapped, so the internal check receives null.
                // Any non-null role is resolved through GetRoleSource. For example,
                // CheckPermission(user, code, null) calls the internal overload with (userSource,
                // code, null).
                Brarovo.CashServer.Services.Data.IRole roleSource = role != null ? GetRoleSource(role) : null;
// The boolean from the internal check is returned as is, without projection, because it needs no
// mapping between API and server types.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);bool checkPermissionResult = CheckPermission(userSource, permissionCode, roleSource);Log.Trace($"End method CheckPermission with {checkPermissionResult}");return checkPermissionResult;}}
/// <summary>
/// Checks several permission codes at once. The checkMode value is forwarded untouched to decide
/// how the codes combine, and role follows the same optional rule as in CheckPermission.
/// </summary>
bool IOperationServiceInternal.CheckPermissions(IxteMex.Api.Data.Security.IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IxteMex.Api.Data.Security.IRole role)
        {BrarovoMetrics.RecordWithTags("CheckPermissions",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method CheckPermissions with argument(s) user={user} permissionCodes within {permissionCodes.Count()} items checkMode={checkMode} role={role} ");if(user == null){throw new System.ArgumentNullException("user");}
            if(permissionCodes == null){throw new System.ArgumentNullException("permissionCodes");}
                Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);
                // As in CheckPermission, a missing role is forwarded as null instead of being
                // resolved.
                Brarovo.CashServer.Services.Data.IRole roleSource = role != null ? GetRoleSource(role) : null;
// The permissionCodes array itself is forwarded, not a copy, so the internal overload sees exactly
// the codes the plugin passed.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);bool checkPermissionsResult = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);Log.Trace($"End method CheckPermissions with {checkPermissionsResult}");return checkPermissionsResult;}}
/// <summary>
/// Adds a button to the plugins menu. Caption and callback are required. The callback receives a
/// view manager and a receipt printer when the internal code invokes it.
/// </summary>
System.IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.UI.IViewManager, IReceiptPrinter>> callback)
        {BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method AddButtonToPluginsMenu with argument(s) caption={caption} callback={callback} ");if(caption == null){throw new System.ArgumentNullException("caption");}
            if(callback == null){throw new System.ArgumentNullException("callback");}
// The registration object returned by the internal call is handed to plugin.AddResource, and the
// plugin receives a RemotableDisposable wrapping that same object. The plugin's own copy and the
// plugin resource list therefore refer to one registration. The end trace logs the wrapper, not
// the raw object.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);var addButtonToPluginsMenuResult = AddButtonToPluginsMenu(caption, callback);plugin.AddResource(addButtonToPluginsMenuResult);var buttonRemotable = new RemotableDisposable(addButtonToPluginsMenuResult);Log.Trace($"End method AddButtonToPluginsMenu with {buttonRemotable}");return buttonRemotable;}}
/// <summary>
/// Follows the same pattern as AddButtonToPluginsMenu. iconGeometry is not checked and may be null;
/// it is forwarded to the internal call unchanged.
/// </summary>
System.IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.UI.IViewManager, IxteMex.Api.Data.Orders.IOrder, IxteMex.Api.Data.Device.ICashRegisterInfo>> callback, string iconGeometry)
        {BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method AddButtonToClosedOrderScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");if(caption == null){throw new System.ArgumentNullException("caption");}
            if(callback == null){throw new System.ArgumentNullException("callback");}
// The raw registration is added with AddResource before the wrapper is created, so it is already
// recorded on the plugin when the method returns.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);var addButtonToClosedOrderScreenResult = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);plugin.AddResource(addButtonToClosedOrderScreenResult);var buttonRemotable = new RemotableDisposable(addButtonToClosedOrderScreenResult);Log.Trace($"End method AddButtonToClosedOrderScreen with {buttonRemotable}");return buttonRemotable;}}
/// <summary>
/// Same pattern for the past order screen. Here the callback tuple carries a PastOrder and
/// OrganizationDetailsInfo rather than an IOrder and cash register info.
/// </summary>
System.IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.UI.IViewManager, IxteMex.Api.Data.Orders.PastOrder, IxteMex.Api.Data.Payments.OrganizationDetailsInfo>> callback, string iconGeometry)
        {BrarovoMetrics.RecordWithTags("AddButtonToPastOrderScreen",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method AddButtonToPastOrderScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");if(caption == null){throw new System.ArgumentNullException("caption");}
            if(callback == null){throw new System.ArgumentNullException("callback");}
// The result is registered with AddResource and wrapped in RemotableDisposable the same way as the
// other button methods.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);var addButtonToPastOrderScreenResult = AddButtonToPastOrderScreen(caption, callback, iconGeometry);plugin.AddResource(addButtonToPastOrderScreenResult);var buttonRemotable = new RemotableDisposable(addButtonToPastOrderScreenResult);Log.Trace($"End method AddButtonToPastOrderScreen with {buttonRemotable}");return buttonRemotable;}}
/// <summary>
/// This button method takes no iconGeometry. Its callback receives a Guid together with the view
/// manager and cash register info.
/// </summary>
System.IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.UI.IViewManager, System.Guid, IxteMex.Api.Data.Device.ICashRegisterInfo>> callback)
        {BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method AddButtonToProductsReturnScreen with argument(s) caption={caption} callback={callback} ");if(caption == null){throw new System.ArgumentNullException("caption");}
            if(callback == null){throw new System.ArgumentNullException("callback");}
// The returned IDisposable is a RemotableDisposable around the registration that has also been
// added to the plugin's resources.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);var addButtonToProductsReturnScreenResult = AddButtonToProductsReturnScreen(caption, callback);plugin.AddResource(addButtonToProductsReturnScreenResult);var buttonRemotable = new RemotableDisposable(addButtonToProductsReturnScreenResult);Log.Trace($"End method AddButtonToProductsReturnScreen with {buttonRemotable}");return buttonRemotable;}}
/// <summary>
/// The order edit callback receives an IOperationService alongside the order and view manager. That
/// service instance comes from the internal implementation, not from this method.
/// </summary>
System.IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager>> callback, string iconGeometry)
        {BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method AddButtonToOrderEditScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");if(caption == null){throw new System.ArgumentNullException("caption");}
            if(callback == null){throw new System.ArgumentNullException("callback");}
// The result is registered with AddResource and wrapped in RemotableDisposable in the same order
// as the other button methods.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);var addButtonToOrderEditScreenResult = AddButtonToOrderEditScreen(caption, callback, iconGeometry);plugin.AddResource(addButtonToOrderEditScreenResult);var buttonRemotable = new RemotableDisposable(addButtonToOrderEditScreenResult);Log.Trace($"End method AddButtonToOrderEditScreen with {buttonRemotable}");return buttonRemotable;}}
/// <summary>
/// Same pattern for the documents screen. The callback tuple is (IDocument, IViewManager), and
/// iconGeometry is forwarded without a check.
/// </summary>
System.IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.Data.Documents.IDocument, IxteMex.Api.UI.IViewManager>> callback, string iconGeometry)
        {BrarovoMetrics.RecordWithTags("AddButtonToDocumentsScreen",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method AddButtonToDocumentsScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");if(caption == null){throw new System.ArgumentNullException("caption");}
            if(callback == null){throw new System.ArgumentNullException("callback");}
// The registration result is added to the plugin's resources and returned as a RemotableDisposable
// wrapper.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);var addButtonToDocumentsScreenResult = AddButtonToDocumentsScreen(caption, callback, iconGeometry);plugin.AddResource(addButtonToDocumentsScreenResult);var buttonRemotable = new RemotableDisposable(addButtonToDocumentsScreenResult);Log.Trace($"End method AddButtonToDocumentsScreen with {buttonRemotable}");return buttonRemotable;}}
/// <summary>
/// Unlike the single-disposable button methods, this one returns a pair. isChecked and isEnabled
/// set the button's initial state, and the callback's inner tuple carries a Guid, a string, a bool
/// and another string.
/// </summary>
System.ValueTuple<System.Guid, System.IDisposable> IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.Data.Orders.IOrder, IOperationService, IxteMex.Api.UI.IViewManager, System.ValueTuple<System.Guid, string, bool, string>>> callback, string iconGeometry)
        {BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method AddButtonToPaymentScreen with argument(s) caption={caption} isChecked={isChecked} isEnabled={isEnabled} callback={callback} iconGeometry={iconGeometry} ");if(caption == null){throw new System.ArgumentNullException("caption");}
            if(callback == null){throw new System.ArgumentNullException("callback");}
// Only Item2, the disposable, is registered with AddResource and wrapped. The Guid in Item1 passes
// through unchanged. rtpl is then rebuilt as (Guid, IDisposable) so the returned tuple matches the
// declared return type while still carrying the wrapper, not the raw disposable.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);var addButtonToPaymentScreenResult = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);plugin.AddResource(addButtonToPaymentScreenResult.Item2);var rtpl = new System.ValueTuple<System.Guid, RemotableDisposable>(addButtonToPaymentScreenResult.Item1, new RemotableDisposable(addButtonToPaymentScreenResult.Item2));Log.Trace($"End method AddButtonToPaymentScreen with {rtpl}");return new System.ValueTuple<System.Guid,System.IDisposable>(rtpl.Item1,rtpl.Item2);}}
/// <summary>
/// The callback here receives only the view manager, not a tuple. Caption and callback are both
/// required.
/// </summary>
System.IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, IxteMex.Api.RemotingHelpers.RemotableAction<IxteMex.Api.UI.IViewManager> callback)
        {BrarovoMetrics.RecordWithTags("AddButtonToWindowsServiceMenu",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method AddButtonToWindowsServiceMenu with argument(s) caption={caption} callback={callback} ");if(caption == null){throw new System.ArgumentNullException("caption");}
            if(callback == null){throw new System.ArgumentNullException("callback");}
// The result is registered and wrapped the same way as the other button methods, so the plugin
// disposes a wrapper around the recorded registration.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);var addButtonToWindowsServiceMenuResult = AddButtonToWindowsServiceMenu(caption, callback);plugin.AddResource(addButtonToWindowsServiceMenuResult);var buttonRemotable = new RemotableDisposable(addButtonToWindowsServiceMenuResult);Log.Trace($"End method AddButtonToWindowsServiceMenu with {buttonRemotable}");return buttonRemotable;}}
/// <summary>
/// Mirrors AddButtonToPaymentScreen for the deliveries screen, returning the Guid together with a
/// disposable. Its callback omits the order and operation service.
/// </summary>
System.ValueTuple<System.Guid, System.IDisposable> IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, IxteMex.Api.RemotingHelpers.RemotableAction<System.ValueTuple<IxteMex.Api.UI.IViewManager, System.ValueTuple<System.Guid, string, bool, string>>> callback, string iconGeometry)
        {BrarovoMetrics.RecordWithTags("AddButtonToDeliveriesScreen",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method AddButtonToDeliveriesScreen with argument(s) caption={caption} isChecked={isChecked} isEnabled={isEnabled} callback={callback} iconGeometry={iconGeometry} ");if(caption == null){throw new System.ArgumentNullException("caption");}
            if(callback == null){throw new System.ArgumentNullException("callback");}
// As with the payment screen, the disposable half is added to the plugin's resources and wrapped,
// while the Guid half is returned unchanged.
using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);var addButtonToDeliveriesScreenResult = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);plugin.AddResource(addButtonToDeliveriesScreenResult.Item2);var rtpl = new System.ValueTuple<System.Guid, RemotableDisposable>(addButtonToDeliveriesScreenResult.Item1, new RemotableDisposable(addButtonToDeliveriesScreenResult.Item2));Log.Trace($"End method AddButtonToDeliveriesScreen with {rtpl}");return new System.ValueTuple<System.Guid,System.IDisposable>(rtpl.Item1,rtpl.Item2);}}
/// <summary>
/// No argument is checked here. A null caption or iconGeometry and null isChecked or isEnabled
/// values are passed straight to the internal UpdateDeliveriesScreenButtonState, and what an
/// unknown buttonId does is decided there.
/// </summary>
void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(System.Guid buttonId, string caption, System.Nullable<bool> isChecked, System.Nullable<bool> isEnabled, string iconGeometry)
        {BrarovoMetrics.RecordWithTags("UpdateDeliveriesScreenButtonState",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method UpdateDeliveriesScreenButtonState with argument(s) buttonId={buttonId} caption={caption} isChecked={isChecked} isEnabled={isEnabled} iconGeometry={iconGeometry} ");using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);Log.Trace($"End method UpdateDeliveriesScreenButtonState");}}
/// <summary>
/// Same pass-through as UpdateDeliveriesScreenButtonState, but for payment screen buttons. Nothing
/// is projected or registered, and the method returns nothing.
/// </summary>
void IOperationServiceInternal.UpdatePaymentScreenButtonState(System.Guid buttonId, string caption, System.Nullable<bool> isChecked, System.Nullable<bool> isEnabled, string iconGeometry)
        {BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState",new Dictionary<string, object>{{"ApiVersion",@"V10"},{"Plugin.name",plugin.Name},{"Plugin.version",plugin.Version}});Log.Trace($"Start method UpdatePaymentScreenButtonState with argument(s) buttonId={buttonId} caption={caption} isChecked={isChecked} isEnabled={isEnabled} iconGeometry={iconGeometry} ");using (PreventDisposing()){Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);Log.Trace($"End method UpdatePaymentScreenButtonState");}}
}}
