/*
 * Exposes the V8 plugin operations for kitchen-order external data, kitchen-order tabs, the group
 * main terminal, plugin custom data and host-terminal restaurant sections, each as an explicit
 * interface method that wraps an internal overload of this partial class. The methods share one
 * sequence: decide once whether trace logging is on, write a start trace tagged with a per-call
 * GUID, reject null arguments, resolve any API entity to its internal source, then, inside a
 * PreventDisposing scope, record a tagged metric, delegate and write an end trace. The plugin,
 * extensionPoint and Log members are shared state that these methods read.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.LanServer;
using Brarovo.CashServer.Services.Printing;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Data;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Data.Kitchen;
using IxteMex.Api.V8.Data.Orders;
using IxteMex.Api.V8.Data.Organization;
using IxteMex.Api.V8.Data.Organization.Sections;
using IxteMex.Api.V8.Data.Security;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;
using IEntity = IxteMexApiV8::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region IOperationServiceInternal Members

        /// <summary>
        /// Stores or replaces one key/value pair on a single item of a kitchen order, with the item
        /// picked by baseOrderItemId and isPublic passed through unchanged. The key and the value
        /// must both be non-null, while baseOrderItemId is a Guid and is not checked here.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, String key, String value, Boolean isPublic) {
            // The trace level is read once per call, so the start and end traces of one call
            // always agree on whether they are written. When tracing is off, the GUID creation and
            // the costly string interpolation are skipped entirely.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID ties the start and end trace lines of one call together when plugins call
            // in parallel. It stays String.Empty when tracing is off, and it is never written in
            // that case.
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            // The start trace runs before the null checks, so it has to handle a null order
            // itself. It casts to IEntity only when order is non-null, otherwise it interpolates a
            // null Guid?, which prints as empty, giving order="" in the log.
            if (isTraceEnabled)
                Log.Trace(
                    $"Start method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{(order == null ? (Guid?)null : ((IEntity)order).Id)}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" value=\"{value}\" isPublic=\"{isPublic}\" ({methodCallGuid})");
            // Arguments are checked in the order order, key, value. If several are null, the
            // exception names the first one in that sequence.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            // The order is resolved before the PreventDisposing scope and before the metric. If
            // resolution throws, the call ends without a metric or a Debug line, so the counter
            // only counts calls that got past this step.
            var kitchenOrderSource = GetKitchenOrderSource(order);
            // The using block releases the scope even when the delegated call throws. In that case
            // the End trace is skipped, so a Start line with no matching End for the same GUID
            // marks a failed call.
            using (PreventDisposing()) {
                // Each call records one metric, tagged with the API version and the calling
                // plugin's name and version. This lets the counts be split per plugin release.
                BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_kitchen_order_item_external_data", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                // Calls the internal overload that takes the resolved kitchen order source in
                // place of the API interface.
                AddOrUpdateKitchenOrderItemExternalData(kitchenOrderSource, baseOrderItemId, key, value, isPublic);
                if (isTraceEnabled)
                    Log.Trace($"End method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” ({methodCallGuid})");
            }
        }

        /// <summary>
        /// Removes one key from one order item's external data, using the same validation and
        /// resolution sequence as the add-or-update method but with no value argument.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, String key) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{(order == null ? (Guid?)null : ((IEntity)order).Id)}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({methodCallGuid})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_item_external_data", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                DeleteKitchenOrderItemExternalData(kitchenOrderSource, baseOrderItemId, key);
                if (isTraceEnabled)
                    Log.Trace($"End method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” ({methodCallGuid})");
            }
        }

        /// <summary>
        /// Reads one external-data value by key. Unlike the mutating methods, it writes no Debug
        /// line and only leaves a trace. The end trace interpolates the returned string directly,
        /// so a null result shows up as an empty value after "with".
        /// </summary>
        String IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, String key) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{(order == null ? (Guid?)null : ((IEntity)order).Id)}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({methodCallGuid})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            // Resolution happens before the metric here as well, so a read on an order that cannot
            // be resolved is not counted.
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_item_external_data_by_key", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                var ret = TryGetKitchenOrderItemExternalDataByKey(kitchenOrderSource, baseOrderItemId, key);
                if (isTraceEnabled)
                    Log.Trace($"End method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with {ret} ({methodCallGuid})");
                return ret;
            }
        }

        /// <summary>
        /// Lists an order item's external data and passes the publicDataOnly filter straight to the
        /// internal overload. Only order is required here, since no key is involved.
        /// </summary>
        IReadOnlyList<String> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, Boolean publicDataOnly) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{(order == null ? (Guid?)null : ((IEntity)order).Id)}\" baseOrderItemId=\"{baseOrderItemId}\" publicDataOnly=\"{publicDataOnly}\" ({methodCallGuid})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_order_item_all_external_data", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                var ret = GetKitchenOrderItemAllExternalData(kitchenOrderSource, baseOrderItemId, publicDataOnly);
                // Interpolating the list writes the result of the list object's ToString, not its
                // items. This differs from the sections method, which logs an item count.
                if (isTraceEnabled)
                    Log.Trace($"End method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with {ret} ({methodCallGuid})");
                return ret;
            }
        }

        /// <summary>
        /// Works on the order itself rather than on one of its items, so there is no
        /// baseOrderItemId. Otherwise it mirrors the item-level listing, including the lack of a
        /// Debug line.
        /// </summary>
        IReadOnlyList<String> IOperationServiceInternal.GetKitchenOrderAllExternalData(IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Boolean publicDataOnly) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{(order == null ? (Guid?)null : ((IEntity)order).Id)}\" publicDataOnly=\"{publicDataOnly}\" ({methodCallGuid})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_order_all_external_data", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                var ret = GetKitchenOrderAllExternalData(kitchenOrderSource, publicDataOnly);
                if (isTraceEnabled)
                    Log.Trace($"End method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with {ret} ({methodCallGuid})");
                return ret;
            }
        }

        /// <summary>
        /// Requires both order and tabName, then delegates to AddOrUpdateKitchenOrderTab. The
        /// delegated name drops the word External, so searches for the internal method must use
        /// that name.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder order, String tabName) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{(order == null ? (Guid?)null : ((IEntity)order).Id)}\" tabName=\"{tabName}\" ({methodCallGuid})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (tabName == null)
                throw new ArgumentNullException(nameof(tabName));
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_external_kitchen_order_tab", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
                AddOrUpdateKitchenOrderTab(kitchenOrderSource, tabName);
                if (isTraceEnabled)
                    Log.Trace($"End method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” ({methodCallGuid})");
            }
        }

        /// <summary>
        /// Takes only the order and delegates to DeleteKitchenOrderTab after the usual resolution
        /// step.
        /// </summary>
        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrder order) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{(order == null ? (Guid?)null : ((IEntity)order).Id)}\" ({methodCallGuid})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            var kitchenOrderSource = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.delete_external_kitchen_order_tab", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
                DeleteKitchenOrderTab(kitchenOrderSource);
                if (isTraceEnabled)
                    Log.Trace($"End method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” ({methodCallGuid})");
            }
        }

        /// <summary>
        /// Moves the group main terminal role to newTerminal, acting as the user resolved from
        /// credentials. The start trace records only the terminal id and leaves the credentials
        /// out. The null checks run credentials first, then newTerminal.
        /// </summary>
        void IOperationServiceInternal.ChangeGroupMainTerminal(IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal newTerminal, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method ChangeGroupMainTerminal from plugin “{plugin.Name}” with argument(s) newTerminal=\"{(newTerminal == null ? (Guid?)null : ((IEntity)newTerminal).Id)}\" ({methodCallGuid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (newTerminal == null)
                throw new ArgumentNullException(nameof(newTerminal));
            // Any extensionPoint other than its default value makes this call fail with
            // InvalidOperationException. The null checks run before this guard, so a null argument
            // still raises ArgumentNullException even on a notification handler's service.
            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException($"Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            // Resolving the terminal happens outside the scope, like the kitchen-order lookups, so
            // a failed lookup skips the metric.
            var terminalSource = GetTerminalSource(newTerminal);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.change_group_main_terminal", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                // GetUser runs inside the scope after the metric has been recorded. If the
                // credentials do not resolve, the call is already counted before the exception
                // leaves the method.
                ChangeGroupMainTerminal(GetUser(credentials), terminalSource);
                if (isTraceEnabled)
                    Log.Trace($"End method ChangeGroupMainTerminal from plugin “{plugin.Name}” ({methodCallGuid})");
            }
        }

        /// <summary>
        /// Stores or replaces a plugin custom-data entry. Both key and value must be non-null, and
        /// the call is also subject to the default-extension-point guard, which is checked after
        /// the arguments.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateCustomData(String key, String value) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method AddOrUpdateCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" value=\"{value}\" ({methodCallGuid})");
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException($"Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_custom_data", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
                AddOrUpdateCustomData(key, value);
                if (isTraceEnabled)
                    Log.Trace($"End method AddOrUpdateCustomData from plugin “{plugin.Name}” ({methodCallGuid})");
            }
        }

        /// <summary>
        /// Removes the entry for key and returns the Boolean from the internal overload unchanged.
        /// The end trace prints it as True or False.
        /// </summary>
        Boolean IOperationServiceInternal.TryRemoveCustomData(String key) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method TryRemoveCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({methodCallGuid})");
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException($"Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_remove_custom_data", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
                // The result is captured before the end trace so that the trace can log it and the
                // same value is returned from inside the scope.
                var ret = TryRemoveCustomData(key);
                if (isTraceEnabled)
                    Log.Trace($"End method TryRemoveCustomData from plugin “{plugin.Name}” with {ret} ({methodCallGuid})");
                return ret;
            }
        }

        /// <summary>
        /// Looks up one custom-data value by key and is restricted to the default extension point.
        /// The result is returned as the internal overload gives it, and a null string appears
        /// empty in the trace.
        /// </summary>
        String IOperationServiceInternal.TryGetCustomData(String key) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method TryGetCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({methodCallGuid})");
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException($"Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_custom_data", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
                var ret = TryGetCustomData(key);
                if (isTraceEnabled)
                    Log.Trace($"End method TryGetCustomData from plugin “{plugin.Name}” with {ret} ({methodCallGuid})");
                return ret;
            }
        }

        /// <summary>
        /// Takes no arguments, so the extension-point guard is the only precondition before the
        /// entries are cleared.
        /// </summary>
        void IOperationServiceInternal.ClearCustomData() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method ClearCustomData from plugin “{plugin.Name}” ({methodCallGuid})");
            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException($"Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.clear_custom_data", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
                ClearCustomData();
                if (isTraceEnabled)
                    Log.Trace($"End method ClearCustomData from plugin “{plugin.Name}” ({methodCallGuid})");
            }
        }

        /// <summary>
        /// Returns the dictionary from the internal overload directly, without copying or
        /// projecting it, after the same extension-point guard used by the other custom-data
        /// methods.
        /// </summary>
        IDictionary<String, String> IOperationServiceInternal.GetAllCustomData() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method GetAllCustomData from plugin “{plugin.Name}” ({methodCallGuid})");
            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException($"Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_all_custom_data", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
                var ret = GetAllCustomData();
                if (isTraceEnabled)
                    Log.Trace($"End method GetAllCustomData from plugin “{plugin.Name}” with {ret} ({methodCallGuid})");
                return ret;
            }
        }

        /// <summary>
        /// Has no extension-point guard, unlike the custom-data methods, so handler-specific
        /// services may call it too. It converts each section the host terminal reports into the V8
        /// restaurant-section interface.
        /// </summary>
        IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var methodCallGuid = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if (isTraceEnabled)
                Log.Trace($"Start method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” ({methodCallGuid})");
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_restaurant_sections", new Dictionary<string, object> {{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version} });
                // A new Projector is created for every call, so no projection state carries over
                // between calls.
                var projector = new Projector();
                // ToList runs the projection inside the PreventDisposing scope and fixes the
                // result before the scope closes. Each projected object is cast to the V8 section
                // interface, so a projection of another type would throw InvalidCastException
                // here.
                var ret = GetHostTerminalRestaurantSections().Select(e => (IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection)projector.CreateFrom(e)).ToList();
                // The end trace logs only the item count, for example "with 3 items", not the
                // list's contents.
                if (isTraceEnabled)
                    Log.Trace($"End method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” with {ret.Count} items ({methodCallGuid})");
                return ret;
            }
        }

        #endregion
    }
}
