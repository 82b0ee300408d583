extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Print;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Helpers;
using Brarovo.Telemetry;
using ChequeTask = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.ChequeTask;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
#region IOperationServiceInternal Members

		IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured) {
			// The callId only pairs the Start and End trace lines of one call. Metrics are
			// recorded before any argument check, so calls that later throw are counted too.
			var callId = Guid.NewGuid();
			// The metric name is the bare method name with the API version as a tag. Both Print
			// overloads record under "Print" and can only be told apart in the trace text.
			BrarovoMetrics.RecordWithTags("TryGetDocumentPrinter", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetDocumentPrinter)} from plugin “{plugin.Name}” with argument(s) {nameof(section)}=\"{section?.Id}\" {nameof(checkIsConfigured)}=\"{checkIsConfigured}\" ({callId})");
			// Printer lookups are refused on the notification-handler service, i.e. whenever
			// extensionPoint is not None. The check runs before PreventDisposing, so a refused
			// call never takes the lock, but it has already been counted in metrics and traced.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.TryGetDocumentPrinter)}” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// A null section is allowed and is passed on as null. Otherwise the plugin-side
			// section is mapped to its source object before the lock, so a mapping failure throws
			// without holding it.
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			// PreventDisposing keeps this service from being disposed while the call is in
			// progress. The using block releases it on both return and throw, so every call into
			// PrinterService must stay inside it.
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.TryGetDocumentPrinter));
				// The internal printer queue is projected into the plugin-facing IPrinterQueueRef
				// before it is returned. The same holds for the other printer lookups.
				var result = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
				Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetDocumentPrinter)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetStickerPrinter", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetStickerPrinter)} from plugin “{plugin.Name}” with argument(s) {nameof(section)}=\"{section?.Id}\" {nameof(checkIsConfigured)}=\"{checkIsConfigured}\" ({callId})");
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.TryGetStickerPrinter)}” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.TryGetStickerPrinter));
				var result = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
				Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetStickerPrinter)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetReceiptChequePrinter", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetReceiptChequePrinter)} from plugin “{plugin.Name}” with argument(s) {nameof(checkIsConfigured)}=\"{checkIsConfigured}\" ({callId})");
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.TryGetReceiptChequePrinter)}” cannot be called using operation service of notification event handler, use default operation service.");
			}
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.TryGetReceiptChequePrinter));
				var result = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
				Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetReceiptChequePrinter)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		/// <summary>
		/// The report printer lookup takes neither a section nor a checkIsConfigured flag, unlike
		/// the Try lookups.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.GetReportPrinter() {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetReportPrinter", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.GetReportPrinter)} from plugin “{plugin.Name}” ({callId})");
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.GetReportPrinter)}” cannot be called using operation service of notification event handler, use default operation service.");
			}
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetReportPrinter));
				var result = new Projector().CreateFrom(PrinterService.GetReportPrinter());
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetReportPrinter)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetDishPrinter", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetDishPrinter)} from plugin “{plugin.Name}” with argument(s) {nameof(section)}=\"{section?.Id}\" {nameof(checkIsConfigured)}=\"{checkIsConfigured}\" ({callId})");
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.TryGetDishPrinter)}” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.TryGetDishPrinter));
				var result = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
				Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetDishPrinter)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		/// <summary>
		/// Print and OpenCashDrawer have no extensionPoint check, so unlike the printer lookups
		/// they can be called from the notification-handler service.
		/// </summary>
		bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("Print", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			// The arguments are checked before the printer reference is resolved to its source, so
			// a null printer gives ArgumentNullException rather than a lookup failure.
			Log.Trace($"Start method {nameof(IOperationServiceInternal.Print)} from plugin “{plugin.Name}” with argument(s) {nameof(printer)}=\"{printer?.Id}\" {nameof(document)}=\"{document}\" {nameof(checkIsCompleted)}=\"{checkIsCompleted}\" ({callId})");
			if (printer == null) {
				throw new ArgumentNullException(nameof(printer));
			}
			if (document == null) {
				throw new ArgumentNullException(nameof(document));
			}
			// The printer reference is resolved outside the lock, as with sections, so a bad
			// reference fails before PreventDisposing is taken.
			var printerSource = GetPrinterQueueRefSource(printer);
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.Print));
				var result = PrinterService.Print(printerSource, document.Markup, checkIsCompleted);
				Log.Trace($"End method {nameof(IOperationServiceInternal.Print)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		/// <summary>
		/// This overload sends the document to a printing device through PrintOnPrintingDevice and
		/// does not go through a printer queue. Both the printer and the document are required.
		/// </summary>
		bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("Print", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.Print)} from plugin “{plugin.Name}” with argument(s) {nameof(printer)}=\"{printer?.Id}\" {nameof(document)}=\"{document}\" ({callId})");
			if (printer == null) {
				throw new ArgumentNullException(nameof(printer));
			}
			if (document == null) {
				throw new ArgumentNullException(nameof(document));
			}
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.Print));
				// The device info is passed as received, without the source mapping the queue
				// overload applies.
				var result = PrintOnPrintingDevice(printer, document);
				Log.Trace($"End method {nameof(IOperationServiceInternal.Print)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("OpenCashDrawer", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.OpenCashDrawer)} from plugin “{plugin.Name}” with argument(s) {nameof(printer)}=\"{printer?.Id}\" ({callId})");
			if (printer == null) {
				throw new ArgumentNullException(nameof(printer));
			}
			var printerSource = GetPrinterQueueRefSource(printer);
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.OpenCashDrawer));
				PrinterService.OpenCashDrawer(printerSource);
				Log.Trace($"End method {nameof(IOperationServiceInternal.OpenCashDrawer)} from plugin “{plugin.Name}” ({callId})");
			}
		}
		
		/// <summary>
		/// All three arguments are required here. GetReportMarkupById, by contrast, accepts a null
		/// cash register.
		/// </summary>
		Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions,
			ICashRegisterInfo cashRegister) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetReceiptMarkup", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.GetReceiptMarkup)} from plugin “{plugin.Name}” with argument(s) {nameof(chequeTask)}=\"{chequeTask}\" {nameof(chequeExtensions)}=\"{chequeExtensions}\" {nameof(cashRegister)}=\"{cashRegister?.Id}\" ({callId})");
			if (chequeTask == null) {
				throw new ArgumentNullException(nameof(chequeTask));
			}
			if (chequeExtensions == null) {
				throw new ArgumentNullException(nameof(chequeExtensions));
			}
			if (cashRegister == null) {
				throw new ArgumentNullException(nameof(cashRegister));
			}
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetReceiptMarkup));
				var result = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetReceiptMarkup)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("FormatDocumentOnPrintingDevice", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.FormatDocumentOnPrintingDevice)} from plugin “{plugin.Name}” with argument(s) {nameof(printingDeviceInfo)}=\"{printingDeviceInfo?.Id}\" {nameof(documentMarkup)}=\"{documentMarkup}\" ({callId})");
			if (documentMarkup == null) {
				throw new ArgumentNullException(nameof(documentMarkup));
			}
			// Only the markup is required. A null device info stays null and is passed on to
			// PrinterService unchanged.
			var printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.FormatDocumentOnPrintingDevice));
				var result = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup.Markup);
				Log.Trace($"End method {nameof(IOperationServiceInternal.FormatDocumentOnPrintingDevice)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetReportMarkupById", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.GetReportMarkupById)} from plugin “{plugin.Name}” with argument(s) {nameof(reportId)}=\"{reportId}\" {nameof(cashRegister)}=\"{cashRegister?.Id}\" ({callId})");
			if (reportId == null) {
				throw new ArgumentNullException(nameof(reportId));
			}
			// A null cash register is allowed and is forwarded as null. A non-null one is mapped
			// to its source before the lock.
			var cashRegisterSource = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : null;
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetReportMarkupById));
				var result = GetReportMarkupById(reportId, cashRegisterSource);
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetReportMarkupById)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		/// <summary>
		/// The cashRegisterId is not validated, so Guid.Empty is forwarded as is. Only the document
		/// is checked for null.
		/// </summary>
		void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("PrintReceiptCheque", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.PrintReceiptCheque)} from plugin “{plugin.Name}” with argument(s) {nameof(cashRegisterId)}=\"{cashRegisterId}\" {nameof(document)}=\"{document}\" ({callId})");
			if (document == null) {
				throw new ArgumentNullException(nameof(document));
			}
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.PrintReceiptCheque));
				PrintReceiptCheque(cashRegisterId, document);
				Log.Trace($"End method {nameof(IOperationServiceInternal.PrintReceiptCheque)} from plugin “{plugin.Name}” ({callId})");
			}
		}
		
		IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers.IRemotableFunc<ValueTuple<byte[], string, int, Guid>, byte[]> callback) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterExternalOperation", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.RegisterExternalOperation)} from plugin “{plugin.Name}” with argument(s) {nameof(serviceName)}=\"{serviceName}\" {nameof(operationName)}=\"{operationName}\" {nameof(callback)}=\"{callback}\" ({callId})");
			if (serviceName == null) {
				throw new ArgumentNullException(nameof(serviceName));
			}
			if (operationName == null) {
				throw new ArgumentNullException(nameof(operationName));
			}
			if (callback == null) {
				throw new ArgumentNullException(nameof(callback));
			}
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.RegisterExternalOperation));
				// The remotable callback is adapted through InvokeRemotable before it is handed to
				// the local RegisterExternalOperation. Its argument is a tuple of bytes, a string,
				// an int and a Guid, and it returns bytes.
				var registerExternalOperationResult = RegisterExternalOperation(serviceName, operationName, callback.InvokeRemotable());
				// The registration is added to the plugin's resources, so its lifetime is tied to
				// the plugin even if the caller never disposes the returned handle. The
				// RemotableDisposable wraps that same registration object.
				plugin.AddResource(registerExternalOperationResult);
				var result = new RemotableDisposable(registerExternalOperationResult);
				Log.Trace($"End method {nameof(IOperationServiceInternal.RegisterExternalOperation)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}

		/// <summary>
		/// The pluginModuleId is not range-checked here and is passed straight to the local
		/// CallExternalOperation.
		/// </summary>
		byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal) {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CallExternalOperation", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			// Only the element count of the request is logged, never its bytes. Because the null
			// check comes after the trace, the line prints "null" when the request is missing.
			Log.Trace($"Start method {nameof(IOperationServiceInternal.CallExternalOperation)} from plugin “{plugin.Name}” with argument(s) {nameof(pluginModuleId)}=\"{pluginModuleId}\" {nameof(serviceName)}=\"{serviceName}\" {nameof(operationName)}=\"{operationName}\" {nameof(request)} within {(request != null ? request.Count() : @"null")} items {nameof(terminal)}=\"{terminal?.Id}\" ({callId})");
			if (serviceName == null) {
				throw new ArgumentNullException(nameof(serviceName));
			}
			if (operationName == null) {
				throw new ArgumentNullException(nameof(operationName));
			}
			if (request == null) {
				throw new ArgumentNullException(nameof(request));
			}
			// The terminal is optional. When it is given, it is mapped to its source before the
			// lock, like the other plugin-side references.
			var terminalSource = terminal != null ? GetTerminalSource(terminal) : null;
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.CallExternalOperation));
				var result = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
				Log.Trace($"End method {nameof(IOperationServiceInternal.CallExternalOperation)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
		
		// GetExternalOperations and GetTransportSettings are built from OperationServiceInternal.PastOrdersAndExternalOperations.cs: this copy stays out of the build.
#if REPEAT_OF_OPERATION_SERVICE_INTERNAL_PAST_ORDERS_AND_EXTERNAL_OPERATIONS
		/// <summary>
		/// Each item has the same shape as the first three arguments of CallExternalOperation: an
		/// int followed by two strings.
		/// </summary>
		IReadOnlyList<ValueTuple<int, string, string>> IOperationServiceInternal.GetExternalOperations() {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetExternalOperations", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.GetExternalOperations)} from plugin “{plugin.Name}” ({callId})");
			// This and GetTransportSettings have no extensionPoint check, so they work on either
			// kind of operation service.
			using (var @lock = PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetExternalOperations));
				var result = GetExternalOperations();
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetExternalOperations)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}

		ITransportSettings IOperationServiceInternal.GetTransportSettings() {
			var callId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetTransportSettings", new Dictionary<string, object>
			{
				{"ApiVersion", "V10Preview1"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version}
			});
			Log.Trace($"Start method {nameof(IOperationServiceInternal.GetTransportSettings)} from plugin “{plugin.Name}” ({callId})");
			using (var @lock = PreventDisposing()) {
#pragma warning disable 168,618
				// The settings returned by the configuration service are projected into the API
				// type before they are returned to the plugin.
				var result = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
#pragma warning restore 168,618
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetTransportSettings)} from plugin “{plugin.Name}” with {result} ({callId})");
				return result;
			}
		}
#endif

#endregion
	}
}
