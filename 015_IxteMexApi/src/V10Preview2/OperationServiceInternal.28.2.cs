/*
 * Exposes plugin-facing operations for queueing EGAIS excise mark statuses, reading assembly
 * charts and their images, and listing combo definitions. Each explicit interface method follows
 * the same path. It creates a call GUID and records a telemetry metric tagged with the API version
 * and the calling plugin. It then traces the start, validates arguments, and calls an inner
 * implementation inside a PreventDisposing() scope. Results are converted through a fresh
 * Projector before the end trace. UnreleasableLockHolder lets an already acquired lock be handed
 * out under a using block that will not release it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Combo;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Egais;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Helpers;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Common.MessageBox;
using IxteMex.Common.ShiftLocker.Exceptions;
using IxteMex.Common.Utils;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.UI;
using IxteMex.Common.Version;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using ExciseStatus = IxteMex.Api.Data.Egais.ExciseStatus;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using ISurveyItem = Brarovo.CashServer.Services.Data.Survey.ISurveyItem;
using log4net;
using Brarovo.Data.DualQualitySettings;
using IxteMex.Api.Data.Security;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using HardwareConfig = Brarovo.CashServer.Services.Data.HardwareConfig;
using Brarovo.Telemetry;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.V10Preview1;
using Brarovo.Framework.Common.Log;
using IxteMex.Common.PrintService.XmlPrintResults;
using IxteMex.Common.PrintService;
using IxteMex.Common;
using IReserve = IxteMex.Api.Data.Brd.IReserve;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
using WhatsAppRequestType = IxteMex.Api.Data.WhatsApp.WhatsAppRequestType;
using Discount = Brarovo.Data.Discount;
using IxteMex.Common.Localization;
using Screen = IxteMex.Api.Data.View.Screen;
using DeliveryAssortmentType = Brarovo.Data.DeliveryAssortmentType;
using OrderPaymentData = IxteMex.Api.Data.Orders.PaymentData.OrderPaymentData;
using PaymentLinkItem = Brarovo.CashServer.Services.Data.PaymentLinkItem;
using PrintedBill = Brarovo.CashServer.Services.Marketing.Data.PrintedBill;
using IxteMex.Common.ResourcePublicationService;
using Brarovo.Framework.Common.Db;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;

namespace IxteMex.Api.V10Preview2 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Wraps a lock holder that has already succeeded: it always reports success and exposes
		/// the same locked-objects token, but its Dispose does nothing, so releasing stays with
		/// whoever owns the underlying holder.
		/// </summary>
		private sealed class UnreleasableLockHolder : ILockHolder {

			public UnreleasableLockHolder(ILockHolder underlyingLockHolder) {
				// Null and failed holders are rejected so that the constant true of IsSuccessLock
				// is never reported for a lock that was not acquired.
				if (underlyingLockHolder == null)
					throw new ArgumentNullException(nameof(underlyingLockHolder));
				if (!underlyingLockHolder.IsSuccessLock)
					throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
				// The token is read once here; the wrapper does not read the underlying holder
				// again afterwards.
				this.LockedObjects = underlyingLockHolder.LockedObjects;
			}

			public bool IsSuccessLock => true;

			public ILockedObjectsToken LockedObjects { get; }

			/// <summary>
			/// Empty, so disposing the wrapper leaves the underlying lock in place.
			/// </summary>
			public void Dispose() { }
		}
		static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
		static readonly Brarovo.Data.Permission KitchenOrderPermission = Brarovo.Data.Permission.CAN_CREATE_KITCHEN_ORDERS;

		void IOperationServiceInternal.AddEgaisMarkStatusIntoQueue(IReadOnlyList<(string organizationBarcode, string fsrarId, ExciseStatus status, DateTime statusTime)> data) {
            // The GUID is written into both the start and end trace lines so the two entries of
            // one call can be matched among interleaved calls.
            var callGuid = Guid.NewGuid();

            // The metric name is the interface method name, and the tags identify the API version
            // and the plugin that made the call.
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddEgaisMarkStatusIntoQueue), new Dictionary<string, object> {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            // Only the item count is logged, not the contents; a null list is logged as "null"
            // before the check below throws, so the start line appears even for invalid calls.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.AddEgaisMarkStatusIntoQueue)} from plugin “{plugin.Name}” with argument(s) {nameof(data)} within {(data == null ? "null" : data.Count().ToString())} items ({callGuid})");
			if (data == null)
				throw new ArgumentNullException(nameof(data));
			// Only the default operation service, whose extension point is None, may queue
			// statuses; a service given to a notification handler throws here before any work is
			// done.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.AddEgaisMarkStatusIntoQueue)}” cannot be called using operation service of notification event handler, use default operation service.");
			// The scope from PreventDisposing() is released when the using block ends, including
			// when the inner call throws.
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.AddEgaisMarkStatusIntoQueue));
				// Explicit interface members cannot be called by simple name, so this resolves to
				// the class's own overload rather than recursing into this method.
				AddEgaisMarkStatusIntoQueue(data);
				// Written only on success; if the inner call throws, the log holds the start line
				// alone.
				Log.Trace($"End method {nameof(IOperationServiceInternal.AddEgaisMarkStatusIntoQueue)} from plugin “{plugin.Name}” ({callGuid})");
			}
		}

		IReadOnlyList<IAssemblyChart> IOperationServiceInternal.GetAssemblyChartsForProduct(IxteMex.Api.Data.Assortment.IProduct product) {
            var callGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetAssemblyChartsForProduct), new Dictionary<string, object> {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            // With a null product the id prints as an empty string, and the null check below then
            // throws.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAssemblyChartsForProduct)} from plugin “{plugin.Name}” with argument(s) {nameof(product)}=\"{product?.Id}\" ({callGuid})");
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			// The plugin-side product is mapped to its source before the PreventDisposing scope is
			// entered, so a failure here happens outside that scope.
			var productSource = GetProductSource(product);
			using (PreventDisposing()) {
				var projector = new Projector();
				// ToList forces the lazy Select to run while the scope is still open, so every
				// chart is projected before the result leaves the method.
				var result = GetAssemblyChartsForProduct(productSource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetAssemblyChartsForProduct)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
				return result;
			}
		}

        IAssemblyChart IOperationServiceInternal.TryGetCurrentAssemblyChartForProduct(IxteMex.Api.Data.Assortment.IProduct product) {
            var callGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.TryGetCurrentAssemblyChartForProduct), new Dictionary<string, object> {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetCurrentAssemblyChartForProduct)} from plugin “{plugin.Name}” with argument(s) {nameof(product)}=\"{product?.Id}\" ({callGuid})");
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			var productSource = GetProductSource(product);
			using (PreventDisposing()) {
				var projector = new Projector();
				// Here a single chart is projected, rather than a list as in
				// GetAssemblyChartsForProduct.
				var result = projector.CreateFrom(TryGetCurrentAssemblyChartForProduct(productSource));
				// The result is logged through its string form, not as an item count.
				Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetCurrentAssemblyChartForProduct)} from plugin “{plugin.Name}” with {result} ({callGuid})");
				return result;
			}
		}

		byte[] IOperationServiceInternal.TryGetAssemblyChartImage(IAssemblyChart assemblyChart) {
            var callGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.TryGetAssemblyChartImage), new Dictionary<string, object> {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetAssemblyChartImage)} from plugin “{plugin.Name}” with argument(s) {nameof(assemblyChart)}=\"{assemblyChart?.Id}\" ({callGuid})");
			if (assemblyChart == null)
				throw new ArgumentNullException(nameof(assemblyChart));
			using (PreventDisposing()) {
				// The plugin-side chart is passed on as is, without the source mapping used for
				// products.
				var result = GetAssemblyChartImage(assemblyChart);
				// Interpolating a byte array logs its type name, not the image bytes, and a null
				// result logs as an empty string.
				Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetAssemblyChartImage)} from plugin “{plugin.Name}” with {result} ({callGuid})");
				return result;
			}
		}

		IReadOnlyList<IxteMex.Api.Data.Combo.IComboDefinition> IOperationServiceInternal.GetComboDefinitions() {
            var callGuid = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetComboDefinitions), new Dictionary<string, object> {
                { "ApiVersion", "V10Preview2" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });

            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetComboDefinitions)} from plugin “{plugin.Name}” ({callGuid})");
			using (PreventDisposing()) {
				var projector = new Projector();
				// Only combo definitions not marked deleted are read; AsEnumerable makes the
				// Select run as in-memory LINQ through the projector, and ToList runs it before
				// the scope closes.
				var result = Services.EntitiesManager.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IComboDefinition>().AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetComboDefinitions)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
				return result;
			}
		}
	}
}
