/*
 * Exposes host operations to a plugin through explicit IOperationServiceInternal implementations,
 * and every method follows one sequence. It records a telemetry event tagged with the API version
 * and the plugin's name and version, then writes a start trace. It rejects null required arguments
 * and converts plugin-supplied entity interfaces to host-side sources. Then it runs the work
 * inside a PreventDisposing scope and writes an end trace with the result. The plugin field, the
 * extensionPoint field and the helper members called by simple name are shared by all the methods.
 * The aliases below pin ambiguous interface names to the Data namespaces and to V10Preview2.
 */
using AdvancedRpcLib;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;

using ICashRegisterInfo = IxteMex.Api.Data.Device.ICashRegisterInfo;
using IOperationService = IxteMex.Api.V10Preview2.IOperationService;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using IPrintingDeviceInfo = IxteMex.Api.Data.Device.IPrintingDeviceInfo;
using IRestaurantKitchenSettings = IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings;
using ITerminal = IxteMex.Api.Data.Organization.ITerminal;
using ITransportSettings = IxteMex.Api.Data.Organization.ITransportSettings;
using PastOrder = IxteMex.Api.Data.Orders.PastOrder;
using TelemetryReader = Brarovo.Telemetry.BrarovoMetrics;

namespace IxteMex.Api.V10Preview2 {
#region OperationService

    /// <summary>
    /// Each method is an explicit interface implementation, so it can only be reached through an
    /// IOperationServiceInternal reference. Each forwards to a member called by simple name, and
    /// such a call cannot bind back to the explicit implementation, so none of them recurses.
    /// </summary>
    internal sealed class OperationServiceInternal :
        DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// All three arguments are required. Unlike GetReportMarkupById, the cash register is
        /// passed on as the plugin gave it, not through GetCashRegisterInfoSource.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister) {
            // The trace level is read once, so the start trace, the end trace and the correlation
            // Guid agree for the whole call; when tracing is off, no Guid is made and neither
            // trace string is formatted.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The Guid ends both the start and end trace lines, so the two lines of one call can
            // be paired in an interleaved log.
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry is recorded before validation, so a call that later throws
            // ArgumentNullException is still counted once under this event name.
            TelemetryReader.RecordWithTags("brarovo.api.get_receipt_markup", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // Only the cash register's Id is logged, and a null register prints as an empty
            // nullable Guid instead of throwing, because this trace runs before the null checks.
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method GetReceiptMarkup from plugin “{0}” with argument(s) chequeTask=\"{1}\" chequeExtensions=\"{2}\" cashRegister=\"{3}\" ({4})", plugin.Name, chequeTask, chequeExtensions, cashRegister == null ? (Guid?) null : cashRegister.Id, operationGuid));
            if (chequeTask == null)
                throw new ArgumentNullException("chequeTask");
            if (chequeExtensions == null)
                throw new ArgumentNullException("chequeExtensions");
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            // The work runs inside the scope returned by PreventDisposing, and the using disposes
            // that scope on a normal return and also when the inner call throws.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                // Binds to the class member with this signature, not to this explicit interface
                // method, which has no simple name inside the class.
                var result = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
                // The result is formatted through its own ToString, so the end trace shows
                // whatever that type prints.
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method GetReceiptMarkup from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }

        /// <summary>
        /// The printing device is optional and the markup is required; a null device skips
        /// GetPrintingDeviceInfoSource and PrinterService receives a null source.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.format_document_on_printing_device", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method FormatDocumentOnPrintingDevice from plugin “{0}” with argument(s) printingDeviceInfo=\"{1}\" documentMarkup=\"{2}\" ({3})", plugin.Name, printingDeviceInfo == null ? (Guid?) null : printingDeviceInfo.Id, documentMarkup, operationGuid));
            if (documentMarkup == null)
                throw new ArgumentNullException("documentMarkup");
            // The device is converted before the PreventDisposing scope is entered, so a failure
            // in the conversion throws without the scope ever being opened.
            var printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                var result = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup);
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method FormatDocumentOnPrintingDevice from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }

        /// <summary>
        /// The report id is required but the cash register is optional; a null register skips
        /// GetCashRegisterInfoSource and a null source is forwarded.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(String reportId, ICashRegisterInfo cashRegister) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.get_report_markup_by_id", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method GetReportMarkupById from plugin “{0}” with argument(s) reportId=\"{1}\" cashRegister=\"{2}\" ({3})", plugin.Name, reportId, cashRegister == null ? (Guid?) null : cashRegister.Id, operationGuid));
            // Only null is rejected; an empty report id passes this check and goes on to the inner
            // GetReportMarkupById.
            if (reportId == null)
                throw new ArgumentNullException("reportId");
            var cashRegisterSource = cashRegister == null ? null : GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                var result = GetReportMarkupById(reportId, cashRegisterSource);
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method GetReportMarkupById from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }

        /// <summary>
        /// The cash register is named by a Guid, a value type, so there is nothing to null-check
        /// and Guid.Empty is forwarded like any other id. With no result to report, the end trace
        /// is built with string.Concat and carries only the plugin name and correlation Guid.
        /// </summary>
        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.print_receipt_cheque", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method PrintReceiptCheque from plugin “{0}” with argument(s) cashRegisterId=\"{1}\" document=\"{2}\" ({3})", plugin.Name, cashRegisterId, document, operationGuid));
            if (document == null)
                throw new ArgumentNullException("document");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
                PrintReceiptCheque(cashRegisterId, document);
                if (isTraceEnabled)
                    Log.Trace(string.Concat("End method PrintReceiptCheque from plugin “", plugin.Name, "” (", operationGuid, ")"));
            }
        }

        /// <summary>
        /// The plugin's callback maps a (byte[], string, int, Guid) tuple to a byte[] and is
        /// registered under a service and operation name. The registration handle is given to
        /// plugin.AddResource and also returned to the caller wrapped in a RemotableDisposable, so
        /// the plugin object and the caller hold the same handle.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(String serviceName, String operationName, IRemotableFunc<(byte[], string, int, Guid), byte[]> callback) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.register_external_operation", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method RegisterExternalOperation from plugin “{0}” with argument(s) serviceName=\"{1}\" operationName=\"{2}\" callback=\"{3}\" ({4})", plugin.Name, serviceName, operationName, callback, operationGuid));
            if (serviceName == null)
                throw new ArgumentNullException("serviceName");
            if (operationName == null)
                throw new ArgumentNullException("operationName");
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
                // The callback passes through RemotableCallbackHelper.InvokeRemotable before the
                // inner RegisterExternalOperation sees it.
                var result = RegisterExternalOperation(serviceName, operationName, RemotableCallbackHelper.InvokeRemotable(callback));
                // AddResource runs before the wrapper is built, so the handle is attached to the
                // plugin even if the caller later drops the returned wrapper.
                plugin.AddResource(result);
                // The wrapper, not the raw handle, is what leaves this method and what the end
                // trace prints.
                var result2 = new RemotableDisposable(result);
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method RegisterExternalOperation from plugin “{0}” with {1} ({2})", plugin.Name, result2, operationGuid));
                return result2;
            }
        }

        /// <summary>
        /// The module id is an int and is not range-checked here. The service name, operation name
        /// and request bytes are required; the terminal is optional, and null is forwarded as a
        /// null terminal source.
        /// </summary>
        Byte[] IOperationServiceInternal.CallExternalOperation(Int32 pluginModuleId, String serviceName, String operationName, Byte[] request, ITerminal terminal) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.call_external_operation", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // Only the request's length is logged, never its bytes: a 512-byte request traces as
            // "request within 512 items", a null one as "null". The cast to object lets the
            // conditional mix the string with the int count.
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method CallExternalOperation from plugin “{0}” with argument(s) pluginModuleId=\"{1}\" serviceName=\"{2}\" operationName=\"{3}\" request within {4} items terminal=\"{5}\" ({6})", plugin.Name, pluginModuleId, serviceName, operationName, request == null ? "null" : (object) request.Count(), terminal == null ? (Guid?) null : terminal.Id, operationGuid));
            if (serviceName == null)
                throw new ArgumentNullException("serviceName");
            if (operationName == null)
                throw new ArgumentNullException("operationName");
            // Only a null request is rejected; an empty array passes through.
            if (request == null)
                throw new ArgumentNullException("request");
            var terminalSource = terminal == null ? null : GetTerminalSource(terminal);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                // The byte array comes back unchanged; the end trace prints it through ToString,
                // which for an array shows its type name rather than its contents.
                var result = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method CallExternalOperation from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }

        /// <summary>
        /// Takes no arguments and has no validation step, so only telemetry and the start trace run
        /// outside the PreventDisposing scope; the list of (Int32, String, String) tuples comes
        /// straight from the inner GetExternalOperations.
        /// </summary>
        IReadOnlyList<(Int32, String, String)> IOperationServiceInternal.GetExternalOperations() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.get_external_operations", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Concat("Start method GetExternalOperations from plugin “", plugin.Name, "” (", operationGuid, ")"));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalOperations operation", plugin.Name);
                var result = GetExternalOperations();
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method GetExternalOperations from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }

        /// <summary>
        /// Unlike most methods here it writes no debug line. It reads the settings from
        /// Services.RmsConfig and returns what a Projector created for this call makes of them.
        /// </summary>
        ITransportSettings IOperationServiceInternal.GetTransportSettings() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.get_transport_settings", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Concat("Start method GetTransportSettings from plugin “", plugin.Name, "” (", operationGuid, ")"));
            using (PreventDisposing()) {
                var result = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method GetTransportSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }

        /// <summary>
        /// Same shape as GetTransportSettings but reads Services.Config.CafeSetup; a new Projector
        /// is created on each call, so no projector state carries over between calls.
        /// </summary>
        IRestaurantKitchenSettings IOperationServiceInternal.GetRestaurantKitchenSettings() {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.get_restaurant_kitchen_settings", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Concat("Start method GetRestaurantKitchenSettings from plugin “", plugin.Name, "” (", operationGuid, ")"));
            using (PreventDisposing()) {
                var result = new Projector().CreateFrom(Services.Config.CafeSetup.GetRestaurantKitchenSettings());
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method GetRestaurantKitchenSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }

        /// <summary>
        /// Allowed only when extensionPoint is zero or includes the BackgroundTask flag. Any
        /// non-zero value lacking that bit throws InvalidOperationException, and the message names
        /// the extension point.
        /// </summary>
        void IOperationServiceInternal.ExecuteContinuousOperation(IRemotableAction<IOperationService> continuousOperation) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.execute_continuous_operation", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method ExecuteContinuousOperation from plugin “{0}” with argument(s) continuousOperation=\"{1}\" ({2})", plugin.Name, continuousOperation, operationGuid));
            if (continuousOperation == null)
                throw new ArgumentNullException("continuousOperation");
            // Example: when extensionPoint is BackgroundTask alone or combined with other flags,
            // the mask is non-zero and the call proceeds. When it holds only some other flag, the
            // mask is zero and the call throws. The test runs after telemetry, so a rejected call
            // is still counted.
            if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.BackgroundTask) == 0)
                throw new InvalidOperationException(string.Format("Method “ExecuteContinuousOperation” cannot be called using operation service of {0} event handler.", extensionPoint));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                // The plugin's action is wrapped by InvokeRemotable<IOperationService> and run by
                // the inner ExecuteContinuousOperation; IOperationService is the V10Preview2
                // interface fixed by the alias above.
                ExecuteContinuousOperation(continuousOperation.InvokeRemotable<IOperationService>());
                if (isTraceEnabled)
                    Log.Trace(string.Concat("End method ExecuteContinuousOperation from plugin “", plugin.Name, "” (", operationGuid, ")"));
            }
        }

        /// <summary>
        /// Here the cash register is required, unlike in GetReportMarkupById, and is converted to
        /// its source before the scope opens. The plugin receives the Projector.CreateFrom
        /// projection of what the inner GetCafeSessionByCashRegister returns.
        /// </summary>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.try_get_cafe_session_by_cash_register", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method TryGetCafeSessionByCashRegister from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister == null ? (Guid?) null : cashRegister.Id, operationGuid));
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);
                var result = new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method TryGetCafeSessionByCashRegister from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }

        /// <summary>
        /// The payment type is required and is converted to its source before the scope opens; only
        /// its Id appears in the start trace.
        /// </summary>
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.get_payment_system_key", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method GetPaymentSystemKey from plugin “{0}” with argument(s) paymentType=\"{1}\" ({2})", plugin.Name, paymentType == null ? (Guid?) null : paymentType.Id, operationGuid));
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);
                var result = GetPaymentSystemKey(paymentTypeSource);
                // string.Concat treats a null key as empty, so a null result still produces an end
                // trace instead of throwing.
                if (isTraceEnabled)
                    Log.Trace(string.Concat("End method GetPaymentSystemKey from plugin “", plugin.Name, "” with ", result, " (", operationGuid, ")"));
                return result;
            }
        }

        /// <summary>
        /// The three string arguments must be non-null, but empty strings pass; the order id is a
        /// Guid and is forwarded without any check.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, String guestName, String guestId, String roomNumber) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.send_hrs_card_transaction_to_server", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // Every argument is written to the trace in full, unlike the entity parameters of
            // other methods, which log only their Id.
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method SendHrsCardTransactionToServer from plugin “{0}” with argument(s) orderId=\"{1}\" guestName=\"{2}\" guestId=\"{3}\" roomNumber=\"{4}\" ({5})", plugin.Name, orderId, guestName, guestId, roomNumber, operationGuid));
            if (guestName == null)
                throw new ArgumentNullException("guestName");
            if (guestId == null)
                throw new ArgumentNullException("guestId");
            if (roomNumber == null)
                throw new ArgumentNullException("roomNumber");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
                if (isTraceEnabled)
                    Log.Trace(string.Concat("End method SendHrsCardTransactionToServer from plugin “", plugin.Name, "” (", operationGuid, ")"));
            }
        }

        /// <summary>
        /// Writes no debug line and does no validation: the order id goes straight to the inner
        /// GetPastOrder and its result is returned unchanged.
        /// </summary>
        PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.get_past_order", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method GetPastOrder from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", plugin.Name, orderId, operationGuid));
            using (PreventDisposing()) {
                var result = GetPastOrder(orderId);
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method GetPastOrder from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }

        /// <summary>
        /// All filters are optional and are passed unchanged, nulls included, to
        /// GetPastOrderByCloseTimeIntervalAndNumber. Nothing here checks that minCloseTime precedes
        /// maxCloseTime or that orderNumber is positive, so that method alone decides those cases.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            TelemetryReader.RecordWithTags("brarovo.api.get_past_orders", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled)
                Log.Trace(string.Format("Start method GetPastOrders from plugin “{0}” with argument(s) orderNumber=\"{1}\" minCloseTime=\"{2}\" maxCloseTime=\"{3}\" isEndOfOrderNumber=\"{4}\" ({5})", plugin.Name, orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber, operationGuid));
            using (PreventDisposing()) {
                // The inner method has a different name from the interface member, so the traces
                // and the telemetry event use GetPastOrders while the work is done by
                // GetPastOrderByCloseTimeIntervalAndNumber.
                var result = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
                if (isTraceEnabled)
                    Log.Trace(string.Format("End method GetPastOrders from plugin “{0}” with {1} ({2})", plugin.Name, result, operationGuid));
                return result;
            }
        }
    }

#endregion    
}
