/*
 * Exposes the V6 plugin-facing operation contract of the partial OperationService class as a thin
 * gate over overloads that do the actual work. A typical call runs in this order: reject null
 * arguments, check the plugin's licensed operation flags for payment calls, refuse the call if
 * this service instance belongs to a notification extension point, and map API objects to internal
 * sources. Then, inside a PreventDisposing scope, it resolves the user from the credentials, logs
 * the plugin name and delegates to the same-named overload. Results that leave the service are
 * turned back into V6 API objects through a Projector, and registrations are attached to the
 * plugin as resources before a disposable wrapper is returned. The extern alias separates the V6
 * interfaces from the same-named types in the unaliased namespaces used alongside them.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Editors;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ApiModel;
using Brarovo.CashServer.Services.Data.ApiModel.Orders;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Licensing;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Data.Assortment;
using IxteMex.Api.V6.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.V6.Data.Security;
using IxteMex.Api.Devices;
using IxteMexApiV6::IxteMex.Api.Devices;
using IxteMex.Api.V6.Editors;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IPaymentType = IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType;
using DomainObjects = Brarovo.CashServer.Services.Data.ApiModel.DomainObjects;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        #region IOperationService Members

        /// <summary>
        /// Members are explicit interface implementations, so plugins reach them only through the
        /// V6 IOperationService; the same-named methods they call are separate overloads of this
        /// partial class.
        /// </summary>
        IEditSession IOperationService.CreateEditSession()
        {
            // The dispose guard is held while the session is built; the session is returned only
            // after the using block releases the guard.
            using (var @lock = PreventDisposing())
            {
                return CreateEditSession();
            }
        }

        /// <summary>
        /// Only message and sender are checked for null here. There is no credential or extension
        /// point check, so a service bound to a notification handler can also post messages.
        /// </summary>
        void IOperationService.AddErrorMessage(string message, string sender)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            if (sender == null)
                throw new ArgumentNullException("sender");

            using (PreventDisposing())
            {
                // The log line records which plugin called; plugin.Name is read on every call, and
                // the message text itself is not logged.
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                AddErrorMessageImpl(message, sender);
            }
        }

        /// <summary>
        /// The timeout is forwarded unchanged, including null, to the three-argument
        /// AddErrorMessageImpl; the two-argument overload above calls the Impl method without any
        /// timeout argument.
        /// </summary>
        void IOperationService.AddErrorMessage(string message, string sender, TimeSpan? timeout)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            if (sender == null)
                throw new ArgumentNullException("sender");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                AddErrorMessageImpl(message, sender, timeout);
            }
        }

        /// <summary>
        /// This mirrors AddErrorMessage but routes to AddWarningMessageImpl: both strings must be
        /// non-null and there is no extension point restriction.
        /// </summary>
        void IOperationService.AddWarningMessage(string message, string sender)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            if (sender == null)
                throw new ArgumentNullException("sender");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                AddWarningMessageImpl(message, sender);
            }
        }

        /// <summary>
        /// This is the timeout variant of AddWarningMessage; a null timeout is passed through as
        /// given for the Impl method to interpret.
        /// </summary>
        void IOperationService.AddWarningMessage(string message, string sender, TimeSpan? timeout)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            if (sender == null)
                throw new ArgumentNullException("sender");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                AddWarningMessageImpl(message, sender, timeout);
            }
        }

        /// <summary>
        /// This mirrors the error and warning calls but routes to AddNotificationMessageImpl.
        /// </summary>
        void IOperationService.AddNotificationMessage(string message, string sender)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            if (sender == null)
                throw new ArgumentNullException("sender");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                AddNotificationMessageImpl(message, sender);
            }
        }

        /// <summary>
        /// This is the timeout variant of AddNotificationMessage, with the same null checks; the
        /// timeout is forwarded untouched.
        /// </summary>
        void IOperationService.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            if (sender == null)
                throw new ArgumentNullException("sender");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                AddNotificationMessageImpl(message, sender, timeout);
            }
        }

        /// <summary>
        /// Credentials, order and the item list must all be non-null. The items themselves are
        /// forwarded as given, while only the order is mapped to its internal source.
        /// </summary>
        void IOperationService.PrintOrderItems(ICredentials credentials, IOrder order, IReadOnlyList<IOrderRootItem> orderItems)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if (orderItems == null)
                throw new ArgumentNullException("orderItems");

            // A service created for a notification event handler has a non-None extensionPoint.
            // Such a call throws InvalidOperationException before any lookup or logging happens.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “PrintOrderItems” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            // The order is mapped before the guard is taken. Only the user lookup, the log line
            // and the delegated print run while disposal is held off.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                // Credentials are resolved to a user through authentication.Value on each call;
                // nothing is cached by this method.
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                PrintOrderItems(user, orderSource, orderItems);
            }
        }

        /// <summary>
        /// This follows the same sequence as PrintOrderItems: null checks, notification handler
        /// refusal, order mapping, then user lookup under the guard.
        /// </summary>
        void IOperationService.PrintBillCheque(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “PrintBillCheque” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                PrintBillCheque(user, orderSource);
            }
        }

        /// <summary>
        /// This is the only order operation here that returns a value, the string produced by the
        /// BillOrder overload. tapeWidth is forwarded without any range check at this level.
        /// </summary>
        string IOperationService.BillOrder(ICredentials credentials, IOrder order, int tapeWidth)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “BillOrder” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
                return BillOrder(user, orderSource, tapeWidth);
            }
        }

        /// <summary>
        /// This follows the same checks as BillOrder, but nothing is returned; the bill
        /// cancellation is delegated with the resolved user.
        /// </summary>
        void IOperationService.CancelBill(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “CancelBill” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
                CancelBill(user, orderSource);
            }
        }

        /// <summary>
        /// course is forwarded as given; only credentials and order are null-checked before the
        /// notification handler refusal.
        /// </summary>
        void IOperationService.StartCourseCooking(ICredentials credentials, IOrder order, OrderItemCourse course)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “StartCourseCooking” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                StartCourseCooking(user, orderSource, course);
            }
        }

        /// <summary>
        /// The products list must be non-null and is forwarded unmapped, in contrast to the order,
        /// which is mapped to its source.
        /// </summary>
        void IOperationService.StartProductsCooking(ICredentials credentials, IOrder order, IReadOnlyList<IOrderCookingItem> products)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if (products == null)
                throw new ArgumentNullException("products");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “StartProductsCooking” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
                StartProductsCooking(user, orderSource, products);
            }
        }

        /// <summary>
        /// Neither reserve printing call checks extensionPoint, so these two work from a
        /// notification handler's service as well. The local named orderSource holds a reserve
        /// source from GetReserveSource.
        /// </summary>
        void IOperationService.PrintBanquet(ICredentials credentials, IReserve banquet)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (banquet == null)
                throw new ArgumentNullException("banquet");

            var orderSource = GetReserveSource(banquet);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
                PrintBanquet(user, orderSource);
            }
        }

        /// <summary>
        /// This is the same flow as PrintBanquet for a table reservation cheque: null checks,
        /// reserve mapping, then user lookup and print under the guard.
        /// </summary>
        void IOperationService.PrintTableReservedCheque(ICredentials credentials, IReserve reserve)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (reserve == null)
                throw new ArgumentNullException("reserve");

            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
                PrintTableReservedCheque(user, reserveSource);
            }
        }

        /// <summary>
        /// paymentType must be non-null, and sum is forwarded without validation at this level.
        /// </summary>
        void IOperationService.PayOrderAndPayOutOnUser(ICredentials credentials, IOrder order, IPaymentType paymentType, decimal sum)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            // AllowedOperations is a flag set; masking with PaymentExecuting gives 0 when that bit
            // is absent, which throws. Because this runs before the extension point check, an
            // unlicensed plugin sees the license error whichever service it calls through.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            // The payment type is mapped to its internal source alongside the order, both outside
            // the dispose guard.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
                PayOrderAndPayOutOnUser(user, orderSource, paymentTypeSource, sum);
            }
        }

        /// <summary>
        /// This uses the same PaymentExecuting license bit as PayOrderAndPayOutOnUser, and the same
        /// order of checks: nulls, license, then extension point.
        /// </summary>
        void IOperationService.PayOrder(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
                PayOrder(user, orderSource);
            }
        }

        /// <summary>
        /// This requires the default operation service, like the other order-changing calls.
        /// </summary>
        IReadOnlyList<IOrder> IOperationService.SplitOrderBetweenCashRegisters(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);

                // One Projector is shared for all orders produced by this call.
                var projector = new Projector();
                // ToList materialises the projected orders before the using block ends. A lazy
                // Select would otherwise run the projection after the dispose guard was released.
                return SplitOrderBetweenCashRegisters(user, orderSource)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// No credentials are needed; only the order is checked and mapped. The CheckSplitResultDto
        /// from the overload is returned directly, without projection.
        /// </summary>
        CheckSplitResultDto IOperationService.NeedToSplitOrderBeforePayment(IOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                return NeedToSplitOrderBeforePayment(orderSource);
            }
        }

        /// <summary>
        /// Internal payment types are projected into V6 IPaymentType objects, and ToList forces the
        /// projection to finish while the guard is still held.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationService.GetPaymentTypesToPayOutOnUser()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetPaymentTypesToPayOutOnUser()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// This is a read-only query: there is no extension point check and no logging. The result
        /// of the overload for the resolved user is returned as is.
        /// </summary>
        bool IOperationService.CheckCanEditOrder(
            ICredentials credentials,
            IOrder order)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                return CheckCanEditOrder(user, orderSource);
            }
        }

        /// <summary>
        /// Only credentials are null-checked. The dictionary, with IProduct keys and amounts, is
        /// forwarded unchanged rather than mapped to product sources.
        /// </summary>
        ProductsSellingRestrictions IOperationService.CheckProductsSellingRestrictions(ICredentials credentials, Dictionary<IProduct, decimal> productsAndAmount)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                return CheckProductsSellingRestrictions(user, productsAndAmount);
            }
        }

        /// <summary>
        /// This is gated by the PaymentProcessing flag, which is a different bit from the
        /// PaymentExecuting flag used by the payment calls above.
        /// </summary>
        IDisposable IOperationService.RegisterPaymentSystem(IExternalPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder)
        {
            if (paymentProcessor == null)
                throw new ArgumentNullException("paymentProcessor");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentProcessing) == 0)
                throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);

                // The registration handle goes two ways. It is added to the plugin's resources,
                // and it is wrapped in a RemotableDisposable that is returned to the caller
                // instead of the raw handle.
                var result = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder);
                plugin.AddResource(result);
                return new RemotableDisposable(result);
            }
        }

        /// <summary>
        /// This has no license check and no logging, but follows the same resource-plus-wrapper
        /// pattern as RegisterPaymentSystem.
        /// </summary>
        IDisposable IOperationService.RegisterCashRegisterFactory(ICashRegisterFactory cashRegisterFactory)
        {
            if (cashRegisterFactory == null)
                throw new ArgumentNullException("cashRegisterFactory");

            using (PreventDisposing())
            {
                var result = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(result);
                return new RemotableDisposable(result);
            }
        }

        /// <summary>
        /// This mirrors RegisterCashRegisterFactory for scale factories: the handle is added to the
        /// plugin resources and returned wrapped.
        /// </summary>
        IDisposable IOperationService.RegisterScaleFactory(IScaleFactory scaleFactory)
        {
            if (scaleFactory == null)
                throw new ArgumentNullException("scaleFactory");

            using (PreventDisposing())
            {
                var result = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(result);
                return new RemotableDisposable(result);
            }
        }

        /// <summary>
        /// Both the product and the payment type are mapped to sources before the guard, and the
        /// boolean from the overload is returned directly.
        /// </summary>
        bool IOperationService.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                return CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
            }
        }

        /// <summary>
        /// Order deletion is refused from a notification handler's service and is logged with the
        /// plugin name.
        /// </summary>
        void IOperationService.DeleteOrder(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (order == null)
                throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
                DeleteOrder(user, orderSource);
            }
        }

        /// <summary>
        /// Unlike the reserve printing calls, cancelling a reserve does check extensionPoint.
        /// reason is forwarded as given.
        /// </summary>
        void IOperationService.CancelReserve(ICredentials credentials, IReserve reserve, ReserveCancelReason reason)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (reserve == null)
                throw new ArgumentNullException("reserve");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format(
                    "Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
                CancelReserve(user, reserveSource, reason);
            }
        }

        /// <summary>
        /// This is a plain status query that runs only under the dispose guard, with no arguments
        /// to validate.
        /// </summary>
        bool IOperationService.IsAllCafeSessionsOpen()
        {
            using (PreventDisposing())
            {
                return IsAllCafeSessionsOpen();
            }
        }

        /// <summary>
        /// This is a plain status query, likewise run only under the dispose guard.
        /// </summary>
        bool IOperationService.IsMultiCashRegisterConfiguration()
        {
            using (PreventDisposing())
            {
                return IsMultiCashRegisterConfiguration();
            }
        }

        /// <summary>
        /// The grouped cooking items from the overload are returned directly, with no Projector
        /// step.
        /// </summary>
        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationService.GetOrderItemProductGroups(IOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                return GetOrderItemProductGroups(orderSource);
            }
        }

        /// <summary>
        /// Every internal preliminary order is projected into an IPreliminaryOrder, and the list is
        /// built inside the guard.
        /// </summary>
        IReadOnlyList<IPreliminaryOrder> IOperationService.GetPreliminaryOrders()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetPreliminaryOrders()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <summary>
        /// Each call creates a fresh Projector to project the single order returned by the lookup.
        /// </summary>
        IPreliminaryOrder IOperationService.GetPreliminaryOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(GetPreliminaryOrderById(id));
            }
        }

        /// <summary>
        /// This has the same shape as GetPreliminaryOrderById, but the result comes from the TryGet
        /// overload before projection.
        /// </summary>
        IPreliminaryOrder IOperationService.TryGetPreliminaryOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(TryGetPreliminaryOrderById(id));
            }
        }

        /// <summary>
        /// Only products is null-checked; number and originName are forwarded as given. The created
        /// order is projected before it is returned.
        /// </summary>
        IPreliminaryOrder IOperationService.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            if (products == null)
                throw new ArgumentNullException("products");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                return new Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
            }
        }

        /// <summary>
        /// The API order is mapped through GetPreliminaryOrderSource before the guard, then deleted
        /// by the overload.
        /// </summary>
        void IOperationService.DeletePreliminaryOrder(IPreliminaryOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            var orderSource = GetPreliminaryOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                DeletePreliminaryOrder(orderSource);
            }
        }

        /// <summary>
        /// order and newProducts must be non-null, while newNumber and newOriginName are forwarded
        /// unchecked.
        /// </summary>
        void IOperationService.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, String newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if (newProducts == null)
                throw new ArgumentNullException("newProducts");

            var orderSource = GetPreliminaryOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);
            }
        }

        /// <summary>
        /// This takes no arguments and only logs and delegates under the guard.
        /// </summary>
        void IOperationService.EnablePreliminaryOrdersScreen()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                EnablePreliminaryOrdersScreen();
            }
        }
        #endregion
    }
}
