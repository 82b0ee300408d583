/*
 * Implements part of the V10 operation service that plugins call, with each interface method
 * following one sequence. It creates an operation id, records a metric tagged with the API version
 * and the plugin's name and version, traces the start, validates the arguments, and then calls a
 * same-named class overload inside a PreventDisposing scope. Results are projected into API
 * objects through a Projector before the end trace. A nested lock-holder wrapper reports a
 * successful lock while its Dispose leaves the underlying lock untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Combo;
using IxteMex.Api.Data.Egais;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Api.V10.Data;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Static logger shared by every instance of the service.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        private static readonly Permission KitchenOrderPermission = Permission.CAN_CREATE_KITCHEN_ORDERS;

        #region Misc

        /// <summary>
        /// The metric and start trace are recorded before validation, so calls rejected for null
        /// data or a non-default extension point are still counted and logged.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkStatusIntoQueue(IReadOnlyList<(string mark, string productMark, ExciseStatus status, DateTime timestamp)> data)
        {
            // A fresh id per call that appears in both the start and end trace lines, pairing them
            // in the log.
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "AddEgaisMarkStatusIntoQueue",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // The cast to object gives both conditional branches one type, so the log shows "null"
            // or the item count.
            Log.Trace($"Start method AddEgaisMarkStatusIntoQueue from plugin “{plugin.Name}” with argument(s) data within {(data == null ? "null" : (object)data.Count())} items ({operationId})");
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // Only the default operation service, whose extensionPoint is None, may queue mark
            // statuses; services given to notification handlers are refused.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “AddEgaisMarkStatusIntoQueue” cannot be called using operation service of notification event handler, use default operation service.");

            // The using block disposes the PreventDisposing scope when the work ends, including
            // when it throws.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkStatusIntoQueue operation", plugin.Name);
                // Explicit interface members can't be called by simple name, so this binds to the
                // class's own overload rather than recursing.
                AddEgaisMarkStatusIntoQueue(data);
                Log.Trace($"End method AddEgaisMarkStatusIntoQueue from plugin “{plugin.Name}” ({operationId})");
            }
        }

        #endregion

        #region Assembly charts

        IReadOnlyList<IAssemblyChart> IOperationServiceInternal.GetAssemblyChartsForProduct(IProduct product)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetAssemblyChartsForProduct",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetAssemblyChartsForProduct from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" ({operationId})");
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // The product is resolved to its source data before the PreventDisposing scope, so a
            // failure here happens outside that scope.
            var productData = GetProductSource(product);

            using (PreventDisposing())
            {
                var projector = new Projector();
                // ToList materializes the projection while still inside the scope; a lazy sequence
                // would only run after the scope had ended.
                var result = GetAssemblyChartsForProduct(productData).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetAssemblyChartsForProduct from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                return result;
            }
        }

        IAssemblyChart IOperationServiceInternal.TryGetCurrentAssemblyChartForProduct(IProduct product)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "TryGetCurrentAssemblyChartForProduct",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method TryGetCurrentAssemblyChartForProduct from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" ({operationId})");
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var productData = GetProductSource(product);

            using (PreventDisposing())
            {
                // The chart returned by the overload is projected directly, and the end trace
                // prints the projected object's text form.
                var result = new Projector().CreateFrom(TryGetCurrentAssemblyChartForProduct(productData));
                Log.Trace($"End method TryGetCurrentAssemblyChartForProduct from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        byte[] IOperationServiceInternal.TryGetAssemblyChartImage(IAssemblyChart assemblyChart)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "TryGetAssemblyChartImage",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method TryGetAssemblyChartImage from plugin “{plugin.Name}” with argument(s) assemblyChart=\"{assemblyChart?.Id}\" ({operationId})");
            if (assemblyChart == null)
                throw new ArgumentNullException(nameof(assemblyChart));

            using (PreventDisposing())
            {
                // The end trace interpolates the byte array itself, so the log shows its type name
                // or nothing when null, never the image bytes.
                var result = GetAssemblyChartImage(assemblyChart);
                Log.Trace($"End method TryGetAssemblyChartImage from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        #endregion

        #region Combo

        IReadOnlyList<IComboDefinition> IOperationServiceInternal.GetComboDefinitions()
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetComboDefinitions",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetComboDefinitions from plugin “{plugin.Name}” ({operationId})");
            using (PreventDisposing())
            {
                var projector = new Projector();
                // Takes every combo definition not marked deleted from the server entities and
                // switches to in-memory LINQ with AsEnumerable before projecting each one.
                var result = Services.EntitiesManager.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IComboDefinition>().AsEnumerable()
                    .Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetComboDefinitions from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                return result;
            }
        }

        #endregion

        #region Locks

        /// <summary>
        /// Wraps a successfully acquired lock and exposes the same locked objects, but disposing
        /// the wrapper does not release them; releasing stays with whoever owns the underlying
        /// holder.
        /// </summary>
        private sealed class UnreleasableLockHolder : ILockHolder, IDisposable
        {
            public UnreleasableLockHolder(ILockHolder underlyingLockHolder)
            {
                if (underlyingLockHolder == null)
                    throw new ArgumentNullException(nameof(underlyingLockHolder));
                // Unsuccessful holders are refused, which is what lets IsSuccessLock below always
                // return true.
                if (!underlyingLockHolder.IsSuccessLock)
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");

                // The locked-objects token is captured once at construction; later changes on the
                // underlying holder's property are not read again.
                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            public bool IsSuccessLock => true;

            public ILockedObjectsToken LockedObjects { get; }

            /// <summary>
            /// Deliberately empty, so a using block around this wrapper leaves the lock held.
            /// </summary>
            public void Dispose()
            {
            }
        }

        #endregion
    }
}
