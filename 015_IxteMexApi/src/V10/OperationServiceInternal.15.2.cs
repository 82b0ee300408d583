/*
 * Lets plugin code run order billing, cooking, printing, reserve printing and payment operations
 * through explicit IOperationServiceInternal methods that share one pipeline. Each call records a
 * telemetry tag set, writes a start trace keyed by a fresh GUID, checks its arguments, and checks
 * the calling context held in extensionPoint. Payment and storno calls also check the plugin's
 * licensed operations. It then converts API objects to internal ones, resolves the user from
 * credentials inside a PreventDisposing guard, and hands off to an internal overload of the same
 * name. Returned orders are turned back into API objects with Projector, and the fields plugin,
 * extensionPoint and Log come from other parts of this partial class.
 */
using System.Linq;

namespace IxteMex.Api.V10 {
/// <summary>
/// Stub for pubic operation service interface to use it from extension point context in plugin code
/// </summary>
internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
	#pragma warning disable 1591

	/// <summary>
	/// All methods below follow the same order. Telemetry and the start trace run before any
	/// validation, so calls that are later rejected are still counted and logged. After that come
	/// the null checks, the context check, conversion of the order, and finally the guarded call to
	/// the internal overload.
	/// </summary>
	void IOperationServiceInternal.PrintBillCheque(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Print.PrinterSelectionMode printerSelectionMode) {
		// A new GUID is created for each call and appears in both the start and end trace lines,
		// so the two can be matched in the log. It is used only for logging and is not passed to
		// the internal operation.
		var operationGuid = global::System.Guid.NewGuid();
		// The tags record the API version and the calling plugin's name and version. The metric is
		// written before validation, so a call that goes on to throw ArgumentNullException is
		// still counted.
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PrintBillCheque",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		// This trace runs before the null checks, so order.Id is read behind a null test. For a
		// null order, String.Format prints an empty value instead of throwing
		// NullReferenceException ahead of the ArgumentNullException below.
		Log.Trace(global::System.String.Format("Start method PrintBillCheque from plugin “{0}” with argument(s) order=\"{1}\" printerSelectionMode=\"{2}\" ({3})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 printerSelectionMode,
		 operationGuid));
		// Credentials are checked before the order, so a call with both null reports
		// "credentials".
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		// Context rule: None, the default operation service, always passes. Any other
		// extensionPoint must include the OrderEditor flag. Example: extensionPoint equal to
		// OrderEditor gives a nonzero AND and passes. A value without that bit gives 0 and throws,
		// with the value named in the message.
		if(extensionPoint != ExtensionPoints.None && ((ExtensionPoints.OrderEditor & extensionPoint) == 0)) {
			throw new global::System.InvalidOperationException(global::System.String.Format("Method “PrintBillCheque” cannot be called using operation service of {0} event handler.", extensionPoint));
		}
		// The order is converted before the guard is taken, so if GetOrderSource throws, no guard
		// is created.
		var orderInternal = GetOrderSource(order);
		// The guard returned by PreventDisposing covers both the user lookup and the operation.
		// The using block disposes it when the block exits, whether it ends normally or by an
		// exception.
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
			// The mode is passed on unchanged. Only the user and the order are converted to
			// internal objects.
			PrintBillCheque(userInternal, orderInternal, printerSelectionMode);
			// The end trace is reached only if the operation returns. If it throws, the log holds
			// only the start line for this GUID.
			Log.Trace(global::System.String.Format("End method PrintBillCheque from plugin “{0}” ({1})",
			 plugin.Name,
			 operationGuid));
		}
	}

	/// <summary>
	/// Follows the same path as PrintBillCheque but returns the string produced by the internal
	/// BillOrder. tapeWidth is logged and passed on as given, with no range check in this method.
	/// </summary>
	string IOperationServiceInternal.BillOrder(IxteMex.Api.Data.Orders.IOrder order, int tapeWidth, IxteMex.Api.Data.Security.ICredentials credentials) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("BillOrder",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		Log.Trace(global::System.String.Format("Start method BillOrder from plugin “{0}” with argument(s) order=\"{1}\" tapeWidth=\"{2}\" ({3})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 tapeWidth,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		if(extensionPoint != ExtensionPoints.None && ((ExtensionPoints.OrderEditor & extensionPoint) == 0)) {
			throw new global::System.InvalidOperationException(global::System.String.Format("Method “BillOrder” cannot be called using operation service of {0} event handler.", extensionPoint));
		}
		var orderInternal = GetOrderSource(order);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
			var result = BillOrder(userInternal, orderInternal, tapeWidth);
			// The returned string is written into the end trace before it is returned.
			Log.Trace(global::System.String.Format("End method BillOrder from plugin “{0}” with {1} ({2})",
			 plugin.Name,
			 result,
			 operationGuid));
			// Returning from inside the using block still disposes the guard, after the result has
			// been computed.
			return result;
		}
	}

	/// <summary>
	/// Same checks and context rule as PrintBillCheque. The internal overload receives only the
	/// user and the order.
	/// </summary>
	void IOperationServiceInternal.CancelBill(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Security.ICredentials credentials) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("CancelBill",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		Log.Trace(global::System.String.Format("Start method CancelBill from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		if(extensionPoint != ExtensionPoints.None && ((ExtensionPoints.OrderEditor & extensionPoint) == 0)) {
			throw new global::System.InvalidOperationException(global::System.String.Format("Method “CancelBill” cannot be called using operation service of {0} event handler.", extensionPoint));
		}
		var orderInternal = GetOrderSource(order);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
			CancelBill(userInternal, orderInternal);
			Log.Trace(global::System.String.Format("End method CancelBill from plugin “{0}” ({1})",
			 plugin.Name,
			 operationGuid));
		}
	}

	/// <summary>
	/// course is logged through its string form and passed on as given. Only credentials and order
	/// are null-checked.
	/// </summary>
	void IOperationServiceInternal.StartCourseCooking(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Orders.OrderItemCourse course, IxteMex.Api.Data.Security.ICredentials credentials) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StartCourseCooking",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		Log.Trace(global::System.String.Format("Start method StartCourseCooking from plugin “{0}” with argument(s) order=\"{1}\" course=\"{2}\" ({3})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 course,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		if(extensionPoint != ExtensionPoints.None && ((ExtensionPoints.OrderEditor & extensionPoint) == 0)) {
			throw new global::System.InvalidOperationException(global::System.String.Format("Method “StartCourseCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
		}
		var orderInternal = GetOrderSource(order);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
			StartCourseCooking(userInternal, orderInternal, course);
			Log.Trace(global::System.String.Format("End method StartCourseCooking from plugin “{0}” ({1})",
			 plugin.Name,
			 operationGuid));
		}
	}

	/// <summary>
	/// Same path, with one more required argument. A null products list is rejected, but an empty
	/// list is passed on without a check here.
	/// </summary>
	void IOperationServiceInternal.StartProductsCooking(IxteMex.Api.Data.Orders.IOrder order, global::System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IOrderCookingItem> products, IxteMex.Api.Data.Security.ICredentials credentials) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StartProductsCooking",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		// Count() comes from System.Linq, which is why the file imports it. A null list is logged
		// as the text "null". Example: a list of 3 items logs "products within 3 items".
		Log.Trace(global::System.String.Format("Start method StartProductsCooking from plugin “{0}” with argument(s) order=\"{1}\" products within {2} items ({3})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 products == null ? (object)"null" : products.Count(),
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		// products is checked after credentials and order, so a call with a null order and null
		// products reports "order".
		if (products == null) {
			throw new global::System.ArgumentNullException("products");
		}
		if(extensionPoint != ExtensionPoints.None && ((ExtensionPoints.OrderEditor & extensionPoint) == 0)) {
			throw new global::System.InvalidOperationException(global::System.String.Format("Method “StartProductsCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
		}
		var orderInternal = GetOrderSource(order);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
			StartProductsCooking(userInternal, orderInternal, products);
			Log.Trace(global::System.String.Format("End method StartProductsCooking from plugin “{0}” ({1})",
			 plugin.Name,
			 operationGuid));
		}
	}

	/// <summary>
	/// Skips the extensionPoint check entirely, so it can be called from any handler's operation
	/// service. The reserve is converted with GetReserveSource instead of GetOrderSource.
	/// </summary>
	void IOperationServiceInternal.PrintBanquet(IxteMex.Api.Data.Brd.IReserve banquet, IxteMex.Api.Data.Security.ICredentials credentials) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PrintBanquet",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		Log.Trace(global::System.String.Format("Start method PrintBanquet from plugin “{0}” with argument(s) banquet=\"{1}\" ({2})",
		 plugin.Name,
		 banquet == null ? (object)null : banquet.Id,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (banquet == null) {
			throw new global::System.ArgumentNullException("banquet");
		}
		var banquetInternal = GetReserveSource(banquet);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
			PrintBanquet(userInternal, banquetInternal);
			Log.Trace(global::System.String.Format("End method PrintBanquet from plugin “{0}” ({1})",
			 plugin.Name,
			 operationGuid));
		}
	}

	/// <summary>
	/// Same shape as PrintBanquet, including the missing context check. The reserve goes through
	/// GetReserveSource before the guard is taken.
	/// </summary>
	void IOperationServiceInternal.PrintTableReservedCheque(IxteMex.Api.Data.Brd.IReserve reserve, IxteMex.Api.Data.Security.ICredentials credentials) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PrintTableReservedCheque",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		Log.Trace(global::System.String.Format("Start method PrintTableReservedCheque from plugin “{0}” with argument(s) reserve=\"{1}\" ({2})",
		 plugin.Name,
		 reserve == null ? (object)null : reserve.Id,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (reserve == null) {
			throw new global::System.ArgumentNullException("reserve");
		}
		var reserveInternal = GetReserveSource(reserve);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
			PrintTableReservedCheque(userInternal, reserveInternal);
			Log.Trace(global::System.String.Format("End method PrintTableReservedCheque from plugin “{0}” ({1})",
			 plugin.Name,
			 operationGuid));
		}
	}

	/// <summary>
	/// Belongs to the fiscal group, whose checks run in this order: credentials, order and
	/// paymentType null checks, then the license, then the context. This method also converts a
	/// payment type in addition to the order.
	/// </summary>
	void IOperationServiceInternal.PayOrderAndPayOutOnUser(IxteMex.Api.Data.Orders.IOrder order, bool isPaymentLocal, IxteMex.Api.Data.Payments.IPaymentType paymentType, decimal sum, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PayOrderAndPayOutOnUser",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		// paymentType is logged by Id behind a null test, the same way as the order.
		// chequeAdditionalInfo is logged through its string form.
		Log.Trace(global::System.String.Format("Start method PayOrderAndPayOutOnUser from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" paymentType=\"{3}\" sum=\"{4}\" chequeAdditionalInfo=\"{5}\" ({6})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 isPaymentLocal,
		 paymentType == null ? (object)null : paymentType.Id,
		 sum,
		 chequeAdditionalInfo,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		if (paymentType == null) {
			throw new global::System.ArgumentNullException("paymentType");
		}
		// The plugin's AllowedOperations must contain the FiscalOperations bit. If the AND yields
		// None, LicenseRestrictionException is thrown. The license is checked before the context,
		// so an unlicensed plugin calling from an event handler gets the license error first.
		if((plugin.AllowedOperations & global::IxteMex.Api.Licensing.LicensedOperations.FiscalOperations) == global::IxteMex.Api.Licensing.LicensedOperations.None) {
			throw new global::IxteMex.Api.Exceptions.LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
		}
		// This rule is stricter than the order-editor rule above. Any extensionPoint other than
		// None is rejected, including OrderEditor, so only the default operation service can call
		// this method.
		if(extensionPoint != ExtensionPoints.None) {
			throw new global::System.InvalidOperationException("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.");
		}
		var orderInternal = GetOrderSource(order);
		// Both conversions happen before the guard. A failure in either one leaves no guard to
		// dispose.
		var paymentTypeInternal = GetPaymentTypeSource(paymentType);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
			// isPaymentLocal, sum and chequeAdditionalInfo are passed on as given. This method
			// checks neither the sum's value nor chequeAdditionalInfo for null.
			PayOrderAndPayOutOnUser(userInternal, orderInternal, isPaymentLocal, paymentTypeInternal, sum, chequeAdditionalInfo);
			Log.Trace(global::System.String.Format("End method PayOrderAndPayOutOnUser from plugin “{0}” ({1})",
			 plugin.Name,
			 operationGuid));
		}
	}

	/// <summary>
	/// Follows the same fiscal path as PayOrderAndPayOutOnUser, without a payment type or sum. It
	/// converts only the order.
	/// </summary>
	void IOperationServiceInternal.PayOrder(IxteMex.Api.Data.Orders.IOrder order, bool isPaymentLocal, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PayOrder",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		Log.Trace(global::System.String.Format("Start method PayOrder from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 isPaymentLocal,
		 chequeAdditionalInfo,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		// This is the same FiscalOperations license test as in the other fiscal methods, and it
		// runs before the context rule.
		if((plugin.AllowedOperations & global::IxteMex.Api.Licensing.LicensedOperations.FiscalOperations) == global::IxteMex.Api.Licensing.LicensedOperations.None) {
			throw new global::IxteMex.Api.Exceptions.LicenseRestrictionException("Method “PayOrder” isn't licensed.");
		}
		if(extensionPoint != ExtensionPoints.None) {
			throw new global::System.InvalidOperationException("Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");
		}
		var orderInternal = GetOrderSource(order);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
			PayOrder(userInternal, orderInternal, isPaymentLocal, chequeAdditionalInfo);
			Log.Trace(global::System.String.Format("End method PayOrder from plugin “{0}” ({1})",
			 plugin.Name,
			 operationGuid));
		}
	}

	/// <summary>
	/// Follows the same fiscal path and ordering as PayOrder. doLocal and chequeAdditionalInfo are
	/// passed on unchanged.
	/// </summary>
	void IOperationServiceInternal.PrintFiscalChequeBeforePaymentOrder(IxteMex.Api.Data.Orders.IOrder order, bool doLocal, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("PrintFiscalChequeBeforePaymentOrder",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		Log.Trace(global::System.String.Format("Start method PrintFiscalChequeBeforePaymentOrder from plugin “{0}” with argument(s) order=\"{1}\" doLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 doLocal,
		 chequeAdditionalInfo,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		if((plugin.AllowedOperations & global::IxteMex.Api.Licensing.LicensedOperations.FiscalOperations) == global::IxteMex.Api.Licensing.LicensedOperations.None) {
			throw new global::IxteMex.Api.Exceptions.LicenseRestrictionException("Method “PrintFiscalChequeBeforePaymentOrder” isn't licensed.");
		}
		if(extensionPoint != ExtensionPoints.None) {
			throw new global::System.InvalidOperationException("Method “PrintFiscalChequeBeforePaymentOrder” cannot be called using operation service of notification event handler, use default operation service.");
		}
		var orderInternal = GetOrderSource(order);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling PrintFiscalChequeBeforePaymentOrder operation", plugin.Name);
			PrintFiscalChequeBeforePaymentOrder(userInternal, orderInternal, doLocal, chequeAdditionalInfo);
			Log.Trace(global::System.String.Format("End method PrintFiscalChequeBeforePaymentOrder from plugin “{0}” ({1})",
			 plugin.Name,
			 operationGuid));
		}
	}

	/// <summary>
	/// Follows the fiscal path, with the license check and the None-only context, and returns an
	/// order.
	/// </summary>
	IxteMex.Api.Data.Orders.IOrder IOperationServiceInternal.StornoOrder(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("StornoOrder",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		Log.Trace(global::System.String.Format("Start method StornoOrder from plugin “{0}” with argument(s) order=\"{1}\" chequeAdditionalInfo=\"{2}\" ({3})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 chequeAdditionalInfo,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		if((plugin.AllowedOperations & global::IxteMex.Api.Licensing.LicensedOperations.FiscalOperations) == global::IxteMex.Api.Licensing.LicensedOperations.None) {
			throw new global::IxteMex.Api.Exceptions.LicenseRestrictionException("Method “StornoOrder” isn't licensed.");
		}
		if(extensionPoint != ExtensionPoints.None) {
			throw new global::System.InvalidOperationException("Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.");
		}
		var orderInternal = GetOrderSource(order);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
			// The internal result is converted to an API IOrder with a new Projector before it is
			// logged. The end trace therefore shows the converted object, and the caller receives
			// that object rather than the internal one.
			var result = new IxteMex.Api.V10.Data.Projector().CreateFrom(StornoOrder(userInternal, orderInternal, chequeAdditionalInfo));
			Log.Trace(global::System.String.Format("End method StornoOrder from plugin “{0}” with {1} ({2})",
			 plugin.Name,
			 result,
			 operationGuid));
			return result;
		}
	}

	/// <summary>
	/// Has no license check, but like the fiscal group it accepts only the default operation
	/// service: any extensionPoint other than None throws.
	/// </summary>
	global::System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Security.ICredentials credentials) {
		var operationGuid = global::System.Guid.NewGuid();
		Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("SplitOrderBetweenCashRegisters",
		 new global::System.Collections.Generic.Dictionary<string, object>
		 {
		        {
		            "ApiVersion", "V10"
		        },
		        {
		            "Plugin.name", plugin.Name
		        },
		        {
		            "Plugin.version", plugin.Version
		        }
		 });
		Log.Trace(global::System.String.Format("Start method SplitOrderBetweenCashRegisters from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
		 plugin.Name,
		 order == null ? (object)null : order.Id,
		 operationGuid));
		if (credentials == null) {
			throw new global::System.ArgumentNullException("credentials");
		}
		if (order == null) {
			throw new global::System.ArgumentNullException("order");
		}
		if(extensionPoint != ExtensionPoints.None) {
			throw new global::System.InvalidOperationException("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");
		}
		var orderInternal = GetOrderSource(order);
		using(var guard = PreventDisposing()) {
			var userInternal = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
			// A single Projector converts every order in the list.
			var projector = new IxteMex.Api.V10.Data.Projector();
			// ToList forces the conversion to run while the guard is still held. Without it,
			// Select would be deferred until the caller enumerated the result, which would happen
			// after the guard was disposed.
			var result = SplitOrderBetweenCashRegisters(userInternal, orderInternal).Select(e => (IxteMex.Api.Data.Orders.IOrder)
			 projector.CreateFrom(e)).ToList();
			// Only the number of resulting orders is logged, not the orders themselves. Example: a
			// split into two orders logs "with 2 items".
			Log.Trace(global::System.String.Format("End method SplitOrderBetweenCashRegisters from plugin “{0}” with {1} items ({2})",
			 plugin.Name,
			 result.Count,
			 operationGuid));
			return result;
		}
	}


	#pragma warning restore 1591
}
}
