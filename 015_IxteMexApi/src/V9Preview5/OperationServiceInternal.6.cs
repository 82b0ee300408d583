/*
 * Serves calls that a plugin running in another process makes through IOperationServiceInternal,
 * each implemented explicitly and handed to a same-named host overload. The usual path is: trace
 * the arguments, reject null required arguments, and turn the plugin's objects into host-side
 * sources through the Get…Source helpers. The call itself runs inside a PreventDisposing scope,
 * and entities it returns are copied into remotable form with Data.Projector. Operations that
 * change data for a user resolve the credentials with GetUser inside that scope. Several
 * operations also refuse to run when the shared extensionPoint field is anything but
 * ExtensionPoints.None, and plugin supplies the name for debug logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api.V9Preview5
{
	/// <summary>
	/// Интерфейс, отражающий локальные методы Pseudo Api представленные к вызову из мира IPC,
	/// когда идет общение с плагином в отдельном процессе.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Registers the plugin's company lookup callback with the host. The same returned object
		/// is both recorded among the plugin's resources and wrapped in a RemotableDisposable, so
		/// the plugin can end the registration from its own process by disposing the wrapper.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(RemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
		{
			Log.Trace($"Start method RegisterExternalCompanyInfoSearchProvider with argument(s) getCompanyInfoCallback={getCompanyInfoCallback} ");
			// Checked before the scope is entered, so a null callback fails without touching host
			// state.
			if (getCompanyInfoCallback == null)
			{
				throw new ArgumentNullException(nameof(getCompanyInfoCallback));
			}

			// The using block releases the PreventDisposing scope on every exit, including when
			// the inner registration throws.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
				var remoteValue = RegisterExternalCompanyInfoSearchProvider(getCompanyInfoCallback);
				// Registration happens before the wrapper is built, so the host's record of the
				// resource exists even if the plugin never disposes what it receives.
				plugin.AddResource(remoteValue);
				var result = new RemotableDisposable(remoteValue);
				Log.Trace("End method RegisterExternalCompanyInfoSearchProvider with " + result);
				return result;
			}
		}


		/// <summary>
		/// Has no extensionPoint guard, so it also works through the service given to notification
		/// handlers. Both arguments are converted to host sources first, and the host overload
		/// gives the boolean answer.
		/// </summary>
		bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			Log.Trace($"Start method CanProductBePaidWithPaymentType with argument(s) product={product} paymentType={paymentType} ");
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}

			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}

			// Conversions run outside the PreventDisposing scope, so an object that cannot be
			// converted throws before the scope is taken.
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

		/// <summary>
		/// Credentials are checked before the order, so when both are null the exception names
		/// credentials. The start trace logs the order but not the credentials.
		/// </summary>
		void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
		{
			Log.Trace($"Start method DeleteOrder with argument(s) order={order} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}

			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// Any extension point other than None means this instance belongs to a notification
			// handler, and the order-changing call is refused before any conversion or user
			// lookup.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				// The user is resolved inside the scope and after the order conversion, so a bad
				// order is reported before credentials are evaluated.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
				DeleteOrder(userSource, orderSource);
				Log.Trace("End method DeleteOrder");
			}
		}

		/// <summary>
		/// Follows the same guard and conversion order as DeleteOrder. The reason enum is passed
		/// through unchecked.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
		{
			Log.Trace($"Start method CancelReserve with argument(s) reserve={reserve} reason={reason} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}

			if (reserve == null)
			{
				throw new ArgumentNullException(nameof(reserve));
			}

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var reserveSource = GetReserveSource(reserve);

			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
				CancelReserve(userSource, reserveSource, reason);
				Log.Trace("End method CancelReserve");
			}
		}

		/// <summary>
		/// Guid is a value type, so there is no argument check; Guid.Empty is passed through to the
		/// host lookup as any other id would be. Whatever the lookup returns goes through the
		/// projector before it is handed back.
		/// </summary>
		IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
		{
			Log.Trace($"Start method TryGetReserveByExternalId with argument(s) externalId={externalId} ");
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(TryGetReserveByExternalId(externalId));
				Log.Trace("End method TryGetReserveByExternalId with " + result);
				return result;
			}
		}

		/// <summary>
		/// This status query and the two after it take no arguments and have no extensionPoint
		/// guard. They only forward the host's boolean inside the scope.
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

		/// <summary>
		/// Unlike entity results, the nested groups list is returned exactly as the host overload
		/// produced it, without a projector pass.
		/// </summary>
		IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
		{
			Log.Trace($"Start method GetOrderItemProductGroups with argument(s) order={order} ");
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", plugin.Name);
				var result = GetOrderItemProductGroups(orderSource);
				Log.Trace("End method GetOrderItemProductGroups with " + result);
				return result;
			}
		}

		/// <summary>
		/// Has no argument checks, guard or debug log line. A single Projector instance converts
		/// every preliminary order in the list.
		/// </summary>
		IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
		{
			Log.Trace("Start method GetPreliminaryOrders");
			using (PreventDisposing())
			{
				var result = new Data.Projector();
				// ToList forces every CreateFrom call to run while the PreventDisposing scope is
				// still held; a lazy sequence would be projected only after the scope was
				// released.
				var itemsList = GetPreliminaryOrders()
						.Select(item => result.CreateFrom(item))
						.ToList();
				Log.Trace("End method GetPreliminaryOrders with " + itemsList.Count() + " items");
				return itemsList;
			}
		}

		/// <summary>
		/// The Get and Try variants differ only in which host overload they call; both project the
		/// result with a fresh Projector and validate nothing about the id.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
		{
			Log.Trace($"Start method GetPreliminaryOrderById with argument(s) id={id} ");
			using (PreventDisposing())
			{
				var result = new Data.Projector().CreateFrom(GetPreliminaryOrderById(id));
				Log.Trace("End method GetPreliminaryOrderById with " + result);
				return result;
			}
		}

		IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
		{
			Log.Trace($"Start method TryGetPreliminaryOrderById with argument(s) id={id} ");
			using (PreventDisposing())
			{
				var result = new Data.Projector().CreateFrom(TryGetPreliminaryOrderById(id));
				Log.Trace("End method TryGetPreliminaryOrderById with " + result);
				return result;
			}
		}

		/// <summary>
		/// Only products is required. A null number or originName is passed to the host unchanged,
		/// and the product items are forwarded as they are, without conversion.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
		{
			// The trace runs before the null check, so it uses products?.Count() to avoid throwing
			// on a null list; it then prints an empty count.
			Log.Trace($"Start method CreatePreliminaryOrder with argument(s) number={number} originName={originName} products within {products?.Count()} items ");
			if (products == null)
			{
				throw new ArgumentNullException(nameof(products));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
				Log.Trace("End method CreatePreliminaryOrder with " + result);
				return result;
			}
		}

		/// <summary>
		/// The plugin's preliminary order is converted through GetPreliminaryOrderSource, the
		/// preliminary counterpart of GetOrderSource, before deletion.
		/// </summary>
		void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
		{
			Log.Trace($"Start method DeletePreliminaryOrder with argument(s) order={order} ");
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			var orderSource = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
				DeletePreliminaryOrder(orderSource);
				Log.Trace("End method DeletePreliminaryOrder");
			}
		}

		/// <summary>
		/// The order and the new product list are required, while newNumber and newOriginName may
		/// be null and are passed on as given. The order is converted before the scope is entered.
		/// </summary>
		void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
		{
			Log.Trace($"Start method ChangePreliminaryOrder with argument(s) order={order} newNumber={newNumber} newOriginName={newOriginName} newProducts within {newProducts?.Count()} items ");
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			if (newProducts == null)
			{
				throw new ArgumentNullException(nameof(newProducts));
			}

			var orderSource = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
				ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);
				Log.Trace("End method ChangePreliminaryOrder");
			}
		}

		/// <summary>
		/// Takes no input and returns nothing; the host call is simply made inside the scope.
		/// </summary>
		void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
		{
			Log.Trace("Start method EnablePreliminaryOrdersScreen");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
				EnablePreliminaryOrdersScreen();
				Log.Trace("End method EnablePreliminaryOrdersScreen");
			}
		}

		/// <summary>
		/// Only null is rejected, so an empty card number still reaches the host search. The found
		/// card is copied through the projector.
		/// </summary>
		IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
		{
			Log.Trace($"Start method SearchDiscountCardByNumber with argument(s) cardNumber={cardNumber} ");
			if (cardNumber == null)
			{
				throw new ArgumentNullException(nameof(cardNumber));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
				Log.Trace("End method SearchDiscountCardByNumber with " + result);
				return result;
			}
		}

		/// <summary>
		/// Card number and owner name are required, price category and discount type are optional,
		/// and the call is refused from notification handler services.
		/// </summary>
		IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
		{
			Log.Trace($"Start method CreateDiscountCard with argument(s) cardNumber={cardNumber} ownerName={ownerName} priceCategory={priceCategory} discountType={discountType} ");
			if (cardNumber == null)
			{
				throw new ArgumentNullException(nameof(cardNumber));
			}

			if (ownerName == null)
			{
				throw new ArgumentNullException(nameof(ownerName));
			}

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// Optional arguments are converted only when present, e.g. a null priceCategory stays
			// null while a non-null discountType becomes its host source, and both go to
			// CreateDiscountCard in that form.
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			var discountTypeSource = discountType != null ? GetDiscountTypeSource(discountType) : null;

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));
				Log.Trace("End method CreateDiscountCard with " + result);
				return result;
			}
		}

		/// <summary>
		/// The card is identified by id with no check on its value. Only ownerName is required; a
		/// null price category or discount type is forwarded as null rather than converted.
		/// </summary>
		IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
		{
			Log.Trace($"Start method UpdateDiscountCard with argument(s) id={id} ownerName={ownerName} priceCategory={priceCategory} cardDiscountType={cardDiscountType} ");
			if (ownerName == null)
			{
				throw new ArgumentNullException(nameof(ownerName));
			}

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			var cardDiscountTypeSource = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(UpdateDiscountCard(id, ownerName, priceCategorySource, cardDiscountTypeSource));
				Log.Trace("End method UpdateDiscountCard with " + result);
				return result;
			}
		}

		/// <summary>
		/// Requires credentials, order and client, checked in that order, and returns the host's
		/// boolean result. This method has no extensionPoint guard.
		/// </summary>
		bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
		{
			Log.Trace($"Start method AddClientToOrder with argument(s) order={order} client={client} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}

			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			if (client == null)
			{
				throw new ArgumentNullException(nameof(client));
			}

			var orderSource = GetOrderSource(order);
			// The client is converted along with the order, before the scope is entered, so either
			// conversion can fail without resolving the user.
			var client_source = GetClientSource(client);

			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
				var result = AddClientToOrder(userSource, orderSource, client_source);
				Log.Trace("End method AddClientToOrder with " + result);
				return result;
			}
		}

		/// <summary>
		/// Mirrors AddClientToOrder, with the same check order and conversions, but calls the
		/// host's removal overload.
		/// </summary>
		bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
		{
			Log.Trace($"Start method RemoveOrderClient with argument(s) order={order} client={client} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}

			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			if (client == null)
			{
				throw new ArgumentNullException(nameof(client));
			}

			var orderSource = GetOrderSource(order);
			var client_source = GetClientSource(client);

			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
				var result = RemoveOrderClient(userSource, orderSource, client_source);
				Log.Trace("End method RemoveOrderClient with " + result);
				return result;
			}
		}

		/// <summary>
		/// Only the order is checked; referrerId is forwarded as given, including Guid.Empty. The
		/// call is refused from notification handler services.
		/// </summary>
		void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
		{
			Log.Trace($"Start method AddBraratroCardReferrerToOrder with argument(s) order={order} referrerId={referrerId} ");
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException($"Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
				AddBraratroCardReferrerToOrder(orderSource, referrerId);
				Log.Trace("End method AddBraratroCardReferrerToOrder");
			}
		}

		/// <summary>
		/// A null key is rejected, while any other string, even an empty one, is sent to the host.
		/// As in GetPreliminaryOrders, one Projector converts the whole result, which ToList
		/// materializes before the scope ends.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
		{
			Log.Trace($"Start method GetActivePaymentTypes with argument(s) paymentSystemKey={paymentSystemKey} ");
			if (paymentSystemKey == null)
			{
				throw new ArgumentNullException(nameof(paymentSystemKey));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetActivePaymentTypes operation", plugin.Name);
				var result = new Data.Projector();
				var itemsList = GetActivePaymentTypes(paymentSystemKey)
						.Select(item => result.CreateFrom(item))
						.ToList();
				Log.Trace("End method GetActivePaymentTypes with " + itemsList.Count() + " items");
				return itemsList;
			}
		}
	}
}
