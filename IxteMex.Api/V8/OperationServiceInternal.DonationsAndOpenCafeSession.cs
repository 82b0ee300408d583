extern alias IxteMexApiV8;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
#if REPEAT_OF_OperationServiceInternal_ProcessPrepay // a repeat: OperationServiceInternal.ProcessPrepay is built in OperationServiceInternal.PreliminaryOrdersAndClients.cs
		/// <summary>
		/// This entry point validates, licenses, traces and counts a plugin request, then passes it
		/// on to ProcessPrepay with server-side order and user entities. chequeAdditionalInfo and
		/// organizationDetailsInfo are passed through unchecked and may be null.
		/// </summary>
		void IOperationServiceInternal.ProcessPrepay(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem paymentItem, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		// The correlation guid is created only when trace logging is on. It pairs the start and
		// end trace entries of one call, and stays an empty string otherwise, so no Guid is
		// allocated on the normal path.
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
		// The start entry is written before validation, so a call that fails an argument, license
		// or extension-point check leaves a start entry with no matching end entry. Null arguments
		// are logged as empty values through ?. rather than throwing here.
		if (isTraceEnabled) Log.Trace(String.Format("Start method ProcessPrepay from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" chequeAdditionalInfo=\"{3}\" organizationDetailsInfo=\"{4}\" ({5})", plugin.Name, (System.Object)order?.Id, (System.Object)paymentItem?.Id, chequeAdditionalInfo, organizationDetailsInfo, guid));
			// Credentials are checked first, so a call with several null arguments always reports
			// "credentials".
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new IxteMexApiV8::IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “ProcessPrepay” isn't licensed.");
			// Only the default operation service, whose extensionPoint is
			// default(ExtensionPoints), may run this. Services handed to notification event
			// handlers are refused before any order lookup or state change.
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException(string.Format(@"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
		// Public API objects are resolved to server-side entities before PreventDisposing is
		// entered. A lookup failure therefore throws without recording the metric or resolving the
		// user.
		orderSource = GetOrderSource(order);
			// PreventDisposing guards the whole operation, so this service is not disposed while
			// the call is still running.
			using (PreventDisposing())
			{
			// One metric is recorded per call that passes validation, tagged with the API version
			// and the plugin's name and version. It is recorded before the user is resolved, so
			// calls that fail later are counted too.
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.process_prepay", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				// The user is resolved inside the guarded block, after the metric, so a
				// credentials failure is still counted as a call.
				var userSource = GetUser(credentials);
				Log.DebugFormat(@"Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
			ProcessPrepay(userSource, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
			// The end trace entry is written only when the operation returns normally. An
			// exception leaves just the start entry for this guid.
			if (isTraceEnabled) Log.Trace(String.Concat("End method ProcessPrepay from plugin “", this.plugin.Name, "” (", guid, ")"));
			}
		}
#endif

		/// <summary>
		/// This reverses a payment on an order. isReturnUnfiscalWhenCannotReturnFiscal is passed
		/// through unchanged, and chequeAdditionalInfo may be null.
		/// </summary>
		void IOperationServiceInternal.UnprocessPayment(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem paymentItem, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
		if (isTraceEnabled) Log.Trace(String.Format("Start method UnprocessPayment from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" chequeAdditionalInfo=\"{3}\" isReturnUnfiscalWhenCannotReturnFiscal=\"{4}\" ({5})", plugin.Name, order?.Id, paymentItem?.Id, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, guid));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");
			// UnprocessPayment is gated by the ProcessPrepay license bit, so any plugin licensed
			// to take prepayments can also reverse them, and neither can be licensed alone.
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new IxteMexApiV8::IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “UnprocessPayment” isn't licensed.");
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException(string.Format(@"Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
		orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.unprocess_payment", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				var userSource = GetUser(credentials);
				Log.DebugFormat(@"Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
			UnprocessPayment(userSource, orderSource, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
			if (isTraceEnabled) Log.Trace(String.Concat("End method UnprocessPayment from plugin “", this.plugin.Name, "” (", guid, ")"));
			}
		}

		/// <summary>
		/// The payment item created by AddDonation is projected back into an API object using the
		/// same orderSource. additionalData and guest are not null-checked and are passed through
		/// as they are.
		/// </summary>
		IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem IOperationServiceInternal.AddDonation(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV8::IxteMex.Api.Data.Payments.IDonationType donationType, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType paymentType, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderGuestItem guest)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
		Brarovo.CashServer.Services.Data.IDonationType donationTypeSource;
		Brarovo.CashServer.Services.Data.IPaymentType paymentTypeSource;
		if (isTraceEnabled) Log.Trace(String.Format("Start method AddDonation from plugin “{0}” with argument(s) order=\"{1}\" donationType=\"{2}\" paymentType=\"{3}\" additionalData=\"{4}\" isProcessed=\"{5}\" donationSum=\"{6}\" guest=\"{7}\" ({8})", plugin.Name, order?.Id, donationType?.Id, paymentType?.Id, additionalData, isProcessed, donationSum, guest?.Id, guid));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (donationType == null) throw new ArgumentNullException("donationType");
			if (paymentType == null) throw new ArgumentNullException("paymentType");
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new IxteMexApiV8::IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “AddDonation” isn't licensed.");
			// Unlike the other operations, AddDonation is also accepted from an event handler
			// whose extension point includes every bit of TransactionDependent. Any other
			// non-default extension point is rejected, and the message names that point.
			if (extensionPoint != default(ExtensionPoints) && ((extensionPoint & ExtensionPoints.TransactionDependent) != ExtensionPoints.TransactionDependent)) throw new InvalidOperationException(string.Format(@"Method “AddDonation” cannot be called using operation service of {0} event handler.", extensionPoint));
		// The order, donation type and payment type are resolved in this order, so a failing order
		// lookup throws before the other two are tried.
		orderSource = GetOrderSource(order);
		donationTypeSource = GetDonationTypeSource(donationType);
		paymentTypeSource = GetPaymentTypeSource(paymentType);
			using (PreventDisposing())
			{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_donation", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				var userSource = GetUser(credentials);
				var projector = new IxteMex.Api.V8.Data.Projector();
				Log.DebugFormat(@"Plugin “{0}” is calling AddDonation operation", plugin.Name);
			// The projector turns the server result into the V8 API shape, with the order as
			// context for the item.
			var result = projector.CreateFrom(AddDonation(userSource, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum, guest), orderSource);
			if (isTraceEnabled) Log.Trace(String.Format("End method AddDonation from plugin “{0}” with {1} ({2})", this.plugin.Name, result, guid));
				return result;
			}
		}

		/// <summary>
		/// Removes a donation payment item from an order. The paymentItem is passed on as given,
		/// not resolved to a server entity here.
		/// </summary>
		void IOperationServiceInternal.DeleteDonation(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem paymentItem, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
		if (isTraceEnabled) Log.Trace(String.Format("Start method DeleteDonation from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" ({3})", plugin.Name, order?.Id, paymentItem?.Id, guid));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");
			// DeleteDonation is gated by the AddDonation license bit, so adding and deleting
			// donations are always licensed together.
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new IxteMexApiV8::IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “DeleteDonation” isn't licensed.");
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException(string.Format(@"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
		orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_donation", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				var userSource = GetUser(credentials);
				Log.DebugFormat(@"Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
			DeleteDonation(userSource, orderSource, paymentItem);
			if (isTraceEnabled) Log.Trace(String.Concat("End method DeleteDonation from plugin “", this.plugin.Name, "” (", guid, ")"));
			}
		}

		/// <summary>
		/// No license bit is checked for this operation; only credentials, the order and the
		/// extension point are validated.
		/// </summary>
		void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
		if (isTraceEnabled) Log.Trace(String.Format("Start method DeleteOrderAndHideItemsFromOlap from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, guid));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException(string.Format(@"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
		orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_order_and_hide_items_from_olap", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				var userSource = GetUser(credentials);
				Log.DebugFormat(@"Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
			DeleteOrderAndHideItemsFromOlap(userSource, orderSource);
			if (isTraceEnabled) Log.Trace(String.Concat("End method DeleteOrderAndHideItemsFromOlap from plugin “", this.plugin.Name, "” (", guid, ")"));
			}
		}

		/// <summary>
		/// No license bit is checked here either. Both the delivery and the cancel cause must be
		/// non-null and are resolved before the guarded block.
		/// </summary>
		void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV8::IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliverySource;
		Brarovo.CashServer.Services.Data.IDeliveryCancelCause cancelCauseSource;
		if (isTraceEnabled) Log.Trace(String.Format("Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{0}” with argument(s) delivery=\"{1}\" cancelCause=\"{2}\" ({3})", plugin.Name, delivery?.Id, cancelCause?.Id, guid));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (delivery == null) throw new ArgumentNullException("delivery");
			if (cancelCause == null) throw new ArgumentNullException("cancelCause");
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException(string.Format(@"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
		// The delivery is resolved before the cancel cause, so an unknown delivery is reported
		// first.
		deliverySource = GetDeliveryOrderSource(delivery);
		cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
			using (PreventDisposing())
			{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cancel_new_delivery_and_hide_items_from_olap", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				var userSource = GetUser(credentials);
				Log.DebugFormat(@"Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
			CancelNewDeliveryAndHideItemsFromOlap(userSource, deliverySource, cancelCauseSource);
			if (isTraceEnabled) Log.Trace(String.Concat("End method CancelNewDeliveryAndHideItemsFromOlap from plugin “", this.plugin.Name, "” (", guid, ")"));
			}
		}

		/// <summary>
		/// Opening and closing a cafe session share the CafeSession license bit.
		/// </summary>
		void IOperationServiceInternal.OpenCafeSession(IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		if (isTraceEnabled) Log.Trace(String.Concat("Start method OpenCafeSession from plugin “", plugin.Name, "” (", guid, ")"));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new IxteMexApiV8::IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “OpenCafeSession” isn't licensed.");
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException(string.Format(@"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			using (PreventDisposing())
			{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.open_cafe_session", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				var userSource = GetUser(credentials);
				Log.DebugFormat(@"Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
			OpenCafeSession(userSource);
			if (isTraceEnabled) Log.Trace(String.Concat("End method OpenCafeSession from plugin “", this.plugin.Name, "” (", guid, ")"));
			}
		}

#if REPEAT_OF_OperationServiceInternal_CloseCafeSession // a repeat: OperationServiceInternal.CloseCafeSession is built in OperationServiceInternal.PrintersAndPastOrders.cs
		void IOperationServiceInternal.CloseCafeSession(IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		if (isTraceEnabled) Log.Trace(String.Concat("Start method CloseCafeSession from plugin “", plugin.Name, "” (", guid, ")"));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new IxteMexApiV8::IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “CloseCafeSession” isn't licensed.");
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException(string.Format(@"Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			using (PreventDisposing())
			{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.close_cafe_session", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				var userSource = GetUser(credentials);
				Log.DebugFormat(@"Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
			CloseCafeSession(userSource);
			if (isTraceEnabled) Log.Trace(String.Concat("End method CloseCafeSession from plugin “", this.plugin.Name, "” (", guid, ")"));
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalCafeSessionCashSum // a repeat: OperationServiceInternal.GetHostTerminalCafeSessionCashSum is built in OperationServiceInternal.PrintersAndPastOrders.cs
		/// <summary>
		/// No credentials are taken and no user is resolved. The result is a decimal cash total
		/// returned as is, and it is traced only when trace logging is on.
		/// </summary>
		decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession cafeSession)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		Brarovo.CashServer.Services.Data.ICafeSession cafeSessionSource;
		if (isTraceEnabled) Log.Trace(String.Format("Start method GetHostTerminalCafeSessionCashSum from plugin “{0}” with argument(s) cafeSession=\"{1}\" ({2})", plugin.Name, (System.Object)cafeSession?.Id, guid));
			// The cafe session is the only argument, so it is checked before the license.
			if (cafeSession == null) throw new ArgumentNullException("cafeSession");
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new IxteMexApiV8::IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException(string.Format(@"Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
		cafeSessionSource = GetCafeSessionSource(cafeSession);
			using (PreventDisposing())
			{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_cafe_session_cash_sum", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				Log.DebugFormat(@"Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
			var result = GetHostTerminalCafeSessionCashSum(cafeSessionSource);
			if (isTraceEnabled) Log.Trace(String.Format("End method GetHostTerminalCafeSessionCashSum from plugin “{0}” with {1} ({2})", this.plugin.Name, (System.Object)result, guid));
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetBillPrinter // a repeat: OperationServiceInternal.TryGetBillPrinter is built in OperationServiceInternal.PrintersAndPastOrders.cs
		/// <summary>
		/// Needs neither credentials nor a license bit. Only the extension-point rule applies.
		/// </summary>
		IxteMexApiV8::IxteMex.Api.Data.Print.IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured)
		{
		bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
		string guid = isTraceEnabled ? System.Guid.NewGuid().ToString() : string.Empty;
		Brarovo.CashServer.Services.Data.IRestaurantSection sectionSource;
		if (isTraceEnabled) Log.Trace(String.Format("Start method TryGetBillPrinter from plugin “{0}” with argument(s) section=\"{1}\" checkIsConfigured=\"{2}\" ({3})", plugin.Name, (System.Object)section?.Id, (System.Object)checkIsConfigured, guid));
			if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException(string.Format(@"Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
		// A null section is allowed and passed on as null, so the printer lookup runs without a
		// section; only a non-null section is resolved.
		sectionSource = @section != null ? GetRestaurantSectionSource(section) : null;
			using (PreventDisposing())
			{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_bill_printer", new Dictionary<string, object>(){{"brarovo.api_version", "V8"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
				var projector = new IxteMex.Api.V8.Data.Projector();
			// The printer lookup goes straight to PrinterService, not to an instance helper. Its
			// result is projected into the V8 API shape before it is returned.
			var result = projector.CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
			// The result is logged as an object, so a null printer reference appears as an empty
			// value in the end entry.
			if (isTraceEnabled) Log.Trace(String.Format("End method TryGetBillPrinter from plugin “{0}” with {1} ({2})", this.plugin.Name, (System.Object)result, guid));
				return result;
			}
		}
#endif
	}
}
