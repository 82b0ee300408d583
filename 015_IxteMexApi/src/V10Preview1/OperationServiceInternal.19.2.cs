/*
 * Exposes order, kitchen, session, role and allergen operations to plugins through explicit
 * implementations of the internal operation-service interface, each acting as a guarded wrapper
 * around a class member of the same name. Every wrapper follows one sequence: it creates a fresh
 * invocation GUID, records a tagged metric, writes a start trace, rejects null required arguments,
 * checks the extensionPoint field where the operation is restricted, and translates API objects
 * into internal sources. Then, inside a PreventDisposing scope, it calls the class member and
 * writes an end trace with the same GUID. The plugin and extensionPoint fields are shared by all
 * wrappers and are only read here.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Telemetry;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {

        /// <summary>
        /// Starts a service item on an order for the user behind the given credentials.
        /// Credentials, order and service are checked for null in that order, so when all three are
        /// null the ArgumentNullException names credentials.
        /// </summary>
        void IOperationServiceInternal.StartService(global::IxteMex.Api.Data.Orders.IOrder order, global::IxteMex.Api.Data.Orders.IOrderServiceItem service, global::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            // A new GUID per call pairs the start and end trace lines of this invocation, so calls
            // from several plugins that interleave can still be told apart in the log.
            var invocationId = Guid.NewGuid();

            // The metric is recorded before any validation, so calls that later throw for bad
            // arguments are still counted. The tags carry the API version string plus the calling
            // plugin's name and version.
            BrarovoMetrics.RecordWithTags(
                "StartService",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // Tracing happens before the null checks, so each id is read behind a null test. A
            // missing order or service formats as an empty value rather than throwing
            // NullReferenceException here.
            Log.Trace(
                string.Format(
                    "Start method StartService from plugin “{0}” with argument(s) order=\"{1}\" service=\"{2}\" ({3})",
                    plugin.Name,
                    order == null ? (Guid?) null : order.Id,
                    service == null ? (Guid?) null : service.Id,
                    invocationId));
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            // An extension point of None means the default operation service and is accepted. Any
            // other value must include the OrderCommandService flag: a value holding only some
            // other flag ANDs with OrderCommandService to zero and throws, while that flag
            // combined with OrderCommandService passes.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderCommandService) == 0)
            {
                throw new InvalidOperationException("Method “StartService” cannot be called using operation service of " + extensionPoint + " event handler.");
            }
            // The API order is translated to its internal source before the PreventDisposing scope
            // is entered, so a failure in translation escapes without that scope ever being taken.
            var orderSource = GetOrderSource(order);
            // The using block keeps the scope returned by PreventDisposing open across the
            // credential lookup, the internal call and the end trace. The end trace is written
            // only when the internal call returns normally, because an exception leaves the block
            // before reaching it.
            using (PreventDisposing())
            {
                // Unlike the order, the credentials are resolved to an internal user inside the
                // scope, and that user is passed first to the internal overload.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
                // This binds to the class's own StartService overload taking internal sources. An
                // explicit interface member cannot be called by simple name, so this is not a
                // recursive call.
                StartService(userSource, orderSource, service);
                Log.Trace(string.Format("End method StartService from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }


        /// <summary>
        /// Mirrors StartService for stopping a service item, with the same metric, trace, argument
        /// order, extension-point rule and scope. Only the internal member it calls is different.
        /// </summary>
        void IOperationServiceInternal.StopService(global::IxteMex.Api.Data.Orders.IOrder order, global::IxteMex.Api.Data.Orders.IOrderServiceItem service, global::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "StopService",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                string.Format(
                    "Start method StopService from plugin “{0}” with argument(s) order=\"{1}\" service=\"{2}\" ({3})",
                    plugin.Name,
                    order == null ? (Guid?) null : order.Id,
                    service == null ? (Guid?) null : service.Id,
                    invocationId));
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderCommandService) == 0)
            {
                throw new InvalidOperationException("Method “StopService” cannot be called using operation service of " + extensionPoint + " event handler.");
            }
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
                StopService(userSource, orderSource, service);
                Log.Trace(string.Format("End method StopService from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }


        /// <summary>
        /// Returns the fingerprint bytes produced by the internal overload. It takes no arguments
        /// and, unlike the order operations, applies no extension-point restriction.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "GetOrganizationFingerprint",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(string.Format("Start method GetOrganizationFingerprint from plugin “{0}” ({1})", plugin.Name, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                var result = GetOrganizationFingerprint();
                // string.Format on a byte array prints the array's type name, not its contents, so
                // the end trace shows that the call finished rather than the fingerprint value.
                Log.Trace(string.Format("End method GetOrganizationFingerprint from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }


        /// <summary>
        /// Sets or clears a kitchen order's processing status. newStatus is nullable and is passed
        /// through unchanged, so a null status reaches the internal overload as null; only order is
        /// validated.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(global::IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Nullable<global::IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus> newStatus)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "SetKitchenOrderProcessingStatus",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(
                string.Format(
                    "Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" newStatus=\"{2}\" ({3})",
                    plugin.Name,
                    order == null ? (Guid?) null : order.Id,
                    newStatus,
                    invocationId));
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            // The API kitchen order becomes an internal source outside the scope, following the
            // same pattern as orders in StartService.
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(kitchenOrderSource, newStatus);
                Log.Trace(string.Format("End method SetKitchenOrderProcessingStatus from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }


        /// <summary>
        /// This overload addresses the kitchen order by id. A Guid cannot be null, so there is no
        /// argument check and no source translation, and the id goes straight to the internal
        /// overload.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(global::System.Guid kitchenOrderId, System.Nullable<global::IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus> newStatus)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "SetKitchenOrderProcessingStatus",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(string.Format("Start method SetKitchenOrderProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" newStatus=\"{2}\" ({3})", plugin.Name, kitchenOrderId, newStatus, invocationId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(kitchenOrderId, newStatus);
                Log.Trace(string.Format("End method SetKitchenOrderProcessingStatus from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }


        /// <summary>
        /// Changes the processing status of chosen cooking items and separate modifiers of one
        /// kitchen order, and returns the internal overload's bool. Empty lists are accepted; only
        /// null ones are rejected, and order is checked first.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(global::IxteMex.Api.Data.Kitchen.IKitchenOrder order, global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems, global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers, global::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus newStatus)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "ChangeKitchenOrderItemsProcessingStatus",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            // Because this trace runs before validation, the lists are logged by count, with the
            // text "null" for a missing list. Count() here is the LINQ extension applied to the
            // read-only list.
            Log.Trace(
                string.Format(
                    "Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) order=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})",
                    plugin.Name,
                    order == null ? (Guid?) null : order.Id,
                    cookingItems == null ? "null" : cookingItems.Count().ToString(),
                    separateModifiers == null ? "null" : separateModifiers.Count().ToString(),
                    newStatus,
                    invocationId));
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (cookingItems == null)
            {
                throw new ArgumentNullException("cookingItems");
            }
            if (separateModifiers == null)
            {
                throw new ArgumentNullException("separateModifiers");
            }
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                var result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderSource, cookingItems, separateModifiers, newStatus);
                Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }


        /// <summary>
        /// Id-based twin of the previous method. It skips the order check and translation, but
        /// still rejects a null cookingItems before checking separateModifiers.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(global::System.Guid kitchenOrderId, global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems, global::System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers, global::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus newStatus)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "ChangeKitchenOrderItemsProcessingStatus",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(string.Format("Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" cookingItems within {2} items separateModifiers within {3} items newStatus=\"{4}\" ({5})", plugin.Name, kitchenOrderId, cookingItems == null ? "null" : cookingItems.Count().ToString(), separateModifiers == null ? "null" : separateModifiers.Count().ToString(), newStatus, invocationId));
            if (cookingItems == null)
            {
                throw new ArgumentNullException("cookingItems");
            }
            if (separateModifiers == null)
            {
                throw new ArgumentNullException("separateModifiers");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                var result = ChangeKitchenOrderItemsProcessingStatus(kitchenOrderId, cookingItems, separateModifiers, newStatus);
                Log.Trace(string.Format("End method ChangeKitchenOrderItemsProcessingStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }


        /// <summary>
        /// Lists the kitchen statuses available for a restaurant section, translating the section
        /// to its internal source before the scope is entered.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Kitchen.KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(global::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "GetAvailableKitchenStatuses",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
            Log.Trace(string.Format("Start method GetAvailableKitchenStatuses from plugin “{0}” with argument(s) restaurantSection=\"{1}\" ({2})", plugin.Name, restaurantSection == null ? (Guid?) null : restaurantSection.Id, invocationId));
            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
                var result = GetAvailableKitchenStatuses(restaurantSectionSource);
                // The result list is formatted directly, so the end trace shows whatever its
                // ToString gives rather than the item count used by the list-returning methods
                // further down.
                Log.Trace(string.Format("End method GetAvailableKitchenStatuses from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }


        /// <summary>
        /// Opens a personal session as the user resolved from the credentials, with role and user
        /// both optional, and returns the internal overload's bool.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(global::IxteMex.Api.Data.Security.ICredentials credentials, global::IxteMex.Api.Data.Security.IRole role, global::IxteMex.Api.Data.Security.IUser user)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "OpenPersonalSession",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            // The trace writes only the role and user ids; the credentials are not logged.
            Log.Trace(
                string.Format(
                    "Start method OpenPersonalSession from plugin “{0}” with argument(s) role=\"{1}\" user=\"{2}\" ({3})",
                    plugin.Name,
                    role == null ? (Guid?) null : role.Id,
                    user == null ? (Guid?) null : user.Id,
                    invocationId));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            // A null role or user is passed on as a null source instead of throwing, so the
            // internal overload receives absent values as null. Credentials are the only required
            // argument.
            var roleSource = role == null ? null : GetRoleSource(role);
            var userSource = user == null ? null : GetUserSource(user);
            using (PreventDisposing())
            {
                // userSource1 is the caller resolved from the credentials and goes first, while
                // userSource is the optional target user and goes last. Swapping them would act
                // for the wrong user.
                var userSource1 = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                var result = OpenPersonalSession(userSource1, roleSource, userSource);
                Log.Trace(string.Format("End method OpenPersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }


        /// <summary>
        /// Closes a personal session, following OpenPersonalSession: credentials are required and
        /// the target user is optional.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession(global::IxteMex.Api.Data.Security.ICredentials credentials, global::IxteMex.Api.Data.Security.IUser user)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "ClosePersonalSession",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace(string.Format("Start method ClosePersonalSession from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user == null ? (Guid?) null : user.Id, invocationId));
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            // As in OpenPersonalSession, a null user stays null rather than being translated.
            var userSource = user == null ? null : GetUserSource(user);
            using (PreventDisposing())
            {
                var userSource1 = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                var result = ClosePersonalSession(userSource1, userSource);
                Log.Trace(string.Format("End method ClosePersonalSession from plugin “{0}” with {1} ({2})", plugin.Name, result, invocationId));
                return result;
            }
        }


        /// <summary>
        /// Returns the user's active roles as API objects. Unlike most wrappers here, it does the
        /// work inline instead of delegating to a class member of the same name.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Security.IRole> IOperationServiceInternal.GetUserRoles(global::IxteMex.Api.Data.Security.IUser user)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "GetUserRoles",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace(string.Format("Start method GetUserRoles from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user == null ? (Guid?) null : user.Id, invocationId));
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
                // One Projector is created per call and reused for every role in the projection.
                var projector = new Projector();
                // ToList forces the lazy Select to run here, inside the PreventDisposing scope.
                // Returning the unenumerated query would defer GetActiveRoles and the projection
                // until after the scope closes. An empty role set yields an empty list.
                var roles = userSource.GetActiveRoles().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetUserRoles from plugin “{0}” with {1} items ({2})", plugin.Name, roles.Count, invocationId));
                return roles;
            }
        }


        /// <summary>
        /// Returns the allergen groups for one order root item, projected to API objects.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Orders.IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(global::IxteMex.Api.Data.Orders.IOrderRootItem orderRootItem)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "GetAllergenGroupsByOrderRootItem",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace(string.Format("Start method GetAllergenGroupsByOrderRootItem from plugin “{0}” with argument(s) orderRootItem=\"{1}\" ({2})", plugin.Name, orderRootItem == null ? (Guid?) null : orderRootItem.Id, invocationId));
            if (orderRootItem == null)
            {
                throw new ArgumentNullException("orderRootItem");
            }

            using (PreventDisposing())
            {
                var projector = new Projector();
                // The API item is passed straight to the class overload without conversion to an
                // internal source. ToList materializes the projection before the scope ends.
                var allergenGroups = GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetAllergenGroupsByOrderRootItem from plugin “{0}” with {1} items ({2})", plugin.Name, allergenGroups.Count, invocationId));
                return allergenGroups;
            }
        }


        /// <summary>
        /// Returns the allergen groups for a set of product ids. Only a null array is rejected; an
        /// empty array is passed through to the class overload.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Orders.IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(global::System.Guid[] productIds)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "GetAllergenGroupsByProductIds",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace(string.Format("Start method GetAllergenGroupsByProductIds from plugin “{0}” with argument(s) productIds within {1} items ({2})", plugin.Name, productIds == null ? "null" : productIds.Count().ToString(), invocationId));
            if (productIds == null)
            {
                throw new ArgumentNullException("productIds");
            }

            using (PreventDisposing())
            {
                var projector = new Projector();
                // As above, the projection is materialized inside the scope, with one Projector
                // shared across all returned groups.
                var allergenGroups = GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetAllergenGroupsByProductIds from plugin “{0}” with {1} items ({2})", plugin.Name, allergenGroups.Count, invocationId));
                return allergenGroups;
            }
        }


        /// <summary>
        /// Runs a plugin callback that receives the current order, an operation service and a view
        /// manager, as the tuple type shows. Only the default operation service may make this call.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder(global::IxteMex.Api.RemotingHelpers.IRemotableAction<System.ValueTuple<global::IxteMex.Api.Data.Orders.IOrder, global::IxteMex.Api.V10Preview1.IOperationService, global::IxteMex.Api.UI.IViewManager>> callback)
        {
            var invocationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "TryEditCurrentOrder",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10Preview1"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            // The callback is logged through its own ToString, since it has no id to print.
            Log.Trace(string.Format("Start method TryEditCurrentOrder from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, invocationId));
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // This rule is stricter than the order-command rule: any extension point other than
            // None throws, including OrderCommandService.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                // The callback is handed to Helpers.RemotableCallbackHelper.InvokeRemotable, and
                // the class overload receives that helper's result, not the raw callback.
                TryEditCurrentOrder(Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
                Log.Trace(string.Format("End method TryEditCurrentOrder from plugin “{0}” ({1})", plugin.Name, invocationId));
            }
        }
    }
}
