/*
 * Exposes host operations to a plugin: printing, billing, cooking, payment, messaging, edit
 * sessions and registering plugin-side processors and providers. Most methods follow the same
 * path. They null-check the arguments, then check the plugin's licensed operations and the
 * `extensionPoint` the service was created for. They turn API objects into host entities through
 * the `Get*Source` helpers and, inside the `PreventDisposing` scope, resolve the user from the
 * credentials, log the call with `plugin.Name` and delegate to the same-named overload. Results
 * come back through a `Projector`, and every registration is added to the plugin's resources
 * before it is returned wrapped in a `RemotableDisposable`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9Preview3.Data;
using Brarovo.Framework.Common;

using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
using IOrderCookingItem = IxteMex.Api.Data.Orders.IOrderCookingItem;
using OrderItemCourse = IxteMex.Api.Data.Orders.OrderItemCourse;
using ProductsSellingRestrictions = IxteMex.Api.Data.Orders.ProductsSellingRestrictions;
using IReserve = IxteMex.Api.Data.Brd.IReserve;
using ICustomerEntity = Brarovo.CashServer.Services.Data.ICustomerEntity;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IReserveEntity = Brarovo.CashServer.Services.Data.IReserveEntity;
using IProductSize = IxteMex.Api.Data.Assortment.IProductSize;
using IProductScale = IxteMex.Api.Data.Assortment.IProductScale;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;

// ReSharper disable InconsistentNaming
namespace IxteMex.Api.V9Preview3
{
    /// <summary>
    /// Internal operation service.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal members

        /// <summary>
        /// Returns the sizes of a product scale, converted to API objects, and needs no credentials
        /// or extension point check.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
        {
            if (productScale == null) throw new ArgumentNullException("productScale");
            // The scale is resolved before the `PreventDisposing` scope is entered, so a lookup
            // failure throws before that scope is opened.
            var source = GetProductScaleSource(productScale);

            using (PreventDisposing())
            {
                // One `Projector` serves every element. `ToList` forces the lazy `Select` to run
                // while still inside the `using` block; a deferred query would be enumerated only
                // after the scope had ended.
                var projector = new Projector();
                return GetProductScaleSizes(source).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Returns the delivery orders related to the given delivery, each projected without
        /// customer data.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
        {
            if (delivery == null) throw new ArgumentNullException("delivery");
            var source = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
                var projector = new Projector();
                // The projector gets `default(Maybe<ICustomerEntity>)` for every element instead
                // of a looked-up customer.
                return GetRelatedDeliveryOrders(source).Select(
                    e => projector.CreateFrom(e, default(Maybe<ICustomerEntity>))).ToList();
            }
        }

        /// <summary>
        /// Applies the changes collected in an edit session on behalf of the user identified by the
        /// credentials. Credentials are checked before the session, so if both are null the
        /// exception names `credentials`.
        /// </summary>
        ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (editSession == null) throw new ArgumentNullException("editSession");

            using (PreventDisposing())
            {
                // The user is resolved inside the scope, after both null checks, so a credentials
                // failure happens only for otherwise valid calls.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
                return SubmitChanges(user, editSession);
            }
        }

        /// <summary>
        /// Creates a new edit session. It is allowed from the default service
        /// (`ExtensionPoints.None`) or from a handler whose extension point shares at least one bit
        /// with the twelve flags below.
        /// </summary>
        IEditSession IOperationServiceInternal.CreateEditSession()
        {
            // Example: for `OrderEditor` the AND is nonzero and the call goes ahead; for a flag
            // outside the mask the AND is 0 and `InvalidOperationException` names that extension
            // point. `None` skips the mask test entirely.
            if (extensionPoint != ExtensionPoints.None &&
                (extensionPoint & (
                    ExtensionPoints.OrderEditor | ExtensionPoints.PaymentScreen |
                    ExtensionPoints.AddedPaymentItem | ExtensionPoints.DeletingPaymentItem |
                    ExtensionPoints.EditPreliminaryPaymentItem |
                    ExtensionPoints.NavigatingToPaymentScreen |
                    ExtensionPoints.BeforeOrderBill | ExtensionPoints.BeforeDoCheque |
                    ExtensionPoints.DoCheque | ExtensionPoints.BeforeServiceCheque |
                    ExtensionPoints.ServiceChequePrinted | ExtensionPoints.BeforeProceedOrderPayment))
                == 0)
            {
                throw new InvalidOperationException(
                    String.Format(
                        "Method “CreateEditSession” cannot be called using operation service of {0} event handler.",
                        extensionPoint));
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateEditSession operation", plugin.Name);
                // Unlike most operations here, no credentials are taken, so no user is resolved
                // before the session is created.
                return CreateEditSession();
            }
        }

        /// <summary>
        /// Queues an error message from `sender`. A null `timeout` is passed through unchanged, and
        /// no extension point restriction applies.
        /// </summary>
        void IOperationServiceInternal.AddErrorMessage(string message, [NotNull] string sender, TimeSpan? timeout)
        {
            if (message == null) throw new ArgumentNullException("message");
            if (sender == null) throw new ArgumentNullException("sender");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
                AddErrorMessageImpl(message, sender, timeout);
            }
        }

        /// <summary>
        /// Same checks and flow as `AddErrorMessage`, delegating to the warning variant.
        /// </summary>
        void IOperationServiceInternal.AddWarningMessage(string message, [NotNull] string sender, TimeSpan? timeout)
        {
            if (message == null) throw new ArgumentNullException("message");
            if (sender == null) throw new ArgumentNullException("sender");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
                AddWarningMessageImpl(message, sender, timeout);
            }
        }

        /// <summary>
        /// Same checks and flow as `AddErrorMessage`, delegating to the notification variant.
        /// </summary>
        void IOperationServiceInternal.AddNotificationMessage(string message, [NotNull] string sender, TimeSpan? timeout)
        {
            if (message == null) throw new ArgumentNullException("message");
            if (sender == null) throw new ArgumentNullException("sender");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
                AddNotificationMessageImpl(message, sender, timeout);
            }
        }

        /// <summary>
        /// Prints the given cooking items of an order for the resolved user. All three arguments
        /// are null-checked before the extension point test.
        /// </summary>
        void IOperationServiceInternal.PrintOrderItems(
            IOrder order, IReadOnlyList<IOrderCookingItem> orderItems, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (orderItems == null) throw new ArgumentNullException("orderItems");

            // Allowed only from the default service or from a handler whose extension point
            // includes `OrderEditor`. For example, a handler combining `OrderEditor` with other
            // flags passes, while a payment-screen-only handler throws.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
            {
                throw new InvalidOperationException(
                    String.Format("Method “PrintOrderItems” cannot be called using operation service of {0} event handler.",
                                  extensionPoint));
            }

            // The order is resolved before the scope and before the user, so an unknown order
            // fails without touching the credentials.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
                PrintOrderItems(user, orderSource, orderItems);
            }
        }

        /// <summary>
        /// Prints the bill cheque of an order. `printerSelectionMode` is forwarded as given and
        /// takes no validation here.
        /// </summary>
        void IOperationServiceInternal.PrintBillCheque(IOrder order, ICredentials credentials, PrinterSelectionMode printerSelectionMode)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
            {
                throw new InvalidOperationException(
                    String.Format("Method “PrintBillCheque” cannot be called using operation service of {0} event handler.",
                                  extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                PrintBillCheque(user, orderSource, printerSelectionMode);
            }
        }

        /// <summary>
        /// Bills the order and returns the string the overload produces for the given `tapeWidth`,
        /// which is forwarded without range checks. It has the same `OrderEditor` restriction as
        /// printing.
        /// </summary>
        string IOperationServiceInternal.BillOrder(IOrder order, int tapeWidth, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
            {
                throw new InvalidOperationException(
                    String.Format("Method “BillOrder” cannot be called using operation service of {0} event handler.",
                                  extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
                return BillOrder(user, orderSource, tapeWidth);
            }
        }

        /// <summary>
        /// Cancels the bill of an order. It has the same argument checks, `OrderEditor` restriction
        /// and resolution order as `BillOrder`, but returns nothing.
        /// </summary>
        void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
            {
                throw new InvalidOperationException(
                    String.Format("Method “CancelBill” cannot be called using operation service of {0} event handler.",
                                  extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
                CancelBill(user, orderSource);
            }
        }

        /// <summary>
        /// Starts cooking of one course of the order. Only credentials and order are null-checked;
        /// `course` is forwarded as passed.
        /// </summary>
        void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
            {
                throw new InvalidOperationException(
                    String.Format("Method “StartCourseCooking” cannot be called using operation service of {0} event handler.",
                                  extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
                StartCourseCooking(user, orderSource, course);
            }
        }

        /// <summary>
        /// Starts cooking of the listed products of the order, with the same `OrderEditor`
        /// restriction; `products` must not be null.
        /// </summary>
        void IOperationServiceInternal.StartProductsCooking(IOrder order, IReadOnlyList<IOrderCookingItem> products, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (products == null) throw new ArgumentNullException("products");

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
            {
                throw new InvalidOperationException(
                    String.Format("Method “StartProductsCooking” cannot be called using operation service of {0} event handler.",
                                  extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
                StartProductsCooking(user, orderSource, products);
            }
        }

        /// <summary>
        /// Prints a banquet reserve. There is no extension point check, so any handler's service
        /// may call it; the reserve is resolved before the user.
        /// </summary>
        void IOperationServiceInternal.PrintBanquet(IReserve banquet, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (banquet == null) throw new ArgumentNullException("banquet");

            var banquetSource = GetReserveSource(banquet);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
                PrintBanquet(user, banquetSource);
            }
        }

        /// <summary>
        /// Prints the table-reserved cheque for a reserve, following the same unrestricted flow as
        /// `PrintBanquet`.
        /// </summary>
        void IOperationServiceInternal.PrintTableReservedCheque(IReserve reserve, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (reserve == null) throw new ArgumentNullException("reserve");

            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
                PrintTableReservedCheque(user, reserveSource);
            }
        }

        // payment operations
        void IOperationServiceInternal.PayOrderAndPayOutOnUser(
            IOrder order,
            bool isPaymentLocal,
            IPaymentType paymentType,
            decimal sum,
            ICredentials credentials,
            ChequeAdditionalInfo chequeAdditionalInfo)
        {
            // Pays the order with `paymentType` and pays it out on the user. Null checks run
            // first, then the license, then the extension point, so a null argument is reported
            // even for an unlicensed plugin.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            // Needs the `PaymentExecuting` bit in the plugin's allowed operations. If the bit is
            // absent, the AND yields 0 and a license exception is thrown.
            if ((plugin.AllowedOperations & Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new Exceptions.LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");

            // Any non-`None` extension point is rejected. The format string has no placeholder, so
            // the extension point argument does not appear in the message.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    String.Format(
                        "Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.",
                        extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            // The payment type is resolved after the order, so an unresolvable order is reported
            // before the payment type. `sum` and `isPaymentLocal` are forwarded unchecked.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
                PayOrderAndPayOutOnUser(
                    user,
                    orderSource,
                    isPaymentLocal,
                    paymentTypeSource,
                    sum,
                    chequeAdditionalInfo);
            }
        }

        /// <summary>
        /// Pays the order without naming a payment type. It has the same license, extension point
        /// and resolution rules as `PayOrderAndPayOutOnUser`.
        /// </summary>
        void IOperationServiceInternal.PayOrder(IOrder order, bool isPaymentLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");

            if ((plugin.AllowedOperations & Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new Exceptions.LicenseRestrictionException("Method “PayOrder” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    String.Format(
                        "Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.",
                        extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
                PayOrder(user, orderSource, isPaymentLocal, chequeAdditionalInfo);
            }
        }

        /// <summary>
        /// Reverses an order's payment. It requires `PaymentExecuting` and the default service.
        /// </summary>
        IOrder IOperationServiceInternal.StornoOrder(IOrder order, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            if ((plugin.AllowedOperations & Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new Exceptions.LicenseRestrictionException("Method “StornoOrder” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    String.Format(
                        "Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.",
                        extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
                // The order entity returned by the overload is projected back to the API `IOrder`
                // with a fresh `Projector`.
                return new Projector().CreateFrom(StornoOrder(user, orderSource, chequeAdditionalInfo));
            }
        }

        /// <summary>
        /// Splits an order across cash registers and returns the resulting orders projected to the
        /// API type. It is restricted to the default service but takes no license check.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    String.Format(
                        "Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.",
                        extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
                var projector = new Projector();
                return SplitOrderBetweenCashRegisters(user, orderSource).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Reports whether the order must be split before payment. It needs no credentials and
        /// returns the DTO from the overload unchanged.
        /// </summary>
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
        {
            if (order == null) throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    String.Format(
                        "Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.",
                        extensionPoint));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
                return NeedToSplitOrderBeforePayment(orderSource);
            }
        }

        /// <summary>
        /// Lists the payment types usable for paying out on a user. It has no arguments and no
        /// restriction, and is materialised inside the scope like the other list results.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
                var projector = new Projector();
                return GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Returns whether the resolved user may edit the order. It has no extension point check.
        /// </summary>
        bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
                return CheckCanEditOrder(user, orderSource);
            }
        }

        /// <summary>
        /// Checks stop-list selling restrictions for the product-and-size amounts on behalf of the
        /// resolved user. Only credentials are null-checked before the dictionary is forwarded.
        /// </summary>
        ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", plugin.Name);
                return CheckStopListProductsSellingRestrictions(user, productsAndAmount);
            }
        }

        /// <summary>
        /// Registers a plugin payment processor. It requires the `PaymentProcessing` license bit,
        /// which is distinct from the `PaymentExecuting` bit used by the payment calls above.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
        {
            if (paymentProcessor == null) throw new ArgumentNullException("paymentProcessor");
            if ((plugin.AllowedOperations & Licensing.LicensableOperations.PaymentProcessing) == 0)
                throw new Exceptions.LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
                var disposableObject = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
                // The registration is recorded in the plugin's resources and the same object is
                // returned wrapped in a `RemotableDisposable`, so the plugin gets a handle to the
                // registration.
                plugin.AddResource(disposableObject);
                return new RemotableDisposable(disposableObject);
            }
        }

        /// <summary>
        /// Registers a cash register factory with the same resource-tracking and wrapping pattern.
        /// No license or extension point check applies.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory)
        {
            if (cashRegisterFactory == null) throw new ArgumentNullException("cashRegisterFactory");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
                var disposableObject = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(disposableObject);
                return new RemotableDisposable(disposableObject);
            }
        }

        /// <summary>
        /// Registers a scale factory with the same resource-tracking and wrapping pattern as the
        /// cash register factory.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(RemotableScaleFactory scaleFactory)
        {
            if (scaleFactory == null) throw new ArgumentNullException("scaleFactory");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
                var disposableObject = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(disposableObject);
                return new RemotableDisposable(disposableObject);
            }
        }

        /// <summary>
        /// Registers a cheque task processor with the same resource-tracking and wrapping pattern.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
        {
            if (chequeTaskProcessor == null) throw new ArgumentNullException("chequeTaskProcessor");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
                var disposableObject = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(disposableObject);
                return new RemotableDisposable(disposableObject);
            }
        }

        /// <summary>
        /// Registers a courier services provider under `providerId`, whose callback returns an
        /// array of `Guid`/`string` pairs. Both arguments must be non-null; registration then
        /// follows the same tracking and wrapping.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(
            string providerId,
            RemotableFunc<ValueTuple<Guid, string>[]> getServicesCallback)
        {
            if (providerId == null)
                throw new ArgumentNullException(nameof(providerId));
            if (getServicesCallback == null)
                throw new ArgumentNullException(nameof(getServicesCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
                var disposableObject = RegisterExternalCourierServicesProvider(providerId, getServicesCallback);
                plugin.AddResource(disposableObject);
                return new RemotableDisposable(disposableObject);
            }
        }

        /// <summary>
        /// Registers an address search provider whose callback maps a string to an array of nested
        /// tuples. Only the callback is checked, and the registration is tracked and wrapped like
        /// the others.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(
            RemotableFunc<string, ValueTuple<string, string, string, string, decimal, decimal, string, ValueTuple<string, string, string, string>>[]> getAddressesCallback)
        {
            if (getAddressesCallback == null)
                throw new ArgumentNullException(nameof(getAddressesCallback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
                var disposableObject = RegisterExternalAddressSearchProvider(getAddressesCallback);
                plugin.AddResource(disposableObject);
                return new RemotableDisposable(disposableObject);
            }
        }
        #endregion
    }
}
