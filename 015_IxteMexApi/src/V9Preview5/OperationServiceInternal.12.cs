/*
 * Exposes payment, donation, order-deletion, cafe-session, printer-lookup and printing operations
 * to plugins through explicit IOperationServiceInternal members, each wrapping an internal
 * overload of the same name, a PrinterService call or PrintOnPrintingDevice. Every wrapper follows
 * the same order: trace the arguments, throw ArgumentNullException for required arguments, check
 * the plugin's licensed operations and the extensionPoint field where that member does so, map API
 * objects to their source objects, and only then do the work inside a PreventDisposing scope. The
 * state read here is the plugin field (its AllowedOperations flags, plus Name for logging) and the
 * extensionPoint field. Printer references and AddDonation's payment item go back to the plugin
 * through a new Projector, while bool, decimal and document results are returned unchanged.
 */
using System;

using log4net;

using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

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
using IxteMex.Api.Licensing;
using IxteMex.Api.Print;
using IxteMex.Api.V9Preview5.Data;
using IDeliveryCancelCause = IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using IDonationType = IxteMex.Api.Data.Payments.IDonationType;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IOrderGuestItem = IxteMex.Api.Data.Orders.IOrderGuestItem;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ArgumentNullException = System.ArgumentNullException;
using BrarovoDocument = IxteMex.Api.Data.Print.Document;

namespace IxteMex.Api.V9Preview5 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Forwards the order's source object, the resolved user, and the payment item, cheque info
		/// and organization info as given to the internal ProcessPrepay overload.
		/// chequeAdditionalInfo and organizationDetailsInfo are not null-checked and may arrive as
		/// null.
		/// </summary>
		void IOperationServiceInternal.ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo) {
			// Tracing comes before the null checks, so a call that fails validation still leaves
			// its arguments in the trace log.
			Log.Trace(string.Format("Start method ProcessPrepay with argument(s) order={0} paymentItem={1} chequeAdditionalInfo={2} organizationDetailsInfo={3} ", order, paymentItem, chequeAdditionalInfo, organizationDetailsInfo));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (paymentItem == null) {
				throw new ArgumentNullException("paymentItem");
			}
			// AllowedOperations is a flag set, so the AND is zero only when the PaymentExecuting
			// bit is missing. A plugin licensed for other operations but not payments gets
			// LicenseRestrictionException here, before any order lookup.
			if((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
				throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
			}
			// Any nonzero extensionPoint rejects the call, so a prepayment only runs through an
			// operation service whose extensionPoint is zero.
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			// The order is mapped to its source object before the PreventDisposing scope opens, so
			// any exception from this lookup is raised outside the scope.
			var orderSource = GetOrderSource(order);
			// The using block disposes the object returned by PreventDisposing even when the user
			// lookup or the inner call throws; both of those run inside it.
			using (PreventDisposing()) {
				// Credentials are turned into the internal user only inside the scope, and that
				// user is the first argument to the internal overload.
				IUser user = GetUser( credentials );
				Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
				ProcessPrepay(user, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
				// The end trace is written only on normal completion; an exception from the
				// internal call skips it.
				Log.Trace("End method ProcessPrepay");
		}}

		/// <summary>
		/// Same validation order as ProcessPrepay. isReturnUnfiscalWhenCannotReturnFiscal and
		/// chequeAdditionalInfo are forwarded unchanged to the internal UnprocessPayment overload,
		/// and the payment item is passed as the API object, not mapped to a source.
		/// </summary>
		void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal) {
			Log.Trace(string.Format("Start method UnprocessPayment with argument(s) order={0} paymentItem={1} chequeAdditionalInfo={2} isReturnUnfiscalWhenCannotReturnFiscal={3} ", order, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (paymentItem == null) {
				throw new ArgumentNullException("paymentItem");
			}
			// Reversing a payment needs the same PaymentExecuting license bit as making one.
			if((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
				throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
			}
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			// Only the order is resolved to a source; the payment item is handed on as received.
			var orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				IUser user = GetUser( credentials );
				Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
				UnprocessPayment(user, orderSource, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
				Log.Trace("End method UnprocessPayment");
		}}

		/// <summary>
		/// Null-checks four reference arguments and resolves three source objects (order, donation
		/// type, payment type) before the scope opens. additionalData and guest may be null and are
		/// forwarded as given, as are isProcessed and donationSum.
		/// </summary>
		IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType, IxteMex.Api.Data.Payments.IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest) {
			Log.Trace(string.Format("Start method AddDonation with argument(s) order={0} donationType={1} paymentType={2} additionalData={3} isProcessed={4} donationSum={5} guest={6} ", order, donationType, paymentType, additionalData, isProcessed, donationSum, guest));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (donationType == null) {
				throw new ArgumentNullException("donationType");
			}
			if (paymentType == null) {
				throw new ArgumentNullException("paymentType");
			}
			if((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
				throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
			}
			// Unlike the other payment members, event handlers may call this when their
			// extensionPoint includes the ProcessPayment bit. extensionPoint 0 passes; a value
			// equal to ExtensionPoints.ProcessPayment gives a nonzero AND and passes; any nonzero
			// value lacking that bit gives 0 and throws with the extension point named in the
			// message.
			if(extensionPoint != 0 && (extensionPoint & ExtensionPoints.ProcessPayment) == 0) {
				throw new InvalidOperationException(string.Format("Method “AddDonation” cannot be called using operation service of {0} event handler.", extensionPoint));
			}
			var orderSource = GetOrderSource(order);
			// Donation type and payment type are both mapped up front, so a failing lookup of
			// either stops the call before the user is resolved.
			var donationTypeSource = GetDonationTypeSource(donationType);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);
			using (PreventDisposing()) {
				IUser user = GetUser( credentials );
				Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
				// The internal result is projected back to an IPaymentItem, with orderSource as
				// the second argument to CreateFrom, so the projection receives the same order the
				// donation was added to.
				var result = new Projector().CreateFrom(AddDonation(user, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum, guest), orderSource);
				Log.Trace("End method AddDonation with " + result);
				return result;
		}}

		/// <summary>
		/// The payment item to remove is forwarded as the API object itself, as in ProcessPrepay
		/// and UnprocessPayment; only the order goes through GetOrderSource.
		/// </summary>
		void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials) {
			Log.Trace(string.Format("Start method DeleteDonation with argument(s) order={0} paymentItem={1} ", order, paymentItem));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (paymentItem == null) {
				throw new ArgumentNullException("paymentItem");
			}
			if((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
				throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
			}
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				IUser user = GetUser( credentials );
				Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
				DeleteDonation(user, orderSource, paymentItem);
				Log.Trace("End method DeleteDonation");
		}}

		/// <summary>
		/// Unlike the payment members, this method and CancelNewDeliveryAndHideItemsFromOlap do not
		/// check AllowedOperations; only the null checks and the extensionPoint rule guard them.
		/// </summary>
		void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials) {
			Log.Trace(string.Format("Start method DeleteOrderAndHideItemsFromOlap with argument(s) order={0} ", order));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				IUser user = GetUser( credentials );
				Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
				DeleteOrderAndHideItemsFromOlap(user, orderSource);
				Log.Trace("End method DeleteOrderAndHideItemsFromOlap");
		}}

		/// <summary>
		/// Both the delivery and its cancel cause are required and are mapped to source objects
		/// before the scope opens. The internal overload receives user, delivery source and cause
		/// source in that order.
		/// </summary>
		void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials) {
			Log.Trace(string.Format("Start method CancelNewDeliveryAndHideItemsFromOlap with argument(s) delivery={0} cancelCause={1} ", delivery, cancelCause));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (delivery == null) {
				throw new ArgumentNullException("delivery");
			}
			if (cancelCause == null) {
				throw new ArgumentNullException("cancelCause");
			}
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var deliverySource = GetDeliveryOrderSource(delivery);
			var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
			using (PreventDisposing()) {
				IUser user = GetUser( credentials );
				Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
				CancelNewDeliveryAndHideItemsFromOlap(user, deliverySource, cancelCauseSource);
				Log.Trace("End method CancelNewDeliveryAndHideItemsFromOlap");
		}}

		/// <summary>
		/// Takes only credentials. After the license and extensionPoint checks, the resolved user
		/// is the sole input to the internal OpenCafeSession.
		/// </summary>
		void IOperationServiceInternal.OpenCafeSession(ICredentials credentials) {
			Log.Trace("Start method OpenCafeSession");
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
				throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
			}
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			using (PreventDisposing()) {
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
				OpenCafeSession(user);
				Log.Trace("End method OpenCafeSession");
			}
		}

		/// <summary>
		/// Uses the same gates as OpenCafeSession and passes the resolved user to the internal
		/// CloseCafeSession.
		/// </summary>
		void IOperationServiceInternal.CloseCafeSession(ICredentials credentials) {
			Log.Trace("Start method CloseCafeSession");
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
				throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
			}
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			using (PreventDisposing()) {
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
				CloseCafeSession(user);
				Log.Trace("End method CloseCafeSession");
			}
		}

		/// <summary>
		/// Takes no credentials, so GetUser is never called. The cafe session is mapped to its
		/// source, and the decimal from the internal overload is returned as is, with no
		/// projection.
		/// </summary>
		decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(IxteMex.Api.Data.Device.ICafeSession cafeSession) {
			Log.Trace(string.Format("Start method GetHostTerminalCafeSessionCashSum with argument(s) cafeSession={0} ", cafeSession));
			if( cafeSession == null ) {
				throw new ArgumentNullException("cafeSession");
			}
			if((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0) {
				throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
			}
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			// Resolution happens before the scope, as in the other members, so a bad session
			// object fails before PreventDisposing is entered.
			var cafeSessionSource = GetCafeSessionSource(cafeSession);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
				var result = GetHostTerminalCafeSessionCashSum(cafeSessionSource);
				Log.Trace("End method GetHostTerminalCafeSessionCashSum with " + result);
				return result;
		}}

		/// <summary>
		/// A null section is allowed. The ternary skips GetRestaurantSectionSource and passes null
		/// to PrinterService, which decides what a missing section yields. No license check applies
		/// to printer lookups, but a nonzero extensionPoint still throws.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured) {
			Log.Trace(string.Format("Start method TryGetBillPrinter with argument(s) section={0} checkIsConfigured={1} ", section, checkIsConfigured));
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);
				// The PrinterService result is wrapped by a new Projector into the
				// IPrinterQueueRef returned to the plugin; checkIsConfigured is forwarded
				// unchanged.
				var result = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
				Log.Trace("End method TryGetBillPrinter with " + result);
				return result;
		}}

		/// <summary>
		/// Same pattern as TryGetBillPrinter: an optional section, the extensionPoint gate, then
		/// PrinterService.TryGetDocumentPrinter projected to an API reference.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured) {
			Log.Trace(string.Format("Start method TryGetDocumentPrinter with argument(s) section={0} checkIsConfigured={1} ", section, checkIsConfigured));
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", plugin.Name);
				var result = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
				Log.Trace("End method TryGetDocumentPrinter with " + result);
				return result;
		}}

		/// <summary>
		/// Same pattern as TryGetBillPrinter, delegating to PrinterService.TryGetStickerPrinter.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured) {
			Log.Trace(string.Format("Start method TryGetStickerPrinter with argument(s) section={0} checkIsConfigured={1} ", section, checkIsConfigured));
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
				var result = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
				Log.Trace("End method TryGetStickerPrinter with " + result);
				return result;
		}}

		/// <summary>
		/// Has no section parameter; only checkIsConfigured reaches
		/// PrinterService.TryGetReceiptChequePrinter, and the result is projected like the other
		/// lookups.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured) {
			Log.Trace(string.Format("Start method TryGetReceiptChequePrinter with argument(s) checkIsConfigured={0} ", checkIsConfigured));
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
				var result = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
				Log.Trace("End method TryGetReceiptChequePrinter with " + result);
				return result;
		}}

		/// <summary>
		/// Takes no arguments. Apart from the extensionPoint gate, the PrinterService result is
		/// projected the same way as in the other printer lookups.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.GetReportPrinter() {
			Log.Trace("Start method GetReportPrinter");
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
				var result = new Projector().CreateFrom(PrinterService.GetReportPrinter());
				Log.Trace("End method GetReportPrinter with " + result);
				return result;
		}}

		/// <summary>
		/// Same pattern as TryGetBillPrinter, delegating to PrinterService.TryGetDishPrinter with
		/// the optional section source.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured) {
			Log.Trace(string.Format("Start method TryGetDishPrinter with argument(s) section={0} checkIsConfigured={1} ", section, checkIsConfigured));
			if(extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
				var result = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
				Log.Trace("End method TryGetDishPrinter with " + result);
				return result;
		}}

		/// <summary>
		/// Neither Print overload, OpenCashDrawer nor GetReceiptMarkup checks the license or
		/// extensionPoint, so an operation service with a nonzero extensionPoint may also call
		/// them. Both printer and document are required.
		/// </summary>
		bool IOperationServiceInternal.Print(IPrinterQueueRef printer, BrarovoDocument document, bool checkIsCompleted) {
			Log.Trace(string.Format("Start method Print with argument(s) printer={0} document={1} checkIsCompleted={2} ", printer, document, checkIsCompleted));
			if(printer == null) {
				throw new ArgumentNullException("printer");
			}
			if(document == null) {
				throw new ArgumentNullException("document");
			}
			// The API printer reference is mapped back to the internal queue reference that
			// PrinterService works with; the document goes through unchanged.
			var printerSource = GetPrinterQueueRefSource(printer);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
				// The bool from PrinterService is returned directly, and checkIsCompleted is
				// forwarded as given.
				var result = PrinterService.Print(printerSource, document, checkIsCompleted);
				Log.Trace("End method Print with " + result);
				return result;
		}}

		/// <summary>
		/// This overload takes printing device info instead of a queue reference. It does no source
		/// mapping and delegates to PrintOnPrintingDevice, returning its bool.
		/// </summary>
		bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, BrarovoDocument document) {
			Log.Trace(string.Format("Start method Print with argument(s) printer={0} document={1} ", printer, document));
			if(printer == null) {
				throw new ArgumentNullException("printer");
			}
			if(document == null) {
				throw new ArgumentNullException("document");
			}
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
				var result = PrintOnPrintingDevice(printer, document);
				Log.Trace("End method Print with " + result);
				return result;
		}}

		/// <summary>
		/// Resolves the queue reference the same way as Print, then hands it to
		/// PrinterService.OpenCashDrawer; nothing is returned.
		/// </summary>
		void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer) {
			Log.Trace(string.Format("Start method OpenCashDrawer with argument(s) printer={0} ", printer));
			if(printer == null) {
				throw new ArgumentNullException("printer");
			}
			var printerSource = GetPrinterQueueRefSource(printer);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
				PrinterService.OpenCashDrawer(printerSource);
				Log.Trace("End method OpenCashDrawer");
		}}

		/// <summary>
		/// Requires all three inputs: the cheque task, its cash register extensions and the cash
		/// register info. It passes them unmapped to the internal GetReceiptMarkup and returns that
		/// document unchanged, with no projection.
		/// </summary>
		BrarovoDocument IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister) {
			// Uses string interpolation and nameof where the other members use string.Format and
			// literal names; the logged start message and exception parameter names follow the
			// same form.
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
				Log.Trace("End method GetReceiptMarkup with " + result);
				return result;
		}}
}}
