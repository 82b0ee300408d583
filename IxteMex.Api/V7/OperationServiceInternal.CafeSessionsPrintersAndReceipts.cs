extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Telemetry;

using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using PrinterService = IxteMex.Api.Print.PrinterService;
using Document = global::IxteMex.Api.Data.Print.Document;
using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV7::IxteMex.Api.Data.Device;

#region Auto-generated
namespace IxteMex.Api.V7
#endregion
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Removes the order and hides its items from sales analytics. Only allowed on the default
        /// operation service: a service created for a notification event handler has a non-None
        /// extension point and is rejected before anything is resolved or recorded.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(ICredentials credentials, IOrder order)
        {
            // A fresh id per call ties the start and end trace lines together when calls from
            // several plugins interleave in the log.
            var guid = Guid.NewGuid();
            // Arguments are logged before validation, so a null order still produces a start line;
            // the null-conditional keeps the trace itself from throwing.
            Log.Trace($"Start method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Checked after the null checks, so a handler passing null gets ArgumentNullException
            // rather than InvalidOperationException.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            #region Auto-generated
            #pragma warning disable CS0162
            // The plugin-side order is resolved to the core's own object before entering the
            // guarded block; if resolution throws, no metric is recorded and no end trace is
            // written.
            var orderSource = GetOrderSource(order);
            #pragma warning restore CS0162
            #endregion
            // Everything that touches the core runs inside this scope, so the service stays alive
            // until the scope ends, including when the call throws.
            using (PreventDisposing())
            {
                // The metric is recorded before the operation runs, so it counts attempts,
                // including calls that later fail.
                BrarovoMetrics.RecordWithTags("DeleteOrderAndHideItemsFromOlap",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                #region Auto-generated
                // Credentials become the acting user inside the guarded block, after the metric,
                // so a call with bad credentials is still counted.
                var userSource = GetUser(credentials);
                #endregion
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                #region Auto-generated
                DeleteOrderAndHideItemsFromOlap(userSource, orderSource);
                #endregion
                // Reached only when the operation returns normally; a start line with no matching
                // end line for the same id means the call threw.
                Log.Trace($"End method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” ({guid})");
            }
        }
#endif
        /// <summary>
        /// Cancels a new delivery and hides its items from analytics. All three arguments are
        /// required, and, as with order deletion, notification event handlers may not call it.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(ICredentials credentials, IDeliveryOrder delivery, IDeliveryCancelCause cancelCause)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" ({guid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (cancelCause == null)
                throw new ArgumentNullException(nameof(cancelCause));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            #region Auto-generated
            #pragma warning disable CS0162
            // Delivery and cancel cause are both resolved before any work starts, so an unknown
            // cause fails before the delivery is touched.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            #pragma warning restore CS0162
            #endregion
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CancelNewDeliveryAndHideItemsFromOlap",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                #region Auto-generated
                var userSource = GetUser(credentials);
                #endregion
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                #region Auto-generated
                CancelNewDeliveryAndHideItemsFromOlap(userSource, deliverySource, cancelCauseSource);
                #endregion
                Log.Trace($"End method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” ({guid})");
            }
        }
#endif
        /// <summary>
        /// Opening a cash session requires the CafeSessions bit in the plugin's allowed operations.
        /// It is tested with a bitwise AND, so other licensed bits do not matter.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” ({guid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // The license check comes after the null check and before the context check, so an
            // unlicensed handler gets the license error first.
            if ((plugin.AllowedOperations & PluginOperations.CafeSessions) == 0)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.LicenseRestrictionException($"Method “OpenCafeSession” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("OpenCafeSession",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                #region Auto-generated
                var userSource = GetUser(credentials);
                #endregion
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                #region Auto-generated
                OpenCafeSession(userSource);
                #endregion
                Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({guid})");
            }
        }
#endif
        /// <summary>
        /// Closing is gated by the same CafeSessions license bit as opening; a plugin can have both
        /// operations or neither.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” ({guid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if ((plugin.AllowedOperations & PluginOperations.CafeSessions) == 0)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.LicenseRestrictionException($"Method “CloseCafeSession” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CloseCafeSession",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                #region Auto-generated
                var userSource = GetUser(credentials);
                #endregion
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                #region Auto-generated
                CloseCafeSession(userSource);
                #endregion
                Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({guid})");
            }
        }
#endif
        /// <summary>
        /// A null section is allowed and is passed to the printer service as the default, null. How
        /// null is read is up to that service. Projector converts the core printer into the
        /// plugin-facing reference.
        /// </summary>
        IPrinterRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method TryGetBillPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({guid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            #region Auto-generated
            #pragma warning disable CS0162
            // Resolution is skipped for null, because converting a null section would fail.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : default(global::Brarovo.CashServer.Services.Data.IRestaurantSection);
            #pragma warning restore CS0162
            #endregion
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetBillPrinter",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                #region Auto-generated
                var returnValue = new Data.Projector().CreateFrom(
                    PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured)
                );
                #endregion
                // The returned reference is written into the trace through string interpolation,
                // so a null result appears as empty text.
                Log.Trace($"End method TryGetBillPrinter from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
        /// <summary>
        /// Same contract as TryGetBillPrinter: nullable section, a configuration check passed
        /// through, and handlers rejected.
        /// </summary>
        IPrinterRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method TryGetDocumentPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({guid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            #region Auto-generated
            #pragma warning disable CS0162
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : default(global::Brarovo.CashServer.Services.Data.IRestaurantSection);
            #pragma warning restore CS0162
            #endregion
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetDocumentPrinter",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                #region Auto-generated
                var returnValue = new Data.Projector().CreateFrom(
                    PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured)
                );
                #endregion
                Log.Trace($"End method TryGetDocumentPrinter from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
        /// <summary>
        /// Same contract as TryGetBillPrinter, for the sticker printer.
        /// </summary>
        IPrinterRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method TryGetStickerPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({guid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            #region Auto-generated
            #pragma warning disable CS0162
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : default(global::Brarovo.CashServer.Services.Data.IRestaurantSection);
            #pragma warning restore CS0162
            #endregion
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetStickerPrinter",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                #region Auto-generated
                var returnValue = new Data.Projector().CreateFrom(
                    PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured)
                );
                #endregion
                Log.Trace($"End method TryGetStickerPrinter from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        IPrinterRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with argument(s) checkIsConfigured=\"{checkIsConfigured}\" ({guid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetReceiptChequePrinter",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                var returnValue = new Data.Projector().CreateFrom(
                    PrinterService.TryGetReceiptChequePrinter(checkIsConfigured)
                );
                Log.Trace($"End method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
#endif
        /// <summary>
        /// Takes no arguments, so its only guard is the context check. Its name has no Try prefix,
        /// unlike the other printer lookups.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        IPrinterRef IOperationServiceInternal.GetReportPrinter()
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method GetReportPrinter from plugin “{plugin.Name}” ({guid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetReportPrinter",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                #region Auto-generated
                var returnValue = new Data.Projector().CreateFrom(
                    PrinterService.GetReportPrinter()
                );
                #endregion
                Log.Trace($"End method GetReportPrinter from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
#endif
        /// <summary>
        /// Unlike the lookups, printing has no extension-point check, so notification event
        /// handlers may call it. The document goes to the printer service as it is; only the
        /// printer reference is resolved.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        bool IOperationServiceInternal.Print(IPrinterRef printer, Document document, bool checkIsCompleted)
        {
            var guid = Guid.NewGuid();
            // The document is logged through its string form, so its ToString output decides what
            // appears in the trace.
            Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" checkIsCompleted=\"{checkIsCompleted}\" ({guid})");
            if (printer == null)
                throw new ArgumentNullException(nameof(printer));
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            #region Auto-generated
            // Resolution happens outside the guarded block; an unknown printer reference throws
            // before the metric is recorded.
            var printerSource = GetPrinterRefSource(printer);
            #endregion
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("Print",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                #region Auto-generated
                // The boolean from the printer service is returned unchanged, and checkIsCompleted
                // is passed through without interpretation here.
                var returnValue = PrinterService.Print(printerSource, document, checkIsCompleted);
                #endregion
                Log.Trace($"End method Print from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
#endif
        /// <summary>
        /// All three arguments are required. The cash register is passed on without conversion to a
        /// source object, unlike GetReportMarkupById, which converts its register argument.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method GetReceiptMarkup from plugin “{plugin.Name}” with argument(s) chequeTask=\"{chequeTask}\" chequeExtensions=\"{chequeExtensions}\" cashRegister=\"{cashRegister?.Id}\" ({guid})");
            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));
            if (chequeExtensions == null)
                throw new ArgumentNullException(nameof(chequeExtensions));
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetReceiptMarkup",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                var returnValue = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
                Log.Trace($"End method GetReceiptMarkup from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
#endif
        /// <summary>
        /// The device id is a plain Guid with no empty check, so Guid.Empty reaches the printer
        /// service as is.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(Guid printingDeviceId, Document documentMarkup)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method FormatDocumentOnPrintingDevice from plugin “{plugin.Name}” with argument(s) printingDeviceId=\"{printingDeviceId}\" documentMarkup=\"{documentMarkup}\" ({guid})");
            if (documentMarkup == null)
                throw new ArgumentNullException(nameof(documentMarkup));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("FormatDocumentOnPrintingDevice",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                #region Auto-generated
                var returnValue = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceId, documentMarkup);
                #endregion
                Log.Trace($"End method FormatDocumentOnPrintingDevice from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
#endif
        /// <summary>
        /// Only the report id is required. A null cash register becomes the default core register,
        /// which is null, and is still forwarded.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method GetReportMarkupById from plugin “{plugin.Name}” with argument(s) reportId=\"{reportId}\" cashRegister=\"{cashRegister?.Id}\" ({guid})");
            if (reportId == null)
                throw new ArgumentNullException(nameof(reportId));
            #region Auto-generated
            #pragma warning disable CS0162
            var cashRegisterSource = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : default(global::Brarovo.CashServer.Services.Data.ICashRegister);
            #pragma warning restore CS0162
            #endregion
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetReportMarkupById",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                #region Auto-generated
                var returnValue = GetReportMarkupById(reportId, cashRegisterSource);
                #endregion
                Log.Trace($"End method GetReportMarkupById from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
#endif
        /// <summary>
        /// Only the document is checked here. The register id is forwarded unvalidated, and nothing
        /// is returned to the caller.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method PrintReceiptCheque from plugin “{plugin.Name}” with argument(s) cashRegisterId=\"{cashRegisterId}\" document=\"{document}\" ({guid})");
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("PrintReceiptCheque",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
                #region Auto-generated
                PrintReceiptCheque(cashRegisterId, document);
                #endregion
                Log.Trace($"End method PrintReceiptCheque from plugin “{plugin.Name}” ({guid})");
            }
        }
#endif
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        /// <summary>
        /// The callback from the plugin is wrapped in a local Func, so the core calls it through
        /// the remoting proxy. The registration is also added to the plugin's resources, so it is
        /// released along with the plugin even if the plugin never disposes the handle.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, IxteMexApiV7::IxteMex.Api.RemotingHelpers.RemotableFunc<(Byte[] request, String terminalName, Int32 operatorId, Guid pluginModuleGuid), Byte[]> callback)
        {
            var guid = Guid.NewGuid();
            Log.Trace($"Start method RegisterExternalOperation from plugin “{plugin.Name}” with argument(s) serviceName=\"{serviceName}\" operationName=\"{operationName}\" callback=\"{callback}\" ({guid})");
            if (serviceName == null)
                throw new ArgumentNullException(nameof(serviceName));
            if (operationName == null)
                throw new ArgumentNullException(nameof(operationName));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterExternalOperation",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
                // callback.Invoke is bound as a method group, so every core invocation crosses
                // back into the plugin domain.
                var returnValue = RegisterExternalOperation(serviceName, operationName, new Func<(Byte[], String, Int32, Guid), Byte[]>(callback.Invoke));
                // Must come before the handle is returned; otherwise an unloaded plugin could
                // leave the operation registered.
                plugin.AddResource(returnValue);
                // The core's disposable is wrapped so it can be passed across the remoting
                // boundary; disposing the wrapper ends the registration.
                var result = new RemotableDisposable(returnValue);
                Log.Trace($"End method RegisterExternalOperation from plugin “{plugin.Name}” with {result} ({guid})");
                return result;
            }
        }
#endif
        /// <summary>
        /// Calls an operation registered by another plugin module. The request must not be null,
        /// but the terminal may be, and is then forwarded as null.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        Byte[] IOperationServiceInternal.CallExternalOperation(Int32 pluginModuleId, String serviceName, String operationName, Byte[] request, ITerminal terminal)
        {
            var guid = Guid.NewGuid();
            // Logs only the request length, not its bytes, to keep payloads out of the trace. For
            // example, a 3-byte request logs "request within 3 items".
            Log.Trace($"Start method CallExternalOperation from plugin “{plugin.Name}” with argument(s) pluginModuleId=\"{pluginModuleId}\" serviceName=\"{serviceName}\" operationName=\"{operationName}\" request within {(request == null ? "null" : (object)request.Count())} items terminal=\"{terminal?.Id}\" ({guid})");
            if (serviceName == null)
                throw new ArgumentNullException(nameof(serviceName));
            if (operationName == null)
                throw new ArgumentNullException(nameof(operationName));
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            #region Auto-generated
            #pragma warning disable CS0162
            var terminalSource = terminal != null ? GetTerminalSource(terminal) : default(global::Brarovo.CashServer.Services.Data.ITerminal);
            #pragma warning restore CS0162
            #endregion
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CallExternalOperation",
                    new Dictionary<string, object> { { "ApiVersion", "V7" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                // Returns the reply bytes from the other module unchanged.
                var returnValue = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
                Log.Trace($"End method CallExternalOperation from plugin “{plugin.Name}” with {returnValue} ({guid})");
                return returnValue;
            }
        }
#endif
    }
}
