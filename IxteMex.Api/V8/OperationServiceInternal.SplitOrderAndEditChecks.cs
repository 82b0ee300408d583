extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Data;
using Brarovo.Framework.Common;
using ExternalCourierServicesCallback = System.Func<System.ValueTuple<System.Guid, string>[]>;
using ExternalAddressSearchProviderCallback = System.Func<string, System.ValueTuple<string, string, string, string, decimal, decimal, string, System.ValueTuple<string, string, string, string>>[]>;
using ExternalCompanyInfoSearchProviderCallback = System.Func<string, IxteMexApiV8::IxteMex.Api.Data.Brd.ExternalCompanyInfo>;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			// Calls made through an operation service bound to a notification handler have a
			// non-default extension point; this operation is refused there and must go through the
			// default operation service.
			if (extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");
			// The order is resolved before entering the PreventDisposing scope, so an order that
			// cannot be resolved fails before any user lookup or logging.
			var orderSource = GetOrderSource(order);
			// Keeps this service from being disposed while the call runs; every operation below
			// does its work inside such a scope.
			using (PreventDisposing())
			{
				// The user is resolved from the credentials before logging, so an invalid login
				// fails without a log entry.
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);

				// One projector is shared across all returned orders of this call.
				var projector = new Projector();
				// The result is materialized with ToList so projection finishes inside the
				// PreventDisposing scope rather than when the caller enumerates.
				return SplitOrderBetweenCashRegisters(user, orderSource)
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}

		/// <summary>
		/// Unlike the split itself, this check takes no credentials and does no user lookup.
		/// </summary>
		CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				return NeedToSplitOrderBeforePayment(orderSource);
			}
		}

#if REPEAT_OF_OperationServiceInternal_GetPaymentTypesToPayOutOnUser // a repeat: OperationServiceInternal.GetPaymentTypesToPayOutOnUser is built in OperationServiceInternal.PayAndStornoOrder.cs
		/// <summary>
		/// Takes no arguments and does no user or licence check; the result is projected into a
		/// list before the scope ends.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
		{
			using (PreventDisposing())
			{
				var projector = new Projector();
				return GetPaymentTypesToPayOutOnUser()
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}
#endif

		bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				return CheckCanEditOrder(GetUser(credentials), orderSource);
			}
		}

		/// <summary>
		/// A null productsAndAmount is not rejected here and is passed on as is.
		/// </summary>
		ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				return CheckStopListProductsSellingRestrictions(user, productsAndAmount);
			}
		}

#if REPEAT_OF_OperationServiceInternal_RegisterPaymentSystem // a repeat: OperationServiceInternal.RegisterPaymentSystem is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		/// <summary>
		/// Registers a payment processor for the calling plugin; the returned handle unregisters
		/// it. Fails with LicenseRestrictionException unless the plugin's licence includes
		/// RegisterPaymentSystem.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
		{
			if (paymentProcessor == null)
				throw new ArgumentNullException("paymentProcessor");
			// The licence check comes after the null check, so a null processor reports
			// ArgumentNullException even for an unlicensed plugin.
			if ((plugin.AllowedOperations & AllowedOperations.RegisterPaymentSystem) == 0)
				throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);

				var result = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
				// The registration is also tracked as a plugin resource, so it is released with
				// the plugin even if the caller never disposes the returned handle.
				plugin.AddResource(result);
				// The raw registration is wrapped before being returned so the handle can cross
				// the remoting boundary.
				return new Extensions.RemotableDisposable(result);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterCashRegisterFactory // a repeat: OperationServiceInternal.RegisterCashRegisterFactory is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory)
		{
			if (cashRegisterFactory == null)
				throw new ArgumentNullException("cashRegisterFactory");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);

				var result = RegisterCashRegisterFactory(cashRegisterFactory);
				plugin.AddResource(result);
				return new Extensions.RemotableDisposable(result);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterScaleFactory // a repeat: OperationServiceInternal.RegisterScaleFactory is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		IDisposable IOperationServiceInternal.RegisterScaleFactory(RemotableScaleFactory scaleFactory)
		{
			if (scaleFactory == null)
				throw new ArgumentNullException("scaleFactory");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);

				var result = RegisterScaleFactory(scaleFactory);
				plugin.AddResource(result);
				return new Extensions.RemotableDisposable(result);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterChequeTaskProcessor // a repeat: OperationServiceInternal.RegisterChequeTaskProcessor is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
		{
			if (chequeTaskProcessor == null)
				throw new ArgumentNullException("chequeTaskProcessor");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);

				var result = RegisterChequeTaskProcessor(chequeTaskProcessor);
				plugin.AddResource(result);
				return new Extensions.RemotableDisposable(result);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCourierServicesProvider // a repeat: OperationServiceInternal.RegisterExternalCourierServicesProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		/// <summary>
		/// Both the provider id and the callback are required; neither may be null.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotableFunc<(Guid, string)[]> getServicesCallback)
		{
			if (providerId == null)
				throw new ArgumentNullException("providerId");
			if (getServicesCallback == null)
				throw new ArgumentNullException("getServicesCallback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);

				var result = RegisterExternalCourierServicesProvider(providerId, getServicesCallback);
				plugin.AddResource(result);
				return new Extensions.RemotableDisposable(result);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterExternalAddressSearchProvider // a repeat: OperationServiceInternal.RegisterExternalAddressSearchProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		/// <summary>
		/// The remotable callback is cast to the plain delegate type expected by the registration,
		/// whose results are address tuples with two decimal fields and a nested four-string tuple.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(RemotableFunc<string, (string, string, string, string, decimal, decimal, string, (string, string, string, string))[]> getAddressesCallback)
		{
			if (getAddressesCallback == null)
				throw new ArgumentNullException("getAddressesCallback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);

				var result = RegisterExternalAddressSearchProvider((ExternalAddressSearchProviderCallback)getAddressesCallback);
				plugin.AddResource(result);
				return new Extensions.RemotableDisposable(result);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterExternalCompanyInfoSearchProvider // a repeat: OperationServiceInternal.RegisterExternalCompanyInfoSearchProvider is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(RemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
		{
			if (getCompanyInfoCallback == null)
				throw new ArgumentNullException("getCompanyInfoCallback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);

				var result = RegisterExternalCompanyInfoSearchProvider(getCompanyInfoCallback);
				plugin.AddResource(result);
				return new Extensions.RemotableDisposable(result);
			}
		}
#endif
		
#if REPEAT_OF_OperationServiceInternal_CanProductBePaidWithPaymentType // a repeat: OperationServiceInternal.CanProductBePaidWithPaymentType is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		/// <summary>
		/// Needs neither credentials nor a user; both arguments are resolved before the scope is
		/// entered.
		/// </summary>
		bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			if (product == null)
				throw new ArgumentNullException("product");
			if (paymentType == null)
				throw new ArgumentNullException("paymentType");

			var productSource = GetProductSource(product);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);
			using (PreventDisposing())
			{
				return CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteOrder // a repeat: OperationServiceInternal.DeleteOrder is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		/// <summary>
		/// Refused on a notification handler's operation service, like the other order-changing
		/// calls.
		/// </summary>
		void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);

				DeleteOrder(user, orderSource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CancelReserve // a repeat: OperationServiceInternal.CancelReserve is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		/// <summary>
		/// The reserve is resolved before the scope, so an unknown reserve fails before the user
		/// lookup.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (reserve == null)
				throw new ArgumentNullException("reserve");
			if (extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
			var reserveSource = GetReserveSource(reserve);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);

				CancelReserve(user, reserveSource, reason);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetReserveByExternalId // a repeat: OperationServiceInternal.TryGetReserveByExternalId is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		/// <summary>
		/// The "Try" form may find nothing; the result is passed to the projector unchanged either
		/// way.
		/// </summary>
		IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
		{
			if (extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				var projector = new Projector();
				return projector.CreateFrom(TryGetReserveByExternalId(externalId));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_IsAllCafeSessionsOpen // a repeat: OperationServiceInternal.IsAllCafeSessionsOpen is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		bool IOperationServiceInternal.IsAllCafeSessionsOpen()
		{
			using (PreventDisposing())
			{
				return IsAllCafeSessionsOpen();
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_IsAllCafeSessionsClosed // a repeat: OperationServiceInternal.IsAllCafeSessionsClosed is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		bool IOperationServiceInternal.IsAllCafeSessionsClosed()
		{
			using (PreventDisposing())
			{
				return IsAllCafeSessionsClosed();
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_IsMultiCashRegisterConfiguration // a repeat: OperationServiceInternal.IsMultiCashRegisterConfiguration is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
		{
			using (PreventDisposing())
			{
				return IsMultiCashRegisterConfiguration();
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetOrderItemProductGroups // a repeat: OperationServiceInternal.GetOrderItemProductGroups is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				return GetOrderItemProductGroups(orderSource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPreliminaryOrders // a repeat: OperationServiceInternal.GetPreliminaryOrders is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
		{
			using (PreventDisposing())
			{
				var projector = new Projector();
				return GetPreliminaryOrders()
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPreliminaryOrderById // a repeat: OperationServiceInternal.GetPreliminaryOrderById is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
		{
			using (PreventDisposing())
			{
				var projector = new Projector();
				return projector.CreateFrom(GetPreliminaryOrderById(id));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPreliminaryOrderById // a repeat: OperationServiceInternal.TryGetPreliminaryOrderById is built in OperationServiceInternal.RegistrationsAndPreliminaryOrders.cs
		/// <summary>
		/// The "Try" form may find nothing; its result is passed to the projector as is, while
		/// GetPreliminaryOrderById is the non-Try form.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
		{
			using (PreventDisposing())
			{
				var projector = new Projector();
				return projector.CreateFrom(TryGetPreliminaryOrderById(id));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CreatePreliminaryOrder // a repeat: OperationServiceInternal.CreatePreliminaryOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// Number and originName may be null here; only the product list is required.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
		{
			if (products == null)
				throw new ArgumentNullException("products");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);

				var projector = new Projector();
				return projector.CreateFrom(CreatePreliminaryOrder(number, originName, products));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_DeletePreliminaryOrder // a repeat: OperationServiceInternal.DeletePreliminaryOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			// Only the identifying source of the order is kept and passed to the deletion.
			var id = GetPreliminaryOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);

				DeletePreliminaryOrder(id);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ChangePreliminaryOrder // a repeat: OperationServiceInternal.ChangePreliminaryOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// newNumber and newOriginName are not checked for null; only the order and the new product
		/// list are required.
		/// </summary>
		void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (newProducts == null)
				throw new ArgumentNullException("newProducts");
			var id = GetPreliminaryOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);

				ChangePreliminaryOrder(id, newNumber, newOriginName, newProducts);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_EnablePreliminaryOrdersScreen // a repeat: OperationServiceInternal.EnablePreliminaryOrdersScreen is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
		{
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);

				EnablePreliminaryOrdersScreen();
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_SearchDiscountCardByNumber // a repeat: OperationServiceInternal.SearchDiscountCardByNumber is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
		{
			if (cardNumber == null)
				throw new ArgumentNullException("cardNumber");
			using (PreventDisposing())
			{
				var projector = new Projector();
				return projector.CreateFrom(SearchDiscountCardByNumber(cardNumber));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CreateDiscountCard // a repeat: OperationServiceInternal.CreateDiscountCard is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// Card number and owner name are required; a null price category or discount type is
		/// passed on as null instead of being resolved.
		/// </summary>
		IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
		{
			if (cardNumber == null)
				throw new ArgumentNullException("cardNumber");
			if (ownerName == null)
				throw new ArgumentNullException("ownerName");
			if (extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
			// Resolve the optional price category only when one is given.
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			var discountTypeSource = discountType != null ? GetDiscountTypeSource(discountType) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);

				var projector = new Projector();
				return projector.CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_UpdateDiscountCard // a repeat: OperationServiceInternal.UpdateDiscountCard is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// The card is addressed by id; ownerName is required and the price category and discount
		/// type stay optional.
		/// </summary>
		IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
		{
			if (ownerName == null)
				throw new ArgumentNullException("ownerName");
			if (extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			var discountTypeSource = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);

				var projector = new Projector();
				return projector.CreateFrom(UpdateDiscountCard(id, ownerName, priceCategorySource, discountTypeSource));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_AddClientToOrder // a repeat: OperationServiceInternal.AddClientToOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// Client and order are both resolved before the user lookup; the returned flag comes
		/// straight from the inner operation.
		/// </summary>
		bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (client == null)
				throw new ArgumentNullException("client");
			var orderSource = GetOrderSource(order);
			var clientSource = GetClientSource(client);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);

				return AddClientToOrder(user, orderSource, clientSource);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RemoveOrderClient // a repeat: OperationServiceInternal.RemoveOrderClient is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (client == null)
				throw new ArgumentNullException("client");
			var orderSource = GetOrderSource(order);
			var clientSource = GetClientSource(client);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);

				return RemoveOrderClient(user, orderSource, clientSource);
			}
		}
#endif
		
#if REPEAT_OF_OperationServiceInternal_AddBraratroCardReferrerToOrder // a repeat: OperationServiceInternal.AddBraratroCardReferrerToOrder is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// Takes no credentials; refused on a notification handler's operation service.
		/// </summary>
		void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);

				AddBraratroCardReferrerToOrder(orderSource, referrerId);
			}
		}
#endif
		
#if REPEAT_OF_OperationServiceInternal_GetActivePaymentTypes // a repeat: OperationServiceInternal.GetActivePaymentTypes is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
		{
			if (paymentSystemKey == null)
				throw new ArgumentNullException("paymentSystemKey");
			using (PreventDisposing())
			{
				var projector = new Projector();
				return GetActivePaymentTypes(paymentSystemKey)
					.Select(e => projector.CreateFrom(e))
					.ToList();
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetSelectiveDiscountItemSettings // a repeat: OperationServiceInternal.TryGetSelectiveDiscountItemSettings is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// The discount item is passed through as given; only the order is resolved to its source.
		/// </summary>
		ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
		{
			if (Order == null)
				throw new ArgumentNullException("Order");
			if (DiscountItem == null)
				throw new ArgumentNullException("DiscountItem");
			var orderSource = GetOrderSource(Order);
			using (PreventDisposing())
			{
				return GetSelectiveDiscountItemSettings(orderSource, DiscountItem);
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetClientByPhone // a repeat: OperationServiceInternal.TryGetClientByPhone is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// Requires credentials since the phone search runs on behalf of a user.
		/// </summary>
		IClient IOperationServiceInternal.TryGetClientByPhone(string phone, ICredentials credentials)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (phone == null)
				throw new ArgumentNullException("phone");
			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				var projector = new Projector();
				return projector.CreateFrom(TryGetClientByPhone(user, phone));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ProcessPrepay // a repeat: OperationServiceInternal.ProcessPrepay is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// Checks run in order: nulls, licence for ProcessPrepay, then the extension point, so an
		/// unlicensed plugin gets LicenseRestrictionException even from a notification handler's
		/// operation service.
		/// </summary>
		void IOperationServiceInternal.ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
		{
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (paymentItem == null)
				throw new ArgumentNullException("paymentItem");
			if ((plugin.AllowedOperations & AllowedOperations.ProcessPrepay) == 0)
				throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
			if (extensionPoint != default(ExtensionPoints))
				throw new InvalidOperationException($"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
				// The payment item and the cheque and organization details are passed on as given;
				// only the order is resolved, and the two info arguments may be null.
				ProcessPrepay(user, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
			}
		}
#endif
	}
}
