/*
 * Exposes cafe-session and printer operations to plugins through the V10Preview2 operation
 * service. Each method converts plugin-facing arguments into internal objects and forwards them
 * either to this class's own overloads or to PrinterService. Every method follows the same
 * sequence: record a tagged metric, optionally write a Start trace line keyed by a fresh GUID,
 * validate and gate the call where it applies, resolve its arguments, then do the work inside a
 * PreventDisposing scope and write the matching End trace line. The extern aliases let the V10
 * data types and the V10Preview2 interfaces, which share the IxteMex.Api namespace, be used side
 * by side.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;

using AdvancedRpcLib;

using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Print;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using Print = IxteMexApiV10::IxteMex.Api.Data.Print;
using ICredentials = IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Implementation of IOperationService

        /// <summary>
        /// Opens a cafe session for the given cash register on behalf of the user identified by the
        /// credentials. Both arguments are required, and the call is gated on the PaymentExecuting
        /// license flag and on being made from the default operation service.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            // The trace level is read once, so the Start and End lines of one call are either both
            // attempted or both skipped, even if the level changes mid-call.
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID pairs the Start and End trace lines of one call when calls from several
            // plugins interleave in the log; it is only allocated when tracing is on.
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.open_cafe_session", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // The Start line is written before any validation, so calls rejected below still
            // appear in the trace; cashRegister?.Id keeps the message from throwing when the
            // argument is null.
            if (hasTrace)
            {
                Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({guid})");
            }

            // Credentials are checked before the cash register, so when both are null the
            // exception names "credentials".
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            // The bitwise AND keeps only the PaymentExecuting bit. If the plugin's
            // AllowedOperations lacks that bit, the result is None and the call is refused before
            // any argument is resolved.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
            {
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            }

            // Only the default operation service may run this; an instance bound to any other
            // extension point rejects the call.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The register is resolved before the PreventDisposing scope is entered, so a failure
            // here leaves no scope open.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // The using block disposes what PreventDisposing returns when the block exits,
            // including when the operation throws.
            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the scope, and the result is
                // handed to the internal overload.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                // Explicit interface implementations cannot be called by simple name, so this
                // binds to the class's own OpenCafeSession overload taking the user and the
                // resolved register.
                OpenCafeSession(user, cashRegisterSource);
                // This line is reached only on success. A call that throws leaves a Start line
                // with no matching End line, and its GUID identifies the failed call.
                if (hasTrace)
                {
                    Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({guid})");
                }
            }
        }

        /// <summary>
        /// Closes a cafe session using only the caller's credentials, with no cash register
        /// argument. It records the same metric name as the two-argument overload, so metrics do
        /// not tell the two overloads apart.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.close_cafe_session", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” ({guid})");
            }

            // Credentials are the only required argument of this overload.
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            // The same PaymentExecuting flag gates closing and opening, so a plugin licensed for
            // one is licensed for the other.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
            {
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Unlike the overload taking a register, nothing is resolved before the scope; user
            // resolution is the only lookup.
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                // Binds to the class's own one-argument CloseCafeSession overload that takes the
                // resolved user.
                CloseCafeSession(user);
                if (hasTrace)
                {
                    Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({guid})");
                }
            }
        }

        /// <summary>
        /// Closes the cafe session of a specific cash register. Validation, licensing and the
        /// extension-point rule match OpenCafeSession, including credentials being checked before
        /// the register.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.close_cafe_session", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({guid})");
            }

            // As in OpenCafeSession, a call with both arguments null reports "credentials".
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
            {
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The register is resolved outside the PreventDisposing scope, mirroring
            // OpenCafeSession.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                // Binds to the class's own two-argument CloseCafeSession overload, not to the
                // interface method.
                CloseCafeSession(user, cashRegisterSource);
                if (hasTrace)
                {
                    Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({guid})");
                }
            }
        }

        /// <summary>
        /// Returns a cash sum for the given cafe session. It takes no credentials, so no user is
        /// resolved; only the session argument is validated and converted.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_cafe_session_cash_sum", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with argument(s) cafeSession=\"{cafeSession?.Id}\" ({guid})");
            }

            // The session argument is the only required input; the Start line above has already
            // logged its Id, or an empty value if it is null.
            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }

            // This read-only query is still gated on the PaymentExecuting flag, like the session
            // operations.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
            {
                throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The plugin-facing session is converted before entering the scope; the converted
            // value is what the internal computation receives.
            var cafeSessionSource = GetCafeSessionSource(cafeSession);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                // Binds to the class's own overload taking the resolved session, and returns its
                // decimal result unchanged.
                var result = GetHostTerminalCafeSessionCashSum(cafeSessionSource);
                if (hasTrace)
                {
                    // The End line includes the decimal sum, so a traced call records both its
                    // input session Id and its result.
                    Log.Trace($"End method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Looks up the bill printer queue for a section, or with no section if the argument is
        /// null. Printer lookups check only the extension point; no license flag is tested and no
        /// argument is required.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_bill_printer", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method TryGetBillPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({guid})");
            }

            // Even without a license gate, lookups are refused from a service bound to a
            // notification extension point.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // A null section is passed through as null rather than rejected, so PrinterService
            // decides what a lookup without a section means.
            var sectionSource = (section != null) ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);
                // A new Projector is created for each call and maps the PrinterService result into
                // the IPrinterQueueRef handed back to the plugin.
                var result = new Data.Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
                if (hasTrace)
                {
                    // The projected result is written via its string form, so the log shows
                    // whatever that type's ToString produces.
                    Log.Trace($"End method TryGetBillPrinter from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Document-printer counterpart of TryGetBillPrinter. The section handling and
        /// checkIsConfigured pass-through are the same; only the PrinterService method differs.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_document_printer", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method TryGetDocumentPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({guid})");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // As in the bill lookup, a null section reaches PrinterService as null.
            var sectionSource = (section != null) ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", plugin.Name);
                // The projection step is identical to the bill lookup, so both return the same
                // IPrinterQueueRef shape.
                var result = new Data.Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
                if (hasTrace)
                {
                    Log.Trace($"End method TryGetDocumentPrinter from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Sticker-printer counterpart of TryGetBillPrinter, with the same optional section and the
        /// same extension-point rule.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_sticker_printer", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method TryGetStickerPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({guid})");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var sectionSource = (section != null) ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
                // Only the PrinterService method differs from the other section-based lookups.
                var result = new Data.Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
                if (hasTrace)
                {
                    Log.Trace($"End method TryGetStickerPrinter from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Looks up the receipt printer queue. It takes no section, so only checkIsConfigured is
        /// forwarded to PrinterService.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_receipt_cheque_printer", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with argument(s) checkIsConfigured=\"{checkIsConfigured}\" ({guid})");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
                // With no section to resolve, the flag goes straight to PrinterService and the
                // result is projected as in the other lookups.
                var result = new Data.Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
                if (hasTrace)
                {
                    Log.Trace($"End method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the report printer queue. It has neither a section nor a checkIsConfigured flag,
        /// so the call carries no arguments at all.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.get_report_printer", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method GetReportPrinter from plugin “{plugin.Name}” ({guid})");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
                // The PrinterService result is projected with a fresh Projector, as in every other
                // printer lookup here.
                var result = new Data.Projector().CreateFrom(PrinterService.GetReportPrinter());
                if (hasTrace)
                {
                    Log.Trace($"End method GetReportPrinter from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Dish-printer counterpart of TryGetBillPrinter, sharing its null-section and
        /// checkIsConfigured behaviour.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_dish_printer", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method TryGetDishPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({guid})");
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var sectionSource = (section != null) ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
                // Only the PrinterService method differs from the bill, document and sticker
                // lookups.
                var result = new Data.Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
                if (hasTrace)
                {
                    Log.Trace($"End method TryGetDishPrinter from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Prints a document on a printer queue previously handed to the plugin. This method checks
        /// neither a license flag nor the extension point, so it also runs on an operation service
        /// bound to a notification handler.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.print", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                // The document is interpolated whole rather than by Id, so the trace shows its
                // string form.
                Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" checkIsCompleted=\"{checkIsCompleted}\" ({guid})");
            }

            // The printer is checked before the document, so when both are null the exception
            // names "printer".
            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }

            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // The plugin-facing queue reference is mapped back to the internal queue before the
            // scope is entered.
            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // The boolean from PrinterService is returned as is; checkIsCompleted is forwarded
                // without interpretation here.
                var result = PrinterService.Print(printerSource, document, checkIsCompleted);
                if (hasTrace)
                {
                    Log.Trace($"End method Print from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Prints a document directly on a printing device rather than on a queue. It records the
        /// same metric name as the queue overload and, like it, has no license or extension-point
        /// gate.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.print", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" ({guid})");
            }

            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }

            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // Unlike the queue overload, nothing is converted first; the device object goes to
            // PrintOnPrintingDevice as received.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // PrintOnPrintingDevice is a member of this class, so the conversion for this
                // overload happens there.
                var result = PrintOnPrintingDevice(printer, document);
                if (hasTrace)
                {
                    Log.Trace($"End method Print from plugin “{plugin.Name}” with {result} ({guid})");
                }
                return result;
            }
        }

        /// <summary>
        /// Opens the cash drawer attached to a printer queue. Only the printer is validated; no
        /// license flag or extension point is checked.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            var hasTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = hasTrace ? Guid.NewGuid().ToString() : string.Empty;
            // Metrics
            BrarovoMetrics.RecordWithTags("brarovo.api.open_cash_drawer", new System.Collections.Generic.Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (hasTrace)
            {
                Log.Trace($"Start method OpenCashDrawer from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" ({guid})");
            }

            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }

            // The queue reference is resolved to the internal queue before the scope, matching the
            // queue-based Print overload.
            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
                // The call returns nothing, so the End line carries no result; an exception from
                // PrinterService skips it.
                PrinterService.OpenCashDrawer(printerSource);
                if (hasTrace)
                {
                    Log.Trace($"End method OpenCashDrawer from plugin “{plugin.Name}” ({guid})");
                }
            }
        }

        #endregion
    }
}
