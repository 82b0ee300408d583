/*
 * Explicit IOperationServiceInternal members that let a plugin add buttons to host screens and
 * menus, or change the state of a button already added. Each add wrapper records a tagged metric,
 * traces its start when trace logging is on, rejects a null caption or callback, and then calls
 * the class member of the same name inside a PreventDisposing scope. It passes the callback
 * through RemotableCallbackHelper.InvokeRemotable, registers the returned resource with the
 * plugin, and wraps it in a RemotableDisposable for the caller. The two update members follow the
 * same pattern but check no arguments and register no resource.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Documents;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Adds a plugins-menu button and returns a handle for it. Other methods here repeat its
		/// step order, and the notes on this method apply to them unless a method's own notes say
		/// otherwise.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, IRemotableAction<(IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback)
		{
			// The trace level is read once per call. Start and End lines then match even if the
			// level changes during the call, and no interpolated trace strings are built when
			// trace is off.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The id only ties this call's Start and End trace lines together. It is made only
			// when tracing is on. Otherwise it is string.Empty and never printed.
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before any argument check. A call that later throws
			// ArgumentNullException is still counted under this metric name, tagged with the API
			// version and the plugin's name and version.
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_plugins_menu",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			// Arguments are joined with single spaces. A caption of Print gives caption="Print"
			// callback="…", where the callback shows its ToString text.
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToPluginsMenu from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"callback=\"{callback}\"")} ({guid})");
			// Both checks run before PreventDisposing. A null argument throws without entering the
			// scope or calling the inner member, after the metric and Start trace have already
			// been written.
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			// The scope from PreventDisposing is held until the method returns or throws, because
			// the using block disposes it on either path.
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToPluginsMenu operation",
					plugin.Name);
				// An explicitly implemented interface member cannot be called by its simple name.
				// This call therefore resolves to a class member with the same name, which gets
				// the callback only after it has passed through
				// RemotableCallbackHelper.InvokeRemotable.
				var result = AddButtonToPluginsMenu(caption, RemotableCallbackHelper.InvokeRemotable(callback));
				// The inner result is registered with the plugin before it is wrapped. If the
				// inner call or AddResource throws, no wrapper is made and the End trace is
				// skipped. A Start line with no End line for the same id therefore marks a failed
				// call.
				plugin.AddResource(result);
				// The caller gets a new RemotableDisposable around the registered result, not the
				// result itself.
				var disposable = new RemotableDisposable(result);
				// The End line prints the wrapper handed back, not the inner result.
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToPluginsMenu from plugin “{plugin.Name}” with {disposable} ({guid})");
				return disposable;
			}
		}

		/// <summary>
		/// Adds a button to the closed-order screen. Its callback receives the view manager, the
		/// order and the cash register info.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, IRemotableAction<(IViewManager viewManager, IOrder order, ICashRegisterInfo cashRegisterInfo)> callback, string iconGeometry)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_closed_order_screen",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"callback=\"{callback}\"", $"iconGeometry=\"{iconGeometry}\"")} ({guid})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToClosedOrderScreen operation",
					plugin.Name);
				// iconGeometry is never checked. Any value, null included, goes unchanged to the
				// inner member.
				var result = AddButtonToClosedOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(result);
				var disposable = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with {disposable} ({guid})");
				return disposable;
			}
		}

		/// <summary>
		/// Works like the closed-order method. Its callback receives a PastOrder and
		/// OrganizationDetailsInfo instead of an IOrder and the cash register info.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, IRemotableAction<(IViewManager viewManager, PastOrder order, OrganizationDetailsInfo organizationInfo)> callback, string iconGeometry)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_past_order_screen",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"callback=\"{callback}\"", $"iconGeometry=\"{iconGeometry}\"")} ({guid})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToPastOrderScreen operation",
					plugin.Name);
				// The inner result goes through the same register-then-wrap steps as in the
				// plugins-menu method.
				var result = AddButtonToPastOrderScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(result);
				var disposable = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToPastOrderScreen from plugin “{plugin.Name}” with {disposable} ({guid})");
				return disposable;
			}
		}

		/// <summary>
		/// Takes no iconGeometry. Its callback receives a Guid named originRestaurantSectionId
		/// along with the view manager and the cash register info.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, IRemotableAction<(IViewManager viewManager, Guid originRestaurantSectionId, ICashRegisterInfo cashRegisterInfo)> callback)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_products_return_screen",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"callback=\"{callback}\"")} ({guid})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToProductsReturnScreen operation",
					plugin.Name);
				// Only caption and the wrapped callback reach the inner member, because this
				// overload has no icon argument.
				var result = AddButtonToProductsReturnScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback));
				plugin.AddResource(result);
				var disposable = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with {disposable} ({guid})");
				return disposable;
			}
		}

		/// <summary>
		/// The callback tuple puts the order first, then an IOperationService and the view manager.
		/// This order differs from the screen methods above.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback, string iconGeometry)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_order_edit_screen",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"callback=\"{callback}\"", $"iconGeometry=\"{iconGeometry}\"")} ({guid})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToOrderEditScreen operation",
					plugin.Name);
				// A null iconGeometry is passed on as is, as in the other icon-taking methods.
				var result = AddButtonToOrderEditScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(result);
				var disposable = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with {disposable} ({guid})");
				return disposable;
			}
		}

		/// <summary>
		/// Its callback receives the IDocument first and the view manager second.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, IRemotableAction<(IDocument document, IViewManager viewManager)> callback, string iconGeometry)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_documents_screen",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToDocumentsScreen from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"callback=\"{callback}\"", $"iconGeometry=\"{iconGeometry}\"")} ({guid})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToDocumentsScreen operation",
					plugin.Name);
				// The same null rules apply here: caption and callback have been checked, and
				// iconGeometry has not.
				var result = AddButtonToDocumentsScreen(caption, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(result);
				var disposable = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToDocumentsScreen from plugin “{plugin.Name}” with {disposable} ({guid})");
				return disposable;
			}
		}

		(Guid buttonId, IDisposable resource) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid, string, bool, string))> callback, string iconGeometry)
		{
			// Unlike the plain add methods, this one takes initial isChecked and isEnabled flags
			// and returns a tuple. Its callback also gets an unnamed four-part tuple.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_payment_screen",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			// The Boolean flags are printed with bool.ToString, as isChecked="True" or
			// isChecked="False".
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToPaymentScreen from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"isChecked=\"{isChecked}\"", $"isEnabled=\"{isEnabled}\"", $"callback=\"{callback}\"", $"iconGeometry=\"{iconGeometry}\"")} ({guid})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToPaymentScreen operation",
					plugin.Name);
				// The inner member returns a tuple. Only its resource element is registered and
				// wrapped.
				var result = AddButtonToPaymentScreen(caption, isChecked, isEnabled, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(result.resource);
				var disposable = new RemotableDisposable(result.resource);
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToPaymentScreen from plugin “{plugin.Name}” with {(result.buttonId, disposable)} ({guid})");
				// buttonId is passed back unchanged next to the wrapper. A caller needs it for
				// UpdatePaymentScreenButtonState.
				return (result.buttonId, disposable);
			}
		}

		/// <summary>
		/// Its callback type is IViewManager alone, not a tuple. Otherwise it works like the
		/// plugins-menu method.
		/// </summary>
		IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, IRemotableAction<IViewManager> callback)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_windows_service_menu",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToWindowsServiceMenu from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"callback=\"{callback}\"")} ({guid})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation",
					plugin.Name);
				// The result is registered and wrapped as in the other single-resource add
				// methods.
				var result = AddButtonToWindowsServiceMenu(caption, RemotableCallbackHelper.InvokeRemotable(callback));
				plugin.AddResource(result);
				var disposable = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToWindowsServiceMenu from plugin “{plugin.Name}” with {disposable} ({guid})");
				return disposable;
			}
		}

		(Guid buttonId, IDisposable resource) IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IViewManager viewManager, (Guid, string, bool, string))> callback, string iconGeometry)
		{
			// Works like the payment-screen method with isChecked, isEnabled and a returned
			// buttonId. The callback tuple has the view manager and the four-part tuple but no
			// order.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_deliveries_screen",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToDeliveriesScreen from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"isChecked=\"{isChecked}\"", $"isEnabled=\"{isEnabled}\"", $"callback=\"{callback}\"", $"iconGeometry=\"{iconGeometry}\"")} ({guid})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToDeliveriesScreen operation",
					plugin.Name);
				var result = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				// Only the resource element is given to the plugin. The button id is not
				// registered anywhere in this method.
				plugin.AddResource(result.resource);
				var disposable = new RemotableDisposable(result.resource);
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToDeliveriesScreen from plugin “{plugin.Name}” with {(result.buttonId, disposable)} ({guid})");
				// The returned id is the one UpdateDeliveriesScreenButtonState expects as its
				// first argument.
				return (result.buttonId, disposable);
			}
		}

		/// <summary>
		/// No argument is checked here, so a null caption or iconGeometry reaches the inner member
		/// unchanged. The flags are nullable bools and are passed on as given.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.update_deliveries_screen_button_state",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			// An interpolated null bool? prints as an empty string. Omitted flags therefore show
			// as isChecked="" isEnabled="" in the trace.
			if (isTraceEnabled)
				Log.Trace($"Start method UpdateDeliveriesScreenButtonState from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"buttonId=\"{buttonId}\"", $"caption=\"{caption}\"", $"isChecked=\"{isChecked}\"", $"isEnabled=\"{isEnabled}\"", $"iconGeometry=\"{iconGeometry}\"")} ({guid})");
			// Nothing is returned and no resource is registered. The scope only spans the inner
			// call and the End trace.
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation",
					plugin.Name);
				// If this call throws, the End trace is skipped and the exception reaches the
				// caller after the scope is disposed.
				UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				if (isTraceEnabled)
					Log.Trace($"End method UpdateDeliveriesScreenButtonState from plugin “{plugin.Name}” ({guid})");
			}
		}

		/// <summary>
		/// Mirrors the deliveries update for payment-screen buttons and takes the buttonId returned
		/// by AddButtonToPaymentScreen.
		/// </summary>
		void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.update_payment_screen_button_state",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			// Nullable flags are traced the same way as in the deliveries update: a null value
			// appears as an empty quoted string.
			if (isTraceEnabled)
				Log.Trace($"Start method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"buttonId=\"{buttonId}\"", $"caption=\"{caption}\"", $"isChecked=\"{isChecked}\"", $"isEnabled=\"{isEnabled}\"", $"iconGeometry=\"{iconGeometry}\"")} ({guid})");
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling UpdatePaymentScreenButtonState operation",
					plugin.Name);
				// All five arguments go unchanged to the inner member, since this wrapper checks
				// none of them.
				UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				if (isTraceEnabled)
					Log.Trace($"End method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” ({guid})");
			}
		}

		(Guid buttonId, IDisposable resource) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IDeliveryOrder order, IOperationService operationService, IViewManager viewManager, (Guid, string, bool, string))> callback, string iconGeometry)
		{
			// Same shape as the deliveries-screen method, but the callback gets an IDeliveryOrder
			// and an IOperationService ahead of the view manager and the four-part tuple.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_button_to_delivery_order_edit_screen",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10Preview2" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
				Log.Trace($"Start method AddButtonToDeliveryOrderEditScreen from plugin “{plugin.Name}” with argument(s) {string.Join(" ", $"caption=\"{caption}\"", $"isChecked=\"{isChecked}\"", $"isEnabled=\"{isEnabled}\"", $"callback=\"{callback}\"", $"iconGeometry=\"{iconGeometry}\"")} ({guid})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (var readLock = PreventDisposing())
			{
				Log.DebugFormat(
					"Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation",
					plugin.Name);
				// As in the other tuple-returning add methods, the flags and iconGeometry pass
				// through unchanged and only the wrapped callback is converted.
				var result = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);
				plugin.AddResource(result.resource);
				var disposable = new RemotableDisposable(result.resource);
				if (isTraceEnabled)
					Log.Trace($"End method AddButtonToDeliveryOrderEditScreen from plugin “{plugin.Name}” with {(result.buttonId, disposable)} ({guid})");
				// The tuple pairs the inner member's button id with the wrapper made here, so the
				// caller never receives the inner resource directly.
				return (result.buttonId, disposable);
			}
		}
	}
}
