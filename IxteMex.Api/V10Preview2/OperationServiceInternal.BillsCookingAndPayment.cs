/*
 * Exposes the V10Preview2 plugin operations for notifications, kitchen and bill printing, billing
 * and bill cancelling, cooking start, reserve printing and order payment. Each explicit interface
 * method runs the same steps: count the call in telemetry, tagged with the API version and the
 * plugin's name and version; write an optional trace line; null-check arguments; check the allowed
 * extension point or the license; map API objects to internal entities; then, inside a
 * PreventDisposing scope, resolve the user from the credentials and call the same-named private
 * overload. The methods share the plugin and extensionPoint fields. Only the StartCourseCooking
 * overload's body is shown here; the other private overloads sit elsewhere in the partial class.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using log4net;
    using Brarovo.CashServer.Services;
    using Brarovo.Framework.Common.Log;
    using IxteMexApiV10::IxteMex.Api.Data.Brd;
    using IxteMexApiV10::IxteMex.Api.Data.Common;
    using IxteMexApiV10::IxteMex.Api.Data.Orders;
    using IxteMexApiV10::IxteMex.Api.Data.Payments;
    using IxteMexApiV10::IxteMex.Api.Data.Print;
    using IxteMexApiV10::IxteMex.Api.Data.Security;
    using IxteMexApiV10::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using Telemetry = Brarovo.Telemetry;

    using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
    using IReserveEntity = Brarovo.CashServer.Services.Data.IReserveEntity;
    using IUser = Brarovo.CashServer.Services.Data.IUser;

    /// <summary>
    /// Provides main application functionality to execute main cashier work cycle.
    /// </summary>
    internal sealed partial class OperationServiceInternal
        : DisconnectableMarshalByRefObject,
          IOperationServiceInternal {
        /// <summary>
        /// Queues a notification from a plugin; it needs no credentials, makes no extension-point
        /// check and passes a null timeout on unchanged.
        /// </summary>
        void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout) {
            // The level is read once per call, so the start and end trace lines either both appear
            // or both are skipped for that call.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID ties a call's start and end trace lines together; when trace is off it
            // stays empty and is never written.
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry is recorded before any argument check, so calls rejected by the checks
            // below are counted too.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_notification_message",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                // The trace line is written before validation, so null arguments show up here as
                // empty text before the exception is thrown.
                Log.Trace(string.Format("Start method AddNotificationMessage from plugin “{0}” with argument(s) message=\"{1}\" sender=\"{2}\" timeout=\"{3}\" ({4})",
                    plugin.Name, message, sender, timeout, executionId));
            }

            // Check arguments for validity
            if (message == null) {
                // Both message and sender must be non-null, but empty strings pass this check.
                throw new ArgumentNullException(nameof(message));
            }

            if (sender == null) {
                throw new ArgumentNullException(nameof(sender));
            }

            // The work and the end trace line run inside the PreventDisposing scope; the scope is
            // left on return or on an exception from the implementation.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                AddNotificationMessageImpl(message, sender, timeout);

                if (isTraceEnabled) {
                    Log.Trace("End method AddNotificationMessage from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }

        /// <summary>
        /// Prints the given cooking items of an order; credentials are checked first, then the
        /// order, then the item list.
        /// </summary>
        void IOperationServiceInternal.PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> orderItems, ICredentials credentials) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_order_items",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                // The order id uses a null-conditional and the item count falls back to the text
                // "null", so this line can't throw on null arguments that the checks below then
                // reject.
                Log.Trace(string.Format("Start method PrintOrderItems from plugin “{0}” with argument(s) order=\"{1}\" orderItems within {2} items ({3})",
                    plugin.Name, order?.Id, orderItems == null ? "null" : orderItems.Count().ToString(), executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            // An empty list is not rejected here; only null is.
            if (orderItems == null) {
                throw new ArgumentNullException(nameof(orderItems));
            }

            // With no extension point (None) the call is allowed, and with a flags value that
            // contains the OrderEditor bit it is allowed too; any other value, one lacking that
            // bit, throws before the order is touched.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0) {
                throw new InvalidOperationException(string.Format("Method “PrintOrderItems” cannot be called using operation service of {0} event handler.",
                    extensionPoint));
            }

            // The API order is mapped to its internal entity before the PreventDisposing scope
            // opens, so a failing mapping throws without entering it.
            IBaseOrderEntity internalOrder = GetOrderSource(order);

            using (PreventDisposing()) {
                // The user is resolved from the credentials inside the scope, just before the
                // private overload that does the printing.
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                PrintOrderItems(internalUser, internalOrder, orderItems);
                if (isTraceEnabled) {
                    Log.Trace("End method PrintOrderItems from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }

        /// <summary>
        /// Prints the bill cheque of an order, with the same argument order and OrderEditor
        /// extension-point rule as PrintOrderItems.
        /// </summary>
        void IOperationServiceInternal.PrintBillCheque(IOrder order, ICredentials credentials, PrinterSelectionMode printerSelectionMode) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_bill_cheque",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method PrintBillCheque from plugin “{0}” with argument(s) order=\"{1}\" printerSelectionMode=\"{2}\" ({3})",
                    plugin.Name, order?.Id, printerSelectionMode, executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0) {
                throw new InvalidOperationException(string.Format("Method “PrintBillCheque” cannot be called using operation service of {0} event handler.",
                    extensionPoint));
            }

            IBaseOrderEntity internalOrder = GetOrderSource(order);

            using (PreventDisposing()) {
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                // The printer selection mode is passed on without any check.
                PrintBillCheque(internalUser, internalOrder, printerSelectionMode);
                if (isTraceEnabled) {
                    Log.Trace("End method PrintBillCheque from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }

        /// <summary>
        /// Bills the order and returns the cheque text produced by the private BillOrder overload
        /// for the given tape width.
        /// </summary>
        string IOperationServiceInternal.BillOrder(IOrder order, int tapeWidth, ICredentials credentials) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.bill_order",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                // The tape width is only logged here; it is not range-checked in this method.
                Log.Trace(string.Format("Start method BillOrder from plugin “{0}” with argument(s) order=\"{1}\" tapeWidth=\"{2}\" ({3})",
                    plugin.Name, order?.Id, tapeWidth, executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0) {
                throw new InvalidOperationException(string.Format("Method “BillOrder” cannot be called using operation service of {0} event handler.",
                    extensionPoint));
            }

            IBaseOrderEntity internalOrder = GetOrderSource(order);

            string checkText;

            using (PreventDisposing()) {
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
                // The text is kept in a local so the end trace line can include it before it is
                // returned.
                checkText = BillOrder(internalUser, internalOrder, tapeWidth);
                if (isTraceEnabled) {
                    // When trace is on, the whole cheque text is written into the log line.
                    Log.Trace("End method BillOrder from plugin “" + plugin.Name + "” with " + checkText + " (" + executionId + ")");
                }
                // Returning inside the using block still disposes the PreventDisposing scope after
                // the result is taken.
                return checkText;
            }
        }

        /// <summary>
        /// Cancels the bill of an order for the given user, with the same checks as BillOrder.
        /// </summary>
        void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cancel_bill",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method CancelBill from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
                    plugin.Name, order?.Id,executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0) {
                throw new InvalidOperationException(string.Format("Method “CancelBill” cannot be called using operation service of {0} event handler.",
                    extensionPoint));
            }

            IBaseOrderEntity internalOrder = GetOrderSource(order);

            using (PreventDisposing()) {
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
                CancelBill(internalUser, internalOrder);
                if (isTraceEnabled) {
                    Log.Trace("End method CancelBill from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }

        /// <summary>
        /// As V10's: starts cooking of the course's items already printed to the kitchen whose
        /// cooking has not started; the same course range as StartProductsCooking.
        /// </summary>
        private void StartCourseCooking(IUser user, IBaseOrderEntity order, OrderItemCourse course) {
            // The enum is cast to an int to check its range: course 1 or 21 throws, while any
            // value from 2 to 20 goes on.
            var courseNumber = (int)course;
            if (courseNumber < 2 || courseNumber > 20)
                throw new ConstraintViolationException("Invalid course {0}. Delayed cooking start is supported for courses [2; {1}] only.", courseNumber, 20);

            // Every later check and change runs while the lock holder is held; it is disposed when
            // the block ends, including when a check throws.
            using (var lockHolder = GetLockSilent(order)) {
                // The lock is checked before the status and permission checks, so nothing is read
                // from the builder until CheckLock has run.
                CheckLock(lockHolder);
                // Only an open order may continue; the status is checked before a builder is
                // created.
                Editors.EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
                var builder = order.CreateBuilder();
                // Access is checked against the builder made for this call, which is the same
                // builder that is later filtered and passed on.
                Editors.EditSessionWriter.CheckOrderAccessPermissions(builder, user);

                // An item is picked only when it is a cooking item builder of the requested
                // course, is not deleted, has a print time and has no cooking start time yet.
                var requestedProducts = builder.Items.OfType<Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder>()
                    .Where(x => x.Course == courseNumber && !Brarovo.CashServer.Services.Extensions.RootOrderItemExtensions.IsDeleted(x) && x.PrintTime.HasValue && x.CookingStartTime == null)
                    .ToList();
                // An empty selection throws instead of printing an empty serve cheque; for
                // example, a course whose items were all printed and already started cooking fails
                // here.
                if (requestedProducts.Count == 0)
                    throw new ConstraintViolationException("Order has no printed products of course {0} whose cooking hasn't started yet.", courseNumber);

                // The serve cheque is printed for the selected items before their cooking is
                // started, using a printer counter taken from the same builder.
                IxteMex.Api.PrintManager.Instance.PrintProductsServeCheque(order, requestedProducts, Services.Orders.CreatePrinterCounter(builder));
                // The locked objects from the holder are passed on with the builder and the
                // selected items.
                Services.Orders.StartProductsCooking(builder, requestedProducts, true, lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Starts delayed cooking of one course; it checks credentials, then the order, then the
        /// OrderEditor extension-point rule.
        /// </summary>
        void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.start_course_cooking",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method StartCourseCooking from plugin “{0}” with argument(s) order=\"{1}\" course=\"{2}\" ({3})",
                    plugin.Name, order?.Id, course, executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0) {
                throw new InvalidOperationException(string.Format("Method “StartCourseCooking” cannot be called using operation service of {0} event handler.",
                    extensionPoint));
            }

            IBaseOrderEntity internalOrder = GetOrderSource(order);

            using (PreventDisposing()) {
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                // The course value is not checked here; the private overload above rejects values
                // outside 2 to 20.
                StartCourseCooking(internalUser, internalOrder, course);
                if (isTraceEnabled) {
                    Log.Trace("End method StartCourseCooking from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }

        /// <summary>
        /// Starts cooking of chosen order items, with null checks on credentials, order and product
        /// list and the OrderEditor rule.
        /// </summary>
        void IOperationServiceInternal.StartProductsCooking(IOrder order, IReadOnlyList<IOrderCookingItem> products, ICredentials credentials) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.start_products_cooking",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                // The count text is built with a null guard, since this runs before the products
                // null check.
                Log.Trace(string.Format("Start method StartProductsCooking from plugin “{0}” with argument(s) order=\"{1}\" products within {2} items ({3})",
                    plugin.Name, order?.Id, products == null ? "null" : products.Count().ToString(), executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (products == null) {
                throw new ArgumentNullException(nameof(products));
            }

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0) {
                throw new InvalidOperationException(string.Format("Method “StartProductsCooking” cannot be called using operation service of {0} event handler.",
                    extensionPoint));
            }

            IBaseOrderEntity internalOrder = GetOrderSource(order);

            using (PreventDisposing()) {
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
                // The product list is handed to the private overload taking the internal user and
                // order; an empty list is not rejected in this method.
                StartProductsCooking(internalUser, internalOrder, products);
                if (isTraceEnabled) {
                    Log.Trace("End method StartProductsCooking from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }

        /// <summary>
        /// Prints a banquet for a reserve; unlike the order methods, no extension-point check is
        /// made.
        /// </summary>
        void IOperationServiceInternal.PrintBanquet(IReserve banquet, ICredentials credentials) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_banquet",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method PrintBanquet from plugin “{0}” with argument(s) banquet=\"{1}\" ({2})",
                    plugin.Name, banquet?.Id, executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (banquet == null) {
                throw new ArgumentNullException(nameof(banquet));
            }

            // The reserve is mapped to its internal entity before the PreventDisposing scope
            // opens, as the orders are in the other methods.
            IReserveEntity internalReserve = GetReserveSource(banquet);

            using (PreventDisposing()) {
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
                PrintBanquet(internalUser, internalReserve);
                if (isTraceEnabled) {
                    Log.Trace("End method PrintBanquet from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }

        /// <summary>
        /// Prints the table-reserved cheque for a reserve, with only credentials and reserve null
        /// checks before the mapping.
        /// </summary>
        void IOperationServiceInternal.PrintTableReservedCheque(IReserve reserve, ICredentials credentials) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_table_reserved_cheque",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method PrintTableReservedCheque from plugin “{0}” with argument(s) reserve=\"{1}\" ({2})",
                    plugin.Name, reserve?.Id, executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (reserve == null) {
                throw new ArgumentNullException(nameof(reserve));
            }

            // The same reserve mapping as in PrintBanquet is used, outside the scope.
            IReserveEntity internalReserve = GetReserveSource(reserve);

            using (PreventDisposing()) {
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
                PrintTableReservedCheque(internalUser, internalReserve);
                if (isTraceEnabled) {
                    Log.Trace("End method PrintTableReservedCheque from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }

        /// <summary>
        /// Pays an order with one payment type and sum for the user; credentials, order and payment
        /// type must be non-null, while chequeAdditionalInfo is passed on as given.
        /// </summary>
        void IOperationServiceInternal.PayOrderAndPayOutOnUser(IOrder order, bool isPaymentLocal, IPaymentType paymentType, decimal sum, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.pay_order_and_pay_out_on_user",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                // Only the payment type id is logged, with a null-conditional so a null payment
                // type shows as empty before it is rejected.
                Log.Trace(string.Format("Start method PayOrderAndPayOutOnUser from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" paymentType=\"{3}\" sum=\"{4}\" chequeAdditionalInfo=\"{5}\" ({6})",
                    plugin.Name, order?.Id, isPaymentLocal, paymentType?.Id, sum, chequeAdditionalInfo, executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if (paymentType == null) {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // The plugin's allowed operations must include the PaymentExecuting flag; without it
            // the call throws a license exception before any entity is mapped.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) {
                throw new LicenseRestrictionException(@"Method “PayOrderAndPayOutOnUser” isn't licensed.");
            }

            // Payment is stricter than the order-editor methods: any extension point other than
            // None is refused, so only the default operation service can pay.
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException(@"Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.");
            }

            IBaseOrderEntity internalOrder = GetOrderSource(order);

            // The payment type is mapped after the order, both outside the PreventDisposing scope.
            var internalPaymentType = GetPaymentTypeSource(paymentType);

            using (PreventDisposing()) {
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
                // The sum and the local-payment flag reach the private overload unchanged.
                PayOrderAndPayOutOnUser(internalUser, internalOrder, isPaymentLocal, internalPaymentType, sum, chequeAdditionalInfo);
                if (isTraceEnabled) {
                    Log.Trace("End method PayOrderAndPayOutOnUser from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }

        /// <summary>
        /// Pays an order for the user with the same license and default-service rules as
        /// PayOrderAndPayOutOnUser, but without a payment type or sum.
        /// </summary>
        void IOperationServiceInternal.PayOrder(IOrder order, bool isPaymentLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var executionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.pay_order",
                new Dictionary<string, object> {
                    {
                        "brarovo.api_version",
                        "V10Preview2"
                    },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method PayOrder from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})",
                    plugin.Name, order?.Id, isPaymentLocal, chequeAdditionalInfo, executionId));
            }

            // Check arguments for validity
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) {
                throw new LicenseRestrictionException(@"Method “PayOrder” isn't licensed.");
            }

            // Any notification handler's operation service is refused here, whatever its extension
            // point flags are.
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException(@"Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            IBaseOrderEntity internalOrder = GetOrderSource(order);

            using (PreventDisposing()) {
                IUser internalUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
                // The local-payment flag and the additional cheque info are passed on as received.
                PayOrder(internalUser, internalOrder, isPaymentLocal, chequeAdditionalInfo);
                if (isTraceEnabled) {
                    Log.Trace("End method PayOrder from plugin “" + plugin.Name + "” (" + executionId + ")");
                }
            }
        }
    }
}
