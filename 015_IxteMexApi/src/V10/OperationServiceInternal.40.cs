/*
 * Exposes plugin-facing operations on preliminary orders, discount cards, order clients, payment
 * types, selective discount settings and client lookup, each forwarding to a same-named internal
 * member of this partial class. Every explicit interface method follows one pattern: record a
 * tagged metric, optionally write a start trace with a per-call id, validate arguments, translate
 * plugin-side objects into their cash-server source objects, then run the internal call inside the
 * scope returned by PreventDisposing. Results from the cash server become plugin-side types
 * through a fresh Projector. Argument checks come after the metric and start trace, so rejected
 * calls are still counted and traced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.V10.Data;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Security;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using CashServerPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;
using IBaseDiscountType = Brarovo.CashServer.Services.Data.IBaseDiscountType;
using ICustomerEntity = Brarovo.CashServer.Services.Data.ICustomerEntity;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Resolves the plugin's preliminary order to its source Guid before entering the
		/// PreventDisposing scope, so a failure in GetPreliminaryOrderSource surfaces before that
		/// scope is taken; nothing is returned.
		/// </summary>
		void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
		{
			// Checked once per call; the same flag gates both the start and end trace lines, so
			// the two pair up under one callId.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			// A Guid is generated only when tracing is on; otherwise callId stays empty and is
			// never written, because it appears only in trace lines.
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// Recorded on every call, including calls that later fail argument validation, tagged
			// with the fixed API version V10 plus the calling plugin's name and version.
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.delete_preliminary_order", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				// Uses order?.Id because this line runs before the null check below; a null order
				// logs as order="".
				Log.Trace(string.Format("Start method DeletePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, callId));
			}
			if (order == null)
				throw new ArgumentNullException("order");
			Guid preliminaryOrderSource = this.GetPreliminaryOrderSource(order);
			// The internal call runs inside the scope returned by PreventDisposing, which the
			// using releases on normal exit and on exception; the end trace sits inside, so it
			// appears only if the call returned.
			using (this.PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
				this.DeletePreliminaryOrder(preliminaryOrderSource);
				if (isTraceEnabled)
				{
					Log.Trace("End method DeletePreliminaryOrder from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Only order and newProducts are null-checked; newNumber and newOriginName pass through to
		/// the internal call as given, null included.
		/// </summary>
		void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.change_preliminary_order", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				// Logs only the product count: a list of three gives "newProducts within 3 items",
				// and a null list gives "within null items" just before the check below throws.
				Log.Trace(string.Format("Start method ChangePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" newNumber=\"{2}\" newOriginName=\"{3}\" newProducts within {4} items ({5})", plugin.Name, order?.Id, newNumber, newOriginName, newProducts == null ? "null" : newProducts.Count.ToString(), callId));
			}
			if (order == null)
				throw new ArgumentNullException("order");
			if (newProducts == null)
				throw new ArgumentNullException("newProducts");
			Guid preliminaryOrderSource = this.GetPreliminaryOrderSource(order);
			using (this.PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
				this.ChangePreliminaryOrder(preliminaryOrderSource, newNumber, newOriginName, newProducts);
				if (isTraceEnabled)
				{
					Log.Trace("End method ChangePreliminaryOrder from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Takes no arguments, so there is nothing to validate or translate; it only wraps the
		/// internal call with the metric, the trace lines and the PreventDisposing scope.
		/// </summary>
		void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.enable_preliminary_orders_screen", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				Log.Trace("Start method EnablePreliminaryOrdersScreen from plugin “" + plugin.Name + "” (" + callId + ")");
			}
			using (this.PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
				this.EnablePreliminaryOrdersScreen();
				if (isTraceEnabled)
				{
					Log.Trace("End method EnablePreliminaryOrdersScreen from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Returns the internal search result converted by a new Projector; only a null cardNumber
		/// is rejected here.
		/// </summary>
		IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.search_discount_card_by_number", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				Log.Trace("Start method SearchDiscountCardByNumber from plugin “" + plugin.Name + "” with argument(s) cardNumber=\"" + cardNumber + "\" (" + callId + ")");
			}
			if (cardNumber == null)
				throw new ArgumentNullException("cardNumber");
			using (this.PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
				// Projection happens inside the scope, so the cash-server object is converted
				// before the scope is released.
				IDiscountCard discountCard = new Projector().CreateFrom(this.SearchDiscountCardByNumber(cardNumber));
				if (isTraceEnabled)
				{
					// The card is joined by string concatenation, so a null result logs as "with
					// (" followed by the call id.
					Log.Trace("End method SearchDiscountCardByNumber from plugin “" + plugin.Name + "” with " + discountCard + " (" + callId + ")");
				}
				return discountCard;
			}
		}

		/// <summary>
		/// cardNumber and ownerName are required, while priceCategory and discountType are optional
		/// and map to null sources when omitted.
		/// </summary>
		IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.create_discount_card", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method CreateDiscountCard from plugin “{0}” with argument(s) cardNumber=\"{1}\" ownerName=\"{2}\" priceCategory=\"{3}\" discountType=\"{4}\" ({5})", plugin.Name, cardNumber, ownerName, priceCategory?.Id, discountType?.Id, callId));
			}
			if (cardNumber == null)
				throw new ArgumentNullException("cardNumber");
			if (ownerName == null)
				throw new ArgumentNullException("ownerName");
			// Rejected whenever this service instance is bound to an extension point other than
			// None; because this check comes after argument validation, a null cardNumber reports
			// ArgumentNullException even on a notification handler's service.
			if (this.extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
			// Source lookups run only for non-null arguments and before the PreventDisposing
			// scope, so a failing lookup throws before any card is created.
			IClientPriceCategory priceCategorySource = priceCategory == null ? null : this.GetPriceCategorySource(priceCategory);
			IBaseDiscountType discountTypeSource = discountType == null ? null : this.GetDiscountTypeSource(discountType);
			using (this.PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
				// The internal call receives the translated source objects, not the plugin-side
				// ones, and its result goes through a fresh Projector before being returned.
				IDiscountCard discountCard = new Projector().CreateFrom(this.CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));
				if (isTraceEnabled)
				{
					Log.Trace("End method CreateDiscountCard from plugin “" + plugin.Name + "” with " + discountCard + " (" + callId + ")");
				}
				return discountCard;
			}
		}

		/// <summary>
		/// Identifies the card by Guid, a value type, so no null check applies to it; only
		/// ownerName is required, and the same extension-point restriction as CreateDiscountCard
		/// applies.
		/// </summary>
		IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.update_discount_card", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method UpdateDiscountCard from plugin “{0}” with argument(s) id=\"{1}\" ownerName=\"{2}\" priceCategory=\"{3}\" cardDiscountType=\"{4}\" ({5})", plugin.Name, id, ownerName, priceCategory?.Id, cardDiscountType?.Id, callId));
			}
			if (ownerName == null)
				throw new ArgumentNullException("ownerName");
			if (this.extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
			// As in CreateDiscountCard, omitted category or discount type become null sources, and
			// the lookups run before the scope is entered.
			IClientPriceCategory priceCategorySource = priceCategory == null ? null : this.GetPriceCategorySource(priceCategory);
			IBaseDiscountType discountTypeSource = cardDiscountType == null ? null : this.GetDiscountTypeSource(cardDiscountType);
			using (this.PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
				IDiscountCard discountCard = new Projector().CreateFrom(this.UpdateDiscountCard(id, ownerName, priceCategorySource, discountTypeSource));
				if (isTraceEnabled)
				{
					Log.Trace("End method UpdateDiscountCard from plugin “" + plugin.Name + "” with " + discountCard + " (" + callId + ")");
				}
				return discountCard;
			}
		}

		/// <summary>
		/// Credentials are checked before order and client, so a call with all three null reports
		/// credentials. Order and client are translated before the scope, but the user is resolved
		/// from credentials inside it.
		/// </summary>
		bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_client_to_order", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				// Credentials are not written to the trace; only the order and client ids are.
				Log.Trace(string.Format("Start method AddClientToOrder from plugin “{0}” with argument(s) order=\"{1}\" client=\"{2}\" ({3})", plugin.Name, order?.Id, client?.Id, callId));
			}
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (client == null)
				throw new ArgumentNullException("client");
			IBaseOrderEntity orderSource = this.GetOrderSource(order);
			ICustomerEntity clientSource = this.GetClientSource(client);
			using (this.PreventDisposing())
			{
				IUser user = this.GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
				// The bool from the internal call is returned unchanged and logged through
				// concatenation as True or False.
				bool r = this.AddClientToOrder(user, orderSource, clientSource);
				if (isTraceEnabled)
				{
					Log.Trace("End method AddClientToOrder from plugin “" + plugin.Name + "” with " + r + " (" + callId + ")");
				}
				return r;
			}
		}

		/// <summary>
		/// Mirrors AddClientToOrder in check order, translation and user resolution, forwarding to
		/// the internal removal and returning its bool unchanged.
		/// </summary>
		bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.remove_order_client", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method RemoveOrderClient from plugin “{0}” with argument(s) order=\"{1}\" client=\"{2}\" ({3})", plugin.Name, order?.Id, client?.Id, callId));
			}
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (client == null)
				throw new ArgumentNullException("client");
			IBaseOrderEntity orderSource = this.GetOrderSource(order);
			ICustomerEntity clientSource = this.GetClientSource(client);
			using (this.PreventDisposing())
			{
				IUser user = this.GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
				bool r = this.RemoveOrderClient(user, orderSource, clientSource);
				if (isTraceEnabled)
				{
					Log.Trace("End method RemoveOrderClient from plugin “" + plugin.Name + "” with " + r + " (" + callId + ")");
				}
				return r;
			}
		}

		/// <summary>
		/// referrerId is a value type, so only order is null-checked; like the discount-card
		/// methods, calls from a service bound to an extension point are rejected.
		/// </summary>
		void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_braratro_card_referrer_to_order", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method AddBraratroCardReferrerToOrder from plugin “{0}” with argument(s) order=\"{1}\" referrerId=\"{2}\" ({3})", plugin.Name, order?.Id, referrerId, callId));
			}
			if (order == null)
				throw new ArgumentNullException("order");
			if (this.extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
			// The order is translated before the scope; referrerId goes to the internal call as
			// passed.
			IBaseOrderEntity orderSource = this.GetOrderSource(order);
			using (this.PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
				this.AddBraratroCardReferrerToOrder(orderSource, referrerId);
				if (isTraceEnabled)
				{
					Log.Trace("End method AddBraratroCardReferrerToOrder from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Only paymentSystemKey is null-checked; when the internal call yields no entries, the
		/// result is an empty list.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
		{
			// Declared up front and captured by the lambda below, so one Projector converts every
			// payment type in a call.
			Projector projector;
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_active_payment_types", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				Log.Trace("Start method GetActivePaymentTypes from plugin “" + plugin.Name + "” with argument(s) paymentSystemKey=\"" + paymentSystemKey + "\" (" + callId + ")");
			}
			if (paymentSystemKey == null)
				throw new ArgumentNullException("paymentSystemKey");
			using (this.PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetActivePaymentTypes operation", plugin.Name);
				projector = new Projector();
				// ToList forces the lazy Select to run while still inside the PreventDisposing
				// scope; returning the bare query would defer projection until the caller
				// enumerates it, after the scope is released.
				List<IPaymentType> r = GetActivePaymentTypes(paymentSystemKey).Select((CashServerPaymentType e) => { return projector.CreateFrom(e); }).ToList();
				if (isTraceEnabled)
				{
					// Logs only the count, for example "with 4 items", not the entries themselves.
					Log.Trace("End method GetActivePaymentTypes from plugin “" + plugin.Name + "” with " + r.Count + " items (" + callId + ")");
				}
				return r;
			}
		}

		/// <summary>
		/// Only the order is translated to its source; the discount item goes to
		/// GetSelectiveDiscountItemSettings as the plugin passed it, and that result is returned
		/// without projection.
		/// </summary>
		ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.try_get_selective_discount_item_settings", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				// DiscountItem is written through its own string form rather than an Id, unlike
				// the order.
				Log.Trace(string.Format("Start method TryGetSelectiveDiscountItemSettings from plugin “{0}” with argument(s) Order=\"{1}\" DiscountItem=\"{2}\" ({3})", plugin.Name, Order?.Id, DiscountItem, callId));
			}
			if (Order == null)
				throw new ArgumentNullException("Order");
			if (DiscountItem == null)
				throw new ArgumentNullException("DiscountItem");
			IBaseOrderEntity orderSource = this.GetOrderSource(Order);
			using (this.PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetSelectiveDiscountItemSettings operation", plugin.Name);
				// Whatever the internal lookup yields, null included, is returned as is; a null
				// result logs as "with  (" in the end trace.
				ISelectiveDiscountItemSettings r = GetSelectiveDiscountItemSettings(orderSource, DiscountItem);
				if (isTraceEnabled)
				{
					Log.Trace("End method TryGetSelectiveDiscountItemSettings from plugin “" + plugin.Name + "” with " + r + " (" + callId + ")");
				}
				return r;
			}
		}

		/// <summary>
		/// Checks credentials before phone, resolves the user inside the scope, and projects the
		/// internal lookup result into the plugin-side IClient.
		/// </summary>
		IClient IOperationServiceInternal.TryGetClientByPhone(string phone, ICredentials credentials)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.try_get_client_by_phone", 
				new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (isTraceEnabled)
			{
				// The phone number is written to the trace, but the credentials are not.
				Log.Trace("Start method TryGetClientByPhone from plugin “" + plugin.Name + "” with argument(s) phone=\"" + phone + "\" (" + callId + ")");
			}
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (phone == null)
				throw new ArgumentNullException("phone");
			using (this.PreventDisposing())
			{
				IUser user = this.GetUser(credentials);
				// The user is resolved inside the PreventDisposing scope, the same way as in
				// AddClientToOrder and RemoveOrderClient, before the lookup runs.
				IClient client = new Projector().CreateFrom(this.TryGetClientByPhone(user, phone));
				if (isTraceEnabled)
				{
					Log.Trace("End method TryGetClientByPhone from plugin “" + plugin.Name + "” with " + client + " (" + callId + ")");
				}
				return client;
			}
		}
	}
}
