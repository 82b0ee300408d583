/*
 * Explicit implementations of IOperationServiceInternal members that a plugin reaches through this
 * operation service. Most methods follow one pipeline. They trace the entry and validate
 * arguments, and many then check the extensionPoint field. They resolve incoming interface objects
 * to their source objects. Inside a PreventDisposing scope they resolve the acting user from
 * credentials where one is given, write a debug line naming the calling plugin and delegate to the
 * same-named overload on this class. Returned domain objects are mapped back to interface types
 * through a Projector created for each call, and the result is traced before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Brarovo.CashServer.Services.Extensions;

using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.Services;
using IxteMex.Api.UI;

using TaxationSystem = IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using IViewManager = IxteMex.Api.UI.IViewManager;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9Preview5.Data;

namespace IxteMex.Api.V9Preview5
{
	/// <summary>
    /// Implementation of <see cref="IOperationService"/> operation service boundary.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationService Members

        /// <summary>
        /// The list comes from the parameterless overload. There is no argument or extension point
        /// check, so any operation service instance may call this, including one built for a
        /// notification handler.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            Log.Trace($"Start method {nameof(IOperationService.GetTaxationSystemsToStornoPastOrderItems)}");


            // Work that touches the underlying service runs inside the PreventDisposing scope. The
            // using block releases that scope on a normal return and also when the delegated call
            // throws.
            using (PreventDisposing())
            {
                // The debug line records the Name of the shared plugin field, so every call can be
                // traced to the plugin that made it.
                Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
                IReadOnlyList<TaxationSystem> result = GetTaxationSystemsToStornoPastOrderItems();
                // The list is interpolated whole, so the trace holds its ToString text rather than
                // an item count.
                Log.Trace($"End method {nameof(IOperationService.GetTaxationSystemsToStornoPastOrderItems)} with {(result)}");
                return result;
            }
        }

        /// <summary>
        /// Starts a service item of an order on behalf of the user behind credentials. Credentials
        /// are checked before order and service, so when several are null the exception names
        /// credentials.
        /// </summary>
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            // Credentials are left out of the trace text; only order and service are written.
            Log.Trace($"Start method {nameof(StartService)} with argument(s) order={order} service={service} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            // The call is allowed when extensionPoint is None (the default operation service) or
            // when its flags include OrderServicesTaskReceiver. For example, a handler whose flags
            // combine OrderServicesTaskReceiver with another flag passes HasFlag and goes on. A
            // handler whose flags lack it throws InvalidOperationException naming that extension
            // point.
            if (extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag(ExtensionPoints.OrderServicesTaskReceiver))
                throw new InvalidOperationException($"Method “StartService” cannot be called using operation service of {extensionPoint} event handler.");
            // The order is resolved to its source object before the disposal scope is entered,
            // while the user is resolved from credentials inside it. The service item is forwarded
            // as received.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                // GetUser runs only after validation and order resolution, so a bad order argument
                // fails before credentials are examined.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
                StartService(userSource, orderSource, service);
                Log.Trace($"End method {nameof(StartService)}");
            }
        }

        /// <summary>
        /// Stops a service item. It keeps the same check order, the same OrderServicesTaskReceiver
        /// gate and the same resolution order as StartService, then delegates to the StopService
        /// overload.
        /// </summary>
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(StopService)} with argument(s) order={order} service={service} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            if (extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag(ExtensionPoints.OrderServicesTaskReceiver))
                throw new InvalidOperationException($"Method “StopService” cannot be called using operation service of {extensionPoint} event handler.");
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
                StopService(userSource, orderSource, service);
                Log.Trace($"End method {nameof(StopService)}");
            }
        }

        /// <summary>
        /// Returns the byte array from the parameterless overload as it is. Like the taxation
        /// query, it has no extension point gate.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            Log.Trace($"Start method {nameof(GetOrganizationFingerprint)}");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                byte[] result = GetOrganizationFingerprint();
                // Interpolating a byte array writes its type name, not its contents, to the trace.
                Log.Trace($"End method {nameof(GetOrganizationFingerprint)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Only the order is required. newStatus is nullable and is passed through as it is, so a
        /// null status reaches the overload.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
        {
            Log.Trace($"Start method {nameof(SetKitchenOrderProcessingStatus)} with argument(s) order={order} newStatus={newStatus} ");
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var kitchenOrderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(kitchenOrderSource, newStatus);
                Log.Trace($"End method {nameof(SetKitchenOrderProcessingStatus)}");
            }
        }

        /// <summary>
        /// Returns the overload's boolean unchanged. Both item lists must be non-null, but empty
        /// lists pass validation and are forwarded.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            Log.Trace($"Start method {nameof(ChangeKitchenOrderItemsProcessingStatus)} with argument(s) order={order} cookingItems within {cookingItems.Count()} items separateModifiers within {separateModifiers.Count()} items newStatus={newStatus} ");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (cookingItems == null)
                throw new ArgumentNullException(nameof(cookingItems));
            if (separateModifiers == null)
                throw new ArgumentNullException(nameof(separateModifiers));

            // Only the order is resolved to a source object. The cooking items and separate
            // modifiers go on as the caller's interface objects.
            var kitchenOrderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                bool result = ChangeKitchenOrderItemsProcessingStatus(
                    kitchenOrderSource,
                    cookingItems,
                    separateModifiers,
                    newStatus);
                Log.Trace($"End method {nameof(ChangeKitchenOrderItemsProcessingStatus)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// The section is resolved before the scope is entered. The KitchenStatusInfo list comes
        /// straight from the overload, with no projection.
        /// </summary>
        IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            Log.Trace($"Start method {nameof(IOperationService.GetAvailableKitchenStatuses)} with argument(s) restaurantSection={restaurantSection} ");
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
                IReadOnlyList<KitchenStatusInfo> result = GetAvailableKitchenStatuses(restaurantSectionSource);
                Log.Trace($"End method {nameof(IOperationService.GetAvailableKitchenStatuses)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Opens a personal session for a target user, acting under credentials. Role and user are
        /// optional: a null argument skips resolution and forwards null. For example,
        /// OpenPersonalSession(creds, null, null) delegates as (actor, null, null).
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            Log.Trace($"Start method {nameof(OpenPersonalSession)} with argument(s) role={role} user={user} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            var roleSource = role != null ? GetRoleSource(role) : null;
            var userSource = user != null ? GetUserSource(user) : null;
            using (PreventDisposing())
            {
                // The actor is the user behind the credentials. It is separate from the optional
                // user argument, which names whose session is opened.
                var actor = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                bool result = OpenPersonalSession(actor, roleSource, userSource);
                Log.Trace($"End method {nameof(OpenPersonalSession)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Uses the same pattern as OpenPersonalSession with only the optional target user. The
        /// overload's boolean is returned unchanged.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            Log.Trace($"Start method {nameof(ClosePersonalSession)} with argument(s) user={user} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            var userSource = user != null ? GetUserSource(user) : null;
            using (PreventDisposing())
            {
                var actor = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                bool result = ClosePersonalSession(actor, userSource);
                Log.Trace($"End method {nameof(ClosePersonalSession)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Unlike the session methods, this one requires a user and rejects null.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
        {
            Log.Trace($"Start method {nameof(GetUserRoles)} with argument(s) user={user} ");
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
                var projector = new Projector();
                // Active roles come from the user's source object. Each one is mapped through the
                // single Projector made for this call, and ToList builds the list at once, so
                // enumerating the result later does not run the query again.
                var result = userSource.GetActiveRoles().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(GetUserRoles)} with {result.Count()} items");
                return result;
            }
        }

        #region AllergenGroups

        /// <summary>
        /// The root item goes to the overload as received, without resolving it to a source object.
        /// No per-plugin debug line is written for this call.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            Log.Trace($"Start method {nameof(IOperationService.GetAllergenGroupsByOrderRootItem)} with argument(s) orderRootItem={orderRootItem} ");
            if (orderRootItem == null)
                throw new ArgumentNullException(nameof(orderRootItem));

            using (PreventDisposing())
            {
                var projector = new Projector();
                var result = GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationService.GetAllergenGroupsByOrderRootItem)} with {result.Count()} items");
                return result;
            }
        }

        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            Log.Trace($"Start method {nameof(GetAllergenGroupsByProductIds)} with argument(s) productIds within {productIds.Count()} items ");
            if (productIds == null)
                throw new ArgumentNullException(nameof(productIds));

            using (PreventDisposing())
            {
                var projector = new Projector();
                // Each group from the overload is projected into IAllergenGroup. The id array is
                // forwarded as it is, so an empty array or repeated ids reach the overload
                // unchanged.
                var result = GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(GetAllergenGroupsByProductIds)} with {result.Count()} items");
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Callback-based UI methods are limited to the default operation service. Any
        /// extensionPoint other than None throws before the PreventDisposing scope is entered.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder(RemotableAction<(IOrder, IOperationService, IViewManager)> callback)
        {
            Log.Trace($"Start method {nameof(TryEditCurrentOrder)} with argument(s) callback={callback} ");
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                // The callback receives the order, an operation service and a view manager as one
                // tuple. When and whether it runs is decided by the overload.
                TryEditCurrentOrder(callback);
                Log.Trace($"End method {nameof(TryEditCurrentOrder)}");
            }
        }

        /// <summary>
        /// The callback returns (Guid, decimal) pairs worked out from the order and the payment
        /// screen context. The overload consumes those pairs; nothing is returned to the caller
        /// here.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(RemotableFunc<(IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback)
        {
            Log.Trace($"Start method {nameof(TryEditCurrentPaymentScreen)} with argument(s) callback={callback} ");
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                TryEditCurrentPaymentScreen(callback);
                Log.Trace($"End method {nameof(TryEditCurrentPaymentScreen)}");
            }
        }

        /// <summary>
        /// Uses the same gate as the other UI callbacks, but the callback receives only the view
        /// manager.
        /// </summary>
        void IOperationServiceInternal.TryExecuteUiOperation(RemotableAction<IViewManager> callback)
        {
            Log.Trace($"Start method {nameof(TryExecuteUiOperation)} with argument(s) callback={callback} ");
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                TryExecuteUiOperation(callback);
                Log.Trace($"End method {nameof(TryExecuteUiOperation)}");
            }
        }

        string IOperationServiceInternal.GetServerUrl()
        {
            Log.Trace($"Start method {nameof(GetServerUrl)}");
            // Reading the server address also needs the default operation service; a notification
            // handler's instance throws here.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
                // The address is read directly from the cash server configuration and turned into
                // a string with ToString, with no overload of this class involved.
                string result = Services.Config.CashServerConfig.ServerUrl.ToString();
                Log.Trace($"End method {nameof(GetServerUrl)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Phone and message are required and are checked before the extension point gate. The
        /// order number is forwarded as it is.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            Log.Trace($"Start method {nameof(SendDeliverySms)} with argument(s) phone={phone} message={message} orderNumber={orderNumber} deliveryOrder={deliveryOrder} ");
            if (phone == null)
                throw new ArgumentNullException(nameof(phone));
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            // The delivery order is resolved before the disposal scope is entered, like the other
            // source lookups.
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
                SmsSendingResultDto result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
                Log.Trace($"End method {nameof(SendDeliverySms)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Creates a kitchen order from a DTO for the user behind credentials and returns the id
        /// produced by the overload.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(CreateKitchenOrder)} with argument(s) kitchenOrder={kitchenOrder} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (kitchenOrder == null)
                throw new ArgumentNullException(nameof(kitchenOrder));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            // The result is declared outside the scope, so the return happens after the
            // PreventDisposing scope is released. The end trace is still written inside it.
            Guid result;
            using (PreventDisposing())
            {
                var actor = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CreateKitchenOrder operation", plugin.Name);
                result = CreateKitchenOrder(actor, kitchenOrder);
                Log.Trace($"End method {nameof(CreateKitchenOrder)} with {result}");
            }
            return result;
        }

        /// <summary>
        /// Deletes items of the given kitchen order. This needs the default operation service, and
        /// the order is resolved to its source first.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
        {
            Log.Trace($"Start method {nameof(DeleteKitchenOrderItems)} with argument(s) kitchenOrder={kitchenOrder} ");
            if (kitchenOrder == null)
                throw new ArgumentNullException(nameof(kitchenOrder));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
                DeleteKitchenOrderItems(kitchenOrderSource);
                Log.Trace($"End method {nameof(DeleteKitchenOrderItems)}");
            }
        }

        /// <summary>
        /// There are no arguments and no gate. The user from the overload is projected to IUser
        /// with a fresh Projector.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            Log.Trace($"Start method {nameof(GetCurrentUser)}");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);
                var projector = new Projector();
                var result = projector.CreateFrom(GetCurrentUser());
                Log.Trace($"End method {nameof(GetCurrentUser)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Resolves the user's source, asks the overload for the role matched to the schedule, then
        /// projects that role source to IRole.
        /// </summary>
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            Log.Trace($"Start method {nameof(GetStrictAccordanceToScheduleUserRole)} with argument(s) user={user} ");
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);
                var projector = new Projector();

                var roleSorce = GetStrictAccordanceToScheduleUserRole(userSource);

                var result = projector.CreateFrom(roleSorce);
                Log.Trace($"End method {nameof(GetStrictAccordanceToScheduleUserRole)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// User and permissionCode are required; role is optional. A null role skips GetRoleSource
        /// and forwards a null role source to the overload.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            Log.Trace($"Start method {nameof(CheckPermission)} with argument(s) user={user} permissionCode={permissionCode} role={role} ");
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (permissionCode == null)
                throw new ArgumentNullException(nameof(permissionCode));
            var userSource = GetUserSource(user);
            var roleSource = role != null ? GetRoleSource(role) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
                // The overload's boolean is returned unchanged. Only null is rejected for
                // permissionCode, so an empty code passes validation and is forwarded.
                bool result = CheckPermission(userSource, permissionCode, roleSource);
                Log.Trace($"End method {nameof(CheckPermission)} with {result}");
                return result;
            }
        }
        #endregion
    }
}
