/*
 * Explicit IOperationServiceInternal members that a plugin calls to pay, reverse, split or print
 * orders, check edit and stop-list rules, and register payment processors. Each one follows the
 * same sequence. It tags a metric with the API version and plugin name and version, writes a trace
 * start line, and validates its arguments, licence flags and extension point. It then resolves API
 * entities to their server sources and, inside a PreventDisposing scope, resolves the user and
 * calls the same-named overload that takes server-side values. Results are projected back to API
 * types with a Data.Projector before the end trace line is written and the value is returned.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Core;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		void IOperationServiceInternal.PrintTableReservedCheque(IReserve reserve, ICredentials credentials)
		{
			// The trace level is read once per call so that the start and end lines agree even if
			// logging configuration changes mid-call.
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			// A fresh GUID correlates this call's start and end trace lines. When tracing is off,
			// an empty string avoids the allocation, since it is only used inside the isTraced
			// branches.
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			// The metric is recorded before any validation, so calls later rejected for null
			// arguments, licensing or extension point are still counted.
			BrarovoMetrics.RecordWithTags("brarovo.api.print_table_reserved_cheque", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				// The null-conditional reserve?.Id lets the start line be logged even when reserve
				// is null, which happens here before the null check below throws.
				Log.Trace($"Start method PrintTableReservedCheque from plugin “{plugin.Name}” with argument(s) reserve=\"{reserve?.Id}\" ({traceId})");
			}
			// Credentials are checked before reserve, so a call with both null reports
			// "credentials".
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}
			// The reserve source is resolved before entering the PreventDisposing scope, while the
			// user is resolved inside it. Unlike the payment methods, this one has no licence or
			// extension-point check.
			var reserveSource = GetReserveSource(reserve);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
				PrintTableReservedCheque(user, reserveSource);
				if (isTraced)
				{
					// The end line is written only on success. An exception from the inner call
					// skips it, leaving a start line without a matching end for that traceId.
					Log.Trace($"End method PrintTableReservedCheque from plugin “{plugin.Name}” ({traceId})");
				}
			}
		}
		void IOperationServiceInternal.PayOrderAndPayOutOnUser(IOrder order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.pay_order_and_pay_out_on_user", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				// Every argument except credentials appears in the start line, and entity
				// arguments are logged by Id only.
				Log.Trace($"Start method PayOrderAndPayOutOnUser from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" isPaymentLocal=\"{isPaymentLocal}\" paymentType=\"{paymentType?.Id}\" sum=\"{sum}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({traceId})");
			}
			// Null checks run in the order credentials, order, paymentType, so only the first null
			// argument is reported.
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (paymentType == null)
			{
				throw new ArgumentNullException("paymentType");
			}
			// AllowedOperations is a flag set, and a zero AND result means the PaymentManage bit
			// is absent. For example, a plugin holding only PaymentProcess is refused here with
			// LicenseRestrictionException.
			if ((plugin.AllowedOperations & Operations.PaymentManage) == 0)
			{
				throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
			}
			// Only the default operation service, whose extensionPoint is ExtensionPoints.None,
			// may run this. Services handed to notification event handlers are rejected with
			// InvalidOperationException.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// Both the order and the payment type are converted to their server sources before the
			// scope opens. Either conversion can therefore fail before the user is looked up.
			var orderSource = GetOrderSource(order);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
				// isPaymentLocal, sum and chequeAdditionalInfo pass through unchanged. No range
				// check on sum is made at this level.
				PayOrderAndPayOutOnUser(user, orderSource, isPaymentLocal, paymentTypeSource, sum, chequeAdditionalInfo);
				if (isTraced)
				{
					Log.Trace($"End method PayOrderAndPayOutOnUser from plugin “{plugin.Name}” ({traceId})");
				}
			}
		}
		void IOperationServiceInternal.PayOrder(IOrder order, bool isPaymentLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.pay_order", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				Log.Trace($"Start method PayOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" isPaymentLocal=\"{isPaymentLocal}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({traceId})");
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// PayOrder requires the same PaymentManage licence as PayOrderAndPayOutOnUser,
			// StornoOrder and PrintFiscalChequeBeforePaymentOrder.
			if ((plugin.AllowedOperations & Operations.PaymentManage) == 0)
			{
				throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
				// Unlike PayOrderAndPayOutOnUser, no payment type is passed here, so the inner
				// overload receives only the order, the locality flag and the cheque info.
				PayOrder(user, orderSource, isPaymentLocal, chequeAdditionalInfo);
				if (isTraced)
				{
					Log.Trace($"End method PayOrder from plugin “{plugin.Name}” ({traceId})");
				}
			}
		}
		void IOperationServiceInternal.PrintFiscalChequeBeforePaymentOrder(IOrder order, bool doLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.print_fiscal_cheque_before_payment_order", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				Log.Trace($"Start method PrintFiscalChequeBeforePaymentOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" doLocal=\"{doLocal}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({traceId})");
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// The licence check comes after the null checks. A null order on an unlicensed plugin
			// therefore throws ArgumentNullException, not LicenseRestrictionException.
			if ((plugin.AllowedOperations & Operations.PaymentManage) == 0)
			{
				throw new LicenseRestrictionException("Method “PrintFiscalChequeBeforePaymentOrder” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “PrintFiscalChequeBeforePaymentOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintFiscalChequeBeforePaymentOrder operation", plugin.Name);
				// doLocal is forwarded as the inner overload's locality flag, just as
				// isPaymentLocal is in PayOrder.
				PrintFiscalChequeBeforePaymentOrder(user, orderSource, doLocal, chequeAdditionalInfo);
				if (isTraced)
				{
					Log.Trace($"End method PrintFiscalChequeBeforePaymentOrder from plugin “{plugin.Name}” ({traceId})");
				}
			}
		}
		IOrder IOperationServiceInternal.StornoOrder(IOrder order, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.storno_order", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				Log.Trace($"Start method StornoOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({traceId})");
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if ((plugin.AllowedOperations & Operations.PaymentManage) == 0)
			{
				throw new LicenseRestrictionException("Method “StornoOrder” isn't licensed.");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
				// The server order returned by the inner StornoOrder is projected into an API
				// IOrder. The caller receives that projection, not the order object it passed in.
				var result = new Data.Projector().CreateFrom(StornoOrder(user, orderSource, chequeAdditionalInfo));
				if (isTraced)
				{
					// The result is embedded with its default string form, so the end line shows
					// whatever the projected order's ToString produces.
					Log.Trace($"End method StornoOrder from plugin “{plugin.Name}” with {result} ({traceId})");
				}
				return result;
			}
		}
		/// <summary>
		/// This method needs no licence flag, but it still refuses notification-handler services
		/// like the payment methods do.
		/// </summary>
		IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.split_order_between_cash_registers", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				Log.Trace($"Start method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({traceId})");
			}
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
				throw new InvalidOperationException("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
				// The inner call yields server order entities, one per resulting order; the
				// projection below turns them into API orders.
				var splitOrderSources = SplitOrderBetweenCashRegisters(user, orderSource);
				// A single projector is shared by all items of this call's projection.
				var projector = new Data.Projector();
				// ToList materialises the projection inside the scope. That makes the count
				// available for the trace line and returns a concrete List as the IReadOnlyList.
				var result = splitOrderSources.Select((IBaseOrderEntity e) => (IOrder)projector.CreateFrom(e)).ToList();
				if (isTraced)
				{
					Log.Trace($"End method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
				}
				return result;
			}
		}
		/// <summary>
		/// No credentials are taken, so no user is resolved. Only the order and the extension point
		/// are validated before the check runs.
		/// </summary>
		CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.need_to_split_order_before_payment", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				Log.Trace($"Start method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({traceId})");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
				// The inner result is already a CheckSplitResultDto and is returned without
				// projection.
				var result = NeedToSplitOrderBeforePayment(orderSource);
				if (isTraced)
				{
					Log.Trace($"End method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with {result} ({traceId})");
				}
				return result;
			}
		}
		/// <summary>
		/// There are no arguments, credentials, licence check or extension-point check. The call
		/// goes straight to the inner query once the scope is open.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_types_to_pay_out_on_user", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				Log.Trace($"Start method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” ({traceId})");
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
				var paymentTypes = GetPaymentTypesToPayOutOnUser();
				var projector = new Data.Projector();
				// Each server-side payment type is projected into the API IPaymentType. The
				// lambda's parameter type is spelled out because both namespaces define
				// IPaymentType.
				var result = paymentTypes.Select((Brarovo.CashServer.Services.Data.IPaymentType e) => (IPaymentType)projector.CreateFrom(e)).ToList();
				if (isTraced)
				{
					Log.Trace($"End method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
				}
				return result;
			}
		}
		/// <summary>
		/// CheckCanEditOrder has neither a licence nor an extension-point check, so
		/// notification-handler services may call it.
		/// </summary>
		bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.check_can_edit_order", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				Log.Trace($"Start method CheckCanEditOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({traceId})");
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			// The order is converted before the scope, and the boolean from the inner check is
			// returned as is.
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
				var result = CheckCanEditOrder(user, orderSource);
				if (isTraced)
				{
					Log.Trace($"End method CheckCanEditOrder from plugin “{plugin.Name}” with {result} ({traceId})");
				}
				return result;
			}
		}
		/// <summary>
		/// productsAndAmount is not null-checked here and reaches the inner overload unchanged.
		/// Only credentials are validated.
		/// </summary>
		ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.check_stop_list_products_selling_restrictions", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				// The dictionary is interpolated directly, so the trace shows its ToString output
				// rather than its entries.
				Log.Trace($"Start method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with argument(s) productsAndAmount=\"{productsAndAmount}\" ({traceId})");
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", plugin.Name);
				// The inner result is already a ProductsSellingRestrictions and needs no
				// projection.
				var result = CheckStopListProductsSellingRestrictions(user, productsAndAmount);
				if (isTraced)
				{
					Log.Trace($"End method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with {result} ({traceId})");
				}
				return result;
			}
		}
		/// <summary>
		/// Registration needs the PaymentProcess flag, not PaymentManage, and does not check
		/// credentials or the extension point.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
		{
			var isTraced = ((ILoggerWrapper)Log).Logger.IsEnabledFor(Level.Trace);
			var traceId = isTraced ? Guid.NewGuid().ToString() : String.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_payment_system", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraced)
			{
				// paymentProcessor is logged through its own string form, because it has no Id to
				// show.
				Log.Trace($"Start method RegisterPaymentSystem from plugin “{plugin.Name}” with argument(s) paymentProcessor=\"{paymentProcessor}\" canProcessPaymentReturnWithoutOrder=\"{canProcessPaymentReturnWithoutOrder}\" fiscalPaymentTypeGroup=\"{fiscalPaymentTypeGroup}\" ({traceId})");
			}
			if (paymentProcessor == null)
			{
				throw new ArgumentNullException("paymentProcessor");
			}
			if ((plugin.AllowedOperations & Operations.PaymentProcess) == 0)
			{
				throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
				var disposable = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
				// The same handle returned by registration is added to the plugin's resources and
				// also wrapped for the caller. Both the plugin and the caller's
				// RemotableDisposable refer to one object.
				plugin.AddResource(disposable);
				// The caller receives a RemotableDisposable wrapper instead of the raw handle from
				// RegisterPaymentSystem.
				var result = new RemotableDisposable(disposable);
				if (isTraced)
				{
					Log.Trace($"End method RegisterPaymentSystem from plugin “{plugin.Name}” with {result} ({traceId})");
				}
				return result;
			}
		}
	}
}
