/*
 * Explicit IOperationServiceInternal members for printing and host operations, each running the
 * same sequence around one inner call. A metric tagged with the API version and the plugin's name
 * and version is recorded first, and a trace line marks the start. Null arguments are then
 * rejected, and plugin-side objects are converted into their source counterparts by the
 * Get...Source helpers. The inner call runs inside a PreventDisposing scope, followed by an end
 * trace line. The plugin field, the Log and the extensionPoint field are shared by every member,
 * and the actual work lives in members of the same partial class or in PrinterService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;

using log4net;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Helpers;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Helpers;
using IxteMex.Common;
using Brarovo.Localization;
using Brarovo.Telemetry;
using IRestaurantKitchenSettings = IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings;
using ITransportSettings = IxteMex.Api.Data.Organization.ITransportSettings;

// ReSharper disable InconsistentNaming
// ReSharper disable once EmptyNamespace
namespace IxteMex.Api.V10 {
	sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

		#region IPrinterServiceInternal

		/// <summary>
		/// Forwards a document to PrinterService for formatting on a given device.
		/// printingDeviceInfo is optional, but documentMarkup is required.
		/// </summary>
		Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup) {
			// The trace flag is read once, so the start and end trace lines both follow the same
			// decision even if the log level changes during the call.
			var isTrace = Log.IsTraceEnabled();
			// A new GUID is made only when tracing is on and is written into both the start and
			// end lines so the pair can be matched; with tracing off it stays empty, and no GUID
			// is generated on the hot path.
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before any argument is checked, so calls that fail the null
			// checks below are still counted.
			BrarovoMetrics.RecordWithTags("brarovo.api.format_document_on_printing_device", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			// Only the device Id is logged, and it reads as empty when the device is null; the
			// markup goes through its ToString.
			if(isTrace) Log.Trace(string.Format("Start method FormatDocumentOnPrintingDevice from plugin “{0}” with argument(s) printingDeviceInfo=\"{1}\" documentMarkup=\"{2}\" ({3})", plugin.Name, printingDeviceInfo?.Id, documentMarkup, correlationId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(documentMarkup==null) throw new ArgumentNullException(nameof(documentMarkup));
			// A null device is passed on as null rather than rejected. The conversion runs outside
			// the PreventDisposing scope, so an exception from it leaves that scope unentered.
			var printingDeviceInfoSource = printingDeviceInfo != null ? GetPrintingDeviceInfoSource(printingDeviceInfo) : null;
			// The using block disposes whatever PreventDisposing returns when the call completes,
			// including when the inner call throws.
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
				var _result = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup);
				// This end trace line is reached only on success; an exception from the inner call
				// leaves the start line with no matching end line for its correlation id.
				if(isTrace) Log.Trace(string.Format("End method FormatDocumentOnPrintingDevice from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return _result;
			}
		}

		/// <summary>
		/// Returns the markup of a report found by its id. The cash register is optional and is
		/// converted only when present.
		/// </summary>
		Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_report_markup_by_id", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method GetReportMarkupById from plugin “{0}” with argument(s) reportId=\"{1}\" cashRegister=\"{2}\" ({3})", plugin.Name, reportId, cashRegister?.Id, correlationId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(reportId==null) throw new ArgumentNullException(nameof(reportId));
			// A null cash register stays null here, unlike TryGetCafeSessionByCashRegister below,
			// which rejects it.
			var cashRegisterSource = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : null;
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
				var _result = GetReportMarkupById(reportId, cashRegisterSource);
				if(isTrace) Log.Trace(string.Format("End method GetReportMarkupById from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return _result;
			}
		}

		/// <summary>
		/// Sends a document to print for the cash register with the given id. A Guid cannot be
		/// null, so only the document is checked, and Guid.Empty passes through unchanged.
		/// </summary>
		void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.print_receipt_cheque", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method PrintReceiptCheque from plugin “{0}” with argument(s) cashRegisterId=\"{1}\" document=\"{2}\" ({3})", plugin.Name, cashRegisterId, document, correlationId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(document==null) throw new ArgumentNullException(nameof(document));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
				// This calls the class's own PrintReceiptCheque overload, which has the same
				// parameter types but is not the explicit interface member, so it does not recurse
				// back here.
				PrintReceiptCheque(cashRegisterId, document);
				if(isTrace) Log.Trace(string.Format("End method PrintReceiptCheque from plugin “{0}” ({1})", plugin.Name, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
			}
		}

		#endregion

		#region IHostInternal

		/// <summary>
		/// Registers a plugin callback under a service and operation name, and returns a handle
		/// that can be used across the remoting boundary.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, IRemotableFunc<(Byte[] Request, String Terminal, Int32 PluginModuleId, Guid CuSession), Byte[]> callback) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_external_operation", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method RegisterExternalOperation from plugin “{0}” with argument(s) serviceName=\"{1}\" operationName=\"{2}\" callback=\"{3}\" ({4})", plugin.Name, serviceName, operationName, callback, correlationId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(serviceName==null) throw new ArgumentNullException(nameof(serviceName));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(operationName==null) throw new ArgumentNullException(nameof(operationName));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(callback==null) throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
				// InvokeRemotable adapts the remotable callback before it is passed to the inner
				// registration, which receives the tuple of request bytes, terminal, plugin module
				// id and session id.
				var _result = RegisterExternalOperation(serviceName, operationName, callback.InvokeRemotable());
				// The same registration object is added to the plugin's resources as well as
				// returned, so it is tied to the plugin and not only to the caller's handle.
				plugin.AddResource(_result);
				// The raw registration is wrapped in RemotableDisposable, and that wrapper, not
				// the raw object, is what the plugin receives and what the end trace prints.
				var remotableResult = new RemotableDisposable(_result);
				if(isTrace) Log.Trace(string.Format("End method RegisterExternalOperation from plugin “{0}” with {1} ({2})", plugin.Name, remotableResult, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return remotableResult;
			}
		}

		/// <summary>
		/// Invokes an operation registered by some plugin module, passing request bytes and an
		/// optional terminal, and returns the bytes produced by that operation.
		/// </summary>
		Byte[] IOperationServiceInternal.CallExternalOperation(Int32 pluginModuleId, String serviceName, String operationName, Byte[] request, ITerminal terminal) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.call_external_operation", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			// Only the request length is logged, never its contents. For example, a 16-byte
			// request logs "request within 16 items", and a null request logs "null" just before
			// the check below throws.
			if(isTrace) Log.Trace(string.Format("Start method CallExternalOperation from plugin “{0}” with argument(s) pluginModuleId=\"{1}\" serviceName=\"{2}\" operationName=\"{3}\" request within {4} items terminal=\"{5}\" ({6})", plugin.Name, pluginModuleId, serviceName, operationName, request == null ? "null" : (object)request.Count(), terminal?.Id, correlationId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(serviceName==null) throw new ArgumentNullException(nameof(serviceName));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(operationName==null) throw new ArgumentNullException(nameof(operationName));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(request==null) throw new ArgumentNullException(nameof(request));
			// A null terminal is allowed and forwarded as null.
			var terminalSource = terminal != null ? GetTerminalSource(terminal) : null;
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
				var _result = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
				// The result array is formatted through its ToString here, so the trace shows its
				// type rather than its bytes or length.
				if(isTrace) Log.Trace(string.Format("End method CallExternalOperation from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return _result;
			}
		}

		/// <summary>
		/// Lists the registered external operations as tuples of module id, service name and
		/// operation name. The method takes no arguments, so it has no checks or conversions.
		/// </summary>
		IReadOnlyList<(Int32 PluginModuleId, String ServiceName, String OperationName)> IOperationServiceInternal.GetExternalOperations() {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_external_operations", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method GetExternalOperations from plugin “{0}” ({1})", plugin.Name, correlationId));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetExternalOperations operation", plugin.Name);
				var _result = GetExternalOperations();
				if(isTrace) Log.Trace(string.Format("End method GetExternalOperations from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return _result;
			}
		}

		/// <summary>
		/// Returns the transport settings by projecting the RMS configuration's settings into the
		/// API type. Unlike the forwarding members, it writes no debug line before the call.
		/// </summary>
		ITransportSettings IOperationServiceInternal.GetTransportSettings() {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_transport_settings", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name }, // ReSharper disable once ExplicitCallerInfoArgument
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method GetTransportSettings from plugin “{0}” ({1})", plugin.Name, correlationId));
			using (PreventDisposing()) {
				// The projection happens inside the PreventDisposing scope, so both the
				// configuration read and the conversion run while that scope is held.
				var _result = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
				// ReSharper disable once ExplicitCallerInfoArgument
				if(isTrace) Log.Trace(string.Format("End method GetTransportSettings from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId));
				return _result;
			}
		}

		/// <summary>
		/// Works like GetTransportSettings, but reads the kitchen settings from the cafe setup
		/// configuration and projects them into the API's IRestaurantKitchenSettings.
		/// </summary>
		IRestaurantKitchenSettings IOperationServiceInternal.GetRestaurantKitchenSettings() {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_restaurant_kitchen_settings", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method GetRestaurantKitchenSettings from plugin “{0}” ({1})", plugin.Name, correlationId));
			using (PreventDisposing()) {
				var _result = new Projector().CreateFrom(Services.Config.CafeSetup.GetRestaurantKitchenSettings());
				// ReSharper disable once ExplicitCallerInfoArgument
				if(isTrace) Log.Trace(string.Format("End method GetRestaurantKitchenSettings from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId));
				return _result;
			}
		}

		/// <summary>
		/// Runs a plugin action that receives an IOperationService. The call is allowed only from a
		/// general operation service or from one created for an order editor event handler.
		/// </summary>
		void IOperationServiceInternal.ExecuteContinuousOperation(IRemotableAction<IOperationService> continuousOperation) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.execute_continuous_operation", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method ExecuteContinuousOperation from plugin “{0}” with argument(s) continuousOperation=\"{1}\" ({2})", plugin.Name, continuousOperation, correlationId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(continuousOperation==null) throw new ArgumentNullException(nameof(continuousOperation));
			// ExtensionPoints is used as flags, and None means the service does not belong to any
			// event handler. For example, None passes, OrderEditor alone passes, and a value that
			// includes OrderEditor together with other flags passes; any non-None value lacking
			// the OrderEditor bit throws before the scope is entered.
			if(extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None) {
				throw new InvalidOperationException($"Method “ExecuteContinuousOperation” cannot be called using operation service of {extensionPoint} event handler.");
			}
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
				// The action is adapted by InvokeRemotable and run by the class's own
				// ExecuteContinuousOperation. This method returns only after that inner call
				// returns.
				ExecuteContinuousOperation(continuousOperation.InvokeRemotable());
				if(isTrace) Log.Trace(string.Format("End method ExecuteContinuousOperation from plugin “{0}” ({1})", plugin.Name, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
			}
		}

		/// <summary>
		/// Finds the cafe session for a cash register and projects it into the API's ICafeSession.
		/// </summary>
		ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_cafe_session_by_cash_register", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method TryGetCafeSessionByCashRegister from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id, correlationId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(cashRegister==null) throw new ArgumentNullException(nameof(cashRegister));
			// The cash register is mandatory here, so it is converted unconditionally after the
			// null check above.
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);
				// The inner lookup result goes straight into the projector, so what is returned
				// when no session exists depends on how CreateFrom handles that result.
				var _result = new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
				if(isTrace) Log.Trace(string.Format("End method TryGetCafeSessionByCashRegister from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return _result;
			}
		}

		/// <summary>
		/// Returns the payment system key string for a payment type, after converting the plugin's
		/// payment type into its source object.
		/// </summary>
		string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_system_key", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method GetPaymentSystemKey from plugin “{0}” with argument(s) paymentType=\"{1}\" ({2})", plugin.Name, paymentType?.Id, correlationId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(paymentType==null) throw new ArgumentNullException(nameof(paymentType));
			var paymentTypeSource = GetPaymentTypeSource(paymentType);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);
				var _result = GetPaymentSystemKey(paymentTypeSource);
				if(isTrace) Log.Trace(string.Format("End method GetPaymentSystemKey from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return _result;
			}
		}

		/// <summary>
		/// Forwards a transaction with the guest's name, guest id and room number for an order. All
		/// three strings must be non-null, but empty strings are not rejected.
		/// </summary>
		void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.send_hrs_card_transaction_to_server", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method SendHrsCardTransactionToServer from plugin “{0}” with argument(s) orderId=\"{1}\" guestName=\"{2}\" guestId=\"{3}\" roomNumber=\"{4}\" ({5})", plugin.Name, orderId, guestName, guestId, roomNumber, correlationId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(guestName==null) throw new ArgumentNullException(nameof(guestName));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(guestId==null) throw new ArgumentNullException(nameof(guestId));
			// ReSharper disable once ExplicitCallerInfoArgument
			if(roomNumber==null) throw new ArgumentNullException(nameof(roomNumber));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);
				// orderId is a Guid value and goes through unchecked, so Guid.Empty reaches the
				// inner call as is.
				SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
				if(isTrace) Log.Trace(string.Format("End method SendHrsCardTransactionToServer from plugin “{0}” ({1})", plugin.Name, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
			}
		}

		/// <summary>
		/// Returns one past order by id, with no argument checks and no debug line before the call.
		/// </summary>
		PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_past_order", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method GetPastOrder from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", plugin.Name, orderId, correlationId));
			using (PreventDisposing()) {
				var _result = GetPastOrder(orderId);
				if(isTrace) Log.Trace(string.Format("End method GetPastOrder from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return _result;
			}
		}

		/// <summary>
		/// The plugin-facing name GetPastOrders maps to GetPastOrderByCloseTimeIntervalAndNumber. A
		/// null order number or a null time bound is passed on unchanged as "not given", and
		/// isEndOfOrderNumber is forwarded without interpretation here.
		/// </summary>
		IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method GetPastOrders from plugin “{0}” with argument(s) orderNumber=\"{1}\" minCloseTime=\"{2}\" maxCloseTime=\"{3}\" isEndOfOrderNumber=\"{4}\" ({5})", plugin.Name, orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber, correlationId));
			using (PreventDisposing()) {
				// The bounds are not compared at this layer. A minCloseTime later than
				// maxCloseTime reaches the inner query exactly as received.
				var _result = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
				if(isTrace) Log.Trace(string.Format("End method GetPastOrders from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return _result;
			}
		}

		/// <summary>
		/// Searches past orders by a payment sum range and an optional close-time range, forwarding
		/// everything to GetPastOrdersByPaymentSum.
		/// </summary>
		IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime) {
			var isTrace = Log.IsTraceEnabled();
			var correlationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_past_orders_by_sum", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if(isTrace) Log.Trace(string.Format("Start method GetPastOrdersBySum from plugin “{0}” with argument(s) minPaymentSum=\"{1}\" maxPaymentSum=\"{2}\" minCloseTime=\"{3}\" maxCloseTime=\"{4}\" ({5})", plugin.Name, minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime, correlationId));
			using (PreventDisposing()) {
				// The decimals are not validated at this layer. For example, minPaymentSum 500
				// with maxPaymentSum 100, or negative values, are passed on as received.
				var _result = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
				if(isTrace) Log.Trace(string.Format("End method GetPastOrdersBySum from plugin “{0}” with {1} ({2})", plugin.Name, _result, correlationId)); // ReSharper disable once ExplicitCallerInfoArgument
				return _result;
			}
		}
		#endregion
	}
}
