/*
 * Explicit implementations of the V6 plugin operation interface, covering orders, preliminary
 * orders, discount cards, order clients, donations, cafe sessions and printers. Most methods
 * follow the same sequence. They reject null arguments, then check a license bit on the plugin and
 * whether this instance serves an extension-point handler. Next they resolve V6 API objects to
 * internal counterparts through the Get…Source helpers. Finally, inside a PreventDisposing scope,
 * they resolve the user from credentials, log the call, delegate to the internal overload of the
 * same name (or to PrinterService) and map internal results back to V6 data with a Data.Projector.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Linq;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        /// <summary>
        /// Both arguments must be non-null. They are resolved to internal counterparts before the
        /// guarded scope is entered, so a failed lookup throws without ever taking the
        /// PreventDisposing token. The bool comes straight from the internal overload and needs no
        /// projection.
        /// </summary>
        bool IOperationService.CanProductBePaidWithPaymentType( IxteMexApiV6::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType paymentType )
        {
            if ( null == product )
            {
                throw new System.ArgumentNullException( nameof( product ) );
            }
            if ( null == paymentType )
            {
                throw new System.ArgumentNullException( nameof( paymentType ) );
            }
            var productSource = GetProductSource( product );
            var paymentTypeSource = GetPaymentTypeSource( paymentType );
            // The token from PreventDisposing is held only while the internal call runs. The using
            // block releases it even when that call throws.
            using( PreventDisposing() )
            {
                return CanProductBePaidWithPaymentType( productSource, paymentTypeSource );
            }
        }


        /// <summary>
        /// Deletion is refused whenever extensionPoint is anything other than None. The exception
        /// text directs callers to the default operation service instead of the one handed to a
        /// notification handler. Checks run in a fixed order: nulls, then extension point, then
        /// order lookup, then user lookup.
        /// </summary>
        void IOperationService.DeleteOrder( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder order )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service." );
            }
            // The order is resolved before the scope. An unknown order therefore fails before
            // credentials are checked or anything is logged.
            var orderSource = GetOrderSource( order );
            using( PreventDisposing() )
            {
                // The user is resolved inside the scope and before the log line. Bad credentials
                // throw before the debug message is written and before the internal delete runs.
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling DeleteOrder operation", plugin.Name );
                DeleteOrder( user, orderSource );
            }
        }


        /// <summary>
        /// Only credentials and reserve are checked. The reason is forwarded to the internal
        /// CancelReserve exactly as given, under the same extension-point restriction as
        /// DeleteOrder.
        /// </summary>
        void IOperationService.CancelReserve( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV6::IxteMex.Api.Data.Brd.IReserve reserve,
            IxteMexApiV6::IxteMex.Api.Data.Brd.ReserveCancelReason reason )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( null == reserve )
            {
                throw new System.ArgumentNullException( nameof( reserve ) );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service." );
            }
            // Resolving the reserve ahead of the guarded scope means a lookup failure leaves no
            // log entry.
            var reserveSource = GetReserveSource( reserve );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling CancelReserve operation", plugin.Name );
                CancelReserve( user, reserveSource, reason );
            }
        }


        /// <summary>
        /// This is a read-only query. It has no arguments, no extension-point guard and no logging,
        /// and only wraps the internal call in the disposal guard.
        /// </summary>
        bool IOperationService.IsAllCafeSessionsOpen()
        {
            using( PreventDisposing() )
            {
                return IsAllCafeSessionsOpen();
            }
        }


        /// <summary>
        /// Like IsAllCafeSessionsOpen, this is a bare guarded pass-through of the internal answer.
        /// </summary>
        bool IOperationService.IsMultiCashRegisterConfiguration()
        {
            using( PreventDisposing() )
            {
                return IsMultiCashRegisterConfiguration();
            }
        }


        /// <summary>
        /// The nested lists come back exactly as the internal overload builds them. Unlike the
        /// preliminary-order readers, no Projector is applied here.
        /// </summary>
        System.Collections.Generic.IReadOnlyList< System.Collections.Generic.IReadOnlyList< IxteMexApiV6::IxteMex.Api.Data.Orders.IOrderCookingItem > >
            IOperationService.GetOrderItemProductGroups( IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder order )
        {
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            var orderSource = GetOrderSource( order );
            using( PreventDisposing() )
            {
                return GetOrderItemProductGroups( orderSource );
            }
        }


        /// <summary>
        /// One Projector is shared across the whole list. ToList is essential: Select is lazy, so
        /// without it the projection would run only when the caller enumerates, after the using
        /// block has released the guard. With three internal orders, three projected items are
        /// built inside the scope, in the same order.
        /// </summary>
        System.Collections.Generic.IReadOnlyList< IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder >
            IOperationService.GetPreliminaryOrders()
        {
            using( PreventDisposing() )
            {
                var projector = new Data.Projector();
                return GetPreliminaryOrders().Select( e => projector.CreateFrom( e ) ).ToList();
            }
        }


        /// <summary>
        /// A fresh Projector maps the single internal result. This method differs from
        /// TryGetPreliminaryOrderById only in which internal lookup it calls.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationService.GetPreliminaryOrderById( System.Guid id )
        {
            using( PreventDisposing() )
            {
                return new Data.Projector().CreateFrom( GetPreliminaryOrderById( id ) );
            }
        }


        /// <summary>
        /// Whatever the internal Try lookup returns is passed directly to CreateFrom. The outcome
        /// for a missing id therefore depends on those two methods, not on this one.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationService.TryGetPreliminaryOrderById( System.Guid id )
        {
            using( PreventDisposing() )
            {
                return new Data.Projector().CreateFrom( TryGetPreliminaryOrderById( id ) );
            }
        }


        /// <summary>
        /// Only products is required. The number and originName arguments are forwarded as given,
        /// null included, and there is no extension-point guard. The call is logged before the
        /// internal create, and the created order is projected back to V6 data.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationService.CreatePreliminaryOrder( string number,
            string originName,
            System.Collections.Generic.IReadOnlyList< IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct > products )
        {
            if ( null == products )
            {
                throw new System.ArgumentNullException( nameof( products ) );
            }
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name );
                return new Data.Projector().CreateFrom( CreatePreliminaryOrder( number, originName, products ) );
            }
        }


        /// <summary>
        /// Preliminary orders go through GetPreliminaryOrderSource rather than GetOrderSource.
        /// Passing a regular order's V6 object here would reach a different lookup.
        /// </summary>
        void IOperationService.DeletePreliminaryOrder( IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order )
        {
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            var orderSource = GetPreliminaryOrderSource( order );
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name );
                DeletePreliminaryOrder( orderSource );
            }
        }


        /// <summary>
        /// The order and the new product list must be non-null. The newNumber and newOriginName
        /// arguments are forwarded unchecked, and no credentials or user are involved.
        /// </summary>
        void IOperationService.ChangePreliminaryOrder( IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order,
            string newNumber,
            string newOriginName,
            System.Collections.Generic.IReadOnlyList< IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct > newProducts )
        {
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if ( null == newProducts )
            {
                throw new System.ArgumentNullException( nameof( newProducts ) );
            }
            var orderSource = GetPreliminaryOrderSource( order );
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name );
                ChangePreliminaryOrder( orderSource, newNumber, newOriginName, newProducts );
            }
        }


        /// <summary>
        /// Logging happens before the internal call, so the debug line appears even if enabling the
        /// screen then fails.
        /// </summary>
        void IOperationService.EnablePreliminaryOrdersScreen()
        {
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name );
                EnablePreliminaryOrdersScreen();
            }
        }


        /// <summary>
        /// The card number is required, but an empty string is not rejected here. The internal
        /// search result is projected with a new Projector and returned.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountCard IOperationService.SearchDiscountCardByNumber( string cardNumber )
        {
            if ( null == cardNumber )
            {
                throw new System.ArgumentNullException( nameof( cardNumber ) );
            }
            using( PreventDisposing() )
            {
                return new Data.Projector().CreateFrom( SearchDiscountCardByNumber( cardNumber ) );
            }
        }


        /// <summary>
        /// The cardNumber and ownerName arguments are required. The price category and discount
        /// type are optional: a null one stays null, and a non-null one is resolved. For example, a
        /// null priceCategory with a given discount type reaches the internal method as (number,
        /// owner, null, resolved type). Creation is refused from any extension point.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountCard IOperationService.CreateDiscountCard( string cardNumber,
            string ownerName,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IPriceCategory priceCategory,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountType discountType )
        {
            if ( null == cardNumber )
            {
                throw new System.ArgumentNullException( nameof( cardNumber ) );
            }
            if ( null == ownerName )
            {
                throw new System.ArgumentNullException( nameof( ownerName ) );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service." );
            }
            // Resolution runs only for non-null values, so the Get…Source helpers never see null.
            var priceCategorySource = ( priceCategory != null ) ? GetPriceCategorySource( priceCategory ) : null;
            var discountTypeSource = ( discountType != null ) ? GetDiscountTypeSource( discountType ) : null;
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name );
                return new Data.Projector().CreateFrom( CreateDiscountCard( cardNumber, ownerName, priceCategorySource, discountTypeSource ) );
            }
        }


        /// <summary>
        /// This follows the same rules as CreateDiscountCard, plus an id that is forwarded without
        /// validation. The updated card returned by the internal call is projected and returned.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountCard IOperationService.UpdateDiscountCard( System.Guid id,
            string cardNumber,
            string ownerName,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IPriceCategory priceCategory,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountType cardDiscountType )
        {
            if ( null == cardNumber )
            {
                throw new System.ArgumentNullException( nameof( cardNumber ) );
            }
            if ( null == ownerName )
            {
                throw new System.ArgumentNullException( nameof( ownerName ) );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service." );
            }
            // The optional arguments are resolved the same way as in CreateDiscountCard, with null
            // passed through as null.
            var priceCategorySource = ( priceCategory != null ) ? GetPriceCategorySource( priceCategory ) : null;
            var cardDiscountTypeSource = ( cardDiscountType != null ) ? GetDiscountTypeSource( cardDiscountType ) : null;
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name );
                return new Data.Projector().CreateFrom( UpdateDiscountCard( id, cardNumber, ownerName, priceCategorySource, cardDiscountTypeSource ) );
            }
        }


        /// <summary>
        /// All three arguments are required. Unlike DeleteOrder, this has no extension-point guard,
        /// so it also works from handler services. The internal bool is returned unchanged.
        /// </summary>
        bool IOperationService.AddClientToOrder( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder order,
            IxteMexApiV6::IxteMex.Api.Data.Brd.IClient client )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if ( null == client )
            {
                throw new System.ArgumentNullException( nameof( client ) );
            }
            // The order and client are both resolved before the scope. Either lookup failing stops
            // the call before the user check.
            var orderSource = GetOrderSource( order );
            var clientSource = GetClientSource( client );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling AddClientToOrder operation", plugin.Name );
                return AddClientToOrder( user, orderSource, clientSource );
            }
        }


        /// <summary>
        /// This mirrors AddClientToOrder in its checks, resolution order and pass-through of the
        /// internal bool.
        /// </summary>
        bool IOperationService.RemoveOrderClient( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder order,
            IxteMexApiV6::IxteMex.Api.Data.Brd.IClient client )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if ( null == client )
            {
                throw new System.ArgumentNullException( nameof( client ) );
            }
            var orderSource = GetOrderSource( order );
            var clientSource = GetClientSource( client );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name );
                return RemoveOrderClient( user, orderSource, clientSource );
            }
        }


        /// <summary>
        /// The processor is passed as received, with no source lookup. The projected list is built
        /// in full inside the guard by ToList, for the same reason as in GetPreliminaryOrders.
        /// </summary>
        System.Collections.Generic.IReadOnlyList< IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType >
            IOperationService.GetActivePaymentTypes( IExternalPaymentProcessor processor )
        {
            if ( null == processor )
            {
                throw new System.ArgumentNullException( nameof( processor ) );
            }
            using( PreventDisposing() )
            {
                var projector = new Data.Projector();
                return GetActivePaymentTypes( processor ).Select( e => projector.CreateFrom( e ) ).ToList();
            }
        }


        /// <summary>
        /// Only the order is resolved to its internal form. DiscountItem reaches the internal
        /// overload exactly as received, and the settings come back unprojected.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings IOperationService.GetSelectiveDiscountItemSettings(
            IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder Order, IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountItem DiscountItem )
        {
            if ( null == Order )
            {
                throw new System.ArgumentNullException( nameof( Order ) );
            }
            if ( null == DiscountItem )
            {
                throw new System.ArgumentNullException( nameof( DiscountItem ) );
            }
            var OrderSource = GetOrderSource( Order );
            using( PreventDisposing() )
            {
                return GetSelectiveDiscountItemSettings( OrderSource, DiscountItem );
            }
        }


        /// <summary>
        /// Each applied discount is mapped by one shared Projector. The list is materialised before
        /// the guard is released.
        /// </summary>
        System.Collections.Generic.IReadOnlyList< IxteMexApiV6::IxteMex.Api.Data.Orders.IAppliedDiscountItem >
            IOperationService.GetOrderAppliedDiscounts( IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder Order )
        {
            if ( null == Order )
            {
                throw new System.ArgumentNullException( nameof( Order ) );
            }
            var OrderSource = GetOrderSource( Order );
            using( PreventDisposing() )
            {
                var projector = new Data.Projector();
                return GetOrderAppliedDiscounts( OrderSource ).Select(
                                                                  e => projector.CreateFrom( e ) )
                                                              .ToList();
            }
        }


        /// <summary>
        /// The phone must be non-null, while an empty string is forwarded. The internal Try result
        /// is handed to CreateFrom as is.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Brd.IClient IOperationService.TryGetClientByPhone( string phone )
        {
            if ( null == phone )
            {
                throw new System.ArgumentNullException( nameof( phone ) );
            }
            using( PreventDisposing() )
            {
                return new Data.Projector().CreateFrom( TryGetClientByPhone( phone ) );
            }
        }


        /// <summary>
        /// Checks run in this order: the three required arguments, then the license, then the
        /// extension point. A plugin without payment rights therefore gets
        /// LicenseRestrictionException even when it calls from a handler. The chequeAdditionalInfo
        /// and paymentItem arguments are forwarded without conversion.
        /// </summary>
        void IOperationService.ProcessPrepay( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder order,
            IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem paymentItem,
            IxteMexApiV6::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if ( null == paymentItem )
            {
                throw new System.ArgumentNullException( nameof( paymentItem ) );
            }
            // AllowedOperations is a flag set. ANDing it with PaymentExecuting yields zero exactly
            // when that bit is absent, and the method is then refused before any lookup.
            if ( ( plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting ) == 0 )
            {
                throw new IxteMexApiV6::IxteMex.Api.Exceptions.LicenseRestrictionException( "Method “ProcessPrepay” isn't licensed." );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service." );
            }
            var orderSource = GetOrderSource( order );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling ProcessPrepay operation", plugin.Name );
                ProcessPrepay( user, orderSource, paymentItem, chequeAdditionalInfo );
            }
        }


        /// <summary>
        /// The credentials, order, donation type and payment type are required. The additionalData,
        /// isProcessed and donationSum arguments are forwarded unchecked, so no sign or range check
        /// on the sum happens here. Three lookups (order, donation type, payment type) run before
        /// the guarded scope.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem IOperationService.AddDonation( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder order,
            IxteMexApiV6::IxteMex.Api.Data.Payments.IDonationType donationType,
            IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType paymentType,
            IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData,
            bool isProcessed, decimal donationSum )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if ( null == donationType )
            {
                throw new System.ArgumentNullException( nameof( donationType ) );
            }
            if ( null == paymentType )
            {
                throw new System.ArgumentNullException( nameof( paymentType ) );
            }
            if ( ( plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting ) == 0 )
            {
                throw new IxteMexApiV6::IxteMex.Api.Exceptions.LicenseRestrictionException( "Method “AddDonation” isn't licensed." );
            }
            // Unlike the other mutating calls, this guard also admits handlers whose extension
            // point includes the ProcessPayment bit. With extensionPoint = ProcessPayment, the AND
            // with ProcessPayment is non-None, so the condition is false and the call proceeds. A
            // non-None value lacking that bit throws, and the message names the value.
            if ( extensionPoint != ExtensionPoints.None && ( extensionPoint & ExtensionPoints.ProcessPayment ) == ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler." );
            }
            var orderSource = GetOrderSource( order );
            var donationTypeSource = GetDonationTypeSource( donationType );
            var paymentTypeSource = GetPaymentTypeSource( paymentType );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling AddDonation operation", plugin.Name );
                // The new payment item is projected together with the resolved order, so the V6
                // result is built with its owning order available.
                return new Data.Projector().CreateFrom(
                    AddDonation( user, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum ),
                    orderSource );
            }
        }


        /// <summary>
        /// DeleteDonation has the same license requirement as AddDonation, but a stricter guard:
        /// any non-None extension point is refused, including ProcessPayment. The paymentItem is
        /// passed through unconverted.
        /// </summary>
        void IOperationService.DeleteDonation( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder order,
            IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem paymentItem )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if ( null == paymentItem )
            {
                throw new System.ArgumentNullException( nameof( paymentItem ) );
            }
            if ( ( plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting ) == 0 )
            {
                throw new IxteMexApiV6::IxteMex.Api.Exceptions.LicenseRestrictionException( "Method “DeleteDonation” isn't licensed." );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service." );
            }
            var orderSource = GetOrderSource( order );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling DeleteDonation operation", plugin.Name );
                DeleteDonation( user, orderSource, paymentItem );
            }
        }


        /// <summary>
        /// This has the same checks and flow as DeleteOrder, but delegates to the internal variant
        /// with the matching name.
        /// </summary>
        void IOperationService.DeleteOrderAndHideItemsFromOlap( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder order )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( null == order )
            {
                throw new System.ArgumentNullException( nameof( order ) );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service." );
            }
            var orderSource = GetOrderSource( order );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name );
                DeleteOrderAndHideItemsFromOlap( user, orderSource );
            }
        }


        /// <summary>
        /// The delivery and cancel cause are required and resolved through their own dedicated
        /// lookups. Both are resolved before the user is checked.
        /// </summary>
        void IOperationService.CancelNewDeliveryAndHideItemsFromOlap( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV6::IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMexApiV6::IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( null == delivery )
            {
                throw new System.ArgumentNullException( nameof( delivery ) );
            }
            if ( null == cancelCause )
            {
                throw new System.ArgumentNullException( nameof( cancelCause ) );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service." );
            }
            var deliverySource = GetDeliveryOrderSource( delivery );
            var cancelCauseSource = GetDeliveryCancelCauseSource( cancelCause );
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name );
                CancelNewDeliveryAndHideItemsFromOlap( user, deliverySource, cancelCauseSource );
            }
        }


        /// <summary>
        /// Opening a session is gated by the same PaymentExecuting license bit as the payment
        /// calls, checked before the extension-point guard.
        /// </summary>
        void IOperationService.OpenCafeSession( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( ( plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting ) == 0 )
            {
                throw new IxteMexApiV6::IxteMex.Api.Exceptions.LicenseRestrictionException( "Method “OpenCafeSession” isn't licensed." );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service." );
            }
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling OpenCafeSession operation", plugin.Name );
                OpenCafeSession( user );
            }
        }


        /// <summary>
        /// This is the counterpart of OpenCafeSession, with identical guards and ordering.
        /// </summary>
        void IOperationService.CloseCafeSession( IxteMexApiV6::IxteMex.Api.Data.Security.ICredentials credentials )
        {
            if ( null == credentials )
            {
                throw new System.ArgumentNullException( nameof( credentials ) );
            }
            if ( ( plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting ) == 0 )
            {
                throw new IxteMexApiV6::IxteMex.Api.Exceptions.LicenseRestrictionException( "Method “CloseCafeSession” isn't licensed." );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service." );
            }
            using( PreventDisposing() )
            {
                var user = GetUser( credentials );
                Log.DebugFormat( "Plugin “{0}” is calling CloseCafeSession operation", plugin.Name );
                CloseCafeSession( user );
            }
        }


        /// <summary>
        /// The section is optional: null is passed to PrinterService as null, and otherwise it is
        /// resolved first. The checkIsConfigured flag is forwarded unchanged. This method delegates
        /// to PrinterService rather than to a same-named internal method, and the printer reference
        /// is projected.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Print.IPrinterRef IOperationService.TryGetBillPrinter(
            IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured )
        {
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service." );
            }
            var sectionSource = ( section != null ) ? GetRestaurantSectionSource( section ) : null;
            using( PreventDisposing() )
            {
                return new Data.Projector().CreateFrom( PrinterService.TryGetBillPrinter( sectionSource, checkIsConfigured ) );
            }
        }


        /// <summary>
        /// This follows the same pattern as TryGetBillPrinter, using PrinterService's
        /// document-printer lookup.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Print.IPrinterRef IOperationService.TryGetDocumentPrinter(
            IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured )
        {
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service." );
            }
            var sectionSource = ( section != null ) ? GetRestaurantSectionSource( section ) : null;
            using( PreventDisposing() )
            {
                return new Data.Projector().CreateFrom( PrinterService.TryGetDocumentPrinter( sectionSource, checkIsConfigured ) );
            }
        }


        /// <summary>
        /// This follows the same pattern as TryGetBillPrinter, using PrinterService's
        /// sticker-printer lookup.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Print.IPrinterRef IOperationService.TryGetStickerPrinter(
            IxteMexApiV6::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured )
        {
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service." );
            }
            var sectionSource = ( section != null ) ? GetRestaurantSectionSource( section ) : null;
            using( PreventDisposing() )
            {
                return new Data.Projector().CreateFrom( PrinterService.TryGetStickerPrinter( sectionSource, checkIsConfigured ) );
            }
        }


        /// <summary>
        /// This method takes no section. Only checkIsConfigured reaches PrinterService, and the
        /// call is refused from extension-point services.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Print.IPrinterRef IOperationService.TryGetReceiptChequePrinter( bool checkIsConfigured )
        {
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service." );
            }
            using( PreventDisposing() )
            {
                return new Data.Projector().CreateFrom( PrinterService.TryGetReceiptChequePrinter( checkIsConfigured ) );
            }
        }


        /// <summary>
        /// This is the only printer getter with no arguments. It is still refused when
        /// extensionPoint is not None.
        /// </summary>
        IxteMexApiV6::IxteMex.Api.Data.Print.IPrinterRef IOperationService.GetReportPrinter()
        {
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service." );
            }
            using( PreventDisposing() )
            {
                return new Data.Projector().CreateFrom( PrinterService.GetReportPrinter() );
            }
        }


        /// <summary>
        /// The printer and document must be non-null, and calls from extension-point services are
        /// refused. The printer reference is resolved before the scope. Only document.Markup is
        /// sent, with a fixed false third argument, and PrinterService's bool is returned as the
        /// result.
        /// </summary>
        bool IOperationService.Print( IxteMexApiV6::IxteMex.Api.Data.Print.IPrinterRef printer, IxteMexApiV6::IxteMex.Api.Data.Print.Document document )
        {
            if ( null == printer )
            {
                throw new System.ArgumentNullException( nameof( printer ) );
            }
            if ( null == document )
            {
                throw new System.ArgumentNullException( nameof( document ) );
            }
            if ( extensionPoint != ExtensionPoints.None )
            {
                throw new System.InvalidOperationException(
                    $"Method “Print” cannot be called using operation service of notification event handler, use default operation service." );
            }
            var printerSource = GetPrinterRefSource( printer );
            using( PreventDisposing() )
            {
                Log.DebugFormat( "Plugin “{0}” is calling Print operation", plugin.Name );
                return PrinterService.Print( printerSource, document.Markup, false );
            }
        }
    }
}
