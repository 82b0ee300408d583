/*
 * Exposes order, reserve, preliminary order, discount card, client, payment, donation and cafe
 * session operations to a plugin through the explicit IOperationServiceInternal members, each
 * forwarding to a same-named method of this class. Before forwarding, a member rejects null
 * required arguments and, where it applies, unlicensed payment operations and calls made through
 * an event handler's service. It then maps incoming API objects to their backing source objects.
 * The actual work runs inside a PreventDisposing scope: resolving credentials to a user, logging
 * the plugin name and calling the inner method. Results are turned back into API objects by a
 * Projector, and calls rely on the shared plugin and extensionPoint fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Lifetime;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Licensing;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9Preview3.Data;
using CSServices = Brarovo.CashServer.Services.Data;
namespace IxteMex.Api.V9Preview3
{
	#pragma warning disable 1591
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Registers a plugin callback that maps a string to ExternalCompanyInfo, and the callback
		/// must not be null. The handle from the inner registration is handed back in two places:
		/// the plugin's resource list and a RemotableDisposable returned to the caller.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(RemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
		{
			if (getCompanyInfoCallback == null) throw new ArgumentNullException("getCompanyInfoCallback");

			// The body runs inside the disposable from PreventDisposing, which the using block
			// disposes on exit even when the inner call throws. All members in this part of the
			// class use this shape.
			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
				var _result = RegisterExternalCompanyInfoSearchProvider(getCompanyInfoCallback);
				#pragma warning restore 0618

				// The plugin's resource list keeps the raw handle, while the caller only sees the
				// wrapper built on the next line around the same handle.
				plugin.AddResource(_result);
				return new RemotableDisposable(_result);
			}
		}

		/// <summary>
		/// Needs no credentials and has no extension-point or license check, so any operation
		/// service instance may ask this.
		/// </summary>
		bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			if (product == null) throw new ArgumentNullException("product");
			if (paymentType == null) throw new ArgumentNullException("paymentType");

			// Both arguments are mapped before the scope opens, so a failing lookup throws before
			// anything is logged.
			var _product = GetProductSource(product);
			var _paymentType = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", plugin.Name);
				return CanProductBePaidWithPaymentType(_product, _paymentType);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Credentials are checked before the order, so a call with both null reports
		/// "credentials".
		/// </summary>
		void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");

			// Any extensionPoint other than None means this service belongs to an event handler,
			// and deleting is refused there. Only the default service, created with None, gets
			// past this check.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			var _order = GetOrderSource(order);

			using (PreventDisposing())
			{
				// The user is resolved inside the scope and after the order lookup. If GetUser
				// throws, the order has been mapped, but neither the log line nor the delete has
				// run.
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
				DeleteOrder(_user, _order);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// The same checks as DeleteOrder apply here. reason is an enum value passed through
		/// without validation.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (reserve == null) throw new ArgumentNullException("reserve");

			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			var _reserve = GetReserveSource(reserve);

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling CancelReserve operation", plugin.Name);
				CancelReserve(_user, _reserve, reason);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Takes no credentials and checks no arguments; only the extension-point restriction
		/// applies. Whatever the inner lookup returns, including its result when no reserve
		/// matches, goes straight to the Projector.
		/// </summary>
		IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
		{
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling TryGetReserveByExternalId operation", plugin.Name);
				return new Projector().CreateFrom(TryGetReserveByExternalId(externalId));
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// This status query and the two that follow take no arguments and have no extension-point
		/// or license checks, so they work from any operation service instance.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsOpen()
		{
			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling IsAllCafeSessionsOpen operation", plugin.Name);
				return IsAllCafeSessionsOpen();
				#pragma warning restore 0618
			}
		}

		bool IOperationServiceInternal.IsAllCafeSessionsClosed()
		{
			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling IsAllCafeSessionsClosed operation", plugin.Name);
				return IsAllCafeSessionsClosed();
				#pragma warning restore 0618
			}
		}

		bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
		{
			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", plugin.Name);
				return IsMultiCashRegisterConfiguration();
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// The nested lists come from the inner method as they are, with no Projector step. The
		/// order is mapped first, and a null order is rejected.
		/// </summary>
		IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
		{
			if (order == null) throw new ArgumentNullException("order");

			var _order = GetOrderSource(order);

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling GetOrderItemProductGroups operation", plugin.Name);
				return GetOrderItemProductGroups(_order);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Unlike most members, this one writes no log line. One Projector serves every item, and
		/// ToList runs the projection while the scope is still open. Returning the lazy Select
		/// instead would run CreateFrom after the scope had been disposed.
		/// </summary>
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

		/// <summary>
		/// Has no logging and no argument checks. The id goes to the inner lookup as given, and the
		/// result is projected.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
		{
			using (PreventDisposing())
			{
				return new Projector().CreateFrom(GetPreliminaryOrderById(id));
			}
		}

		/// <summary>
		/// The same as the member above except for the Try lookup, whose result is projected as
		/// returned.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
		{
			using (PreventDisposing())
			{
				return new Projector().CreateFrom(TryGetPreliminaryOrderById(id));
			}
		}

		/// <summary>
		/// Only products is required. number and originName may be null and are passed on
		/// unchanged, as is each PreliminaryOrderItemProduct.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
		{
			if (products == null) throw new ArgumentNullException("products");

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
				return new Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// The order is mapped back to its source object before the scope opens, so an unknown
		/// order fails before logging.
		/// </summary>
		void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
		{
			if (order == null) throw new ArgumentNullException("order");

			var _order = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
				DeletePreliminaryOrder(_order);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// order and newProducts are required. newNumber and newOriginName are not checked and
		/// reach the inner method as given.
		/// </summary>
		void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (newProducts == null) throw new ArgumentNullException("newProducts");

			var _order = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
				ChangePreliminaryOrder(_order, newNumber, newOriginName, newProducts);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Has no arguments and no checks; it simply forwards inside the scope.
		/// </summary>
		void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
		{
			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
				EnablePreliminaryOrdersScreen();
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// A null cardNumber is rejected. An empty string is not checked here and is left to the
		/// inner search.
		/// </summary>
		IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
		{
			if (cardNumber == null) throw new ArgumentNullException("cardNumber");

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
				return new Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Both cardNumber and ownerName are required. The extension-point check comes after them,
		/// so a handler's service passing a null name gets ArgumentNullException rather than
		/// InvalidOperationException.
		/// </summary>
		IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
		{
			if (cardNumber == null) throw new ArgumentNullException("cardNumber");
			if (ownerName == null) throw new ArgumentNullException("ownerName");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			// priceCategory and discountType are optional. Null stays null, and any other value is
			// mapped to its cash-server source type, so the inner method receives either a source
			// object or null.
			CSServices.IClientPriceCategory _priceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			CSServices.IBaseDiscountType _discountType = discountType != null ? GetDiscountTypeSource(discountType) : null;

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
				return new Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, _priceCategory, _discountType));
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// The card is identified only by id, which is not validated here. The ownerName
		/// requirement and the optional mapping of category and discount type match
		/// CreateDiscountCard.
		/// </summary>
		IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
		{
			if (ownerName == null) throw new ArgumentNullException("ownerName");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			CSServices.IClientPriceCategory _priceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			CSServices.IBaseDiscountType _discountType = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
				return new Projector().CreateFrom(UpdateDiscountCard(id, ownerName, _priceCategory, _discountType));
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Has no extension-point check, so event handler services may call it too. The inner
		/// method's bool is returned unchanged.
		/// </summary>
		bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (client == null) throw new ArgumentNullException("client");

			var _order = GetOrderSource(order);
			var _client = GetClientSource(client);

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
				return AddClientToOrder(_user, _order, _client);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Mirrors AddClientToOrder. Credentials, order and client are all required, and the inner
		/// bool is returned as is.
		/// </summary>
		bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (client == null) throw new ArgumentNullException("client");

			var _order = GetOrderSource(order);
			var _client = GetClientSource(client);

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
				return RemoveOrderClient(_user, _order, _client);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Takes no credentials, so no user is resolved. referrerId goes to the inner method as
		/// given, and only the order is mapped.
		/// </summary>
		void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			var _order = GetOrderSource(order);

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
				AddBraratroCardReferrerToOrder(_order, referrerId);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// The key must not be null. The result is projected item by item with one shared Projector
		/// and materialized inside the scope, as in GetPreliminaryOrders.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
		{
			if (paymentSystemKey == null) throw new ArgumentNullException("paymentSystemKey");

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling GetActivePaymentTypes operation", plugin.Name);
				var projector = new Projector();
				return GetActivePaymentTypes(paymentSystemKey)
					.Select(e => projector.CreateFrom(e))
					.ToList();
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// The parameters are capitalized here, so the local order holds the mapped source.
		/// DiscountItem is passed on without mapping. This Try-named member calls
		/// GetSelectiveDiscountItemSettings and returns its result without projection.
		/// </summary>
		ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
		{
			if (Order == null) throw new ArgumentNullException("Order");
			if (DiscountItem == null) throw new ArgumentNullException("DiscountItem");

			var order = GetOrderSource(Order);

			using (PreventDisposing())
			{
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling TryGetSelectiveDiscountItemSettings operation", plugin.Name);
				return GetSelectiveDiscountItemSettings(order, DiscountItem);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Has no log line and no extension-point check. A null phone is rejected before the user
		/// is resolved, and the client found is projected.
		/// </summary>
		IClient IOperationServiceInternal.TryGetClientByPhone(string phone, ICredentials credentials)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (phone == null) throw new ArgumentNullException("phone");

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				return new Projector().CreateFrom(TryGetClientByPhone(_user, phone));
			}
		}

		void IOperationServiceInternal.ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");
			// The checks run in this order: null arguments, license, then extension point. If
			// AllowedOperations lacks the PaymentExecuting bit, the AND yields None and
			// LicenseRestrictionException is thrown, even when extensionPoint would also have
			// rejected the call.
			if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
				throw new LicenseRestrictionException(@"Method “ProcessPrepay” isn't licensed.");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			var _order = GetOrderSource(order);

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
				// paymentItem is passed without mapping. chequeAdditionalInfo and
				// organizationDetailsInfo are not null-checked and reach the inner method as
				// given.
				ProcessPrepay(_user, _order, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Uses the same license-then-extension-point sequence as ProcessPrepay.
		/// isReturnUnfiscalWhenCannotReturnFiscal and the cheque info are passed through untouched.
		/// </summary>
		void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");
			if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
				throw new LicenseRestrictionException(@"Method “UnprocessPayment” isn't licensed.");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			var _order = GetOrderSource(order);

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
				UnprocessPayment(_user, _order, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Four arguments are required. additionalData and guest are not checked and are passed
		/// through unmapped, as are isProcessed and donationSum.
		/// </summary>
		IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (donationType == null) throw new ArgumentNullException("donationType");
			if (paymentType == null) throw new ArgumentNullException("paymentType");
			if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
				throw new LicenseRestrictionException(@"Method “AddDonation” isn't licensed.");
			// Unlike the other members, this one allows handler services whose extensionPoint
			// includes the ProcessPayment flag. For example, None passes, ProcessPayment passes,
			// and a value without the ProcessPayment bit throws.
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ProcessPayment) == ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “AddDonation” cannot be called using operation service of {0} event handler.", extensionPoint));

			// The order, donation type and payment type are all mapped before the scope opens, so
			// any of them failing stops the call before the user is resolved.
			var _order = GetOrderSource(order);
			var _donationType = GetDonationTypeSource(donationType);
			var _paymentType = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling AddDonation operation", plugin.Name);
				// The mapped order is passed to the Projector with the new payment item, so the
				// projection has the order the item was added to.
				return new Projector().CreateFrom(AddDonation(_user, _order, _donationType, _paymentType, additionalData, isProcessed, donationSum, guest), _order);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Uses the same license-then-extension-point sequence as AddDonation, but without the
		/// ProcessPayment exception: any handler service is refused. paymentItem is passed without
		/// mapping.
		/// </summary>
		void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");
			if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
				throw new LicenseRestrictionException(@"Method “DeleteDonation” isn't licensed.");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			var _order = GetOrderSource(order);

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
				DeleteDonation(_user, _order, paymentItem);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Uses the same guards as DeleteOrder: credentials and order are required, and only the
		/// default service may call this.
		/// </summary>
		void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");

			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			var _order = GetOrderSource(order);

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
				DeleteOrderAndHideItemsFromOlap(_user, _order);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// All three arguments are required. delivery and cancelCause are both mapped before the
		/// scope opens, so an unknown cause fails before the user is resolved.
		/// </summary>
		void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (delivery == null) throw new ArgumentNullException("delivery");
			if (cancelCause == null) throw new ArgumentNullException("cancelCause");

			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			var _delivery = GetDeliveryOrderSource(delivery);
			var _cancelCause = GetDeliveryCancelCauseSource(cancelCause);

			using (PreventDisposing())
			{
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
				CancelNewDeliveryAndHideItemsFromOlap(_user, _delivery, _cancelCause);
				#pragma warning restore 0618
			}
		}

		/// <summary>
		/// Even though no payment is involved, this member is gated on the PaymentExecuting license
		/// bit. A plugin without that bit gets LicenseRestrictionException before the
		/// extension-point check.
		/// </summary>
		void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
		{
			if (credentials == null) throw new ArgumentNullException("credentials");
			if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
				throw new LicenseRestrictionException(@"Method “OpenCafeSession” isn't licensed.");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format(@"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			using (PreventDisposing())
			{
				// Only credentials are needed, and the resolved user is the sole argument to the
				// inner method.
				var _user = GetUser(credentials);
				#pragma warning disable 0618
				Log.DebugFormat(@"Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
				OpenCafeSession(_user);
				#pragma warning restore 0618
			}
		}
	}
	#pragma warning restore 1591
}
