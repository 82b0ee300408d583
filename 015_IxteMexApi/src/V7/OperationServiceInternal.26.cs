/*
 * Exposes cash-server and printing operations to a plugin through the V7 operation-service
 * interface. Each explicit interface method follows the same path: it writes a start trace tagged
 * with a per-call GUID, validates its arguments, rejects calls that must not come from a
 * notification handler's service, converts API objects to internal sources, and then works inside
 * a PreventDisposing() scope. Inside that scope it records a usage metric tagged with API version
 * and plugin name and version, resolves the user where needed, and hands off to a same-named class
 * member or to PrinterService. Printer results are wrapped by a new Projector before being
 * returned, and an end trace is written only when the call completes without throwing.
 */
extern alias IxteMexApiV7;
using System;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V7.Data;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region OperationService3

        /// <summary>
        /// Deletes an order through the class's own two-argument overload. Checks run in a fixed
        /// order: null arguments first, then the extension point, then order lookup.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(ICredentials credentials, IOrder order)
        {
            // The trace level is read once, so the start and end trace lines of one call are
            // either both written or both skipped, even if logging is reconfigured mid-call.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A GUID is created only when tracing is on; it pairs a start line with its end line
            // when calls from several plugins interleave. With tracing off it stays empty and is
            // never printed.
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // This runs before validation, so order?.Id keeps a null order from throwing here;
                // the start line is still written and the ArgumentNullException below follows.
                Log.Trace(string.Format("Start method DeleteOrderAndHideItemsFromOlap from plugin “{0}” " +
                    "with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, uid));
            }

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            // Only the default service, whose extensionPoint is None, may run this operation. A
            // service handed to a notification handler carries a different value and is rejected
            // before any lookup or metric.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service " +
                    "of notification event handler, use default operation service."
#pragma warning disable CS1720
                    , extensionPoint));
#pragma warning restore CS1720
            }

            // The order is resolved before the PreventDisposing() scope opens, so a failed lookup
            // throws without recording a metric.
            var orderSource = GetOrderSource(order);
            // The scope from PreventDisposing() is disposed when the block exits, whether the call
            // returns or throws.
            using (PreventDisposing())
            {
                // The metric is recorded before the user is resolved, so a call that then fails on
                // credentials is still counted.
                BrarovoMetrics.RecordWithTags("brarovo.api.delete_order_and_hide_items_from_olap",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                // Credentials are turned into a user here, inside the scope and after the metric.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation",
                    this.plugin.Name);
                // An explicit interface implementation cannot be called by its simple name, so
                // this line binds to another member of the class that takes the resolved user and
                // order source, not to this method.
                DeleteOrderAndHideItemsFromOlap(userSource, orderSource);
                if (isTraceEnabled)
                {
                    // This is reached only if the delete returned normally; an exception leaves
                    // the start trace without a matching end line.
                    Log.Trace("End method DeleteOrderAndHideItemsFromOlap from plugin “" + plugin.Name + "” (" + uid + ")");
                }
            }
        }

        /// <summary>
        /// Cancels a delivery with a given cause through the class's own three-argument overload.
        /// All three arguments are required, and the cause is validated even though it is only
        /// resolved after the delivery.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(ICredentials credentials, IDeliveryOrder delivery, IDeliveryCancelCause cancelCause)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // The ?. operators let the trace print empty ids for null arguments; the null
                // checks below then reject them.
                Log.Trace(string.Format("Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{0}” " +
                    "with argument(s) delivery=\"{1}\" cancelCause=\"{2}\" ({3})", plugin.Name, delivery?.Id, cancelCause?.Id, uid));
            }

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }

            if (cancelCause == null)
            {
                throw new ArgumentNullException("cancelCause");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service " +
                    "of notification event handler, use default operation service."
#pragma warning disable CS1720
                    , extensionPoint));
#pragma warning restore CS1720
            }

            // The delivery is resolved first and the cause second, both before the scope opens, so
            // a failure in either skips the metric and the user lookup.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.cancel_new_delivery_and_hide_items_from_olap",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation",
                    this.plugin.Name);
                // This binds to the class member taking the resolved user, delivery source and
                // cause source, not to this interface method.
                CancelNewDeliveryAndHideItemsFromOlap(userSource, deliverySource, cancelCauseSource);
                if (isTraceEnabled)
                {
                    Log.Trace("End method CancelNewDeliveryAndHideItemsFromOlap from plugin “" +
                              plugin.Name + "” (" + uid + ")");
                }
            }
        }

        /// <summary>
        /// Opens a cafe session for the user behind the credentials. Unlike the order and delivery
        /// operations, this also requires the cash-server licence flag.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method OpenCafeSession from plugin “" + plugin.Name + "” (" + uid + ")");
            }

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            // AllowedOperations is a bit set. For example, if the plugin's flags lack the
            // CashServerOperations bit, the AND gives 0 and the call fails here. This check comes
            // before the extension point check, so an unlicensed call from a notification handler
            // gets the licence error.
            if ((plugin.AllowedOperations & AllowedOperationsFlags.CashServerOperations) ==
                0)
            {
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “OpenCafeSession” cannot be called using operation service " +
                    "of notification event handler, use default operation service."
#pragma warning disable CS1720
                    , extensionPoint));
#pragma warning restore CS1720
            }

            // There is no object to convert here, so the scope opens straight after the checks.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.open_cafe_session",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", this.plugin.Name);
                // This binds to the class member taking the resolved user, not back to this
                // interface method.
                OpenCafeSession(userSource);
                if (isTraceEnabled)
                {
                    Log.Trace("End method OpenCafeSession from plugin “" + plugin.Name + "” (" + uid + ")");
                }
            }
        }

        /// <summary>
        /// Closes the cafe session. It mirrors OpenCafeSession: the same null, licence and
        /// extension point checks, in the same order.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method CloseCafeSession from plugin “" + plugin.Name + "” (" + uid + ")");
            }

            if (credentials == null){
                throw new ArgumentNullException("credentials");
            }

            // Same bit test as in OpenCafeSession: a zero result means the plugin lacks the
            // CashServerOperations flag.
            if ((plugin.AllowedOperations & AllowedOperationsFlags.CashServerOperations) ==
                0)
            {
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “CloseCafeSession” cannot be called using operation service " +
                    "of notification event handler, use default operation service."
#pragma warning disable CS1720
                    , extensionPoint));
#pragma warning restore CS1720
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.close_cafe_session",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", this.plugin.Name);
                // This binds to the class member taking the resolved user; no value is returned to
                // the plugin.
                CloseCafeSession(userSource);
                if (isTraceEnabled)
                {
                    Log.Trace("End method CloseCafeSession from plugin “" + plugin.Name + "” (" + uid + ")");
                }
            }
        }
        #endregion

        #region OperationService8

        /// <summary>
        /// Looks up the bill printer for a section and returns it as a printer reference. Unlike
        /// the cash-server methods, it takes no credentials and does no user lookup.
        /// </summary>
        IPrinterRef IOperationServiceInternal.TryGetBillPrinter(
            IRestaurantSection section, bool checkIsConfigured)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetBillPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})",
                    plugin.Name, section?.Id, checkIsConfigured, uid));
            }
            // The extension point check is the only guard here; section may be null and is not
            // rejected.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetBillPrinter” cannot be called using operation service " +
                    "of notification event handler, use default operation service."
#pragma warning disable CS1720
                    , extensionPoint));
#pragma warning restore CS1720
            }

            // A null section skips the lookup and reaches PrinterService as null; a non-null one
            // is resolved before the scope opens, so a failed lookup throws before the metric.
            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_bill_printer",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                // A new Projector wraps each PrinterService result. Whatever CreateFrom returns,
                // including a possible no-printer result of a Try lookup, is traced and passed on
                // as is.
                var printer = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method TryGetBillPrinter from plugin “{0}” with {1} ({2})",
                        plugin.Name, printer, uid));
                }

                return printer;
            }
        }

        /// <summary>
        /// Same flow as TryGetBillPrinter, but it asks PrinterService for the document printer of
        /// the optional section.
        /// </summary>
        IPrinterRef IOperationServiceInternal.TryGetDocumentPrinter(
            IRestaurantSection section, bool checkIsConfigured)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetDocumentPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})",
                    plugin.Name, section?.Id, checkIsConfigured, uid));
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetDocumentPrinter” cannot be called using operation service " +
                    "of notification event handler, use default operation service."
#pragma warning disable CS1720
                    , extensionPoint));
#pragma warning restore CS1720
            }

            // As with the bill printer, a null section is passed through as null rather than
            // rejected.
            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_document_printer",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                // A new Projector is used for this call as well; the result goes straight to the
                // trace and the return.
                var printer = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method TryGetDocumentPrinter from plugin “{0}” with {1} ({2})",
                        plugin.Name, printer, uid));
                }

                return printer;
            }
        }

        /// <summary>
        /// Same flow as the other section-based lookups, for the sticker printer.
        /// </summary>
        IPrinterRef IOperationServiceInternal.TryGetStickerPrinter(
            IRestaurantSection section, bool checkIsConfigured)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetStickerPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})",
                    plugin.Name, section?.Id, checkIsConfigured, uid));
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetStickerPrinter” cannot be called using operation service " +
                    "of notification event handler, use default operation service."
#pragma warning disable CS1720
                    , extensionPoint));
#pragma warning restore CS1720
            }

            // A null section stays null; otherwise it is resolved before the scope, so a failed
            // lookup throws without a metric.
            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_sticker_printer",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                var printer = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method TryGetStickerPrinter from plugin “{0}” with {1} ({2})",
                        plugin.Name, printer, uid));
                }

                return printer;
            }
        }

        /// <summary>
        /// Looks up the receipt cheque printer. It takes no section, so no object needs converting
        /// before the scope.
        /// </summary>
        IPrinterRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace(string.Format(
                    "Start method TryGetReceiptChequePrinter from plugin “{0}” with argument(s) checkIsConfigured=\"{1}\" ({2})",
                    plugin.Name, checkIsConfigured, uid));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetReceiptChequePrinter” cannot be called using operation service " +
                    "of notification event handler, use default operation service."
#pragma warning disable CS1720
                    , extensionPoint));
#pragma warning restore CS1720
            }

            // Only the extension point check comes before this scope; checkIsConfigured is passed
            // to PrinterService unchanged.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_receipt_cheque_printer",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                var printer = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method TryGetReceiptChequePrinter from plugin “{0}” with {1} ({2})",
                        plugin.Name, printer, uid));
                }

                return printer;
            }
        }

        /// <summary>
        /// Returns the report printer. It has no arguments, so the extension point check is the
        /// only guard.
        /// </summary>
        IPrinterRef IOperationServiceInternal.GetReportPrinter()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace("Start method GetReportPrinter from plugin “" + plugin.Name + "” (" + uid + ")");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “GetReportPrinter” cannot be called using operation service " +
                    "of notification event handler, use default operation service."
#pragma warning disable CS1720
                    , extensionPoint));
#pragma warning restore CS1720
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_report_printer",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                // Unlike the Try lookups, this takes no flags and relies only on what
                // PrinterService.GetReportPrinter returns.
                var printer = new Projector().CreateFrom(PrinterService.GetReportPrinter());
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method GetReportPrinter from plugin “{0}” with {1} ({2})",
                        plugin.Name, printer, uid));
                }

                return printer;
            }
        }

        /// <summary>
        /// Sends a document to a printer and returns PrinterService's bool result. It has no
        /// extension point check, so a notification handler's service can call it.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterRef printer, Document document, bool checkIsCompleted)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // The document is formatted with its own string form in the trace, so a large
                // document makes a long trace line.
                Log.Trace(string.Format("Start method Print from plugin “{0}” with argument(s) printer=\"{1}\" document=\"{2}\" checkIsCompleted=\"{3}\" ({4})",
                    plugin.Name, printer?.Id, document, checkIsCompleted, uid));
            }

            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }

            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // The printer reference is turned back into the internal PrinterInfo before the scope
            // opens; a reference that cannot be resolved throws before the metric.
            PrinterInfo printerSource = GetPrinterRefSource(printer);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.print",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                var result = PrinterService.Print(printerSource, document,
#pragma warning disable CS0618 // Type or member is obsolete
                    checkIsCompleted);
#pragma warning restore CS0618 // Type or member is obsolete
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method Print from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, uid));
                }

                return result;
            }
        }

        /// <summary>
        /// Builds receipt markup for a cheque task on a cash register. All three arguments are
        /// required, and there is no extension point check.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // chequeTask and chequeExtensions are printed through their string form, while
                // cashRegister shows only its id.
                Log.Trace(string.Format(
                    "Start method GetReceiptMarkup from plugin “{0}” with argument(s) " +
                        "chequeTask=\"{1}\" chequeExtensions=\"{2}\" cashRegister=\"{3}\" ({4})",
                    plugin.Name, chequeTask, chequeExtensions, cashRegister?.Id, uid));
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

            // No arguments are converted before this scope; the cash register goes on as the API
            // interface, unlike GetReportMarkupById, which converts it to an internal source.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_receipt_markup",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                // This binds to a class member with the same parameters, not back to this explicit
                // interface method.
                var markup = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method GetReceiptMarkup from plugin “{0}” with {1} ({2})",
                        plugin.Name, markup, uid));
                }

                return markup;
            }
        }

        /// <summary>
        /// Asks PrinterService to format markup for one printing device, given by its Guid. Only
        /// the markup is checked; the device id is passed through without validation, even
        /// Guid.Empty.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(Guid printingDeviceId, Document documentMarkup)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace(string.Format(
                    "Start method FormatDocumentOnPrintingDevice from plugin “{0}” with argument(s) printingDeviceId=\"{1}\" documentMarkup=\"{2}\" ({3})",
                    plugin.Name, printingDeviceId, documentMarkup, uid));
            }

            if (documentMarkup == null)
            {
                throw new ArgumentNullException("documentMarkup");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.format_document_on_printing_device",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                // PrinterService returns an XElement; the return below relies on a conversion from
                // XElement to the Document return type.
                XElement formattedDocument = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceId, documentMarkup);
                if (isTraceEnabled)
                {
                    // The formatted XElement is traced through its string form, so the whole
                    // element goes into the end line.
                    Log.Trace(string.Format("End method FormatDocumentOnPrintingDevice from plugin “{0}” with {1} ({2})",
                        plugin.Name, formattedDocument, uid));
                }

                return formattedDocument;
            }
        }

        /// <summary>
        /// Builds report markup by report id, with an optional cash register. There is no extension
        /// point check.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace(string.Format(
                    "Start method GetReportMarkupById from plugin “{0}” with argument(s) reportId=\"{1}\" cashRegister=\"{2}\" ({3})",
                    plugin.Name, reportId, cashRegister?.Id, uid));
            }

            // Only null is rejected here; an empty reportId is passed on.
            if (reportId == null)
            {
                throw new ArgumentNullException("reportId");
            }

            // A null cash register stays null; otherwise it is resolved before the scope opens, so
            // a failed lookup throws before the metric.
            var cashRegisterSource = cashRegister == null ? null : GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_report_markup_by_id",
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V7" },
                        { "brarovo.plugin.name", this.plugin.Name },
                        { "brarovo.plugin.version", this.plugin.Version }
                    });
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                // This binds to the class member taking the id and the resolved register source,
                // not to this interface method.
                var markup = GetReportMarkupById(reportId, cashRegisterSource);
                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method GetReportMarkupById from plugin “{0}” with {1} ({2})",
                        plugin.Name, markup, uid));
                }

                return markup;
            }
        }
        #endregion
    }
}
