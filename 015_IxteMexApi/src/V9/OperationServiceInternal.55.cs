/*
 * Exposes cashier, cafe-session, donation, deletion and printing operations to a plugin through
 * explicit implementations of IOperationServiceInternal, each wrapping a same-named internal
 * routine or a PrinterService call. Each method follows one fixed sequence: trace the arguments,
 * reject null for required arguments, then, where present, test the plugin's PaymentExecuting
 * license bit and the extensionPoint field. Next it converts public API objects into internal ones
 * with the Get...Source helpers, and only then enters a PreventDisposing scope to resolve
 * credentials and run the work. Results that are internal objects are turned back into API types
 * by a new Projector. The plugin and extensionPoint fields are shared by all methods and decide
 * which calls are permitted.
 */
extern alias IxteMexApiV9;
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Licensing;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Data;

namespace IxteMex.Api.V9 {
    /// <summary>
    /// Operation service internal.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region Public methods

        /// <summary>
        /// Reverses the processing of a payment item on an order. The flag allowing a non-fiscal
        /// return when a fiscal one cannot be made is passed straight to the internal routine. It
        /// is callable only from the default operation service: any extensionPoint other than None
        /// is refused.
        /// </summary>
        void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal) {
            // Credentials are left out of the trace message, while every other argument is written
            // through its ToString.
            Log.Trace($"Start method UnprocessPayment with argument(s) order={order} paymentItem={paymentItem} chequeAdditionalInfo={chequeAdditionalInfo} isReturnUnfiscalWhenCannotReturnFiscal={isReturnUnfiscalWhenCannotReturnFiscal} ");

            // Null checks run before the license and extension-point checks, so null credentials
            // fail with ArgumentNullException even for an unlicensed plugin; credentials is tested
            // first, then order, then paymentItem.
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (paymentItem == null) {
                throw new ArgumentNullException(nameof(paymentItem));
            }

            // License gate: AllowedOperations is a flag set, and the AND isolates the
            // PaymentExecuting bit. For example, if the plugin holds only other flags the result
            // is zero and LicenseRestrictionException is thrown before any order lookup.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
                throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The public order is mapped to its internal counterpart outside the PreventDisposing
            // scope, so a failure here happens before that scope is entered.
            var internalOrder = GetOrderSource(order);

            // The scope returned by PreventDisposing wraps user resolution and the internal call;
            // the using statement disposes it both on normal exit and when either step throws.
            using (PreventDisposing()) {
                // Credentials are resolved to an internal user inside the scope, only after all
                // argument, license and extension-point checks have passed.
                var internalCredentials = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
                // Delegates to the internal overload with the converted order but the caller's
                // original paymentItem, which is not mapped through a Get...Source helper.
                UnprocessPayment(internalCredentials, internalOrder, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
                // Reached only when the internal call returns without throwing; an exception skips
                // this end trace.
                Log.Trace("End method UnprocessPayment");
            }
        }

        /// <summary>
        /// Adds a donation payment item to an order and returns it projected as an API
        /// IPaymentItem. additionalData and guest are not null-checked and are forwarded unchanged,
        /// and donationSum is not range-checked here.
        /// </summary>
        IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest) {
            Log.Trace($"Start method AddDonation with argument(s) order={order} donationType={donationType} paymentType={paymentType} additionalData={additionalData} isProcessed={isProcessed} donationSum={donationSum} guest={guest} ");

            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (donationType == null) {
                throw new ArgumentNullException(nameof(donationType));
            }

            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
                throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
            }

            // Unlike most methods here, AddDonation is also allowed from a handler whose
            // extensionPoint includes the ProcessPayment flag. For example, extensionPoint equal
            // to ProcessPayment gives a nonzero AND and passes; any other non-None value without
            // that bit throws, naming the value in the message.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ProcessPayment) == 0) {
                throw new InvalidOperationException($"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // All three API objects are converted before the scope is entered, in the order order,
            // donation type, payment type.
            var internalOrder = GetOrderSource(order);
            var internalDonationType = GetDonationTypeSource(donationType);
            var internalPaymentType = GetPaymentTypeSource(paymentType);

            using (PreventDisposing()) {
                var internalCredentials = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // The internal result is projected back with internalOrder passed in as well, so
                // the returned item is built against the converted order.
                var result = new Projector().CreateFrom(AddDonation(internalCredentials, internalOrder, internalDonationType, internalPaymentType, additionalData, isProcessed, donationSum, guest), internalOrder);
                Log.Trace($"End method AddDonation with {result}");
                return result;
            }
        }

        /// <summary>
        /// Removes a donation payment item from an order. Like UnprocessPayment, it passes
        /// paymentItem through unconverted and is refused for any extensionPoint other than None.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials) {
            Log.Trace($"Start method DeleteDonation with argument(s) order={order} paymentItem={paymentItem} ");

            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (paymentItem == null) {
                throw new ArgumentNullException(nameof(paymentItem));
            }

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
                throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var internalOrder = GetOrderSource(order);

            using (PreventDisposing()) {
                var internalCredentials = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                DeleteDonation(internalCredentials, internalOrder, paymentItem);
                Log.Trace("End method DeleteDonation");
            }
        }

        /// <summary>
        /// Deletes an order and hides its items from OLAP. No license check is made here, so a
        /// plugin without PaymentExecuting can still call it; only null arguments and a non-None
        /// extensionPoint are refused.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials) {
            Log.Trace($"Start method DeleteOrderAndHideItemsFromOlap with argument(s) order={order} ");

            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var internalOrder = GetOrderSource(order);

            using (PreventDisposing()) {
                var internalCredentials = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                DeleteOrderAndHideItemsFromOlap(internalCredentials, internalOrder);
                Log.Trace("End method DeleteOrderAndHideItemsFromOlap");
            }
        }

        /// <summary>
        /// Cancels a delivery order with the given cancel cause and hides its items from OLAP. Like
        /// DeleteOrderAndHideItemsFromOlap, it has no license check.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials) {
            Log.Trace($"Start method CancelNewDeliveryAndHideItemsFromOlap with argument(s) delivery={delivery} cancelCause={cancelCause} ");

            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (delivery == null) {
                throw new ArgumentNullException(nameof(delivery));
            }

            if (cancelCause == null) {
                throw new ArgumentNullException(nameof(cancelCause));
            }

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Both delivery and cancel cause are converted to internal objects before the scope; a
            // conversion failure for either leaves the scope unentered.
            var internalDelivery = GetDeliveryOrderSource(delivery);
            var internalCancelCause = GetDeliveryCancelCauseSource(cancelCause);

            using (PreventDisposing()) {
                var internalCredentials = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                CancelNewDeliveryAndHideItemsFromOlap(internalCredentials, internalDelivery, internalCancelCause);
                Log.Trace("End method CancelNewDeliveryAndHideItemsFromOlap");
            }
        }

        /// <summary>
        /// Opens a cafe session on behalf of the resolved user. The three guards run in a fixed
        /// order: null credentials, then the PaymentExecuting license bit, then the extension
        /// point.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials) {
            Log.Trace("Start method OpenCafeSession");

            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing()) {
                var internalCredentials = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                // The internal call runs only after the credentials have become the internal user;
                // the end trace is written only if it returns normally.
                OpenCafeSession(internalCredentials);
                Log.Trace("End method OpenCafeSession");
            }
        }

        /// <summary>
        /// Counterpart of OpenCafeSession with identical guards; only the delegated internal call
        /// differs.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials) {
            Log.Trace("Start method CloseCafeSession");

            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing()) {
                var internalCredentials = GetUser(credentials);
                
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                CloseCafeSession(internalCredentials);
                Log.Trace("End method CloseCafeSession");
            }
        }

        /// <summary>
        /// Returns the host terminal's cash sum for a cafe session. It takes no credentials, so
        /// GetUser is never called and the scope holds only the query.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession) {
            Log.Trace($"Start method GetHostTerminalCafeSessionCashSum with argument(s) cafeSession={cafeSession} ");

            if (cafeSession == null) {
                throw new ArgumentNullException(nameof(cafeSession));
            }

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
                throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
            }

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var internalCafeSession = GetCafeSessionSource(cafeSession);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                // The decimal is returned exactly as the internal routine produces it, with no
                // projection, since it is a plain value.
                var result = GetHostTerminalCafeSessionCashSum(internalCafeSession);
                Log.Trace($"End method GetHostTerminalCafeSessionCashSum with {result}");
                return result;
            }
        }

        /// <summary>
        /// Looks up the bill printer for a section and returns it as an API printer reference. A
        /// null section is allowed and is passed on as null rather than rejected, and
        /// checkIsConfigured is forwarded unchanged to PrinterService.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured) {
            Log.Trace($"Start method TryGetBillPrinter with argument(s) section={section} checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Conversion is skipped for null, since only a non-null section has an internal
            // counterpart to look up.
            var internalSection = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);
                // The PrinterService result is converted to IPrinterQueueRef by a new Projector
                // instance before it is logged and returned.
                var result = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(internalSection, checkIsConfigured));
                Log.Trace($"End method TryGetBillPrinter with {result}");
                return result;
            }
        }

        /// <summary>
        /// Same pattern as TryGetBillPrinter, asking PrinterService for the document printer of the
        /// optional section.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured) {
            Log.Trace($"Start method TryGetDocumentPrinter with argument(s) section={section} checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var internalSection = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(internalSection, checkIsConfigured));
                Log.Trace($"End method TryGetDocumentPrinter with {result}");
                return result;
            }
        }

        /// <summary>
        /// Same pattern again, for the sticker printer of the optional section.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured) {
            Log.Trace($"Start method TryGetStickerPrinter with argument(s) section={section} checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var internalSection = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(internalSection, checkIsConfigured));
                Log.Trace($"End method TryGetStickerPrinter with {result}");
                return result;
            }
        }

        /// <summary>
        /// Receipt cheque printer lookup takes no section, so there is no conversion step before
        /// the scope.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured) {
            Log.Trace($"Start method TryGetReceiptChequePrinter with argument(s) checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
                Log.Trace($"End method TryGetReceiptChequePrinter with {result}");
                return result;
            }
        }

        /// <summary>
        /// Report printer lookup has neither a section nor a checkIsConfigured flag, and only the
        /// extension point is checked before PrinterService is asked.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter() {
            Log.Trace("Start method GetReportPrinter");

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.GetReportPrinter());
                Log.Trace($"End method GetReportPrinter with {result}");
                return result;
            }
        }

        /// <summary>
        /// Dish printer lookup for the optional section, following the TryGetBillPrinter pattern.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured) {
            Log.Trace($"Start method TryGetDishPrinter with argument(s) section={section} checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var internalSection = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(internalSection, checkIsConfigured));
                Log.Trace($"End method TryGetDishPrinter with {result}");
                return result;
            }
        }

        /// <summary>
        /// Prints a document on a queue reference and returns PrinterService's bool result. No
        /// license or extension-point check is made, so it can be called from notification handlers
        /// as well.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted) {
            Log.Trace($"Start method Print with argument(s) printer={printer} document={document} checkIsCompleted={checkIsCompleted} ");
            
            if (printer == null) {
                throw new ArgumentNullException(nameof(printer));
            }

            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }

            // The API reference is converted back to the internal queue before the scope, so
            // PrinterService receives its own type.
            var internalPrinting = GetPrinterQueueRefSource(printer);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // checkIsCompleted is forwarded unchanged, and the bool comes straight from
                // PrinterService.
                var result = PrinterService.Print(internalPrinting, document, checkIsCompleted);
                Log.Trace($"End method Print with {result}");
                return result;
            }
        }

        /// <summary>
        /// Overload that prints on a printing device described by IPrintingDeviceInfo. Unlike the
        /// queue overload, printer is handed to PrintOnPrintingDevice as given, without a
        /// Get...Source conversion.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document) {
            Log.Trace($"Start method Print with argument(s) printer={printer} document={document} ");

            if (printer == null) {
                throw new ArgumentNullException(nameof(printer));
            }

            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // PrintOnPrintingDevice is a member of this class rather than a PrinterService
                // call, and its bool is returned as is.
                var result = PrintOnPrintingDevice(printer, document);
                Log.Trace($"End method Print with {result}");
                return result;
            }
        }

        /// <summary>
        /// Opens the cash drawer through a printer queue. Only null is rejected; there is no
        /// license or extension-point check.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer) {
            Log.Trace($"Start method OpenCashDrawer with argument(s) printer={printer} ");

            if (printer == null) {
                throw new ArgumentNullException(nameof(printer));
            }

            var internalPrinting = GetPrinterQueueRefSource(printer);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
                PrinterService.OpenCashDrawer(internalPrinting);
                Log.Trace("End method OpenCashDrawer");
            }
        }

        /// <summary>
        /// Builds receipt markup for a cheque task. All three arguments are required and are passed
        /// to the internal GetReceiptMarkup without conversion; the returned Document is not
        /// projected.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister) {
            Log.Trace($"Start method GetReceiptMarkup with argument(s) chequeTask={chequeTask} chequeExtensions={chequeExtensions} cashRegister={cashRegister} ");

            if (chequeTask == null) {
                throw new ArgumentNullException(nameof(chequeTask));
            }

            if (chequeExtensions == null) {
                throw new ArgumentNullException(nameof(chequeExtensions));
            }

            if (cashRegister == null) {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                var result = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
                Log.Trace($"End method GetReceiptMarkup with {result}");
                return result;
            }
        }

        /// <summary>
        /// Formats document markup for a printing device and returns the formatted Document. Only
        /// the markup is required; a null printingDeviceInfo is passed on as null.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup) {
            Log.Trace($"Start method FormatDocumentOnPrintingDevice with argument(s) printingDeviceInfo={printingDeviceInfo} documentMarkup={documentMarkup} ");

            if (documentMarkup == null) {
                throw new ArgumentNullException(nameof(documentMarkup));
            }

            // The variable is named for a cash register but holds the converted printing device
            // info; null stays null.
            var cashRegisterInfo = printingDeviceInfo != null
                ? GetPrintingDeviceInfoSource(printingDeviceInfo)
                : null;

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);

                // PrinterService does the formatting inside the scope, and its Document is
                // returned unchanged.
                var xRoot = PrinterService.FormatDocumentOnPrintingDevice(cashRegisterInfo, documentMarkup);
                Log.Trace($"End method FormatDocumentOnPrintingDevice with {xRoot}");
                return xRoot;
            }
        }

        /// <summary>
        /// Builds report markup from a report identifier, optionally for a cash register. reportId
        /// is only checked for null; its value is not otherwise validated here.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister) {
            Log.Trace($"Start method GetReportMarkupById with argument(s) reportId={reportId} cashRegister={cashRegister} ");

            if (reportId == null) {
                throw new ArgumentNullException(nameof(reportId));
            }

            // A null cashRegister is kept null rather than converted, mirroring the optional
            // section of the printer getters.
            var internalCashRegister = cashRegister != null
                ? GetCashRegisterInfoSource(cashRegister)
                : null;

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);

                var xRoot = GetReportMarkupById(reportId, internalCashRegister);
                Log.Trace($"End method GetReportMarkupById with {xRoot}");
                return xRoot;
            }
        }
        #endregion
    }
}
