/*
 * Bridges V10 plugin calls for order printing, billing, cooking, banquet and reservation cheques,
 * and payment onto same-named server-side overloads of this class. Every method records a
 * telemetry event tagged with the API version and the plugin name and version. When trace logging
 * is on, it also writes start and end trace lines. It then null-checks arguments and, where
 * present, applies licence and extension-point checks. API objects are mapped to server entities
 * through GetOrderSource, GetReserveSource or GetPaymentTypeSource before PreventDisposing takes a
 * read lock. The user is then resolved from credentials, and the overload runs under that lock,
 * which a finally block releases.
 */
#pragma warning disable 1591

using System;
using System.Linq;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IxteMex.Api.V10.IOperationServiceInternal
    {
        /// <summary>
        /// Sends the given cooking items of an order to the server-side PrintOrderItems overload.
        /// The arguments are checked in a fixed order: credentials, then order, then orderItems. If
        /// several are null, the exception names the first of these, so with credentials and order
        /// both null the parameter name is "credentials". An empty orderItems list is not rejected
        /// here; it is passed through to the overload as is.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.PrintOrderItems(IxteMex.Api.Data.Orders.IOrder order, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IOrderCookingItem> orderItems, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            // The trace level is read once into a local and reused for both the start and end
            // lines. If the level changes while the call runs, the end line still follows the
            // value captured here.
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID only tags the start and end trace lines so they can be paired in the log.
            // With tracing off it stays empty and is never written.
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            // The metric is recorded before any argument or context check. Calls that are then
            // rejected, for example with a null order, are still counted under this name.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.print_order_items",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            // These locals are only declared here and are assigned after validation. Declaring
            // readLock outside the try lets the finally block see it.
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                // This runs before the null checks, so every argument is read null-safely. A null
                // order gives a null Guid?, which string.Format renders as empty text. A null
                // orderItems is logged as the word null. A list of 3 items is logged as
                // "orderItems within 3 items".
                Log.Trace(
					string.Format(
						"Start method PrintOrderItems from plugin “{0}” with argument(s) order=\"{1}\" orderItems within {2} items ({3})",
						new object[] {
							plugin.Name,
							order == null ? (Guid?)null : order.Id,
                            orderItems == null ? "null" : orderItems.Count(),
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(order == null)
                throw new ArgumentNullException("order");
            
            if(orderItems == null)
                throw new ArgumentNullException("orderItems");

            // A service built with ExtensionPoints.None passes. Any other value passes only if its
            // OrderEditor bit is set. If the bit is missing, the exception message includes the
            // current extensionPoint value.
            if(this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(string.Format(@"Method “PrintOrderItems” cannot be called using operation service of {0} event handler.", extensionPoint));
            
            // The order lookup runs before the lock is taken and outside the try. If it throws,
            // there is no lock yet and the finally block is never entered.
            orderSource = GetOrderSource(order);
            
            // PreventDisposing is called before the try, so a throw from it does not reach the
            // finally block with an unassigned lock. The returned ReadLock is held across GetUser
            // and the delegated call.
            readLock = PreventDisposing();
            try
            {
                // The user is resolved from the credentials only while the read lock is held, so a
                // failure here is still followed by the lock release.
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                
                // The end trace line is written only if this overload returns normally. If it
                // throws, the log holds a start line with no matching end for this id, and the
                // lock is still released.
                this.PrintOrderItems(user, orderSource, orderItems);
                if(traceEnabled)
                    Log.Trace(
                        @"End method PrintOrderItems from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                // Runs on both success and failure of GetUser or the delegated call, so each
                // PreventDisposing call is paired with exactly one Dispose.
                readLock.Dispose();
            }

        }
        /// <summary>
        /// Same flow as PrintOrderItems, but without a collection argument. The
        /// printerSelectionMode value is not validated here. It is written to the start trace and
        /// passed unchanged to the server-side PrintBillCheque overload.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.PrintBillCheque(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Print.PrinterSelectionMode printerSelectionMode)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.print_bill_cheque",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                Log.Trace(
					string.Format(
						"Start method PrintBillCheque from plugin “{0}” with argument(s) order=\"{1}\" printerSelectionMode=\"{2}\" ({3})",
						new object[] {
							plugin.Name,
							order == null ? (Guid?)null : order.Id,
							printerSelectionMode,
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(order == null)
                throw new ArgumentNullException("order");
            
            // Like the other order-editing methods, this allows the default service (None) or any
            // extension point whose OrderEditor bit is set.
            if(this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(string.Format(@"Method “PrintBillCheque” cannot be called using operation service of {0} event handler.", extensionPoint));
            
            orderSource = GetOrderSource(order);
            
            readLock = PreventDisposing();
            try
            {
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                
                this.PrintBillCheque(user, orderSource, printerSelectionMode);
                if(traceEnabled)
                    Log.Trace(
                        @"End method PrintBillCheque from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                readLock.Dispose();
            }

        }
        /// <summary>
        /// This is the only method here that returns a value: the string produced by the
        /// server-side BillOrder overload. tapeWidth is not range-checked here. Zero or negative
        /// values reach the overload exactly as given, and the start trace logs the value.
        /// </summary>
        string IxteMex.Api.V10.IOperationServiceInternal.BillOrder(IxteMex.Api.Data.Orders.IOrder order, int tapeWidth, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.bill_order",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                Log.Trace(
					string.Format(
						"Start method BillOrder from plugin “{0}” with argument(s) order=\"{1}\" tapeWidth=\"{2}\" ({3})",
						new object[] {
							plugin.Name,
							order == null ? (Guid?)null : order.Id,
                            tapeWidth,
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(order == null)
                throw new ArgumentNullException("order");
            
            if(this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(string.Format(@"Method “BillOrder” cannot be called using operation service of {0} event handler.", extensionPoint));
            
            orderSource = GetOrderSource(order);
            
            readLock = PreventDisposing();
            try
            {
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling BillOrder operation", plugin.Name);
                
                // The result is held in a local so it can be appended to the end trace line before
                // it is returned. A null result concatenates as empty text, giving "with  (id)".
                string __sys_result_for_trace =
                this.BillOrder(user, orderSource, tapeWidth)
                ;
                if(traceEnabled)
                    Log.Trace(
                        @"End method BillOrder from plugin “" +
                        plugin.Name +
                        "” with " + __sys_result_for_trace + " (" + id + ")");
                // The return is inside the try, so the value is computed first. The finally block
                // then releases the read lock before the caller receives the string.
                return __sys_result_for_trace;
            }
            finally
            {
                readLock.Dispose();
            }

        }
        /// <summary>
        /// Takes only an order and credentials and follows the same order-editing checks. It hands
        /// the mapped order to the server-side CancelBill overload under the read lock.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.CancelBill(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.cancel_bill",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                Log.Trace(
					string.Format(
						"Start method CancelBill from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
						new object[] {
							plugin.Name,
							order == null ? (Guid?)null : order.Id,
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(order == null)
                throw new ArgumentNullException("order");
            
            if(this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(string.Format(@"Method “CancelBill” cannot be called using operation service of {0} event handler.", extensionPoint));
            
            orderSource = GetOrderSource(order);
            
            readLock = PreventDisposing();
            try
            {
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling CancelBill operation", plugin.Name);
                
                this.CancelBill(user, orderSource);
                if(traceEnabled)
                    Log.Trace(
                        @"End method CancelBill from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                readLock.Dispose();
            }

        }
        /// <summary>
        /// course is neither null-checked nor range-checked here. It is logged in the start trace
        /// as it stands and passed straight to the server-side StartCourseCooking overload with the
        /// mapped order.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.StartCourseCooking(IxteMex.Api.Data.Orders.IOrder order, IxteMex.Api.Data.Orders.OrderItemCourse course, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.start_course_cooking",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                Log.Trace(
					string.Format(
						"Start method StartCourseCooking from plugin “{0}” with argument(s) order=\"{1}\" course=\"{2}\" ({3})",
						new object[] {
							plugin.Name,
							order == null ? (Guid?)null : order.Id,
							course,
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(order == null)
                throw new ArgumentNullException("order");
            
            if(this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(string.Format(@"Method “StartCourseCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
            
            orderSource = GetOrderSource(order);
            
            readLock = PreventDisposing();
            try
            {
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                
                this.StartCourseCooking(user, orderSource, course);
                if(traceEnabled)
                    Log.Trace(
                        @"End method StartCourseCooking from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                readLock.Dispose();
            }

        }
        /// <summary>
        /// Mirrors PrintOrderItems for starting cooking. A null products list throws, but an empty
        /// list passes through to the server-side StartProductsCooking overload.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.StartProductsCooking(IxteMex.Api.Data.Orders.IOrder order, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Orders.IOrderCookingItem> products, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.start_products_cooking",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                // As with orderItems above, the item count is taken with the LINQ Count extension
                // on the read-only list. A null list is logged as the word null instead.
                Log.Trace(
					string.Format(
						"Start method StartProductsCooking from plugin “{0}” with argument(s) order=\"{1}\" products within {2} items ({3})",
						new object[] {
							plugin.Name,
							order == null ? (Guid?)null : order.Id,
                            products == null ? "null" : products.Count(),
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(order == null)
                throw new ArgumentNullException("order");
            
            if(products == null)
                throw new ArgumentNullException("products");

            if(this.extensionPoint != ExtensionPoints.None && (this.extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(string.Format(@"Method “StartProductsCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
            
            orderSource = GetOrderSource(order);
            
            readLock = PreventDisposing();
            try
            {
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
                
                this.StartProductsCooking(user, orderSource, products);
                if(traceEnabled)
                    Log.Trace(
                        @"End method StartProductsCooking from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                readLock.Dispose();
            }

        }
        /// <summary>
        /// Works on a reserve rather than an order. Unlike the order methods above, it has no
        /// extension-point check, so any operation service may call it once both arguments are
        /// non-null.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.PrintBanquet(IxteMex.Api.Data.Brd.IReserve banquet, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.print_banquet",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.IReserveEntity banquetSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                Log.Trace(
					string.Format(
						"Start method PrintBanquet from plugin “{0}” with argument(s) banquet=\"{1}\" ({2})",
						new object[] {
							plugin.Name,
							banquet == null ? (Guid?)null : banquet.Id,
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(banquet == null)
                throw new ArgumentNullException("banquet");
            
            // GetReserveSource maps the API reserve to the server-side IReserveEntity. As with the
            // order lookups, this happens before the lock is taken.
            banquetSource = GetReserveSource(banquet);
            
            readLock = PreventDisposing();
            try
            {
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
                
                this.PrintBanquet(user, banquetSource);
                if(traceEnabled)
                    Log.Trace(
                        @"End method PrintBanquet from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                readLock.Dispose();
            }

        }
        /// <summary>
        /// Follows the same path as PrintBanquet, with no extension-point check. Here the user is
        /// declared as a local inside the try instead of at the top. The call to the server-side
        /// overload omits the explicit this qualifier.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.PrintTableReservedCheque(IxteMex.Api.Data.Brd.IReserve reserve, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.print_table_reserved_cheque",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.IReserveEntity reserveSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;

            if(traceEnabled)
            {
                Log.Trace(
					string.Format(
						"Start method PrintTableReservedCheque from plugin “{0}” with argument(s) reserve=\"{1}\" ({2})",
						new object[] {
							plugin.Name,
							reserve == null ? (Guid?)null : reserve.Id,
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(reserve == null)
                throw new ArgumentNullException("reserve");
            
            reserveSource = GetReserveSource(reserve);
            
            readLock = PreventDisposing();
            try
            {
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
                
                PrintTableReservedCheque(user, reserveSource);
                if(traceEnabled)
                    Log.Trace(
                        @"End method PrintTableReservedCheque from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                readLock.Dispose();
            }

        }
        /// <summary>
        /// The only method here that also maps a payment type. paymentType must be non-null. sum is
        /// not checked, so zero or negative amounts are passed on. chequeAdditionalInfo may be null
        /// and is forwarded as given.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.PayOrderAndPayOutOnUser(IxteMex.Api.Data.Orders.IOrder order, bool isPaymentLocal, IxteMex.Api.Data.Payments.IPaymentType paymentType, decimal sum, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.pay_order_and_pay_out_on_user",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
            Brarovo.CashServer.Services.Data.IPaymentType paymentTypeSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                // Both the order and the payment type are logged by Id only, each null-safe. The
                // sum and the chequeAdditionalInfo value go into the line through string.Format.
                Log.Trace(
					string.Format(
						"Start method PayOrderAndPayOutOnUser from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" paymentType=\"{3}\" sum=\"{4}\" chequeAdditionalInfo=\"{5}\" ({6})",
						new object[] {
							plugin.Name,
							order == null ? (Guid?)null : order.Id,
							isPaymentLocal,
							paymentType == null ? (Guid?)null : paymentType.Id,
							sum,
							chequeAdditionalInfo,
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(order == null)
                throw new ArgumentNullException("order");
            
            if(paymentType == null)
                throw new ArgumentNullException("paymentType");

            // The licence check runs before the extension-point check. A plugin without
            // PaymentExecuting therefore gets LicenseRestrictionException, not
            // InvalidOperationException, whatever context it calls from.
            if((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “PayOrderAndPayOutOnUser” isn't licensed.");
            
            // Payment methods are stricter than the order-editing ones. Any extensionPoint other
            // than None is rejected, even if it includes OrderEditor, so only the default
            // operation service can pay.
            if(this.extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(@"Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.");
            
            orderSource = GetOrderSource(order);
            // The payment type lookup runs after the order lookup and before the lock. If it
            // throws, the order lookup has already run but no lock has been taken.
            paymentTypeSource = GetPaymentTypeSource(paymentType);
            
            readLock = PreventDisposing();
            try
            {
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
                
                // All six values, including isPaymentLocal and chequeAdditionalInfo, go unchanged
                // to the server-side overload.
                this.PayOrderAndPayOutOnUser(user, orderSource, isPaymentLocal, paymentTypeSource, sum, chequeAdditionalInfo);
                if(traceEnabled)
                    Log.Trace(
                        @"End method PayOrderAndPayOutOnUser from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                readLock.Dispose();
            }

        }
        /// <summary>
        /// Same licence, context and lock sequence as PayOrderAndPayOutOnUser, but with no payment
        /// type or sum. Only the order, the isPaymentLocal flag and chequeAdditionalInfo reach the
        /// server-side PayOrder overload.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.PayOrder(IxteMex.Api.Data.Orders.IOrder order, bool isPaymentLocal, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.pay_order",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                Log.Trace(
					string.Format(
						"Start method PayOrder from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})",
						new object[] {
							plugin.Name,
							order == null ? (Guid?)null : order.Id,
							isPaymentLocal,
							chequeAdditionalInfo,
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(order == null)
                throw new ArgumentNullException("order");

            // As in the method above, the licence bit is tested before the extension-point check.
            // An unlicensed plugin gets LicenseRestrictionException from any service.
            if((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “PayOrder” isn't licensed.");
            
            // Only the default operation service (ExtensionPoints.None) passes. Every
            // event-handler service is refused with the same message regardless of its flags.
            if(this.extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(@"Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");
            
            orderSource = GetOrderSource(order);
            
            readLock = PreventDisposing();
            try
            {
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling PayOrder operation", plugin.Name);
                
                this.PayOrder(user, orderSource, isPaymentLocal, chequeAdditionalInfo);
                if(traceEnabled)
                    Log.Trace(
                        @"End method PayOrder from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                readLock.Dispose();
            }

        }
        /// <summary>
        /// Shares PayOrder's checks, including the PaymentExecuting licence bit and the None-only
        /// context rule. The doLocal flag and chequeAdditionalInfo are forwarded unchanged to the
        /// server-side PrintFiscalChequeBeforePaymentOrder overload.
        /// </summary>
        void IxteMex.Api.V10.IOperationServiceInternal.PrintFiscalChequeBeforePaymentOrder(IxteMex.Api.Data.Orders.IOrder order, bool doLocal, IxteMex.Api.Data.Security.ICredentials credentials, IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.print_fiscal_cheque_before_payment_order",
                new System.Collections.Generic.Dictionary<string,object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                });
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;
            Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock readLock;
            Brarovo.CashServer.Services.Data.IUser user;

            if(traceEnabled)
            {
                Log.Trace(
					string.Format(
						"Start method PrintFiscalChequeBeforePaymentOrder from plugin “{0}” with argument(s) order=\"{1}\" doLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})",
						new object[] {
							plugin.Name,
							order == null ? (Guid?)null : order.Id,
							doLocal,
							chequeAdditionalInfo,
							id
						}));
            }
            if(credentials == null)
                throw new ArgumentNullException("credentials");
            
            if(order == null)
                throw new ArgumentNullException("order");

            // Printing this cheque is gated by the same PaymentExecuting licence bit as the
            // payment calls, not by a separate printing permission.
            if((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new IxteMex.Api.Exceptions.LicenseRestrictionException(@"Method “PrintFiscalChequeBeforePaymentOrder” isn't licensed.");
            
            if(this.extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(@"Method “PrintFiscalChequeBeforePaymentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            
            orderSource = GetOrderSource(order);
            
            readLock = PreventDisposing();
            try
            {
                user = GetUser(credentials);

                Log.DebugFormat(@"Plugin “{0}” is calling PrintFiscalChequeBeforePaymentOrder operation", plugin.Name);
                
                // The call runs under the read lock taken above. The end trace line is written
                // only when it returns without throwing.
                this.PrintFiscalChequeBeforePaymentOrder(user, orderSource, doLocal, chequeAdditionalInfo);
                if(traceEnabled)
                    Log.Trace(
                        @"End method PrintFiscalChequeBeforePaymentOrder from plugin “" +
                        plugin.Name +
                        "” (" + id + ")");
            }
            finally
            {
                // Released whether or not the fiscal cheque call succeeded. This keeps each
                // PreventDisposing call in this method paired with one Dispose.
                readLock.Dispose();
            }

        }
    }
}
