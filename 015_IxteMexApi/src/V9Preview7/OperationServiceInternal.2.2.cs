/*
 * Explicit implementations of IOperationServiceInternal members that plugins call through
 * remoting. Every method follows the same path: trace the arguments, reject null references, turn
 * API objects into internal sources where needed, then enter the PreventDisposing scope, log the
 * calling plugin's name and delegate to the same-named overload of this class. The Register
 * methods hand the returned handle both to plugin.AddResource and to a new RemotableDisposable
 * returned to the caller. Methods that create, delete or cancel data, or look up reserves, first
 * require extensionPoint to be ExtensionPoints.None. Internal entities coming back are converted
 * to API objects with Projector.CreateFrom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Config;
using Brarovo.CashServer.Services.Notifications;
using Brarovo.CashServer.Services.Notifications.EventArgs;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.V9Preview7.Data;
using Brarovo.CashServer.Services.Bootstrap;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V9Preview7
{
	/// <summary>
	/// Сервис, доступный плагинам.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region RegisterChequeTaskProcessor

		System.IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
		{
			// The trace line is written before validation, so a null processor is still logged, as
			// an empty value, ahead of the ArgumentNullException.
			Log.Trace("Start method RegisterChequeTaskProcessor with argument(s) chequeTaskProcessor={0} ", chequeTaskProcessor);

			if (chequeTaskProcessor == null)
				throw new ArgumentNullException("chequeTaskProcessor");

			// All work after validation runs inside the scope returned by PreventDisposing; the
			// using block releases it on every exit path, including when the inner call throws.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
				// The internal registration returns a disposable handle; the plugin's resource
				// list and the returned RemotableDisposable both refer to this same handle.
				var handle = RegisterChequeTaskProcessor(chequeTaskProcessor);
				plugin.AddResource(handle);
				var result = new RemotableDisposable(handle);
				// String concatenation calls result's ToString; a null operand would be treated as
				// an empty string, though result here is always a new object.
				Log.Trace("End method RegisterChequeTaskProcessor with " + result); 
				return result;
			}
		}

		#endregion

        #region RegisterExternalCourierServicesProvider

        /// <summary>
        /// Simpler of two overloads: the callback yields only an id and a name for each courier
        /// service, and no offer callback is registered.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotableFunc<(Guid id, string name)[]> getServicesCallback)
        {
            Log.Trace("Start method RegisterExternalCourierServicesProvider with argument(s) providerId={0} getServicesCallback={1} ", providerId, getServicesCallback);

            // providerId is checked before the callback, so when both are null the exception names
            // providerId.
            if (providerId == null)
                throw new ArgumentNullException("providerId");
            if (getServicesCallback == null)
                throw new ArgumentNullException("getServicesCallback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                var handle = RegisterExternalCourierServicesProvider(providerId, getServicesCallback);
                plugin.AddResource(handle);
                var result = new RemotableDisposable(handle);
                Log.Trace("End method RegisterExternalCourierServicesProvider with " + result);
                return result;
            }
        }

        /// <summary>
        /// Richer overload: each service also carries a store flag, logo bytes and a phone, and
        /// getOfferCallback receives the chosen delivery point, service id and a view manager and
        /// returns the dialog result.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotableFunc<(Guid id, string name, bool isStore, byte[] logo, string phone)[]> getServicesCallback, RemotableFunc<(Api.Data.Brd.DeliveryPoint selectedDeliveryPoint, Guid selectedDeliveryServiceId, IViewManager viewManager), Api.Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
        {
            Log.Trace("Start method RegisterExternalCourierServicesProvider with argument(s) providerId={0} getServicesCallback={1} getOfferCallback={2} ", providerId, getServicesCallback, getOfferCallback);

            if (providerId == null)
                throw new ArgumentNullException("providerId");
            if (getServicesCallback == null)
                throw new ArgumentNullException("getServicesCallback");
            // All three arguments must be non-null; they are checked in parameter order, so the
            // first null one is reported.
            if (getOfferCallback == null)
                throw new ArgumentNullException("getOfferCallback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                // Resolves to the private three-argument overload by its parameter types, not back
                // to this explicit interface member.
                var handle = RegisterExternalCourierServicesProvider(providerId, getServicesCallback, getOfferCallback);
                plugin.AddResource(handle);
                var result = new RemotableDisposable(handle);
                Log.Trace("End method RegisterExternalCourierServicesProvider with " + result);
                return result;
            }
        }

        /// <summary>
        /// The callback maps a search string to an array of address tuples: id, country and its ISO
        /// code, region, coordinates, name, and a nested tuple of district, city, street, house,
        /// housing, building and an optional apartment count.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(RemotableFunc<string, (string id, string country, string countryISOCode, string region, decimal latitude, decimal longitude, string name, (string federalDistrict, string city, string street, string house, string housing, string building, int? apartmentCount))[]> getAddressesCallback)
        {
            Log.Trace("Start method RegisterExternalAddressSearchProvider with argument(s) getAddressesCallback={0} ", getAddressesCallback);

            if (getAddressesCallback == null)
                throw new ArgumentNullException("getAddressesCallback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
                // Registered through the same handle pattern as the other providers, so the handle
                // is tied to the calling plugin and to the returned wrapper.
                var handle = RegisterExternalAddressSearchProvider(getAddressesCallback);
                plugin.AddResource(handle);
                var result = new RemotableDisposable(handle);
                Log.Trace("End method RegisterExternalAddressSearchProvider with " + result);
                return result;
            }
        }

        /// <summary>
        /// The callback maps a string to an ExternalCompanyInfo; unlike the older methods, the null
        /// check reports its name through nameof.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(RemotableFunc<string, Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
        {
            Log.Trace("Start method RegisterExternalCompanyInfoSearchProvider with argument(s) getCompanyInfoCallback={0} ", getCompanyInfoCallback);

            if (getCompanyInfoCallback == null)
                throw new ArgumentNullException(nameof(getCompanyInfoCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
                var handle = RegisterExternalCompanyInfoSearchProvider(getCompanyInfoCallback);
                plugin.AddResource(handle);
                var result = new RemotableDisposable(handle);
                Log.Trace("End method RegisterExternalCompanyInfoSearchProvider with " + result);
                return result;
            }
        }

        #endregion

        #region RegisterIdentifierCodeHandler

        /// <summary>
        /// Same registration shape as the cheque task processor: validate, register inside the
        /// PreventDisposing scope, attach the handle to the plugin, return a remotable wrapper.
        /// </summary>
        System.IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(RemotableIdentifierCodeHandler handler)
		{
			Log.Trace("Start method RegisterIdentifierCodeHandler with argument(s) handler={0} ", handler);

			if (handler == null)
				throw new ArgumentNullException("handler");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", plugin.Name);
				var handle = RegisterIdentifierCodeHandler(handler);
				plugin.AddResource(handle);
				var result = new RemotableDisposable(handle);
				Log.Trace("End method RegisterIdentifierCodeHandler with " + result);
				return result;
			}
		}

		#endregion

		#region CanProductBePaidWithPaymentType

		/// <summary>
		/// Read-only query with no extensionPoint check, so it can also be called from the
		/// operation service given to notification handlers.
		/// </summary>
		bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			Log.Trace("Start method CanProductBePaidWithPaymentType with argument(s) product={0} paymentType={1} ", product, paymentType);

			if (product == null)
				throw new ArgumentNullException("product");
			if (paymentType == null)
				throw new ArgumentNullException("paymentType");

			// Both API objects are resolved to internal sources before the PreventDisposing scope
			// is entered; an exception from either lookup leaves that scope untouched.
			var productSource = GetProductSource(product);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", plugin.Name);
				var result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);

				Log.Trace("End method CanProductBePaidWithPaymentType with " + result);
				return result;
			}
		}

		#endregion

		#region DeleteOrder

		/// <summary>
		/// Only the order is traced; credentials are deliberately kept out of the log line.
		/// </summary>
		void IOperationServiceInternal.DeleteOrder(IOrder order, Api.Data.Security.ICredentials credentials)
		{
			Log.Trace("Start method DeleteOrder with argument(s) order={0} ", order);

			// Check order: credentials, then order, then extensionPoint, so null arguments raise
			// ArgumentNullException before the extension point is examined.
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			// Any extensionPoint other than None means this service instance belongs to a
			// notification event handler, and deleting is refused with InvalidOperationException.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(DeleteOrder)}” cannot be called using operation service of notification event handler, use default operation service.");

			// The order source is resolved outside the scope, while the user is resolved from
			// credentials inside it, just before the delete.
			var orderEntity = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
				DeleteOrder(user, orderEntity);
				Log.Trace("End method DeleteOrder");
			}
		}

		#endregion

		#region CancelReserve

		/// <summary>
		/// Follows the DeleteOrder pattern: validate credentials and reserve, refuse from
		/// notification handlers, resolve the source, then resolve the user inside the scope.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, Api.Data.Security.ICredentials credentials)
		{
			Log.Trace("Start method CancelReserve with argument(s) reserve={0} reason={1} ", reserve, reason);

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(CancelReserve)}” cannot be called using operation service of notification event handler, use default operation service.");

			var source = GetReserveSource(reserve);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
				// The reason value is passed through unchanged; no range check on the enum is made
				// here.
				CancelReserve(user, source, reason);
				Log.Trace("End method CancelReserve");
			}
		}

		#endregion

		#region TryGetReserveByExternalId

		/// <summary>
		/// The Guid is a value type and needs no null check, but the lookup is still limited to the
		/// default operation service.
		/// </summary>
		Api.Data.Brd.IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
		{
			Log.Trace("Start method TryGetReserveByExternalId with argument(s) externalId={0} ", externalId);

			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(TryGetReserveByExternalId)}” cannot be called using operation service of notification event handler, use default operation service.");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", plugin.Name);
				// The internal lookup result is projected to the API IReserve before being
				// returned and traced.
				var result = new Projector().CreateFrom(TryGetReserveByExternalId(externalId));
				Log.Trace("End method TryGetReserveByExternalId with " + result);
				return result;
			}
		}

		#endregion

		#region MultiCashRegister API

		/// <summary>
		/// These three multi-register queries take no arguments and have no extensionPoint check;
		/// each only logs and forwards the boolean result.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsOpen()
		{
			Log.Trace("Start method IsAllCafeSessionsOpen");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", plugin.Name);
				var result = IsAllCafeSessionsOpen();
				Log.Trace("End method IsAllCafeSessionsOpen with " + result);
				return result;
			}
		}

		bool IOperationServiceInternal.IsAllCafeSessionsClosed()
		{
			Log.Trace("Start method IsAllCafeSessionsClosed");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", plugin.Name);
				var result = IsAllCafeSessionsClosed();
				Log.Trace("End method IsAllCafeSessionsClosed with " + result);
				return result;
			}
		}

		bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
		{
			Log.Trace("Start method IsMultiCashRegisterConfiguration");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", plugin.Name);
				var result = IsMultiCashRegisterConfiguration();
				Log.Trace("End method IsMultiCashRegisterConfiguration with " + result);
				return result;
			}
		}

		#endregion

		#region GetOrderItemProductGroup
		/// <summary>
		/// Returns a list of groups, each a read-only list of cooking items, built by the internal
		/// overload from the resolved order source.
		/// </summary>
		IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
		{
			Log.Trace("Start method GetOrderItemProductGroups with argument(s) order={0} ", order);

			if (order == null)
				throw new ArgumentNullException("order");

			// The API order is turned into its internal entity before entering the scope, as in
			// DeleteOrder.
			var orderEntity = GetOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", plugin.Name);
				var result = GetOrderItemProductGroups(orderEntity);
				Log.Trace("End method GetOrderItemProductGroups with " + result);
				return result;
			}
		}
		#endregion

		#region Preliminary Orders

		/// <see cref="IxteMex.Api.IOperationServiceInternal.GetPreliminaryOrders()"/>
		IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
		{
			// No plugin-name debug line is written for this read, unlike the mutating
			// preliminary-order methods.
			Log.Trace("Start method GetPreliminaryOrders");
			using (PreventDisposing())
			{
				var projector = new Projector();
				// ToList materialises every projection while still inside the scope, and its Count
				// feeds the end trace; one projector instance serves all items.
				var result = GetPreliminaryOrders().Select(projector.CreateFrom).ToList();
				Log.Trace($"End method GetPreliminaryOrders with {result.Count} items");
				return result;
			}
		}

		/// <see cref="IxteMex.Api.IOperationServiceInternal.GetPreliminaryOrderById(Guid)"/>
		IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
		{
			Log.Trace($"Start method GetPreliminaryOrderById with argument(s) id={id} ");

			using (PreventDisposing())
			{
				// The lookup result goes straight to CreateFrom with no null check of its own
				// here.
				var result = new Projector().CreateFrom(GetPreliminaryOrderById(id));
				Log.Trace($"End method GetPreliminaryOrderById with {result}");
				return result;
			}
		}

		/// <see cref="IxteMex.Api.IOperationServiceInternal.TryGetPreliminaryOrderById(Guid)"/>
		IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
		{
			Log.Trace($"Start method TryGetPreliminaryOrderById with argument(s) id={id} ");

			using (PreventDisposing())
			{
				// Same shape as GetPreliminaryOrderById, differing only in which internal lookup
				// is called.
				var result = new Projector().CreateFrom(TryGetPreliminaryOrderById(id));
				Log.Trace($"End method TryGetPreliminaryOrderById with {result}");
				return result;
			}
		}

		/// <see cref="IxteMex.Api.IOperationServiceInternal.CreatePreliminaryOrder(string, string, IReadOnlyList{PreliminaryOrderItemProduct})"/>
		IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
		{
			// The null-conditional products?.Count() lets the trace run before validation without
			// throwing; a null list logs an empty count and then fails on the next check.
			Log.Trace($"Start method CreatePreliminaryOrder with argument(s) number={number} originName={originName} products within {products?.Count()} items ");

			// Only products is required; number and originName may be null and are forwarded as
			// given.
			if (products == null)
				throw new ArgumentNullException(nameof(products));

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
				// The created internal order is projected to IPreliminaryOrder, so the caller
				// receives an API object rather than the entity.
				var result = new Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
				Log.Trace($"End method CreatePreliminaryOrder with {result}");
				return result;
			}
		}

		/// <see cref="IxteMex.Api.IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder)"/>
		void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
		{
			Log.Trace($"Start method DeletePreliminaryOrder with argument(s) order={order} ");

			if (order == null)
				throw new ArgumentNullException(nameof(order));
			// The API order is resolved to its internal source before the scope opens, so a failed
			// lookup happens before any plugin logging.
			var sourceIdSource = GetPreliminaryOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
				DeletePreliminaryOrder(sourceIdSource);
				Log.Trace("End method DeletePreliminaryOrder");
			}
		}

		/// <see cref="IxteMex.Api.IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder, string, string, IReadOnlyList{PreliminaryOrderItemProduct})"/>
		void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
		{
            // Trace uses the same null-tolerant count as CreatePreliminaryOrder, so a null
            // newProducts is logged before being rejected.
            Log.Trace($"Start method ChangePreliminaryOrder with argument(s) order={order} newNumber={newNumber} newOriginName={newOriginName} newProducts within {newProducts?.Count()} items ");

			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (newProducts == null)
				throw new ArgumentNullException(nameof(newProducts));
			// newNumber and newOriginName are not validated and pass through unchanged, including
			// nulls.
			var sourceIdSource = GetPreliminaryOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
				ChangePreliminaryOrder(sourceIdSource, newNumber, newOriginName, newProducts);
				Log.Trace("End method ChangePreliminaryOrder");
			}
		}

		/// <see cref="IxteMex.Api.IOperationServiceInternal.EnablePreliminaryOrdersScreen()"/>
		void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
		{
			// Takes no arguments and returns nothing; it only logs and forwards the call inside
			// the scope.
			Log.Trace("Start method EnablePreliminaryOrdersScreen");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
				EnablePreliminaryOrdersScreen();
				Log.Trace("End method EnablePreliminaryOrdersScreen");
			}
		}

		#endregion

		#region DiscountCards

		/// <summary>
		/// Only cardNumber is checked; as a read it has no extensionPoint restriction, unlike
		/// CreateDiscountCard.
		/// </summary>
		IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
		{
			Log.Trace($"Start method SearchDiscountCardByNumber with argument(s) cardNumber={cardNumber} ");

			if (cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
				// The found card is projected to IDiscountCard inside the scope, and that
				// projection is what gets traced and returned.
				var result = new Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
				Log.Trace($"End method SearchDiscountCardByNumber with {result}");
				return result;
			}
		}

		/// <see cref="IxteMex.Api.IOperationServiceInternal.CreateDiscountCard(string, string, IPriceCategory, IDiscountType)"/>
		IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
		{
			Log.Trace($"Start method CreateDiscountCard with argument(s) cardNumber={cardNumber} ownerName={ownerName} priceCategory={priceCategory} discountType={discountType} ");

			// cardNumber and ownerName are mandatory, and creation is refused from notification
			// handler services; priceCategory and discountType are optional.
			if (cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));
			if (ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($@"Method “{nameof(CreateDiscountCard)}” cannot be called using operation service of notification event handler, use default operation service.");

            // Optional references are resolved only when present; a null price category or
            // discount type reaches the internal overload as a null source rather than causing an
            // exception.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			var discountTypeSource = discountType != null ? GetDiscountTypeSource(discountType) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
				// The new card is projected to the API type before it is traced and returned to
				// the plugin.
				var result = new Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));
				Log.Trace($"End method CreateDiscountCard with {result}");
				return result;
			}
		}
		#endregion

	}
}
