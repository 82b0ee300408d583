/*
 * Exposes order, printing, cooking, reservation and payment operations to plugins as explicit
 * implementations of IOperationServiceInternal. Each one is a thin wrapper around a same-named
 * call that takes the cash server's internal types. Most wrappers run the same steps in order:
 * record telemetry tagged with the plugin, write a start trace line with a fresh operation id, and
 * reject null arguments. They then check that the service's extensionPoint permits the call, map
 * API objects to internal entities, and resolve the user and invoke the inner call inside a
 * PreventDisposing scope. The shared plugin and extensionPoint fields decide which calls are
 * allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region Implementation of IOperationServiceInternal
		/// <summary>
		/// This is an explicit interface implementation, so it can only be reached through an
		/// IOperationServiceInternal reference. The unqualified PrintOrderItems call inside
		/// therefore binds to the member taking an IUser and an internal order entity, not back to
		/// this method.
		/// </summary>
		void
			IOperationServiceInternal.PrintOrderItems(IxteMex.Api.Data.Orders.IOrder order, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IOrderCookingItem> orderItems, IxteMex.Api.Data.Security.ICredentials credentials) {
			// Each call gets a new id so that its Start and End trace lines can be matched in the
			// log. If any later step throws, no End line is written, so a Start line without an
			// End marks a failed call.
			Guid operationId = Guid.NewGuid();
			// Telemetry and the start trace run before any validation. Calls later rejected for a
			// null argument or a wrong extension point are still counted and logged.
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PrintOrderItems", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			// Null arguments are logged rather than dereferenced. A null order becomes a null
			// Guid?, which String.Format renders as an empty string, and a null list prints "null"
			// instead of a count. A list of three items logs "within 3 items".
			Log.Trace(String.Format("Start method PrintOrderItems from plugin “{0}” with argument(s) order=\"{1}\" orderItems within {2} items ({3})", plugin.Name, order == null ? (Guid?) null : order.Id,
				orderItems == null ? "null" : (object) orderItems.Count(), operationId));
			// The checks run in a fixed order, with credentials first. When several arguments are
			// null, the exception therefore names credentials.
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			// The list must exist, but an empty list is not rejected at this layer and is
			// forwarded as is.
			if (orderItems == null) {
				throw new ArgumentNullException("orderItems");
			}
			// The call is allowed when the service is bound to no event handler (None) or when its
			// extension point includes the BusinessActionsEventHandler flag. For example, None
			// passes, and BusinessActionsEventHandler alone or combined with another flag passes.
			// Any other value lacking that bit throws.
			if ((extensionPoint != ExtensionPoints.None) &&
			    ((extensionPoint & ExtensionPoints.BusinessActionsEventHandler) == 0)) {
				throw new InvalidOperationException(string.Format("Method “PrintOrderItems” cannot be called using operation service of {0} event handler.", extensionPoint));
			}
			// The API order is mapped to the internal order entity before the PreventDisposing
			// scope opens. If this lookup throws, the scope is never entered and the user is not
			// resolved.
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			// The object returned by PreventDisposing is disposed when this block exits, whether
			// the inner call returns or throws. Both the user lookup and the operation run inside
			// that scope.
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
				PrintOrderItems(user, orderSource, orderItems);
				Log.Trace(String.Format("End method PrintOrderItems from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// Follows the same flow as PrintOrderItems. printerSelectionMode is neither checked nor
		/// changed here; it is logged through its ToString and forwarded to the inner call.
		/// </summary>
		void IOperationServiceInternal.PrintBillCheque(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Print.PrinterSelectionMode printerSelectionMode) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PrintBillCheque", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method PrintBillCheque from plugin “{0}” with argument(s) order=\"{1}\" printerSelectionMode=\"{2}\" ({3})", plugin.Name, order == null ? (Guid?) null : order.Id, printerSelectionMode, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if ((extensionPoint != ExtensionPoints.None) &&
			    ((extensionPoint & ExtensionPoints.BusinessActionsEventHandler) == 0)) {
				throw new InvalidOperationException(string.Format("Method “PrintBillCheque” cannot be called using operation service of {0} event handler.", extensionPoint));
			}
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
				PrintBillCheque(user, orderSource, printerSelectionMode);
				Log.Trace(String.Format("End method PrintBillCheque from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// Unlike the void wrappers, this returns the string produced by the inner BillOrder.
		/// tapeWidth is not range-checked at this layer, so zero or negative widths reach the inner
		/// call unchanged.
		/// </summary>
		string IOperationServiceInternal.BillOrder(IxteMex.Api.Data.Orders.IOrder order, int tapeWidth, IxteMex.Api.Data.Security.ICredentials credentials) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("BillOrder", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method BillOrder from plugin “{0}” with argument(s) order=\"{1}\" tapeWidth=\"{2}\" ({3})", plugin.Name, order == null ? (Guid?) null : order.Id, tapeWidth, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if ((extensionPoint != ExtensionPoints.None) &&
			    ((extensionPoint & ExtensionPoints.BusinessActionsEventHandler) == 0)) {
				throw new InvalidOperationException(string.Format("Method “BillOrder” cannot be called using operation service of {0} event handler.", extensionPoint));
			}
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
				var returnValue = BillOrder(user, orderSource, tapeWidth);
				// The returned string is written in full into the End trace line before being
				// handed back to the caller.
				Log.Trace(String.Format("End method BillOrder from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, operationId));
				return returnValue;
			} 
		}

		/// <summary>
		/// Takes only the order and credentials, so the shared null and business-action checks are
		/// the only validation done here.
		/// </summary>
		void IOperationServiceInternal.CancelBill(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Security.ICredentials credentials) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("CancelBill", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method CancelBill from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order == null ? (Guid?) null : order.Id, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if ((extensionPoint != ExtensionPoints.None) &&
			    ((extensionPoint & ExtensionPoints.BusinessActionsEventHandler) == 0)) {
				throw new InvalidOperationException(string.Format("Method “CancelBill” cannot be called using operation service of {0} event handler.", extensionPoint));
			}
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
				CancelBill(user, orderSource);
				Log.Trace(String.Format("End method CancelBill from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// course is not checked here. It is logged through its ToString and passed to the inner
		/// call exactly as received.
		/// </summary>
		void IOperationServiceInternal.StartCourseCooking(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Orders.OrderItemCourse course, IxteMex.Api.Data.Security.ICredentials credentials) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StartCourseCooking", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method StartCourseCooking from plugin “{0}” with argument(s) order=\"{1}\" course=\"{2}\" ({3})", plugin.Name, order == null ? (Guid?) null : order.Id, course, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if ((extensionPoint != ExtensionPoints.None) &&
			    ((extensionPoint & ExtensionPoints.BusinessActionsEventHandler) == 0)) {
				throw new InvalidOperationException(string.Format("Method “StartCourseCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
			}
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
				StartCourseCooking(user, orderSource, course);
				Log.Trace(String.Format("End method StartCourseCooking from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// Has the same shape as PrintOrderItems. The products list must be non-null, but its items
		/// are not inspected before forwarding.
		/// </summary>
		void IOperationServiceInternal.StartProductsCooking(IxteMex.Api.Data.Orders.IOrder order, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IOrderCookingItem> products, IxteMex.Api.Data.Security.ICredentials credentials) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StartProductsCooking", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method StartProductsCooking from plugin “{0}” with argument(s) order=\"{1}\" products within {2} items ({3})", plugin.Name, order == null ? (Guid?) null : order.Id,
				products == null ? "null" : (object) products.Count(), operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (products == null) {
				throw new ArgumentNullException("products");
			}
			if ((extensionPoint != ExtensionPoints.None) &&
			    ((extensionPoint & ExtensionPoints.BusinessActionsEventHandler) == 0)) {
				throw new InvalidOperationException(string.Format("Method “StartProductsCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
			}
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
				StartProductsCooking(user, orderSource, products);
				Log.Trace(String.Format("End method StartProductsCooking from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// Works on a reservation rather than an order. Unlike the order wrappers, it has no
		/// extension-point check, so a service bound to any event handler may call it.
		/// </summary>
		void IOperationServiceInternal.PrintBanquet(IxteMex.Api.Data.Brd.IReserve banquet, IxteMex.Api.Data.Security.ICredentials credentials) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PrintBanquet", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method PrintBanquet from plugin “{0}” with argument(s) banquet=\"{1}\" ({2})", plugin.Name, banquet == null ? (Guid?) null : banquet.Id, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (banquet == null) {
				throw new ArgumentNullException("banquet");
			}
			// GetReserveSource maps the API reserve to the internal reserve entity outside the
			// scope, matching how orders are mapped.
			Brarovo.CashServer.Services.Data.IReserveEntity reserveSource = GetReserveSource(banquet);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
				PrintBanquet(user, reserveSource);
				Log.Trace(String.Format("End method PrintBanquet from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// Follows the same flow as PrintBanquet, including the absence of an extension-point
		/// check; the only difference is which inner call runs.
		/// </summary>
		void IOperationServiceInternal.PrintTableReservedCheque(IxteMex.Api.Data.Brd.IReserve reserve, IxteMex.Api.Data.Security.ICredentials credentials) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PrintTableReservedCheque", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method PrintTableReservedCheque from plugin “{0}” with argument(s) reserve=\"{1}\" ({2})", plugin.Name, reserve == null ? (Guid?) null : reserve.Id, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (reserve == null) {
				throw new ArgumentNullException("reserve");
			}
			Brarovo.CashServer.Services.Data.IReserveEntity reserveSource = GetReserveSource(reserve);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
				PrintTableReservedCheque(user, reserveSource);
				Log.Trace(String.Format("End method PrintTableReservedCheque from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// Requires paymentType in addition to order and credentials. sum and isPaymentLocal are
		/// forwarded as given, with no sign or range check at this layer.
		/// </summary>
		void IOperationServiceInternal.PayOrderAndPayOutOnUser(IxteMex.Api.Data.Orders.IOrder order, bool isPaymentLocal, IxteMex.Api.Data.Payments.IPaymentType paymentType, decimal sum, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PayOrderAndPayOutOnUser", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			// paymentType is logged by its Id. chequeAdditionalInfo is logged through
			// String.Format, so a null value prints as an empty string.
			Log.Trace(String.Format("Start method PayOrderAndPayOutOnUser from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" paymentType=\"{3}\" sum=\"{4}\" chequeAdditionalInfo=\"{5}\" ({6})", plugin.Name,
				order == null ? (Guid?) null : order.Id, isPaymentLocal, paymentType == null ? (Guid?) null : paymentType.Id, sum, chequeAdditionalInfo, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (paymentType == null) {
				throw new ArgumentNullException("paymentType");
			}
			// Gates on the plugin's AllowedOperations. If the PayoutOnUser bit is clear, a
			// LicenseRestrictionException is thrown before the extension-point check or any entity
			// lookup.
			if ((plugin.AllowedOperations & AllowedOperations.PayoutOnUser) == 0) {
				throw new IxteMex.Api.Exceptions.LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
			}
			// This check is stricter than the business-action check above: only a service whose
			// extensionPoint is exactly None may proceed. A service bound to any event handler
			// throws, including one bound to business actions.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.");
			}
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			// The order is mapped first and then the payment type, both before the scope opens. If
			// the order lookup throws, the payment type is never looked up.
			Brarovo.CashServer.Services.Data.IPaymentType paymentTypeSource = GetPaymentTypeSource(paymentType);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
				PayOrderAndPayOutOnUser(user, orderSource, isPaymentLocal, paymentTypeSource, sum, chequeAdditionalInfo);
				Log.Trace(String.Format("End method PayOrderAndPayOutOnUser from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// Uses the same gates as PayOrderAndPayOutOnUser, the PayoutOnUser bit and an
		/// extensionPoint of None. It takes no payment type or sum.
		/// </summary>
		void IOperationServiceInternal.PayOrder(IxteMex.Api.Data.Orders.IOrder order, bool isPaymentLocal, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PayOrder", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method PayOrder from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})", plugin.Name, order == null ? (Guid?) null : order.Id,
				isPaymentLocal, chequeAdditionalInfo, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			// The bit tested is PayoutOnUser, the same one used by the other payment wrappers in
			// this group.
			if ((plugin.AllowedOperations & AllowedOperations.PayoutOnUser) == 0) {
				throw new IxteMex.Api.Exceptions.LicenseRestrictionException("Method “PayOrder” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
				PayOrder(user, orderSource, isPaymentLocal, chequeAdditionalInfo);
				Log.Trace(String.Format("End method PayOrder from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// doLocal is forwarded unchanged to the inner call. The wrapper is guarded by the
		/// PayoutOnUser bit and the None-only extension point, like PayOrder.
		/// </summary>
		void IOperationServiceInternal.PrintFiscalChequeBeforePaymentOrder(IxteMex.Api.Data.Orders.IOrder order, bool doLocal, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PrintFiscalChequeBeforePaymentOrder", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method PrintFiscalChequeBeforePaymentOrder from plugin “{0}” with argument(s) order=\"{1}\" doLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})", plugin.Name, order == null ? (Guid?) null : order.Id, doLocal, chequeAdditionalInfo, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if ((plugin.AllowedOperations & AllowedOperations.PayoutOnUser) == 0) {
				throw new IxteMex.Api.Exceptions.LicenseRestrictionException("Method “PrintFiscalChequeBeforePaymentOrder” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “PrintFiscalChequeBeforePaymentOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// Only the order is mapped here; chequeAdditionalInfo goes to the inner call as
			// received, null included.
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintFiscalChequeBeforePaymentOrder operation", plugin.Name);
				PrintFiscalChequeBeforePaymentOrder(user, orderSource, doLocal, chequeAdditionalInfo);
				Log.Trace(String.Format("End method PrintFiscalChequeBeforePaymentOrder from plugin “{0}” ({1})", plugin.Name, operationId));
			} 
		}

		/// <summary>
		/// Returns an order. The internal entity from the inner StornoOrder is projected into the
		/// API IOrder shape, so the caller never receives the internal entity.
		/// </summary>
		IxteMex.Api.Data.Orders.IOrder IOperationServiceInternal.StornoOrder(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo) {
			Guid operationId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StornoOrder", new Dictionary<string, object>() {
				{"ApiVersion", "V10Preview2"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
			});
			Log.Trace(String.Format("Start method StornoOrder from plugin “{0}” with argument(s) order=\"{1}\" chequeAdditionalInfo=\"{2}\" ({3})", plugin.Name, order == null ? (Guid?) null : order.Id, chequeAdditionalInfo, operationId));
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if ((plugin.AllowedOperations & AllowedOperations.PayoutOnUser) == 0) {
				throw new IxteMex.Api.Exceptions.LicenseRestrictionException("Method “StornoOrder” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource = GetOrderSource(order);
			using (PreventDisposing()) {
				Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
				// A new Projector is created for each call, so no projector state carries over
				// between calls.
				var returnValue = new Data.Projector().CreateFrom(StornoOrder(user, orderSource, chequeAdditionalInfo));
				// The projected order is written into the End trace line through its ToString
				// before being returned.
				Log.Trace(String.Format("End method StornoOrder from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, operationId));
				return returnValue;
			} 
		}
		#endregion
	}
}
