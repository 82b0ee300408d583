/*
 * Explicit implementations of IOperationServiceInternal that plugins call through remoting
 * proxies. Each one is a thin gate in front of a same-named overload that takes server-side types.
 * A typical call rejects null required arguments, then checks licence flags or the current
 * extensionPoint, and then maps API objects to server objects through the Get...Source helpers.
 * Only then does it enter the PreventDisposing scope, where credentials are resolved to a user and
 * the work is delegated. Results are rebuilt for the plugin through a new Projector, and buttons,
 * status bar entries and rounding handlers are recorded as plugin resources before being returned
 * wrapped in RemotableDisposable.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMexApiV8::IxteMex.Api.OperationContexts;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
        #region IOperationServiceInternal
        /// <summary>
        /// Reverses items of already closed orders. Five arguments must be non-null, while
        /// orderType, chequeAdditionalInfo, taxationSystem and organizationDetailsInfo may be
        /// omitted. Arguments are checked before the licence, so a null argument throws
        /// ArgumentNullException even for an unlicensed plugin.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (items == null)
                throw new ArgumentNullException("items");
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            if (removalType == null)
                throw new ArgumentNullException("removalType");
            if (restaurantSection == null)
                throw new ArgumentNullException("restaurantSection");
            // Bitwise test of the plugin's licence flags: the call proceeds only if the
            // StornoCashDocument bit is set. For example, with flags lacking that bit the AND
            // gives 0 and a LicenseRestrictionException is thrown before any lookup or logging.
            if((plugin.AllowedOperations & AllowedOperations.StornoCashDocument) == 0)
                throw new Exceptions.LicenseRestrictionException( "Method “StornoPastOrderItems” isn't licensed." );
            // API objects are mapped to their server-side counterparts before the PreventDisposing
            // scope is entered, so a failed mapping throws without taking that scope.
            var paymentTypeSource = GetPaymentTypeSource( paymentType );
            var removalTypeSource = GetRemovalTypeSource( removalType );
            var restaurantSectionSource = GetRestaurantSectionSource( restaurantSection );
            // The order type is optional: a null argument becomes a null server-side order type
            // and is passed on as such instead of being mapped.
            Brarovo.CashServer.Services.Data.IOrderType orderTypeSource = orderType != null? GetOrderTypeSource( orderType ) : null;

            using( PreventDisposing() )
            {
                // Credentials are resolved to a user inside the scope, so the lookup and the
                // operation it authorises both run while the scope is held.
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name );
                StornoPastOrderItems( user, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo );
            }
        }

        /// <summary>
        /// Offers the removal types usable with StornoPastOrderItems. Each server object is
        /// projected into an API object, and ToList materialises the sequence before the scope
        /// ends, so the projection does not run lazily after the using block.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
        {
            using( PreventDisposing() )
            {
                var projector = new Projector();
                return GetRemovalTypesToStornoPastOrderItems().Select( e => projector.CreateFrom( e ) ).ToList();
            }
        }

        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
        {
            using( PreventDisposing() )
            {
                var projector = new Projector();
                return GetPaymentTypesToStornoPastOrderItems().Select( e => projector.CreateFrom( e ) ).ToList();
            }
        }

        /// <summary>
        /// Returns the taxation system values unchanged, because they are plain values rather than
        /// objects needing projection.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            using( PreventDisposing() )
            {
                return GetTaxationSystemsToStornoPastOrderItems();
            }
        }

        /// <summary>
        /// Starts a service item of an order. StartService and StopService are the only calls here
        /// that accept a non-None extensionPoint, and only one that includes the CreatingData flag.
        /// </summary>
        void IOperationServiceInternal.StartService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if ( order == null )
                throw new ArgumentNullException( "order" );
            if ( service == null )
                throw new ArgumentNullException( "service" );
            // Allowed when no extension point is set, or when the handler's extension point
            // contains CreatingData among other flags. For example, a handler whose point lacks
            // CreatingData is rejected with InvalidOperationException.
            if( extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag( ExtensionPoints.CreatingData ) )
                throw new InvalidOperationException( string.Format( "Method “StartService” cannot be called using operation service of {0} event handler.", extensionPoint ) );

            // Only the order is mapped to its server-side form; the service item is passed on as
            // the plugin gave it.
            var ordserSource = GetOrderSource( order );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                StartService( user, ordserSource, service );
            }
        }

        /// <summary>
        /// Mirrors StartService, with the same argument and extension point checks, but delegates
        /// to StopService.
        /// </summary>
        void IOperationServiceInternal.StopService(IOrder order, IOrderServiceItem service, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if ( order == null )
                throw new ArgumentNullException( "order" );
            if ( service == null )
                throw new ArgumentNullException( "service" );
            if( extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag( ExtensionPoints.CreatingData ) )
                throw new InvalidOperationException( string.Format( "Method “StopService” cannot be called using operation service of {0} event handler.", extensionPoint ) );

            var ordserSource = GetOrderSource( order );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                StopService( user, ordserSource, service );
            }
        }

        /// <summary>
        /// Takes no arguments and returns the raw byte array produced by the overload, logging the
        /// plugin name first.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name );
                return GetOrganizationFingerprint();
            }
        }

        /// <summary>
        /// Moves kitchen order items to newStatus. Both lists must be non-null but may be empty,
        /// and the bool result of the overload is returned to the plugin as is.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            if (cookingItems == null)
                throw new ArgumentNullException("cookingItems");
            if ( separateModifiers == null )
                throw new ArgumentNullException( "separateModifiers" );

            var kitchenOrderSource = GetKitchenOrderSource(order);
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name );
                return ChangeKitchenOrderItemsProcessingStatus(kitchenOrderSource, cookingItems, separateModifiers, newStatus);
            }
        }

        /// <summary>
        /// Lists the kitchen statuses available for one restaurant section, which must be given and
        /// is mapped to its server-side form first.
        /// </summary>
        IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null)
                throw new ArgumentNullException("restaurantSection");

            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name );
                return GetAvailableKitchenStatuses( restaurantSectionSource );
            }
        }

        /// <summary>
        /// The credentials identify who performs the action. Role and user are optional: a null one
        /// is passed on as null, and a non-null one is mapped to its server-side form before the
        /// scope is entered.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            var roleSource = role != null ? GetRoleSource( role ) : null;
            var userSource = user != null ? GetUserSource( user ) : null;

            using( PreventDisposing() )
            {
                var credentialsUser = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name );
                return OpenPersonalSession( credentialsUser, roleSource, userSource );
            }
        }

        /// <summary>
        /// Counterpart of OpenPersonalSession with an optional user and no role, returning the
        /// overload's bool result.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            var userSource = user != null ? GetUserSource( user ) : null;

            using( PreventDisposing() )
            {
                var credentialsUser = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name );
                return ClosePersonalSession( credentialsUser, userSource );
            }
        }

        /// <summary>
        /// Reads the user's roles straight from the server-side user's GetActiveRoles and projects
        /// each into an API role. The list is built before the scope is left.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles( IUser user )
        {
            if( user == null )
                throw new ArgumentNullException( "user" );
            var userSource = GetUserSource( user );

            using( PreventDisposing() )
            {
                var projector = new Projector();
                return userSource.GetActiveRoles().Select( e => projector.CreateFrom( e ) ).ToList();
            }
        }

        /// <summary>
        /// The root item is handed over without a server-side mapping; only the returned allergen
        /// groups are projected.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem)
        {
            if (orderRootItem == null)
                throw new ArgumentNullException("orderRootItem");

            using( PreventDisposing() )
            {
                var projector = new Projector();
                return GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// The id array must be non-null; duplicate or empty contents are passed on to the overload
        /// unchanged.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            if ( productIds == null )
                throw new ArgumentNullException( "productIds" );

            using( PreventDisposing() )
            {
                var projector = new Projector();
                return GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Hands the current order to a plugin callback for editing. It is rejected for any
        /// operation service bound to an extension point, so only the default operation service may
        /// call it.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder( RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> callback )
        {
            if( callback == null )
                throw new ArgumentNullException( "callback" );
            // The extensionPoint argument is passed to string.Format, but the message has no
            // placeholder, so the point does not appear in the text.
            if( extensionPoint != ExtensionPoints.None )
                throw new InvalidOperationException( string.Format( "Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint ) );

            // The try/finally releases the scope exactly like a using block would, including when
            // TryEditCurrentOrder throws.
            var @lock = PreventDisposing();
            try
            {
                Log.DebugFormat( "Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name );
                TryEditCurrentOrder( callback );
            }
            finally
            {
                @lock.Dispose();
            }
        }

        /// <summary>
        /// Same guard as TryEditCurrentOrder. The callback returns a collection of (Guid, decimal)
        /// pairs for the payment screen.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentPaymentScreen(RemotableFunc<ValueTuple<IOrder, IPaymentScreenUpdatedContext, IViewManager>, IReadOnlyCollection<ValueTuple<Guid, decimal>>> callback)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException( string.Format( "Method “TryEditCurrentPaymentScreen” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint ) );

            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling TryEditCurrentPaymentScreen operation", plugin.Name );
                TryEditCurrentPaymentScreen(callback);
            }
        }

        /// <summary>
        /// Runs a plugin callback with the view manager, and is limited to the default operation
        /// service like the other UI entry points.
        /// </summary>
        void IOperationServiceInternal.TryExecuteUiOperation( RemotableAction<IViewManager> callback )
        {
            if( callback == null )
                throw new ArgumentNullException( "callback" );
            if( extensionPoint != ExtensionPoints.None )
                throw new InvalidOperationException( string.Format( "Method “TryExecuteUiOperation” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint ) );

            var @lock = PreventDisposing();
            try
            {
                Log.DebugFormat( "Plugin “{0}” is calling TryExecuteUiOperation operation", plugin.Name );
                TryExecuteUiOperation(callback);
            }
            finally
            {
                @lock.Dispose();
            }
        }

        /// <summary>
        /// Returns the configured server URL as text. It is restricted to the default operation
        /// service even though it only reads configuration.
        /// </summary>
        string IOperationServiceInternal.GetServerUrl()
        {
            if( extensionPoint != ExtensionPoints.None )
                throw new InvalidOperationException( string.Format( "Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint ) );

            using( PreventDisposing() )
                return Services.Config.CashServerConfig.ServerUrl.ToString();
        }

        /// <summary>
        /// Phone and message are required, and orderNumber is passed through untouched. The
        /// delivery order is mapped to its server-side form before the scope is taken.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms( string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder )
        {
            if( phone == null )
                throw new ArgumentNullException( "phone" );
            if( message == null )
                throw new ArgumentNullException( "message" );
            if( extensionPoint != ExtensionPoints.None )
                throw new InvalidOperationException( string.Format( "Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint ) );

            var deliveryOrderSource = GetDeliveryOrderSource( deliveryOrder );

            using( PreventDisposing() )
                return SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
        }

        /// <summary>
        /// Creates a kitchen order from a DTO on behalf of the user resolved from the credentials,
        /// and returns the Guid produced by the overload.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if ( kitchenOrder == null )
                throw new ArgumentNullException( "kitchenOrder" );
            if( extensionPoint != ExtensionPoints.None )
                throw new InvalidOperationException( string.Format( "Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint ) );

            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                return CreateKitchenOrder(user, kitchenOrder);
            }
        }

        /// <summary>
        /// Maps the kitchen order and delegates deletion of its items. Like the other
        /// default-service-only calls, it throws when extensionPoint is set.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems( IKitchenOrder kitchenOrder )
        {
            if( kitchenOrder == null )
                throw new ArgumentNullException( "kitchenOrder" );
            if( extensionPoint != ExtensionPoints.None )
                throw new InvalidOperationException( string.Format( "Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint ) );

            var kitchenOrderSource = GetKitchenOrderSource( kitchenOrder );

            using( PreventDisposing() )
                DeleteKitchenOrderItems( kitchenOrderSource );
        }

        /// <summary>
        /// Projects the server's current user into an API user with a one-off Projector.
        /// </summary>
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            using( PreventDisposing() )
                return new Projector().CreateFrom( GetCurrentUser() );
        }

        /// <summary>
        /// The user is mapped before the scope is taken, and the resulting role is projected back
        /// for the plugin.
        /// </summary>
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole( IUser user )
        {
            if( user == null )
                throw new ArgumentNullException( "user" );

            var userSource = GetUserSource( user );

            using( PreventDisposing() )
                return new Projector().CreateFrom( GetStrictAccordanceToScheduleUserRole( userSource ) );
        }

        /// <summary>
        /// Checks a single permission code for a user. The role is optional and stays null when
        /// omitted; the user and the code are required.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, String permissionCode, IRole role)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (permissionCode == null)
                throw new ArgumentNullException("permissionCode");

            var userSource = GetUserSource( user );
            var roleSource = role != null ? GetRoleSource( role ) : null;

            using( PreventDisposing() )
                return CheckPermission( userSource, permissionCode, roleSource );
        }

        /// <summary>
        /// Multi-code form of CheckPermission. checkMode is forwarded without validation, and a
        /// non-null but empty array is passed on as is.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(IUser user, String[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (permissionCodes == null)
                throw new ArgumentNullException("permissionCodes");

            var userSource = GetUserSource( user );
            var roleSource = role != null ? GetRoleSource( role ) : null;

            using( PreventDisposing() )
                return CheckPermissions( userSource, permissionCodes, checkMode, roleSource );
        }

        /// <summary>
        /// Adds a plugins-menu button. The button is recorded as a plugin resource, and the plugin
        /// receives a RemotableDisposable wrapping the same object, so the plugin can remove it
        /// itself or the plugin's resources can release it.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(String caption, RemotableAction<ValueTuple<IViewManager, IReceiptPrinter>> callback)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            var @lock = PreventDisposing();
            try
            {
                var button = AddButtonToPluginsMenu( caption, callback );
                // Recorded before the wrapper is created, so the button is tracked by the plugin
                // even if building the wrapper fails.
                plugin.AddResource( button );
                return new Extensions.RemotableDisposable( button );
            }
            finally
            {
                @lock.Dispose();
            }
        }

        /// <summary>
        /// Same registration pattern as the plugins-menu button; iconGeometry is optional and is
        /// not checked.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen( string caption, RemotableAction<ValueTuple<IViewManager, IOrder, ICashRegisterInfo>> callback, string iconGeometry )
        {
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            var @lock = PreventDisposing();
            try
            {
                var button = AddButtonToClosedOrderScreen( caption, callback, iconGeometry );
                plugin.AddResource( button );
                return new Extensions.RemotableDisposable( button );
            }
            finally
            {
                @lock.Dispose();
            }
        }

        /// <summary>
        /// Same pattern for the products return screen; the callback receives a Guid instead of an
        /// order.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen( String caption, RemotableAction<ValueTuple<IViewManager, Guid, ICashRegisterInfo>> callback )
        {
            if( caption == null )
                throw new ArgumentNullException( "caption" );
            if( callback == null )
                throw new ArgumentNullException( "callback" );

            var @lock = PreventDisposing();
            try
            {
                var button = AddButtonToProductsReturnScreen( caption, callback );
                plugin.AddResource( button );
                return new Extensions.RemotableDisposable( button );
            }
            finally
            {
                @lock.Dispose();
            }
        }

        /// <summary>
        /// Same pattern for the order edit screen, whose callback also receives an
        /// IOperationService to act on the order.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> callback, string iconGeometry)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            var @lock = PreventDisposing();
            try
            {
                var button = AddButtonToOrderEditScreen( caption, callback, iconGeometry );
                plugin.AddResource( button );
                return new Extensions.RemotableDisposable( button );
            }
            finally
            {
                @lock.Dispose();
            }
        }

        /// <summary>
        /// Returns the button id together with its disposable. The plugin keeps the id to call
        /// UpdatePaymentScreenButtonState later.
        /// </summary>
        ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager, ValueTuple<Guid, String, Boolean, String>>> callback, string iconGeometry)
        {
            if (caption == null)
                throw new ArgumentNullException("caption");
            if (callback == null)
                throw new ArgumentNullException("callback");

            var @lock = PreventDisposing();
            try
            {
                var id_button = AddButtonToPaymentScreen( caption, isChecked, isEnabled, callback, iconGeometry );
                // Only the disposable part of the returned pair becomes a plugin resource; the id
                // is just copied into the result tuple.
                plugin.AddResource( id_button.Item2 );
                return new ValueTuple<Guid, IDisposable>( id_button.Item1, new Extensions.RemotableDisposable( id_button.Item2 ) );
            }
            finally
            {
                @lock.Dispose();
            }
        }

        /// <summary>
        /// Null caption, isChecked, isEnabled or iconGeometry are forwarded as is. The id comes
        /// from AddButtonToPaymentScreen.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name );
                UpdatePaymentScreenButtonState( buttonId, caption, isChecked, isEnabled, iconGeometry );
            }
        }

        /// <summary>
        /// rank and widthRate are forwarded unchecked. The placeholder is tracked as a plugin
        /// resource and also returned wrapped in RemotableDisposable.
        /// </summary>
        IDisposable IOperationServiceInternal.AddStatusBarInfo(String text, bool isError, Byte rank, double widthRate)
        {
            if( text == null )
                throw new ArgumentNullException( "text" );

            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name );
                var placeholder = AddStatusBarInfo( text, isError, rank, widthRate );
                plugin.AddResource( placeholder );
                return new Extensions.RemotableDisposable( placeholder );
            }
        }

        /// <summary>
        /// Registers a rounding callback that maps an order to a decimal. The returned handle is
        /// tracked by the plugin, and disposing the wrapper given to the plugin acts on that
        /// handle.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(RemotableFunc<IOrder, decimal> callback)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");

            var @lock = PreventDisposing();
            try
            {
                Log.DebugFormat( "Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name );
                var id = RegisterCustomRoundingHandler( callback );
                plugin.AddResource( id );
                return new Extensions.RemotableDisposable( id );
            }
            finally
            {
                @lock.Dispose();
            }
        }
        #endregion
    }
}
