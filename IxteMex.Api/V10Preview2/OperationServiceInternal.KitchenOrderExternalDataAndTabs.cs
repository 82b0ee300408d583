/*
 * Wraps kitchen-order external data, kitchen-order tab, main-terminal and custom-data operations
 * as explicit IOperationServiceInternal members, each delegating to a class member of the same or
 * a close name. Every wrapper follows one order: check once whether trace logging is on, record a
 * metric tagged with API version and plugin name and version, write a Start trace, reject null
 * arguments, convert API objects with GetKitchenOrderSource or GetTerminalSource, then run the
 * inner call inside a PreventDisposing scope. The extern aliases separate the V10 and V10Preview2
 * assemblies, which both declare the IxteMex.Api namespace.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using log4net;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using Telemetry = Brarovo.Telemetry;
using CashData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Removes one order-level external data entry by key: it validates both arguments,
        /// converts the order, and passes the converted order and the key unchanged to the class
        /// member of the same name.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
        {
            // The trace check is read once per call, so the Start and End lines of one call are
            // both written or both skipped, even if the level changes while the call runs.
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh Guid pairs the Start and End trace lines of one call when several calls
            // interleave. When trace is off it stays empty, is never used, and no Guid is created.
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before argument validation, so calls that end in
            // ArgumentNullException are still counted.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_external_data", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            // The Start trace also comes before validation, so it reads order?.Id; a null order
            // logs an empty id here and throws just below.
            if (hasTraceLogging)
                Log.Trace($"Start method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({callId})");

            // Null checks run in parameter order, so when both arguments are null the exception
            // names order.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            // The conversion runs before the PreventDisposing scope opens, so an exception it
            // throws leaves that scope untouched.
            var orderCasted = GetKitchenOrderSource(order);
            // The using block disposes the returned object when the block exits, whether the inner
            // call returns or throws.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
                // An explicit interface member cannot be called by its simple name, so this binds
                // to a class member of the same name that takes the converted order, not back to
                // this method.
                DeleteKitchevaldeNexternalData(orderCasted, key);
                // The End trace is written only after the inner call returns, so a Start line
                // whose call id has no End line marks a call that threw.
                if (hasTraceLogging)
                    Log.Trace($"End method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Reads one order-level external data value by key for an order object; the returned
        /// string goes unchanged to the plugin and into the End trace.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_external_data_by_key", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({callId})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var orderCasted = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                // The result is handed back as is. When it is null, the interpolated End trace
                // shows an empty value after "with".
                var result = TryGetKitchevaldeNexternalDataByKey(orderCasted, key);
                if (hasTraceLogging)
                    Log.Trace($"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Overload that takes the order id instead of an order object. A Guid cannot be null, so
        /// only key is checked and no conversion runs; the id, including Guid.Empty, reaches the
        /// inner call unchanged.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_external_data_by_key", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" key=\"{key}\" ({callId})");

            // No extension-point guard applies here, so this overload, like the other
            // kitchen-order wrappers, is accepted from any operation service.
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                // Binds to the class member taking a Guid and a string, not to the overload taking
                // a converted order.
                var result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
                if (hasTraceLogging)
                    Log.Trace($"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Adds or replaces one external data entry on an order item, identified by the order plus
        /// baseOrderItemId. Order, key and item are null-checked; baseOrderItemId is passed through
        /// unchecked.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key, IxteMexApiV10::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_kitchen_order_item_external_data", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            // The item is formatted through its ToString in the Start trace, before its null
            // check.
            if (hasTraceLogging)
                Log.Trace($"Start method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({callId})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            // The item check comes last, so a call with null key and null item reports key.
            if (externalDataItem == null)
                throw new ArgumentNullException(nameof(externalDataItem));

            var orderCasted = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                // The converted order, item id, key and data item reach the inner member in the
                // same order as they arrive.
                AddOrUpdateKitchenOrderItemExternalData(orderCasted, baseOrderItemId, key, externalDataItem);
                if (hasTraceLogging)
                    Log.Trace($"End method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Deletes one item-level external data entry. Like the order-level delete it returns
        /// nothing, so the End trace carries no result.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_item_external_data", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({callId})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var orderCasted = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                // Only the order is converted; baseOrderItemId and key are forwarded as given.
                DeleteKitchenOrderItemExternalData(orderCasted, baseOrderItemId, key);
                if (hasTraceLogging)
                    Log.Trace($"End method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Reads one item-level external data value by key and returns the inner member's string
        /// unchanged.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_item_external_data_by_key", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({callId})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var orderCasted = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", plugin.Name);
                // The converted order stands in for the interface order; the item id and key keep
                // their original values.
                var result = TryGetKitchenOrderItemExternalDataByKey(orderCasted, baseOrderItemId, key);
                if (hasTraceLogging)
                    Log.Trace($"End method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Returns all external data of one order item as a read-only dictionary. Only order is
        /// null-checked, since the other two parameters are value types.
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_order_item_all_external_data", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" publicDataOnly=\"{publicDataOnly}\" ({callId})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var orderCasted = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", plugin.Name);
                // publicDataOnly is passed on without interpretation; any filtering happens in the
                // inner member.
                var result = GetKitchenOrderItemAllExternalData(orderCasted, baseOrderItemId, publicDataOnly);
                if (hasTraceLogging)
                    Log.Trace($"End method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Returns all order-level external data as a read-only dictionary, with the same single
        /// null check and publicDataOnly pass-through as the item variant.
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order, bool publicDataOnly)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_order_all_external_data", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" publicDataOnly=\"{publicDataOnly}\" ({callId})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var orderCasted = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", plugin.Name);
                var result = GetKitchenOrderAllExternalData(orderCasted, publicDataOnly);
                if (hasTraceLogging)
                    Log.Trace($"End method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Sets an order's tab name. The inner member is named AddOrUpdateKitchenOrderTab, without
        /// "External", unlike this interface member.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string tabName)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_external_kitchen_order_tab", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" tabName=\"{tabName}\" ({callId})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Only null is rejected; an empty tabName passes this wrapper.
            if (tabName == null)
                throw new ArgumentNullException(nameof(tabName));

            var orderCasted = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
                // The tab name reaches the inner member unchanged, with no trimming or length
                // check here.
                AddOrUpdateKitchenOrderTab(orderCasted, tabName);
                if (hasTraceLogging)
                    Log.Trace($"End method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Removes an order's tab; the order alone identifies it, and the inner member is
        /// DeleteKitchenOrderTab.
        /// </summary>
        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_external_kitchen_order_tab", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({callId})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var orderCasted = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
                // This call gets only the converted order, as tab name and key play no part in a
                // delete.
                DeleteKitchenOrderTab(orderCasted);
                if (hasTraceLogging)
                    Log.Trace($"End method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” ({callId})");
            }
        }


        /// <summary>
        /// Makes newTerminal the group's main terminal for the user resolved from credentials.
        /// Credentials never appear in the traces; only the terminal id is logged.
        /// </summary>
        void IOperationServiceInternal.ChangeGroupMainTerminal(ITerminal newTerminal, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_group_main_terminal", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method ChangeGroupMainTerminal from plugin “{plugin.Name}” with argument(s) newTerminal=\"{newTerminal?.Id}\" ({callId})");

            // credentials is checked before newTerminal, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (newTerminal == null)
                throw new ArgumentNullException(nameof(newTerminal));
            // Runs after the null checks: a call through an operation service whose extensionPoint
            // is anything but ExtensionPoints.None fails with InvalidOperationException even with
            // valid arguments.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “ChangeGroupMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");

            // The terminal is converted before the scope opens, while the user is resolved inside
            // it, so a GetUser failure happens within the scope.
            var newTerminalCasted = GetTerminalSource(newTerminal);
            using (PreventDisposing())
            {
                // The inner call takes the user first and the terminal second, the reverse of this
                // method's parameter order.
                var userCasted = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", plugin.Name);
                ChangeGroupMainTerminal(userCasted, newTerminalCasted);
                if (hasTraceLogging)
                    Log.Trace($"End method ChangeGroupMainTerminal from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Stores a key and value pair through AddOrUpdateCustomData. Unlike the kitchen-order
        /// wrappers, it is guarded to operation services whose extensionPoint is None.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_custom_data", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            // The value is written to the trace in full, as given by the plugin.
            if (hasTraceLogging)
                Log.Trace($"Start method AddOrUpdateCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" value=\"{value}\" ({callId})");

            if (key == null)
                throw new ArgumentNullException(nameof(key));
            // Only null is rejected, so empty strings for key or value reach the inner call.
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            // The guard follows the null checks, so a null argument reports ArgumentNullException
            // even when the service is not allowed to call this method.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
                AddOrUpdateCustomData(key, value);
                if (hasTraceLogging)
                    Log.Trace($"End method AddOrUpdateCustomData from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Removes a custom data entry by key and returns the inner member's bool, under the same
        /// None-only guard as AddOrUpdateCustomData.
        /// </summary>
        bool IOperationServiceInternal.TryRemoveCustomData(string key)
        {
            var hasTraceLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = hasTraceLogging ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_remove_custom_data", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (hasTraceLogging)
                Log.Trace($"Start method TryRemoveCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({callId})");

            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
                // The bool is returned unchanged and also appears as True or False in the End
                // trace.
                var result = TryRemoveCustomData(key);
                if (hasTraceLogging)
                    Log.Trace($"End method TryRemoveCustomData from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

    }
}
