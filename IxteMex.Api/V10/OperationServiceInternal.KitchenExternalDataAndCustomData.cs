/*
 * Plugin-facing V10 operations for kitchen order external data (order-level and item-level
 * key/value entries), external kitchen order tabs, changing a group's main terminal, and plugin
 * custom data. Each is an explicit interface implementation that delegates to an overload on this
 * class with the same or a similar name. Every wrapper runs the same steps: check once whether
 * trace logging is on, record a tagged metric, write a start trace, validate arguments, and
 * resolve any order or terminal argument into a source. Then, inside a PreventDisposing scope, it
 * logs at debug level, delegates, writes an end trace and returns. The terminal and custom data
 * operations also throw unless extensionPoint holds its default value.
 */
using System;
using System.Collections.Generic;
using log4net.Core;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Looks up one external data value by key on a whole kitchen order, given as an interface
		/// object. The caller must pass a non-null order and key. The lookup and its return value
		/// come from the private overload that takes the resolved order source.
		/// </summary>
		string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key) {
			// The trace level is read once and reused for both the start and end traces. This way
			// a call never writes an end trace without its start trace, even if the log level
			// changes during the call.
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			// A fresh Guid is made only when tracing is on, so the extra allocation is skipped
			// otherwise. The same id is appended to the start and end traces, which lets them be
			// paired when calls from several plugins interleave in the log.
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before any argument check. Calls that later throw
			// ArgumentNullException are still counted, tagged with the API version and the calling
			// plugin's name and version.
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_external_data_by_key",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			// The start trace comes before validation, so order may still be null here. The
			// conditional cast to Guid? lets a null order print as an empty value instead of
			// throwing NullReferenceException inside the log call.
			if(tracing) Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{(order != null ? (Guid?)order.Id : null)}\" key=\"{key}\" ({operationId})");
			// Validation happens after the start trace. A rejected call therefore leaves a start
			// trace with no matching end trace.
			if(order == null) throw new ArgumentNullException("order");
			if(key == null) throw new ArgumentNullException("key");

			// The order is resolved into its source outside the PreventDisposing scope. If the
			// lookup throws, that scope is never entered and nothing is delegated.
			var orderSource = GetKitchenOrderSource(order);
			// The using block disposes whatever PreventDisposing returns once the delegated call
			// finishes or throws, so the scope covers exactly the delegated work.
			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
				// This resolves to the private overload taking the order source, not back to this
				// explicit interface member, so there is no recursion.
				string result = TryGetKitchevaldeNexternalDataByKey(orderSource, key);
				// If the delegated call throws, this end trace is skipped and the exception
				// reaches the plugin unchanged.
				if(tracing) Log.Trace($"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// The overload for callers that only hold the order's Guid. It has no null check on the
		/// order, because a Guid cannot be null, and no source lookup. The id is passed straight to
		/// the private overload.
		/// </summary>
		string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_external_data_by_key",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" key=\"{key}\" ({operationId})");
			// Only the key is validated. An empty Guid is not rejected here and is passed through
			// as is.
			if(key == null) throw new ArgumentNullException("key");

			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
				// Unlike the order-based overload, this delegates by id, so any failure to find
				// the order comes from the private overload.
				string result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
				if(tracing) Log.Trace($"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// Adds or replaces an external data entry under key on one item of the order, identified
		/// by baseOrderItemId. The order, key and entry must all be non-null.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_kitchen_order_item_external_data",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{(order != null ? (Guid?)order.Id : null)}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({operationId})");
			if(order == null) throw new ArgumentNullException("order");
			if(key == null) throw new ArgumentNullException("key");
			// The entry object itself must be non-null. The start trace above prints it through
			// interpolation before this check, so a null entry shows there as an empty value.
			if(externalDataItem == null) throw new ArgumentNullException("externalDataItem");

			var orderSource = GetKitchenOrderSource(order);
			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
				// Nothing is returned. Success is shown only by the absence of an exception and by
				// the end trace when tracing is on.
				AddOrUpdateKitchenOrderItemExternalData(orderSource, baseOrderItemId, key, externalDataItem);
				if(tracing) Log.Trace($"End method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <summary>
		/// Deletes the external data entry under key from one item of the order. It requires a
		/// non-null order and key but, unlike AddOrUpdate, no entry object.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_item_external_data",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{(order != null ? (Guid?)order.Id : null)}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({operationId})");
			if(order == null) throw new ArgumentNullException("order");
			if(key == null) throw new ArgumentNullException("key");

			var orderSource = GetKitchenOrderSource(order);
			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
				// This method doesn't report whether an entry existed under key. Any such outcome
				// is left to the private overload.
				DeleteKitchenOrderItemExternalData(orderSource, baseOrderItemId, key);
				if(tracing) Log.Trace($"End method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <summary>
		/// Item-level counterpart of the order-level key lookup. It takes the extra baseOrderItemId
		/// and passes it with the resolved source and the key.
		/// </summary>
		string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_item_external_data_by_key",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{(order != null ? (Guid?)order.Id : null)}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({operationId})");
			if(order == null) throw new ArgumentNullException("order");
			if(key == null) throw new ArgumentNullException("key");

			var orderSource = GetKitchenOrderSource(order);
			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", plugin.Name);
				// The result string is written into the end trace, so returned values appear in
				// trace logs.
				string result = TryGetKitchenOrderItemExternalDataByKey(orderSource, baseOrderItemId, key);
				if(tracing) Log.Trace($"End method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// Returns all external data of one order item as a read-only dictionary. No key is needed,
		/// so only the order is checked for null. publicDataOnly is passed through unchanged to
		/// filter entries.
		/// </summary>
		IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_order_item_all_external_data",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{(order != null ? (Guid?)order.Id : null)}\" baseOrderItemId=\"{baseOrderItemId}\" publicDataOnly=\"{publicDataOnly}\" ({operationId})");
			if(order == null) throw new ArgumentNullException("order");

			var orderSource = GetKitchenOrderSource(order);
			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", plugin.Name);
				// The end trace interpolates the dictionary object itself, so what is logged
				// depends on that object's ToString and not on a listing written here.
				var result = GetKitchenOrderItemAllExternalData(orderSource, baseOrderItemId, publicDataOnly);
				if(tracing) Log.Trace($"End method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// Order-level counterpart of the item-level bulk read above. It needs only the order and
		/// the publicDataOnly flag.
		/// </summary>
		IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IKitchenOrder order, bool publicDataOnly) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_order_all_external_data",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{(order != null ? (Guid?)order.Id : null)}\" publicDataOnly=\"{publicDataOnly}\" ({operationId})");
			if(order == null) throw new ArgumentNullException("order");

			var orderSource = GetKitchenOrderSource(order);
			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", plugin.Name);
				// Delegates with the resolved source. The returned dictionary is handed to the
				// plugin as the same object the private overload returned.
				var result = GetKitchenOrderAllExternalData(orderSource, publicDataOnly);
				if(tracing) Log.Trace($"End method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// Adds or updates the external tab for the order under the given name. Both the order and
		/// tabName must be non-null.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IKitchenOrder order, string tabName) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_external_kitchen_order_tab",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{(order != null ? (Guid?)order.Id : null)}\" tabName=\"{tabName}\" ({operationId})");
			if(order == null) throw new ArgumentNullException(nameof(order));
			if(tabName == null) throw new ArgumentNullException(nameof(tabName));

			var orderSource = GetKitchenOrderSource(order);
			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
				// The interface member name includes "External" but delegates to
				// AddOrUpdateKitchenOrderTab. Searching for the private method by the interface
				// name will not find it.
				AddOrUpdateKitchenOrderTab(orderSource, tabName);
				if(tracing) Log.Trace($"End method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <summary>
		/// Removes the order's external tab. It takes only the order, so there is no name to
		/// validate.
		/// </summary>
		void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IKitchenOrder order) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.delete_external_kitchen_order_tab",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{(order != null ? (Guid?)order.Id : null)}\" ({operationId})");
			if(order == null) throw new ArgumentNullException(nameof(order));

			var orderSource = GetKitchenOrderSource(order);
			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
				// Delegates to DeleteKitchenOrderTab, whose name likewise drops "External".
				DeleteKitchenOrderTab(orderSource);
				if(tracing) Log.Trace($"End method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <summary>
		/// Makes newTerminal the group's main terminal on behalf of the user behind credentials. It
		/// is refused from the service given to a notification event handler.
		/// </summary>
		void IOperationServiceInternal.ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.change_group_main_terminal",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method ChangeGroupMainTerminal from plugin “{plugin.Name}” with argument(s) newTerminal=\"{(newTerminal != null ? (Guid?)newTerminal.Id : null)}\" ({operationId})");
			// Credentials are checked before newTerminal. When both are null, the exception names
			// credentials.
			if(credentials == null) throw new ArgumentNullException(nameof(credentials));
			if(newTerminal == null) throw new ArgumentNullException(nameof(newTerminal));
			// A non-default extensionPoint means this service instance belongs to a notification
			// event handler. Per the exception message, this operation must go through the default
			// operation service instead.
			if(extensionPoint != default(ExtensionPoints)) {
				throw new InvalidOperationException("Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// The terminal is resolved before entering the scope. The user, however, is obtained
			// inside it.
			var terminalSource = GetTerminalSource(newTerminal);
			using(PreventDisposing()) {
				// Because the user is looked up inside the scope, a failure in GetUser still
				// happens while the PreventDisposing scope is active.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", plugin.Name);
				// The resolved user and terminal source are handed to the private overload in that
				// order.
				ChangeGroupMainTerminal(user, terminalSource);
				if(tracing) Log.Trace($"End method ChangeGroupMainTerminal from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <summary>
		/// Stores a custom data value under key for the calling plugin, replacing any existing
		/// value. Null keys or values are rejected, and calls from a notification event handler's
		/// service are refused.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_custom_data",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			// The value is written verbatim into the start trace, so stored custom data appears in
			// logs whenever tracing is on.
			if(tracing) Log.Trace($"Start method AddOrUpdateCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" value=\"{value}\" ({operationId})");
			if(key == null) throw new ArgumentNullException(nameof(key));
			if(value == null) throw new ArgumentNullException(nameof(value));
			// The same extensionPoint rule as ChangeGroupMainTerminal applies to every custom data
			// operation here. The check comes after argument validation, so null arguments are
			// reported first.
			if(extensionPoint != default(ExtensionPoints)) {
				throw new InvalidOperationException("Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
				// Delegates with the original key and value. No source lookup is needed because
				// custom data is not tied to an order or terminal.
				AddOrUpdateCustomData(key, value);
				if(tracing) Log.Trace($"End method AddOrUpdateCustomData from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <summary>
		/// Removes the custom data stored under key. It returns the private overload's result
		/// rather than throwing when there is nothing to remove.
		/// </summary>
		bool IOperationServiceInternal.TryRemoveCustomData(string key) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_remove_custom_data",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method TryRemoveCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({operationId})");
			if(key == null) throw new ArgumentNullException(nameof(key));
			if(extensionPoint != default(ExtensionPoints)) {
				throw new InvalidOperationException("Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
				// The boolean is also written into the end trace, so the outcome of a removal can
				// be read from trace logs.
				bool result = TryRemoveCustomData(key);
				if(tracing) Log.Trace($"End method TryRemoveCustomData from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// Reads the custom data value stored under key and returns whatever the private overload
		/// yields, including for a key that has nothing stored.
		/// </summary>
		string IOperationServiceInternal.TryGetCustomData(string key) {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_custom_data",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method TryGetCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({operationId})");
			if(key == null) throw new ArgumentNullException(nameof(key));
			if(extensionPoint != default(ExtensionPoints)) {
				throw new InvalidOperationException("Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
				// The returned value is written into the end trace in the same way stored values
				// are written by AddOrUpdateCustomData.
				var result = TryGetCustomData(key);
				if(tracing) Log.Trace($"End method TryGetCustomData from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// Clears the calling plugin's custom data. It takes no arguments, so the only precondition
		/// is the extensionPoint check.
		/// </summary>
		void IOperationServiceInternal.ClearCustomData() {
			var tracing = Log.Logger.IsEnabledFor(Level.Trace);
			var operationId = tracing ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.clear_custom_data",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if(tracing) Log.Trace($"Start method ClearCustomData from plugin “{plugin.Name}” ({operationId})");
			// The start trace is already written when this check throws. A refused call therefore
			// appears in trace logs with no end trace.
			if(extensionPoint != default(ExtensionPoints)) {
				throw new InvalidOperationException("Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using(PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
				// Nothing is returned. Completion is shown only by the end trace when tracing is
				// enabled.
				ClearCustomData();
				if(tracing) Log.Trace($"End method ClearCustomData from plugin “{plugin.Name}” ({operationId})");
			}
		}
	}
}
