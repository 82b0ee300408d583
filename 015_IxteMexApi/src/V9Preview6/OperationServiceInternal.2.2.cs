/*
 * Exposes reserve, cafe-session, preliminary-order, discount-card, order-client, payment-type and
 * prepay operations to a plugin through explicit IOperationServiceInternal implementations, each
 * forwarding to a same-named internal overload of the partial class. Every wrapper follows one
 * sequence: a Trace entry, null checks on required arguments, and guards for the extension point
 * and, for prepay, the licence. It then maps API objects to internal sources, enters a
 * PreventDisposing scope, resolves the user from credentials where given, and calls the internal
 * method. Results that are internal objects are converted back to V9Preview6 interfaces through a
 * Projector before the closing Trace entry. Wrappers that reject calls when extensionPoint is not
 * None can only be used from the default operation service, not from one handed to a notification
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.OpenReport;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using ApiV9Preview6 = IxteMex.Api.V9Preview6;

namespace IxteMex.Api.V9Preview6
{
    sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
		/// <summary>
		/// Cancels a reserve for the user behind the given credentials, after the standard argument
		/// and extension-point checks. Nothing is returned, so the only outcome a caller sees is
		/// success or a thrown exception.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
		{
			// The Trace entry is written before any validation, so calls that are later rejected
			// still leave a start record; credentials are deliberately not part of the logged
			// text.
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.CancelReserve)} with argument(s) reserve={reserve} reason={reason} ");
			if(credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if(reserve == null)
				throw new ArgumentNullException(nameof(reserve));
			// Any service created for a notification extension point refuses this call with
			// InvalidOperationException before any lookup or user resolution is done.
			if(extensionPoint != ApiV9Preview6.ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(ApiV9Preview6.OperationServiceInternal.CancelReserve)}” cannot be called using operation service of notification event handler, use default operation service.");

			// The API reserve object is mapped to its internal source outside the PreventDisposing
			// scope, so a failure here happens before the scope is entered.
			var reserveSource = GetReserveSource(reserve);

			// Everything that touches internal state, from user lookup to the internal call, runs
			// inside this PreventDisposing scope, which the using statement ends even when the
			// call throws.
			using(PreventDisposing())
			{
				// The user is resolved from the credentials inside the scope and handed to the
				// internal CancelReserve, which acts on behalf of that user.
				var user = GetUser(credentials);
				// Checking IsDebugEnabled first means the interpolated message, including the
				// plugin name, is only built when debug logging is on.
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.CancelReserve)} operation");
				CancelReserve(user, reserveSource, reason);
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.CancelReserve)}");
			}
		}

		/// <summary>
		/// Looks up a reserve by its external Guid and projects it to the V9Preview6 interface;
		/// because Guid is a value type there is no null check, and any value, including
		/// Guid.Empty, is passed straight to the internal lookup.
		/// </summary>
		IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetReserveByExternalId)} with argument(s) externalId={externalId} ");
			if(extensionPoint != ApiV9Preview6.ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(ApiV9Preview6.OperationServiceInternal.TryGetReserveByExternalId)}” cannot be called using operation service of notification event handler, use default operation service.");

			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.TryGetReserveByExternalId)} operation");
				// The internal result is converted by a fresh Projector, so callers receive a
				// V9Preview6 IReserve rather than the internal object.
				var returnValue = new ApiV9Preview6.Data.Projector().CreateFrom(TryGetReserveByExternalId(externalId));
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetReserveByExternalId)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Returns the internal bool unchanged; unlike the reserve methods it has no
		/// extension-point guard, so it also works on a service given to a notification handler.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsOpen()
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.IsAllCafeSessionsOpen)}");
			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.IsAllCafeSessionsOpen)} operation");
				var returnValue = IsAllCafeSessionsOpen();
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.IsAllCafeSessionsOpen)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Same shape as IsAllCafeSessionsOpen: no arguments, no guard, and the bool from the
		/// internal call is returned as is.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsClosed()
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.IsAllCafeSessionsClosed)}");
			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.IsAllCafeSessionsClosed)} operation");
				var returnValue = IsAllCafeSessionsClosed();
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.IsAllCafeSessionsClosed)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Reports the internal IsMultiCashRegisterConfiguration result unchanged; no projection is
		/// needed because the value is a plain bool.
		/// </summary>
		bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.IsMultiCashRegisterConfiguration)}");
			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.IsMultiCashRegisterConfiguration)} operation");
				var returnValue = IsMultiCashRegisterConfiguration();
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.IsMultiCashRegisterConfiguration)} with {returnValue}");
				return returnValue;
			}
		}
		
		/// <summary>
		/// Maps the order to its source and returns the nested list from the internal
		/// GetOrderItemProductGroups without passing it through a Projector. The outer list holds
		/// groups and each inner list holds the cooking items of one group.
		/// </summary>
		IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.GetOrderItemProductGroups)} with argument(s) order={order} ");
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			var orderSource = GetOrderSource(order);

			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.GetOrderItemProductGroups)} operation");
				var returnValue = GetOrderItemProductGroups(orderSource);
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.GetOrderItemProductGroups)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Projects every internal preliminary order with one shared Projector instance.
		/// </summary>
		IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.GetPreliminaryOrders)}");
			using(PreventDisposing())
			{
				var projector = new ApiV9Preview6.Data.Projector();
				// ToList runs the Select immediately, inside the PreventDisposing scope. A
				// deferred sequence would instead run the projection later, after the scope had
				// ended.
				var returnValue = GetPreliminaryOrders().Select(e=>projector.CreateFrom(e)).ToList();
				// Only the item count is logged, not the projected orders themselves; for example,
				// three preliminary orders log "with 3 items".
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.GetPreliminaryOrders)} with {returnValue.Count} items");
				return returnValue;
			}
		}

		/// <summary>
		/// Fetches one preliminary order by id and projects it; this and the next wrapper write no
		/// Debug entry and apply no extension-point guard.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.GetPreliminaryOrderById)} with argument(s) id={id} ");
			using(PreventDisposing())
			{
				var returnValue = new ApiV9Preview6.Data.Projector().CreateFrom(GetPreliminaryOrderById(id));
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.GetPreliminaryOrderById)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Same path as GetPreliminaryOrderById, but calls the internal TryGetPreliminaryOrderById
		/// and projects whatever that returns.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetPreliminaryOrderById)} with argument(s) id={id} ");
			using(PreventDisposing())
			{
				var returnValue = new ApiV9Preview6.Data.Projector().CreateFrom(TryGetPreliminaryOrderById(id));
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetPreliminaryOrderById)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Creates a preliminary order from a number, an origin name and a product list; only
		/// products is null-checked, while number and originName go to the internal method as
		/// given. The new order is projected back to the V9Preview6 interface.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.CreatePreliminaryOrder)} with argument(s) number={number} originName={originName} products within {products.Count()} items ");
			if(products == null)
				throw new ArgumentNullException(nameof(products));
			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.CreatePreliminaryOrder)} operation");
				var returnValue = new ApiV9Preview6.Data.Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.CreatePreliminaryOrder)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// The preliminary order is reduced to a Guid by GetPreliminaryOrderSource, so the internal
		/// delete works purely by identifier.
		/// </summary>
		void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.DeletePreliminaryOrder)} with argument(s) order={order} ");
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			Guid orderSource = GetPreliminaryOrderSource(order);

			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.DeletePreliminaryOrder)} operation");
				DeletePreliminaryOrder(orderSource);
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.DeletePreliminaryOrder)}");
			}
		}

		/// <summary>
		/// Replaces number, origin name and products of an existing preliminary order identified
		/// through its Guid source. Both order and newProducts must be non-null, while newNumber
		/// and newOriginName are forwarded unchecked.
		/// </summary>
		void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.ChangePreliminaryOrder)} with argument(s) order={order} newNumber={newNumber} newOriginName={newOriginName} newProducts within {newProducts.Count()} items ");
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			if(newProducts == null)
				throw new ArgumentNullException(nameof(newProducts));
			// The order is mapped to its Guid only after both null checks pass, so a null
			// newProducts is reported before any lookup takes place.
			Guid orderSource = GetPreliminaryOrderSource(order);

			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.ChangePreliminaryOrder)} operation");
				ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.ChangePreliminaryOrder)}");
			}
		}

		/// <summary>
		/// Takes no arguments and returns nothing; it simply forwards to the internal method inside
		/// the scope and has no extension-point guard.
		/// </summary>
		void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.EnablePreliminaryOrdersScreen)}");
			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.EnablePreliminaryOrdersScreen)} operation");
				EnablePreliminaryOrdersScreen();
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.EnablePreliminaryOrdersScreen)}");
			}
		}

		/// <summary>
		/// Searches for a discount card by number; null is rejected, but an empty string passes
		/// through to the internal search. The found card is projected back to the V9Preview6
		/// interface.
		/// </summary>
		IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.SearchDiscountCardByNumber)} with argument(s) cardNumber={cardNumber} ");
			if(cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));
			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.SearchDiscountCardByNumber)} operation");
				var returnValue = new ApiV9Preview6.Data.Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.SearchDiscountCardByNumber)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Creates a discount card; cardNumber and ownerName are required, while priceCategory and
		/// discountType are optional, and the call is refused on a notification-handler service.
		/// </summary>
		IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.CreateDiscountCard)} with argument(s) cardNumber={cardNumber} ownerName={ownerName} priceCategory={priceCategory} discountType={discountType} ");
			if(cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));

			if(ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));
			if(extensionPoint != ApiV9Preview6.ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(ApiV9Preview6.OperationServiceInternal.CreateDiscountCard)}” cannot be called using operation service of notification event handler, use default operation service.");

			// A null price category stays null instead of being mapped, so the internal
			// CreateDiscountCard receives null for an omitted category.
			var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);

			// The same null pass-through applies to the discount type: for example, passing null
			// here leads the internal call to receive null for discountTypeSource.
			var discountTypeSource = discountType == null ? null : GetDiscountTypeSource(discountType);

			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.CreateDiscountCard)} operation");
				var returnValue = new ApiV9Preview6.Data.Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.CreateDiscountCard)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Updates the card with the given Guid; only ownerName is required, and priceCategory and
		/// cardDiscountType follow the same null-stays-null mapping as in CreateDiscountCard.
		/// </summary>
		IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.UpdateDiscountCard)} with argument(s) id={id} ownerName={ownerName} priceCategory={priceCategory} cardDiscountType={cardDiscountType} ");
			if(ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));
			if(extensionPoint != ApiV9Preview6.ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(ApiV9Preview6.OperationServiceInternal.UpdateDiscountCard)}” cannot be called using operation service of notification event handler, use default operation service.");

			var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);

			var discountTypeSource = cardDiscountType == null ? null : GetDiscountTypeSource(cardDiscountType);

			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.UpdateDiscountCard)} operation");
				// The updated card returned by the internal method is projected to the V9Preview6
				// interface before being returned.
				var returnValue = new ApiV9Preview6.Data.Projector().CreateFrom(UpdateDiscountCard(id, ownerName, priceCategorySource, discountTypeSource));
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.UpdateDiscountCard)} with {returnValue}");
				return returnValue;
			}
		}

        /// <summary>
        /// Links a client to an order for the credentialed user and returns the internal method's
        /// bool unchanged. Both the order and the client are mapped to sources before the scope,
        /// and the user is resolved inside it.
        /// </summary>
        bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.AddClientToOrder)} with argument(s) order={order} client={client} ");
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            if(client == null)
                throw new ArgumentNullException(nameof(client));
            // Order and client are both converted before PreventDisposing, so a failed conversion
            // of either one happens before any user lookup.
            var orderSource = GetOrderSource(order);
			var clientSource = GetClientSource(client);

            using(PreventDisposing())
            {
                var user = GetUser(credentials);
				if(Log.IsDebugEnabled)
                    Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.AddClientToOrder)} operation");
                var returnValue = AddClientToOrder(user, orderSource, clientSource);
                Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.AddClientToOrder)} with {returnValue}");
                return returnValue;
            }
        }

        /// <summary>
        /// Mirror of AddClientToOrder: same three required arguments, same mapping order, and the
        /// bool from the internal RemoveOrderClient is passed back unchanged.
        /// </summary>
        bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.RemoveOrderClient)} with argument(s) order={order} client={client} ");
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            if(client == null)
                throw new ArgumentNullException(nameof(client));
            var orderSource = GetOrderSource(order);
			var clientSource = GetClientSource(client);

            using(PreventDisposing())
            {
                var user = GetUser(credentials);
				if(Log.IsDebugEnabled)
                    Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.RemoveOrderClient)} operation");
                var returnValue = RemoveOrderClient(user, orderSource, clientSource);
                Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.RemoveOrderClient)} with {returnValue}");
                return returnValue;
            }
        }

		/// <summary>
		/// Attaches a referrer id to an order; there are no credentials and no user. The Guid is
		/// forwarded without any check, and the call is refused on a notification-handler service.
		/// </summary>
		void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.AddBraratroCardReferrerToOrder)} with argument(s) order={order} referrerId={referrerId} ");
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			if(extensionPoint != ApiV9Preview6.ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(ApiV9Preview6.OperationServiceInternal.AddBraratroCardReferrerToOrder)}” cannot be called using operation service of notification event handler, use default operation service.");

			var orderSource = GetOrderSource(order);

			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.AddBraratroCardReferrerToOrder)} operation");
				AddBraratroCardReferrerToOrder(orderSource, referrerId);
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.AddBraratroCardReferrerToOrder)}");
			}
		}

		/// <summary>
		/// Returns the active payment types for a payment system key; a null key is rejected, and
		/// each result is projected with one shared Projector.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.GetActivePaymentTypes)} with argument(s) paymentSystemKey={paymentSystemKey} ");
			if(paymentSystemKey == null)
				throw new ArgumentNullException(nameof(paymentSystemKey));
			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.GetActivePaymentTypes)} operation");
				var projector = new ApiV9Preview6.Data.Projector();
				// ToList forces every projection to run inside the PreventDisposing scope and
				// gives the Count used in the closing Trace entry.
				var returnValue = GetActivePaymentTypes(paymentSystemKey).Select(e=>projector.CreateFrom(e)).ToList();
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.GetActivePaymentTypes)} with {returnValue.Count} items");
				return returnValue;
			}
		}

		/// <summary>
		/// Only the order is mapped to a source; the discount item is passed to the internal
		/// GetSelectiveDiscountItemSettings exactly as the caller supplied it.
		/// </summary>
		ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetSelectiveDiscountItemSettings)} with argument(s) Order={Order} DiscountItem={DiscountItem} ");
			if(Order == null)
				throw new ArgumentNullException(nameof(Order));
			if(DiscountItem == null)
				throw new ArgumentNullException(nameof(DiscountItem));
			var OrderSource = GetOrderSource(Order);

			using(PreventDisposing())
			{
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.TryGetSelectiveDiscountItemSettings)} operation");
				// The result is returned without a Projector, so it reaches the caller as produced
				// by the internal method.
				var returnValue = GetSelectiveDiscountItemSettings(OrderSource, DiscountItem);
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetSelectiveDiscountItemSettings)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Finds a client by phone on behalf of the credentialed user and projects the result;
		/// credentials are checked before the phone, and this wrapper writes no Debug entry.
		/// </summary>
		IClient IOperationServiceInternal.TryGetClientByPhone(string phone, ICredentials credentials)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetClientByPhone)} with argument(s) phone={phone} ");
			if(credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if(phone == null)
				throw new ArgumentNullException(nameof(phone));
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				var returnValue = new ApiV9Preview6.Data.Projector().CreateFrom(TryGetClientByPhone(user, phone));
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetClientByPhone)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Same path as TryGetClientByPhone, keyed by card number instead, with the user resolved
		/// from the credentials inside the scope.
		/// </summary>
		IClient IOperationServiceInternal.TryGetClientByCardNumber(string cardNumber, ICredentials credentials)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetClientByCardNumber)} with argument(s) cardNumber={cardNumber} ");
			if(credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if(cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				var returnValue = new ApiV9Preview6.Data.Projector().CreateFrom(TryGetClientByCardNumber(user, cardNumber));
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.TryGetClientByCardNumber)} with {returnValue}");
				return returnValue;
			}
		}

		/// <summary>
		/// Records a prepayment on an order for the credentialed user. Three null checks run first,
		/// then the licence check and then the extension-point guard; after that the order is
		/// mapped and the internal ProcessPrepay is called inside the scope.
		/// </summary>
		void IOperationServiceInternal.ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
		{
			Log.Trace($"Start method {nameof(ApiV9Preview6.OperationServiceInternal.ProcessPrepay)} with argument(s) order={order} paymentItem={paymentItem} chequeAdditionalInfo={chequeAdditionalInfo} organizationDetailsInfo={organizationDetailsInfo} ");
			if(credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			if(paymentItem == null)
				throw new ArgumentNullException(nameof(paymentItem));

			// A bitwise flag test: every bit of PrepayOperation must be present in the plugin's
			// AllowedOperations. For example, with PrepayOperation set, the AND yields
			// PrepayOperation, the comparison is false and no exception is thrown; with it absent,
			// LicenseRestrictionException is raised.
			if(((this.plugin.AllowedOperations & AllowedOperations.PrepayOperation) != AllowedOperations.PrepayOperation))
				throw new LicenseRestrictionException($"Method “{nameof(ApiV9Preview6.OperationServiceInternal.ProcessPrepay)}” isn't licensed.");
			// The licence test comes first, so an unlicensed plugin gets
			// LicenseRestrictionException even when calling through a notification-handler
			// service.
			if(extensionPoint != ApiV9Preview6.ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(ApiV9Preview6.OperationServiceInternal.ProcessPrepay)}” cannot be called using operation service of notification event handler, use default operation service.");

			var orderSource = GetOrderSource(order);

			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				if(Log.IsDebugEnabled)
					Log.Debug($"Plugin “{this.plugin.Name}” is calling {nameof(ApiV9Preview6.OperationServiceInternal.ProcessPrepay)} operation");
				// The payment item, cheque info and organisation details are forwarded unmapped;
				// only the payment item was null-checked, so the other two may arrive as null.
				ProcessPrepay(user, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
				Log.Trace($"End method {nameof(ApiV9Preview6.OperationServiceInternal.ProcessPrepay)}");
			}
		}
    }
}
