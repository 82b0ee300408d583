/*
 * Explicit implementations of IOperationServiceInternal that accept calls made with V9 API types,
 * check them and forward each one to the class's own method of the same name, converting arguments
 * and results on the way. Each method runs in the same order: record a telemetry event tagged with
 * API version V9 and the plugin's name and version, trace the arguments, and throw
 * ArgumentNullException for required arguments that are null. It then runs the inner call inside a
 * PreventDisposing scope, with debug and trace logging around that call. V9 input objects are
 * mapped back to the objects they came from through GetUserSource, GetRoleSource or
 * GetKitchenOrderSource, and returned users and roles are projected forward with a new Projector.
 * The button-adding methods wrap the remotable callback, register the returned handle through
 * plugin.AddResource and return a RemotableDisposable around it. The plugin and extensionPoint
 * fields are the state shared by all of them.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Helpers;
using BrarovoTelemetry = Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	using IxteMexApiV9::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
      /// <summary>
      /// Creates a kitchen order for the user resolved from the given credentials and returns the
      /// Guid from the inner CreateKitchenOrder unchanged. It throws before any work if either
      /// argument is null or if this service is bound to an extension point other than None.
      /// </summary>
      Guid IOperationServiceInternal.CreateKitchenOrder(IxteMexApiV9::IxteMex.Api.Data.Kitchen.KitchenOrderDto kitchenOrder, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
      	{
            // Telemetry is recorded before any argument check, so a call that is then rejected for
            // a null argument or a wrong extension point is still counted.
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("CreateKitchenOrder", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(CreateKitchenOrder)} with argument(s) kitchenOrder={kitchenOrder} ");
            // Credentials are checked before kitchenOrder, so when both are null the exception
            // names credentials.
            if (credentials == null){
               throw new ArgumentNullException("credentials");
            }

            if (kitchenOrder == null){
               throw new ArgumentNullException("kitchenOrder");
            }

            // Only the kitchen-order methods in this group refuse a non-None extensionPoint; the
            // permission, user and button methods run under any extension point.
            if (extensionPoint != ExtensionPoints.None)
            {
              throw new InvalidOperationException("Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
           
         
            // The using block keeps the PreventDisposing scope open across the inner call and the
            // result handling, and the scope is disposed even when the inner call throws.
            using (PreventDisposing())
            {
			   // The credentials are turned into a user inside the scope, so a failure in GetUser
			   // still leaves through the using block.
			   var user = GetUser(credentials);
               Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
			   // The kitchen order is passed on as the V9 DTO itself; unlike the other methods, no
			   // source lookup is done for it.
			   var resultV8 = CreateKitchenOrder(user, kitchenOrder);
               Log.Trace($"End method {nameof(CreateKitchenOrder)} with {resultV8}");
			   // Guid is the same value type in both API forms, so the result is returned without
			   // conversion.
			   var resultV9 = resultV8;
               return resultV9;
			}
			
		}
		/// <summary>
		/// Removes the items of an existing kitchen order. The V9 order is mapped back to its
		/// source object before the inner DeleteKitchenOrderItems is called.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchenOrderItems(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItems", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(DeleteKitchenOrderItems)} with argument(s) kitchenOrder={kitchenOrder} ");
            if (kitchenOrder == null){
               throw new ArgumentNullException("kitchenOrder");
            }

            // The same extension-point rule as CreateKitchenOrder applies here, and it is checked
            // before the order is looked up.
            if (extensionPoint != ExtensionPoints.None)
            {
              throw new InvalidOperationException("Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            }
           
         
			// The lookup runs before the PreventDisposing scope opens, so an exception from
			// GetKitchenOrderSource is raised outside that scope.
			var kitchenOrderV8 = GetKitchenOrderSource(kitchenOrder);
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
			   // The method returns nothing, so the only outputs are the inner call's side effects
			   // and the end trace line.
			   DeleteKitchenOrderItems(kitchenOrderV8);
               Log.Trace($"End method {nameof(DeleteKitchenOrderItems)}");
			}
			
		}
		/// <summary>
		/// Returns the current user as a V9 object. It takes no arguments, so it has no null checks
		/// and no extension-point check.
		/// </summary>
		IxteMexApiV9::IxteMex.Api.Data.Security.IUser IOperationServiceInternal.GetCurrentUser()
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("GetCurrentUser", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(GetCurrentUser)}");
           
         
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
			   var userV8 = GetCurrentUser();
			   // A new Projector is created for each call and turns the inner user object into its
			   // V9 form; the trace line below logs that projected object.
			   var userV9 = new Projector().CreateFrom(userV8);
               Log.Trace($"End method {nameof(GetCurrentUser)} with {userV9}");
			   return userV9;
			}
			
		}
		/// <summary>
		/// Looks up the role that the inner GetStrictAccordanceToScheduleUserRole returns for a
		/// user and projects it to V9. A null user throws before any lookup.
		/// </summary>
		IxteMexApiV9::IxteMex.Api.Data.Security.IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("GetStrictAccordanceToScheduleUserRole", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(GetStrictAccordanceToScheduleUserRole)} with argument(s) user={user} ");
            if (user == null){
               throw new ArgumentNullException("user");
            }

           
         
			// The V9 user is mapped back to its source object outside the scope, in the same way
			// as in DeleteKitchenOrderItems.
			var userV8 = GetUserSource(user);
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
			   var resultV8 = GetStrictAccordanceToScheduleUserRole(userV8);
			   // The role is converted with a fresh Projector, just as GetCurrentUser converts its
			   // user.
			   var resultV9 = new Projector().CreateFrom(resultV8);
               Log.Trace($"End method {nameof(GetStrictAccordanceToScheduleUserRole)} with {resultV9}");
			   return resultV9;
			}
			
		}
		/// <summary>
		/// Checks one permission code for a user, optionally against a given role. The user and the
		/// code must not be null, but the role may be.
		/// </summary>
		Boolean IOperationServiceInternal.CheckPermission(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user, String permissionCode, IxteMexApiV9::IxteMex.Api.Data.Security.IRole role)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("CheckPermission", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(CheckPermission)} with argument(s) user={user} permissionCode={permissionCode} role={role} ");
            if (user == null){
               throw new ArgumentNullException("user");
            }

            if (permissionCode == null){
               throw new ArgumentNullException("permissionCode");
            }

           
         
			var userV8 = GetUserSource(user);
			// A null role is passed on as null rather than being looked up, so the inner
			// CheckPermission receives a null role and decides how to treat it.
			var roleV8 = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
			   // The boolean result passes straight through; no code-level check is done at this
			   // layer, so an empty permission code goes to the inner call unchanged.
			   var resultV8 = CheckPermission(userV8, permissionCode, roleV8);
               Log.Trace($"End method {nameof(CheckPermission)} with {resultV8}");
			   var resultV9 = resultV8;
               return resultV9;
			}
			
		}
		/// <summary>
		/// Checks several permission codes at once, and checkMode is forwarded to decide how the
		/// individual results combine. The user and the array must not be null; the role is
		/// optional, as in CheckPermission.
		/// </summary>
		Boolean IOperationServiceInternal.CheckPermissions(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user, String[] permissionCodes, IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode checkMode, IxteMexApiV9::IxteMex.Api.Data.Security.IRole role)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("CheckPermissions", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(CheckPermissions)} with argument(s) user={user} permissionCodes within {permissionCodes.Count()} items checkMode={checkMode} role={role} ");
            if (user == null){
               throw new ArgumentNullException("user");
            }

            if (permissionCodes == null){
               throw new ArgumentNullException("permissionCodes");
            }

           
         
			// The user and role are mapped the same way as in CheckPermission, and the array and
			// checkMode are forwarded unchanged.
			var userV8 = GetUserSource(user);
			var roleV8 = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
			   var resultV8 = CheckPermissions(userV8, permissionCodes, checkMode, roleV8);
               Log.Trace($"End method {nameof(CheckPermissions)} with {resultV8}");
			   var resultV9 = resultV8;
               return resultV9;
			}
			
		}
		/// <summary>
		/// Adds a button to the plugins menu. The callback receives a view manager and a receipt
		/// printer as one tuple.
		/// </summary>
		System.IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(System.String caption, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableAction<System.ValueTuple<IxteMexApiV9::IxteMex.Api.UI.IViewManager,IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter>> callback)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(AddButtonToPluginsMenu)} with argument(s) caption={caption} callback={callback} ");
            if (caption == null){
               throw new ArgumentNullException("caption");
            }

            if (callback == null){
               throw new ArgumentNullException("callback");
            }

           
         
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
			   // InvokeRemotable wraps the remotable callback so that the inner method receives a
			   // callback in its own form; the caption is passed on exactly as given.
			   var resultV8 = AddButtonToPluginsMenu(caption, RemotableCallbackHelper.InvokeRemotable(callback));
               // The handle is registered with the plugin before it is wrapped, so the plugin
               // keeps the inner handle and not the remotable wrapper returned to the caller.
               plugin.AddResource(resultV8);
			   // The caller gets a RemotableDisposable around the same inner handle; this type is
			   // also returned as System.IDisposable.
			   var resultV9 = new RemotableDisposable(resultV8);
               Log.Trace($"End method {nameof(AddButtonToPluginsMenu)} with {resultV9}");
			   return resultV9;
			}
			
		}
		/// <summary>
		/// Adds a button to the closed-order screen with a callback that receives a view manager,
		/// the order and cash register info. The iconGeometry argument is not checked and may be
		/// null when forwarded.
		/// </summary>
		System.IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(System.String caption, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableAction<System.ValueTuple<IxteMexApiV9::IxteMex.Api.UI.IViewManager,IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder,IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo>> callback, System.String iconGeometry)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(AddButtonToClosedOrderScreen)} with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null){
               throw new ArgumentNullException("caption");
            }

            if (callback == null){
               throw new ArgumentNullException("callback");
            }

           
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
			   // The same wrap, register and return sequence as AddButtonToPluginsMenu, with
			   // iconGeometry as an extra argument.
			   var resultV8 = AddButtonToClosedOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
               plugin.AddResource(resultV8);
			   var resultV9 = new RemotableDisposable(resultV8);
               Log.Trace($"End method {nameof(AddButtonToClosedOrderScreen)} with {resultV9}");
			   return resultV9;
			}
			
		}
		/// <summary>
		/// Adds a button to the past-order screen. Its callback gets a PastOrder and
		/// OrganizationDetailsInfo instead of a live order, and registration and return work as in
		/// the other button methods.
		/// </summary>
		System.IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(System.String caption, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableAction<System.ValueTuple<IxteMexApiV9::IxteMex.Api.UI.IViewManager,IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder,IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo>> callback, System.String iconGeometry)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("AddButtonToPastOrderScreen", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(AddButtonToPastOrderScreen)} with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null){
               throw new ArgumentNullException("caption");
            }

            if (callback == null){
               throw new ArgumentNullException("callback");
            }

           
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
			   var resultV8 = AddButtonToPastOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
               plugin.AddResource(resultV8);
			   var resultV9 = new RemotableDisposable(resultV8);
               Log.Trace($"End method {nameof(AddButtonToPastOrderScreen)} with {resultV9}");
			   return resultV9;
			}
			
		}
		/// <summary>
		/// Adds a button to the products return screen. The callback's tuple carries a Guid between
		/// the view manager and the cash register info, and this method takes no iconGeometry.
		/// </summary>
		System.IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(System.String caption, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableAction<System.ValueTuple<IxteMexApiV9::IxteMex.Api.UI.IViewManager,System.Guid,IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo>> callback)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(AddButtonToProductsReturnScreen)} with argument(s) caption={caption} callback={callback} ");
            if (caption == null){
               throw new ArgumentNullException("caption");
            }

            if (callback == null){
               throw new ArgumentNullException("callback");
            }

           
         
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
			   var resultV8 = AddButtonToProductsReturnScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback));
               plugin.AddResource(resultV8);
			   var resultV9 = new RemotableDisposable(resultV8);
               Log.Trace($"End method {nameof(AddButtonToProductsReturnScreen)} with {resultV9}");
			   return resultV9;
			}
			
		}
		/// <summary>
		/// Adds a button to the order edit screen. The callback's tuple includes an
		/// IOperationService, so the plugin's handler receives an operation service along with the
		/// order and view manager.
		/// </summary>
		System.IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(System.String caption, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableAction<System.ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder,IOperationService,IxteMexApiV9::IxteMex.Api.UI.IViewManager>> callback, System.String iconGeometry)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(AddButtonToOrderEditScreen)} with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null){
               throw new ArgumentNullException("caption");
            }

            if (callback == null){
               throw new ArgumentNullException("callback");
            }

           
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
			   var resultV8 = AddButtonToOrderEditScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
               plugin.AddResource(resultV8);
			   var resultV9 = new RemotableDisposable(resultV8);
               Log.Trace($"End method {nameof(AddButtonToOrderEditScreen)} with {resultV9}");
			   return resultV9;
			}
			
		}
		/// <summary>
		/// Adds a button to the documents screen with a callback that receives the document and a
		/// view manager, following the same sequence as the other button methods.
		/// </summary>
		System.IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(System.String caption, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableAction<System.ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument,IxteMexApiV9::IxteMex.Api.UI.IViewManager>> callback, System.String iconGeometry)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("AddButtonToDocumentsScreen", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(AddButtonToDocumentsScreen)} with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null){
               throw new ArgumentNullException("caption");
            }

            if (callback == null){
               throw new ArgumentNullException("callback");
            }

           
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
			   var resultV8 = AddButtonToDocumentsScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
               plugin.AddResource(resultV8);
			   var resultV9 = new RemotableDisposable(resultV8);
               Log.Trace($"End method {nameof(AddButtonToDocumentsScreen)} with {resultV9}");
			   return resultV9;
			}
			
		}
		/// <summary>
		/// Adds a toggle-style payment-screen button with initial isChecked and isEnabled states.
		/// It returns a pair: the Guid from the inner call, and a disposable for the registration.
		/// </summary>
		ValueTuple<Guid, System.IDisposable> IOperationServiceInternal.AddButtonToPaymentScreen(System.String caption, Boolean isChecked, Boolean isEnabled, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableAction<System.ValueTuple<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder,IOperationService,IxteMexApiV9::IxteMex.Api.UI.IViewManager,System.ValueTuple<Guid,String,Boolean,System.String>>> callback, System.String iconGeometry)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(AddButtonToPaymentScreen)} with argument(s) caption={caption} isChecked={isChecked} isEnabled={isEnabled} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null){
               throw new ArgumentNullException("caption");
            }

            if (callback == null){
               throw new ArgumentNullException("callback");
            }

           
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
			   var resultV8 = AddButtonToPaymentScreen(caption, isChecked, isEnabled, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
               // Only the disposable half of the inner tuple is registered with the plugin; the
               // Guid is not a resource.
               plugin.AddResource(resultV8.Item2);
			   // The inner Guid is copied through unchanged, and only the disposable half is
			   // wrapped in a RemotableDisposable.
			   var resultV9 = new ValueTuple<Guid,RemotableDisposable>(resultV8.Item1, new RemotableDisposable(resultV8.Item2));
               Log.Trace($"End method {nameof(AddButtonToPaymentScreen)} with {resultV9}");
			   // A tuple of Guid and RemotableDisposable is not the declared return type, so the
			   // pair is rebuilt with System.IDisposable as its second type.
			   return new ValueTuple<Guid,System.IDisposable>(resultV9.Item1, resultV9.Item2);
			}
			
		}
		/// <summary>
		/// Adds a button to the Windows service menu; its callback receives only a view manager. It
		/// is registered and wrapped like the single-handle button methods.
		/// </summary>
		System.IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(System.String caption, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableAction<IxteMexApiV9::IxteMex.Api.UI.IViewManager> callback)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("AddButtonToWindowsServiceMenu", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(AddButtonToWindowsServiceMenu)} with argument(s) caption={caption} callback={callback} ");
            if (caption == null){
               throw new ArgumentNullException("caption");
            }

            if (callback == null){
               throw new ArgumentNullException("callback");
            }

           
         
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
			   var resultV8 = AddButtonToWindowsServiceMenu(caption, RemotableCallbackHelper.InvokeRemotable(callback));
               plugin.AddResource(resultV8);
			   var resultV9 = new RemotableDisposable(resultV8);
               Log.Trace($"End method {nameof(AddButtonToWindowsServiceMenu)} with {resultV9}");
			   return resultV9;
			}
			
		}
		/// <summary>
		/// Adds a button to the deliveries screen. It has the same parameters, tuple result and
		/// registration as AddButtonToPaymentScreen, but the callback receives no order or
		/// operation service.
		/// </summary>
		ValueTuple<Guid, System.IDisposable> IOperationServiceInternal.AddButtonToDeliveriesScreen(System.String caption, Boolean isChecked, Boolean isEnabled, IxteMexApiV9::IxteMex.Api.RemotingHelpers.IRemotableAction<System.ValueTuple<IxteMexApiV9::IxteMex.Api.UI.IViewManager,System.ValueTuple<Guid,String,Boolean,System.String>>> callback, System.String iconGeometry)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("AddButtonToDeliveriesScreen", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(AddButtonToDeliveriesScreen)} with argument(s) caption={caption} isChecked={isChecked} isEnabled={isEnabled} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null){
               throw new ArgumentNullException("caption");
            }

            if (callback == null){
               throw new ArgumentNullException("callback");
            }

           
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
			   var resultV8 = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
               plugin.AddResource(resultV8.Item2);
			   // This conversion and the one below mirror AddButtonToPaymentScreen: the Guid
			   // passes through, and the handle is wrapped and then re-typed to
			   // System.IDisposable.
			   var resultV9 = new ValueTuple<Guid,RemotableDisposable>(resultV8.Item1, new RemotableDisposable(resultV8.Item2));
               Log.Trace($"End method {nameof(AddButtonToDeliveriesScreen)} with {resultV9}");
			   return new ValueTuple<Guid,System.IDisposable>(resultV9.Item1, resultV9.Item2);
			}
			
		}
		/// <summary>
		/// Forwards a state change for a deliveries-screen button identified by buttonId. Nothing
		/// is null-checked, and the nullable isChecked and isEnabled values reach the inner method
		/// unchanged.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(System.Guid buttonId, System.String caption, Nullable<Boolean> isChecked, Nullable<Boolean> isEnabled, System.String iconGeometry)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("UpdateDeliveriesScreenButtonState", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(UpdateDeliveriesScreenButtonState)} with argument(s) buttonId={buttonId} caption={caption} isChecked={isChecked} isEnabled={isEnabled} iconGeometry={iconGeometry} ");
           
         
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
			   // This inner call receives the caller's values as they are, including a null
			   // caption or iconGeometry, so any meaning of null for those values comes from the
			   // inner method.
			   UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
               Log.Trace($"End method {nameof(UpdateDeliveriesScreenButtonState)}");
			}
			
		}
		/// <summary>
		/// Forwards a state change for a payment-screen button, with the same unchecked
		/// pass-through of arguments as UpdateDeliveriesScreenButtonState.
		/// </summary>
		void IOperationServiceInternal.UpdatePaymentScreenButtonState(System.Guid buttonId, System.String caption, Nullable<Boolean> isChecked, Nullable<Boolean> isEnabled, System.String iconGeometry)
      	{
            BrarovoTelemetry.BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", new System.Collections.Generic.Dictionary<string, object>() { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method {nameof(UpdatePaymentScreenButtonState)} with argument(s) buttonId={buttonId} caption={caption} isChecked={isChecked} isEnabled={isEnabled} iconGeometry={iconGeometry} ");
           
         
            using (PreventDisposing())
            {
               Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
			   // No telemetry, check or conversion differs from the deliveries variant; only the
			   // inner method called is different.
			   UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
               Log.Trace($"End method {nameof(UpdatePaymentScreenButtonState)}");
			}
			
		}
	}
}
