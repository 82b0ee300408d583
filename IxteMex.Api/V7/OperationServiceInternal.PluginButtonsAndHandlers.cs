extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7 {
	using IxteMexApiV7::IxteMex.Api;
	using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;

	/// <summary>
	/// Реализует интерфейс для взаимодействия Front с плагинами и скриптами.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal  {
		/// <summary>
		/// Shared by every plugin-facing wrapper in this partial class; trace output from all of
		/// them goes through this one logger.
		/// </summary>
		private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

		/// <summary>
		/// Добавляет свою кнопку в меню «Плагины» для последующей обработки нажатия на неё.
		/// </summary>
		/// <param name="caption">Текст на кнопке.</param>
		/// <param name="callback">Обработчик, вызываемый при нажатии на кнопку.</param>
		/// <returns>Объект, освобождение которого удаляет кнопку из меню.</returns>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		System.IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, IRemotableAction<(IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback) {
			// The trace level is read once per call so the start and end records always agree,
			// even if the log configuration changes mid-call.
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			// The id ties the start and end trace records of one call together when calls from
			// several plugins interleave; it is generated only when tracing is on, so untraced
			// calls do not pay for a new Guid.
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method AddButtonToPluginsMenu from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({logId})");
			}
			// Arguments are checked before PreventDisposing and before telemetry, so a rejected
			// call is neither counted nor registers anything with the plugin.
			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
			// Every step that touches the plugin or registers a resource runs inside this scope,
			// so the service is not disposed between registering the button and handing back its
			// handle.
			using (PreventDisposing()) {
				// One counter per API method, tagged with the API version and the plugin's name
				// and version, so usage can be split by plugin release.
				BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_plugins_menu", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				// The remotable callback is wrapped before it is passed on, so the menu receives a
				// local action that forwards to the plugin.
				var disposableResult = AddButtonToPluginsMenu(caption, callback.InvokeRemotable());
				// The plugin keeps its own reference to the resource, so the button is released
				// with the plugin even if the plugin never disposes the returned handle.
				plugin.AddResource(disposableResult);
				// The plugin gets a remotable wrapper of the same resource rather than the
				// resource itself, so disposing it from the plugin side crosses the remoting
				// boundary.
				var result = new RemotableDisposable(disposableResult);
				if (isLogTrace) {
					Log.Trace($"End method AddButtonToPluginsMenu from plugin “{plugin.Name}” with {result} ({logId})");
				}
				return result;
			}
		}
#endif

		/// <summary>
		/// Same pattern as AddButtonToPluginsMenu; iconGeometry is passed through unchecked and may
		/// be null.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		System.IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, IRemotableAction<(IViewManager viewManager, IOrder order, ICashRegisterInfo cashRegister)> callback, string iconGeometry) {
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({logId})");
			}
			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_closed_order_screen", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				var disposableResult = AddButtonToClosedOrderScreen(caption, callback.InvokeRemotable(), iconGeometry);
				plugin.AddResource(disposableResult);
				var result = new RemotableDisposable(disposableResult);
				if (isLogTrace) {
					Log.Trace($"End method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with {result} ({logId})");
				}
				return result;
			}
		}
#endif

		/// <summary>
		/// Same pattern as AddButtonToPluginsMenu; the callback receives the order id rather than
		/// an order object.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		System.IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, IRemotableAction<(IViewManager viewManager, Guid orderId, ICashRegisterInfo cashRegister)> callback) {
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({logId})");
			}
			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_products_return_screen", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				var disposableResult = AddButtonToProductsReturnScreen(caption, callback.InvokeRemotable());
				plugin.AddResource(disposableResult);
				var result = new RemotableDisposable(disposableResult);
				if (isLogTrace) {
					Log.Trace($"End method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with {result} ({logId})");
				}
				return result;
			}
		}
#endif

		/// <summary>
		/// Same pattern as AddButtonToPluginsMenu; iconGeometry is passed through unchecked and may
		/// be null.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		System.IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback, string iconGeometry) {
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({logId})");
			}
			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_order_edit_screen", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				var disposableResult = AddButtonToOrderEditScreen(caption, callback.InvokeRemotable(), iconGeometry);
				plugin.AddResource(disposableResult);
				var result = new RemotableDisposable(disposableResult);
				if (isLogTrace) {
					Log.Trace($"End method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with {result} ({logId})");
				}
				return result;
			}
		}

		(Guid, System.IDisposable) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonid, string caption, bool isChecked, string iconGeometry))> callback, string iconGeometry) {
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method AddButtonToPaymentScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({logId})");
			}
			if (caption == null) {
				throw new ArgumentNullException(nameof(caption));
			}
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_payment_screen", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				// The button id is returned together with the handle so the plugin can later pass
				// it to UpdatePaymentScreenButtonState.
				var (buttonId, disposableResult) = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
				// Only the disposable part is tied to the plugin; the id is plain data.
				plugin.AddResource(disposableResult);
				var result = (buttonId, new RemotableDisposable(disposableResult));
				if (isLogTrace) {
					Log.Trace($"End method AddButtonToPaymentScreen from plugin “{plugin.Name}” with {result} ({logId})");
				}
				return result;
			}
		}
#endif

		/// <summary>
		/// Nullable flags and null strings are passed through unchanged; there is no argument
		/// check, so any buttonId reaches the inner method.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry) {
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({logId})");
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.update_payment_screen_button_state", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				// Unlike the button wrappers, this call is also logged at debug level regardless
				// of the trace setting.
				Log.DebugFormat(@"Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
				UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				if (isLogTrace) {
					Log.Trace($"End method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” ({logId})");
				}
			}
		}
#endif

		/// <summary>
		/// Only text is checked; rank and widthRate are passed on without range checks.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		System.IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate) {
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method AddStatusBarInfo from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({logId})");
			}
			if (text == null) {
				throw new ArgumentNullException(nameof(text));
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.add_status_bar_info", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				Log.DebugFormat(@"Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
				var disposableResult = AddStatusBarInfo(text, isError, rank, widthRate);
				plugin.AddResource(disposableResult);
				var result = new RemotableDisposable(disposableResult);
				if (isLogTrace) {
					Log.Trace($"End method AddStatusBarInfo from plugin “{plugin.Name}” with {result} ({logId})");
				}
				return result;
			}
		}
#endif

		/// <summary>
		/// The handler computes a decimal for an order; registering returns a handle that removes
		/// it when disposed, and the plugin keeps the registration as a resource.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		System.IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, decimal> callback) {
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({logId})");
			}
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.register_custom_rounding_handler", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				Log.DebugFormat(@"Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
				// The helper is called in static form here rather than as an extension, with the
				// same result as the button wrappers.
				var disposableResult = RegisterCustomRoundingHandler(RemotableCallbackHelper.InvokeRemotable(callback));
				plugin.AddResource(disposableResult);
				var result = new RemotableDisposable(disposableResult);
				if (isLogTrace) {
					Log.Trace($"End method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with {result} ({logId})");
				}
				return result;
			}
		}
#endif

		/// <summary>
		/// The handler receives the order id and the document about to be printed and returns text
		/// extensions for it.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		System.IDisposable IOperationServiceInternal.RegisterBeforePrintDocumentHandler(IRemotableFunc<(Guid OrderId, Document PrintingDocument), IxteMexApiV7::IxteMex.Api.Data.Cheques.TextDocumentExtensions> callback) {
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method RegisterBeforePrintDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({logId})");
			}
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.register_before_print_document_handler", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				Log.DebugFormat(@"Plugin “{0}” is calling RegisterBeforePrintDocumentHandler operation", plugin.Name);
				var disposableResult = RegisterBeforePrintDocumentHandler(RemotableCallbackHelper.InvokeRemotable(callback));
				plugin.AddResource(disposableResult);
				var result = new RemotableDisposable(disposableResult);
				if (isLogTrace) {
					Log.Trace($"End method RegisterBeforePrintDocumentHandler from plugin “{plugin.Name}” with {result} ({logId})");
				}
				return result;
			}
		}
#endif

		/// <summary>
		/// Returns data rather than a resource, so nothing is added to the plugin and no remotable
		/// handle is created.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted) {
			var isLogTrace = Log.Logger.IsEnabledFor( log4net.Core.Level.Trace );
			var logId = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogTrace) {
				Log.Trace($"Start method GetProductByBarcode from plugin “{plugin.Name}” with argument(s) barcode=\"{barcode}\" includeDeleted=\"{includeDeleted}\" ({logId})");
			}
			if (barcode == null) {
				throw new ArgumentNullException(nameof(barcode));
			}
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags("brarovo.api.get_product_by_barcode", new Dictionary<string, object>
				{
					["brarovo.api_version"] = "V7",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
				// The inner result is projected into the V7 data model before it is returned to
				// the plugin.
				var result = new IxteMex.Api.V7.Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
				if (isLogTrace) {
					Log.Trace($"End method GetProductByBarcode from plugin “{plugin.Name}” with {result} ({logId})");
				}
				return result;
			}
		}
#endif

		/// <summary>
		/// Wraps a lock that was taken successfully so callers see it as held, while disposing the
		/// wrapper does nothing and leaves the underlying lock in place.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
		private sealed class UnreleasableLockHolder : ILockHolder, System.IDisposable {
			public UnreleasableLockHolder(ILockHolder underlyingLockHolder) {
				if (underlyingLockHolder == null) {
					throw new ArgumentNullException(nameof(underlyingLockHolder));
				}
				// Only successful locks may be wrapped, because IsSuccessLock below is always
				// true.
				if (!underlyingLockHolder.IsSuccessLock) {
					throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
				}
				// The locked-objects token is captured once at construction; later changes to the
				// underlying holder are not reflected.
				LockedObjects = underlyingLockHolder.LockedObjects;
			}

			public bool IsSuccessLock => true;

			public ILockedObjectsToken LockedObjects { get; }

			public void Dispose() {
			}
		}
#endif
	}
}
