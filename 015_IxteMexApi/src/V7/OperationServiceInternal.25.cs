/*
 * Implements part of the plugin-facing operation service, where every explicit interface method
 * wraps a same-named internal overload in one fixed sequence. Each call optionally writes a start
 * trace tagged with a fresh GUID, checks its arguments and, where required, resolves API objects
 * into internal entities or ids through the Get*Source helpers. It then enters a PreventDisposing
 * scope, records a metric tagged with the API version and the plugin's name and version, and calls
 * the internal overload. The result is usually converted back into an API object by a Projector,
 * and an end trace carrying the same GUID is written. The methods share the plugin, extensionPoint
 * and Log members; CancelReserve and CreateDiscountCard also refuse to run on an instance whose
 * extensionPoint is not None.
 */
extern alias IxteMexApiV7;
using IxteMex.Api.V7.Data;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using IxteMexApiV7::IxteMex.Api.Data.Common;
	using Data.Brd;
	using Data.Images;
	using Brarovo.CashServer.Services.Images;
	using Data.Menu;
	using Data.PreliminaryOrders;
	using Data.Orders;
	using Extensions.Localization;
	using Data.Security;
	using Brarovo.CashServer.Services.Security;
	using Extensions;
	using Localization;
	using Brarovo.Common;
	using Brarovo.CashServer.Services.UIManaging;
	using Data.Kitchen;
	using Brarovo.CashServer.Services.Data;
	using Common.Printing;
	using Common.Printing.Documents;
	using Common.Printing.Pages;
	using Common.Printing.Pages.Contents;
	using Common.Printing.Pages.Contents.Values;
	using Common.Printing.Pages.Contents.Values.Images;
	using Data.Kitchen.Tickets;
	using Front.Data;
	using Brarovo.CashServer.Services.UIManaging.VisualTreeManaging;
	using Data.UIManaging;
	using Brarovo.Telemetry;

	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Cancels a reserve for the user identified by the credentials. Both arguments are
		/// required. The reserve is resolved to its internal entity before the guarded scope, and
		/// the user is resolved inside it, after the metric is recorded.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(ICredentials credentials, IReserve reserve, ReserveCancelReason reason)
		{
			// The trace level is read once, so the start and end entries of one call are both
			// written or both skipped. A correlation GUID is generated only when tracing is on; it
			// pairs the start and end entries of the same call when concurrent calls interleave in
			// the log.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				// A null reserve is logged as an empty id rather than causing a
				// NullReferenceException, so the start entry is still written before the null
				// check below throws.
				Log.Trace(string.Format("Start method CancelReserve from plugin “{0}” with argument(s) reserve=\"{1}\" reason=\"{2}\" ({3})",
					plugin.Name, reserve == null ? (Guid?)null : reserve.Id, reason, callLog));
			}

			// Argument checks come after the start trace, so a rejected call leaves a start entry
			// with no matching end entry.
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (reserve == null)
				throw new ArgumentNullException("reserve");

			// The field is read once into a local, and that copy is both tested and passed to the
			// message. Any value other than None makes the method throw InvalidOperationException
			// before any metric or state change.
			ExtensionPoints cachedExtensionPoint = extensionPoint;
			if (cachedExtensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					string.Format("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.", cachedExtensionPoint));
			}

			// Resolved outside the guarded scope and before the metric, so if resolution throws,
			// nothing is recorded and the internal operation never runs.
			IReserveEntity reserveSource = GetReserveSource(reserve);

			// The using block releases the scope from PreventDisposing on normal return and on
			// exception alike, and it covers the metric, the delegation and the end trace.
			using (PreventDisposing())
			{
				// The metric is recorded on entry, before the operation runs, so it counts
				// attempts that reached this point, including ones that fail afterwards.
				BrarovoMetrics.RecordWithTags("brarovo.api.cancel_reserve", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation",
							plugin.Name);

				// The end trace below is reached only if this internal call returns normally; an
				// exception leaves only the start entry under this call's GUID.
				CancelReserve(user, reserveSource, reason);

				if (isTraceEnabled)
				{
					Log.Trace(
						string.Concat("End method CancelReserve from plugin “", plugin.Name, "” (", callLog, ")"));
				}
			}
		}


		/// <summary>
		/// The id is a value type, so no argument check is needed. The extension point check still
		/// applies before the internal lookup.
		/// </summary>
		IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method TryGetReserveByExternalId from plugin “{0}” with argument(s) externalId=\"{1}\" ({2})",
					plugin.Name, externalId, callLog));
			}

			ExtensionPoints cachedExtensionPoint = extensionPoint;
			if (cachedExtensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					string.Format("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.", cachedExtensionPoint));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.try_get_reserve_by_external_id", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// The internal lookup result is passed straight to Projector.CreateFrom, which
				// converts the internal reserve entity into the API-facing IReserve returned to
				// the plugin.
				IReserve reserve = new Projector().CreateFrom(TryGetReserveByExternalId(externalId));

				if (isTraceEnabled)
				{
					// The projected object is formatted through its ToString, so what appears in
					// the log depends on that type's formatting.
					Log.Trace(string.Format("End method TryGetReserveByExternalId from plugin “{0}” with {1} ({2})",
						plugin.Name, reserve, callLog));
				}

				return reserve;
			}
		}


		/// <summary>
		/// This method takes no arguments and has no extension point check, so it is also callable
		/// from a notification handler's operation service.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsOpen()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(
					string.Concat("Start method IsAllCafeSessionsOpen from plugin “", plugin.Name, "” (", callLog, ")"));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.is_all_cafe_sessions_open", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// The internal overload has the same name but no explicit interface qualifier, so
				// this call binds to the class's own method and not back to this interface member.
				bool isAllCafeSessionsOpen = IsAllCafeSessionsOpen();

				if (isTraceEnabled)
				{
					Log.Trace(string.Format("End method IsAllCafeSessionsOpen from plugin “{0}” with {1} ({2})",
						plugin.Name, isAllCafeSessionsOpen, callLog));
				}

				return isAllCafeSessionsOpen;
			}
		}


		/// <summary>
		/// The result comes from its own internal query rather than from negating
		/// IsAllCafeSessionsOpen, so the two flags are computed independently.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsClosed()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(
					string.Concat("Start method IsAllCafeSessionsClosed from plugin “", plugin.Name, "” (", callLog, ")"));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.is_all_cafe_sessions_closed", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				bool isAllCafeSessionsClosed = IsAllCafeSessionsClosed();

				if (isTraceEnabled)
				{
					Log.Trace(string.Format("End method IsAllCafeSessionsClosed from plugin “{0}” with {1} ({2})",
						plugin.Name, isAllCafeSessionsClosed, callLog));
				}

				return isAllCafeSessionsClosed;
			}
		}


		/// <summary>
		/// Like the session queries, this method takes no arguments and performs no extension point
		/// check.
		/// </summary>
		bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(
					string.Concat("Start method IsMultiCashRegisterConfiguration from plugin “", plugin.Name, "” (", callLog, ")"));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.is_multi_cash_register_configuration", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				bool isMultiCashRegisterConfiguration = IsMultiCashRegisterConfiguration();

				if (isTraceEnabled)
				{
					Log.Trace(string.Format("End method IsMultiCashRegisterConfiguration from plugin “{0}” with {1} ({2})",
						plugin.Name, isMultiCashRegisterConfiguration, callLog));
				}

				return isMultiCashRegisterConfiguration;
			}
		}


		/// <summary>
		/// Returns the order's cooking items grouped in nested lists. The order is required and is
		/// resolved to an IBaseOrderEntity before the guarded scope.
		/// </summary>
		IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method GetOrderItemProductGroups from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
					plugin.Name, order == null ? (Guid?)null : order.Id, callLog));
			}

			if (order == null)
				throw new ArgumentNullException("order");

			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_order_item_product_groups", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// No projection step is applied, because the internal result already holds
				// IOrderCookingItem values. Returning List<List<IOrderCookingItem>> as
				// IReadOnlyList<IReadOnlyList<IOrderCookingItem>> compiles because List<T>
				// implements IReadOnlyList<T> and IReadOnlyList<out T> is covariant.
				List<List<IOrderCookingItem>> orderCookingItems = GetOrderItemProductGroups(orderSource);

				if (isTraceEnabled)
				{
					// List<T>.ToString yields the type name, so this entry records the list's type
					// rather than its groups.
					Log.Trace(string.Format("End method GetOrderItemProductGroups from plugin “{0}” with {1} ({2})",
						plugin.Name, orderCookingItems, callLog));
				}

				return orderCookingItems;
			}
		}


		IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(
					string.Concat("Start method GetPreliminaryOrders from plugin “", plugin.Name, "” (", callLog, ")"));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_preliminary_orders", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// A single Projector is shared across every element of the list instead of being
				// created once per element.
				Projector projector = new Projector();
				// Select is lazy, so ToList forces each projection to run here, inside the
				// PreventDisposing scope. Returning the bare query would defer the projection
				// until after the scope had ended. For example, three internal orders produce a
				// three-element list built before the scope closes.
				List<IPreliminaryOrder> list = GetPreliminaryOrders().Select(e => projector.CreateFrom(e)).ToList();

				if (isTraceEnabled)
				{
					// Only the element count is logged, not the orders themselves.
					Log.Trace(string.Format("End method GetPreliminaryOrders from plugin “{0}” with {1} items ({2})",
						plugin.Name, list.Count, callLog));
				}

				return list;
			}
		}


		IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method GetPreliminaryOrderById from plugin “{0}” with argument(s) id=\"{1}\" ({2})",
					plugin.Name, id, callLog));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.get_preliminary_order_by_id", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// Uses the non-Try internal lookup; whatever it does when the id is unknown passes
				// through unchanged, and the end trace is skipped if it throws.
				IPreliminaryOrder preliminaryOrder = new Projector().CreateFrom(GetPreliminaryOrderById(id));

				if (isTraceEnabled)
				{
					Log.Trace(string.Format("End method GetPreliminaryOrderById from plugin “{0}” with {1} ({2})",
						plugin.Name, preliminaryOrder, callLog));
				}

				return preliminaryOrder;
			}
		}


		IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method TryGetPreliminaryOrderById from plugin “{0}” with argument(s) id=\"{1}\" ({2})",
					plugin.Name, id, callLog));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.try_get_preliminary_order_by_id", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// Uses the Try variant of the internal lookup and projects its result the same way
				// as GetPreliminaryOrderById does.
				IPreliminaryOrder preliminaryOrder = new Projector().CreateFrom(TryGetPreliminaryOrderById(id));

				if (isTraceEnabled)
				{
					Log.Trace(string.Format("End method TryGetPreliminaryOrderById from plugin “{0}” with {1} ({2})",
						plugin.Name, preliminaryOrder, callLog));
				}

				return preliminaryOrder;
			}
		}


		/// <summary>
		/// Only products is required at this layer; number and originName are passed through to the
		/// internal overload unchecked. The DTO list is handed over as received, and the created
		/// entity is projected back.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct> products)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				// Counting uses LINQ Count(), and a null list is logged as the text "null" so the
				// start entry can still be written before the products check throws.
				Log.Trace(string.Format("Start method CreatePreliminaryOrder from plugin “{0}” with argument(s) number=\"{1}\" originName=\"{2}\" products within {3} items ({4})",
					plugin.Name, number, originName, products == null ? "null" : products.Count().ToString(), callLog));
			}

			if (products == null)
				throw new ArgumentNullException("products");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.create_preliminary_order", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation",
							plugin.Name);

				IPreliminaryOrder preliminaryOrder = new Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));

				if (isTraceEnabled)
				{
					Log.Trace(string.Format("End method CreatePreliminaryOrder from plugin “{0}” with {1} ({2})",
						plugin.Name, preliminaryOrder, callLog));
				}

				return preliminaryOrder;
			}
		}


		/// <summary>
		/// The order is required. It is reduced to a Guid by GetPreliminaryOrderSource, and the
		/// internal deletion works by that id alone.
		/// </summary>
		void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method DeletePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
					plugin.Name, order == null ? (Guid?)null : order.Id, callLog));
			}

			if (order == null)
				throw new ArgumentNullException("order");

			Guid orderSource = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.delete_preliminary_order", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation",
							plugin.Name);

				DeletePreliminaryOrder(orderSource);

				if (isTraceEnabled)
				{
					Log.Trace(
						string.Concat("End method DeletePreliminaryOrder from plugin “", plugin.Name, "” (", callLog, ")"));
				}
			}
		}


		/// <summary>
		/// Replaces an order's number, origin name and products. Only order and newProducts are
		/// required here, and the order is reduced to its Guid before the guarded scope, as in
		/// deletion.
		/// </summary>
		void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct> newProducts)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Format("Start method ChangePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" newNumber=\"{2}\" newOriginName=\"{3}\" newProducts within {4} items ({5})",
					plugin.Name, order == null ? (Guid?)null : order.Id, newNumber, newOriginName, newProducts == null ? "null" : newProducts.Count().ToString(), callLog));
			}

			if (order == null)
				throw new ArgumentNullException("order");
			if (newProducts == null)
				throw new ArgumentNullException("newProducts");

			Guid orderSource = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.change_preliminary_order", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation",
							plugin.Name);

				ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);

				if (isTraceEnabled)
				{
					Log.Trace(
						string.Concat("End method ChangePreliminaryOrder from plugin “", plugin.Name, "” (", callLog, ")"));
				}
			}
		}


		/// <summary>
		/// Takes no arguments and returns nothing; it only delegates inside the usual scope, metric
		/// and traces.
		/// </summary>
		void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(
					string.Concat("Start method EnablePreliminaryOrdersScreen from plugin “", plugin.Name, "” (", callLog, ")"));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.enable_preliminary_orders_screen", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation",
							plugin.Name);

				EnablePreliminaryOrdersScreen();

				if (isTraceEnabled)
				{
					Log.Trace(
						string.Concat("End method EnablePreliminaryOrdersScreen from plugin “", plugin.Name, "” (", callLog, ")"));
				}
			}
		}


		/// <summary>
		/// cardNumber is required. String.Concat treats a null cardNumber as empty, so the start
		/// entry is written before the null check throws.
		/// </summary>
		IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				Log.Trace(string.Concat("Start method SearchDiscountCardByNumber from plugin “", plugin.Name,
					"” with argument(s) cardNumber=\"", cardNumber, "\" (", callLog, ")"));
			}

			if (cardNumber == null)
				throw new ArgumentNullException("cardNumber");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.search_discount_card_by_number", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				// The internal search result is projected into an IDiscountCard for the plugin.
				IDiscountCard discountCard = new Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));

				if (isTraceEnabled)
				{
					Log.Trace(string.Format("End method SearchDiscountCardByNumber from plugin “{0}” with {1} ({2})",
						plugin.Name, discountCard, callLog));
				}

				return discountCard;
			}
		}


		/// <summary>
		/// Creates a discount card. cardNumber and ownerName are required, priceCategory and
		/// discountType may be null, and the call is refused on a non-default extension point.
		/// </summary>
		IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callLog = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled)
			{
				// The casts to object make the null tests plain reference comparisons before the
				// Id of either optional argument is read.
				Log.Trace(string.Format("Start method CreateDiscountCard from plugin “{0}” with argument(s) cardNumber=\"{1}\" ownerName=\"{2}\" priceCategory=\"{3}\" discountType=\"{4}\" ({5})",
					plugin.Name, cardNumber, ownerName, (object)priceCategory == null ? (Guid?)null : priceCategory.Id, (object)discountType == null ? (Guid?)null : discountType.Id, callLog));
			}

			if (cardNumber == null)
				throw new ArgumentNullException("cardNumber");
			if (ownerName == null)
				throw new ArgumentNullException("ownerName");

			ExtensionPoints cachedExtensionPoint = extensionPoint;
			if (cachedExtensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					string.Format("Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.", cachedExtensionPoint));
			}

			// Each optional argument is resolved only when present, and null maps straight to a
			// null source, so GetPriceCategorySource and GetDiscountTypeSource are never given
			// null.
			IClientPriceCategory priceCategorySource = (object)priceCategory == null ? (IClientPriceCategory)null : GetPriceCategorySource(priceCategory);
			IBaseDiscountType discountTypeSource = (object)discountType == null ? (IBaseDiscountType)null : GetDiscountTypeSource(discountType);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.create_discount_card", new System.Collections.Generic.Dictionary<string, object> {
					{ "brarovo.api_version", "V7" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
				Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation",
							plugin.Name);

				// The resolved sources, not the API objects, go to the internal overload, and the
				// new card it returns is projected back into an IDiscountCard.
				IDiscountCard discountCard = new Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));

				if (isTraceEnabled)
				{
					Log.Trace(string.Format("End method CreateDiscountCard from plugin “{0}” with {1} ({2})",
						plugin.Name, discountCard, callLog));
				}

				return discountCard;
			}
		}
	}
}
