/*
 * Exposes host terminal, terminal group, restaurant, delivery, order external data, removal type,
 * donation type and product lookups to plugins through explicit implementations of the internal
 * operation service interface. Every method follows one pipeline: decide once whether trace
 * logging is on and log a start line, check any arguments, and turn API-side arguments into their
 * internal counterparts. Then, inside a PreventDisposing scope, it records a tagged metric, calls
 * the matching helper or service, and maps any returned data object through a fresh Projector.
 * Lists are materialized with ToList before the scope closes. The plugin member and the Services
 * accessor are the shared state read by the calls.
 */
extern alias IxteMexApiV8;
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V8 {
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
	#region IOperationServiceInternal

		/// <summary>
		/// Lists the points of sale known to the local devices service on this host, projected one
		/// by one into API objects.
		/// </summary>
		IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale() {
			// The trace check is read once per call, so the start and end lines are written
			// together or not at all, even if the log level changes during the call.
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// A fresh GUID tags the start and end trace lines of one call so that interleaved
			// calls can be paired in the log; when tracing is off it stays empty and no GUID is
			// generated.
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” ({__apiLogRequestUid})");
			}

			// The object returned by PreventDisposing is disposed when the block exits, also on an
			// exception; if an exception escapes, the End trace line is never written.
			using (PreventDisposing()) {
				// Each call counts under its own metric name, tagged with API version V8 and the
				// calling plugin's name and version; a new tag dictionary is built on every call.
				BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_points_of_sale", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				// One Projector instance serves every element of this call's result.
				var projector = new Projector();
				// ToList forces every projection to run now, inside the PreventDisposing scope;
				// returning the deferred Select would run the projections only when the caller
				// enumerates, after the scope has closed.
				var result = Services.LocalDevices
					.PointsOfSale
					.AsEnumerable()
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Returns the host's terminals group as a single projected object rather than a list.
		/// </summary>
		ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup() {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetHostTerminalsGroup from plugin “{plugin.Name}” ({__apiLogRequestUid})");
			}

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminals_group", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				// The class's own GetHostTerminalsGroup overload (not this explicit interface
				// member) supplies the internal group; the End trace line prints the projected
				// object's string form.
				var result = new Projector().CreateFrom(GetHostTerminalsGroup());

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetHostTerminalsGroup from plugin “{plugin.Name}” with {result} ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Projects the points of sale belonging to the given terminals group.
		/// </summary>
		IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup) {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				// The start line uses terminalsGroup?.Id because it is written before the null
				// check, so a null argument logs an empty id and then throws.
				Log.Trace($"Start method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({__apiLogRequestUid})");
			}

			// Null is rejected after the start line but before any metric is recorded or the scope
			// is entered, so a failed call leaves a start trace with no matching end.
			if (terminalsGroup == null) {
				throw new ArgumentNullException("terminalsGroup");
			}

			// The API-side group is turned into the internal value the helper works with before
			// the PreventDisposing scope opens; an exception from this step likewise skips the
			// metric.
			var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_points_of_sale", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				var projector = new Projector();
				// The helper's result is mapped element by element and materialized inside the
				// scope, as in the host points-of-sale list.
				var result = GetTerminalsGroupPointsOfSale(terminalsGroupSource)
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Same flow as the group points-of-sale query, but returns the restaurant sections of the
		/// group.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup) {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetTerminalsGroupRestaurantSections from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({__apiLogRequestUid})");
			}

			if (terminalsGroup == null) {
				throw new ArgumentNullException("terminalsGroup");
			}

			var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_restaurant_sections", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				var projector = new Projector();
				// Sections are projected and listed before the scope closes; an empty helper
				// result gives an empty list, logged as 0 items.
				var result = GetTerminalsGroupRestaurantSections(terminalsGroupSource)
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetTerminalsGroupRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Same flow again, for the terminals that make up the group.
		/// </summary>
		IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup) {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetTerminalsGroupTerminals from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({__apiLogRequestUid})");
			}

			if (terminalsGroup == null) {
				throw new ArgumentNullException("terminalsGroup");
			}

			var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_terminals", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				var projector = new Projector();
				// Projected terminals are materialized inside the scope, like the two other group
				// queries.
				var result = GetTerminalsGroupTerminals(terminalsGroupSource)
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetTerminalsGroupTerminals from plugin “{plugin.Name}” with {result.Count} items ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Returns the address string the helper yields for the terminal; strings need no
		/// projection.
		/// </summary>
		string? IOperationServiceInternal.TryGetTerminalAddress(ITerminal terminal) {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method TryGetTerminalAddress from plugin “{plugin.Name}” with argument(s) terminal=\"{terminal?.Id}\" ({__apiLogRequestUid})");
			}

			if (terminal == null) {
				throw new ArgumentNullException("terminal");
			}

			// The terminal is turned into its internal form after the null check and outside the
			// disposal scope.
			var terminalSource = GetTerminalSource(terminal);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.try_get_terminal_address", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				// The nullable result is returned unchanged; a null result appears as an empty
				// value in the End trace line, since interpolation renders null as an empty
				// string.
				var result = TryGetTerminalAddress(terminalSource);

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method TryGetTerminalAddress from plugin “{plugin.Name}” with {result} ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Returns the host restaurant as one projected object.
		/// </summary>
		IRestaurant IOperationServiceInternal.GetHostRestaurant() {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetHostRestaurant from plugin “{plugin.Name}” ({__apiLogRequestUid})");
			}

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_host_restaurant", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				// The class's own GetHostRestaurant overload supplies the internal restaurant that
				// the Projector maps.
				var result = new Projector().CreateFrom(GetHostRestaurant());

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetHostRestaurant from plugin “{plugin.Name}” with {result} ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		IDeliverySettings? IOperationServiceInternal.GetHostDeliverySettings() {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetHostDeliverySettings from plugin “{plugin.Name}” ({__apiLogRequestUid})");
			}

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_host_delivery_settings", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				// Whatever the inner GetHostDeliverySettings overload returns goes straight into
				// Projector.CreateFrom; the nullable return type of this member lets it hand back
				// null.
				var result = new Projector().CreateFrom(GetHostDeliverySettings());

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetHostDeliverySettings from plugin “{plugin.Name}” with {result} ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Front delivery settings come from the front entity store as a singleton, unlike the host
		/// delivery settings, which come from a helper.
		/// </summary>
		IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings() {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetFrontDeliverySettings from plugin “{plugin.Name}” ({__apiLogRequestUid})");
			}

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_front_delivery_settings", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				// The cash server IFrontDeliverySettings type is written by full name because the
				// API interface of the same simple name is also in scope and is the return type
				// here.
				var result = new Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetFrontDeliverySettings from plugin “{plugin.Name}” with {result} ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Stores the given id through the delivery terminals service; the method is void, so
		/// nothing is projected and the End trace line carries no result.
		/// </summary>
		void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId) {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method RegisterDeliveryTerminal from plugin “{plugin.Name}” with argument(s) deliveryTerminalId=\"{deliveryTerminalId}\" ({__apiLogRequestUid})");
			}

			// Only an operation service whose extensionPoint equals the default enum value may
			// register; any other value throws before the metric is recorded or the scope is
			// opened.
			if (extensionPoint != default(ExtensionPoints)) {
				throw new InvalidOperationException($"Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.");
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.register_delivery_terminal", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method RegisterDeliveryTerminal from plugin “{plugin.Name}” ({__apiLogRequestUid})");
				}
			}
		}

		/// <summary>
		/// Looks up one external data value of the order by key; both arguments are required.
		/// </summary>
		string? IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key) {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method TryGetOrderExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({__apiLogRequestUid})");
			}

			if (order == null) {
				throw new ArgumentNullException("order");
			}
			// The key is checked after the order, so when both are null the exception names order.
			if (key == null) {
				throw new ArgumentNullException("key");
			}

			// The order is turned into its internal form only after both checks pass.
			var orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.try_get_order_external_data_by_key", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				// The nullable string from the helper is returned unchanged; plain strings need no
				// projection.
				var result = TryGetOrderExternalDataByKey(orderSource, key);

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method TryGetOrderExternalDataByKey from plugin “{plugin.Name}” with {result} ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Returns the order's external data as strings; publicDataOnly is passed straight to the
		/// helper, which applies it.
		/// </summary>
		IReadOnlyList<string> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly) {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetOrderAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" publicDataOnly=\"{publicDataOnly}\" ({__apiLogRequestUid})");
			}

			if (order == null) {
				throw new ArgumentNullException("order");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_order_all_external_data", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				// The helper's list is returned as is, without a Projector, since its elements are
				// strings.
				var result = GetOrderAllExternalData(orderSource, publicDataOnly);

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetOrderAllExternalData from plugin “{plugin.Name}” with {result} ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Lists removal types from the server entity store that are not deleted and have
		/// IsAvailableForManualInFront set.
		/// </summary>
		IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes() {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetActiveRemovalTypes from plugin “{plugin.Name}” ({__apiLogRequestUid})");
			}

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_active_removal_types", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				var projector = new Projector();
				// The predicate goes to GetAllNotDeleted, so the flag filter and the not-deleted
				// filter apply together; AsEnumerable makes the following Select bind to LINQ to
				// Objects before ToList materializes it.
				var result = Services.ServerEntities
					.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront)
					.AsEnumerable()
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetActiveRemovalTypes from plugin “{plugin.Name}” with {result.Count} items ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Lists the donation types the helper returns as compatible with the order, projected into
		/// API objects.
		/// </summary>
		IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order) {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({__apiLogRequestUid})");
			}

			if (order == null) {
				throw new ArgumentNullException("order");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_donation_types_compatible_with", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				var projector = new Projector();
				// The order is resolved before the scope; the helper's result is projected and
				// materialized inside it.
				var result = GetDonationTypesCompatibleWith(orderSource)
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with {result.Count} items ({__apiLogRequestUid})");
				}

				return result;
			}
		}

		/// <summary>
		/// Lists products from the class's own GetActiveProducts helper; it takes no arguments, so
		/// nothing is checked or resolved.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts() {
			bool __apiLogIsTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string __apiLogRequestUid = __apiLogIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (__apiLogIsTraceEnabled) {
				Log.Trace($"Start method GetActiveProducts from plugin “{plugin.Name}” ({__apiLogRequestUid})");
			}

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_active_products", new Dictionary<string, object> { { "brarovo.api_version", "V8" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
				var projector = new Projector();
				// As with the other lists, ToList inside the scope makes each product projection
				// run before disposal protection ends.
				var result = GetActiveProducts()
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (__apiLogIsTraceEnabled) {
					Log.Trace($"End method GetActiveProducts from plugin “{plugin.Name}” with {result.Count} items ({__apiLogRequestUid})");
				}

				return result;
			}
		}

	#endregion
	}
}
