extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.V9;
using IxteMex.Api.Extensions;
namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.CashServer.Services.Extensions;
    using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
    using IxteMexApiV9::IxteMex.Api.Data.Orders;
    using IxteMexApiV9::IxteMex.Api.Data.Security;
    using Exceptions;
    using Extensions;
    using OperationContexts;
    using RemotingHelpers;
    using Brarovo.CashServer.Services;
    using UI;
    using Brarovo.Framework.Common.Log;
    using Brarovo.CashServer.Services.Config;
    using Brarovo.Telemetry;
    using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
    using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
    using Data;
    using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;

    #endregion

    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// This method has no extension-point gate, so any operation service may call it.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            // The metric is recorded before anything else, so every call is counted, including
            // those that later fail validation or are refused. Each call carries the API version
            // and the plugin name and version as tags.
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetTaxationSystemsToStornoPastOrderItems");

            // The inner call runs inside PreventDisposing, so the service is not disposed while it
            // is executing.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
                var result = GetTaxationSystemsToStornoPastOrderItems();
                Log.Trace("End method GetTaxationSystemsToStornoPastOrderItems with " + result);
                return result;
            }
        }
#if REPEAT_OF_OperationServiceInternal_StartService // a repeat: OperationServiceInternal.StartService is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            // The count is taken before argument checks, so rejected calls also appear in the
            // metrics.
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.StartService),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.StartService)} with argument(s) order={order} service={service} ");

            #region Argument: credentials

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            #endregion

            #region Argument: order

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            #endregion

            #region Argument: service

            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            #endregion

            // A zero extensionPoint means this is the default operation service, which may start
            // services freely. Any other value comes from an event handler, and that handler's
            // flags must include BindedServices; otherwise the call is refused before any order or
            // user is resolved.
            if (extensionPoint != default(ExtensionPoints) && (extensionPoint & ExtensionPoints.BindedServices) == ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “StartService” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // The plugin-side order is turned into its source object before PreventDisposing is
            // entered. An argument that cannot be resolved fails the call without taking that
            // scope.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                // Credentials are resolved to a user only inside the PreventDisposing scope, and
                // only after every argument check and the extension-point gate have passed.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
                StartService(userSource, orderSource, service);
                Log.Trace($"End method {nameof(IOperationServiceInternal.StartService)}");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_StopService // a repeat: OperationServiceInternal.StopService is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.StopService),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.StopService)} with argument(s) order={order} service={service} ");

            #region Argument: credentials

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            #endregion

            #region Argument: order

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            #endregion

            #region Argument: service

            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }

            #endregion

            // This is the same gate as in StartService. The default service always passes; an
            // event-handler service passes only if its flags include BindedServices.
            if (extensionPoint != default(ExtensionPoints) && (extensionPoint & ExtensionPoints.BindedServices) == ExtensionPoints.None)
            {
                throw new InvalidOperationException($"Method “StopService” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // The order is resolved outside the PreventDisposing scope, as in StartService. The
            // user is resolved inside it.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
                StopService(userSource, orderSource, service);
                Log.Trace($"End method {nameof(IOperationServiceInternal.StopService)}");
            }
        }
#endif
        /// <summary>
        /// The fingerprint is returned as raw bytes from the inner call, with no argument checks
        /// and no extension-point gate.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.GetOrganizationFingerprint),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetOrganizationFingerprint");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                var result = GetOrganizationFingerprint();
                Log.Trace("End method GetOrganizationFingerprint with " + result);
                return result;
            }
        }
#if REPEAT_OF_OperationServiceInternal_SetKitchenOrderProcessingStatus // a repeat: OperationServiceInternal.SetKitchenOrderProcessingStatus is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        /// <summary>
        /// newStatus is nullable and is not checked. A null value goes on to the inner call as it
        /// is.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.SetKitchenOrderProcessingStatus),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.SetKitchenOrderProcessingStatus)} with argument(s) order={order} newStatus={newStatus} ");

            #region Argument: order

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The kitchen order is resolved here, inside the argument region, so a bad order fails
            // before the PreventDisposing scope is entered.
            var orderSource = GetKitchenOrderSource(order);

            #endregion

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(orderSource, newStatus);
                Log.Trace($"End method {nameof(IOperationServiceInternal.SetKitchenOrderProcessingStatus)}");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_SetKitchenOrderProcessingStatus // a repeat: OperationServiceInternal.SetKitchenOrderProcessingStatus is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        /// <summary>
        /// This overload takes a raw id, so nothing is resolved on the plugin side before the id is
        /// handed to the inner call. A null newStatus is passed through unchanged, as in the other
        /// overload.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.SetKitchenOrderProcessingStatus),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.SetKitchenOrderProcessingStatus)} with argument(s) kitchenOrderId={kitchenOrderId} newStatus={newStatus} ");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(kitchenOrderId, newStatus);
                Log.Trace($"End method {nameof(IOperationServiceInternal.SetKitchenOrderProcessingStatus)}");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_ChangeKitchenOrderItemsProcessingStatus // a repeat: OperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        /// <summary>
        /// cookingItems and separateModifiers must be non-null, but either list may be empty. The
        /// returned flag is whatever the inner call reports.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus)} with argument(s) order={order} cookingItems within {cookingItems.Count()} items separateModifiers within {separateModifiers.Count()} items newStatus={newStatus} ");

            #region Argument: order

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            #endregion

            #region Argument: cookingItems

            if (cookingItems == null)
            {
                throw new ArgumentNullException(nameof(cookingItems));
            }

            #endregion

            #region Argument: separateModifiers

            if (separateModifiers == null)
            {
                throw new ArgumentNullException(nameof(separateModifiers));
            }

            #endregion

            // The order is resolved only after all three argument checks have passed.
            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                var result = ChangeKitchenOrderItemsProcessingStatus(orderSource, cookingItems, separateModifiers, newStatus);
                Log.Trace($"End method {nameof(IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus)} with {result}");
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_ChangeKitchenOrderItemsProcessingStatus // a repeat: OperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        /// <summary>
        /// This overload takes the kitchen order by id, so there is no order argument to check and
        /// no source lookup. Only the two lists are required.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus)} with argument(s) kitchenOrderId={kitchenOrderId} cookingItems within {cookingItems.Count()} items separateModifiers within {separateModifiers.Count()} items newStatus={newStatus} ");

            #region Argument: cookingItems

            if (cookingItems == null)
            {
                throw new ArgumentNullException(nameof(cookingItems));
            }

            #endregion

            #region Argument: separateModifiers

            if (separateModifiers == null)
            {
                throw new ArgumentNullException(nameof(separateModifiers));
            }

            #endregion

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                var result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderId, cookingItems, separateModifiers, newStatus);
                Log.Trace($"End method {nameof(IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus)} with {result}");
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_GetAvailableKitchenStatuses // a repeat: OperationServiceInternal.GetAvailableKitchenStatuses is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.GetAvailableKitchenStatuses),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAvailableKitchenStatuses)} with argument(s) restaurantSection={restaurantSection} ");

            #region Argument: restaurantSection

            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }

            // The section is resolved before PreventDisposing, so an unresolvable section fails
            // before that scope is entered.
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);

            #endregion

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
                var result = GetAvailableKitchenStatuses(restaurantSectionSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetAvailableKitchenStatuses)} with {result}");
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_OpenPersonalSession // a repeat: OperationServiceInternal.OpenPersonalSession is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        /// <summary>
        /// credentials is required and identifies the user performing the operation. role and user
        /// are optional, and a null for either is passed on as null rather than rejected.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.OpenPersonalSession),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.OpenPersonalSession)} with argument(s) role={role} user={user} ");

            #region Argument: credentials

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            #endregion

            #region Argument: role

            // A role is resolved to its source only when one is given. Otherwise null goes to the
            // inner call.
            var roleSource = role != null ? GetRoleSource(role) : null;

            #endregion

            #region Argument: user

            // The target user is optional, as the role is. This user is distinct from the one
            // resolved from credentials.
            var userSource = user != null ? GetUserSource(user) : null;

            #endregion

            using (PreventDisposing())
            {
                // The acting user comes from credentials, and the optional user argument names the
                // session's subject. The two are resolved separately.
                var dbUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                var result = OpenPersonalSession(dbUser, roleSource, userSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.OpenPersonalSession)} with {result}");
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_ClosePersonalSession // a repeat: OperationServiceInternal.ClosePersonalSession is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        /// <summary>
        /// credentials is required. user may be null and is then passed on as null.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.ClosePersonalSession),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.ClosePersonalSession)} with argument(s) user={user} ");

            #region Argument: credentials

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            #endregion

            #region Argument: user

            // The target user is resolved only when one is given.
            var userSource = user != null ? GetUserSource(user) : null;

            #endregion

            using (PreventDisposing())
            {
                var dbUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                var result = ClosePersonalSession(dbUser, userSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.ClosePersonalSession)} with {result}");
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_GetUserRoles // a repeat: OperationServiceInternal.GetUserRoles is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.GetUserRoles),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetUserRoles)} with argument(s) user={user} ");

            #region Argument: user

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // Only the user is resolved here. Roles are read straight from that source object
            // rather than through a separate inner call.
            var userSource = GetUserSource(user);

            #endregion

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
                // One projector is used for all items of this call and is not kept between calls.
                var projector = new Data.Projector();
                // Only roles returned by GetActiveRoles are projected. A user without active roles
                // yields an empty list, not null.
                var result = userSource.GetActiveRoles().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetUserRoles)} with {result.Count} items");
                return result;
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_GetAllergenGroupsByOrderRootItem // a repeat: OperationServiceInternal.GetAllergenGroupsByOrderRootItem is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.GetAllergenGroupsByOrderRootItem),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAllergenGroupsByOrderRootItem)} with argument(s) orderRootItem={orderRootItem} ");

            #region Argument: orderRootItem

            if (orderRootItem == null)
            {
                throw new ArgumentNullException(nameof(orderRootItem));
            }

            #endregion

            using (PreventDisposing())
            {
                // The source groups are projected into plugin-facing objects, and the list is
                // materialized before it is returned.
                var projector = new Data.Projector();
                // orderRootItem is passed as given, without a source lookup in this method.
                var result = GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetAllergenGroupsByOrderRootItem)} with {result.Count} items");
                return result;
            }
        }
#endif
        System.Collections.Generic.IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.GetAllergenGroupsByProductIds),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAllergenGroupsByProductIds)} with argument(s) productIds within {productIds.Count()} items ");

            #region Argument: productIds

            if (productIds == null)
            {
                throw new ArgumentNullException(nameof(productIds));
            }

            #endregion

            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // An empty productIds array is accepted, and it goes to the inner call like any
                // other.
                var result = GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetAllergenGroupsByProductIds)} with {result.Count} items");
                return result;
            }
        }
#if REPEAT_OF_OperationServiceInternal_TryEditCurrentOrder // a repeat: OperationServiceInternal.TryEditCurrentOrder is built in OperationServiceInternalV9.cs
        void IOperationServiceInternal.TryEditCurrentOrder(IRemotableAction<(IOrder bill, IOperationService operationService, IViewManager viewManager)> callback)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.TryEditCurrentOrder),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.TryEditCurrentOrder)} with argument(s) callback={callback} ");

            #region Argument: callback

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            #endregion

            // Editing the current order is allowed only through the default operation service. Any
            // non-zero extensionPoint, whatever its flags, leads to the throw.
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                // The remotable callback is wrapped so it can be invoked from the inner call. The
                // plugin-side callback is never invoked directly here.
                TryEditCurrentOrder(Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryEditCurrentOrder)}");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_TryEditCurrentPaymentScreen // a repeat: OperationServiceInternal.TryEditCurrentPaymentScreen is built in OperationServiceInternalV9.cs
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(IRemotableFunc<(IOrder bill, IPaymentScreenUpdatedContext paymentScreenUpdatedContext, IOperationService operationService, IViewManager viewManager), IReadOnlyCollection<(Guid, decimal)>> callback)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.TryEditCurrentPaymentScreen),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.TryEditCurrentPaymentScreen)} with argument(s) callback={callback} ");

            #region Argument: callback

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            #endregion

            // Only the default operation service may open the payment screen for editing. Every
            // event-handler service is rejected here regardless of its flags.
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                // The callback returns a collection of (Guid, decimal) pairs, which the inner call
                // consumes after the wrapper invokes it.
                TryEditCurrentPaymentScreen(Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryEditCurrentPaymentScreen)}");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal_TryExecuteUiOperation // a repeat: OperationServiceInternal.TryExecuteUiOperation is built in OperationServiceInternal.TryExecuteUiOperation.cs
        void IOperationServiceInternal.TryExecuteUiOperation(IRemotableAction<IViewManager> callback)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.TryExecuteUiOperation),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.TryExecuteUiOperation)} with argument(s) callback={callback} ");

            #region Argument: callback

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            #endregion

            // UI operations follow the same rule as order editing: only the default operation
            // service may run them.
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                // The callback is given only the view manager; no order or payment context is
                // passed.
                TryExecuteUiOperation(Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryExecuteUiOperation)}");
            }
        }
#endif
        string IOperationServiceInternal.GetServerUrl()
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.GetServerUrl),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace("Start method GetServerUrl");

            // Only the default operation service may read the server URL, even though the value
            // comes from configuration alone.
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetServerUrl operation", plugin.Name);
                // The URL comes from cash-server configuration and is returned as its string form.
                var url = Services.Config.CashServerConfig.ServerUrl.ToString();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetServerUrl)} with {url}");
                return url;
            }
        }
#if REPEAT_OF_OperationServiceInternal_SendDeliverySms // a repeat: OperationServiceInternal.SendDeliverySms is built in OperationServiceInternal.KitchenStatusesAndPersonalSessions.cs
        /// <summary>
        /// phone and message must be non-null, but either may be empty. orderNumber is not
        /// range-checked here.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            BrarovoMetrics.RecordWithTags(
                nameof(IOperationServiceInternal.SendDeliverySms),
                new Dictionary<string,object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.SendDeliverySms)} with argument(s) phone={phone} message={message} orderNumber={orderNumber} deliveryOrder={deliveryOrder} ");

            #region Argument: phone

            if (phone == null)
            {
                throw new ArgumentNullException(nameof(phone));
            }

            #endregion

            #region Argument: message

            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            #endregion

            // This check runs after phone and message are validated, so a call from an
            // event-handler service with a null phone reports the null argument rather than the
            // wrong service.
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            }

            #region Argument: deliveryOrder

            // deliveryOrder has no null check in this method. It goes to the source lookup as
            // given.
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);

            #endregion

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SendDeliverySms operation", plugin.Name);
                // The result is returned to the plugin as a DTO and logged through its string
                // form.
                var result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.SendDeliverySms)} with {result}");
                return result;
            }
        }
#endif
    }
}
