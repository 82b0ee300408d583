/*
 * Bridges plugin calls for printers, printing, receipt and report markup, cash drawers and
 * external operations to the host's printer service and to other members of this partial class, as
 * explicit IOperationServiceInternal implementations. Each method runs the same pipeline. It
 * decides once whether trace logging is on, records a usage metric tagged with the API version and
 * the plugin's name and version, and writes a start trace. It then rejects bad input, resolves
 * plugin-side references to host objects through the Get...Source helpers, delegates inside a
 * PreventDisposing scope and traces the end. The shared fields plugin and extensionPoint supply
 * metric tags, log text and the call-context check.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using Brarovo.Telemetry;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Looks up the sticker printer for an optional restaurant section and hands the host's
        /// answer back to the plugin as an IPrinterQueueRef.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            // The trace level is read once per call, so the tracking ID, the start line and the
            // end line always agree for one call.
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID pairs the start and end trace lines of one call; when tracing is off no
            // GUID is generated at all.
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            // The metric is recorded before any validation, so calls that later throw for the
            // extension point or a null argument are still counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_sticker_printer", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                // section may be null here; the null-conditional keeps the trace line from
                // throwing, and String.Format writes a null id as empty text.
                Log.Trace(String.Format("Start method TryGetStickerPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})", plugin.Name, section?.Id, checkIsConfigured, trackingId));
            }

            // Printer lookups are allowed only when extensionPoint is None, the default operation
            // service; any other value throws before the printer service is touched. The message
            // text is fixed and does not include the actual extensionPoint value.
            if (extensionPoint != ExtensionPoints.None)
            {
            throw new InvalidOperationException($"Method \u201cTryGetStickerPrinter\u201d cannot be called using operation service of {"notification event handler"}, use default operation service.");
            }

            // A null section passes through as null. Otherwise the plugin-side section is resolved
            // to the host's section object before PreventDisposing opens, so a failing lookup
            // throws outside that scope.
            var sectionInfo = section != null ? GetRestaurantSectionSource(section) : null;

            // The service call and result conversion run inside the scope returned by
            // PreventDisposing; the using statement disposes it on normal return and on exception
            // alike.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
                // Projector converts the host's printer reference into the IPrinterQueueRef handed
                // back to the plugin; checkIsConfigured is forwarded unchanged.
                var result = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionInfo, checkIsConfigured));

                if (logTraceEnabled)
                {
                    // The end line is written only on success; if the service throws, the start
                    // line with this tracking ID has no matching end line.
                    Log.Trace($"End method TryGetStickerPrinter from plugin \u201c{plugin.Name}\u201d with {result} ({trackingId})");
                }

                return result;
            }
        }

        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_receipt_cheque_printer", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetReceiptChequePrinter from plugin “{0}” with argument(s) checkIsConfigured=\"{1}\" ({2})", plugin.Name, checkIsConfigured, trackingId));
            }

            // Same default-service-only rule as the sticker lookup; this lookup takes no section,
            // so nothing is resolved between this check and the service call.
            if (extensionPoint != ExtensionPoints.None)
            {
            throw new InvalidOperationException($"Method \u201cTryGetReceiptChequePrinter\u201d cannot be called using operation service of {"notification event handler"}, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
                // Same projection as the other lookups, with checkIsConfigured as the only
                // argument passed through.
                var result = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));

                if (logTraceEnabled)
                {
                    Log.Trace($"End method TryGetReceiptChequePrinter from plugin \u201c{plugin.Name}\u201d with {result} ({trackingId})");
                }

                return result;
            }
        }

        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_report_printer", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                Log.Trace($"Start method GetReportPrinter from plugin \u201c{plugin.Name}\u201d ({trackingId})");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
            throw new InvalidOperationException($"Method \u201cGetReportPrinter\u201d cannot be called using operation service of {"notification event handler"}, use default operation service.");
            }

            // GetReportPrinter has no arguments, so nothing is validated or converted between the
            // extension-point check and this scope.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
                // Unlike the Try lookups there is no checkIsConfigured flag; whatever the printer
                // service returns is projected as is.
                var result = new Projector().CreateFrom(PrinterService.GetReportPrinter());

                if (logTraceEnabled)
                {
                    Log.Trace($"End method GetReportPrinter from plugin “{plugin.Name}” with {result} ({trackingId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Dish-printer counterpart of the sticker lookup: same extension-point rule, same optional
        /// section and the same projection of the result.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_dish_printer", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetDishPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})", plugin.Name, section?.Id, checkIsConfigured, trackingId));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
            throw new InvalidOperationException($"Method \u201cTryGetDishPrinter\u201d cannot be called using operation service of {"notification event handler"}, use default operation service.");
            }

            // Null stays null; a non-null section is resolved to the host object before the scope
            // opens, exactly as in the sticker lookup.
            var sectionInfo = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionInfo, checkIsConfigured));

                if (logTraceEnabled)
                {
                    Log.Trace($"End method TryGetDishPrinter from plugin \u201c{plugin.Name}\u201d with {result} ({trackingId})");
                }

                return result;
            }
        }

        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.print", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                // printer?.Id and document are logged before the null checks, so a null argument
                // still produces a start line before the ArgumentNullException.
                Log.Trace(String.Format("Start method Print from plugin “{0}” with argument(s) printer=\"{1}\" document=\"{2}\" checkIsCompleted=\"{3}\" ({4})", plugin.Name, printer?.Id, document, checkIsCompleted, trackingId));
            }

            // Both arguments are required. No extension-point check is made here, so this method
            // does not reject calls from an event-handler operation service.
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // The plugin's printer reference is mapped back to the host's printer object that the
            // printer service expects; this runs before PreventDisposing.
            var printerInfo = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // The boolean from the printer service is returned unchanged; checkIsCompleted is
                // forwarded without interpretation here.
                var result = PrinterService.Print(printerInfo, document, checkIsCompleted);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method Print from plugin \u201c{plugin.Name}\u201d with {result} ({trackingId})");
                }

                return result;
            }
        }

        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            // Records the same metric name as the queue-based overload, so the two Print overloads
            // are counted together.
            BrarovoMetrics.RecordWithTags("brarovo.api.print", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                Log.Trace(String.Format("Start method Print from plugin “{0}” with argument(s) printer=\"{1}\" document=\"{2}\" ({3})", plugin.Name, printer?.Id, document, trackingId));
            }

            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // The printing device is passed as received, with no Get...Source conversion, to
                // PrintOnPrintingDevice, a member of this class.
                var result = PrintOnPrintingDevice(printer, document);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method Print from plugin \u201c{plugin.Name}\u201d with {result} ({trackingId})");
                }

                return result;
            }
        }

        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.open_cash_drawer", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                Log.Trace(String.Format("Start method OpenCashDrawer from plugin “{0}” with argument(s) printer=\"{1}\" ({2})", plugin.Name, printer?.Id, trackingId));
            }

            // Only the printer is checked; there is no extension-point check and no document
            // argument.
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }

            var printerInfo = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
                // Called for its effect only; an exception from the printer service leaves the
                // scope and skips the end trace, and on success the end line carries no result.
                PrinterService.OpenCashDrawer(printerInfo);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method OpenCashDrawer from plugin \u201c{plugin.Name}\u201d ({trackingId})");
                }
            }
        }

        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_receipt_markup", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                Log.Trace(String.Format("Start method GetReceiptMarkup from plugin “{0}” with argument(s) chequeTask=\"{1}\" chequeExtensions=\"{2}\" cashRegister=\"{3}\" ({4})", plugin.Name, chequeTask, chequeExtensions, cashRegister?.Id, trackingId));
            }

            // All three arguments are required and checked in parameter order, so with several
            // nulls the exception names chequeTask first.
            if (chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }
            if (chequeExtensions == null)
            {
                throw new ArgumentNullException(nameof(chequeExtensions));
            }
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                // Explicit interface members cannot be called by simple name, so this binds to a
                // class member named GetReceiptMarkup rather than recursing; cashRegister is
                // handed over without conversion.
                var result = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method GetReceiptMarkup from plugin \u201c{plugin.Name}\u201d with {result} ({trackingId})");
                }

                return result;
            }
        }

        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.format_document_on_printing_device", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                Log.Trace(String.Format("Start method FormatDocumentOnPrintingDevice from plugin “{0}” with argument(s) printingDeviceInfo=\"{1}\" documentMarkup=\"{2}\" ({3})", plugin.Name, printingDeviceInfo?.Id, documentMarkup, trackingId));
            }

            // Only the markup is required; a null printing device is allowed.
            if (documentMarkup == null)
            {
                throw new ArgumentNullException(nameof(documentMarkup));
            }

            // A non-null device is resolved to the host object; a null device is forwarded to the
            // printer service as null.
            var printingDeviceInfoSource = printingDeviceInfo != null ? GetPrintingDeviceInfoSource(printingDeviceInfo) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                // The service returns a Document that is passed back without projection, unlike
                // the printer references above.
                var result = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method FormatDocumentOnPrintingDevice from plugin \u201c{plugin.Name}\u201d with {result} ({trackingId})");
                }

                return result;
            }
        }

        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_report_markup_by_id", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                Log.Trace(String.Format("Start method GetReportMarkupById from plugin “{0}” with argument(s) reportId=\"{1}\" cashRegister=\"{2}\" ({3})", plugin.Name, reportId, cashRegister?.Id, trackingId));
            }

            // reportId must be non-null; an empty string passes this check.
            if (reportId == null)
            {
                throw new ArgumentNullException(nameof(reportId));
            }

            // cashRegister is optional: null is forwarded as null, otherwise it is resolved to the
            // host's cash register object.
            var cashRegisterInfo = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                // Binds to the class's own GetReportMarkupById, not to this explicit
                // implementation, with the resolved cash register.
                var result = GetReportMarkupById(reportId, cashRegisterInfo);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method GetReportMarkupById from plugin \u201c{plugin.Name}\u201d with {result} ({trackingId})");
                }

                return result;
            }
        }

        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.print_receipt_cheque", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                Log.Trace(String.Format("Start method PrintReceiptCheque from plugin “{0}” with argument(s) cashRegisterId=\"{1}\" document=\"{2}\" ({3})", plugin.Name, cashRegisterId, document, trackingId));
            }

            // cashRegisterId is a Guid value and cannot be null, so only the document is checked;
            // Guid.Empty is forwarded like any other id.
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
                // Calls a class member of the same name rather than this explicit implementation,
                // passing the id and document unchanged.
                PrintReceiptCheque(cashRegisterId, document);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method PrintReceiptCheque from plugin \u201c{plugin.Name}\u201d ({trackingId})");
                }
            }
        }

        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, IRemotableFunc<(byte[] PluginContext, string ServiceName, int PluginModuleId, Guid OperationCallId), byte[]> callback)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.register_external_operation", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                // The callback is logged through its string form, not invoked.
                Log.Trace(String.Format("Start method RegisterExternalOperation from plugin “{0}” with argument(s) serviceName=\"{1}\" operationName=\"{2}\" callback=\"{3}\" ({4})", plugin.Name, serviceName, operationName, callback, trackingId));
            }

            // All three arguments are required; checks run in parameter order, so serviceName is
            // reported first when several are null.
            if (serviceName == null)
            {
                throw new ArgumentNullException(nameof(serviceName));
            }
            if (operationName == null)
            {
                throw new ArgumentNullException(nameof(operationName));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
                // InvokeRemotable adapts the remotable callback, which takes plugin context bytes,
                // service name, plugin module id and operation call id and returns response bytes,
                // to the form the class member expects.
                var result = RegisterExternalOperation(serviceName, operationName, callback.InvokeRemotable());
                // The registration is added to the plugin's resources before anything is returned,
                // so the plugin object holds it as well as the handle the caller receives.
                plugin.AddResource(result);
                // The caller receives the registration wrapped in RemotableDisposable rather than
                // the registration itself, and this wrapper is what the end trace line shows.
                var remotableResult = new RemotableDisposable(result);

                if (logTraceEnabled)
                {
                    Log.Trace($"End method RegisterExternalOperation from plugin \u201c{plugin.Name}\u201d with {remotableResult} ({trackingId})");
                }

                return remotableResult;
            }
        }

        byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
        {
            bool logTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string trackingId = logTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.call_external_operation", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTraceEnabled)
            {
                // Only the request's length is logged, not its bytes; the inline null test keeps
                // the trace from throwing before the null check below. A 3-byte request logs as
                // request within 3 items.
                Log.Trace(String.Format("Start method CallExternalOperation from plugin “{0}” with argument(s) pluginModuleId=\"{1}\" serviceName=\"{2}\" operationName=\"{3}\" request within {4} items terminal=\"{5}\" ({6})", plugin.Name, pluginModuleId, serviceName, operationName, request == null ? "null" : request.Count().ToString(), terminal?.Id, trackingId));
            }

            if (serviceName == null)
            {
                throw new ArgumentNullException(nameof(serviceName));
            }
            if (operationName == null)
            {
                throw new ArgumentNullException(nameof(operationName));
            }
            // request must be non-null but may be empty; pluginModuleId is an int and is not
            // range-checked here.
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // terminal is optional: null is forwarded as null, otherwise it is resolved to the
            // host's terminal object.
            var terminalInfo = terminal != null ? GetTerminalSource(terminal) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                // Binds to a class member of the same name with the resolved terminal; the
                // response bytes it returns are passed back as is.
                var result = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalInfo);

                if (logTraceEnabled)
                {
                    // A byte array interpolates as its type name, so this end line does not show
                    // the response content.
                    Log.Trace($"End method CallExternalOperation from plugin \u201c{plugin.Name}\u201d with {result} ({trackingId})");
                }

                return result;
            }
        }
    }
}
