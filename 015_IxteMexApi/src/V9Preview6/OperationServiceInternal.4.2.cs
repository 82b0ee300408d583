/*
 * Exposes operations to plugins: kitchen order statuses, personal sessions, users, roles and
 * permissions, allergen groups, UI callbacks, delivery SMS and plugin buttons. Most methods follow
 * one path: trace the arguments, reject null required arguments, turn plugin-facing interface
 * objects into server-side objects with the Get…Source helpers, then call a same-named overload
 * inside a PreventDisposing() scope and trace the result. Several methods also reject calls unless
 * extensionPoint equals ExtensionPoints.None. Server objects going back to the plugin are
 * converted with Data.Projector, and buttons are registered with the plugin and returned as
 * RemotableDisposable wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;

namespace IxteMex.Api.V9Preview6
{
    internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Converts the plugin's kitchen order into its server-side counterpart, then calls the
        /// overload that takes that object along with the cooking items, separate modifiers and new
        /// status. Returns that overload's boolean result unchanged.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            Log.Trace($"Start method ChangeKitchenOrderItemsProcessingStatus with argument(s) order={order} cookingItems within {cookingItems.Count()} items separateModifiers within {separateModifiers.Count()} items newStatus={newStatus} ");
            if (order == null) throw new ArgumentNullException("order");
            if (cookingItems == null) throw new ArgumentNullException("cookingItems");
            if (separateModifiers == null) throw new ArgumentNullException("separateModifiers");
            // The conversion runs before the PreventDisposing() scope opens. The delegated
            // overload therefore always receives the server-side order, never the plugin's
            // interface object.
            var orderSource = GetKitchenOrderSource(order);

            // The using block keeps the PreventDisposing() token for the whole delegated call and
            // disposes it when the block exits. The dispose happens whether the call returns or
            // throws.
            using (PreventDisposing())
            {
                // Each plugin call writes the calling plugin's name at debug level. This tells
                // apart calls that share this service path.
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                
                var result = ChangeKitchenOrderItemsProcessingStatus(orderSource, cookingItems, separateModifiers, newStatus);
                Log.Trace($"End method ChangeKitchenOrderItemsProcessingStatus with {result}");
                return result;
            }
        }

        /// <summary>
        /// Identifies the kitchen order by Guid, so no source lookup or null check is needed for
        /// it. The item lists still must not be null.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            Log.Trace($"Start method ChangeKitchenOrderItemsProcessingStatus with argument(s) kitchenOrderId={kitchenOrderId} cookingItems within {cookingItems.Count()} items separateModifiers within {separateModifiers.Count()} items newStatus={newStatus} ");
            if (cookingItems == null) throw new ArgumentNullException("cookingItems");
            if (separateModifiers == null) throw new ArgumentNullException("separateModifiers");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                
                // The Guid, the item lists and the status are passed through as they are.
                // Resolving the id is left to the overload that takes a Guid.
                var result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderId, cookingItems, separateModifiers, newStatus);
                Log.Trace($"End method ChangeKitchenOrderItemsProcessingStatus with {result}");
                return result;
            }
        }

        /// <summary>
        /// The section must not be null. It is converted with GetRestaurantSectionSource, and the
        /// statuses come from the overload that takes the converted section.
        /// </summary>
        IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            Log.Trace($"Start method GetAvailableKitchenStatuses with argument(s) restaurantSection={restaurantSection} ");
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
                
                var result = GetAvailableKitchenStatuses(restaurantSectionSource);
                Log.Trace($"End method GetAvailableKitchenStatuses with {result}");
                return result;
            }
        }

        /// <summary>
        /// Credentials are required, while role and user may be null. A null role or user reaches
        /// OpenPersonalSession as null, and only non-null values go through GetRoleSource and
        /// GetUserSource.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            Log.Trace($"Start method OpenPersonalSession with argument(s) role={role} user={user} ");
            if (credentials == null) throw new ArgumentNullException("credentials");
            var roleSource = role != null ? GetRoleSource(role) : null;
            var userSource = user != null ? GetUserSource(user) : null;

            using (PreventDisposing())
            {
                // The user behind the credentials is resolved inside the scope. That user comes
                // first in the call, ahead of the optional role and user sources.
                var userObj = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                
                var result = OpenPersonalSession(userObj, roleSource, userSource);
                Log.Trace($"End method OpenPersonalSession with {result}");
                return result;
            }
        }

        /// <summary>
        /// Works like OpenPersonalSession but without a role. Credentials are required and the user
        /// is optional, so a null user is passed on as null.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            Log.Trace($"Start method ClosePersonalSession with argument(s) user={user} ");
            if (credentials == null) throw new ArgumentNullException("credentials");
            var userSource = user != null ? GetUserSource(user) : null;

            using (PreventDisposing())
            {
                var userObj = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                
                var result = ClosePersonalSession(userObj, userSource);
                Log.Trace($"End method ClosePersonalSession with {result}");
                return result;
            }
        }

        /// <summary>
        /// The user must not be null. Roles come from the converted user's GetActiveRoles() and are
        /// projected one by one into plugin-facing IRole objects.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
        {
            Log.Trace($"Start method GetUserRoles with argument(s) user={user} ");
            if (user == null) throw new ArgumentNullException("user");
            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
                
                var projector = new Data.Projector();
                // ToList() runs the projection right away, while the PreventDisposing() scope is
                // still held. Without it the lazy Select would run only when the caller
                // enumerates, after the scope has ended. The same holds for the other projected
                // lists here.
                var result = userSource.GetActiveRoles().Select(r => projector.CreateFrom(r)).ToList();
                Log.Trace($"End method GetUserRoles with {result.Count} items");
                return result;
            }
        }

        /// <summary>
        /// The order root item must not be null and is passed to GetAllergenGroupsByOrderRootItem
        /// without any source conversion. Each returned group is then projected.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            Log.Trace($"Start method GetAllergenGroupsByOrderRootItem with argument(s) orderRootItem={orderRootItem} ");
            if (orderRootItem == null) throw new ArgumentNullException("orderRootItem");

            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                var result = GetAllergenGroupsByOrderRootItem(orderRootItem).Select(r => projector.CreateFrom(r)).ToList();
                Log.Trace($"End method GetAllergenGroupsByOrderRootItem with {result.Count} items");
                return result;
            }
        }

        /// <summary>
        /// The array must not be null; an empty array is passed on as it is. The groups found for
        /// those product ids are projected into a list.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            Log.Trace($"Start method GetAllergenGroupsByProductIds with argument(s) productIds within {productIds.Count()} items ");
            if (productIds == null) throw new ArgumentNullException("productIds");

            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                var result = GetAllergenGroupsByProductIds(productIds).Select(r => projector.CreateFrom(r)).ToList();
                Log.Trace($"End method GetAllergenGroupsByProductIds with {result.Count} items");
                return result;
            }
        }

        /// <summary>
        /// Only the default operation service can run the callback. If extensionPoint is anything
        /// other than ExtensionPoints.None, the method throws InvalidOperationException before the
        /// scope opens.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder(RemotableAction<(IOrder, IOperationService, IViewManager)> callback)
        {
            Log.Trace($"Start method TryEditCurrentOrder with argument(s) callback={callback} ");
            if (callback == null) throw new ArgumentNullException("callback");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                
                // The callback is handed to TryEditCurrentOrder as received. Per its type it gets
                // the order, an operation service and a view manager.
                TryEditCurrentOrder(callback);
                Log.Trace("End method TryEditCurrentOrder");
            }
        }

        /// <summary>
        /// Uses the same guards as TryEditCurrentOrder. Per its type, this callback also gets the
        /// payment screen context and returns a collection of (Guid, decimal) pairs, which
        /// TryEditCurrentPaymentScreen consumes.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(RemotableFunc<(IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback)
        {
            Log.Trace($"Start method TryEditCurrentPaymentScreen with argument(s) callback={callback} ");
            if (callback == null) throw new ArgumentNullException("callback");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                
                TryEditCurrentPaymentScreen(callback);
                Log.Trace("End method TryEditCurrentPaymentScreen");
            }
        }

        /// <summary>
        /// Runs a callback that receives only a view manager. Like the other UI methods, it is
        /// refused for any extension point except ExtensionPoints.None.
        /// </summary>
        void IOperationServiceInternal.TryExecuteUiOperation(RemotableAction<IViewManager> callback)
        {
            Log.Trace($"Start method TryExecuteUiOperation with argument(s) callback={callback} ");
            if (callback == null) throw new ArgumentNullException("callback");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                
                TryExecuteUiOperation(callback);
                Log.Trace("End method TryExecuteUiOperation");
            }
        }

        /// <summary>
        /// Takes no arguments, so its only guard is the extension point check. The result is
        /// CashServerConfig.ServerUrl turned into a string with ToString().
        /// </summary>
        string IOperationServiceInternal.GetServerUrl()
        {
            Log.Trace("Start method GetServerUrl");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
                
                var result = Services.Config.CashServerConfig.ServerUrl.ToString();
                Log.Trace($"End method GetServerUrl with {result}");
                return result;
            }
        }

        /// <summary>
        /// Phone and message must not be null, but deliveryOrder has no null check in this method
        /// and goes straight to GetDeliveryOrderSource. orderNumber is a value type and is passed
        /// through as it is.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            Log.Trace($"Start method SendDeliverySms with argument(s) phone={phone} message={message} orderNumber={orderNumber} deliveryOrder={deliveryOrder} ");
            if (phone == null) throw new ArgumentNullException("phone");
            if (message == null) throw new ArgumentNullException("message");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
                
                var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
                Log.Trace($"End method SendDeliverySms with {result}");
                return result;
            }
        }

        /// <summary>
        /// Credentials are checked before the DTO, so when both are null the exception names
        /// "credentials". Neither value is converted, and the creating user is resolved from the
        /// credentials inside the scope.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            Log.Trace($"Start method CreateKitchenOrder with argument(s) kitchenOrder={kitchenOrder} ");
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            // The result is declared outside the using block and returned after it closes. A value
            // only comes back once the PreventDisposing() scope has been disposed, which matches
            // the other methods' effective order.
            Guid result;
            Brarovo.CashServer.Services.Data.IUser user;
            using (PreventDisposing())
            {
                user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
                
                result = CreateKitchenOrder(user, kitchenOrder);
                Log.Trace($"End method CreateKitchenOrder with {result}");
            }
            return result;
        }

        /// <summary>
        /// The kitchen order must not be null and calls are accepted only with
        /// ExtensionPoints.None. The order is converted with GetKitchenOrderSource before the scope
        /// opens, and the method returns nothing.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
        {
            Log.Trace($"Start method DeleteKitchenOrderItems with argument(s) kitchenOrder={kitchenOrder} ");
            if (kitchenOrder == null) throw new ArgumentNullException("kitchenOrder");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
                
                DeleteKitchenOrderItems(kitchenOrderSource);
                Log.Trace("End method DeleteKitchenOrderItems");
            }
        }

        /// <summary>
        /// Has no arguments and no extension point check, so notification handlers may call it too.
        /// The server's current user is projected into a plugin-facing IUser.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            Log.Trace("Start method GetCurrentUser");
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
                
                var result = new Data.Projector().CreateFrom(GetCurrentUser());
                Log.Trace($"End method GetCurrentUser with {result}");
                return result;
            }
        }

        /// <summary>
        /// Converts the user, asks GetStrictAccordanceToScheduleUserRole for a role and projects
        /// that role into an IRole with a new Data.Projector.
        /// </summary>
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            Log.Trace($"Start method GetStrictAccordanceToScheduleUserRole with argument(s) user={user} ");
            if (user == null) throw new ArgumentNullException("user");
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
        /// User and permission code are required, while role is optional. A null role is passed as
        /// null, otherwise it is converted with GetRoleSource.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            Log.Trace($"Start method CheckPermission with argument(s) user={user} permissionCode={permissionCode} role={role} ");
            if (user == null) throw new ArgumentNullException("user");
            if (permissionCode == null) throw new ArgumentNullException("permissionCode");
            var userSource = GetUserSource(user);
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
        /// Checks several permission codes at once. checkMode is passed unchanged to
        /// CheckPermissions, which decides how the separate checks combine into one boolean.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            Log.Trace($"Start method CheckPermissions with argument(s) user={user} permissionCodes within {permissionCodes.Count()} items checkMode={checkMode} role={role} ");
            if (user == null) throw new ArgumentNullException("user");
            if (permissionCodes == null) throw new ArgumentNullException("permissionCodes");
            var userSource = GetUserSource(user);
            var roleSource = role != null ? GetRoleSource(role) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
                
                var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
                Log.Trace($"End method CheckPermissions with {result}");
                return result;
            }
        }

        /// <summary>
        /// Caption and callback must not be null. The button handle from AddButtonToPluginsMenu is
        /// stored with plugin.AddResource and then returned to the caller.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotableAction<(IViewManager, IReceiptPrinter)> callback)
        {
            Log.Trace($"Start method AddButtonToPluginsMenu with argument(s) caption={caption} callback={callback} ");
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
                
                var result = AddButtonToPluginsMenu(caption, callback);
                // Registering the handle with the plugin ties it to the plugin's resources as well
                // as to the caller. Both the plugin and the returned wrapper refer to the same
                // object.
                plugin.AddResource(result);
                // The caller gets a RemotableDisposable wrapping the handle rather than the handle
                // itself. That wrapper is also what the end trace logs.
                var remotableresult = new RemotableDisposable(result);
                Log.Trace($"End method AddButtonToPluginsMenu with {remotableresult}");
                return remotableresult;
            }
        }

        /// <summary>
        /// Caption and callback are required, but iconGeometry has no null check and is passed
        /// through as it is. The handle is stored with the plugin and returned wrapped, just as for
        /// the plugins menu button.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotableAction<(IViewManager, IOrder, ICashRegisterInfo)> callback, string iconGeometry)
        {
            Log.Trace($"Start method AddButtonToClosedOrderScreen with argument(s) caption={caption} callback={callback} iconGeometry={iconGeometry} ");
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
                
                // Per its type, the callback gets the view manager, the closed order and the cash
                // register info.
                var result = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);
                plugin.AddResource(result);
                var remotableresult = new RemotableDisposable(result);
                Log.Trace($"End method AddButtonToClosedOrderScreen with {remotableresult}");
                return remotableresult;
            }
        }
    }
}
