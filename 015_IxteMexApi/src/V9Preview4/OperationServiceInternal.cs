/*
 * Exposes order, donation, delivery, cafe-session, printer and document operations to a plugin
 * through explicit IOperationServiceInternal members, each a thin guarded wrapper around a
 * same-named internal method or PrinterService. A typical call runs in a fixed order: it writes a
 * trace line with the arguments, rejects null required arguments, checks the PaymentExecuting
 * licence bit on plugin.AllowedOperations, and checks the extensionPoint field. It then maps the
 * incoming API objects to internal objects with the Get*Source helpers. Only after that does it
 * enter a PreventDisposing scope, where it resolves the user from the credentials and delegates.
 * Results that cross back to the plugin are wrapped by a fresh Projector, except plain bool,
 * decimal and Document values, which are returned directly. Which of these guards applies varies
 * from member to member, so each one's checks must be read on its own.
 */
using System;
using Brarovo.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview4.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Licensing;

namespace IxteMex.Api.V9Preview4
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Checks arguments in a fixed order: credentials, then order, then paymentItem, then the
        /// licence, then the extension point. A call that has null credentials and also comes from
        /// a notification handler therefore fails with ArgumentNullException, not
        /// InvalidOperationException. Only order is mapped to an internal object; paymentItem
        /// reaches the internal overload exactly as the plugin passed it.
        /// </summary>
        void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            // The trace is written before any validation, so a call that later throws still leaves
            // its arguments in the log; String.Format renders a null argument as empty text.
            // Credentials are not part of the message.
            Log.Trace(
                String.Format(
                    "Start method UnprocessPayment with argument(s) " +
                    "order={0} paymentItem={1} chequeAdditionalInfo={2} isReturnUnfiscalWhenCannotReturnFiscal={3} ",
                    order, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException("paymentItem");
            }
            // The licence test is a bitwise AND, so it passes whenever the PaymentExecuting bit is
            // set, whatever other flags are present. For example, if AllowedOperations holds only
            // some other flag, the AND gives 0 and the call throws LicenseRestrictionException
            // before the order is touched.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException(
                    "Method “UnprocessPayment” isn't licensed.");
            }
            // Any value other than None rejects the call, so only an operation service created
            // with no extension point can unprocess a payment. Handler-bound services are refused
            // outright.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service."));
            }

            // Mapping happens before the PreventDisposing scope opens, so if GetOrderSource throws
            // for an unusable order, no scope is entered and no user is resolved.
            var orderSource = GetOrderSource(order);

            // The scope returned by PreventDisposing is disposed when the block exits, including
            // when GetUser or the delegated operation throws.
            using (PreventDisposing())
            {
                // The user is resolved from the credentials on every call, inside the scope, and
                // is not kept between calls.
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
                // This calls the internal overload of the same name, which is told apart from the
                // interface member by its parameter list starting with IUser. It receives the
                // resolved user and the mapped order.
                UnprocessPayment(userSource, orderSource, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
                // This end trace is written only on success; an exception from the delegated call
                // skips it and propagates to the plugin.
                Log.Trace("End method UnprocessPayment");
            }
        }

        /// <summary>
        /// Requires order, donationType and paymentType, which are mapped before the scope opens.
        /// additionalData and guest are optional and are passed through unchecked and unmapped, as
        /// are isProcessed and donationSum. The result is projected back to an IPaymentItem using
        /// the mapped order as context.
        /// </summary>
        IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest)
        {
            Log.Trace(
                String.Format(
                    "Start method AddDonation with argument(s) " +
                    "order={0} donationType={1} paymentType={2} additionalData={3} isProcessed={4} donationSum={5} guest={6} ",
                    order, donationType, paymentType, additionalData, isProcessed, donationSum, guest));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (donationType == null)
            {
                throw new ArgumentNullException("donationType");
            }
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException(
                    "Method “AddDonation” isn't licensed.");
            }
            // Unlike the other members, AddDonation accepts handler-bound services whose extension
            // point includes the ProcessPayment bit. Traced cases: None passes the first test; a
            // value that contains ProcessPayment makes the AND non-zero and passes; a value made
            // only of other flags gives 0 and throws, with the extension point formatted into the
            // message.
            if ((extensionPoint != ExtensionPoints.None) && ((extensionPoint & ExtensionPoints.ProcessPayment) == 0))
            {
                throw new InvalidOperationException(string.Format(
                    "Method “AddDonation” cannot be called using operation service of {0} event handler.",
                    extensionPoint));
            }

            // The three mappings run in this order, so when several inputs are unusable, the
            // order's mapping failure is the one reported.
            var orderSource = GetOrderSource(order);
            var donationTypeSource = GetDonationTypeSource(donationType);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // A new Projector is created for each call. It converts the internal payment item
                // into the API shape, taking orderSource as a second argument, and the trace then
                // logs that projected value.
                var result = new Projector().CreateFrom(AddDonation(userSource, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum, guest), orderSource);
                Log.Trace("End method AddDonation with " + result);
                return result;
            }
        }

        /// <summary>
        /// Uses the same guard sequence as UnprocessPayment: three null checks, the
        /// PaymentExecuting licence bit, and the default operation service only. paymentItem is
        /// forwarded without mapping.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials)
        {
            Log.Trace(
                String.Format(
                    "Start method DeleteDonation with argument(s) " +
                    "order={0} paymentItem={1} ",
                    order, paymentItem));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException("paymentItem");
            }
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException(
                    "Method “DeleteDonation” isn't licensed.");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service."));
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                DeleteDonation(userSource, orderSource, paymentItem);
                Log.Trace("End method DeleteDonation");
            }
        }

        /// <summary>
        /// Unlike the payment members, this has no licence check; only the null checks and the
        /// extension-point check stand before the delete.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
        {
            Log.Trace(
                String.Format(
                    "Start method DeleteOrderAndHideItemsFromOlap with argument(s) " +
                    "order={0} ",
                    order));

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service."));
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                DeleteOrderAndHideItemsFromOlap(userSource, orderSource);
                Log.Trace("End method DeleteOrderAndHideItemsFromOlap");
            }
        }

        /// <summary>
        /// Both the delivery and the cancel cause are required and are mapped to internal objects
        /// before the scope. The delivery is mapped first, so its failure is reported ahead of the
        /// cancel cause's.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials)
        {
            Log.Trace(
                String.Format(
                    "Start method CancelNewDeliveryAndHideItemsFromOlap with argument(s) " +
                    "delivery={0} cancelCause={1} ",
                    delivery, cancelCause));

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
                    "Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service."));
            }

            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

            using (PreventDisposing())
            {
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                CancelNewDeliveryAndHideItemsFromOlap(userSource, deliverySource, cancelCauseSource);
                Log.Trace("End method CancelNewDeliveryAndHideItemsFromOlap");
            }
        }

        /// <summary>
        /// Takes only credentials, yet still requires the PaymentExecuting licence bit and the
        /// default operation service before it resolves the user and opens the session.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            Log.Trace("Start method OpenCafeSession");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException(
                    "Method “OpenCafeSession” isn't licensed.");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service."));
            }

            using (PreventDisposing())
            {
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                OpenCafeSession(userSource);
                Log.Trace("End method OpenCafeSession");
            }
        }

        /// <summary>
        /// Mirrors OpenCafeSession: the same credential, licence and extension-point checks, then
        /// the user is resolved inside the scope and the close is delegated.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            Log.Trace("Start method CloseCafeSession");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException(
                    "Method “CloseCafeSession” isn't licensed.");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service."));
            }

            using (PreventDisposing())
            {
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                CloseCafeSession(userSource);
                Log.Trace("End method CloseCafeSession");
            }
        }

        /// <summary>
        /// Needs no credentials, so GetUser is never called here. The session is mapped before the
        /// scope, and the decimal from the internal overload is returned as is, with no projection.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            Log.Trace(
                String.Format(
                    "Start method GetHostTerminalCafeSessionCashSum with argument(s) " +
                    "cafeSession={0} ",
                    cafeSession));

            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
            {
                throw new LicenseRestrictionException(
                    "Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service."));
            }

            var cafeSessionSource = GetCafeSessionSource(cafeSession);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                var result = GetHostTerminalCafeSessionCashSum(cafeSessionSource);
                Log.Trace("End method GetHostTerminalCafeSessionCashSum with " + result);
                return result;
            }
        }

        /// <summary>
        /// The section is optional and nothing here is licence-gated. Only the extension point is
        /// checked, and the PrinterService result is wrapped by a new Projector before it is
        /// returned.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            Log.Trace(
                String.Format(
                    "Start method TryGetBillPrinter with argument(s) " +
                    "section={0} checkIsConfigured={1} ",
                    section, checkIsConfigured));

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            // A null section stays null and reaches PrinterService unmapped;
            // GetRestaurantSectionSource runs only for a non-null section.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
                Log.Trace("End method TryGetBillPrinter with " + result);
                return result;
            }
        }

        /// <summary>
        /// Same shape as TryGetBillPrinter: an optional section mapped only when present,
        /// checkIsConfigured forwarded, and the result projected.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            Log.Trace(
                String.Format(
                    "Start method TryGetDocumentPrinter with argument(s) " +
                    "section={0} checkIsConfigured={1} ",
                    section, checkIsConfigured));

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
                Log.Trace("End method TryGetDocumentPrinter with " + result);
                return result;
            }
        }

        /// <summary>
        /// Same shape as TryGetBillPrinter, delegating to PrinterService.TryGetStickerPrinter.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            Log.Trace(
                String.Format(
                    "Start method TryGetStickerPrinter with argument(s) " +
                    "section={0} checkIsConfigured={1} ",
                    section, checkIsConfigured));

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
                Log.Trace("End method TryGetStickerPrinter with " + result);
                return result;
            }
        }

        /// <summary>
        /// Has no section parameter, so nothing is mapped; only checkIsConfigured is forwarded to
        /// PrinterService.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            Log.Trace(
                String.Format(
                    "Start method TryGetReceiptChequePrinter with argument(s) " +
                    "checkIsConfigured={0} ",
                    checkIsConfigured));

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
                Log.Trace("End method TryGetReceiptChequePrinter with " + result);
                return result;
            }
        }

        /// <summary>
        /// Takes no arguments and has no Try prefix or checkIsConfigured flag. It only checks the
        /// extension point before projecting the PrinterService result.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            Log.Trace("Start method GetReportPrinter");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.GetReportPrinter());
                Log.Trace("End method GetReportPrinter with " + result);
                return result;
            }
        }

        /// <summary>
        /// Same shape as TryGetBillPrinter, delegating to PrinterService.TryGetDishPrinter with the
        /// optional section.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            Log.Trace(
                String.Format(
                    "Start method TryGetDishPrinter with argument(s) " +
                    "section={0} checkIsConfigured={1} ",
                    section, checkIsConfigured));

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service."));
            }

            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
                var result = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
                Log.Trace("End method TryGetDishPrinter with " + result);
                return result;
            }
        }

        /// <summary>
        /// Has neither a licence nor an extension-point check, so a service bound to a notification
        /// handler may still print. The printer reference is mapped before the scope, and the bool
        /// from PrinterService is returned unprojected.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            Log.Trace(
                String.Format(
                    "Start method Print with argument(s) " +
                    "printer={0} document={1} checkIsCompleted={2} ",
                    printer, document, checkIsCompleted));

            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                var result = PrinterService.Print(printerSource, document, checkIsCompleted);
                Log.Trace("End method Print with " + result);
                return result;
            }
        }

        /// <summary>
        /// This overload passes the device info to PrintOnPrintingDevice unmapped, unlike the
        /// queue-reference overload, which maps its printer first. Both printer and document are
        /// required.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            Log.Trace(
                String.Format(
                    "Start method Print with argument(s) " +
                    "printer={0} document={1} ",
                    printer, document));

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
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                var result = PrintOnPrintingDevice(printer, document);
                Log.Trace("End method Print with " + result);
                return result;
            }
        }

        /// <summary>
        /// Only the printer is checked. It is mapped to an internal queue reference before the
        /// scope, and no user is resolved because the operation takes no credentials.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            Log.Trace(
                String.Format(
                    "Start method OpenCashDrawer with argument(s) " +
                    "printer={0} ",
                    printer));

            if (printer == null)
            {
                throw new ArgumentNullException("printer");
            }

            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
                PrinterService.OpenCashDrawer(printerSource);
                Log.Trace("End method OpenCashDrawer");
            }
        }

        /// <summary>
        /// All three arguments are required and are forwarded as they are, without Get*Source
        /// mapping. The Document from the internal overload is returned directly.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            Log.Trace(
                String.Format(
                    "Start method GetReceiptMarkup with argument(s) " +
                    "chequeTask={0} chequeExtensions={1} cashRegister={2} ",
                    chequeTask, chequeExtensions, cashRegister));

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
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                var result = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
                Log.Trace("End method GetReceiptMarkup with " + result);
                return result;
            }
        }

        /// <summary>
        /// Only the markup is required. The device info is optional and is mapped only when
        /// present, so a null is forwarded as null to
        /// PrinterService.FormatDocumentOnPrintingDevice.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            Log.Trace(
                String.Format(
                    "Start method FormatDocumentOnPrintingDevice with argument(s) " +
                    "printingDeviceInfo={0} documentMarkup={1} ",
                    printingDeviceInfo, documentMarkup));

            if (documentMarkup == null)
            {
                throw new ArgumentNullException("documentMarkup");
            }
            var printingDeviceInfoSource = (printingDeviceInfo != null) ? GetPrintingDeviceInfoSource(printingDeviceInfo) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                var result = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup);
                Log.Trace("End method FormatDocumentOnPrintingDevice with " + result);
                return result;
            }
        }

        /// <summary>
        /// Only a null reportId is rejected; an empty string passes this check and goes on to the
        /// internal overload. The cash register is optional and is mapped only when given.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            Log.Trace(
                String.Format(
                    "Start method GetReportMarkupById with argument(s) " +
                    "reportId={0} cashRegister={1} ",
                    reportId, cashRegister));

            if (reportId == null)
            {
                throw new ArgumentNullException("reportId");
            }

            // A null cashRegister skips mapping and reaches GetReportMarkupById as null; a
            // non-null one is first converted with GetCashRegisterInfoSource.
            var cashRegisterSource = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                var result = GetReportMarkupById(reportId, cashRegisterSource);
                Log.Trace("End method GetReportMarkupById with " + result);
                return result;
            }
        }
    }
}
