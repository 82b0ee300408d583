/*
 * Exposes the V9 operation service to plugins: each explicit IOperationServiceInternal member
 * wraps an internal call of the same name in one fixed envelope. The envelope records a tagged
 * metric carrying the API version and the plugin's name and version. It writes start and end trace
 * messages joined by a per-call guid, checks arguments, and turns plugin-side objects into
 * internal sources through the Get…Source helpers. The internal call runs inside a
 * PreventDisposing scope, and results are converted to V9 interfaces with Data.Projector. All
 * members share the plugin, extensionPoint, Log and Services state of the partial class.
 */
extern alias IxteMexApiV9;
#pragma warning disable 618
using IxteMex.Api.V9.Data;
using Brarovo.Data.Model.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.Data.Core;
using IxteMex.Api.Extensions;
using Brarovo.Data.Model;
using IxteMex.Api.Attributes;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9
{
	/// <summary>
	/// Внутренняя часть сервиса операций
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Cancels sending of a delivery for the user resolved from the credentials. Credentials
		/// are checked before delivery, so when both are null the exception names credentials. The
		/// delivery is turned into its internal source before the PreventDisposing scope is
		/// entered, and the user is resolved inside it.
		/// </summary>
		void IOperationServiceInternal.CancelSend(IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials) {
			// The trace check is done once so that the start and end messages of a call agree.
			// When tracing is off, guid stays an empty string, and every use of it is guarded by
			// isTracing.
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			// The metric is recorded before any argument check, so calls that later throw
			// ArgumentNullException or InvalidOperationException are still counted.
			BrarovoMetrics.RecordWithTags("brarovo.api.cancel_send", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			// A null delivery is logged rather than dereferenced: the conditional yields a null
			// Guid?, which String.Format renders as an empty string.
			if (isTracing) Log.Trace(String.Format("Start method CancelSend from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, (delivery == null ? (Guid?)null : delivery.Id), guid));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (delivery == null) throw new ArgumentNullException("delivery");
			// A non-default extensionPoint marks a service instance handed to a notification event
			// handler. Such instances refuse this operation before any lookup of the delivery or
			// the user.
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");
			var deliveryOrderSource = GetDeliveryOrderSource(delivery);
			// The using block disposes the PreventDisposing scope on every exit from it, including
			// when GetUser or the internal call throws.
			using (PreventDisposing()) {
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelSend operation", plugin.Name);
				CancelSend(user, deliveryOrderSource);
				// The end trace is written only on success, so a start message whose guid has no
				// matching end message marks a call that threw.
				if (isTracing) Log.Trace("End method CancelSend from plugin “" + plugin.Name + "” (" + guid + ")");
			}
		}

		/// <summary>
		/// Same envelope as CancelSend: credentials, then delivery, then extensionPoint are
		/// checked, and the delivery source is resolved before the scope is entered. Then the bill
		/// is printed for the resolved user.
		/// </summary>
		void IOperationServiceInternal.PrintDeliveryBill(IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials) {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.print_delivery_bill", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace(String.Format("Start method PrintDeliveryBill from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, (delivery == null ? (Guid?)null : delivery.Id), guid));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (delivery == null) throw new ArgumentNullException("delivery");
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");
			var deliveryOrderSource = GetDeliveryOrderSource(delivery);
			using (PreventDisposing()) {
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
				PrintDeliveryBill(user, deliveryOrderSource);
				if (isTracing) Log.Trace("End method PrintDeliveryBill from plugin “" + plugin.Name + "” (" + guid + ")");
			}
		}

		/// <summary>
		/// Unlike the delivery methods above, this one takes raw values with no credentials, no
		/// null checks and no extensionPoint check, and passes all three arguments unchanged to the
		/// internal overload.
		/// </summary>
		void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, String OpinionComment, IDictionary<Guid, Int32> Marks) {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.change_delivery_opinion", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			// Marks is interpolated directly, so the trace shows whatever its ToString returns,
			// not its individual entries.
			if (isTracing) Log.Trace($"Start method ChangeDeliveryOpinion from plugin “{plugin.Name}” with argument(s) DeliveryId=\"{DeliveryId}\" OpinionComment=\"{OpinionComment}\" Marks=\"{Marks}\" ({guid})");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
				ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
				if (isTracing) Log.Trace("End method ChangeDeliveryOpinion from plugin “" + plugin.Name + "” (" + guid + ")");
			}
		}

		/// <summary>
		/// Takes no arguments. The Guid from the internal call is returned as is and appears in the
		/// end trace.
		/// </summary>
		Guid IOperationServiceInternal.GetHostAgentId() {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_host_agent_id", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace("Start method GetHostAgentId from plugin “" + plugin.Name + "” (" + guid + ")");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);
				var result = GetHostAgentId();
				if (isTracing) Log.Trace($"End method GetHostAgentId from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Same shape as GetHostAgentId: no arguments, no projection, and the internal Guid is
		/// returned and traced.
		/// </summary>
		Guid IOperationServiceInternal.GetHostDatabaseId() {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_host_database_id", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace("Start method GetHostDatabaseId from plugin “" + plugin.Name + "” (" + guid + ")");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);
				var result = GetHostDatabaseId();
				if (isTracing) Log.Trace($"End method GetHostDatabaseId from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Converts the internal terminal into the V9 ITerminal with a Projector created for this
		/// call only.
		/// </summary>
		IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal IOperationServiceInternal.GetHostTerminal() {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace("Start method GetHostTerminal from plugin “" + plugin.Name + "” (" + guid + ")");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);
				// The projection runs inside the scope, so the internal object is converted while
				// disposing is prevented.
				var result = new Data.Projector().CreateFrom(GetHostTerminal());
				if (isTracing) Log.Trace($"End method GetHostTerminal from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// One Projector is shared by every element of the list. ToList forces the lazy Select
		/// inside the using block, so the internal sequence is fully enumerated before the scope
		/// ends. For three terminals the end trace reads "with 3 items".
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminals() {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace("Start method GetTerminals from plugin “" + plugin.Name + "” (" + guid + ")");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);
				var projector = new Data.Projector();
				var result = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();
				if (isTracing) Log.Trace($"End method GetTerminals from plugin “{plugin.Name}” with {result.Count} items ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Unlike the other getters, the settings object from the internal call is returned without
		/// any Projector conversion.
		/// </summary>
		IxteMexApiV9::IxteMex.Api.Data.Organization.IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings() {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_settings", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace("Start method GetHostTerminalSettings from plugin “" + plugin.Name + "” (" + guid + ")");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);
				var result = GetHostTerminalSettings();
				if (isTracing) Log.Trace($"End method GetHostTerminalSettings from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Reads the points of sale from Services.LocalDevices rather than from an internal method
		/// of the same name. AsEnumerable lets the LINQ Select and ToList run over them.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale() {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_points_of_sale", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace("Start method GetHostTerminalPointsOfSale from plugin “" + plugin.Name + "” (" + guid + ")");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);
				var projector = new Data.Projector();
				// ToList materialises the projected list before the scope is left, and the trace
				// reports its Count.
				var result = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
				if (isTracing) Log.Trace($"End method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Converts the internal terminals group with a fresh Projector, the same way
		/// GetHostTerminal converts a terminal.
		/// </summary>
		IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup() {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminals_group", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace("Start method GetHostTerminalsGroup from plugin “" + plugin.Name + "” (" + guid + ")");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(GetHostTerminalsGroup());
				if (isTracing) Log.Trace($"End method GetHostTerminalsGroup from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

		/// <summary>
		/// The group is checked for null only after the start trace, which logs its id or an empty
		/// value. It is then resolved to its internal source before the scope is entered, and each
		/// point of sale is projected with one shared Projector.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_points_of_sale", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace(String.Format("Start method GetTerminalsGroupPointsOfSale from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, (terminalsGroup == null ? (Guid?)null : terminalsGroup.Id), guid));
			if (terminalsGroup == null) throw new ArgumentNullException("terminalsGroup");
			// Resolution happens outside PreventDisposing, so any failure in
			// GetTerminalsGroupSource surfaces before the scope exists.
			var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);
				var projector = new Data.Projector();
				var result = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
				if (isTracing) Log.Trace($"End method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Same flow as GetTerminalsGroupPointsOfSale: null check, source lookup, then the internal
		/// call inside the scope, with each restaurant section projected and gathered by ToList.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_restaurant_sections", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace(String.Format("Start method GetTerminalsGroupRestaurantSections from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, (terminalsGroup == null ? (Guid?)null : terminalsGroup.Id), guid));
			if (terminalsGroup == null) throw new ArgumentNullException("terminalsGroup");
			var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);
				var projector = new Data.Projector();
				var result = GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
				if (isTracing) Log.Trace($"End method GetTerminalsGroupRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Same flow again, returning the group's terminals projected to V9 ITerminal. The end
		/// trace reports the item count rather than the items.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_terminals", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace(String.Format("Start method GetTerminalsGroupTerminals from plugin “{0}” with argument(s) terminalsGroup=\"{1}\" ({2})", plugin.Name, (terminalsGroup == null ? (Guid?)null : terminalsGroup.Id), guid));
			if (terminalsGroup == null) throw new ArgumentNullException("terminalsGroup");
			var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);
				var projector = new Data.Projector();
				var result = GetTerminalsGroupTerminals(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
				if (isTracing) Log.Trace($"End method GetTerminalsGroupTerminals from plugin “{plugin.Name}” with {result.Count} items ({guid})");
				return result;
			}
		}

		/// <summary>
		/// Checks the terminal for null, resolves it to its internal source, and returns the
		/// internal string result without conversion.
		/// </summary>
		string IOperationServiceInternal.TryGetTerminalAddress(IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal terminal) {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_terminal_address", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace(String.Format("Start method TryGetTerminalAddress from plugin “{0}” with argument(s) terminal=\"{1}\" ({2})", plugin.Name, (terminal == null ? (Guid?)null : terminal.Id), guid));
			if (terminal == null) throw new ArgumentNullException("terminal");
			var terminalSource = GetTerminalSource(terminal);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);
				var result = TryGetTerminalAddress(terminalSource);
				// The end trace uses string concatenation, so a null result adds nothing and the
				// message reads "with  (" followed by the guid.
				if (isTracing) Log.Trace("End method TryGetTerminalAddress from plugin “" + plugin.Name + "” with " + result + " (" + guid + ")");
				return result;
			}
		}

		/// <summary>
		/// Takes no arguments and converts the internal restaurant with a fresh Projector inside
		/// the scope before tracing and returning it.
		/// </summary>
		IxteMexApiV9::IxteMex.Api.Data.Organization.IRestaurant IOperationServiceInternal.GetHostRestaurant() {
			bool isTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTracing ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_host_restaurant", new Dictionary<string, object> {
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTracing) Log.Trace("Start method GetHostRestaurant from plugin “" + plugin.Name + "” (" + guid + ")");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(GetHostRestaurant());
				if (isTracing) Log.Trace($"End method GetHostRestaurant from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}
	}
}
