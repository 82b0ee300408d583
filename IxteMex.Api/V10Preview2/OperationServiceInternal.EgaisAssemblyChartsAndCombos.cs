/*
 * Exposes plugin-facing operations under the V10Preview2 API: tables, EGAIS excise-mark lookups
 * and status queueing, main cash state, assembly charts with their images, and combo definitions.
 * Every interface method follows the same sequence. It decides once whether trace logging is on,
 * records a usage metric tagged with the API version and the calling plugin, and writes a start
 * trace. It then checks arguments where it does so, holds the PreventDisposing scope while
 * delegating to a same-named method of this partial class, and writes an end trace with the same
 * id. The six EGAIS and main-cash methods refuse to run when extensionPoint is nonzero. Private
 * helpers map API product and size tuples back to server-side sources, and a nested lock holder
 * keeps a lock from being released on dispose.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System.Collections.Generic;
using System.Linq;

using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.Assortment;
using Brarovo.Data.Settings;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Telemetry;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using Brarovo.Data.Attributes;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.View;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using Brarovo.CashServer.Services.Api;
using IxteMexApiV10::IxteMex.Api.Data.Combo;
using IxteMexApiV10::IxteMex.Api.Data.Egais;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10::IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Licensing;
using IxteMexApiV10::IxteMex.Api.Data.Menu;
using IxteMexApiV10::IxteMex.Api.Data.Users;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    #nullable enable
    
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    internal sealed partial class OperationServiceInternal
        : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// One logger shared by all instances; each method asks it once per call whether Trace is
        /// enabled and reuses that answer for both its start and end trace, so a level change
        /// mid-call cannot leave an unmatched pair.
        /// </summary>
        public static readonly ILog Log = Brarovo.Framework.Common.LogFactory.Instance.GetLogger<OperationServiceInternal>();

        /// <summary>
        /// Public static alias for Permission.CAN_CREATE_KITCHEN_ORDERS, fixed at type
        /// initialization because it is readonly.
        /// </summary>
        public static readonly Permission KitchenOrderPermission = Permission.CAN_CREATE_KITCHEN_ORDERS;
        // The kitchen operations' names in the access-denied message, as V10's.
        private const string CreateKitchenOrderOperation = "create kitchen order";
        private const string SetKitchenOrderProcessingStatusOperation = "set kitchen order processing status";
        private const string ChangeKitchenOrderItemsProcessingStatusOperation = "change kitchen order items processing status";

        /// <summary>
        /// Returns the tables the private GetTables overload yields for the given group mode, each
        /// projected into an API ITable. The list is built with ToList before the end trace, so the
        /// logged count matches what the plugin receives.
        /// </summary>
        IReadOnlyList<ITable> IOperationServiceInternal.GetTables(bool currentGroupMode) {
            #region Mandatory Tracing

            // Evaluated once so that the start and end traces are either both written or both
            // skipped.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID ties the start and end trace lines of one call together in the log;
            // when tracing is off, the empty string avoids generating a GUID that would never be
            // printed.
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // Recorded before any argument or extensionPoint check, so calls that later throw are
            // still counted; the tags identify the API version and the calling plugin's name and
            // version.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_tables", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                Log.Trace(
                    $"Start method GetTables from plugin “{plugin.Name}” with argument(s) "
                    + $"currentGroupMode=\"{currentGroupMode}\" (" + traceId + ")");
            }

            #endregion

            // A using declaration keeps the PreventDisposing result alive until the method itself
            // returns, not only to the closing brace of the block below, so it is disposed after
            // the end trace and after the return value has been computed.
            using var _ = PreventDisposing();
            {
                // A new projector per call turns server-side entities into the API-side interfaces
                // returned to the plugin.
                var projector = new Data.Projector();
                var result = GetTables(currentGroupMode)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method GetTables from plugin “{plugin.Name}” with {result.Count} items (" +
                        traceId + ")");
                }

                #endregion

                return result;
            }
        }

        /// <summary>
        /// Forwards the excise stamps and fsRarId unchanged to the private method of the same name;
        /// neither argument is null-checked here, and nothing is returned to the plugin.
        /// </summary>
        void IOperationServiceInternal.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId) {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.exists_egais_mark_info", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                Log.Trace(
                    $"Start method ExistsEgaisMarkInfo from plugin “{plugin.Name}” with argument(s) "
                    + $"exciseStamps=\"{exciseStamps}\" fsRarId=\"{fsRarId}\" (" + traceId + ")");
            }

            #endregion

            // According to the exception text, a nonzero extensionPoint means this is the
            // operation service given to a notification event handler, which may not make this
            // call. The check follows the metric and start trace, so rejected calls are still
            // counted and traced.
            if (extensionPoint != 0)
            {
                throw new InvalidOperationException(
                    "Method “" + nameof(IOperationService.ExistsEgaisMarkInfo) + "” " +
                    "cannot be called using operation service of notification event handler, use default operation service.");
            }

            using var _ = PreventDisposing();
            {
                // Debug-level record of the call, written whatever the trace setting is.
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ExistsEgaisMarkInfo));

                ExistsEgaisMarkInfo(exciseStamps, fsRarId);

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        "End method ExistsEgaisMarkInfo from plugin “" + plugin.Name + "” (" + traceId + ")");
                }

                #endregion
            }
        }

        /// <summary>
        /// Reports whether the main cash is connected by delegating to the private
        /// IsMainCashConnected; the boolean passes through untouched.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashConnected() {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_main_cash_connected", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                Log.Trace(
                    "Start method IsMainCashConnected from plugin “" + plugin.Name + "” (" + traceId + ")");
            }

            #endregion

            // Same notification-handler guard as in ExistsEgaisMarkInfo, placed before
            // PreventDisposing so a rejected call never takes that scope.
            if (extensionPoint != 0)
            {
                throw new InvalidOperationException(
                    "Method “" + nameof(IOperationService.IsMainCashConnected) + "” " +
                    "cannot be called using operation service of notification event handler, use default operation service.");
            }

            using var _ = PreventDisposing();
            {
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.IsMainCashConnected));

                var result = IsMainCashConnected();

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method IsMainCashConnected from plugin “{plugin.Name}” with {result} (" +
                        traceId + ")");
                }

                #endregion

                return result;
            }
        }

        /// <summary>
        /// Mirrors IsMainCashConnected but asks whether the main cash is present; the two differ
        /// only in the delegated call, the metric name and the trace text.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashPresent() {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_main_cash_present", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                Log.Trace(
                    "Start method IsMainCashPresent from plugin “" + plugin.Name + "” (" + traceId + ")");
            }

            #endregion

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException(
                    "Method “" + nameof(IOperationService.IsMainCashPresent) + "” " +
                    "cannot be called using operation service of notification event handler, use default operation service.");
            }

            using var _ = PreventDisposing();
            {
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.IsMainCashPresent));

                var result = IsMainCashPresent();

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method IsMainCashPresent from plugin “{plugin.Name}” with {result} (" +
                        traceId + ")");
                }

                #endregion

                return result;
            }
        }

        /// <summary>
        /// Looks up package volumes for one excise stamp and fsRarId, returning (id, volume) pairs
        /// exactly as the private overload produces them, with no projection step.
        /// </summary>
        IReadOnlyCollection<(Guid id, int volume)> IOperationServiceInternal.GetEgaisProductPackageVolumes(
            string exciseStamp,
            string fsRarId)
        {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // Shares its metric name with the productId overload below, so the metric does not
            // tell the two overloads apart.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_egais_product_package_volumes", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                // Plain string concatenation renders a null exciseStamp or fsRarId as an empty
                // value instead of throwing, and neither is null-checked later in this method.
                Log.Trace(
                    "Start method GetEgaisProductPackageVolumes from plugin “" + plugin.Name + "” " +
                    "with argument(s) exciseStamp=\"" + exciseStamp + "\" fsRarId=\"" + fsRarId +
                    "\" (" + traceId + ")");
            }

            #endregion

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException(
                    "Method “" + nameof(IOperationService.GetEgaisProductPackageVolumes) + "” " +
                    "cannot be called using operation service of notification event handler, use default operation service.");
            }

            using var _ = PreventDisposing();
            {
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation",
                    plugin.Name,
                    nameof(IOperationService.GetEgaisProductPackageVolumes));

                var result = GetEgaisProductPackageVolumes(exciseStamp, fsRarId);

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with {result} (" +
                        traceId + ")");
                }

                #endregion

                return result;
            }
        }

        /// <summary>
        /// Returns only the volumes for one product id; unlike the stamp-based overload, the result
        /// carries no id per volume.
        /// </summary>
        IReadOnlyCollection<int> IOperationServiceInternal.GetEgaisProductPackageVolumes(Guid productId) {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_egais_product_package_volumes", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                Log.Trace(
                    $"Start method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with argument(s) " +
                    $"productId=\"{productId}\" (" + traceId + ")");
            }

            #endregion

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException(
                    "Method “" + nameof(IOperationService.GetEgaisProductPackageVolumes) + "” " +
                    "cannot be called using operation service of notification event handler, use default operation service.");
            }

            using var _ = PreventDisposing();
            {
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation",
                    plugin.Name,
                    nameof(IOperationService.GetEgaisProductPackageVolumes));

                var result = GetEgaisProductPackageVolumes(productId);

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with {result} (" +
                        traceId + ")");
                }

                #endregion

                return result;
            }
        }

        /// <summary>
        /// Hands a batch of (stamp, fsRarId, status, time) tuples to the private method for
        /// queueing; the list reference is passed through unchanged.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkStatusIntoQueue(
            IReadOnlyList<(string exciseStamp, string fsRarId, ExciseStatus status, DateTime dateTime)> data) {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_status_into_queue", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                // The start trace runs before the null check, which is why it branches explicitly
                // on a null batch.
                Log.Trace(
                    $"Start method AddEgaisMarkStatusIntoQueue from plugin “{plugin.Name}” with argument(s) " +
                    $"data within {(data == null ? "null" : data.Count().ToString())} items (" + traceId +
                    ")");
            }

            #endregion

            #region Mandatory Checks

            // A null batch is rejected before the extensionPoint guard, so a notification handler
            // passing null gets ArgumentNullException rather than InvalidOperationException.
            if (data == null) {
                throw new ArgumentNullException(nameof(data));
            }

            #endregion

            if (extensionPoint != 0)
            {
                throw new InvalidOperationException(
                    "Method “" + nameof(IOperationService.AddEgaisMarkStatusIntoQueue) + "” " +
                    "cannot be called using operation service of notification event handler, use default operation service.");
            }

            using var _ = PreventDisposing();
            {
                Log.DebugFormat(
                    "Plugin “{0}” is calling {1} operation",
                    plugin.Name,
                    nameof(IOperationService.AddEgaisMarkStatusIntoQueue));

                AddEgaisMarkStatusIntoQueue(data);
                
                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        "End method AddEgaisMarkStatusIntoQueue from plugin “" + plugin.Name + "” (" +
                        traceId + ")");
                }

                #endregion
            }
        }

        /// <summary>
        /// Maps the API product back to its server source, takes the charts the private overload
        /// returns for it, and projects each one to an API IAssemblyChart.
        /// </summary>
        IReadOnlyList<IAssemblyChart> IOperationServiceInternal.GetAssemblyChartsForProduct(IProduct product)
        {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_assembly_charts_for_product", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                // product?.Id keeps the trace itself from throwing, because the null check comes
                // after it.
                Log.Trace(
                    $"Start method GetAssemblyChartsForProduct from plugin “{plugin.Name}” with argument(s) " +
                    $"product=\"{product?.Id}\" (" + traceId + ")");
            }

            #endregion

            #region Mandatory Checks

            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            #endregion

            // Resolved before PreventDisposing is taken, so a failure while mapping the product
            // surfaces before that scope exists.
            var productSource = GetProductSource(product);

            using var _ = PreventDisposing();
            {
                var projector = new Data.Projector();
                var result = GetAssemblyChartsForProduct(productSource)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method GetAssemblyChartsForProduct from plugin “{plugin.Name}” with {result.Count} " +
                        "items (" + traceId + ")");
                }

                #endregion

                return result;
            }
        }

        /// <summary>
        /// Returns the current assembly chart of a product as projected by Data.Projector; the
        /// nullable return type covers the case where no chart is found.
        /// </summary>
        IAssemblyChart? IOperationServiceInternal.TryGetCurrentAssemblyChartForProduct(IProduct product)
        {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_current_assembly_chart_for_product",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled)
            {
                Log.Trace(
                    $"Start method TryGetCurrentAssemblyChartForProduct from plugin “{plugin.Name}” with " +
                    $"argument(s) product=\"{product?.Id}\" (" + traceId + ")");
            }

            #endregion

            #region Mandatory Checks

            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            #endregion

            var productSource = GetProductSource(product);

            using var _ = PreventDisposing();
            {
                // No null test sits between this lookup and the projection, so the projector
                // receives the lookup result as is.
                var assemblyChart = TryGetCurrentAssemblyChartForProduct(productSource);
                var result = new Data.Projector().CreateFrom(assemblyChart);

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method TryGetCurrentAssemblyChartForProduct from plugin “{plugin.Name}” with " +
                        $"{result} (" + traceId + ")");
                }

                #endregion

                return result;
            }
        }

        /// <summary>
        /// Returns the image bytes for a chart, or null as the return type allows. The API chart
        /// object goes straight to GetAssemblyChartImage without being mapped to a server source,
        /// unlike the product-based methods above.
        /// </summary>
        byte[]? IOperationServiceInternal.TryGetAssemblyChartImage(IAssemblyChart assemblyChart)
        {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_assembly_chart_image", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                Log.Trace(
                    $"Start method TryGetAssemblyChartImage from plugin “{plugin.Name}” with argument(s) " +
                    $"assemblyChart=\"{assemblyChart?.Id}\" (" + traceId + ")");
            }

            #endregion

            #region Mandatory Checks

            if (assemblyChart == null)
            {
                throw new ArgumentNullException(nameof(assemblyChart));
            }

            #endregion

            using var _ = PreventDisposing();
            {
                var result = GetAssemblyChartImage(assemblyChart);

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method TryGetAssemblyChartImage from plugin “{plugin.Name}” with {result} (" +
                        traceId + ")");
                }

                #endregion

                return result;
            }
        }

        /// <summary>
        /// Reads the not-deleted combo definitions directly from the server entity store and
        /// projects each one, with no private helper in between.
        /// </summary>
        IReadOnlyList<IComboDefinition> IOperationServiceInternal.GetComboDefinitions()
        {
            #region Mandatory Tracing

            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_combo_definitions", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (isTraceEnabled)
            {
                Log.Trace(
                    "Start method GetComboDefinitions from plugin “" + plugin.Name + "” (" + traceId + ")");
            }

            #endregion

            using var _ = PreventDisposing();
            {
                var projector = new Data.Projector();
                // AsEnumerable makes the following Select run as LINQ to Objects, so the projector
                // is called in memory for each definition.
                var combos = Services.EntitiesManager.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IComboDefinition>().AsEnumerable();
                var result = combos.Select(e=>projector.CreateFrom(e)).ToList();

                #region Mandatory Tracing

                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method GetComboDefinitions from plugin “{plugin.Name}” with {result.Count} " +
                        "items (" + traceId + ")");
                }

                #endregion

                return result;
            }
        }

        /// <summary>
        /// gtc maps an API (product, size) pair to its server-side sources; a null size stays null
        /// rather than being passed to GetProductSizeSource.
        /// </summary>
        private (Brarovo.CashServer.Services.Data.IProduct p, Brarovo.CashServer.Services.Data.IProductSize? ps) gtc((IProduct p, IProductSize? ps) pws) => (GetProductSource(pws.p), pws.ps != null ? GetProductSizeSource(pws.ps) : null);

        /// <summary>
        /// gtd does what gtc does for a triple and carries the amount across unchanged; for
        /// example, (p, null, 2.5) becomes (source of p, null, 2.5).
        /// </summary>
        private (Brarovo.CashServer.Services.Data.IProduct p, Brarovo.CashServer.Services.Data.IProductSize? ps, decimal amount) gtd((IProduct p, IProductSize? ps, decimal amount) psa) => (GetProductSource(psa.p), psa.ps != null ? GetProductSizeSource(psa.ps) : null, psa.amount);

        /// <summary>
        /// gte takes a pair but returns the same triple shape as gtd, with the amount fixed at 0.
        /// </summary>
        private (Brarovo.CashServer.Services.Data.IProduct p, Brarovo.CashServer.Services.Data.IProductSize? ps, decimal amount) gte((IProduct p, IProductSize? ps) psa) => (GetProductSource(psa.p), psa.ps != null ? GetProductSizeSource(psa.ps) : null, 0);

        /// <summary>
        /// gtf subtracts stop-list amounts from the pair's value. freeAmount uses the product-wide
        /// amount (size null), and freeAmountSize uses the amount for the product in its size.
        /// Either is null when the stop list returns null, and freeAmountSize is also null when the
        /// key has no size. Example: value 5 with product amount 3 and size amount 4 gives (key, 2,
        /// 1). The difference is not clamped, so value 2 with amount 3 gives -1.
        /// </summary>
        private (ProductAndSize product, decimal? freeAmount, decimal? freeAmountSize) gtf(KeyValuePair<ProductAndSize, decimal> pair) => (pair.Key, Services.StopList.GetAmount(GetProductSource(pair.Key.Product), null) is {} u ? pair.Value - u : null, pair.Key.ProductSize != null ? Services.StopList.GetAmount(GetProductSource(pair.Key.Product), GetProductSizeSource(pair.Key.ProductSize!)) is {} rr ? pair.Value - rr : null : null);

        /// <summary>
        /// Lock holder that always reports a held lock but does nothing on Dispose, so code that
        /// disposes its holder leaves the underlying lock in place. It keeps only LockedObjects and
        /// no reference to the wrapped holder, so releasing the lock stays with whoever owns the
        /// original.
        /// </summary>
        private sealed class UnreleasableLockHolder
            : ILockHolder
        {
            /// <summary>
            /// Accepts only a non-null holder whose lock succeeded.
            /// </summary>
            public UnreleasableLockHolder(ILockHolder underlyingLockHolder)
            {
                if (underlyingLockHolder == null)
                {
                    throw new ArgumentNullException(nameof(underlyingLockHolder));
                }

                // Required because IsSuccessLock below is fixed at true; wrapping a failed lock
                // would report a lock that was never taken.
                if (!underlyingLockHolder.IsSuccessLock)
                {
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
                }

                // Only the token reference is stored; the wrapper keeps nothing else from the
                // underlying holder.
                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            /// <summary>
            /// Constant true, which the constructor's check makes accurate for the wrapped lock
            /// when the wrapper is created.
            /// </summary>
            public bool IsSuccessLock => true;

            public Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken LockedObjects { get; }

            /// <summary>
            /// Disposing any number of times has no effect.
            /// </summary>
            public void Dispose()
            {
                // Не освобождаем
            }
        }
    }
}
