/*
 * Exposes cafe-session and printing operations to a plugin through explicit interface
 * implementations, and every one of them runs the same pipeline. It creates a fresh operation id,
 * records a metric tagged with API version and plugin name and version, and traces the start. It
 * then validates the arguments and resolves plugin-side objects to internal sources. Finally,
 * inside a PreventDisposing scope, it calls an internal counterpart and traces the end. The checks
 * differ by group: the session and cash-sum methods demand the PaymentExecuting licence flag, and
 * they and the printer getters refuse calls from a notification handler's service. Print,
 * OpenCashDrawer and GetReceiptMarkup check only their arguments.
 */
using IxteMex.Api.Exceptions;
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        #region IOperationServiceInternal Members

        #region Sale

        /// <summary>
        /// Opens a cafe session for the user named by the credentials, without naming a cash
        /// register; the overload below takes a register explicitly.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            // The id only ties the start and end trace lines of one call together. If the call
            // throws, no end line is written, so a start line with no matching end marks a failed
            // call.
            var operationId = Guid.NewGuid();
            // The metric is recorded before any validation, so calls later rejected for null
            // arguments, missing licence or wrong extension point are still counted.
            BrarovoMetrics.RecordWithTags("OpenCafeSession", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” ({operationId})");

            // Argument checks come before the licence check, so a caller with null credentials
            // gets ArgumentNullException even when the plugin is unlicensed.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // AllowedOperations is a flag set; the bitwise AND is zero only when the
            // PaymentExecuting bit is absent, whatever other bits are set.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            // Any extensionPoint other than None means this service instance belongs to a
            // notification event handler, and session changes are refused there.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");

            // The internal work, including the user lookup, runs while PreventDisposing's returned
            // object is held; leaving the using block, normally or by exception, disposes it.
            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                // Calls the internal overload that takes only the resolved user.
                OpenCafeSession(user);

                Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Same checks and flow as the credentials-only overload, but the session is opened against
        /// the given cash register.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("OpenCafeSession", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            // The trace runs before the null checks, so cashRegister?.Id keeps a null argument
            // from failing here; the ArgumentNullException below reports it instead.
            Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({operationId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");

            // The plugin's register object is mapped to its internal source before the
            // PreventDisposing scope is entered, so any failure in this mapping happens outside
            // that scope.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                // Passes both the resolved user and the register source to the internal overload.
                OpenCafeSession(user, cashRegisterSource);

                Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Closes the cafe session for the credentials' user; mirrors the credentials-only
        /// OpenCafeSession, including its licence and extension-point checks.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CloseCafeSession", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” ({operationId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            
            // Closing needs the same PaymentExecuting flag as opening, so a plugin licensed to
            // open sessions can also close them.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                // Delegates to the internal single-argument overload with the resolved user.
                CloseCafeSession(user);

                Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Register-specific close; it validates both arguments before the licence check, exactly
        /// as the register-specific open does.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CloseCafeSession", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({operationId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");

            // Resolved outside the scope, as in the matching open overload.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                // Passes the user and register source to the internal overload.
                CloseCafeSession(user, cashRegisterSource);

                Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Returns the cash sum for the given cafe session on the host terminal. Unlike the open
        /// and close methods it takes no credentials, so no user is looked up.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminalCafeSessionCashSum", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with argument(s) cafeSession=\"{cafeSession?.Id}\" ({operationId})");

            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");

            // Maps the plugin-side session to its internal source, which is what the internal
            // method works on.
            var cafeSessionSource = GetCafeSessionSource(cafeSession);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                // The decimal comes straight from the internal method with no rounding or
                // conversion here.
                var result = GetHostTerminalCafeSessionCashSum(cafeSessionSource);

                // The result is written into the end trace line before it is returned.
                Log.Trace($"End method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        #endregion

        #region Printing

        /// <summary>
        /// Looks up a bill printer for a section. These getters check only the extension point, not
        /// a licence flag, and the section may be null.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetBillPrinter", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method TryGetBillPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // A null section is not rejected: it becomes a null source and is handed on, leaving
            // the choice of printer in that case to PrinterService.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);
                // The internal printer queue is projected to the plugin-facing IPrinterQueueRef
                // through a new Projector each call; checkIsConfigured is passed through
                // untouched.
                var result = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));

                Log.Trace($"End method TryGetBillPrinter from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Document-printer lookup with the same section handling and projection as
        /// TryGetBillPrinter.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetDocumentPrinter", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method TryGetDocumentPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // Null section passes through as a null source, as in the bill-printer lookup.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", plugin.Name);
                // Only the PrinterService method differs from the bill-printer path.
                var result = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));

                Log.Trace($"End method TryGetDocumentPrinter from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Sticker-printer lookup, following the same pattern as the other section-based getters.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetStickerPrinter", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method TryGetStickerPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // Null section is tolerated here too.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));

                Log.Trace($"End method TryGetStickerPrinter from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Receipt cheque printer lookup; it takes no section, so only checkIsConfigured reaches
        /// PrinterService.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetReceiptChequePrinter", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with argument(s) checkIsConfigured=\"{checkIsConfigured}\" ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
                // Projected through Projector like the section-based lookups.
                var result = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));

                Log.Trace($"End method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Report printer lookup with no arguments; it has no checkIsConfigured flag and no
        /// section.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetReportPrinter", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method GetReportPrinter from plugin “{plugin.Name}” ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
                // PrinterService.GetReportPrinter's result is projected in the same way as the Try
                // lookups.
                var result = new Projector().CreateFrom(PrinterService.GetReportPrinter());

                Log.Trace($"End method GetReportPrinter from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Dish printer lookup for a section, with the same null-section and projection rules as
        /// the other section getters.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetDishPrinter", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method TryGetDishPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
                // checkIsConfigured is forwarded as given.
                var result = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));

                Log.Trace($"End method TryGetDishPrinter from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Prints a document on a printer queue and returns PrinterService's bool. This overload
        /// has no licence or extension-point check, so a notification handler's service may also
        /// call it.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("Print", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            // The document is logged through its string form, so what appears here depends on
            // Document's ToString.
            Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" checkIsCompleted=\"{checkIsCompleted}\" ({operationId})");

            if (printer == null)
                throw new ArgumentNullException("printer");
            
            if (document == null) 
                throw new ArgumentNullException("document");

            // The plugin's queue reference is resolved to its internal source before the scope;
            // the document is passed on as received.
            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // checkIsCompleted is forwarded to PrinterService, which decides what the returned
                // bool means.
                var result = PrinterService.Print(printerSource, document, checkIsCompleted);

                Log.Trace($"End method Print from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Prints on a printing device rather than a queue. Unlike the queue overload, the device
        /// info is not resolved to an internal source here but given directly to
        /// PrintOnPrintingDevice.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("Print", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" ({operationId})");

            if (printer == null)
                throw new ArgumentNullException("printer");

            if (document == null)
                throw new ArgumentNullException("document");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // The bool result comes from PrintOnPrintingDevice and is returned unchanged after
                // the end trace.
                var result = PrintOnPrintingDevice(printer, document);

                Log.Trace($"End method Print from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Opens the cash drawer attached to a printer queue. Only the null argument check applies;
        /// there is no licence or extension-point check.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("OpenCashDrawer", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace($"Start method OpenCashDrawer from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" ({operationId})");

            if (printer == null)
                throw new ArgumentNullException("printer");

            // The queue reference is resolved to its internal source before the scope, as in the
            // queue-based Print.
            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
                // No result is returned; success is seen only as the absence of an exception.
                PrinterService.OpenCashDrawer(printerSource);

                Log.Trace($"End method OpenCashDrawer from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Builds receipt markup as a Document from a cheque task, its extensions and a cash
        /// register. All three arguments are required.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetReceiptMarkup", new Dictionary<string, object>
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            // chequeTask and chequeExtensions appear in the trace through their string forms, and
            // cashRegister through its Id.
            Log.Trace($"Start method GetReceiptMarkup from plugin “{plugin.Name}” with argument(s) chequeTask=\"{chequeTask}\" chequeExtensions=\"{chequeExtensions}\" cashRegister=\"{cashRegister?.Id}\" ({operationId})");

            if (chequeTask == null)
                throw new ArgumentNullException("chequeTask");

            if (chequeExtensions == null)
                throw new ArgumentNullException("chequeExtensions");

            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            
            // Unlike the session methods, cashRegister is not mapped to an internal source first;
            // the plugin-side object is passed on as is.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                // Calls the internal GetReceiptMarkup with the same three arguments and returns
                // its Document after tracing it.
                var result = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);

                Log.Trace($"End method GetReceiptMarkup from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        #endregion

        #endregion
    }
}
