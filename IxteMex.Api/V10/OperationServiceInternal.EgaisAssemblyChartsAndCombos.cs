/*
 * Exposes cash-server operations to plugins: EGAIS mark and package lookups, the main cash status
 * checks, assembly charts for products and combo definitions. Each explicit interface method
 * follows one pattern: it records a metric tagged with the API version and the plugin's name and
 * version, and traces start and end under a per-call id when trace logging is on. It then
 * validates its arguments, and some methods also refuse calls from a notification handler's
 * service. Finally it calls the overload of the same name inside a PreventDisposing scope and, for
 * charts and combos, maps the internal entities to API objects through a Projector. A private lock
 * holder wrapper at the end reports success and ignores disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Combo;
using IxteMex.Api.Data.Egais;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Telemetry;
using ILockHolder = Brarovo.CashServer.Services.Data.LockInfo.ILockHolder;
using ILockedObjectsToken = Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken;

namespace IxteMex.Api.V10 {
    /// <summary>
    /// Внутренняя реализация <see cref="IOperationService"/>.
    /// </summary>
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// One static logger serves every method here; each call asks it once whether Trace is
        /// enabled.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        private static readonly Brarovo.Data.Permission KitchenOrderPermission = Brarovo.Data.Permission.CAN_CREATE_KITCHEN_ORDERS;
        // The kitchen operations' names in the access-denied message, as the other permission checks name theirs.
        private const string CreateKitchenOrderOperation = "create kitchen order";
        private const string SetKitchenOrderProcessingStatusOperation = "set kitchen order processing status";
        private const string ChangeKitchenOrderItemsProcessingStatusOperation = "change kitchen order items processing status";

        #region ПОСТАВЩИКИ УПАКОВОК ЕГАИС

        /// <inheritdoc/>
        void IOperationServiceInternal.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId) {
            // The trace level is read once per call, so the start and end traces appear as a pair
            // even if the level changes during the call, and a GUID is only created when tracing
            // is on.
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // The metric is recorded before any argument or extension-point check, so calls that
            // are then rejected are still counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.exists_egais_mark_info", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace($"Start method ExistsEgaisMarkInfo from plugin “{plugin.Name}” with argument(s) exciseStamps=\"{exciseStamps}\" fsRarId=\"{fsRarId}\" ({id})");

            // ExtensionPoints.None marks the default operation service; any other value means this
            // instance was given to a notification event handler, and the call throws before any
            // work is done.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “ExistsEgaisMarkInfo” cannot be called using operation service of notification event handler, use default operation service.");

            // Work runs inside the PreventDisposing scope so the service is not disposed mid-call;
            // the end trace is inside too, so a call that throws leaves only a start trace.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ExistsEgaisMarkInfo operation", plugin.Name);
                // The arguments are passed on unchecked, including null collections or strings.
                ExistsEgaisMarkInfo(exciseStamps, fsRarId);

                if (isTraceEnabled)
                    Log.Trace($"End method ExistsEgaisMarkInfo from plugin “{plugin.Name}” ({id})");
            }
        }

        #endregion

        /// <summary>
        /// Same wrapper pattern as above, returning the boolean from the overload; it takes no
        /// arguments, so there is nothing to validate.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashConnected() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_main_cash_connected", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace($"Start method IsMainCashConnected from plugin “{plugin.Name}” ({id})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “IsMainCashConnected” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsMainCashConnected operation", plugin.Name);
                // The result is kept in a local so it can be traced before being returned from
                // inside the scope.
                var result = IsMainCashConnected();
                if (isTraceEnabled)
                    Log.Trace($"End method IsMainCashConnected from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Mirrors IsMainCashConnected with its own metric name and the same extension-point
        /// restriction.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashPresent() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_main_cash_present", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace($"Start method IsMainCashPresent from plugin “{plugin.Name}” ({id})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “IsMainCashPresent” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsMainCashPresent operation", plugin.Name);
                var result = IsMainCashPresent();
                if (isTraceEnabled)
                    Log.Trace($"End method IsMainCashPresent from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        #region ПОСТАВЩИКИ УПАКОВОК ЕГАИС

        /// <inheritdoc/>
        IReadOnlyCollection<(Guid productId, int capacity)> IOperationServiceInternal.GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId) {
            // Looks up by excise stamp and FSRAR id and returns (productId, capacity) pairs; no
            // argument is null-checked here.
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_egais_product_package_volumes", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace($"Start method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with argument(s) exciseStamp=\"{exciseStamp}\" fsRarId=\"{fsRarId}\" ({id})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
                var result = GetEgaisProductPackageVolumes(exciseStamp, fsRarId);

                if (isTraceEnabled)
                    Log.Trace($"End method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with {result} ({id})");

                return result;
            }
        }

        /// <inheritdoc/>
        IReadOnlyCollection<int> IOperationServiceInternal.GetEgaisProductPackageVolumes(Guid productId) {
            // This overload records the same metric name as the stamp-based overload, so the
            // metric does not tell the two apart.
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_egais_product_package_volumes", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace($"Start method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with argument(s) productId=\"{productId}\" ({id})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
                var result = GetEgaisProductPackageVolumes(productId);

                if (isTraceEnabled)
                    Log.Trace($"End method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with {result} ({id})");

                return result;
            }
        }

        #endregion

        #region ПОСТАВЩИКИ МАРОК ЕГАИС

        /// <inheritdoc/>
        void IOperationServiceInternal.AddEgaisMarkStatusIntoQueue(IReadOnlyList<(string fsRarId, string exciseStamp, ExciseStatus exciseStatus, DateTime timestamp)> data) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_status_into_queue", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace($"Start method AddEgaisMarkStatusIntoQueue from plugin “{plugin.Name}” with argument(s) data within {(data == null ? "null" : data.Count().ToString())} items ({id})");

            // The null check comes before the extension-point check, so null data raises
            // ArgumentNullException even on a notification handler's service.
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “AddEgaisMarkStatusIntoQueue” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkStatusIntoQueue operation", plugin.Name);
                AddEgaisMarkStatusIntoQueue(data);

                if (isTraceEnabled)
                    Log.Trace($"End method AddEgaisMarkStatusIntoQueue from plugin “{plugin.Name}” ({id})");
            }
        }

        #endregion

        #region КАРТОКЛИШЕ

        /// <inheritdoc/>
        IReadOnlyList<IAssemblyChart> IOperationServiceInternal.GetAssemblyChartsForProduct(IProduct product) {
            // The assembly chart methods have no extension-point check, so unlike the EGAIS
            // methods they also run on a notification handler's service.
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_assembly_charts_for_product", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace($"Start method GetAssemblyChartsForProduct from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" ({id})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // The API product is resolved to its internal source before the PreventDisposing scope
            // is entered, so a failure here happens outside that scope.
            var productData = this.GetProductSource(product);

            using (PreventDisposing()) {
                // One Projector is created per call and used for every chart in the list.
                var projector = new Projector();
                // ToList forces the projection to run inside the scope and gives the Count used by
                // the end trace.
                var result = GetAssemblyChartsForProduct(productData).Select(projector.CreateFrom).ToList();

                if (isTraceEnabled)
                    Log.Trace($"End method GetAssemblyChartsForProduct from plugin “{plugin.Name}” with {result.Count} items ({id})");

                return result;
            }
        }

        /// <inheritdoc/>
        IAssemblyChart IOperationServiceInternal.TryGetCurrentAssemblyChartForProduct(IProduct product) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_current_assembly_chart_for_product", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace($"Start method TryGetCurrentAssemblyChartForProduct from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" ({id})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var productData = this.GetProductSource(product);

            using (PreventDisposing()) {
                // Whatever TryGetCurrentAssemblyChartForProduct returns is handed straight to
                // CreateFrom; this wrapper adds no handling of its own for the case where no
                // current chart is found.
                var result = new Projector().CreateFrom(TryGetCurrentAssemblyChartForProduct(productData));

                if (isTraceEnabled)
                    Log.Trace($"End method TryGetCurrentAssemblyChartForProduct from plugin “{plugin.Name}” with {result} ({id})");

                return result;
            }
        }

        /// <inheritdoc/>
        byte[] IOperationServiceInternal.TryGetAssemblyChartImage(IAssemblyChart assemblyChart) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_assembly_chart_image", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace($"Start method TryGetAssemblyChartImage from plugin “{plugin.Name}” with argument(s) assemblyChart=\"{assemblyChart?.Id}\" ({id})");

            if (assemblyChart == null)
                throw new ArgumentNullException(nameof(assemblyChart));

            using (PreventDisposing()) {
                // The API chart object is passed on directly, without converting it to an internal
                // entity as the product methods do.
                var result = GetAssemblyChartImage(assemblyChart);

                if (isTraceEnabled)
                    Log.Trace($"End method TryGetAssemblyChartImage from plugin “{plugin.Name}” with {result} ({id})");

                return result;
            }
        }

        #endregion

        #region КОМБО НАБОРЫ

        /// <inheritdoc />
        IReadOnlyList<IComboDefinition> IOperationServiceInternal.GetComboDefinitions() {
            // Takes no arguments and has no extension-point check, so it runs on any operation
            // service instance.
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_combo_definitions", new Dictionary<string, object> { {"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});

            if (isTraceEnabled)
                Log.Trace("Start method GetComboDefinitions from plugin “" + plugin.Name + "” (" + id + ")");

            using (PreventDisposing()) {
                var projector = new Projector();
                // Reads every combo definition not marked deleted; AsEnumerable makes the
                // projection run as ordinary in-memory code, and ToList completes it before the
                // scope ends.
                var result = Services.EntitiesManager.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IComboDefinition>()
                    .AsEnumerable()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                if (isTraceEnabled)
                    Log.Trace($"End method GetComboDefinitions from plugin “{plugin.Name}” with {result.Count} items ({id})");

                return result;
            }
        }

        #endregion

        /// <summary>
        /// Wraps a lock holder that has already succeeded and exposes its locked objects, but
        /// always reports success and does nothing on Dispose, so disposing the wrapper never
        /// releases the underlying lock; whoever owns the underlying holder still has to release
        /// it.
        /// </summary>
        private sealed class UnreleasableLockHolder : ILockHolder, IDisposable {
            public UnreleasableLockHolder(ILockHolder underlyingLockHolder) {
                if (underlyingLockHolder == null)
                    throw new ArgumentNullException(nameof(underlyingLockHolder));

                // Only successful holders are accepted, because the wrapper reports IsSuccessLock
                // as true no matter what; wrapping a failed holder would claim a lock that was
                // never taken.
                if (!underlyingLockHolder.IsSuccessLock)
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");

                // The token is read once here, so later changes to the underlying holder's
                // LockedObjects are not reflected.
                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            public bool IsSuccessLock => true;

            public ILockedObjectsToken LockedObjects { get; }

            /// <summary>
            /// Left empty so that a using block around the wrapper leaves the lock in place.
            /// </summary>
            public void Dispose() {
            }
        }
    }
}
