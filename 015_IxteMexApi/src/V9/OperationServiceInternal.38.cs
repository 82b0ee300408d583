/*
 * Exposes the V9 operation-service calls to plugins as explicit interface members, each a thin
 * wrapper around an internal operation or PrinterService. Every method first records a telemetry
 * event tagged with the API version and the plugin's name and version. When trace logging is on,
 * it writes start and end lines that share a per-call GUID. It then checks its arguments and, for
 * the cafe-session calls, the plugin's PlannedSession license flag. All calls except the two Print
 * overloads are refused when this service instance has a non-None extensionPoint. The remaining
 * work converts API objects to internal sources and runs the call inside a PreventDisposing scope;
 * printer lookups are converted back to V9 types with a fresh Projector.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using log4net;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Attributes;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V9.Data;
using ApiExceptions = IxteMexApiV9::IxteMex.Api.Exceptions;
using Api = IxteMex.Api;
using Telemetry = Brarovo.Telemetry.BrarovoMetrics;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Deletes the given order on behalf of the user identified by credentials. It delegates to
        /// the class's two-argument overload, which takes the resolved user and order source; that
        /// call cannot recurse into this explicit interface member.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            // The trace level is read once so the start and end lines are both written or both
            // skipped, even if the level changes mid-call.
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID ties a call's start and end trace lines together and is only generated when
            // it will be printed; otherwise the empty string is never used.
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry is recorded before any validation, so calls that later throw for null
            // arguments, the wrong service or a missing license are still counted.
            Telemetry.RecordWithTags("brarovo.api.delete_order_and_hide_items_from_olap", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            // order?.Id keeps the trace line itself from throwing on a null order; the null check
            // follows and produces the intended ArgumentNullException.
            if (logEnabled)
                Log.Trace($"Start method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({uid})");

            // Credentials are checked before order, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Only the default operation service, whose extensionPoint is None, may run this call;
            // an instance with any other extension point throws before any conversion or user
            // lookup.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The order is converted to its internal source outside the PreventDisposing scope,
            // while the user is resolved inside it.
            var orderSource = GetOrderSource(order);
            // The using block releases the PreventDisposing scope when the block exits, whether
            // the user lookup or the operation returns or throws.
            using(PreventDisposing())
            {
                // The credentials are turned into a user only after all argument, service and
                // conversion steps have passed.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                // Resolves to the class's overload taking the user and order sources, not to this
                // explicit interface implementation.
                DeleteOrderAndHideItemsFromOlap(userSource, orderSource);
                // The end trace is reached only on success; a start line whose GUID has no
                // matching end line marks a call that threw.
                if (logEnabled)
                    Log.Trace($"End method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” ({uid})");
            }
        }

        /// <summary>
        /// Cancels a delivery with the given cause on behalf of the credentials' user, following
        /// the same sequence as the order deletion above but with three required arguments.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.cancel_new_delivery_and_hide_items_from_olap", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" ({uid})");

            // Nulls are checked in the order credentials, delivery, cancelCause; the first null
            // one found is the one named in the exception.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            if (cancelCause == null)
                throw new ArgumentNullException(nameof(cancelCause));

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // Both the delivery and the cancel cause are converted to internal sources before
            // entering the scope, so a conversion failure for either happens before the user is
            // resolved.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            using(PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                // Passes the user first and then the two converted sources to the class's
                // three-argument overload.
                CancelNewDeliveryAndHideItemsFromOlap(userSource, deliverySource, cancelCauseSource);
                if (logEnabled)
                    Log.Trace($"End method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” ({uid})");
            }
        }

        /// <summary>
        /// Opens a cafe session for the user identified by credentials, gated by the plugin's
        /// PlannedSession license flag.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.open_cafe_session", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” ({uid})");

            // The credentials null check runs before the license check, so an unlicensed plugin
            // passing null gets ArgumentNullException, not a license error.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // Bitwise AND isolates the PlannedSession flag: if the plugin's AllowedOperations
            // holds other flags but not PlannedSession, the result equals None and the call is
            // refused.
            if ((plugin.AllowedOperations & AllowedOperations.PlannedSession) == AllowedOperations.None)
                throw new ApiExceptions.LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");

            // The license check comes before the extension-point check, so an unlicensed plugin
            // calling through a notification handler's service gets the license exception first.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using(PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                // No API object needs converting here, so only the resolved user is handed to the
                // class's one-argument overload.
                OpenCafeSession(userSource);
                if (logEnabled)
                    Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({uid})");
            }
        }

        /// <summary>
        /// Closes the cafe session for the credentials' user; it uses the same argument, license
        /// and extension-point checks, in the same order, as OpenCafeSession.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.close_cafe_session", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” ({uid})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // The close call is gated by the same PlannedSession flag as opening, so a plugin
            // licensed to open a session is also allowed to close it.
            if ((plugin.AllowedOperations & AllowedOperations.PlannedSession) == AllowedOperations.None)
                throw new ApiExceptions.LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using(PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                CloseCafeSession(userSource);
                if (logEnabled)
                    Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({uid})");
            }
        }

        /// <summary>
        /// Returns the cash sum for the given cafe session. It takes no credentials, so no user is
        /// resolved, but it still needs the PlannedSession license and the default service.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(IxteMexApiV9::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.get_host_terminal_cafe_session_cash_sum", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with argument(s) cafeSession=\"{cafeSession?.Id}\" ({uid})");

            // cafeSession is the only argument, so its null check is the only one and runs before
            // the license check.
            if (cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));

            if ((plugin.AllowedOperations & AllowedOperations.PlannedSession) == AllowedOperations.None)
                throw new ApiExceptions.LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The cafe session is converted to an internal source before the scope is entered; the
            // scope then covers only the sum lookup.
            var cafeSessionSource = GetCafeSessionSource(cafeSession);
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                // The sum is computed inside the scope and returned from within the using block,
                // so the scope is released after the value is obtained and before the caller
                // receives it.
                var sum = GetHostTerminalCafeSessionCashSum(cafeSessionSource);
                if (logEnabled)
                    Log.Trace($"End method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with {sum} ({uid})");
                return sum;
            }
        }

        /// <summary>
        /// Looks up the bill printer for a section through PrinterService and returns it as a V9
        /// printer reference; neither argument is checked and no user is resolved.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.try_get_bill_printer", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method TryGetBillPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({uid})");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // A null section is passed through as a null source rather than rejected;
            // GetRestaurantSectionSource is only called for a non-null section.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);
                // PrinterService's internal result is converted to the V9 interface type by a new
                // Projector created for this call.
                var result = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
                if (logEnabled)
                    Log.Trace($"End method TryGetBillPrinter from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Same sequence as TryGetBillPrinter but delegating to
        /// PrinterService.TryGetDocumentPrinter, with the same pass-through of a null section.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.try_get_document_printer", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method TryGetDocumentPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({uid})");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", plugin.Name);
                // The checkIsConfigured flag is forwarded unchanged; this wrapper applies no
                // configuration check of its own.
                var result = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
                if (logEnabled)
                    Log.Trace($"End method TryGetDocumentPrinter from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Same sequence as TryGetBillPrinter but delegating to
        /// PrinterService.TryGetStickerPrinter.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.try_get_sticker_printer", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method TryGetStickerPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({uid})");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
                // The section source, null when no section was given, and the flag go to
                // PrinterService; the result is projected to the V9 type.
                var result = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
                if (logEnabled)
                    Log.Trace($"End method TryGetStickerPrinter from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Returns the receipt cheque printer; unlike the section-based lookups it takes only
        /// checkIsConfigured, so nothing needs converting before the scope.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.try_get_receipt_cheque_printer", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with argument(s) checkIsConfigured=\"{checkIsConfigured}\" ({uid})");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
                // The flag is forwarded as is and PrinterService's result is projected to the V9
                // printer reference type.
                var result = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
                if (logEnabled)
                    Log.Trace($"End method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Returns the report printer with no arguments; its only guard is the extension-point
        /// check.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.get_report_printer", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method GetReportPrinter from plugin “{plugin.Name}” ({uid})");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
                // The PrinterService result is projected to the V9 type, the same way the other
                // printer lookups do it.
                var result = new Projector().CreateFrom(PrinterService.GetReportPrinter());
                if (logEnabled)
                    Log.Trace($"End method GetReportPrinter from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Same sequence as TryGetBillPrinter but delegating to PrinterService.TryGetDishPrinter.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.try_get_dish_printer", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method TryGetDishPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({uid})");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
                // A null section reaches PrinterService as a null source, as in the other
                // section-based lookups.
                var result = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
                if (logEnabled)
                    Log.Trace($"End method TryGetDishPrinter from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Prints a document on a printer queue reference and returns PrinterService's boolean
        /// result. This overload has no extension-point check, so it also runs on a notification
        /// handler's service. It shares the "brarovo.api.print" telemetry event with the device
        /// overload below, so both overloads are counted under one name.
        /// </summary>
        bool IOperationServiceInternal.Print(IxteMexApiV9::IxteMex.Api.Data.Print.IPrinterQueueRef printer, IxteMexApiV9::IxteMex.Api.Data.Print.Document document, bool checkIsCompleted)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.print", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            // The document is traced through its own string form, while the printer is traced by
            // Id.
            if (logEnabled)
                Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" checkIsCompleted=\"{checkIsCompleted}\" ({uid})");

            // The printer is checked before the document; both must be non-null.
            if (printer == null)
                throw new ArgumentNullException(nameof(printer));

            if (document == null)
                throw new ArgumentNullException(nameof(document));

            // Only the printer reference needs converting to an internal source; the document goes
            // to PrinterService as received.
            var printerSource = GetPrinterQueueRefSource(printer);
            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // checkIsCompleted is forwarded unchanged, and the bool from PrinterService is the
                // method's return value.
                var result = PrinterService.Print(printerSource, document, checkIsCompleted);
                if (logEnabled)
                    Log.Trace($"End method Print from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Prints a document on a printing device described by IPrintingDeviceInfo. Like the other
        /// Print overload, it skips the extension-point check, needs no license and resolves no
        /// user.
        /// </summary>
        bool IOperationServiceInternal.Print(IxteMexApiV9::IxteMex.Api.Data.Device.IPrintingDeviceInfo printer, IxteMexApiV9::IxteMex.Api.Data.Print.Document document)
        {
            var logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.RecordWithTags("brarovo.api.print", new Dictionary<string, object> {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version } }
            );

            if (logEnabled)
                Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" ({uid})");

            // The printer is checked before the document; both must be non-null.
            if (printer == null)
                throw new ArgumentNullException(nameof(printer));

            if (document == null)
                throw new ArgumentNullException(nameof(document));

            using(PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // The device info is handed to PrintOnPrintingDevice without being converted to an
                // internal source, unlike the queue-reference overload.
                var result = PrintOnPrintingDevice(printer, document);
                if (logEnabled)
                    Log.Trace($"End method Print from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }
    }
}
