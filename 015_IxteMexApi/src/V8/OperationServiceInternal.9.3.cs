/*
 * Explicit implementations of the V8 plugin operation-service interface. Each one logs a start
 * trace tagged with a fresh request id and validates its arguments. Depending on the operation, it
 * also checks the plugin's license and the extension point the service instance was created for.
 * It then turns the plugin-facing objects into internal sources through GetOrderSource,
 * GetReserveSource or GetPaymentTypeSource. Inside a PreventDisposing scope it records a metric
 * tagged with the API version and the plugin's name and version, resolves the user from the
 * credentials, and delegates to a same-named overload that takes internal types, projecting
 * internal results back with Projector. Validation and source lookup run before the scope, so
 * failures there throw without recording a metric.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using Brarovo.Telemetry;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Gated to the default service or an OrderClosing handler. The string from the internal
        /// overload is returned as it is, with no projection. The request id appears only in the
        /// start and end traces so the two can be paired in the log; if anything throws, no end
        /// trace is written.
        /// </summary>
        string IOperationServiceInternal.BillOrder(IOrder order, int tapeWidth, ICredentials credentials)
        {
            Guid requestId = Guid.NewGuid();
            // The trace runs before the null checks, which is why it reads order?.Id. A null order
            // is still logged before the ArgumentNullException below.
            Log.Trace($"Start method BillOrder from plugin “{plugin.Name}” with argument(s) " +
                      $"order=\"{order?.Id}\" tapeWidth=\"{tapeWidth}\" ({requestId})");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // Undefined marks the default operation service, which may always call this. Any other
            // extension point must include the OrderClosing flag. For example, a service built for
            // a handler whose flags lack OrderClosing throws here, before any lookup or metric.
            if (this.extensionPoint != ExtensionPoints.Undefined && !this.extensionPoint.Has(ExtensionPoints.OrderClosing))
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(BillOrder)}” cannot be called using operation service of {this.extensionPoint} event handler.");
            }
            // The source is resolved outside the PreventDisposing scope, so a lookup failure
            // propagates without a metric or user resolution.
            var source = this.GetOrderSource(order);
            // The object returned by PreventDisposing is disposed when this block exits, whether
            // by return or by exception, so the delegated call always runs inside the guard.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("BillOrder", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                // Credentials are resolved only after the metric is recorded. A call whose
                // credentials fail to resolve is therefore still counted.
                var user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(BillOrder));
                // The internal overload takes the resolved user and source instead of the plugin's
                // objects. tapeWidth is passed through without any range check here.
                var result = this.BillOrder(user, source, tapeWidth);
                Log.Trace($"End method BillOrder from plugin “{plugin.Name}” with {result} ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Same gate as BillOrder: the default service or an OrderClosing handler. Nothing is
        /// returned, and the end trace is written only if the internal CancelBill completes.
        /// </summary>
        void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials)
        {
            Guid requestId = Guid.NewGuid();
            Log.Trace($"Start method CancelBill from plugin “{plugin.Name}” with argument(s) " +
                      $"order=\"{order?.Id}\" ({requestId})");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (this.extensionPoint != ExtensionPoints.Undefined && !this.extensionPoint.Has(ExtensionPoints.OrderClosing))
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(CancelBill)}” cannot be called using operation service of {this.extensionPoint} event handler.");
            }
            // The order must be resolvable to an internal source before the guarded section
            // starts.
            var source = this.GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CancelBill", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CancelBill));
                CancelBill(user, source);
                Log.Trace($"End method CancelBill from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// course is logged and forwarded as it is. Only credentials and order are checked for
        /// null, and the call carries the same OrderClosing restriction as billing.
        /// </summary>
        void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method StartCourseCooking from plugin “{plugin.Name}” with argument(s) " +
                      $"order=\"{order?.Id}\" course=\"{course}\" ({requestId})");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (this.extensionPoint != ExtensionPoints.Undefined && !this.extensionPoint.Has(ExtensionPoints.OrderClosing))
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(StartCourseCooking)}” cannot be called using operation service of {this.extensionPoint} event handler.");
            }
            var source = this.GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("StartCourseCooking", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = this.GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(StartCourseCooking));
                // The internal overload receives the user, the resolved order source and the
                // course unchanged.
                StartCourseCooking(user, source, course);
                Log.Trace($"End method StartCourseCooking from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Starts cooking for an explicit list of items rather than a course. Unlike the course
        /// variant, it also rejects a null item list.
        /// </summary>
        void IOperationServiceInternal.StartProductsCooking(IOrder order, IReadOnlyList<IOrderCookingItem> products, ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            // The count is computed inline so a null list logs as "null" instead of throwing.
            // Count() is the LINQ extension over the IReadOnlyList.
            Log.Trace($"Start method {nameof(StartProductsCooking)} from plugin “{plugin.Name}” " +
                      $"with argument(s) order=\"{order?.Id}\" products within {(products == null ? "null" : products.Count().ToString())} items ({requestId})");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // Only null is rejected. An empty list passes every check and reaches the internal
            // overload.
            if (products == null)
            {
                throw new ArgumentNullException(nameof(products));
            }
            if (extensionPoint != ExtensionPoints.Undefined && !extensionPoint.Has(ExtensionPoints.OrderClosing))
            {
                throw new InvalidOperationException($"Method “{nameof(StartProductsCooking)}” cannot be called using operation service of {extensionPoint} event handler.");
            }
            var source = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(StartProductsCooking), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(StartProductsCooking));
                // The plugin's item list is handed over as it is, with no conversion of the
                // individual items.
                StartProductsCooking(user, source, products);
                Log.Trace($"End method {nameof(StartProductsCooking)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Unlike the order operations above, there is no extension point check here, so any
        /// service instance may print a banquet. The reserve is resolved with GetReserveSource
        /// instead of GetOrderSource.
        /// </summary>
        void IOperationServiceInternal.PrintBanquet(IReserve banquet, ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method PrintBanquet from plugin “{plugin.Name}” with argument(s) " +
                      $"banquet=\"{banquet?.Id}\" ({requestId})");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (banquet == null)
            {
                throw new ArgumentNullException(nameof(banquet));
            }

            // A banquet and a table reservation share the reserve source lookup, so both go
            // through GetReserveSource.
            var source = GetReserveSource(banquet);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("PrintBanquet", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintBanquet));
                PrintBanquet(user, source);
                Log.Trace($"End method PrintBanquet from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Same shape as PrintBanquet: null checks on credentials and reserve, then a reserve
        /// lookup, with no extension point or license check.
        /// </summary>
        void IOperationServiceInternal.PrintTableReservedCheque(IReserve reserve, ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method {nameof(PrintTableReservedCheque)} from plugin “{plugin.Name}” with argument(s) " +
                      $"reserve=\"{reserve?.Id}\" ({requestId})");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }

            var source = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(PrintTableReservedCheque), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintTableReservedCheque));
                // Delegates with the user and the reserve source; no value is returned to the
                // plugin.
                PrintTableReservedCheque(user, source);

                Log.Trace($"End method {nameof(PrintTableReservedCheque)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// The checks run in a fixed order: credentials, order and payment type for null, then the
        /// license, then the extension point. A null payment type therefore fails before a missing
        /// license would be reported. chequeAdditionalInfo is not checked and is forwarded as it
        /// is.
        /// </summary>
        void IOperationServiceInternal.PayOrderAndPayOutOnUser(IOrder order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            Guid requestId = Guid.NewGuid();
            Log.Trace($"Start method PayOrderAndPayOutOnUser from plugin “{plugin.Name}” with argument(s) " +
                      $"order=\"{order?.Id}\" isPaymentLocal=\"{isPaymentLocal}\" paymentType=\"{paymentType?.Id}\" " +
                      $"sum=\"{sum}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({requestId})");
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }
            // Payment operations need the Payment flag in the plugin's allowed operations. Without
            // it, LicenseRestrictionException is thrown regardless of which service instance is
            // used.
            if (!plugin.AllowedOperations.Has(OperationType.Payment))
            {
                throw new Exceptions.LicenseRestrictionException($"Method “{nameof(PayOrderAndPayOutOnUser)}” isn't licensed.");
            }
            // Stricter than the OrderClosing gate: every extension point other than Undefined is
            // rejected, so only the default operation service may pay.
            if (this.extensionPoint != ExtensionPoints.Undefined)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(PayOrderAndPayOutOnUser)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // Both the order and the payment type are resolved before the guarded section, so
            // either lookup can fail without a metric being recorded.
            var orderSource = this.GetOrderSource(order);
            var paymentTypeSource = this.GetPaymentTypeSource(paymentType);
            using (this.PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(PayOrderAndPayOutOnUser), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PayOrderAndPayOutOnUser));
                // sum is passed through unchanged; this layer applies no sign or range rule to it.
                PayOrderAndPayOutOnUser(user, orderSource, isPaymentLocal, paymentTypeSource, sum, chequeAdditionalInfo);
                Log.Trace($"End method {nameof(PayOrderAndPayOutOnUser)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Same license and default-service rules as PayOrderAndPayOutOnUser, but with no payment
        /// type or sum. The internal overload decides how the order is paid.
        /// </summary>
        void IOperationServiceInternal.PayOrder(IOrder order, bool isPaymentLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            Guid requestId = Guid.NewGuid();
            Log.Trace($"Start method PayOrder from plugin “{plugin.Name}” with argument(s) " +
                      $"order=\"{order?.Id}\" isPaymentLocal=\"{isPaymentLocal}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({requestId})");
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // The license check comes after the null checks, so a null order reports
            // ArgumentNullException even for an unlicensed plugin.
            if (!plugin.AllowedOperations.Has(OperationType.Payment))
            {
                throw new Exceptions.LicenseRestrictionException($"Method “{nameof(PayOrder)}” isn't licensed.");
            }
            if (this.extensionPoint != ExtensionPoints.Undefined)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(PayOrder)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = this.GetOrderSource(order);
            using (this.PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(PayOrder), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PayOrder));
                PayOrder(user, orderSource, isPaymentLocal, chequeAdditionalInfo);
                Log.Trace($"End method {nameof(PayOrder)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Needs the Payment license and the default service. It returns the order produced by the
        /// internal StornoOrder, projected back into the plugin-facing IOrder.
        /// </summary>
        IOrder IOperationServiceInternal.StornoOrder(IOrder order, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            Guid requestId = Guid.NewGuid();
            Log.Trace($"Start method StornoOrder from plugin “{plugin.Name}” with argument(s) " +
                      $"order=\"{order?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" ({requestId})");
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (!plugin.AllowedOperations.Has(OperationType.Payment))
            {
                throw new Exceptions.LicenseRestrictionException($"Method “{nameof(StornoOrder)}” isn't licensed.");
            }
            if (this.extensionPoint != ExtensionPoints.Undefined)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(StornoOrder)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = this.GetOrderSource(order);
            using (this.PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(StornoOrder), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(StornoOrder));
                // A new Projector is created for each call, and the internal result is converted
                // before it is logged and returned.
                var result = new Projector().CreateFrom(StornoOrder(user, orderSource, chequeAdditionalInfo));
                Log.Trace($"End method {nameof(StornoOrder)} from plugin “{plugin.Name}” with {result} ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Restricted to the default service but, unlike the payment calls, it needs no Payment
        /// license. Each internal order returned is projected to a plugin-facing IOrder.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
        {
            Guid requestId = Guid.NewGuid();
            Log.Trace($"Start method SplitOrderBetweenCashRegisters from plugin “{plugin.Name}” with argument(s) " +
                      $"order=\"{order?.Id}\" ({requestId})");
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (this.extensionPoint != ExtensionPoints.Undefined)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(SplitOrderBetweenCashRegisters)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = this.GetOrderSource(order);
            using (this.PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(SplitOrderBetweenCashRegisters), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = this.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(SplitOrderBetweenCashRegisters));
                var projector = new Projector();
                // A single projector is shared by all items. ToList forces the lazy Select while
                // the PreventDisposing scope is still open, so every projection runs inside the
                // guard and the count in the end trace is known.
                var result = SplitOrderBetweenCashRegisters(user, orderSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(SplitOrderBetweenCashRegisters)} from plugin “{plugin.Name}” with {result.Count} items ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Takes no credentials and resolves no user. The check depends only on the order source
        /// and is allowed only through the default service.
        /// </summary>
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
        {
            Guid requestId = Guid.NewGuid();
            Log.Trace($"Start method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with argument(s) " +
                      $"order=\"{order?.Id}\" ({requestId})");
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (this.extensionPoint != ExtensionPoints.Undefined)
            {
                throw new InvalidOperationException(
                    $"Method “{nameof(NeedToSplitOrderBeforePayment)}” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = this.GetOrderSource(order);
            using (this.PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(NeedToSplitOrderBeforePayment), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                // The internal result is already a CheckSplitResultDto, so it is returned without
                // projection.
                var result = NeedToSplitOrderBeforePayment(orderSource);
                Log.Trace($"End method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with {result} ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Has no arguments and no checks: no credentials, no license and no extension point
        /// restriction. Every service instance can list these payment types.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            Guid requestId = Guid.NewGuid();
            Log.Trace($"Start method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” ({requestId})");
            using (this.PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetPaymentTypesToPayOutOnUser), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var projector = new Projector();
                // As in SplitOrderBetweenCashRegisters, ToList materializes the projected payment
                // types inside the guarded scope. An empty internal list yields an empty result
                // and logs 0 items.
                var result = GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” with {result.Count} items ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Needs credentials and an order, but has no license or extension point check, so handlers
        /// of any event may ask whether the order is editable.
        /// </summary>
        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
        {
            Guid requestId = Guid.NewGuid();
            Log.Trace($"Start method CheckCanEditOrder from plugin “{plugin.Name}” with argument(s) " +
                      $"order=\"{order?.Id}\" ({requestId})");
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            var orderSource = this.GetOrderSource(order);
            using (this.PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CheckCanEditOrder), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                // The user is resolved inline, after the metric, and passed with the order source.
                // The boolean from the internal overload is returned unchanged.
                var result = this.CheckCanEditOrder(this.GetUser(credentials), orderSource);
                Log.Trace($"End method CheckCanEditOrder from plugin “{plugin.Name}” with {result} ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Only credentials are checked. productsAndAmount is forwarded to the internal overload as
        /// it is, including when it is null or empty.
        /// </summary>
        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(
            Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            // Interpolating the dictionary uses its ToString, which for Dictionary<TKey, TValue>
            // gives the type name rather than its entries. The trace therefore does not show the
            // products or amounts.
            Log.Trace(
                $"Start method {nameof(CheckStopListProductsSellingRestrictions)} from plugin “{plugin.Name}” with argument(s) " +
                $"productsAndAmount=\"{productsAndAmount}\" ({requestId})");

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CheckStopListProductsSellingRestrictions), new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
                var user = GetUser(credentials);
                // The user resolved from the credentials and the plugin's product-to-amount map go
                // straight to the internal check, and its restrictions object is returned as it
                // is.
                var result = CheckStopListProductsSellingRestrictions(user, productsAndAmount);

                Log.Trace(
                    $"End method {nameof(CheckStopListProductsSellingRestrictions)} from plugin “{plugin.Name}” with {result} ({requestId})");

                return result;
            }
        }
    }
}
