/*
 * Exposes host operations to plugins through explicit IOperationServiceInternal members, and every
 * member follows the same path. It checks once whether Trace logging is on, records a telemetry
 * counter tagged with the V9 API version and the calling plugin's name and version, writes a start
 * trace, and checks its required arguments. It then turns any plugin-side reference into its
 * host-side source object and runs the actual work inside a PreventDisposing scope, which
 * delegates to a same-named class member, PrinterService, Services or Data.Projector. Telemetry
 * and the start trace run before argument checks, so rejected calls are still counted and traced.
 * All members share the plugin, Log and extensionPoint fields.
 */
namespace IxteMex.Api.V9
{
    using System;
    using System.Linq;
    using System.Xml.Linq;

    using Data.Device;
    using Data.Kitchen;
    using Data.Organization;
    using Data.Print;
    using Telemetry = Brarovo.Telemetry;

    /// <summary>
    /// Сервис операций для использования в плагинах.
    /// </summary>
    sealed partial class OperationServiceInternal : Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Requires a printer and resolves it to its host-side queue source before asking
        /// PrinterService to open the drawer; no value is returned.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            // The Trace check is read once per call, so the start and end lines of one call are
            // written under the same decision even if the log level changes during the call.
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID is created only when tracing is on; it appears in both the start and
            // end trace lines so the two can be paired across interleaved calls.
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            // Recorded before the null check below, so a call that fails validation still shows up
            // in the metric with its plugin name and version.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.open_cash_drawer",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            // The null-conditional printer?.Id is needed here because the argument has not been
            // checked yet at this point.
            if (debugEnabled)
                Log.Trace($"Start method OpenCashDrawer from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" ({debugCallId})");

            if (printer == null) throw new ArgumentNullException("printer");

            // The conversion happens outside the PreventDisposing scope, so a reference that
            // cannot be resolved throws before that scope is ever entered.
            var printerSource = GetPrinterQueueRefSource(printer);

            // The using disposes the scope that PreventDisposing returns on every exit path,
            // including when PrinterService throws.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
                PrinterService.OpenCashDrawer(printerSource);

                // If the inner call throws, this end trace is skipped, so a start line with no
                // matching end under the same call id marks a failed call.
                if (debugEnabled)
                    Log.Trace($"End method OpenCashDrawer from plugin “{plugin.Name}” ({debugCallId})");
            }
        }

        /// <summary>
        /// All three arguments are required, and unlike most members here they are passed on
        /// without being resolved to host-side sources.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_receipt_markup",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method GetReceiptMarkup from plugin “{plugin.Name}” with argument(s) chequeTask=\"{chequeTask}\" chequeExtensions=\"{chequeExtensions}\" cashRegister=\"{cashRegister?.Id}\" ({debugCallId})");

            if (chequeTask == null) throw new ArgumentNullException("chequeTask");
            if (chequeExtensions == null) throw new ArgumentNullException("chequeExtensions");
            if (cashRegister == null) throw new ArgumentNullException("cashRegister");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                // An explicit interface member cannot be reached through this without a cast, so
                // this binds to a separate GetReceiptMarkup member of the class rather than
                // recursing.
                var result = this.GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);

                if (debugEnabled)
                    Log.Trace($"End method GetReceiptMarkup from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }

        /// <summary>
        /// The document markup is required but the device is optional; the formatted document from
        /// PrinterService is returned unchanged.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.format_document_on_printing_device",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method FormatDocumentOnPrintingDevice from plugin “{plugin.Name}” with argument(s) printingDeviceInfo=\"{printingDeviceInfo?.Id}\" documentMarkup=\"{documentMarkup}\" ({debugCallId})");

            // Only the markup is checked; a null printingDeviceInfo is allowed and handled on the
            // next line.
            if (documentMarkup == null) throw new ArgumentNullException("documentMarkup");

            // A null device stays null and is passed to PrinterService as is; a non-null device is
            // resolved first. For example, a call with printingDeviceInfo == null formats against
            // a null source without calling GetPrintingDeviceInfoSource.
            var printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                var result = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup);

                if (debugEnabled)
                    Log.Trace($"End method FormatDocumentOnPrintingDevice from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }

        /// <summary>
        /// Получение разметки для отчета по его идентификатору.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_report_markup_by_id",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method GetReportMarkupById from plugin “{plugin.Name}” with argument(s) reportId=\"{reportId}\" cashRegister=\"{cashRegister?.Id}\" ({debugCallId})");

            // The report id must be non-null, but an empty string passes this check and is
            // forwarded as is.
            if (reportId == null) throw new ArgumentNullException("reportId");

            // The cash register is optional: null is forwarded as a null source, and otherwise it
            // is resolved before the scope is entered.
            var cashRegisterSource = cashRegister == null ? null : GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                // Binds to the class's own GetReportMarkupById taking the resolved source, not to
                // this explicit interface member.
                var result = GetReportMarkupById(reportId, cashRegisterSource);

                if (debugEnabled)
                    Log.Trace($"End method GetReportMarkupById from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }

        /// <summary>
        /// The cash register id is a Guid value type, so it has no null check and Guid.Empty is
        /// forwarded like any other id; only the document is validated.
        /// </summary>
        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.print_receipt_cheque",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method PrintReceiptCheque from plugin “{plugin.Name}” with argument(s) cashRegisterId=\"{cashRegisterId}\" document=\"{document}\" ({debugCallId})");

            if (document == null) throw new ArgumentNullException("document");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
                // Same name and parameter types as this member, but since explicit interface
                // members are not callable by simple name, this call binds to another class member
                // and does not recurse.
                PrintReceiptCheque(cashRegisterId, document);

                if (debugEnabled)
                    Log.Trace($"End method PrintReceiptCheque from plugin “{plugin.Name}” ({debugCallId})");
            }
        }

        /// <summary>
        /// Registers a plugin callback under a service and operation name. The callback receives
        /// the request bytes, the callee name, the callee plugin module id and a terminal id, and
        /// returns response bytes.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, RemotingHelpers.IRemotableFunc<(byte[] request, string calleeName, int calleePluginModuleId, Guid terminalId), byte[]> callback)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.register_external_operation",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method RegisterExternalOperation from plugin “{plugin.Name}” with argument(s) serviceName=\"{serviceName}\" operationName=\"{operationName}\" callback=\"{callback}\" ({debugCallId})");

            // All three arguments are required; empty service or operation names are not rejected
            // here.
            if (serviceName == null) throw new ArgumentNullException("serviceName");
            if (operationName == null) throw new ArgumentNullException("operationName");
            if (callback == null) throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
                // InvokeRemotable adapts the remotable callback into the form the host-side
                // RegisterExternalOperation accepts; the returned registration handle is what
                // later undoes the registration.
                var result = RegisterExternalOperation(serviceName, operationName, Helpers.RemotableCallbackHelper.InvokeRemotable(callback));

                // The handle is recorded as a resource of the calling plugin before it is
                // returned, so the plugin object keeps its own reference to the registration
                // besides the one given to the caller.
                plugin.AddResource(result);

                // The plugin receives a RemotableDisposable wrapper around the handle, not the
                // handle itself; disposing the wrapper is how the plugin ends the registration.
                var disposable = new Extensions.RemotableDisposable(result);

                if (debugEnabled)
                    Log.Trace($"End method RegisterExternalOperation from plugin “{plugin.Name}” with {disposable} ({debugCallId})");

                return disposable;
            }
        }

        /// <summary>
        /// Sends raw request bytes to an operation registered by another plugin module and returns
        /// its response bytes; the terminal is optional.
        /// </summary>
        Byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, String serviceName, String operationName, Byte[] request, ITerminal terminal)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.call_external_operation",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            // Only the request's length is traced, not its bytes. The cast to Object lets the
            // "null" string and the count share one conditional type, so a 16-byte request logs
            // "request within 16 items" and a missing one logs "request within null items".
            if (debugEnabled)
                Log.Trace($"Start method CallExternalOperation from plugin “{plugin.Name}” with argument(s) pluginModuleId=\"{pluginModuleId}\" serviceName=\"{serviceName}\" operationName=\"{operationName}\" request within {(request == null ? "null" : (Object)request.Count())} items terminal=\"{terminal?.Id}\" ({debugCallId})");

            if (serviceName == null) throw new ArgumentNullException("serviceName");
            if (operationName == null) throw new ArgumentNullException("operationName");
            // An empty array passes this check; only a null request is rejected.
            if (request == null) throw new ArgumentNullException("request");

            // A null terminal is forwarded as a null source; otherwise it is resolved to the
            // host-side terminal before the call.
            var terminalSource = terminal == null ? null : GetTerminalSource(terminal);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                // Binds to the class's own CallExternalOperation overload taking the resolved
                // terminal source, so the module id and names go through untouched.
                var result = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);

                if (debugEnabled)
                    Log.Trace($"End method CallExternalOperation from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }

        /// <summary>
        /// Lists the registered external operations as tuples of module id, module name and service
        /// name; with no arguments there is nothing to validate.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<(Int32 pluginModuleId, String pluginModuleName, String serviceName)> IOperationServiceInternal.GetExternalOperations()
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_external_operations",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method GetExternalOperations from plugin “{plugin.Name}” ({debugCallId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalOperations operation", plugin.Name);
                var result = GetExternalOperations();

                if (debugEnabled)
                    Log.Trace($"End method GetExternalOperations from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }

        /// <summary>
        /// Unlike most members, no "is calling" debug line is written; the host's transport
        /// settings are read from Services.RmsConfig and projected into the API-facing type.
        /// </summary>
        ITransportSettings IOperationServiceInternal.GetTransportSettings()
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_transport_settings",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method GetTransportSettings from plugin “{plugin.Name}” ({debugCallId})");

            using (PreventDisposing())
            {
                // A new Projector is built per call, and CreateFrom converts the host
                // configuration object into the ITransportSettings returned to the plugin.
                var result = new Data.Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());

                if (debugEnabled)
                    Log.Trace($"End method GetTransportSettings from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }

        /// <summary>
        /// Same shape as GetTransportSettings, reading the kitchen settings from the cafe setup
        /// configuration and returning a projected copy without a debug line.
        /// </summary>
        IRestaurantKitchenSettings IOperationServiceInternal.GetRestaurantKitchenSettings()
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_restaurant_kitchen_settings",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method GetRestaurantKitchenSettings from plugin “{plugin.Name}” ({debugCallId})");

            using (PreventDisposing())
            {
                var result = new Data.Projector().CreateFrom(Services.Config.CafeSetup.GetRestaurantKitchenSettings());

                if (debugEnabled)
                    Log.Trace($"End method GetRestaurantKitchenSettings from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }

        /// <summary>
        /// Runs a plugin action that receives an IOperationService, but only when this service's
        /// extension point allows continuous operations.
        /// </summary>
        void IOperationServiceInternal.ExecuteContinuousOperation(RemotingHelpers.IRemotableAction<IOperationService> continuousOperation)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.execute_continuous_operation",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method ExecuteContinuousOperation from plugin “{plugin.Name}” with argument(s) continuousOperation=\"{continuousOperation}\" ({debugCallId})");

            if (continuousOperation == null) throw new ArgumentNullException("continuousOperation");
            // An unset extension point allows the call; otherwise the ContinuousOperation flag
            // must be among its flags. For example, an extensionPoint whose flags include
            // ContinuousOperation passes, while one set to any combination without that flag
            // throws with the extension point's name in the message.
            if (this.extensionPoint != default(ExtensionPoints) && (this.extensionPoint & ExtensionPoints.ContinuousOperation) == default(ExtensionPoints))
                throw new InvalidOperationException(String.Format("Method “ExecuteContinuousOperation” cannot be called using operation service of {0} event handler.", this.extensionPoint));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                // The remotable action is wrapped by InvokeRemotable before the class's own
                // ExecuteContinuousOperation runs it; the check above runs first, so a disallowed
                // call never enters the PreventDisposing scope.
                ExecuteContinuousOperation(Helpers.RemotableCallbackHelper.InvokeRemotable(continuousOperation));

                if (debugEnabled)
                    Log.Trace($"End method ExecuteContinuousOperation from plugin “{plugin.Name}” ({debugCallId})");
            }
        }

        /// <summary>
        /// Requires a cash register, resolves it to its host-side source, and projects the
        /// looked-up cafe session into the ICafeSession returned to the plugin.
        /// </summary>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_cafe_session_by_cash_register",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({debugCallId})");

            if (cashRegister == null) throw new ArgumentNullException("cashRegister");

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);
                // The lookup result goes through a fresh Projector before return, so the plugin
                // gets the projected type rather than the host's session object.
                var result = new Data.Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));

                if (debugEnabled)
                    Log.Trace($"End method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }

        /// <summary>
        /// Resolves the plugin's payment type to its host-side source and returns the string key
        /// produced by the class's GetPaymentSystemKey overload.
        /// </summary>
        String IOperationServiceInternal.GetPaymentSystemKey(Data.Payments.IPaymentType paymentType)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_payment_system_key",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method GetPaymentSystemKey from plugin “{plugin.Name}” with argument(s) paymentType=\"{paymentType?.Id}\" ({debugCallId})");

            if (paymentType == null) throw new ArgumentNullException("paymentType");

            // Conversion runs after the null check and outside the PreventDisposing scope, so a
            // bad reference fails before any scoped work starts.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);
                var result = GetPaymentSystemKey(paymentTypeSource);

                if (debugEnabled)
                    Log.Trace($"End method GetPaymentSystemKey from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }

        /// <summary>
        /// Forwards the order id and three guest details to the class's same-named member; no value
        /// is returned.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, String guestName, String guestId, String roomNumber)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.send_hrs_card_transaction_to_server",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method SendHrsCardTransactionToServer from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" guestName=\"{guestName}\" guestId=\"{guestId}\" roomNumber=\"{roomNumber}\" ({debugCallId})");

            // The three strings must be non-null, but empty strings pass; orderId is a Guid and is
            // not checked, so Guid.Empty goes through.
            if (guestName == null) throw new ArgumentNullException("guestName");
            if (guestId == null) throw new ArgumentNullException("guestId");
            if (roomNumber == null) throw new ArgumentNullException("roomNumber");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);

                if (debugEnabled)
                    Log.Trace($"End method SendHrsCardTransactionToServer from plugin “{plugin.Name}” ({debugCallId})");
            }
        }

        /// <summary>
        /// Returns the PastOrder for the given id straight from the class's own GetPastOrder, with
        /// no projection step and no "is calling" debug line.
        /// </summary>
        Data.Orders.PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
        {
            var debugEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var debugCallId = debugEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_past_order",
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", this.plugin.Name },
                    { "brarovo.plugin.version", this.plugin.Version }
                });

            if (debugEnabled)
                Log.Trace($"Start method GetPastOrder from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({debugCallId})");

            using (PreventDisposing())
            {
                // orderId is a value type and is not validated, so any Guid, including Guid.Empty,
                // reaches the lookup; whatever the lookup returns is handed back unchanged.
                var result = GetPastOrder(orderId);

                if (debugEnabled)
                    Log.Trace($"End method GetPastOrder from plugin “{plugin.Name}” with {result} ({debugCallId})");

                return result;
            }
        }
    }
}
