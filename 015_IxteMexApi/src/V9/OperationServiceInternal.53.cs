/*
 * Exposes the V9 plugin API's operation calls by routing each explicit IOperationServiceInternal
 * member to a same-named overload elsewhere in this partial class. Members share one order and
 * skip the steps that don't apply. They record a usage metric tagged with the API version and the
 * calling plugin's name and version, trace the arguments, and reject null required arguments. They
 * then map API-side objects to server-side sources and run the overload inside the lock scope
 * returned by PreventDisposing. Server results are projected back to V9 API types, and button
 * registrations hand their disposable both to the plugin's resource list and, wrapped in
 * RemotableDisposable, to the caller.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.UI;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9
{
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Deletes the items of a kitchen order given as a V9 API object. The work is done by the
        /// private overload that takes the server-side kitchen order, so this method only guards
        /// and translates.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            // The metric is recorded before any validation, so calls that later throw for null
            // arguments or a wrong extension point are still counted.
            BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItems", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method DeleteKitchenOrderItems with argument(s) kitchenOrder={kitchenOrder} ");
            // The null check comes before GetKitchenOrderSource, so a null order fails with the
            // parameter name here rather than inside the conversion.
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException("kitchenOrder");
            }
            // Rejects the call whenever this service instance is bound to an extension point other
            // than None. Only the instance with no extension point may delete kitchen order items.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The API object is converted to its server-side counterpart before entering the
            // PreventDisposing scope. A failure in the conversion therefore throws without taking
            // the lock.
            Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
            // The scope returned by PreventDisposing is released when the using block exits, also
            // when the inner call throws. In that case the closing trace line is not written.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
                DeleteKitchenOrderItems(kitchenOrderSource);
                Log.Trace("End method DeleteKitchenOrderItems");
            }
        }

        /// <summary>
        /// Returns the current user as a V9 API object; the inner overload supplies the server-side
        /// user, and this method only projects it.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Security.IUser IOperationServiceInternal.GetCurrentUser()
        {
            BrarovoMetrics.RecordWithTags("GetCurrentUser", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace("Start method GetCurrentUser");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
                // A new Projector is created for each call and maps the server-side user to the V9
                // IUser interface.
                IxteMexApiV9::IxteMex.Api.Data.Security.IUser result = new IxteMex.Api.V9.Data.Projector().CreateFrom(GetCurrentUser());
                Log.Trace("End method GetCurrentUser with " + result);
                return result;
            }
        }

        /// <summary>
        /// Looks up the role tied to the given user through the inner overload and projects it to
        /// the V9 IRole type. The user is required; there is no default.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Security.IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user)
        {
            BrarovoMetrics.RecordWithTags("GetStrictAccordanceToScheduleUserRole", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetStrictAccordanceToScheduleUserRole with argument(s) user={user} ");
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            // GetUserSource resolves the API user to the server-side IUser that the inner overload
            // expects, outside the lock scope.
            Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
                // The inner overload's server-side role is passed straight to
                // Projector.CreateFrom.
                IxteMexApiV9::IxteMex.Api.Data.Security.IRole result = new IxteMex.Api.V9.Data.Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
                Log.Trace("End method GetStrictAccordanceToScheduleUserRole with " + result);
                return result;
            }
        }

        /// <summary>
        /// Answers whether the user holds the permission with the given code. The role is optional:
        /// when it is null, no role source is resolved and null is passed on, so what a missing
        /// role means is decided by the inner overload.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user, string permissionCode, IxteMexApiV9::IxteMex.Api.Data.Security.IRole role)
        {
            BrarovoMetrics.RecordWithTags("CheckPermission", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method CheckPermission with argument(s) user={user} permissionCode={permissionCode} role={role} ");
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (permissionCode == null)
            {
                throw new ArgumentNullException("permissionCode");
            }
            Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);
            // Only a non-null role goes through GetRoleSource. For example, role = null gives
            // roleSource = null without any lookup.
            Brarovo.CashServer.Services.Data.IRole roleSource = ((role != null) ? GetRoleSource(role) : null);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
                // The bool from the inner overload is returned unchanged and also written to the
                // closing trace line.
                bool result = CheckPermission(userSource, permissionCode, roleSource);
                Log.Trace("End method CheckPermission with " + result);
                return result;
            }
        }

        /// <summary>
        /// Checks several permission codes at once, combining them according to checkMode. As in
        /// CheckPermission, the role may be null and is passed through as a null source.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IxteMexApiV9::IxteMex.Api.Data.Security.IRole role)
        {
            BrarovoMetrics.RecordWithTags("CheckPermissions", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The trace line enumerates permissionCodes with Count() to log how many codes were
            // passed, rather than logging each code.
            Log.Trace($"Start method CheckPermissions with argument(s) user={user} permissionCodes within {permissionCodes.Count()} items checkMode={checkMode} role={role} ");
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (permissionCodes == null)
            {
                throw new ArgumentNullException("permissionCodes");
            }
            // User and role are resolved to server-side sources the same way as in CheckPermission
            // before the lock scope is entered.
            Brarovo.CashServer.Services.Data.IUser userSource = GetUserSource(user);
            Brarovo.CashServer.Services.Data.IRole roleSource = ((role != null) ? GetRoleSource(role) : null);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
                // The codes array and checkMode are passed through as given. Duplicate or empty
                // codes are not filtered here.
                bool result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
                Log.Trace("End method CheckPermissions with " + result);
                return result;
            }
        }

        /// <summary>
        /// Adds a button to the plugins menu whose callback receives a view manager and a receipt
        /// printer. The returned handle is the caller's way to act on the registration.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotableAction<(IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback)
        {
            BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method AddButtonToPluginsMenu with argument(s) caption={caption} callback={callback} ");
            // Only caption and callback are checked for null here; the remaining arguments of
            // these button methods are forwarded without checks.
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            // Each button registration keeps the read lock from PreventDisposing in a named
            // variable for the whole registration, including the AddResource step.
            using (ReaderWriterLockSlimExtensions.ReadLock read = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
                // The inner overload returns the IDisposable that represents the registered
                // button.
                IDisposable disposable = AddButtonToPluginsMenu(caption, callback);
                // The same disposable is recorded as a plugin resource, so the plugin keeps a
                // reference to it alongside the handle given to the caller.
                plugin.AddResource(disposable);
                // The caller receives a RemotableDisposable wrapping the disposable rather than
                // the disposable itself. Both the wrapper and the plugin's resource list point at
                // the same underlying object.
                RemotableDisposable result = new RemotableDisposable(disposable);
                Log.Trace("End method AddButtonToPluginsMenu with " + result);
                return result;
            }
        }

        /// <summary>
        /// Registers a button on the closed order screen; the callback gets the view manager, the
        /// order and the cash register info. iconGeometry may be null, since it is not checked.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotableAction<(IViewManager viewManager, IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister)> callback, string iconGeometry)
        {
            BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method AddButtonToClosedOrderScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            using (ReaderWriterLockSlimExtensions.ReadLock read = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
                // Registration, resource tracking and wrapping follow the same three steps as
                // AddButtonToPluginsMenu.
                IDisposable disposable = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);
                plugin.AddResource(disposable);
                RemotableDisposable result = new RemotableDisposable(disposable);
                Log.Trace("End method AddButtonToClosedOrderScreen with " + result);
                return result;
            }
        }

        /// <summary>
        /// Registers a button on the past order screen; the callback gets the view manager, the
        /// past order and organization details.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, RemotableAction<(IViewManager viewManager, PastOrder pastOrder, IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)> callback, string iconGeometry)
        {
            BrarovoMetrics.RecordWithTags("AddButtonToPastOrderScreen", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method AddButtonToPastOrderScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            using (ReaderWriterLockSlimExtensions.ReadLock read = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
                // The inner overload's disposable is tracked by the plugin and wrapped for the
                // caller as in the other button methods.
                IDisposable disposable = AddButtonToPastOrderScreen(caption, callback, iconGeometry);
                plugin.AddResource(disposable);
                RemotableDisposable result = new RemotableDisposable(disposable);
                Log.Trace("End method AddButtonToPastOrderScreen with " + result);
                return result;
            }
        }

        /// <summary>
        /// Registers a button on the products return screen; the callback gets the view manager,
        /// the guest order id and cash register info. This overload takes no icon argument.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, RemotableAction<(IViewManager viewManager, Guid guestOrderId, IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister)> callback)
        {
            BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method AddButtonToProductsReturnScreen with argument(s) caption={caption} callback={callback} ");
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            using (ReaderWriterLockSlimExtensions.ReadLock read = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
                // Registration follows the shared pattern: register, add to plugin resources, wrap
                // in RemotableDisposable.
                IDisposable disposable = AddButtonToProductsReturnScreen(caption, callback);
                plugin.AddResource(disposable);
                RemotableDisposable result = new RemotableDisposable(disposable);
                Log.Trace("End method AddButtonToProductsReturnScreen with " + result);
                return result;
            }
        }

        /// <summary>
        /// Registers a button on the order edit screen; the callback gets the order, an operation
        /// service and the view manager.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotableAction<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IOperationService operationService, IViewManager viewManager)> callback, string iconGeometry)
        {
            BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method AddButtonToOrderEditScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            using (ReaderWriterLockSlimExtensions.ReadLock read = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
                // The resulting disposable goes both to the plugin's resources and, wrapped, to
                // the caller.
                IDisposable disposable = AddButtonToOrderEditScreen(caption, callback, iconGeometry);
                plugin.AddResource(disposable);
                RemotableDisposable result = new RemotableDisposable(disposable);
                Log.Trace("End method AddButtonToOrderEditScreen with " + result);
                return result;
            }
        }

        /// <summary>
        /// Registers a button on the documents screen; the callback gets the document and the view
        /// manager.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, RemotableAction<(IDocument document, IViewManager viewManager)> callback, string iconGeometry)
        {
            BrarovoMetrics.RecordWithTags("AddButtonToDocumentsScreen", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method AddButtonToDocumentsScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            using (ReaderWriterLockSlimExtensions.ReadLock read = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
                // Same register, track and wrap sequence as the other button methods.
                IDisposable disposable = AddButtonToDocumentsScreen(caption, callback, iconGeometry);
                plugin.AddResource(disposable);
                RemotableDisposable result = new RemotableDisposable(disposable);
                Log.Trace("End method AddButtonToDocumentsScreen with " + result);
                return result;
            }
        }

        (Guid buttonId, IDisposable plugin) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IOperationService operationService, IViewManager viewManager, (Guid paymentTypeId, string paymentTypePluginTypeName, bool boughtBonus, string pluginIdentity) paymentType)> callback, string iconGeometry)
        {
            // AddButtonToPaymentScreen differs from the plain button methods: the button starts
            // with the given checked and enabled state, and the result pairs a button id with the
            // disposable. The id is what UpdatePaymentScreenButtonState later takes to change that
            // button.
            BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method AddButtonToPaymentScreen with argument(s) caption={caption} isChecked={isChecked} isEnabled={isEnabled} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            using (ReaderWriterLockSlimExtensions.ReadLock read = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
                (Guid buttonId, IDisposable plugin) tuple = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // The field plugin receives tuple.plugin, the button's disposable. The tuple
                // element named plugin is not the plugin field, since tuple element names do not
                // shadow members.
                plugin.AddResource(tuple.plugin);
                (Guid buttonId, RemotableDisposable plugin) remotableDisposable = (tuple.buttonId, new RemotableDisposable(tuple.plugin));
                Log.Trace("End method AddButtonToPaymentScreen with " + $"({remotableDisposable.buttonId}, {remotableDisposable.plugin})");
                // The wrapper is cast to IDisposable so the returned tuple matches the declared
                // element type (Guid, IDisposable).
                return (remotableDisposable.buttonId, (IDisposable)remotableDisposable.plugin);
            }
        }

        /// <summary>
        /// Adds a button to the Windows service menu whose callback receives only the view manager.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, RemotableAction<IViewManager> callback)
        {
            BrarovoMetrics.RecordWithTags("AddButtonToWindowsServiceMenu", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method AddButtonToWindowsServiceMenu with argument(s) caption={caption} callback={callback} ");
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            using (ReaderWriterLockSlimExtensions.ReadLock read = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
                // Tracked as a plugin resource and returned wrapped, like the other
                // single-disposable registrations.
                IDisposable disposable = AddButtonToWindowsServiceMenu(caption, callback);
                plugin.AddResource(disposable);
                RemotableDisposable result = new RemotableDisposable(disposable);
                Log.Trace("End method AddButtonToWindowsServiceMenu with " + result);
                return result;
            }
        }

        (Guid buttonId, IDisposable plugin) IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<(IViewManager viewManager, (Guid webDeliveryQueueTypeId, string webDeliveryQueueTypePluginTypeName, bool onlyForOwnOrders, string pluginIdentity) webDeliveryQueueType)> callback, string iconGeometry)
        {
            // Works like AddButtonToPaymentScreen but for the deliveries screen. The callback
            // receives the view manager and a tuple describing the delivery queue type, and the
            // returned id is the one to pass to UpdateDeliveriesScreenButtonState.
            BrarovoMetrics.RecordWithTags("AddButtonToDeliveriesScreen", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method AddButtonToDeliveriesScreen with argument(s) caption={caption} isChecked={isChecked} isEnabled={isEnabled} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null)
            {
                throw new ArgumentNullException("caption");
            }
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }
            using (ReaderWriterLockSlimExtensions.ReadLock read = PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
                (Guid buttonId, IDisposable plugin) tuple = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);
                // As in the payment variant, tuple.plugin is the button's disposable and is
                // recorded against the plugin field.
                plugin.AddResource(tuple.plugin);
                (Guid buttonId, RemotableDisposable plugin) remotableDisposable = (tuple.buttonId, new RemotableDisposable(tuple.plugin));
                Log.Trace("End method AddButtonToDeliveriesScreen with " + $"({remotableDisposable.buttonId}, {remotableDisposable.plugin})");
                // Returns the id with the wrapped disposable typed as IDisposable.
                return (remotableDisposable.buttonId, (IDisposable)remotableDisposable.plugin);
            }
        }

        /// <summary>
        /// Changes a deliveries screen button identified by the id from
        /// AddButtonToDeliveriesScreen. Nothing is null-checked here: caption, iconGeometry and the
        /// nullable flags are forwarded as given, so how nulls are treated is left to the inner
        /// overload.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            BrarovoMetrics.RecordWithTags("UpdateDeliveriesScreenButtonState", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method UpdateDeliveriesScreenButtonState with argument(s) buttonId={buttonId} caption={caption} isChecked={isChecked} isEnabled={isEnabled} iconGeometry={iconGeometry} ");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
                // No resource is added or returned; the call only updates an existing registration
                // under the PreventDisposing scope.
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdateDeliveriesScreenButtonState");
            }
        }

        /// <summary>
        /// Payment screen counterpart of UpdateDeliveriesScreenButtonState, taking the id returned
        /// by AddButtonToPaymentScreen.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method UpdatePaymentScreenButtonState with argument(s) buttonId={buttonId} caption={caption} isChecked={isChecked} isEnabled={isEnabled} iconGeometry={iconGeometry} ");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                // Arguments go to the inner overload unchanged, nullable flags included.
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdatePaymentScreenButtonState");
            }
        }
    }
}
