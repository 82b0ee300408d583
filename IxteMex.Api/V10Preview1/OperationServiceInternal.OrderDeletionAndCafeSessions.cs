extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Brarovo.Framework.Common.Log;
using IxteMex.Api.Attributes;
using IxteMex.Api;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using Telemetry = Brarovo.Telemetry;
using V10PM = IxteMex.Api.V10Preview1.Data;
namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region Interface implementations

		/// <summary>
		/// Registers a plugin's handler for identifier codes. The registration is tied to the
		/// plugin's resources, and the caller gets a handle it can dispose across the remoting
		/// boundary.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(IRemotableIdentifierCodeHandler handler) {
			// The trace level is read once per call, so the start and end trace lines agree even
			// if logging is reconfigured mid-call.
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// A fresh GUID pairs this call's start and end trace lines when several plugins call
			// at once. With tracing off it stays empty, and no GUID is created.
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        // The usage metric is recorded before any argument check, so calls that then fail with a
        // null argument or an invalid-operation error are still counted.
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_identifier_code_handler",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			// The start line is written before validation, so a call rejected for a null argument
			// still leaves a trace entry with its trace id.
			if (isLogTraceEnabled) {
				Log.Trace(string.Format(
						"Start method RegisterIdentifierCodeHandler from plugin “{0}” with argument(s) handler=\"{1}\" ({2})",
						plugin.Name,
						handler,
						traceId));
			}

			if (handler == null)
				throw new ArgumentNullException(nameof(handler));

			// The core call runs inside the PreventDisposing scope. Argument checks are left
			// outside it, so a failing check never enters the scope.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", plugin.Name);
				var result = RegisterIdentifierCodeHandler(handler);
				// Adding the registration to the plugin's resources ties its lifetime to the
				// plugin, not only to the caller disposing the returned handle.
				plugin.AddResource(result);
				// The plugin gets a RemotableDisposable wrapper rather than the registration
				// itself, so it can be disposed through the remoting boundary.
				var retVal = new RemotableDisposable(result);
				if (isLogTraceEnabled) {
					Log.Trace(string.Format("End method RegisterIdentifierCodeHandler from plugin “{0}” with {1} ({2})", plugin.Name, retVal, traceId));
				}
				return retVal;
			}
		}

		/// <summary>
		/// Answers whether the product may be paid with the payment type. Both proxies are resolved
		/// to their source objects before the core check runs.
		/// </summary>
		Boolean IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.can_product_be_paid_with_payment_type",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				// Only the ids are logged, never the objects. The (Guid?) cast gives both branches
				// of the conditional one type, so a null argument is logged as empty instead of
				// throwing here.
				Log.Trace(string.Format(
						"Start method CanProductBePaidWithPaymentType from plugin “{0}” with argument(s) product=\"{1}\" paymentType=\"{2}\" ({3})",
						plugin.Name, (product != null ? (System.Guid?)product.Id : null),
						(paymentType != null ? (System.Guid?)paymentType.Id : null),
						traceId));
			}

			if (product == null)
				throw new ArgumentNullException(nameof(product));
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));

			// Source lookups run before the PreventDisposing scope. If a lookup throws, the core
			// operation is never reached.
			var productSource = GetProductSource(product);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", plugin.Name);
				var result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
				if (isLogTraceEnabled) {
					Log.Trace(string.Format(
						"End method CanProductBePaidWithPaymentType from plugin “{0}” with {1} ({2})",
						plugin.Name, result, traceId));
				}
				return result;
			}
		}

		/// <summary>
		/// Deletes an order on behalf of the user identified by credentials. It may only be called
		/// through the default operation service.
		/// </summary>
		void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_order",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace(string.Format(
						"Start method DeleteOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
						plugin.Name, (order != null ? (System.Guid?)order.Id : null),
						traceId));
			}

			// Credentials are checked before the order, so when both are null the exception names
			// credentials.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			// Mutating calls are refused on the operation service handed to notification event
			// handlers, meaning any extension point other than None.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “" + "DeleteOrder" + "” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				// The user is resolved inside the scope, just before the operation, and the
				// operation runs with that user's rights.
				var operatingUser = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
				DeleteOrder(operatingUser, orderSource);
				if (isLogTraceEnabled) {
					Log.Trace("End method DeleteOrder from plugin “" + plugin.Name + "” (" + traceId + ")");
				}
			}
		}

		/// <summary>
		/// Cancels a reservation for the given reason. It follows the same rules as DeleteOrder:
		/// credentials first, then the reserve, then the extension-point restriction.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cancel_reserve",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				// The reason is an enum value and is logged as is. Only the reserve is logged by
				// id.
				Log.Trace(string.Format(
						"Start method CancelReserve from plugin “{0}” with argument(s) reserve=\"{1}\" reason=\"{2}\" ({3})",
						plugin.Name, (reserve != null ? (System.Guid?)reserve.Id : null),
						reason,
						traceId));
			}

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “" + "CancelReserve" + "” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var reserveSource = GetReserveSource(reserve);

			using (PreventDisposing())
			{
				var operatingUser = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
				CancelReserve(operatingUser, reserveSource, reason);
				if (isLogTraceEnabled) {
					Log.Trace("End method CancelReserve from plugin “" + plugin.Name + "” (" + traceId + ")");
				}
			}
		}

		/// <summary>
		/// Looks up a reservation by its external id and projects it into this API version's data
		/// model. Only the default operation service may call it.
		/// </summary>
		IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_reserve_by_external_id",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace(string.Format(
						"Start method TryGetReserveByExternalId from plugin “{0}” with argument(s) externalId=\"{1}\" ({2})",
						plugin.Name, externalId,
						traceId));
			}
			// Lookups by external id are refused on notification-handler services as well, even
			// though this call changes nothing.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “" + "TryGetReserveByExternalId" + "” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", plugin.Name);
				// The core lookup and the projection into V10Preview1 data both happen inside the
				// scope. The projection is cast to IReserve to match the interface return type.
				var result = new V10PM.Projector().CreateFrom(TryGetReserveByExternalId(externalId));
				if (isLogTraceEnabled) {
					Log.Trace(string.Format(
						"End method TryGetReserveByExternalId from plugin “{0}” with {1} ({2})",
						plugin.Name, result, traceId));
				}
				return result;
			}
		}

		/// <summary>
		/// Reports whether all cafe sessions are open. It takes no arguments and has no
		/// extension-point restriction.
		/// </summary>
		Boolean IOperationServiceInternal.IsAllCafeSessionsOpen() {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_all_cafe_sessions_open",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace("Start method IsAllCafeSessionsOpen from plugin “" + plugin.Name + "” (" + traceId + ")");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", plugin.Name);
				var result = IsAllCafeSessionsOpen();
				if (isLogTraceEnabled) {
					Log.Trace(string.Format("End method IsAllCafeSessionsOpen from plugin “{0}” with {1} ({2})",
						plugin.Name, result, traceId));
				}
				return result;
			}
		}

		/// <summary>
		/// Reports whether all cafe sessions are closed. This is read separately from
		/// IsAllCafeSessionsOpen, so a caller cannot infer one result by negating the other.
		/// </summary>
		Boolean IOperationServiceInternal.IsAllCafeSessionsClosed() {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_all_cafe_sessions_closed",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace("Start method IsAllCafeSessionsClosed from plugin “" + plugin.Name + "” (" + traceId + ")");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", plugin.Name);
				var result = IsAllCafeSessionsClosed();
				if (isLogTraceEnabled) {
					Log.Trace(string.Format("End method IsAllCafeSessionsClosed from plugin “{0}” with {1} ({2})",
						plugin.Name, result, traceId));
				}
				return result;
			}
		}

		/// <summary>
		/// Reports whether the configuration uses several cash registers. It follows the same
		/// pattern as the session queries.
		/// </summary>
		Boolean IOperationServiceInternal.IsMultiCashRegisterConfiguration() {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_multi_cash_register_configuration",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace("Start method IsMultiCashRegisterConfiguration from plugin “" + plugin.Name + "” (" + traceId + ")");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", plugin.Name);
				var result = IsMultiCashRegisterConfiguration();
				if (isLogTraceEnabled) {
					Log.Trace(string.Format("End method IsMultiCashRegisterConfiguration from plugin “{0}” with {1} ({2})",
						plugin.Name, result, traceId));
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the order's cooking items grouped by product. The result comes from the core
		/// method and is returned without projection.
		/// </summary>
		IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_order_item_product_groups",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace(string.Format(
						"Start method GetOrderItemProductGroups from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
						plugin.Name, (order != null ? (System.Guid?)order.Id : null),
						traceId));
			}

			if (order == null)
				throw new ArgumentNullException(nameof(order));
			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", plugin.Name);
				var result = GetOrderItemProductGroups(orderSource);
				if (isLogTraceEnabled) {
					Log.Trace(string.Format(
						"End method GetOrderItemProductGroups from plugin “{0}” with {1} ({2})",
						plugin.Name, result, traceId));
				}
				return result;
			}
		}

		// The preliminary order members are built from OperationServiceInternal.PreliminaryOrdersDiscountCardsAndClients.cs: this copy stays out of the build.
#if REPEAT_OF_OPERATION_SERVICE_INTERNAL_PRELIMINARY_ORDERS_DISCOUNT_CARDS_AND_CLIENTS
		/// <summary>
		/// Returns all preliminary orders projected into this API version's data model.
		/// </summary>
		IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders() {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_preliminary_orders",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace("Start method GetPreliminaryOrders from plugin “" + plugin.Name + "” (" + traceId + ")");
			}

			using (PreventDisposing())
			{
				// One projector is reused for every element instead of being created per order.
				var projector = new V10PM.Projector();
				// ToList forces every projection to run inside the PreventDisposing scope rather
				// than lazily after it ends.
				var result = GetPreliminaryOrders()
					.Select(
						e => 
						projector.CreateFrom(e)
					)
					.ToList();
				if (isLogTraceEnabled) {
					// Only the item count is traced, which keeps the end line short for large
					// lists.
					Log.Trace(string.Format(
						"End method GetPreliminaryOrders from plugin “{0}” with {1} items ({2})",
						plugin.Name, result.Count, traceId));
				}
				return result;
			}
		}

		/// <summary>
		/// Fetches a preliminary order by id and projects it. Unlike TryGetPreliminaryOrderById, it
		/// calls the core GetPreliminaryOrderById.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_preliminary_order_by_id",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace(string.Format(
						"Start method GetPreliminaryOrderById from plugin “{0}” with argument(s) id=\"{1}\" ({2})",
						plugin.Name, id,
						traceId));
			}

			using (PreventDisposing())
			{
				var result =
					(IPreliminaryOrder)
					new V10PM.Projector().CreateFrom(
						GetPreliminaryOrderById(id)
					)
				;
				if (isLogTraceEnabled) {
					Log.Trace(string.Format(
						"End method GetPreliminaryOrderById from plugin “{0}” with {1} ({2})",
						plugin.Name, result, traceId));
				}
				return result;
			}
		}

		/// <summary>
		/// The Try variant calls the core TryGetPreliminaryOrderById and projects whatever it
		/// returns.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_preliminary_order_by_id",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace(string.Format(
						"Start method TryGetPreliminaryOrderById from plugin “{0}” with argument(s) id=\"{1}\" ({2})",
						plugin.Name, id,
						traceId));
			}

			using (PreventDisposing())
			{
				var result =
					(IPreliminaryOrder)
					new V10PM.Projector().CreateFrom(
						TryGetPreliminaryOrderById(id)
					)
				;
				if (isLogTraceEnabled) {
					Log.Trace(string.Format(
						"End method TryGetPreliminaryOrderById from plugin “{0}” with {1} ({2})",
						plugin.Name, result, traceId));
				}
				return result;
			}
		}

		/// <summary>
		/// Creates a preliminary order from a number, an origin name and a product list, then
		/// returns the projected result.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(String number, String originName, IReadOnlyList<PreliminaryOrderItemProduct> products) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.create_preliminary_order",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				// Products are traced only as a count. The (object) cast lets the count and the
				// "null" text share one branch type, so a null list is logged before the check
				// below throws.
				Log.Trace(string.Format(
						"Start method CreatePreliminaryOrder from plugin “{0}” with argument(s) number=\"{1}\" originName=\"{2}\" products within {3} items ({4})",
						plugin.Name, number,
						originName, (products != null ? (object)products.Count() : "null"),
						traceId));
			}

			// Only products is checked here. Number and originName are passed on as given.
			if (products == null)
				throw new ArgumentNullException(nameof(products));

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
				var result =
					(IPreliminaryOrder)
					new V10PM.Projector().CreateFrom(
						CreatePreliminaryOrder(number,originName, products)
					)
				;
				if (isLogTraceEnabled) {
					Log.Trace(string.Format(
						"End method CreatePreliminaryOrder from plugin “{0}” with {1} ({2})",
						plugin.Name, result, traceId));
				}
				return result;
			}
		}

		/// <summary>
		/// Deletes a preliminary order after resolving the proxy to its source object.
		/// </summary>
		void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_preliminary_order",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace(string.Format(
						"Start method DeletePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
						plugin.Name, (order != null ? (System.Guid?)order.Id : null),
						traceId));
			}

			if (order == null)
				throw new ArgumentNullException(nameof(order));
			var orderSource = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
				DeletePreliminaryOrder(orderSource);
				if (isLogTraceEnabled) {
					Log.Trace("End method DeletePreliminaryOrder from plugin “" + plugin.Name + "” (" + traceId + ")");
				}
			}
		}

		/// <summary>
		/// Replaces the number, origin name and products of an existing preliminary order.
		/// </summary>
		void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, String newNumber, String newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts) {
			var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceId = isLogTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			
        Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_preliminary_order",
                    new Dictionary<string, object>
                    {
                        {"brarovo.api_version", "V10Preview1"},
                        {"brarovo.plugin.name", plugin.Name},
                        {"brarovo.plugin.version", plugin.Version}
                    });

			if (isLogTraceEnabled) {
				Log.Trace(string.Format(
						"Start method ChangePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" newNumber=\"{2}\" newOriginName=\"{3}\" newProducts within {4} items ({5})",
						plugin.Name, (order != null ? (System.Guid?)order.Id : null),
						newNumber, newOriginName, (newProducts != null ? (object)newProducts.Count() : "null"),
						traceId));
			}

			// The order is checked before newProducts, so when both are null the exception names
			// order.
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (newProducts == null)
				throw new ArgumentNullException(nameof(newProducts));
			// The order proxy is resolved only after both checks pass, so a lookup is never
			// attempted for an invalid call.
			var orderSource = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
				ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);
				if (isLogTraceEnabled) {
					Log.Trace("End method ChangePreliminaryOrder from plugin “" + plugin.Name + "” (" + traceId + ")");
				}
			}
		}
#endif

		#endregion
	}
}
