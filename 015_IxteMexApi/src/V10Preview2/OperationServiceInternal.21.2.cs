/*
 * Exposes kitchen order status changes, kitchen status lookup, personal session open and close,
 * user roles, allergen groups and UI or order-editing callbacks to plugins through explicit
 * implementations of IOperationServiceInternal. Each entry point follows the same path: it records
 * a metric tagged with the API version and the calling plugin's name and version, writes a start
 * trace carrying a fresh operation id, validates its arguments, and resolves API objects to
 * internal sources. It then enters a using block on PreventDisposing, delegates to an internal
 * overload of the same name, writes an end trace with that id and returns the result. Overloads
 * that take credentials resolve the acting user with GetUser inside that block. The three callback
 * methods refuse to run unless extensionPoint is ExtensionPoints.None.
 */
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2 {
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers, IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus newStatus) {
            // The id is only written into the start and end trace lines so the pair can be matched
            // in the log. It is not passed to the internal call, so it ties log lines together and
            // nothing else.
            var operationId = System.Guid.NewGuid( );
            // The metric is recorded before any argument check, so calls that later throw
            // ArgumentNullException are still counted under this operation name.
            BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The start trace runs before validation, so every argument is read with
            // null-conditional operators and the line cannot throw. For example, with three
            // cooking items and null separateModifiers, the line reads "cookingItems within 3
            // items separateModifiers within null items". Count() here is the LINQ extension over
            // the read-only list.
            Log.Trace($"Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id }\" cookingItems within { cookingItems?.Count( ).ToString( ) ?? "null" } items separateModifiers within { separateModifiers?.Count( ).ToString( ) ?? "null" } items newStatus=\"{ newStatus }\" ({operationId})");
            // Checks run in a fixed order, so when several arguments are null the exception names
            // the first in this sequence: order, then cookingItems, then separateModifiers.
            if( order == null ) {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if( cookingItems == null ) {
                throw new System.ArgumentNullException( nameof( cookingItems ) );
            }
            if( separateModifiers == null ) {
                throw new System.ArgumentNullException( nameof( separateModifiers ) );
            }
            // The order is resolved to its internal source outside the PreventDisposing block. Any
            // exception raised during resolution leaves the method before that scope is entered.
            var orderService = GetKitchenOrderSource(order);
            using( PreventDisposing( ) ) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                // If the internal call throws, the using block still disposes the scope, but the
                // end trace below is skipped. The log then shows a start line with no matching end
                // for this operation id.
                var operationResult = ChangeKitchenOrderItemsProcessingStatus( orderService, cookingItems, separateModifiers, newStatus );
                Log.Trace($"End method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with {operationResult} ({operationId})");
                return operationResult;
            }
        }

        /// <summary>
        /// Credentials overload. It validates like the overload above, then resolves the acting
        /// user and passes it first to the internal call.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IxteMex.Api.Data.Kitchen.IKitchenOrder order, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers, IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus newStatus, IxteMex.Api.Data.Security.ICredentials credentials) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id }\" cookingItems within { cookingItems?.Count( ).ToString( ) ?? "null" } items separateModifiers within { separateModifiers?.Count( ).ToString( ) ?? "null" } items newStatus=\"{ newStatus }\" ({operationId})");
            // Credentials are checked before the order and item lists. A call with both
            // credentials and order null therefore reports credentials.
            if( credentials == null ) {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if( order == null ) {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if( cookingItems == null ) {
                throw new System.ArgumentNullException( nameof( cookingItems ) );
            }
            if( separateModifiers == null ) {
                throw new System.ArgumentNullException( nameof( separateModifiers ) );
            }
            var orderService = GetKitchenOrderSource(order);
            using( PreventDisposing( ) ) {
                // The user is resolved inside the PreventDisposing block and only after every
                // argument check has passed. Bad arguments are rejected before any credential
                // lookup takes place.
                var user = GetUser( credentials );
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                var operationResult = ChangeKitchenOrderItemsProcessingStatus( user, orderService, cookingItems, separateModifiers, newStatus );
                Log.Trace($"End method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with {operationResult} ({operationId})");
                return operationResult;
            }
        }

        /// <summary>
        /// Overload addressed by kitchen order id rather than order object. A Guid cannot be null,
        /// so only the two item lists are checked. The id, including Guid.Empty, is passed to the
        /// internal call without any check here.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(System.Guid kitchenOrderId, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers, IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus newStatus) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" cookingItems within { cookingItems?.Count( ).ToString( ) ?? "null" } items separateModifiers within { separateModifiers?.Count( ).ToString( ) ?? "null" } items newStatus=\"{ newStatus }\" ({operationId})");
            if( cookingItems == null ) {
                throw new System.ArgumentNullException( nameof( cookingItems ) );
            }
            if( separateModifiers == null ) {
                throw new System.ArgumentNullException( nameof( separateModifiers ) );
            }
            using( PreventDisposing( ) ) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                // There is no order object to resolve, so no source lookup precedes the block. The
                // id goes straight to the internal overload.
                var operationResult = ChangeKitchenOrderItemsProcessingStatus( kitchenOrderId, cookingItems, separateModifiers, newStatus );
                Log.Trace($"End method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with {operationResult} ({operationId})");
                return operationResult;
            }
        }

        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(System.Guid kitchenOrderId, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers, IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus newStatus, IxteMex.Api.Data.Security.ICredentials credentials) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Same start trace as the object overloads, except the raw kitchenOrderId is logged in
            // place of the order's Id.
            Log.Trace($"Start method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" cookingItems within { cookingItems?.Count( ).ToString( ) ?? "null" } items separateModifiers within { separateModifiers?.Count( ).ToString( ) ?? "null" } items newStatus=\"{ newStatus }\" ({operationId})");
            if( credentials == null ) {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if( cookingItems == null ) {
                throw new System.ArgumentNullException( nameof( cookingItems ) );
            }
            if( separateModifiers == null ) {
                throw new System.ArgumentNullException( nameof( separateModifiers ) );
            }
            using( PreventDisposing( ) ) {
                // Unlike the object-based credential overload, the user is the only thing resolved
                // here. The internal call receives the user, the id, both lists and the new
                // status, in that order.
                var user = GetUser( credentials );
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                var operationResult = ChangeKitchenOrderItemsProcessingStatus( user, kitchenOrderId, cookingItems, separateModifiers, newStatus );
                Log.Trace($"End method ChangeKitchenOrderItemsProcessingStatus from plugin “{plugin.Name}” with {operationResult} ({operationId})");
                return operationResult;
            }
        }

        /// <summary>
        /// Returns the kitchen statuses for a restaurant section. The section is required and is
        /// resolved to its internal source before the scope is entered.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Kitchen.KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("GetAvailableKitchenStatuses", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetAvailableKitchenStatuses from plugin “{plugin.Name}” with argument(s) restaurantSection=\"{ restaurantSection?.Id }\" ({operationId})");
            if( restaurantSection == null ) {
                throw new System.ArgumentNullException( nameof( restaurantSection ) );
            }
            // A null section is rejected just above, so this resolution always receives a non-null
            // argument.
            var restaurantSectionService = GetRestaurantSectionSource(restaurantSection);
            using( PreventDisposing( ) ) {
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
                var operationResult = GetAvailableKitchenStatuses( restaurantSectionService );
                // The end trace interpolates the returned list object itself rather than an item
                // count, unlike the list-returning methods further down.
                Log.Trace($"End method GetAvailableKitchenStatuses from plugin “{plugin.Name}” with {operationResult} ({operationId})");
                return operationResult;
            }
        }

        /// <summary>
        /// Opens a personal session on behalf of the user identified by credentials. Role and
        /// target user are optional; credentials are the only required argument.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Security.IRole role, IxteMex.Api.Data.Security.IUser user) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("OpenPersonalSession", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method OpenPersonalSession from plugin “{plugin.Name}” with argument(s) role=\"{ role?.Id }\" user=\"{ user?.Id }\" ({operationId})");
            if( credentials == null ) {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            // A null role or user is passed on as null rather than rejected. Only non-null values
            // are resolved to their internal sources.
            var mRole = role != null ? GetRoleSource(role) : null;
            var mUser = user != null ? GetUserSource(user) : null;
            using( PreventDisposing( ) ) {
                // The user behind the credentials, the session sender, is kept separate from the
                // optional target user. Both reach the internal call, sender first.
                var sessionSenderUser = GetUser( credentials );
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                var operationResult = OpenPersonalSession( sessionSenderUser, mRole, mUser );
                Log.Trace($"End method OpenPersonalSession from plugin “{plugin.Name}” with {operationResult} ({operationId})");
                return operationResult;
            }
        }

        /// <summary>
        /// Closes a personal session. It has the same shape as OpenPersonalSession but takes no
        /// role: credentials are required and the target user may be null.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession(IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Security.IUser user) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("ClosePersonalSession", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method ClosePersonalSession from plugin “{plugin.Name}” with argument(s) user=\"{ user?.Id }\" ({operationId})");
            if( credentials == null ) {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            var mUser = user != null ? GetUserSource(user) : null;
            using( PreventDisposing( ) ) {
                var sessionSenderUser = GetUser( credentials );
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                var operationResult = ClosePersonalSession(sessionSenderUser, mUser );
                Log.Trace($"End method ClosePersonalSession from plugin “{plugin.Name}” with {operationResult} ({operationId})");
                return operationResult;
            }
        }

        /// <summary>
        /// Lists a user's active roles as API objects. The user is required and is resolved to its
        /// internal source before the scope opens.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Security.IRole> IOperationServiceInternal.GetUserRoles(IxteMex.Api.Data.Security.IUser user) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("GetUserRoles", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetUserRoles from plugin “{plugin.Name}” with argument(s) user=\"{ user?.Id }\" ({operationId})");
            if( user == null ) {
                throw new System.ArgumentNullException( nameof( user ) );
            }
            var userSource = GetUserSource(user);
            using( PreventDisposing( ) ) {
                Log.DebugFormat("Plugin “{0}” is calling GetUserRoles operation", plugin.Name);
                // A new projector is created for each call and is used only to convert this call's
                // results.
                var projector = new Data.Projector();
                // ToList forces the projection to run inside the PreventDisposing block. A
                // deferred Select would otherwise be enumerated by the caller after the scope had
                // been disposed.
                var operationResult = userSource.GetActiveRoles( )
                    .Select( e => projector.CreateFrom(e) )
                    .ToList( );
                // Only the item count is logged, so a call with no active roles ends with "0
                // items".
                Log.Trace($"End method GetUserRoles from plugin “{plugin.Name}” with {operationResult.Count} items ({operationId})");
                return operationResult;
            }
        }

        /// <summary>
        /// Unlike the other object arguments in this class, the order root item is handed to the
        /// internal overload as it is, without being resolved to a source first.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IxteMex.Api.Data.Orders.IOrderRootItem orderRootItem) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("GetAllergenGroupsByOrderRootItem", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetAllergenGroupsByOrderRootItem from plugin “{plugin.Name}” with argument(s) orderRootItem=\"{ orderRootItem?.Id }\" ({operationId})");
            if( orderRootItem == null ) {
                throw new System.ArgumentNullException( nameof( orderRootItem ) );
            }
            using( PreventDisposing( ) ) {
                var projector = new Data.Projector();
                // The results are projected and materialized inside the scope, the same way
                // GetUserRoles does it. The returned list is fully built before the scope closes.
                var operationResult = GetAllergenGroupsByOrderRootItem( orderRootItem )
                    .Select( e => projector.CreateFrom(e) )
                    .ToList( );
                Log.Trace($"End method GetAllergenGroupsByOrderRootItem from plugin “{plugin.Name}” with {operationResult.Count} items ({operationId})");
                return operationResult;
            }
        }

        /// <summary>
        /// Only a null array is rejected. An empty array passes validation and is handed to the
        /// internal overload unchanged; the start trace then reports "0 items".
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(System.Guid[] productIds) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("GetAllergenGroupsByProductIds", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method GetAllergenGroupsByProductIds from plugin “{plugin.Name}” with argument(s) productIds within { productIds?.Count( ).ToString( ) ?? "null" } items ({operationId})");
            if( productIds == null ) {
                throw new System.ArgumentNullException( nameof( productIds ) );
            }
            using( PreventDisposing( ) ) {
                var projector = new Data.Projector();
                var operationResult = GetAllergenGroupsByProductIds( productIds )
                    .Select( e => projector.CreateFrom(e) )
                    .ToList( );
                Log.Trace($"End method GetAllergenGroupsByProductIds from plugin “{plugin.Name}” with {operationResult.Count} items ({operationId})");
                return operationResult;
            }
        }

        /// <summary>
        /// Runs a plugin callback against the current order, with an operation service and view
        /// manager. It is allowed only on the default operation service, not on one created for a
        /// notification event handler.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder(IxteMex.Api.RemotingHelpers.IRemotableAction<(IxteMex.Api.Data.Orders.IOrder Order, IxteMex.Api.IOperationService OperationService, IxteMex.Api.UI.IViewManager ViewManager)> callback) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("TryEditCurrentOrder", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method TryEditCurrentOrder from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({operationId})");
            // The null check comes before the extension point check. A null callback therefore
            // raises ArgumentNullException even when the call comes from a notification handler.
            if ( callback == null ) {
                throw new System.ArgumentNullException(nameof(callback));
            }
            // Any extensionPoint value other than None means this instance belongs to a
            // notification handler, and the call is refused with InvalidOperationException before
            // any work is done.
            if( extensionPoint != ExtensionPoints.None ) {
                throw new System.InvalidOperationException( $"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service." );
            }
            using( PreventDisposing( ) ) {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
				// The callback is wrapped by RemotableCallbackHelper.InvokeRemotable and the
				// wrapper is passed to the internal overload. Nothing is returned to the plugin;
				// any effect comes from the callback itself.
				TryEditCurrentOrder( Helpers.RemotableCallbackHelper.InvokeRemotable(callback) );
				Log.Trace($"End method TryEditCurrentOrder from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Runs a plugin callback against the current payment screen. The callback receives the
        /// order, the payment screen context, an operation service and a view manager. It returns a
        /// collection of payment item id and sum pairs.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(IxteMex.Api.RemotingHelpers.IRemotableFunc<(IxteMex.Api.Data.Orders.IOrder Order, IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext PaymentScreenUpdatedContext, IxteMex.Api.IOperationService OperationService, IxteMex.Api.UI.IViewManager ViewManager), System.Collections.Generic.IReadOnlyCollection<(System.Guid PaymentItemId, decimal Sum)>> callback) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("TryEditCurrentPaymentScreen", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method TryEditCurrentPaymentScreen from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({operationId})");
            if ( callback == null ) {
                throw new System.ArgumentNullException(nameof(callback));
            }
            // Same restriction as TryEditCurrentOrder: calls from an operation service tied to a
            // notification handler are rejected.
            if( extensionPoint != ExtensionPoints.None ) {
                throw new System.InvalidOperationException( $"Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service." );
            }
            using( PreventDisposing( ) ) {
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name);
				// The callback's returned pairs are handled by the internal overload. This wrapper
				// only wraps the callback and logs around the call.
				TryEditCurrentPaymentScreen( Helpers.RemotableCallbackHelper.InvokeRemotable(callback) );
				Log.Trace($"End method TryEditCurrentPaymentScreen from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Runs a plugin callback that receives only the view manager. Validation and the extension
        /// point restriction match the other callback methods.
        /// </summary>
        void IOperationServiceInternal.TryExecuteUiOperation(IxteMex.Api.RemotingHelpers.IRemotableAction<IxteMex.Api.UI.IViewManager> callback) {
            var operationId = System.Guid.NewGuid( );
            BrarovoMetrics.RecordWithTags("TryExecuteUiOperation", new System.Collections.Generic.Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace($"Start method TryExecuteUiOperation from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({operationId})");
            if ( callback == null ) {
                throw new System.ArgumentNullException(nameof(callback));
            }
            if( extensionPoint != ExtensionPoints.None ) {
                throw new System.InvalidOperationException( $"Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service." );
            }
            using( PreventDisposing( ) ) {
                Log.DebugFormat("Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name);
				// As with the other callback methods, an exception from the internal call skips
				// the end trace but still disposes the PreventDisposing scope.
				TryExecuteUiOperation( Helpers.RemotableCallbackHelper.InvokeRemotable(callback) );
				Log.Trace($"End method TryExecuteUiOperation from plugin “{plugin.Name}” ({operationId})");
            }
        }
    }
}
