/*
 * Exposes the V8 plugin operation service's calls for permissions, personal sessions, kitchen
 * orders, past-order reversal lists, allergens and UI buttons, as explicit implementations of
 * IOperationServiceInternal. Each call first rejects null arguments and, for some calls, checks
 * which extension point this service instance is bound to. It then turns the API objects it
 * receives into internal sources. Inside a PreventDisposing scope it records a metric tagged with
 * the API version and the calling plugin, sometimes writes a debug log, and hands off to the
 * same-named private overload. List results are mapped to API objects through a fresh Projector,
 * and each button-adding call registers its resource with the plugin and returns a
 * RemotableDisposable.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Helpers;
using Brarovo.Telemetry;
using CashServerUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV8::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the removal types allowed when reversing items of past orders, as API objects.
        /// The inner overload supplies the internal values, and a Projector created for this call
        /// maps each one through CreateFrom.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
        {
            // PreventDisposing is entered before any work, and the using block disposes whatever
            // it returns when the method leaves, whether it returns normally or throws. Every
            // member here keeps its metric, logging and delegation inside such a block.
            using (PreventDisposing())
            {
                // Records one call metric named after the operation. It is tagged with API version
                // "V8" and the calling plugin's name and version, so calls can be counted per
                // plugin. Every member here uses these same three tags.
                BrarovoMetrics.RecordWithTags("GetRemovalTypesToStornoPastOrderItems", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Projector projector = new Projector();
                // Select is lazy, so ToList is what actually runs CreateFrom on each element.
                // Materialising here keeps the whole projection inside the using scope and gives
                // the caller a finished list rather than a deferred query.
                return GetRemovalTypesToStornoPastOrderItems().Select(e => {return projector.CreateFrom(e);}).ToList();
            }
        }

        /// <summary>
        /// Has the same shape as the removal-type query, but returns the payment types that may be
        /// used when reversing past order items.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetPaymentTypesToStornoPastOrderItems", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Projector projector = new Projector();
                // A new Projector is made on every call, so no projection state is shared between
                // calls or between the two lists.
                return GetPaymentTypesToStornoPastOrderItems().Select(e => {return projector.CreateFrom(e);}).ToList();
            }
        }

        /// <summary>
        /// Unlike the two neighbouring queries, the inner result is already in the API type
        /// TaxationSystem, so it is returned without a Projector pass.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetTaxationSystemsToStornoPastOrderItems", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                return GetTaxationSystemsToStornoPastOrderItems();
            }
        }

        /// <summary>
        /// Starts a service item of an order on behalf of the cash-server user that the credentials
        /// resolve to.
        /// </summary>
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            // Arguments are checked first, so a null one throws ArgumentNullException before any
            // source lookup, metric or scope entry happens.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (service == null)
                throw new ArgumentNullException("service");
            // Allowed from the default service (extensionPoint None) or from a handler whose flags
            // include OnOrderItemsMergingBeforeCommit. Example: a flag set without that bit gives
            // a bitwise AND of 0 and throws. A set that contains the bit gives a nonzero AND and
            // passes.
            if (extensionPoint != ExtensionPoints.None &&
                (extensionPoint & ExtensionPoints.OnOrderItemsMergingBeforeCommit) == 0)
                throw new InvalidOperationException($"Method “StartService” cannot be called using operation service of {extensionPoint} event handler.");
            // The API order is resolved to its internal source before the scope is entered, so a
            // failed lookup throws before the metric is recorded.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("StartService", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                // Credentials are resolved to a cash-server user only after the metric is
                // recorded, so a call whose credentials GetUser cannot resolve is still counted.
                CashServerUser user = GetUser(credentials);
                StartService(user, orderSource, service);
            }
        }

        /// <summary>
        /// Mirrors StartService, with the same null checks, extension-point rule and order of
        /// steps, and ends in the inner StopService.
        /// </summary>
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (service == null)
                throw new ArgumentNullException("service");
            // The same flag test as in StartService: only None or a set containing
            // OnOrderItemsMergingBeforeCommit gets past it.
            if (extensionPoint != ExtensionPoints.None &&
                (extensionPoint & ExtensionPoints.OnOrderItemsMergingBeforeCommit) == 0)
                throw new InvalidOperationException($"Method “StopService” cannot be called using operation service of {extensionPoint} event handler.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("StopService", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                CashServerUser user = GetUser(credentials);
                StopService(user, orderSource, service);
            }
        }

        /// <summary>
        /// Returns the organization fingerprint as raw bytes, unchanged from the inner overload.
        /// This call takes no arguments and has no extension-point restriction.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetOrganizationFingerprint", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                // The debug line names the plugin and is written after the metric, so logs show
                // which plugin asked for the fingerprint.
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                return GetOrganizationFingerprint();
            }
        }

        /// <summary>
        /// Changes the processing status of chosen cooking items, and of separately listed
        /// modifiers, of a kitchen order. The bool result comes unchanged from the inner overload.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            // Only null is rejected for the order and the two lists. Empty lists pass these checks
            // and are forwarded as they are, and newStatus is not range-checked here.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (cookingItems == null)
                throw new ArgumentNullException(nameof(cookingItems));
            if (separateModifiers == null)
                throw new ArgumentNullException(nameof(separateModifiers));
            // Only the kitchen order is resolved to a source. The cookingItems and
            // separateModifiers lists are forwarded as the API objects the plugin passed.
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                return ChangeKitchenOrderItemsProcessingStatus(orderSource, cookingItems, separateModifiers, newStatus);
            }
        }

        /// <summary>
        /// Lists the kitchen statuses available for a restaurant section. The section is resolved
        /// to its source before the scope, and the KitchenStatusInfo values are returned without
        /// projection.
        /// </summary>
        IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetAvailableKitchenStatuses", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
                return GetAvailableKitchenStatuses(restaurantSectionSource);
            }
        }

        /// <summary>
        /// Opens a personal session through the inner overload for the user behind the credentials.
        /// Only the credentials are required; role and user may be null.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // A null role or user is not an error: its source stays null and the inner overload
            // receives null. A non-null value is resolved to its source first.
            var roleSource = role != null ? GetRoleSource(role) : null;
            var userSource = user != null ? GetUserSource(user) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("OpenPersonalSession", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                // The caller resolved from the credentials is kept in iUser, apart from the
                // optional user argument, which travels separately as userSource.
                CashServerUser iUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                return OpenPersonalSession(iUser, roleSource, userSource);
            }
        }

        /// <summary>
        /// Closes a personal session with the same optional handling of the user argument as
        /// OpenPersonalSession, but takes no role.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            var userSource = user != null ? GetUserSource(user) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ClosePersonalSession", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                CashServerUser iUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                return ClosePersonalSession(iUser, userSource);
            }
        }

        /// <summary>
        /// Returns the roles active for a user. It reads them straight from the resolved user
        /// source through GetActiveRoles rather than through an inner overload, then projects each
        /// to an API role.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetUserRoles", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Projector projector = new Projector();
                return userSource.GetActiveRoles().Select(e => {return projector.CreateFrom(e);}).ToList();
            }
        }

        /// <summary>
        /// Returns allergen groups for an order root item. Unlike most members here, the item is
        /// forwarded as received, with no source lookup.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            if (orderRootItem == null)
                throw new ArgumentNullException("orderRootItem");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetAllergenGroupsByOrderRootItem", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Projector projector = new Projector();
                return GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => {return projector.CreateFrom(e);}).ToList();
            }
        }

        /// <summary>
        /// Returns allergen groups for a set of product ids. Only a null array is rejected; an
        /// empty one is forwarded to the inner overload.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            if (productIds == null)
                throw new ArgumentNullException("productIds");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetAllergenGroupsByProductIds", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Projector projector = new Projector();
                return GetAllergenGroupsByProductIds(productIds).Select(e => {return projector.CreateFrom(e);}).ToList();
            }
        }

        /// <summary>
        /// Passes the plugin's callback on for the current order. Its parameter carries the order,
        /// an operation service and a view manager.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder(IRemotableAction<(IOrder Order, IOperationService OperationService, IxteMexApiV8::IxteMex.Api.UI.IViewManager ViewManager)> callback)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");
            // This check is stricter than the flag test in StartService: any extensionPoint other
            // than None throws. The call is therefore available only through the default operation
            // service.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryEditCurrentOrder", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                // The callback is not handed on directly. InvokeRemotable is applied to it, and
                // its result is what the inner overload receives.
                TryEditCurrentOrder(callback.InvokeRemotable());
            }
        }

        /// <summary>
        /// Works like TryEditCurrentOrder but for the payment screen. Here the callback returns a
        /// collection of payment type id and amount pairs, and it is adapted the same way.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(IRemotableFunc<(IOrder Order, IxteMexApiV8::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext PaymentScreenUpdatedContext, IxteMexApiV8::IxteMex.Api.UI.IViewManager ViewManager), IReadOnlyCollection<(Guid PaymentTypeId, decimal Amount)>> callback)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryEditCurrentPaymentScreen", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
                TryEditCurrentPaymentScreen(callback.InvokeRemotable());
            }
        }

        /// <summary>
        /// Passes on a callback that receives only a view manager, under the same
        /// default-service-only rule.
        /// </summary>
        void IOperationServiceInternal.TryExecuteUiOperation(IRemotableAction<IxteMexApiV8::IxteMex.Api.UI.IViewManager> callback)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryExecuteUiOperation", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
                TryExecuteUiOperation(callback.InvokeRemotable());
            }
        }

        /// <summary>
        /// Reads the server URL from the cash-server configuration and returns its string form
        /// directly, with no inner overload.
        /// </summary>
        string IOperationServiceInternal.GetServerUrl()
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetServerUrl", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                return Services.Config.CashServerConfig.ServerUrl.ToString();
            }
        }

        /// <summary>
        /// Sends an SMS tied to a delivery order through the inner overload and returns its result
        /// DTO. Phone and message must be non-null, and orderNumber is forwarded unchecked.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            if (phone == null)
                throw new ArgumentNullException("phone");
            if (message == null)
                throw new ArgumentNullException("message");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            // The delivery order is resolved to its source before the scope is entered, after the
            // default-service check.
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("SendDeliverySms", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                return SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
            }
        }

        /// <summary>
        /// Creates a kitchen order from the DTO on behalf of the credentials' user and returns the
        /// Guid produced by the inner overload.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (kitchenOrder == null)
                throw new ArgumentNullException("kitchenOrder");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CreateKitchenOrder", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                // The user is resolved after the metric, as in the other credential-taking calls.
                CashServerUser user = GetUser(credentials);
                return CreateKitchenOrder(user, kitchenOrder);
            }
        }

        /// <summary>
        /// Deletes the items of a kitchen order through the inner overload, working on the order's
        /// resolved source.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
        {
            if (kitchenOrder == null)
                throw new ArgumentNullException("kitchenOrder");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItems", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                DeleteKitchenOrderItems(kitchenOrderSource);
            }
        }

        /// <summary>
        /// Returns the current user, as given by the inner overload, projected to an API user. This
        /// call takes no arguments and has no extension-point restriction.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetCurrentUser", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                return new Projector().CreateFrom(GetCurrentUser());
            }
        }

        /// <summary>
        /// Resolves the user to its source, then projects the role that the inner
        /// GetStrictAccordanceToScheduleUserRole returns for it.
        /// </summary>
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetStrictAccordanceToScheduleUserRole", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                return new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
            }
        }

        /// <summary>
        /// Checks one permission code for a user, optionally within a given role. A null role is
        /// forwarded as a null source.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (permissionCode == null)
                throw new ArgumentNullException("permissionCode");
            var userSource = GetUserSource(user);
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CheckPermission", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                return CheckPermission(userSource, permissionCode, roleSource);
            }
        }

        /// <summary>
        /// Checks several permission codes at once. checkMode is passed to the inner overload,
        /// which decides how the codes combine. Only a null array is rejected; an empty array is
        /// forwarded.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (permissionCodes == null)
                throw new ArgumentNullException("permissionCodes");
            var userSource = GetUserSource(user);
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CheckPermissions", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                return CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
            }
        }

        /// <summary>
        /// Adds a button to the plugins menu. Its callback receives a view manager and a receipt
        /// printer. There is no extension-point restriction.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, IRemotableAction<(IxteMexApiV8::IxteMex.Api.UI.IViewManager ViewManager, IReceiptPrinter ReceiptPrinter)> callback)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                // The inner overload returns the resource that stands for the added button.
                var resource = AddButtonToPluginsMenu(caption, callback.InvokeRemotable());
                // The resource is registered with the plugin before the wrapper is returned, so
                // the plugin holds it as well as the caller. If the inner call throws, nothing is
                // registered.
                plugin.AddResource(resource);
                // The caller receives a RemotableDisposable wrapping the same resource rather than
                // the resource itself. The wrapper is what crosses the remoting boundary of this
                // DisconnectableMarshalByRefObject.
                return new RemotableDisposable(resource);
            }
        }

        /// <summary>
        /// Adds a button to the closed-order screen. Its callback gets the view manager, the
        /// selected order and cash register info. iconGeometry is not checked, so null reaches the
        /// inner overload as is.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, IRemotableAction<(IxteMexApiV8::IxteMex.Api.UI.IViewManager ViewManager, IOrder SelectedOrder, IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo CashRegisterInfo)> callback, string iconGeometry)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                var resource = AddButtonToClosedOrderScreen(caption, callback.InvokeRemotable(), iconGeometry);
                plugin.AddResource(resource);
                return new RemotableDisposable(resource);
            }
        }

        /// <summary>
        /// Adds a button to the products-return screen. Here the callback gets only the selected
        /// order's Guid rather than the order, and no icon is taken.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, IRemotableAction<(IxteMexApiV8::IxteMex.Api.UI.IViewManager ViewManager, Guid SelectedOrderId, IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo CashRegisterInfo)> callback)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                var resource = AddButtonToProductsReturnScreen(caption, callback.InvokeRemotable());
                plugin.AddResource(resource);
                return new RemotableDisposable(resource);
            }
        }

        /// <summary>
        /// Adds a button to the order-edit screen with the same callback payload as
        /// TryEditCurrentOrder. Unlike that call, it has no extension-point check, and iconGeometry
        /// is forwarded unchecked.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, IRemotableAction<(IOrder Order, IOperationService OperationService, IxteMexApiV8::IxteMex.Api.UI.IViewManager ViewManager)> callback, string iconGeometry)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
                var resource = AddButtonToOrderEditScreen(caption, callback.InvokeRemotable(), iconGeometry);
                plugin.AddResource(resource);
                return new RemotableDisposable(resource);
            }
        }
    }
}
