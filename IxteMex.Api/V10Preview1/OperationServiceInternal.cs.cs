/*
 * Plugin calls at API version V10Preview1 come in through these explicit interface methods, and
 * each is a thin wrapper around a same-named inner overload of this partial class. Every wrapper
 * follows one path. It records a metric tagged with the API version and the plugin, traces the
 * start, and validates its arguments. Some wrappers also check the plugin's license flags and the
 * `extensionPoint` field. It then maps API objects to their source objects, resolves the user from
 * credentials inside a `PreventDisposing` scope, runs the inner call, projects any result back
 * through `Projector`, and traces the end. The shared state read here is only the `plugin` and
 * `extensionPoint` fields.
 */
extern alias IxteMexApiV10Preview1;
using System;
using log4net;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Reflection;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Print;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Notifications;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Runtime;
using Brarovo.Telemetry;
using ChequeAdditionalInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IDeliveryCancelCause = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using OrganizationDetailsInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using IPaymentItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItem;
using IDonationType = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IDonationType;
using IPaymentType = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType;
using ICafeSession = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession;
using IRestaurantSection = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region Implementation of V10Preview1.OperationService

		/// <summary>
		/// Looks up a client by phone and projects the inner result to the API type. Neither a
		/// license nor an extension point is checked, so any plugin may call it through any
		/// operation service.
		/// </summary>
		IClient IOperationServiceInternal.TryGetClientByPhone(string phone, ICredentials credentials) {
			// A fresh id is written into both the start and end trace lines, so the two lines of
			// one call can be matched when several calls interleave in the log.
			var methodInvocationId = Guid.NewGuid();

			// The metric is recorded before any validation, so calls that later throw on null
			// arguments or missing credentials are still counted.
			BrarovoMetrics.RecordWithTags("TryGetClientByPhone",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			// The phone is logged before its null check. A null phone prints as empty quotes,
			// because string interpolation renders null as an empty string.
			Log.Trace($@"Start method TryGetClientByPhone from plugin “{plugin.Name}” with argument(s) phone=""{phone}"" ({
					methodInvocationId
				})");
			// Credentials are checked before the phone, so when both are null the exception names
			// `credentials`.
			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
			if (phone == null) {
				throw new ArgumentNullException(nameof(phone));
			}

			// The user lookup, the inner call and the end trace all run inside this scope, and it
			// is disposed on return or when an exception leaves it.
			using (PreventDisposing()) {
				var user = GetUser(credentials);

				var result = new Projector().CreateFrom(TryGetClientByPhone(user, phone));

				// This line is reached only on success. A throwing call leaves a start trace with
				// no matching end trace for its id.
				Log.Trace($@"End method TryGetClientByPhone from plugin “{plugin.Name}” with {result} ({
						methodInvocationId
					})");
				return result;
			}
		}

		/// <summary>
		/// Works the same way as the phone lookup, but searches by card number. It also has no
		/// license or extension point restriction.
		/// </summary>
		IClient IOperationServiceInternal.TryGetClientByCardNumber(string cardNumber, ICredentials credentials) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("TryGetClientByCardNumber",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			Log.Trace($@"Start method TryGetClientByCardNumber from plugin “{plugin.Name}” with argument(s) cardNumber=""{cardNumber}"" ({
					methodInvocationId
				})");
			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
			if (cardNumber == null) {
				throw new ArgumentNullException(nameof(cardNumber));
			}

			using (PreventDisposing()) {
				var user = GetUser(credentials);

				var result = new Projector().CreateFrom(TryGetClientByCardNumber(user, cardNumber));

				Log.Trace($@"End method TryGetClientByCardNumber from plugin “{plugin.Name}” with {result} ({
						methodInvocationId
					})");
				return result;
			}
		}

		/// <summary>
		/// Processes a prepayment on an order. It requires the full license flag and the default
		/// operation service, meaning no extension point.
		/// </summary>
		void IOperationServiceInternal.ProcessPrepay(IOrder order, IPaymentItem paymentItem,
			ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo,
			OrganizationDetailsInfo organizationDetailsInfo) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("ProcessPrepay",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			// The log uses null-conditional access because it is written before the null checks
			// run. A null order therefore logs an empty id instead of throwing inside the trace.
			Log.Trace($@"Start method ProcessPrepay from plugin “{plugin.Name
				}” with argument(s) order=""{
					order?.Id
				}"" paymentItem=""{
					paymentItem?.Id
				}"" chequeAdditionalInfo=""{
					chequeAdditionalInfo
				}"" organizationDetailsInfo=""{
					organizationDetailsInfo
				}"" ({methodInvocationId})");

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}
			if (paymentItem == null) {
				throw new ArgumentNullException(nameof(paymentItem));
			}
			// `HasFlag` is true only when every bit of `All` is also set in `AllowedOperations`. A
			// plugin licensed for just a subset of operations is rejected here.
			if (!plugin.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.All)) {
				throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
			}
			// The license check runs first. An unlicensed plugin calling from a handler therefore
			// gets `LicenseRestrictionException`, not this `InvalidOperationException`.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(
					"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// The order is mapped to its source object before the scope is entered and before
			// credentials are resolved into a user.
			var orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);

				// `chequeAdditionalInfo` and `organizationDetailsInfo` are not null-checked here
				// and are forwarded exactly as received.
				ProcessPrepay(user, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);

				Log.Trace($@"End method ProcessPrepay from plugin “{plugin.Name}” ({methodInvocationId})");
			}
		}

		/// <summary>
		/// Reverses a processed payment on an order. The flag that permits a non-fiscal return when
		/// a fiscal one is not possible is forwarded unchanged to the inner overload.
		/// </summary>
		void IOperationServiceInternal.UnprocessPayment(
			IOrder order, IPaymentItem paymentItem,
			ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo,
			bool isReturnUnfiscalWhenCannotReturnFiscal) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("UnprocessPayment",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			// All arguments except credentials go into the start trace, including the boolean
			// flag, which prints as True or False.
			Log.Trace($@"Start method UnprocessPayment from plugin “{plugin.Name
				}” with argument(s) order=""{
					order?.Id
				}"" paymentItem=""{
					paymentItem?.Id
				}"" chequeAdditionalInfo=""{
					chequeAdditionalInfo
				}"" isReturnUnfiscalWhenCannotReturnFiscal=""{
					isReturnUnfiscalWhenCannotReturnFiscal
				}"" ({
					methodInvocationId
				})");

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}
			if (paymentItem == null) {
				throw new ArgumentNullException(nameof(paymentItem));
			}
			// This uses the same all-bits license rule as `ProcessPrepay`. A partial license fails
			// before the extension point is examined.
			if (!plugin.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.All)) {
				throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(
					"Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// Only the order is mapped. The payment item is passed to the inner overload as the
			// API object itself.
			var orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);

				// `chequeAdditionalInfo` may be null here, since only credentials, order and
				// payment item were checked.
				UnprocessPayment(user, orderSource, paymentItem, chequeAdditionalInfo,
					isReturnUnfiscalWhenCannotReturnFiscal);

				Log.Trace($@"End method UnprocessPayment from plugin “{plugin.Name}” ({methodInvocationId})");
			}
		}

		/// <summary>
		/// Adds a donation payment item to an order and returns it projected to the API type. It is
		/// the only write wrapper here that a handler's operation service may call, and only when
		/// that extension point carries the `ProcessPayment` flag.
		/// </summary>
		IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType,
			IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed,
			decimal donationSum, ICredentials credentials, IOrderGuestItem guest) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("AddDonation",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			// Every reference argument, including the optional guest, is logged by id through
			// null-conditional access. The sum and the processed flag are logged as values.
			Log.Trace($@"Start method AddDonation from plugin “{plugin.Name
				}” with argument(s) order=""{
					order?.Id
				}"" donationType=""{
					donationType?.Id
				}"" paymentType=""{
					paymentType?.Id
				}"" additionalData=""{
					additionalData
				}"" isProcessed=""{
					isProcessed
				}"" donationSum=""{
					donationSum
				}"" guest=""{
					guest?.Id
				}"" ({methodInvocationId})");

			// `additionalData` and `guest` are not null-checked, so both may reach the inner
			// overload as null. `donationSum` is not range-checked here either.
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
			if (!plugin.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.All)) {
				throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
			}
			// Unlike the other write operations, this one is allowed from a handler's operation
			// service when that extension point has the ProcessPayment flag.
			// With no extension point, the call is always allowed.
			if (extensionPoint != ExtensionPoints.None
				&& !extensionPoint.HasFlag(ExtensionPoints.ProcessPayment)) {
				// Unlike the fixed message in the other wrappers, this one names the rejecting
				// extension point value.
				throw new InvalidOperationException(
					$@"Method “AddDonation” cannot be called using operation service of {
						extensionPoint
					} event handler.");
			}

			// Order, donation type and payment type are each mapped to their source objects in
			// this order before the scope is entered.
			var orderSource = GetOrderSource(order);
			var donationTypeSource = GetDonationTypeSource(donationType);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (PreventDisposing()) {
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);

				// The inner result is projected together with `orderSource`, so the projector
				// receives the order the new item belongs to.
				var result = new Projector().CreateFrom(
					AddDonation(user, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed,
						donationSum, guest), orderSource);

				Log.Trace($@"End method AddDonation from plugin “{plugin.Name}” with {result} ({methodInvocationId})");
				return result;
			}
		}

		/// <summary>
		/// Removes a donation payment item from an order. It needs the full license and the default
		/// operation service, and only the order is mapped to a source object.
		/// </summary>
		void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("DeleteDonation",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			// Only the order and payment item ids are logged; credentials never appear in any
			// trace line.
			Log.Trace($@"Start method DeleteDonation from plugin “{plugin.Name
				}” with argument(s) order=""{
					order?.Id
				}"" paymentItem=""{
					paymentItem?.Id
				}"" ({methodInvocationId})");

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}
			if (paymentItem == null) {
				throw new ArgumentNullException(nameof(paymentItem));
			}
			if (!plugin.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.All)) {
				throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(
					"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);

				// The payment item is passed as the API object, as in `UnprocessPayment`.
				DeleteDonation(user, orderSource, paymentItem);

				Log.Trace($@"End method DeleteDonation from plugin “{plugin.Name}” ({methodInvocationId})");
			}
		}

		/// <summary>
		/// Deletes an order and hides its items from OLAP. This wrapper makes no license check, so
		/// only credentials, the order and the extension point gate the call.
		/// </summary>
		void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("DeleteOrderAndHideItemsFromOlap",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			Log.Trace($@"Start method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name
			}” with argument(s) order=""{
					order?.Id
				}"" ({
					methodInvocationId
				})");

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
			if (order == null) {
				throw new ArgumentNullException(nameof(order));
			}
			// Any extension point other than None is rejected. Handler operation services
			// therefore cannot reach this operation.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(
					"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);

				DeleteOrderAndHideItemsFromOlap(user, orderSource);

				Log.Trace($@"End method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name
					}” ({methodInvocationId})");
			}
		}

		/// <summary>
		/// Cancels a delivery with the given cause and hides its items from OLAP. Like the order
		/// deletion, it checks no license flag.
		/// </summary>
		void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery,
			IDeliveryCancelCause cancelCause, ICredentials credentials) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("CancelNewDeliveryAndHideItemsFromOlap",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			Log.Trace($@"Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{
					plugin.Name
				}” with argument(s) delivery=""{
					delivery?.Id
				}"" cancelCause=""{
					cancelCause?.Id
				}"" ({methodInvocationId})");
			// Credentials are checked first, then the delivery, then the cancel cause. The
			// exception names the first null among them in that order.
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
				throw new InvalidOperationException(
					"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// Both the delivery and the cancel cause are mapped to source objects before the user
			// is resolved.
			var deliverySource = GetDeliveryOrderSource(delivery);
			var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

			using (PreventDisposing()) {
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);

				CancelNewDeliveryAndHideItemsFromOlap(user, deliverySource, cancelCauseSource);

				Log.Trace($@"End method CancelNewDeliveryAndHideItemsFromOlap from plugin “{
					plugin.Name
				}” ({methodInvocationId})");
			}
		}

		/// <summary>
		/// Opens a cafe session for the user resolved from the credentials. No other argument is
		/// taken, and the full license and the default operation service are required.
		/// </summary>
		void IOperationServiceInternal.OpenCafeSession(ICredentials credentials) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("OpenCafeSession",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			Log.Trace($@"Start method OpenCafeSession from plugin “{plugin.Name}” ({methodInvocationId})");

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
			if (!plugin.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.All)) {
				throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
			}
			// This is the same rejection used by the other write wrappers, with the fixed message
			// that points to the default operation service.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(
					"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing()) {
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);

				OpenCafeSession(user);

				Log.Trace($@"End method OpenCafeSession from plugin “{plugin.Name}” ({methodInvocationId})");
			}
		}

		/// <summary>
		/// Closes a cafe session for the resolved user. Its guards match `OpenCafeSession`: null
		/// credentials, full license, then extension point.
		/// </summary>
		void IOperationServiceInternal.CloseCafeSession(ICredentials credentials) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("CloseCafeSession",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			Log.Trace($@"Start method CloseCafeSession from plugin “{plugin.Name}” ({methodInvocationId})");

			if (credentials == null) {
				throw new ArgumentNullException(nameof(credentials));
			}
			if (!plugin.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.All)) {
				throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(
					"Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing()) {
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);

				CloseCafeSession(user);

				Log.Trace($@"End method CloseCafeSession from plugin “{plugin.Name}” ({methodInvocationId})");
			}
		}

		/// <summary>
		/// Returns a decimal cash sum for a cafe session. It takes no credentials and never calls
		/// `GetUser`, so no user identity is involved in the lookup.
		/// </summary>
		decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("GetHostTerminalCafeSessionCashSum",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			Log.Trace($@"Start method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name
				}” with argument(s) cafeSession=""{
					cafeSession?.Id
				}"" ({methodInvocationId})");

			// `cafeSession` is the only argument, and it is null-checked before the license and
			// extension point checks.
			if (cafeSession == null) {
				throw new ArgumentNullException(nameof(cafeSession));
			}
			if (!plugin.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.All)) {
				throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(
					"Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// The session is mapped to its source object, and that source object is the only input
			// to the inner overload.
			var cafeSessionSource = GetCafeSessionSource(cafeSession);

			// The scope is entered even though no user is resolved, so the inner call runs under
			// the same guard as every other wrapper.
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);

				// The decimal is returned as computed, with no projection, and the end trace
				// prints that value.
				var result = GetHostTerminalCafeSessionCashSum(cafeSessionSource);

				Log.Trace($@"End method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name
					}” with {result} ({methodInvocationId})");
				return result;
			}
		}

		/// <summary>
		/// Looks up the bill printer for an optional section and returns a projected printer queue
		/// reference. No license check and no null check on `section` are made.
		/// </summary>
		IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section,
			bool checkIsConfigured) {
			var methodInvocationId = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("TryGetBillPrinter",
				new Dictionary<string, object> {
						{"ApiVersion", "V10Preview1"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}
					}
			);

			Log.Trace($@"Start method TryGetBillPrinter from plugin “{plugin.Name}” with argument(s) section=""{
					section?.Id
				}"" checkIsConfigured=""{checkIsConfigured}"" ({
					methodInvocationId
				})");

			// The extension point check is the only guard this wrapper applies before calling
			// through.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(
					$"Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// A null section is passed on as null. For example, `TryGetBillPrinter(null, true)`
			// calls `PrinterService.TryGetBillPrinter(null, true)`, and only a non-null section is
			// mapped through `GetRestaurantSectionSource`.
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);

				// Unlike the other wrappers, this one calls `PrinterService` directly instead of
				// an inner overload of this class, then projects that result.
				var result = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));

				Log.Trace($@"End method TryGetBillPrinter from plugin “{plugin.Name
					}” with {result} ({methodInvocationId})");
				return result;
			}
		}

		#endregion
	}
}
