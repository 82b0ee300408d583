/*
 * Exposes external-data operations to plugins, through explicit IOperationServiceInternal members,
 * for kitchen orders, kitchen order items and kitchen tabs, plus a change of the group main
 * terminal. Every member runs the same sequence. It records a tagged metric with the API version
 * and the calling plugin's name and version, and may write a start trace line. It then rejects
 * null reference arguments and turns API objects into their sources with GetKitchenOrderSource or
 * GetTerminalSource. Finally it calls the same-named internal operation inside a PreventDisposing
 * scope and writes an end trace line. The plugin field supplies the tags and log text, and a
 * per-call id pairs each start trace line with its end line.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using log4net.Core;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data.Kitchen;
using IxteMex.Api.V10Preview1.Data.Organization;
using IxteMex.Api.V10Preview1.Data.Security;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using ICredentials = IxteMex.Api.Data.Security.ICredentials;
using ITerminal = IxteMex.Api.Data.Organization.ITerminal;

using PuzV6 = Brarovo.CashServer.Services.Data.Kitchen.IPuzPacket<Brarovo.CashServer.Services.Data.IKitchenCookingProcessData, Brarovo.CashServer.Services.Data.IKitchenOrderItemData, Brarovo.CashServer.Services.Data.IKitchenOrderData>;
using IKitchenOrder = IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using Utils = IxteMex.Api.V10Preview1.Data.Security.Utils;
using ReadLock = Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock;
using UserRole = Brarovo.CashServer.Services.Data.UserRole;

#pragma warning disable 612, 618
namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    /// <summary><para>
    ///     Internal interface for additional implementaion opportunities.
    /// </para>
    /// <para>Should not be used by plugins.</para></summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        #region Kitchen Order

        /// <summary>
        /// Forwards key and externalDataItem for an order passed as an API object. The order is
        /// first turned into its source with GetKitchenOrderSource, and the work is then handed to
        /// the same-named overload that takes that source.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, ExternalDataItem externalDataItem) {
            // Read once and reused, so the start and end trace lines of one call are both written
            // or both skipped, even if the log level changes while the call runs.
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A fresh GUID string tags both trace lines of this call, so lines from calls that
            // overlap can be paired. When trace is off the id is an empty string that is never
            // printed, and no GUID is generated.
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Recorded before any argument check, so calls that end in ArgumentNullException are
            // still counted under this metric name with the plugin's tags.
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_or_update_kitchen_order_external_data",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            // The trace line uses order?.Id, so logging cannot throw on a null order. The log
            // therefore shows the bad argument just before the null check below throws.
            if (isTraceEnabled) {
                Log.Trace($"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” " +
                          $"with argument(s) order=\"{order?.Id}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({id})");
            }
            // Arguments are checked in the order order, key, externalDataItem. When several are
            // null, the exception names the first of these.
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            if (externalDataItem == null) {
                throw new ArgumentNullException(nameof(externalDataItem));
            }
            // Resolved outside the PreventDisposing scope, so any failure in GetKitchenOrderSource
            // happens before that scope is entered.
            var kitchenOrder = GetKitchenOrderSource(order);
            // The using statement disposes the scope returned by PreventDisposing when the block
            // ends, whether the inner call returns or throws.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                // Binds to the internal overload that takes the resolved source, not to this
                // member. An explicit interface implementation cannot be called by its simple
                // name, so there is no recursion here.
                AddOrUpdateKitchevaldeNexternalData(kitchenOrder, key, externalDataItem);
                // Reached only when the inner call returns normally. An exception leaves a start
                // trace line with no matching end line for this id.
                if (isTraceEnabled) {
                    Log.Trace($"End method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” ({id})");
                }
            }
        }

        /// <summary>
        /// Same operation, but the order is given by id. No GetKitchenOrderSource step runs, and a
        /// Guid cannot be null, so kitchenOrderId, including Guid.Empty, goes to the internal call
        /// unchecked.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_or_update_kitchen_order_external_data",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({id})");
            }
            // Only the two reference arguments are validated, key first and then externalDataItem.
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            if (externalDataItem == null) {
                throw new ArgumentNullException(nameof(externalDataItem));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                // Binds to the internal overload taking a Guid, for the same reason the
                // object-based variant reaches its source overload.
                AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);
                if (isTraceEnabled) {
                    Log.Trace($"End method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” ({id})");
                }
            }
        }

        /// <summary>
        /// Removes the data stored under key for the given order. Validation and flow match the
        /// add-or-update variant, minus the item argument.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IKitchenOrder order, string key) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.delete_kitchen_order_external_data",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({id})");
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            // The order must be resolved to its source before the internal delete, which works on
            // that source rather than on the API object.
            var kitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
                // Calls the internal overload taking the resolved order and key; it is not a
                // recursive call to this explicit member.
                DeleteKitchevaldeNexternalData(kitchenOrder, key);
                if (isTraceEnabled) {
                    Log.Trace($"End method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” ({id})");
                }
            }
        }

        /// <summary>
        /// Returns whatever string the internal lookup yields for key on the resolved order,
        /// unchanged. The same value is echoed in the end trace line.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_kitchen_order_external_data_by_key",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({id})");
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            var kitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                // The lookup runs inside the PreventDisposing scope, and its result is kept so it
                // can be traced before it is returned.
                var item = TryGetKitchevaldeNexternalDataByKey(kitchenOrder, key);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {item} ({id})");
                }
                // Returned from inside the using block, and the PreventDisposing scope is still
                // disposed as control leaves it.
                return item;
            }
        }

        /// <summary>
        /// Id-based lookup: only key is checked, and kitchenOrderId goes straight to the internal
        /// lookup with no source resolution.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_kitchen_order_external_data_by_key",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with argument(s) kitchenOrderId=\"{kitchenOrderId}\" key=\"{key}\" ({id})");
            }
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                // Binds to the internal lookup overload that takes the Guid and key.
                var item = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetKitchevaldeNexternalDataByKey from plugin “{plugin.Name}” with {item} ({id})");
                }
                return item;
            }
        }
        #endregion

        #region Kitchen Order Item

        /// <summary>
        /// Same pattern at item level: baseOrderItemId picks an item within the resolved order. As
        /// a Guid it is never null and is not validated here, so an unknown id is left for the
        /// internal operation to handle.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_or_update_kitchen_order_item_external_data",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" externalDataItem=\"{externalDataItem}\" ({id})");
            }
            // Checked in the order order, key, externalDataItem. With several null arguments, the
            // exception names the first of these.
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            if (externalDataItem == null) {
                throw new ArgumentNullException(nameof(externalDataItem));
            }
            var kitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                // The source order, item id, key and item are passed unchanged to the internal
                // overload.
                AddOrUpdateKitchenOrderItemExternalData(kitchenOrder, baseOrderItemId, key, externalDataItem);
                if (isTraceEnabled) {
                    Log.Trace($"End method AddOrUpdateKitchenOrderItemExternalData from plugin “{plugin.Name}” ({id})");
                }
            }
        }

        /// <summary>
        /// Removes the entry under key for the item baseOrderItemId of the given order. Only order
        /// and key are validated.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.delete_kitchen_order_item_external_data",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({id})");
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            var kitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                // Handed to the internal delete with the resolved source order.
                DeleteKitchenOrderItemExternalData(kitchenOrder, baseOrderItemId, key);
                if (isTraceEnabled) {
                    Log.Trace($"End method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” ({id})");
                }
            }
        }

        /// <summary>
        /// Returns the string the internal item-level lookup gives for key, unchanged, after
        /// echoing it in the end trace line.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_kitchen_order_item_external_data_by_key",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({id})");
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            if (key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            var kitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", plugin.Name);
                // Result is captured inside the scope so it can be both traced and returned before
                // the scope is disposed.
                var item = TryGetKitchenOrderItemExternalDataByKey(kitchenOrder, baseOrderItemId, key);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with {item} ({id})");
                }
                return item;
            }
        }
        #endregion

        #region Get All Data
        /// <summary>
        /// Returns the full external-data map of one order item. Only order is validated, and
        /// publicDataOnly is passed through unchanged to the internal call.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_kitchen_order_item_all_external_data",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" publicDataOnly=\"{publicDataOnly}\" ({id})");
            }
            // baseOrderItemId and publicDataOnly are value types, so order is the only argument
            // that can be rejected here.
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            var kitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", plugin.Name);
                // The dictionary from the internal call is returned as is; this member does no
                // copying or filtering of its own.
                var externalData = GetKitchenOrderItemAllExternalData(kitchenOrder, baseOrderItemId, publicDataOnly);
                if (isTraceEnabled) {
                    Log.Trace($"End method GetKitchenOrderItemAllExternalData from plugin “{plugin.Name}” with {externalData} ({id})");
                }
                return externalData;
            }
        }

        /// <summary>
        /// Order-level counterpart of the item map getter. It resolves the order, then returns the
        /// internal result for publicDataOnly unchanged.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IKitchenOrder order, bool publicDataOnly) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_kitchen_order_all_external_data",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" publicDataOnly=\"{publicDataOnly}\" ({id})");
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            var kitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", plugin.Name);
                // Like the item-level getter, the map is traced and then returned from inside the
                // PreventDisposing scope.
                var externalData = GetKitchenOrderAllExternalData(kitchenOrder, publicDataOnly);
                if (isTraceEnabled) {
                    Log.Trace($"End method GetKitchenOrderAllExternalData from plugin “{plugin.Name}” with {externalData} ({id})");
                }
                return externalData;
            }
        }
        #endregion

        #region Kitchen Tab
        /// <summary>
        /// Sets tabName on the resolved order by calling AddOrUpdateKitchenOrderTab. The metric and
        /// trace lines use the External name, while the internal call does not.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IKitchenOrder order, string tabName) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_or_update_external_kitchen_order_tab",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" tabName=\"{tabName}\" ({id})");
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            // Only null is rejected, so an empty tabName passes through to
            // AddOrUpdateKitchenOrderTab.
            if (tabName == null) {
                throw new ArgumentNullException(nameof(tabName));
            }
            var kitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
                // Receives the source order, not the plugin's API object.
                AddOrUpdateKitchenOrderTab(kitchenOrder, tabName);
                if (isTraceEnabled) {
                    Log.Trace($"End method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” ({id})");
                }
            }
        }

        /// <summary>
        /// Removes the tab of the resolved order through DeleteKitchenOrderTab. No tab name is
        /// needed, so order is the only argument checked.
        /// </summary>
        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IKitchenOrder order) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.delete_external_kitchen_order_tab",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                Log.Trace($"Start method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({id})");
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            var kitchenOrder = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
                // Runs inside the PreventDisposing scope like every other internal call in this
                // class.
                DeleteKitchenOrderTab(kitchenOrder);
                if (isTraceEnabled) {
                    Log.Trace($"End method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” ({id})");
                }
            }
        }
        #endregion

        #region Change Group main terminal
        /// <summary>
        /// Changes the group's main terminal for the user found from credentials. Unlike the
        /// kitchen operations, it also depends on this instance's extensionPoint and resolves a
        /// user as well as the terminal.
        /// </summary>
        void IOperationServiceInternal.ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.change_group_main_terminal",
                new Dictionary<string, object> {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version},
                });
            if (isTraceEnabled) {
                // The credentials are not written to the trace line; only the new terminal's id is
                // logged, via ?. so a null terminal does not throw here.
                Log.Trace($"Start method ChangeGroupMainTerminal from plugin “{plugin.Name}” with argument(s) newTerminal=\"{newTerminal?.Id}\" ({id})");
            }
            // credentials is checked before newTerminal, so when both are null the exception names
            // credentials.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (newTerminal == null) {
                throw new ArgumentNullException(nameof(newTerminal));
            }
            // Allowed only on an instance whose extensionPoint is ExtensionPoints.None. Any other
            // value throws InvalidOperationException after the null checks and before any terminal
            // or user lookup, and the message points the plugin to the default operation service.
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “ChangeGroupMainTerminal” cannot be called using " +
                                                    "operation service of notification event handler, use default operation service.");
            }
            // The terminal is resolved before the scope is entered, and the user inside it. A
            // failing terminal lookup therefore means GetUser is never called.
            var terminal = GetTerminalSource(newTerminal);
            using (PreventDisposing()) {
                // GetUser turns the credentials into the user that ChangeGroupMainTerminal
                // receives together with the resolved terminal.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", plugin.Name);
                // Binds to the internal two-argument overload taking the user and the terminal
                // source, not to this explicit member.
                ChangeGroupMainTerminal(user, terminal);
                if (isTraceEnabled) {
                    Log.Trace($"End method ChangeGroupMainTerminal from plugin “{plugin.Name}” ({id})");
                }
            }
        }
        #endregion
    }
}
#pragma warning restore 612, 618
