/*
 * Explicit implementations of the V8 plugin-facing printing, receipt/report markup and
 * external-operation members of IOperationServiceInternal, each forwarding to PrinterService or to
 * a same-named member of this class. Every method runs the same sequence: decide once whether
 * trace logging is on, log a start line tagged with a fresh GUID, validate arguments, turn
 * plugin-side objects into server-side sources where needed, then inside a PreventDisposing scope
 * record a tagged metric, call the underlying operation and log an end line with the same GUID.
 * The five printer lookups throw when extensionPoint is not None, while the other members do not
 * check it. Lookup results pass through a new Projector before they are returned. The plugin,
 * extensionPoint and PrinterService members are shared by all the methods and are only read here.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using CashRegisterId = System.Guid;
using NotificationHandlerCode = System.Guid;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Helpers;
using Brarovo.Telemetry;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    /// <summary>
    /// Represents operation service for plugins.
    /// </summary>
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the document printer for a section, or for no section when section is null, as a
        /// plugin-facing IPrinterQueueRef. The call is rejected for notification-handler services,
        /// the section is converted to its server-side source, the PrinterService lookup runs
        /// inside the PreventDisposing scope, and the result is projected.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            // The trace level is read once and reused for both the start and the end log. If the
            // level changed during the call, this could not produce an end line with no matching
            // start line.
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A GUID is generated only when tracing is on, so the start and end lines of
            // concurrent calls can be paired. When tracing is off the empty string is never
            // written anywhere.
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                // The section is logged by Id only. A null section becomes a null Guid?, which
                // string.Format renders as an empty value rather than throwing.
                Log.Trace(string.Format("Start method TryGetDocumentPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})", plugin.Name, section == null ? (Guid?)null : section.Id, checkIsConfigured, operationId));
            }

            // The check comes after the start trace, so a rejected call still appears in the trace
            // log. Any extensionPoint value other than None throws, whatever the arguments.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            // The conversion happens before the using block, so if GetRestaurantSectionSource
            // throws, no metric is recorded. A null section skips the conversion and is passed on
            // as null.
            Brarovo.CashServer.Services.Data.IRestaurantSection sectionSource = section == null ? null : GetRestaurantSectionSource(section);

            // The using statement disposes the scope returned by PreventDisposing on every exit
            // from the block, including when the service call throws.
            using (PreventDisposing())
            {
                // The metric is recorded before the service call, so a call that later throws is
                // still counted. The tags identify the API version and the calling plugin's name
                // and version.
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_document_printer", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                // A new Projector is created for each call to map the server-side PrinterService
                // result onto the plugin-facing IPrinterQueueRef.
                IPrinterQueueRef operationResult = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));

                if (traceEnabled)
                {
                    // The end line is written only when the call succeeds. An exception from the
                    // lookup leaves just the start line for this operationId.
                    Log.Trace(string.Format("End method TryGetDocumentPrinter from plugin “{0}” with {1} ({2})", plugin.Name, operationResult, operationId));
                }

                return operationResult;
            }
        }

        /// <summary>
        /// Follows the same sequence as TryGetDocumentPrinter: trace, reject non-None
        /// extensionPoint, convert the section, then record a metric, look up and project inside
        /// the PreventDisposing scope. Only the metric name and the PrinterService method differ.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetStickerPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})", plugin.Name, section == null ? (Guid?)null : section.Id, checkIsConfigured, operationId));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            // A null section stays null. Converting before the scope means a conversion failure
            // skips the metric and the end trace.
            Brarovo.CashServer.Services.Data.IRestaurantSection sectionSource = section == null ? null : GetRestaurantSectionSource(section);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_sticker_printer", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                // The sticker-printer lookup result is projected the same way as the other printer
                // lookups.
                IPrinterQueueRef operationResult = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method TryGetStickerPrinter from plugin “{0}” with {1} ({2})", plugin.Name, operationResult, operationId));
                }

                return operationResult;
            }
        }

        /// <summary>
        /// Receipt-cheque printer lookup. It takes no section, so there is no source conversion
        /// step, but it keeps the extension-point rejection shared by all the printer lookups.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetReceiptChequePrinter from plugin “{0}” with argument(s) checkIsConfigured=\"{1}\" ({2})", plugin.Name, checkIsConfigured, operationId));
            }

            // Notification-handler services are rejected here exactly as in the section-based
            // lookups.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_receipt_cheque_printer", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                // checkIsConfigured is forwarded unchanged. Projection happens whatever the
                // service returns.
                IPrinterQueueRef operationResult = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method TryGetReceiptChequePrinter from plugin “{0}” with {1} ({2})", plugin.Name, operationResult, operationId));
                }


                return operationResult;
            }
        }

        /// <summary>
        /// Report-printer lookup with no arguments. Unlike the Try lookups, it passes no
        /// checkIsConfigured flag to PrinterService.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                // string.Concat is enough here because there are no arguments to format, only the
                // plugin name and operationId.
                Log.Trace(string.Concat("Start method GetReportPrinter from plugin “", plugin.Name, "” (", operationId, ")"));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_report_printer", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                // The result is projected like the other lookups before it is logged and returned.
                IPrinterQueueRef operationResult = new Projector().CreateFrom(PrinterService.GetReportPrinter());

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetReportPrinter from plugin “{0}” with {1} ({2})", plugin.Name, operationResult, operationId));
                }

                return operationResult;
            }
        }

        /// <summary>
        /// Dish-printer lookup for a section, or for no section when section is null. It follows
        /// the same validation, conversion and projection order as the document and sticker
        /// lookups.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetDishPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})", plugin.Name, section == null ? (Guid?)null : section.Id, checkIsConfigured, operationId));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            // The conversion runs outside the PreventDisposing scope, so it is not covered by it.
            Brarovo.CashServer.Services.Data.IRestaurantSection sectionSource = section == null ? null : GetRestaurantSectionSource(section);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_dish_printer", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                // The projected queue reference is what the plugin receives, and the raw
                // PrinterService result is not exposed.
                IPrinterQueueRef operationResult = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method TryGetDishPrinter from plugin “{0}” with {1} ({2})", plugin.Name, operationResult, operationId));
                }

                return operationResult;
            }
        }

        /// <summary>
        /// Prints a document on a queue given as IPrinterQueueRef and returns PrinterService's
        /// boolean result unchanged. Unlike the printer lookups, this method does not check
        /// extensionPoint, so it works from any operation service.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                // Tracing comes before the null checks, so a null printer is logged with an empty
                // id just before the ArgumentNullException is thrown.
                Log.Trace(string.Format("Start method Print from plugin “{0}” with argument(s) printer=\"{1}\" document=\"{2}\" checkIsCompleted=\"{3}\" ({4})", plugin.Name, printer == null ? (Guid?)null : printer.Id, document, checkIsCompleted, operationId));
            }

            // Both printer and document are required. A null for either throws before any
            // conversion, metric or print happens.
            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }

            if (document == null)
            {
                throw new ArgumentNullException("document");
            }


            // The plugin-side queue reference is mapped back to a PrinterInfo before the scope
            // opens. A failure here means no metric is recorded.
            PrinterInfo printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.print", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                // This debug line is written whatever the trace level, so Print calls show up even
                // when tracing is off.
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);

                // checkIsCompleted is forwarded as given. The boolean result is logged and
                // returned without interpretation.
                var result = PrinterService.Print(printerSource, document, checkIsCompleted);

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method Print from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                }

                return result;
            }
            
        }

        /// <summary>
        /// The overload for an IPrintingDeviceInfo target. It records the same "brarovo.api.print"
        /// metric as the queue-based overload, so the two share one counter. The device object is
        /// passed on without any source conversion.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method Print from plugin “{0}” with argument(s) printer=\"{1}\" document=\"{2}\" ({3})", plugin.Name, printer == null ? (Guid?)null : printer.Id, document, operationId));
            }

            // Both arguments must be non-null. The null checks follow the start trace, as in the
            // other overload.
            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }

            if (document == null)
            {
                throw new ArgumentNullException("document");
            }
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.print", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);

                // Delegates to the class's PrintOnPrintingDevice member with the plugin-side
                // printer object as received.
                var result = PrintOnPrintingDevice(printer, document);

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method Print from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                }

                return result;
            }
        }

        /// <summary>
        /// Opens the cash drawer attached to the given queue. It has no return value, so the end
        /// trace carries only the plugin name and operationId.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method OpenCashDrawer from plugin “{0}” with argument(s) printer=\"{1}\" ({2})", plugin.Name, printer == null ? (Guid?)null : printer.Id, operationId));
            }

            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }


            // The queue reference is resolved to a PrinterInfo before entering the scope, as in
            // the queue-based Print.
            PrinterInfo printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.open_cash_drawer", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);

                // Any exception from PrinterService propagates after the scope is disposed, and
                // the end trace is skipped.
                PrinterService.OpenCashDrawer(printerSource);

                if (traceEnabled)
                {
                    Log.Trace(string.Concat("End method OpenCashDrawer from plugin “", plugin.Name, "” (", operationId, ")"));
                }
            }
        }

        /// <summary>
        /// Builds receipt markup for a cheque task. chequeTask, chequeExtensions and cashRegister
        /// are all required and are checked in that order, so the first null one is the one
        /// reported.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                // chequeTask and chequeExtensions are logged through their string form, and
                // cashRegister only by Id.
                Log.Trace(string.Format("Start method GetReceiptMarkup from plugin “{0}” with argument(s) chequeTask=\"{1}\" chequeExtensions=\"{2}\" cashRegister=\"{3}\" ({4})", plugin.Name, chequeTask, chequeExtensions, cashRegister == null ? (Guid?)null : cashRegister.Id, operationId));
            }

            if (chequeTask == null)
            {
                throw new ArgumentNullException("chequeTask");
            }

            if (chequeExtensions == null)
            {
                throw new ArgumentNullException("chequeExtensions");
            }

            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_receipt_markup", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);

                // Because this is an explicit interface implementation, the simple name resolves
                // to the class's own GetReceiptMarkup member, not back into this method. The call
                // is therefore a delegation, not recursion.
                var operationResult = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetReceiptMarkup from plugin “{0}” with {1} ({2})", plugin.Name, operationResult, operationId));
                }

                return operationResult;
            }
        }
        
        /// <summary>
        /// Formats a markup document for a printing device. Only documentMarkup is required, and a
        /// null printingDeviceInfo is allowed and passed on as null.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method FormatDocumentOnPrintingDevice from plugin “{0}” with argument(s) printingDeviceInfo=\"{1}\" documentMarkup=\"{2}\" ({3})", plugin.Name, printingDeviceInfo == null ? (Guid?)null : printingDeviceInfo.Id, documentMarkup, operationId));
            }

            if (documentMarkup == null)
            {
                throw new ArgumentNullException("documentMarkup");
            }

            // A non-null device is converted to its server-side IPrintingDevice before the scope
            // opens. A null device skips the conversion.
            Brarovo.CashServer.Services.Data.IPrintingDevice printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.format_document_on_printing_device", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);

                // The formatted Document from PrinterService is returned as is, after the end
                // trace.
                var result = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup);

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method FormatDocumentOnPrintingDevice from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                }

                return result;
            }
        }

        /// <summary>
        /// Builds report markup from a report id for an optional cash register. Only reportId is
        /// checked for null.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method GetReportMarkupById from plugin “{0}” with argument(s) reportId=\"{1}\" cashRegister=\"{2}\" ({3})", plugin.Name, reportId, cashRegister == null ? (Guid?)null : cashRegister.Id, operationId));
            }

            if (reportId == null)
            {
                throw new ArgumentNullException("reportId");
            }

            // A null cashRegister passes through as a null source. A non-null one is converted
            // before the scope opens.
            Brarovo.CashServer.Services.Data.ICashRegister cashRegisterSource = cashRegister == null ? null : GetCashRegisterInfoSource(cashRegister);
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_report_markup_by_id", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);

                // Resolves to the class member taking the server-side ICashRegister, not to this
                // explicit interface method.
                var operationResult = GetReportMarkupById(reportId, cashRegisterSource);

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method GetReportMarkupById from plugin “{0}” with {1} ({2})", plugin.Name, operationResult, operationId));
                }

                return operationResult;
            }
        }

        /// <summary>
        /// Prints a receipt cheque on the register identified by cashRegisterId, which is a Guid
        /// alias. Being a value type it cannot be null, so only document is checked.
        /// </summary>
        void IOperationServiceInternal.PrintReceiptCheque(CashRegisterId cashRegisterId, Document document)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method PrintReceiptCheque from plugin “{0}” with argument(s) cashRegisterId=\"{1}\" document=\"{2}\" ({3})", plugin.Name, cashRegisterId, document, operationId));
            }

            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.print_receipt_cheque", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);

                // Delegates to the class's own PrintReceiptCheque. The explicit interface member
                // cannot be reached by this simple name, so this is not recursion.
                PrintReceiptCheque(cashRegisterId, document);

                if (traceEnabled)
                {
                    Log.Trace(string.Concat("End method PrintReceiptCheque from plugin “", plugin.Name, "” (", operationId, ")"));
                }
            }
        }

        /// <summary>
        /// Registers a handler for an external operation identified by serviceName and
        /// operationName. The callback receives a tuple of parameter bytes, plugin name, timeout
        /// and handler code, and returns bytes. All three arguments are required.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, IRemotableFunc<(byte[] param, string pluginName, int timeout, NotificationHandlerCode handlerCode), byte[]> callback)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method RegisterExternalOperation from plugin “{0}” with argument(s) serviceName=\"{1}\" operationName=\"{2}\" callback=\"{3}\" ({4})", plugin.Name, serviceName, operationName, callback, operationId));
            }

            if (serviceName == null)
            {
                throw new ArgumentNullException("serviceName");
            }

            if (operationName == null)
            {
                throw new ArgumentNullException("operationName");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.register_external_operation", new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                    
                });
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);

                // The remotable callback is wrapped by RemotableCallbackHelper.InvokeRemotable
                // before it is handed to the class's own RegisterExternalOperation.
                var disposable = RegisterExternalOperation(serviceName, operationName, RemotableCallbackHelper.InvokeRemotable<(byte[] param, string pluginName, int timeout, NotificationHandlerCode handlerCode), byte[]>(callback));
                // The registration's disposable is added to the plugin's resources, so the plugin
                // holds a reference to it alongside the handle returned to the caller.
                plugin.AddResource(disposable);

                // The caller gets a RemotableDisposable around the registration rather than the
                // disposable itself. This is the value logged and returned.
                var operationResult = new RemotableDisposable(disposable);

                if (traceEnabled)
                {
                    Log.Trace(string.Format("End method RegisterExternalOperation from plugin “{0}” with {1} ({2})", plugin.Name, operationResult, operationId));
                }

                return operationResult;
            }
        }

    }
}
