/*
 * These explicit interface methods give a plugin its calls for closing a cafe session, reading a
 * cafe session's cash sum, finding printers by role, printing, opening a cash drawer and building
 * receipt markup. Each method follows one sequence: record the API call, start a trace if trace
 * logging is on, check its arguments and any restrictions, then run the work inside a
 * PreventDisposing scope and end the trace. Plugin-facing references are turned into their
 * internal source objects before the work runs, and printer lookups wrap the internal result with
 * a new Projector. One transaction id pairs the start and end trace entries of a call.
 */
using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Refuses the call unless both a cash register and credentials are given, the plugin holds
        /// the CashDrawer permission and this service is the default one; only after all these
        /// checks does it resolve the register and the user and hand them to the internal overload.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            const string methodName = nameof(CloseCafeSession);
            // The trace level is read once into a local, so the start and end entries agree even
            // if the log level changes during the call.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A GUID is made only when tracing is on; otherwise the empty id is still passed to
            // the trace calls, but those calls run only when isTraceEnabled is true.
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Runs before any validation, so it is reached even by calls that are later rejected
            // for null arguments, licensing or extension point.
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("cashRegister", cashRegister?.Id), transactionId);
            // The checks come after TraceStart, which reads the Id through ?. so a null argument
            // is traced with a null Id first and only then rejected here.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));
            // The bitwise AND keeps only the CashDrawer bits; for example, a plugin whose flags
            // include other operations but not CashDrawer gives an AND equal to none, which
            // differs from CashDrawer, so the call throws.
            if ((plugin.AllowedOperations & AllowedOperations.CashDrawer) != AllowedOperations.CashDrawer)
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            // Only a service whose extensionPoint is None may run this; a service handed to a
            // notification event handler carries another extension point and is refused.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            // The register is resolved before the PreventDisposing scope opens, so if resolving
            // throws, it does so outside that scope.
            var service = GetCashRegisterInfoSource(cashRegister);
            // Dispose of the scope runs even if the operation throws, but TraceEnd is reached only
            // on success, so a trace start with no matching end marks a failed call.
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                // An explicit interface implementation cannot be called by its simple name, so
                // this call binds to a different CloseCafeSession that takes the resolved user and
                // source.
                CloseCafeSession(user, service);
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, transactionId);
            }
        }

        /// <summary>
        /// Uses the same CashDrawer licence and default-service checks as CloseCafeSession, but
        /// needs no credentials; the decimal from the internal overload is written to the end trace
        /// before it is returned.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            const string methodName = nameof(GetHostTerminalCafeSessionCashSum);
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("cafeSession", cafeSession?.Id), transactionId);
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));
            if ((plugin.AllowedOperations & AllowedOperations.CashDrawer) != AllowedOperations.CashDrawer)
                throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");
            var service = GetCafeSessionSource(cafeSession);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                // Binds to a different member that takes the resolved cafe session source, not to
                // this explicit implementation.
                var ret = GetHostTerminalCafeSessionCashSum(service);
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }

        /// <summary>
        /// Neither a licence check nor a null check guards this lookup, and a null section is
        /// allowed.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            const string methodName = "TryGetBillPrinter";
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("section", section?.Id), ("checkIsConfigured", checkIsConfigured), transactionId);
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            // A section is resolved to its source only when present; for example, a call with
            // section null and checkIsConfigured true passes service null and true to the printer
            // service.
            var service = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                // The internal printer result is wrapped by a new Projector into the
                // IPrinterQueueRef the plugin receives, and that wrapped value is what goes into
                // the end trace.
                var ret = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(service, checkIsConfigured));
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }

        /// <summary>
        /// Same flow as TryGetBillPrinter, including the null-section rule; only the PrinterService
        /// lookup differs.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            const string methodName = "TryGetDocumentPrinter";
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("section", section?.Id), ("checkIsConfigured", checkIsConfigured), transactionId);
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            var service = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                var ret = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(service, checkIsConfigured));
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }

        /// <summary>
        /// Same flow as TryGetBillPrinter; the internal lookup asks for the sticker printer of the
        /// resolved section, or of a null section.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            const string methodName = "TryGetStickerPrinter";
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("section", section?.Id), ("checkIsConfigured", checkIsConfigured), transactionId);
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            var service = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                var ret = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(service, checkIsConfigured));
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }

        /// <summary>
        /// Takes no section, so nothing is resolved before the scope; checkIsConfigured is passed
        /// straight through to the printer service.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            const string methodName = "TryGetReceiptChequePrinter";
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("checkIsConfigured", checkIsConfigured), transactionId);
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                var ret = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }

        /// <summary>
        /// Takes no arguments and no flag; the only check is the default-service rule, then the
        /// report printer is wrapped through a new Projector.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            const string methodName = "GetReportPrinter";
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, transactionId);
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                var ret = new Projector().CreateFrom(PrinterService.GetReportPrinter());
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }

        /// <summary>
        /// Same flow as TryGetBillPrinter, with the dish printer lookup in the printer service.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            const string methodName = "TryGetDishPrinter";
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("section", section?.Id), ("checkIsConfigured", checkIsConfigured), transactionId);
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            var service = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                var ret = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(service, checkIsConfigured));
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }

        /// <summary>
        /// Only null checks guard this call, and there is no licence or extension point check, so a
        /// notification handler's service can also print.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            const string methodName = "Print";
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("printer", printer?.Id), ("document", document), ("checkIsCompleted", checkIsCompleted), transactionId);
            if (printer == null) throw new ArgumentNullException(nameof(printer));
            if (document == null) throw new ArgumentNullException(nameof(document));
            // The plugin's queue reference is turned into its internal source before printing;
            // checkIsCompleted is passed unchanged, and the bool result is traced and returned.
            var service = GetPrinterQueueRefSource(printer);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                var ret = PrinterService.Print(service, document, checkIsCompleted);
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }

        /// <summary>
        /// This overload takes printing device info instead of a queue reference and passes it to
        /// PrintOnPrintingDevice unresolved; it has no checkIsCompleted flag.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            const string methodName = "Print";
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("printer", printer?.Id), ("document", document), transactionId);
            if (printer == null) throw new ArgumentNullException(nameof(printer));
            if (document == null) throw new ArgumentNullException(nameof(document));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                var ret = PrintOnPrintingDevice(printer, document);
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }

        /// <summary>
        /// The printer null check is the only guard here; the printer is resolved to its source and
        /// the drawer is opened through that printer's PrinterService call, with nothing returned.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            const string methodName = "OpenCashDrawer";
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("printer", printer?.Id), transactionId);
            if (printer == null) throw new ArgumentNullException(nameof(printer));
            var service = GetPrinterQueueRefSource(printer);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                PrinterService.OpenCashDrawer(service);
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, transactionId);
            }
        }

        /// <summary>
        /// Each of the three arguments must be non-null, then all three are passed unresolved, and
        /// the cash register is not turned into a source here.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            const string methodName = nameof(GetReceiptMarkup);
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var transactionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            RecordApiCall(methodName);
            if (isTraceEnabled)
                Log.TraceStart(methodName, plugin.Name, ("chequeTask", chequeTask), ("chequeExtensions", chequeExtensions), ("cashRegister", cashRegister?.Id), transactionId);
            if (chequeTask == null) throw new ArgumentNullException(nameof(chequeTask));
            if (chequeExtensions == null) throw new ArgumentNullException(nameof(chequeExtensions));
            if (cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, methodName);
                // This binds to a GetReceiptMarkup other than this explicit implementation, since
                // explicit interface members cannot be called by simple name; the returned
                // Document is traced and returned as is.
                var ret = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
                if (isTraceEnabled)
                    Log.TraceEnd(methodName, plugin.Name, (nameof(ret), ret), transactionId);
                return ret;
            }
        }
    }
}
