/*
 * Each method here is an explicit IOperationServiceInternal entry point through which a plugin
 * cancels a bill, starts cooking, prints banquet or reserve cheques, pays, stornos or splits an
 * order. Every method follows one pipeline: record a metric tagged with the plugin, optionally
 * trace the start, reject null arguments, then apply the license and extension-point rules that
 * method uses. It then maps the API objects to server-side ones with GetOrderSource,
 * GetReserveSource or GetPaymentTypeSource, resolves the user inside a PreventDisposing scope, and
 * delegates to the same-named internal overload. StornoOrder and SplitOrderBetweenCashRegisters
 * turn internal results back into API orders with Projector.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using ILogger = log4net.ILog;
using ChequeAdditionalInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IReserve = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve;
using IPaymentType = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials)
        {
            // Trace state is read once so the start and end messages are either both built or both
            // skipped; the Guid is created only when tracing is on and pairs the two messages of
            // one call in the log.
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            // The metric is recorded before any validation, so calls that later fail on null
            // arguments, licensing or the extension point are still counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.cancel_bill", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // The null-conditional order?.Id is needed because this trace runs before the null
            // checks below.
            if (logTrace)
                Log.Trace($"Start method CancelBill from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({traceId})");

            // Credentials are checked before order, so a call with both null reports credentials
            // as the parameter name.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");

            // A service handed to an event handler has a non-None extension point and is accepted
            // only if that point includes the OrderEditor flag. The default service (None) always
            // passes. For example, a handler whose point has OrderEditor set together with other
            // flags is allowed, while one without that flag gets InvalidOperationException.
            if (this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None)
            {
                string message = $"Method “CancelBill” cannot be called using operation service of {this.extensionPoint} event handler.";
                throw new InvalidOperationException(message);
            }

            // The API order is mapped to the server-side order before entering the
            // PreventDisposing scope and before the credentials are turned into a user.
            var src = GetOrderSource(order);
            // The user lookup and the internal operation run within the disposable returned by
            // PreventDisposing, which is disposed on leaving the block even when the operation
            // throws.
            using (PreventDisposing())
            {
                // The user is resolved from the credentials only after every argument and access
                // rule has passed.
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
                // Delegates to the private overload taking the internal user and order; the end
                // trace is reached only when it returns normally, so a start trace without a
                // matching end for the same trace id marks a failed call.
                CancelBill(user, src);
                if (logTrace)
                    Log.Trace($"End method CancelBill from plugin “{plugin.Name}” ({traceId})");
            }
        }

        /// <summary>
        /// Follows the same path as CancelBill; course is only printed in the trace and handed to
        /// the internal overload, with no validation here.
        /// </summary>
        void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials)
        {
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.start_course_cooking", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTrace)
                Log.Trace($"Start method StartCourseCooking from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" course=\"{course}\" ({traceId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");

            // Same rule as CancelBill: the default service or any extension point that includes
            // OrderEditor is accepted.
            if (this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None)
            {
                string message = $"Method “StartCourseCooking” cannot be called using operation service of {this.extensionPoint} event handler.";
                throw new InvalidOperationException(message);
            }

            // The order is mapped before the scope; course is passed on unchanged.
            var src = GetOrderSource(order);
            using (PreventDisposing())
            {
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                // The internal overload receives the server-side order together with the API
                // course value as given.
                StartCourseCooking(user, src, course);
                if (logTrace)
                    Log.Trace($"End method StartCourseCooking from plugin “{plugin.Name}” ({traceId})");
            }
        }

        /// <summary>
        /// Unlike the other order methods, this one also requires a non-null products list, checked
        /// after credentials and order.
        /// </summary>
        void IOperationServiceInternal.StartProductsCooking(IOrder order, IReadOnlyList<IOrderCookingItem> products, ICredentials credentials)
        {
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.start_products_cooking", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // The item count is guarded for null because the products check comes later; for
            // example three items log "products within 3 items", a null list logs "products within
            // null items".
            if (logTrace)
                Log.Trace($"Start method StartProductsCooking from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" products within {(products == null ? "null" : products.Count().ToString())} items ({traceId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            // An empty products list passes this check and is handed to the internal overload as
            // is.
            if (products == null)
                throw new ArgumentNullException("products");

            if (this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None)
            {
                string message = $"Method “StartProductsCooking” cannot be called using operation service of {this.extensionPoint} event handler.";
                throw new InvalidOperationException(message);
            }

            var src = GetOrderSource(order);
            using (PreventDisposing())
            {
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
                // The products list is passed through unchanged; only the order is mapped to its
                // server-side form.
                StartProductsCooking(user, src, products);
                if (logTrace)
                    Log.Trace($"End method StartProductsCooking from plugin “{plugin.Name}” ({traceId})");
            }
        }

        /// <summary>
        /// Prints a banquet reserve; there is no license or extension-point check, so the service
        /// of any event handler may call it.
        /// </summary>
        void IOperationServiceInternal.PrintBanquet(IReserve banquet, ICredentials credentials)
        {
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.print_banquet", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTrace)
                Log.Trace($"Start method PrintBanquet from plugin “{plugin.Name}” with argument(s) banquet=\"{banquet?.Id}\" ({traceId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (banquet == null)
                throw new ArgumentNullException("banquet");

            // The banquet is mapped with GetReserveSource rather than GetOrderSource.
            var src = GetReserveSource(banquet);
            using (PreventDisposing())
            {
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
                // Delegates to the internal overload with the server-side reserve and the resolved
                // user.
                PrintBanquet(user, src);
                if (logTrace)
                    Log.Trace($"End method PrintBanquet from plugin “{plugin.Name}” ({traceId})");
            }
        }

        /// <summary>
        /// Same shape as PrintBanquet: the reserve is mapped with GetReserveSource and no
        /// extension-point or license rule applies.
        /// </summary>
        void IOperationServiceInternal.PrintTableReservedCheque(IReserve reserve, ICredentials credentials)
        {
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.print_table_reserved_cheque", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTrace)
                Log.Trace($"Start method PrintTableReservedCheque from plugin “{plugin.Name}” with argument(s) reserve=\"{reserve?.Id}\" ({traceId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (reserve == null)
                throw new ArgumentNullException("reserve");

            // The reserve is mapped to its server-side form before the user is resolved.
            var src = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
                PrintTableReservedCheque(user, src);
                if (logTrace)
                    Log.Trace($"End method PrintTableReservedCheque from plugin “{plugin.Name}” ({traceId})");
            }
        }

        /// <summary>
        /// Pays an order with the given payment type and sum; both licensing and the
        /// default-service rule apply, and paymentType is required in addition to order.
        /// </summary>
        void IOperationServiceInternal.PayOrderAndPayOutOnUser(IOrder order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.pay_order_and_pay_out_on_user", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            // The trace records the payment type id and the sum as passed; neither the sign nor
            // the size of sum is checked here.
            if (logTrace)
                Log.Trace($"Start method PayOrderAndPayOutOnUser from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" isPaymentLocal=\"{isPaymentLocal}\" paymentType=\"{paymentType?.Id}\" sum=\"{sum}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({traceId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            // The plugin's allowed operations must include the PaymentExecuting bit; for example a
            // plugin whose flags carry other operations but not that bit is rejected before any
            // extension-point check.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
                throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");

            // Stricter than the OrderEditor rule above: any non-None extension point is rejected,
            // even one that includes OrderEditor, so only the default operation service may pay.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Both the order and the payment type are mapped to server-side objects before the
            // scope; a failure in either happens before the user is looked up.
            var src = GetOrderSource(order);
            var pt = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
                // Delegates with isPaymentLocal, the sum and chequeAdditionalInfo unchanged;
                // chequeAdditionalInfo may be null since it is never checked.
                PayOrderAndPayOutOnUser(user, src, isPaymentLocal, pt, sum, chequeAdditionalInfo);
                if (logTrace)
                    Log.Trace($"End method PayOrderAndPayOutOnUser from plugin “{plugin.Name}” ({traceId})");
            }
        }

        /// <summary>
        /// Pays the order without naming a payment type or sum; the same license and
        /// default-service rules as PayOrderAndPayOutOnUser apply.
        /// </summary>
        void IOperationServiceInternal.PayOrder(IOrder order, bool isPaymentLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.pay_order", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTrace)
                Log.Trace($"Start method PayOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" isPaymentLocal=\"{isPaymentLocal}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({traceId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");

            // Licensing is checked before the extension point, so an unlicensed plugin gets
            // LicenseRestrictionException even from an event handler's service.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
                throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");

            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var src = GetOrderSource(order);
            using (PreventDisposing())
            {
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
                // isPaymentLocal and chequeAdditionalInfo pass through unchanged to the internal
                // overload.
                PayOrder(user, src, isPaymentLocal, chequeAdditionalInfo);
                if (logTrace)
                    Log.Trace($"End method PayOrder from plugin “{plugin.Name}” ({traceId})");
            }
        }

        /// <summary>
        /// Prints the fiscal cheque ahead of payment; it is gated exactly like the payment methods,
        /// requiring PaymentExecuting and the default service.
        /// </summary>
        void IOperationServiceInternal.PrintFiscalChequeBeforePaymentOrder(IOrder order, bool doLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.print_fiscal_cheque_before_payment_order", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTrace)
                Log.Trace($"Start method PrintFiscalChequeBeforePaymentOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" doLocal=\"{doLocal}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({traceId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");

            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
                throw new LicenseRestrictionException("Method “PrintFiscalChequeBeforePaymentOrder” isn't licensed.");

            // Any non-None extension point is rejected here, just as for the payment methods.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “PrintFiscalChequeBeforePaymentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var src = GetOrderSource(order);
            using (PreventDisposing())
            {
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintFiscalChequeBeforePaymentOrder operation", plugin.Name);
                // doLocal and chequeAdditionalInfo are forwarded unchanged; only the order and
                // credentials are converted.
                PrintFiscalChequeBeforePaymentOrder(user, src, doLocal, chequeAdditionalInfo);
                if (logTrace)
                    Log.Trace($"End method PrintFiscalChequeBeforePaymentOrder from plugin “{plugin.Name}” ({traceId})");
            }
        }

        /// <summary>
        /// Returns an order, unlike the other void methods: the internal result is projected back
        /// into an API IOrder.
        /// </summary>
        IOrder IOperationServiceInternal.StornoOrder(IOrder order, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.storno_order", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTrace)
                Log.Trace($"Start method StornoOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({traceId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");

            // The same PaymentExecuting license bit guards storno as payment.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
                throw new LicenseRestrictionException("Method “StornoOrder” isn't licensed.");

            // Storno also requires the default operation service.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var src = GetOrderSource(order);
            using (PreventDisposing())
            {
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
                // A new Projector converts the server-side order returned by the internal
                // StornoOrder into an API object; the projection happens inside the scope, before
                // the end trace.
                var data = new Projector().CreateFrom(StornoOrder(user, src, chequeAdditionalInfo));
                if (logTrace)
                    Log.Trace($"End method StornoOrder from plugin “{plugin.Name}” with {data} ({traceId})");
                // The projected order is returned from inside the using block, so the scope is
                // disposed after the result has been built.
                return data;
            }
        }

        /// <summary>
        /// Needs no license check, but like the payment methods it accepts only the default
        /// operation service.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
        {
            var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.split_order_between_cash_registers", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview1" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });

            if (logTrace)
                Log.Trace($"Start method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({traceId})");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");

            // Any event handler's service is rejected here, including one whose extension point
            // includes OrderEditor.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var src = GetOrderSource(order);

            // The user lookup, the split and the projection of every resulting order all happen
            // inside this scope.
            using (PreventDisposing())
            {
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
                // One projector instance is shared across all orders produced by the split.
                var projector = new Projector();
                // ToList forces every projection to run here inside the scope; a lazy Select would
                // defer the projection until the caller enumerated the list, after the scope had
                // ended.
                var result = SplitOrderBetweenCashRegisters(user, src)
                    .Select(e => projector.CreateFrom(e)).ToList();
                if (logTrace)
                    Log.Trace($"End method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with {result.Count} items ({traceId})");
                return result;
            }
        }

    }
}
