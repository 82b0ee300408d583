extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V10Preview2.Helpers;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	// Internal implementation of operation service.
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		// Built from OperationServiceInternal.CafeSessionsAndPrinters (OpenCashDrawer): this copy stays out of the build.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_CAFE_SESSIONS_AND_PRINTERS
		/// <summary>
		/// Opens the drawer of the given printer queue. The argument is checked before the queue
		/// reference is resolved, so a null printer fails with ArgumentNullException and never
		/// reaches the resolver.
		/// </summary>
		void IOperationServiceInternal.OpenCashDrawer(IxteMexApiV10::IxteMex.Api.Data.Print.IPrinterQueueRef printer)
		{
			// One id per call, written into both the start and end trace lines, so the two lines
			// can be paired in the log when calls from several plugins interleave.
			var mainActivityId = Guid.NewGuid();
			// Counted once per call, before argument checks, so rejected calls are counted too.
			// The tags identify the API version and the calling plugin's name and version.
			BrarovoMetrics.RecordWithTags(nameof(OpenCashDrawer), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			// Only the printer id is logged, and the null-conditional keeps this line from
			// throwing before the explicit null check below runs.
			Log.Trace($"Start method {nameof(OpenCashDrawer)} from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" ({mainActivityId})");
			if (printer == null)
				throw new ArgumentNullException(nameof(printer));

			// Resolved outside the PreventDisposing scope. A failure here therefore happens before
			// the shutdown guard is taken.
			var printerSource = GetPrinterQueueRefSource(printer);


			// Holds off disposal of this service while the operation runs. The end trace line is
			// inside the scope, so it is written only when the operation returns without throwing.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(OpenCashDrawer));
				
					PrinterService.OpenCashDrawer(printerSource);
				Log.Trace($"End method {nameof(OpenCashDrawer)} from plugin “{plugin.Name}” ({mainActivityId})");
			}
		}
#endif

		/// <summary>
		/// All three arguments are required; each null is rejected separately so the exception
		/// names the exact parameter.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Print.Document IOperationServiceInternal.GetReceiptMarkup(IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.ChequeTask chequeTask, IxteMexApiV10::IxteMex.Api.Data.Device.CashRegisterChequeExtensions chequeExtensions, IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(GetReceiptMarkup), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(GetReceiptMarkup)} from plugin “{plugin.Name}” with argument(s) chequeTask=\"{chequeTask}\" chequeExtensions=\"{chequeExtensions}\" cashRegister=\"{cashRegister?.Id}\" ({mainActivityId})");
			if (chequeTask == null)
				throw new ArgumentNullException(nameof(chequeTask));
			if (chequeExtensions == null)
				throw new ArgumentNullException(nameof(chequeExtensions));
			if (cashRegister == null)
				throw new ArgumentNullException(nameof(cashRegister));


			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetReceiptMarkup));
				// This resolves to the private overload, not back into this explicit interface
				// member, because explicit implementations are not callable by simple name.
				var operationResult = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
				Log.Trace($"End method {nameof(GetReceiptMarkup)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// The device is optional. When it is null, null is passed on rather than resolved, while
		/// the document markup is still required.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Print.Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IxteMexApiV10::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo, IxteMexApiV10::IxteMex.Api.Data.Print.Document documentMarkup)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.FormatDocumentOnPrintingDevice), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(IOperationServiceInternal.FormatDocumentOnPrintingDevice)} from plugin “{plugin.Name}” with argument(s) printingDeviceInfo=\"{printingDeviceInfo?.Id}\" documentMarkup=\"{documentMarkup}\" ({mainActivityId})");
			if (documentMarkup == null)
				throw new ArgumentNullException(nameof(documentMarkup));


			// Resolution is skipped for null so the resolver is never handed a null reference.
			var printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.FormatDocumentOnPrintingDevice));
				var operationResult = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup);
				Log.Trace($"End method {nameof(IOperationServiceInternal.FormatDocumentOnPrintingDevice)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// The report id must not be null, but the cash register may be. An empty string is still
		/// passed on unchanged.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Print.Document IOperationServiceInternal.GetReportMarkupById(string reportId, IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(GetReportMarkupById), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(GetReportMarkupById)} from plugin “{plugin.Name}” with argument(s) reportId=\"{reportId}\" cashRegister=\"{cashRegister?.Id}\" ({mainActivityId})");
			if (reportId == null)
				throw new ArgumentNullException(nameof(reportId));


			// Same optional pattern: a null cash register becomes a null source instead of an
			// exception.
			var cashRegisterSource = cashRegister == null ? null : GetCashRegisterInfoSource(cashRegister);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetReportMarkupById));
				var operationResult = GetReportMarkupById(reportId, cashRegisterSource);
				Log.Trace($"End method {nameof(GetReportMarkupById)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// The cash register id is a value type and is not checked here, so Guid.Empty goes through
		/// to the private overload.
		/// </summary>
		void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, IxteMexApiV10::IxteMex.Api.Data.Print.Document document)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(PrintReceiptCheque), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(PrintReceiptCheque)} from plugin “{plugin.Name}” with argument(s) cashRegisterId=\"{cashRegisterId}\" document=\"{document}\" ({mainActivityId})");
			if (document == null)
				throw new ArgumentNullException(nameof(document));


			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintReceiptCheque));
					PrintReceiptCheque(cashRegisterId, document);
				Log.Trace($"End method {nameof(PrintReceiptCheque)} from plugin “{plugin.Name}” ({mainActivityId})");
			}
		}

		/// <summary>
		/// The caller's remotable callback is wrapped before registration. The registration is also
		/// added to the plugin's resources, so it is owned by the plugin as well as by the handle
		/// returned to the caller.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, IRemotableFunc<(byte[] request, string terminalId, int pluginModuleId, Guid operationMainActivityId), byte[]> callback)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(RegisterExternalOperation), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(RegisterExternalOperation)} from plugin “{plugin.Name}” with argument(s) serviceName=\"{serviceName}\" operationName=\"{operationName}\" callback=\"{callback}\" ({mainActivityId})");
			if (serviceName == null)
				throw new ArgumentNullException(nameof(serviceName));
			if (operationName == null)
				throw new ArgumentNullException(nameof(operationName));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));


			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RegisterExternalOperation));
				// The callback receives the raw request bytes together with the terminal id,
				// plugin module id and the operation's main activity id, and returns response
				// bytes.
				var result = RegisterExternalOperation(serviceName, operationName, V10Preview2.Helpers.RemotableCallbackHelper.InvokeRemotable(callback));
				// Registering with the plugin before wrapping means the registration stays tracked
				// by the plugin even if the caller never disposes the returned handle.
				plugin.AddResource(result);
				// Wrapped so the disposable can be used across the remoting boundary by the
				// plugin.
				var operationResult = new RemotableDisposable(result);
				Log.Trace($"End method {nameof(RegisterExternalOperation)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// The module id is not range-checked here. The terminal is optional, while the service
		/// name, operation name and request are required.
		/// </summary>
		byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal terminal)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(CallExternalOperation), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			// The request is logged by its length only, not its contents. The ternary covers a
			// null request, because this line runs before the null check.
			Log.Trace($"Start method {nameof(CallExternalOperation)} from plugin “{plugin.Name}” with argument(s) pluginModuleId=\"{pluginModuleId}\" serviceName=\"{serviceName}\" operationName=\"{operationName}\" request within {(request == null ? "null" : request.Count().ToString())} items terminal=\"{(terminal?.Id)}\" ({mainActivityId})");
			if (serviceName == null)
				throw new ArgumentNullException(nameof(serviceName));
			if (operationName == null)
				throw new ArgumentNullException(nameof(operationName));
			if (request == null)
				throw new ArgumentNullException(nameof(request));


			// A null terminal is passed on as null, not resolved.
			var terminalSource = terminal == null ? null : GetTerminalSource(terminal);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CallExternalOperation));
				var operationResult = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
				Log.Trace($"End method {nameof(CallExternalOperation)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// Takes no arguments and needs no validation; each tuple names a module, a service and its
		/// operation names.
		/// </summary>
		IReadOnlyList<(int pluginModuleId, string serviceName, string operationNames)> IOperationServiceInternal.GetExternalOperations()
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(GetExternalOperations), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(GetExternalOperations)} from plugin “{plugin.Name}” ({mainActivityId})");


			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetExternalOperations));
				var operationResult = GetExternalOperations();
				Log.Trace($"End method {nameof(GetExternalOperations)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// The projection is built inside the guard from the current transport configuration. No
		/// debug line is written for this operation.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Organization.ITransportSettings IOperationServiceInternal.GetTransportSettings()
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetTransportSettings), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(IOperationServiceInternal.GetTransportSettings)} from plugin “{plugin.Name}” ({mainActivityId})");


			using (PreventDisposing())
			{
				// A new projector is created per call; it maps the internal settings object to the
				// API data type.
				var operationResult = new global::IxteMex.Api.V10Preview2.Data.Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetTransportSettings)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		IxteMexApiV10::IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings IOperationServiceInternal.GetRestaurantKitchenSettings()
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetRestaurantKitchenSettings), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(IOperationServiceInternal.GetRestaurantKitchenSettings)} from plugin “{plugin.Name}” ({mainActivityId})");


			using (PreventDisposing())
			{
				// The same projection pattern as for transport settings, applied to the kitchen
				// settings from the cafe setup.
				var operationResult = new global::IxteMex.Api.V10Preview2.Data.Projector().CreateFrom(Services.Config.CafeSetup.GetRestaurantKitchenSettings());
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetRestaurantKitchenSettings)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// As V10's: the callback runs on a continuous service of this plugin, extension point and
		/// locked-objects token, whose locks outlive each single call until that service is disposed.
		/// </summary>
		private void ExecuteContinuousOperation(Action<IOperationService> continuousOperation)
		{
			if (continuousLocks != null)
				throw new InvalidOperationException(
					"Cannot execute nested continuous operation inside current continuous operation. Use PluginContext.Operations to execute unrelated continuous operations.");

			try
			{
				using (var serviceContext = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken, true)))
				{
					Log.Debug($"Begin calling “{plugin.Name}” plugin's continuousOperation callback");
					continuousOperation(serviceContext);
					Log.Debug($"End calling “{plugin.Name}” plugin's continuousOperation callback");
				}
			}
			catch (Exception ex)
			{
				Log.Error($"Exception on executing continuous operation for plugin {plugin.Name}", ex);
				throw;
			}
		}

		/// <summary>
		/// Allowed only when no extension point is set or the entry-point flag is present. Calls
		/// from other event handlers fail with InvalidOperationException, and they are still
		/// counted in metrics because that happens first.
		/// </summary>
		void IOperationServiceInternal.ExecuteContinuousOperation(IRemotableAction<IOperationService> continuousOperation)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.ExecuteContinuousOperation), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(IOperationServiceInternal.ExecuteContinuousOperation)} from plugin “{plugin.Name}” with argument(s) continuousOperation=\"{continuousOperation}\" ({mainActivityId})");
			if (continuousOperation == null)
				throw new ArgumentNullException(nameof(continuousOperation));
			// HasFlag means a combined value that includes EntryPoint also passes.
			if (extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag(ExtensionPoints.OrderEditor))
				throw new InvalidOperationException($"Method “{nameof(IOperationServiceInternal.ExecuteContinuousOperation)}” cannot be called using operation service of {extensionPoint} event handler.");


			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.ExecuteContinuousOperation));
				// The continuous operation is wrapped so it can be invoked back across the
				// remoting boundary with an operation service.
				ExecuteContinuousOperation(V10Preview2.Helpers.RemotableCallbackHelper.InvokeRemotable(continuousOperation));
				Log.Trace($"End method {nameof(IOperationServiceInternal.ExecuteContinuousOperation)} from plugin “{plugin.Name}” ({mainActivityId})");
			}
		}

		/// <summary>
		/// The cash register is required. The Try prefix refers to the result, which the projector
		/// produces from what the lookup returns.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Device.ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.TryGetCafeSessionByCashRegister), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetCafeSessionByCashRegister)} from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({mainActivityId})");
			if (cashRegister == null)
				throw new ArgumentNullException(nameof(cashRegister));


			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.TryGetCafeSessionByCashRegister));
				var operationResult = new global::IxteMex.Api.V10Preview2.Data.Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
				Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetCafeSessionByCashRegister)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// Resolves the payment type first, then asks for its key. A null payment type is rejected
		/// before any resolution.
		/// </summary>
		string IOperationServiceInternal.GetPaymentSystemKey(IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType paymentType)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(GetPaymentSystemKey), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(GetPaymentSystemKey)} from plugin “{plugin.Name}” with argument(s) paymentType=\"{paymentType?.Id}\" ({mainActivityId})");
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));


			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetPaymentSystemKey));
				var operationResult = GetPaymentSystemKey(paymentTypeSource);
				Log.Trace($"End method {nameof(GetPaymentSystemKey)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// Guest name, guest id and room number must not be null, but empty strings pass. The order
		/// id is not checked.
		/// </summary>
		void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(SendHrsCardTransactionToServer), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(SendHrsCardTransactionToServer)} from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" guestName=\"{guestName}\" guestId=\"{guestId}\" roomNumber=\"{roomNumber}\" ({mainActivityId})");
			if (guestName == null)
				throw new ArgumentNullException(nameof(guestName));
			if (guestId == null)
				throw new ArgumentNullException(nameof(guestId));
			if (roomNumber == null)
				throw new ArgumentNullException(nameof(roomNumber));


			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(SendHrsCardTransactionToServer));
					SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
				Log.Trace($"End method {nameof(SendHrsCardTransactionToServer)} from plugin “{plugin.Name}” ({mainActivityId})");
			}
		}

		/// <summary>
		/// No validation is done and no debug line is written; the lookup result is returned as is.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(GetPastOrder), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(GetPastOrder)} from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({mainActivityId})");


			using (PreventDisposing())
			{
				var operationResult = GetPastOrder(orderId);
				Log.Trace($"End method {nameof(GetPastOrder)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// Every filter is optional. The flag is passed through unchanged to the lookup that
		/// combines the order number with the close-time interval.
		/// </summary>
		IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetPastOrders), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPastOrders)} from plugin “{plugin.Name}” with argument(s) orderNumber=\"{orderNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" isEndOfOrderNumber=\"{isEndOfOrderNumber}\" ({mainActivityId})");


			using (PreventDisposing())
			{
				var operationResult = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetPastOrders)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		// Built from OperationServiceInternal.PastOrderStornoAndServices (GetPastOrdersBySum, GetPastOrdersByExternalNumber): this copy stays out of the build.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_PAST_ORDER_STORNO_AND_SERVICES
		/// <summary>
		/// The sums are not checked against each other here, so a minimum above the maximum reaches
		/// the lookup unchanged.
		/// </summary>
		IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(GetPastOrdersBySum), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(GetPastOrdersBySum)} from plugin “{plugin.Name}” with argument(s) minPaymentSum=\"{minPaymentSum}\" maxPaymentSum=\"{maxPaymentSum}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" ({mainActivityId})");


			using (PreventDisposing())
			{
				var operationResult = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
				Log.Trace($"End method {nameof(GetPastOrdersBySum)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}

		/// <summary>
		/// The external number is not null-checked, unlike the other string arguments in this
		/// service. The flag is passed through to the lookup unchanged.
		/// </summary>
		IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
		{
			var mainActivityId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags(nameof(GetPastOrdersByExternalNumber), new Dictionary<string, object> { ["ApiVersion"] = "V10Preview2", ["Plugin.name"] = plugin.Name, ["Plugin.version"] = plugin.Version });
			Log.Trace($"Start method {nameof(GetPastOrdersByExternalNumber)} from plugin “{plugin.Name}” with argument(s) externalNumber=\"{externalNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" isPartOfExternalNumber=\"{isPartOfExternalNumber}\" ({mainActivityId})");


			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetPastOrdersByExternalNumber));
				var operationResult = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);
				Log.Trace($"End method {nameof(GetPastOrdersByExternalNumber)} from plugin “{plugin.Name}” with {operationResult} ({mainActivityId})");
				return operationResult;
			}
		}
#endif
	}
}
